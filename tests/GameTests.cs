using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using G = Gesture.GestureName;
using Object = UnityEngine.Object;

// The engine stand-in holds one world per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes through the stand-in's frames and buttons, as the example does.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new GameTests for each test, so each test's log starts empty and holds only
    /// that test's output.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    // "Menu" comes first, as in the game: it holds AudioMaster.
    void Open(string scene)
    {
        // The reset comes first so that objects, coroutines, time, held input and the random seed
        // from an earlier test do not carry over. Output is redirected before any load, so the
        // "Scene loaded" lines also land in log.
        EngineHost.Reset();
        Console.SetOut(log);
        // Registering again on each Open is harmless: RegisterScene assigns by name, so it
        // replaces the earlier entry rather than throwing.
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // A second Single load destroys every root object that is not kept. The later reads of
        // Music in other scenes therefore expect the AudioMaster from Menu to be kept.
        if (scene != "Menu") SceneManager.LoadScene(scene);
    }

    // "Battle" beside "Main Scene", its BattleMaster removed, so the hands are left to the test.
    void OpenHands()
    {
        Open("Main Scene");
        SceneManager.LoadScene("Battle", LoadSceneMode.Additive);
        // The Additive load leaves the Main Scene objects in place. After the destroy, only the
        // test's own calls move the hands.
        Object.Destroy(Find<BattleMaster>().gameObject);
    }

    static void Do(params string[] lines) { foreach (var line in lines) Program.Do(line); }
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Single loads set the active scene name and Additive loads leave it unchanged, so after
    /// OpenHands this still reads "Main Scene".
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Single throws unless exactly one Character is active, so a test reads Walker only while one
    /// neighbour is out. After a win two are active, and Walker would throw.
    /// </summary>
    static Character Walker => Object.FindObjectsOfType<Character>().Single(c => c.isActive);
    static AudioSource Music => Find<AudioMaster>().musicSource;
    static Gesture Shown(G name) => GestureManager.FindGestureByName(name);
    /// <summary>
    /// Vector3 == accepts a squared distance below 1e-10, so rounding from rotations passes. The
    /// failure message prints one decimal place, so two vectors that differ can look the same in
    /// it.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, $"expected {expected}, got {actual}");

    [Fact]
    public void PlayPoseHeldInMenuLoadsMainScene()
    {
        Open("Menu");
        var menu = Find<MenuMaster>();
        Vector3 logo = menu.logo.position, play = menu.play.rectTransform.position;
        Do("2");
        Assert.Equal("menu song", Music.clip.name);
        // The third argument is a precision of 3 decimal places, so after 2 s the music must be at
        // full volume.
        Assert.Equal(1, Music.volume, 3);
        Assert.NotEqual(logo, menu.logo.position);
        Assert.NotEqual(play.y, menu.play.rectTransform.position.y);
        // Thumb, Middle, Ring and Pinky are held and only the index is left free. After 1.6 s that
        // hold is expected to have loaded the next scene.
        Do("1.6 Thumb Middle Ring Pinky");
        Assert.Equal("Main Scene", Scene);
    }

    [Fact]
    public void CreditsPoseLoadsCreditsWhosePlayPoseLoadsMainScene()
    {
        Open("Menu");
        Do("1.6 Thumb Ring Pinky");
        Assert.Equal("Credits", Scene);
        // The play pose follows 0.1 s with nothing held, and the test expects it to work from the
        // Credits scene too.
        Do("0.1", "1.6 Thumb Middle Ring Pinky");
        Assert.Equal("Main Scene", Scene);
    }

    [Fact]
    public void BrokenHoldPutsTheMenuBackAndCreditsAreOnlyPickedInMenu()
    {
        Open("Menu");
        var menu = Find<MenuMaster>();
        Do("1 Thumb Middle Ring Pinky");
        // A 1 s hold fills the bar past half but does not load; the first test shows that 1.6 s
        // completes it.
        Assert.True(menu.loadFill.fillAmount > 0.5f);
        // Letting go for 0.1 s is expected to put back the scale, the colour and a fill of zero
        // for both poses.
        Do("0.1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(Vector3.one, menu.play.rectTransform.localScale);
        Assert.Equal(Color.white, menu.credits.color);
        Assert.Equal(0, menu.loadFill.fillAmount);
        Do("1 Thumb Ring Pinky", "0.1");
        Assert.Equal("Menu", Scene);
        Assert.Equal(Vector3.one, menu.credits.rectTransform.localScale);
        Assert.Equal(Color.white, menu.play.color);
        Assert.Equal(0, menu.loadFill.fillAmount);

        Open("Credits");
        // The test expects the credits pose to do nothing inside Credits, even when held longer
        // than a load takes.
        Do("2 Thumb Ring Pinky");
        Assert.Equal("Credits", Scene);
        Assert.Equal(0, Find<MenuMaster>().loadFill.fillAmount);
    }

    [Fact]
    public void NeighbourWalksAcrossWithStepsAndIsIgnored()
    {
        Open("Main Scene");
        Do("0.1");
        var walker = Walker;
        // Abs lets the neighbour start on either side, 5.5 to 6 units from the centre.
        Assert.InRange(Mathf.Abs(walker.transform.position.x), 5.5f, 6);
        Do("5");
        Assert.InRange(walker.transform.position.x, -1.5f, 1.5f);
        Assert.Contains("Audio: step", log.ToString());
        Assert.DoesNotContain("Ignored", log.ToString());
        Do("6");
        Assert.Contains("Ignored", log.ToString());
        // The check is Single with a predicate: however many characters exist, exactly one may be
        // active once the first has been ignored.
        Assert.Single(Object.FindObjectsOfType<Character>(), c => c.isActive);
        // Loaded again, the scene's second master leaves and makes no characters of its own.
        int characters = Object.FindObjectsOfType<Character>().Length;
        SceneManager.LoadScene("Main Scene", LoadSceneMode.Additive);
        Assert.Equal(characters, Object.FindObjectsOfType<Character>().Length);
    }

    [Fact]
    public void ThumbStopsTheNeighbourAndOpensABattleWithTheirGestures()
    {
        Open("Main Scene");
        Do("0.5");
        var walker = Walker;
        // A brief thumb press is followed by 0.6 s of waiting, and the battle is then expected to
        // be open. Over the next 0.5 s the walker's x must not change, which shows it was stopped.
        Do("0.1 Thumb", "0.6");
        Assert.Equal(GameMaster.GameState.battle, GameMaster.Instance.currentState);
        Assert.Same(walker.GetComponent<CharacterColor>().turnedHead, walker.GetComponent<CharacterColor>().head.sprite);
        Assert.Contains("Audio: wave", log.ToString());
        float x = walker.transform.position.x;
        Do("0.5");
        Assert.Equal(x, walker.transform.position.x);
        Assert.NotNull(Find<BattleMaster>());
        // With no intimacy gained, the battle is expected to ask only the neighbour's first
        // gesture.
        Assert.Equal(new[] { walker.gestures[0] }, GameMaster.Instance.GetGestureNames());
    }

    [Fact]
    public void MatchedRoundsPoseThePlayerHandUntilVictory()
    {
        Open("Main Scene");
        Do("0.1");
        // OpenBattle is given its own list, so the rounds are peace and then palm_down whatever
        // the walker holds.
        GameMaster.Instance.OpenBattle(new[] { G.peace, G.palm_down });
        var lines = Find<ActionLines>();
        var ai = Find<AIHandController>();
        var player = Find<PlayerHandController>().transform;
        // The held Thumb, Ring and Pinky are the complement of peace's fingersOut row, which
        // leaves index and middle out.
        Do("1.5 Thumb Ring Pinky");
        Assert.Contains("Enemy gesture: peace", log.ToString());
        Assert.Contains("Correct Gesture: peace", log.ToString());
        // The expected motor states are peace's row negated: the thumb is folded with its motor
        // on, and the index is out with its motor off.
        Assert.True(ai.thumb.GetComponent<HingeJoint>().useMotor);
        Assert.False(ai.index.GetComponent<HingeJoint>().useMotor);
        Do("0.4");
        Assert.True(lines.actionLines[0].gameObject.activeSelf);
        Assert.Equal(lines.correctColor, lines.actionLines[0].color);
        Near(Shown(G.peace).GetPlayerIndexDirection(), player.up);
        Do("2");
        Assert.Contains("Correct Gesture: palm_up", log.ToString());
        // Each correct round writes one line, and the expected pitch rises by 0.1 from round to
        // round: 1.1, then 1.2.
        Assert.Contains("Audio: correct hand, pitch 1.1", log.ToString());
        Assert.Contains("Audio: correct hand, pitch 1.2", log.ToString());
        Assert.Contains("Victory!", log.ToString());
        Assert.DoesNotContain("not perpendicular", log.ToString());
        // palm_up's player index direction is (1, 1, 0), of length √2, while transform.up has unit
        // length, so the comparison normalizes the direction.
        Near(Shown(G.palm_up).GetPlayerIndexDirection().normalized, player.up);
        Assert.Equal("battle song", Music.clip.name);
    }

    [Fact]
    public void ReactionTimeShrinksEachRoundToItsFloor()
    {
        Open("Main Scene");
        GameMaster.Instance.OpenBattle(new[] { G.peace, G.peace, G.peace });
        var battle = Find<BattleMaster>();
        battle.maxReactionWaitTime = 2;
        battle.minReactionWaitTime = 1;
        battle.reactionTimeAccelRate = 0.25f;
        int Count(string line) => Regex.Matches(log.ToString(), line).Count;
        // Count matches on the whole log so far, so it counts rounds across the test. The loop
        // stops after 200 steps of 0.02 s, which is 4 s, so a round that never shows cannot hang
        // the test.
        void UntilShown(int round) { for (int i = 0; i < 200 && Count("Enemy gesture") < round; i++) Do("0.02 Thumb"); }
        UntilShown(1);
        Do("0.5 Thumb Ring Pinky");
        UntilShown(2);
        Do("1 Thumb", "0.3 Thumb Ring Pinky"); // answered 0.75 s into the round: within the floor of 1 s
        UntilShown(3);
        Do("1.5 Thumb"); // 1.25 s: past the floor, though the first round allowed 2 s
        // Rounds one and two are answered and round three is not, which gives two correct rounds
        // and one wrong one.
        Assert.Equal(2, Count("Correct Gesture"));
        Assert.Contains("Wrong Gesture", log.ToString());
    }

    [Fact]
    public void WinningClosesTheBattleAndTheNeighbourWalksOnHappy()
    {
        Open("Main Scene");
        Do("0.1");
        var walker = Walker;
        // A thumb press, then 3 s in the peace pose, then a 1.2 s pause. Winning is expected to
        // close the battle and raise the walker's gestures to two.
        Do("0.1 Thumb", "3 Thumb Ring Pinky", "1.2");
        Assert.Contains("Victory!", log.ToString());
        Assert.Null(Find<BattleMaster>());
        Assert.Equal(GameMaster.GameState.neighborhood, GameMaster.Instance.currentState);
        Assert.Equal(2, walker.GetGestures().Length);
        var face = Find<NeighborhoodMaster>().feedbackFace;
        Assert.True(face.gameObject.activeSelf);
        Assert.Equal("happy face", face.sprite.name);
        float x = walker.transform.position.x;
        // After 3 more seconds the walker moves again, the face is hidden, the main song plays and
        // a second character is active.
        Do("3");
        Assert.NotEqual(x, walker.transform.position.x);
        Assert.False(face.gameObject.activeSelf);
        Assert.Equal("main song", Music.clip.name);
        Assert.Equal(2, Object.FindObjectsOfType<Character>().Count(c => c.isActive));
    }

    [Fact]
    public void NoMatchInTimeLosesAndTheNeighbourLeavesSad()
    {
        Open("Main Scene");
        Do("0.1");
        var walker = Walker;
        // One step of intimacy gives two gestures. Holding only the thumb matches neither, and the
        // loss is expected to drop the count back to one.
        walker.IncreaseIntimacy();
        Do("5.5 Thumb");
        Assert.Contains("Wrong Gesture", log.ToString());
        Assert.Contains("Audio: wrong hand", log.ToString());
        Assert.Equal(Find<ActionLines>().errorColor, Find<ActionLines>().actionLines[0].color);
        Do("1.1");
        Assert.Single(walker.GetGestures());
        Assert.Equal("sad face", Find<NeighborhoodMaster>().feedbackFace.sprite.name);
    }

    [Fact]
    public void GestureTableIsFoundByName()
    {
        GestureManager.InitializeArray();
        // The table is expected to hold one entry for each enum value, in the order Enum.GetValues
        // returns them.
        Assert.Equal(Enum.GetValues<G>(), GestureManager.gestures.Select(g => g.gestureName));
        Assert.Equal(new[] { false, true, true, false, false }, Shown(G.peace).fingersOut);
    }

    [Fact]
    public void AnswersFollowTheGestureRules()
    {
        GestureManager.InitializeArray();
        bool[] fist = new bool[5], open = { true, true, true, true, true }, two = { false, true, true, false, false };
        foreach (var shown in new[] { G.punch_front, G.paper, G.scissor })
        {
            // With punch_front, paper or scissor shown, a fist, an open hand or two fingers must
            // read as punch_front, paper or scissor in turn.
            Assert.Equal(G.punch_front, GestureManager.ReadAnswerGesture(Shown(shown), fist).gestureName);
            Assert.Equal(G.paper, GestureManager.ReadAnswerGesture(Shown(shown), open).gestureName);
            Assert.Equal(G.scissor, GestureManager.ReadAnswerGesture(Shown(shown), two).gestureName);
        }
        // A shown punch_up is expected to accept only a fist, read as punch_down. A thumb alone
        // matches nothing against punch_front.
        Assert.Equal(G.punch_down, GestureManager.ReadAnswerGesture(Shown(G.punch_up), fist).gestureName);
        Assert.Null(GestureManager.ReadAnswerGesture(Shown(G.punch_up), open));
        Assert.Null(GestureManager.ReadAnswerGesture(Shown(G.punch_front), new[] { true, false, false, false, false }));
    }

    [Fact]
    public void PlayerDirectionsMirrorTheShownHand()
    {
        GestureManager.InitializeArray();
        void Pose(G name, Vector3 palm, Vector3 index)
        {
            Near(palm, Shown(name).GetPlayerPalmDirection());
            Near(index, Shown(name).GetPlayerIndexDirection());
        }
        Pose(G.palm_up, new Vector3(-1, 1, 0), new Vector3(1, 1, 0));
        Pose(G.palm_down, new Vector3(-1, -1, 0), new Vector3(-1, 1, 0));
        Pose(G.punch_up, new Vector3(0, 0, -1), new Vector3(-1, 1, 0));
        Pose(G.punch_down, new Vector3(0, 0, -1), new Vector3(-1, -1, 0));
        Pose(G.palm_side, new Vector3(0, 0, -1), new Vector3(-1, 0, 0));
        Pose(G.paper, new Vector3(0, 0, -1), new Vector3(-1, 0, 0));
        Pose(G.hifive, new Vector3(-1, 0, 0), new Vector3(0, 1, 0));
        // SetNormal refuses a pair that is not perpendicular, so each answer's pose must be.
        Assert.All(GestureManager.gestures, g => Assert.Equal(0, Vector3.Dot(g.GetPlayerPalmDirection(), g.GetPlayerIndexDirection())));
    }

    [Fact]
    public void IntimacyGivesOneGestureMoreAndStaysWithinTheList()
    {
        Open("Main Scene");
        var neighbour = Object.FindObjectsOfType<Character>()[0];
        // The count is clamped at both ends: a decrease at the start still leaves one gesture, and
        // five increases give no more than the list.
        neighbour.DecreaseIntimacy();
        Assert.Equal(neighbour.gestures.Take(1), neighbour.GetGestures());
        for (int i = 0; i < 5; i++) neighbour.IncreaseIntimacy();
        Assert.Equal(neighbour.gestures, neighbour.GetGestures());
        neighbour.DecreaseIntimacy();
        neighbour.DecreaseIntimacy();
        Assert.Equal(neighbour.gestures.Take(2), neighbour.GetGestures());
    }

    [Fact]
    public void SetNormalTurnsThePalmAlongTheNormalAndRefusesAPairNotPerpendicular()
    {
        OpenHands();
        var hand = Find<PlayerHandController>();
        // The dot product of (1, 1, 0) and (1, -1, 0) is 1 - 1 + 0 = 0, so this pair is accepted.
        // The turn is gradual: at 0.3 s the hand is not there yet, and at 0.8 s it is.
        hand.SetNormal(new Vector3(1, 1, 0), new Vector3(1, -1, 0));
        Do("0.3");
        Assert.False(hand.transform.up == new Vector3(1, -1, 0).normalized);
        Do("0.5");
        Near(new Vector3(1, -1, 0).normalized, hand.transform.up);
        // The hand's forward axis is expected to face away from the normal.
        Near(-new Vector3(1, 1, 0).normalized, hand.transform.rotation * Vector3.forward);
        var before = hand.transform.rotation;
        // The dot product of (1, 0, 0) and (1, 1, 0) is 1, not 0, so the pair is refused. Exact
        // equality then shows that the rotation did not move at all.
        hand.SetNormal(new Vector3(1, 0, 0), new Vector3(1, 1, 0));
        Do("0.8");
        Assert.Equal(before, hand.transform.rotation);
        Assert.Contains("Normal and index direction not perpendicular.", log.ToString());
    }

    [Fact]
    public void OpponentHandContextMenuSetsFingersNormalAndTestsEveryGesture()
    {
        OpenHands();
        var ai = Find<AIHandController>();
        // Words without a leading number are passed to Program.Do as command names.
        Do("Set fingers out", "Set normal", "1");
        Assert.Equal(new[] { true, false, false, true, true }, new[] { ai.thumb, ai.index, ai.middle, ai.ring, ai.pinky }
            .Select(f => f.GetComponentsInChildren<HingeJoint>().All(j => j.useMotor)));
        Near(new Vector3(1, 0, 0), ai.transform.up);
        Do("Test gestures", "0.5");
        Assert.Contains("testing gesture: punch_front", log.ToString());
        Assert.DoesNotContain("testing gesture: punch_up", log.ToString());
        Do("9");
        Assert.Equal(GestureManager.gestures.Select(g => "testing gesture: " + g.gestureName),
            log.ToString().Split(Environment.NewLine).Where(l => l.StartsWith("testing")));
        // The final pose matches palm_side, which is expected to be the last entry tested.
        Near(Shown(G.palm_side).indexDirection, ai.transform.up);
    }

    [Fact]
    public void SongsFadeOutThenTheNextFadesIn()
    {
        Open("Menu");
        // After a switch is asked for, the old song fades out before the clip changes: at 0.5 s
        // the menu song is still playing at part volume. By 1.1 s the battle song plays, still
        // below full volume.
        Do("2", "Battle song", "0.5");
        Assert.Equal("menu song", Music.clip.name);
        Assert.InRange(Music.volume, 0.1f, 0.9f);
        Do("0.6");
        Assert.Equal("battle song", Music.clip.name);
        Assert.True(Music.volume < 1);
        Do("0.5", "Main song", "2");
        Assert.Equal("main song", Music.clip.name);
        Assert.Equal(1, Music.volume, 3);
    }

    [Fact]
    public void CharacterLooksSetColoursHeadFlipAndOrder()
    {
        Open("Main Scene");
        var looks = Object.FindObjectsOfType<CharacterColor>()[0];
        var skin = new Color(1, 0.8f, 0.6f);
        looks.SetColors(skin, Color.gray, new Color(0, 1, 0), new Color(0, 0, 1), Color.white);
        // The expected array shows the argument order: skin goes to both arms and the head, then
        // come sleeves, shirt, pants and hair.
        Assert.Equal(new[] { skin, skin, skin, Color.gray, new Color(0, 1, 0), new Color(0, 0, 1), Color.white },
            new[] { looks.arms[0], looks.arms[1], looks.head, looks.sleeves[1], looks.shirt, looks.pants, looks.hair }.Select(r => r.color));
        looks.TurnHead(true);
        Assert.Same(looks.turnedHead, looks.head.sprite);
        looks.FlipCharacter(false);
        Assert.True(looks.GetComponentsInChildren<SpriteRenderer>().All(r => r.flipX));
        int order = looks.hair.sortingOrder;
        looks.SetSortingOrder(2);
        // The test expects an argument of 2 to raise the hair's sorting order by 10.
        Assert.Equal(order + 10, looks.hair.sortingOrder);
    }

    [Fact]
    public void StripesJitterObjectsBobAndStripesAreCached()
    {
        Open("Main Scene");
        var stripe = Find<StripeFlickerer>().transform;
        var cloud = Find<FloatObject>().transform;
        Vector3 start = stripe.position, scale = stripe.localScale, cloudStart = cloud.position;
        Do("0.55");
        Assert.NotEqual(start.x, stripe.position.x);
        // The stripe's x must change but stay within 0.1 of its start, and the cloud must rise
        // between 0.01 and 0.25.
        Assert.InRange(stripe.position.x, start.x - 0.1f, start.x + 0.1f);
        Assert.NotEqual(scale.x, stripe.localScale.x);
        Assert.InRange(cloud.position.y, cloudStart.y + 0.01f, cloudStart.y + 0.25f);
        var effect = Find<BackgroundFlickerEffect>();
        // The private field is read by name. If it is renamed, GetField returns null and this line
        // throws before the assertion.
        var cached = (Transform[])typeof(BackgroundFlickerEffect).GetField("stripes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect);
        Assert.Equal(Enumerable.Range(0, 3).Select(effect.stripesParent.GetChild), cached);
    }
}
