/*
 * Runs a battle as a chain of rounds. Each round poses the opponent's hand with the next gesture
 * name from GameMaster, enables player input, and polls GestureManager until the player matches or
 * the reaction window runs out. A match starts the next round, or a win once the names are used
 * up, and a miss ends the battle. GameMaster learns the outcome one second later, and each round
 * shrinks the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleMaster : MonoBehaviour
{
    BattleMaster _instance;
    public BattleMaster Instance {
        get {
            if (_instance == null) {
                _instance = Object.FindObjectOfType<BattleMaster>();
            }
            return _instance;
        }
    }
    
    //Reaction speed and wait time management
    public float maxReactionWaitTime = 3f;
    public float minReactionWaitTime = 1.5f;
    public float reactionTimeAccelRate = 0.95f;    
    float curReactionWaitTime;
    
    public Gesture currentGesture;
    int currentGestureIndex;
    Gesture.GestureName[] gestureNames;

    PlayerHandController playerHand;
    AIHandController aiHand;
    public ActionLines actionLines;

    /// <summary>
    /// Any BattleMaster other than the one Instance finds destroys its GameObject and skips setup.
    /// </summary>
    void Awake () {
        if (Instance != this) {
            Destroy(gameObject);
            return;
        }

        playerHand = FindObjectOfType<PlayerHandController>();
        aiHand = FindObjectOfType<AIHandController>();
        
        // The gesture array must be ready before StartRound looks gestures up by name.
        GestureManager.InitializeArray();

        actionLines.Hide();
    }
    
    void Start () {
        gestureNames = GameMaster.Instance.GetGestureNames();
        currentGestureIndex = 0;
        StartBattle();
    }
    public void StartBattle () {
        curReactionWaitTime = maxReactionWaitTime;
        AudioMaster.ResetCorrectHandPitch();
        StartCoroutine(StartRound());
    }
    public IEnumerator StartRound () {
        
        // currentGestureIndex is post-incremented, so after the first lookup it is 1. Without a
        // name list the index never advances, and one match leads straight to victory.
        if (gestureNames != null) {
            currentGesture = GestureManager.FindGestureByName(gestureNames[currentGestureIndex++]);
        } else {
            currentGesture = GestureManager.FindGestureByName(Gesture.GestureName.punch_front); //Default Gesture, no gesture array
        }
    
        yield return new WaitForSeconds(0.75f);

        playerHand.getPlayerInput = true;

        //Set Ai Hand gesture
        aiHand.SetFingersOut(currentGesture.fingersOut);
        aiHand.SetNormal(currentGesture.palmNormal, currentGesture.indexDirection, HandController.ROTATION_DURATION);
        Debug.Log("Enemy gesture: " + currentGesture.gestureName + ", direction: " + currentGesture.indexDirection + ", palm: " + currentGesture.palmNormal);
        
        yield return new WaitForSeconds(0.25f);
        
        //Read correct answer
        float timeCounter = 0;
        Gesture answerGesture = null;
        // Polls once per physics step; a non-null answer turns off input and ends the wait early.
        while (timeCounter < curReactionWaitTime) {
            yield return new WaitForFixedUpdate();
            timeCounter += Time.deltaTime;
            answerGesture = ReadAnswerGesture();
            if (answerGesture != null) {
                playerHand.getPlayerInput = false;
                break;
            }
        }

        //Correct gesture, next round or victory if no more gestures
        if (answerGesture != null) {
            Debug.Log("Correct Gesture: " + answerGesture.gestureName + ", direction: " + answerGesture.GetPlayerIndexDirection() + ", palm: " + answerGesture.GetPlayerPalmDirection());
            playerHand.SetNormal(answerGesture.GetPlayerPalmDirection(), answerGesture.GetPlayerIndexDirection(), HandController.ROTATION_DURATION);
            yield return new WaitForSeconds(0.7f);
            // Receives the already incremented index, so the first correct round passes 1.
            AudioMaster.PlayCorrectHandClip(currentGestureIndex);
            actionLines.ShowLines(true);
            // With three names, rounds use indices 0, 1 and 2; after the third match the index is
            // 3, which is not below 3, so victory follows.
            if (gestureNames != null && currentGestureIndex < gestureNames.Length) {
                StartCoroutine(StartRound());
            } else {
                Debug.Log("Victory!");
                StartCoroutine(WaitToClose(true));
            }
        } else {            
            //Incorrect gesture
            Debug.Log("Wrong Gesture");
            StartCoroutine(WaitToClose(false));
            AudioMaster.PlayWrongHandClip();
            actionLines.ShowLines(false);
        }
        
        //Count reaction time
        curReactionWaitTime = Mathf.Max(curReactionWaitTime * reactionTimeAccelRate, minReactionWaitTime);
    }
    public Gesture ReadAnswerGesture () {
        return GestureManager.ReadAnswerGesture(currentGesture, playerHand.fingersOut);
    }

    IEnumerator WaitToClose (bool victory) {
        yield return new WaitForSeconds(1f);
        GameMaster.Instance.CloseBattle(victory);
    }
}
