/*
 * Runs the neighborhood phase. One persistent instance clones every character prefab, picks a
 * random inactive character to walk by, and lets the player greet it with the "Thumb" button while
 * the game is in the neighborhood state. Greeting stops the character, switches the game to battle
 * and, a second later, passes that character's gestures to GameMaster. BackFromBattle takes the
 * outcome, adjusts intimacy, shows a face, resumes the character and picks the next one. An
 * ignored character just leads to the next pick, and currentCharacter carries the chosen character
 * through all these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NeighborhoodMaster : MonoBehaviour
{
    // Singleton
    private static NeighborhoodMaster _instance;

    // Characters
    public Character[] characterPrefabs;
    /// <summary>
    /// Holds one clone per prefab in prefab order; Start gives each clone its array position as its
    /// index.
    /// </summary>
    private Character[] characters;
    private Character currentCharacter;

    // Has Character
    private bool hasCharacter = false;

    // Feedback
    public SpriteRenderer feedbackFace;
    public Sprite faceGood;
    public Sprite faceBad;

    // Getters and Setters
    public static NeighborhoodMaster Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NeighborhoodMaster>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // A copy that is not the instance found by the lookup destroys itself and returns before
        // cloning, so the characters are created only once.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }

        // Caching All Characters
        characters = new Character[characterPrefabs.Length];
        for (int i = 0; i < characterPrefabs.Length; i++)
        {
            characters[i] = Instantiate(characterPrefabs[i]);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Set Caracters Ids
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].SetIndex(i);
        }

        StartNeighbor();

        feedbackFace.gameObject.SetActive(false);

        AudioMaster.StartMainSong(1f, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        // On Game Start
        if (Input.GetButtonDown("Thumb") && GameMaster.Instance.currentState == GameMaster.GameState.neighborhood && currentCharacter != null && currentCharacter.isAvailable)
        {
            CallNeighbor();
        }
    }

    public void StartNeighbor()
    {
        StartCoroutine(StartNeighborCoroutine());
    }

    IEnumerator StartNeighborCoroutine()
    {
        int characterIndex;
        do
        {
            // Draws again once per frame until an inactive character comes up, so it keeps waiting
            // while every character is active.
            characterIndex = Random.Range(0, characters.Length);
            yield return 0;
        } while (characters[characterIndex].isActive);
        currentCharacter = characters[characterIndex];
        // CallNeighbor and OnNeighborIgnored both unsubscribe, so a character picked again never
        // gets this handler twice.
        currentCharacter.OnCharacterIgnored += OnNeighborIgnored;
        currentCharacter.StartMovement();
    }

    public void CallNeighbor()
    {
        currentCharacter.StopMovement();
        currentCharacter.OnCharacterIgnored -= OnNeighborIgnored;

        AudioMaster.PlayWaveClip();

        StartCoroutine(WaitForBattle());
    }

    public void OnNeighborIgnored()
    {
        Debug.Log("Ignored");

        currentCharacter.OnCharacterIgnored -= OnNeighborIgnored;

        StartNeighbor();
    }

    IEnumerator WaitForBattle()
    {
        // Switching state at once makes Update ignore further presses during the one-second wait.
        GameMaster.Instance.currentState = GameMaster.GameState.battle;

        yield return new WaitForSeconds(1f);

        EnterBattle();
    }

    public void EnterBattle()
    {
        Debug.Log("Intimacy: " + currentCharacter.GetGestures().Length);
        GameMaster.Instance.OpenBattle(currentCharacter.GetGestures());
    }

    public void BackFromBattle(bool victory)
    {
        // Change Intimacy
        if (victory)
        {
            currentCharacter.IncreaseIntimacy();
        }
        else
        {
            currentCharacter.DecreaseIntimacy();
        }

        // Show Feedback Face
        ShowFeedbackFace(victory);

        StartCoroutine(WaitForNeighbor());
    }

    IEnumerator WaitForNeighbor()
    {
        yield return new WaitForSeconds(0.5f);

        currentCharacter.ContinueMovement();

        // The character resumes 0.5 s after the result, and the next pick comes 2 s later, 2.5 s
        // in all.
        yield return new WaitForSeconds(2f);

        StartNeighbor();
    }

    public void ShowFeedbackFace(bool isHappy)
    {
        feedbackFace.gameObject.SetActive(true);
        // Places the face over the character at a fixed height of 2.25.
        feedbackFace.transform.position = new Vector3(currentCharacter.transform.position.x, 2.25f, 0);
        feedbackFace.sprite = isHappy ? faceGood : faceBad;

        var seq = DOTween.Sequence();
        seq.Insert(0, feedbackFace.DOFade(1, 0));
        // From() makes the face grow from zero to its full scale while rising from 1.75 below its
        // spot, both over 0.5 s.
        seq.Insert(0, feedbackFace.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack).From());
        seq.Insert(0, feedbackFace.transform.DOMoveY(feedbackFace.transform.position.y - 1.75f, 0.5f).SetEase(Ease.OutBack).From());
        seq.Append(feedbackFace.transform.DOMoveY(feedbackFace.transform.position.y + 2.25f, 2f));
        // Join runs the 0.75 s fade alongside the start of the 2 s rise, and the callback then
        // hides the face.
        seq.Join(feedbackFace.DOFade(0, 0.75f));
        seq.AppendCallback(() => feedbackFace.gameObject.SetActive(false));
    }
}
