/*
 * Registers a build function for each scene name with EngineHost, so that loading a scene runs its
 * function and creates that scene's objects. Every object comes from the Make or UI helpers, and
 * the scene's scripts then get their fields filled in. "Menu" also creates the AudioMaster, with
 * its three sources and placeholder clips. "Credits" reuses the menu layout without the
 * characters. "Main Scene" builds the neighbours, which the NeighborhoodMaster receives as
 * prefabs. "Battle" builds the two jointed hands.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The four scenes that the scripts name, each built as its scene file would hold it, with blank
// placeholder sprites and clips.
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Menu", () =>
        {
            // If "Menu" is loaded again, this second AudioMaster finds the first one cached in
            // Instance, so its Awake destroys its own object.
            var audio = Make("AudioMaster").AddComponent<AudioMaster>();
            // AudioMaster needs three separate sources: songs fade on musicSource, one-shots play
            // on effectsSource, and only correctHandSource gets its pitch changed, so other
            // effects keep their normal pitch.
            audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
            audio.effectsSource = audio.gameObject.AddComponent<AudioSource>();
            audio.correctHandSource = audio.gameObject.AddComponent<AudioSource>();
            // Starting at zero volume means the first StartSong fade-out changes nothing, and the
            // first song is heard only as it fades in toward songVolume.
            audio.musicSource.volume = 0;
            audio.menuSong = Clip("menu song");
            audio.mainSong = Clip("main song");
            audio.battleSong = Clip("battle song");
            audio.stepClip = Clip("step");
            audio.waveClip = Clip("wave");
            audio.gestureMoveClip = Clip("gesture move");
            audio.wrongHandClip = Clip("wrong hand");
            audio.correctHandClip = Clip("correct hand");
            var tester = audio.gameObject.AddComponent<AudioMasterTester>();
            // These are the same fade lengths that GameMaster passes to StartBattleSong and
            // StartMainSong.
            tester.fadeOut = 1f;
            tester.fadeIn = 0.5f;
            Menu(true);
        });
        EngineHost.RegisterScene("Credits", () => Menu(false));
        EngineHost.RegisterScene("Main Scene", () =>
        {
            // "Battle" is loaded additively, so this GameMaster stays alive while a battle runs.
            Make("GameMaster").AddComponent<GameMaster>();
            var neighborhood = Make("NeighborhoodMaster").AddComponent<NeighborhoodMaster>();
            neighborhood.characterPrefabs = new[]
            {
                Neighbour("Neighbour A", Gesture.GestureName.punch_front, Gesture.GestureName.peace, Gesture.GestureName.palm_up),
                Neighbour("Neighbour B", Gesture.GestureName.peace, Gesture.GestureName.punch_up, Gesture.GestureName.hifive)
            };
            neighborhood.feedbackFace = Make("Feedback Face").AddComponent<SpriteRenderer>();
            neighborhood.faceGood = new Sprite { name = "happy face" };
            neighborhood.faceBad = new Sprite { name = "sad face" };
            var background = Make("Background").AddComponent<BackgroundFlickerEffect>();
            background.stripesParent = background.transform;
            for (int i = 0; i < 3; i++)
            {
                // The stripes sit at x = i * 2 - 2, which gives -2, 0 and 2 for i = 0, 1 and 2,
                // all at y = 3.
                var stripe = Make("Stripe", background.transform, i * 2 - 2, 3).AddComponent<StripeFlickerer>();
                // The chained assignment sets both ranges to 0.1.
                stripe.positionRange = stripe.scaleRange = 0.1f;
            }
            Make("Cloud", null, 0, 4).AddComponent<FloatObject>();
        });
        EngineHost.RegisterScene("Battle", () =>
        {
            var battle = Make("BattleMaster").AddComponent<BattleMaster>();
            battle.actionLines = Make("Action Lines").AddComponent<ActionLines>();
            battle.actionLines.actionLines = new[] { UI("Line 1"), UI("Line 2"), UI("Line 3") };
            battle.actionLines.correctColor = new Color(0, 1, 0);
            battle.actionLines.errorColor = new Color(1, 0, 0);
            // The two hands face each other at x = -2 and x = 2.
            Hand<PlayerHandController>("Player Hand", -2);
            var debugger = Hand<AIHandController>("AI Hand", 2).gameObject.AddComponent<AIHandControllerDebugger>();
            debugger.normal = new Vector3(0, 0, 1);
            debugger.indexDirection = new Vector3(1, 0, 0);
            debugger.fingersOut = new[] { false, true, true, false, false };
        });
    }

    // "Menu" has both characters and the credits button; "Credits" leaves them unset.
    static void Menu(bool full)
    {
        Make("EventSystem").AddComponent<EventSystem>();
        var menu = Make("MenuMaster").AddComponent<MenuMaster>();
        menu.logo = Make("Logo", null, 0, 3).transform;
        menu.logoBack = Make("Logo Back", null, 0, 3).transform;
        menu.play = UI("Play");
        menu.loadFill = UI("Load Fill");
        menu.loadFill.fillAmount = 0;
        // For "Credits", character1, character2 and credits stay null.
        if (!full) return;
        menu.character1 = Make("Character 1", null, -4).transform;
        menu.character2 = Make("Character 2", null, 4).transform;
        menu.credits = UI("Credits");
    }

    static Character Neighbour(string name, params Gesture.GestureName[] gestures)
    {
        // Every neighbour's root starts at x = 6.
        var root = Make(name, null, 6);
        var looks = root.AddComponent<CharacterColor>();
        looks.regularHead = new Sprite { name = "regular head" };
        looks.turnedHead = new Sprite { name = "turned head" };
        looks.arms = new[] { Part("Arm L", root), Part("Arm R", root) };
        looks.sleeves = new[] { Part("Sleeve L", root), Part("Sleeve R", root) };
        looks.shirt = Part("Shirt", root);
        looks.pants = Part("Pants", root);
        looks.hair = Part("Hair", root);
        looks.head = Part("Head", root);
        // The head starts with the regular sprite; turnedHead is only stored.
        looks.head.sprite = looks.regularHead;
        var character = root.AddComponent<Character>();
        character.gestures = gestures;
        EngineHost.Prefab(root);
        return character;
    }

    static SpriteRenderer Part(string name, GameObject character) => Make(name, character.transform).AddComponent<SpriteRenderer>();

    // Each finger is a chain of three bones, each with a hinge linked to its parent's body.
    static T Hand<T>(string name, float x) where T : HandController, new()
    {
        var root = Make(name, null, x);
        // The root gets a Rigidbody so that the first bone of each finger has a body to link to.
        root.AddComponent<Rigidbody>();
        var hand = root.AddComponent<T>();
        Transform Finger(string finger)
        {
            var parent = root.transform;
            for (int i = 1; i <= 3; i++)
            {
                var bone = Make(finger + " " + i, parent);
                bone.AddComponent<HingeJoint>();
                bone.AddComponent<Rigidbody>();
                bone.AddComponent<JointConnectedBodySetter>();
                parent = bone.transform;
            }
            // Only bone 1 is parented to the root, and it was the root's most recently added
            // child, so this returns the finger's base bone. After Thumb and Index are built, for
            // example, the children are [Thumb 1, Index 1], and the call returns Index 1.
            return root.transform.GetChild(root.transform.childCount - 1);
        }
        hand.thumb = Finger("Thumb");
        hand.index = Finger("Index");
        hand.middle = Finger("Middle");
        hand.ring = Finger("Ring");
        hand.pinky = Finger("Pinky");
        return hand;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // In this engine, transforms keep world positions, so x and y are absolute even when a
        // parent is given.
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static Image UI(string name)
    {
        var go = new GameObject(name);
        // Adding a RectTransform replaces the default Transform, so go.transform becomes the
        // RectTransform.
        go.AddComponent<RectTransform>();
        return go.AddComponent<Image>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
}
