/*
 * Editor helpers for a hand object. Context menu entries push the inspector's finger flags, or its
 * palm normal and index direction, to the AIHandController on the same GameObject. Another entry
 * steps through every gesture in GestureManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIHandControllerDebugger : MonoBehaviour
{
    public Vector3 normal;
    public Vector3 indexDirection;
    /// <summary>
    /// Five entries, read in the order AIHandController.SetFingersOut expects: thumb, index,
    /// middle, ring, pinky.
    /// </summary>
    public bool[] fingersOut = new bool[5];
    [ContextMenu("Set fingers out")]
    void SetFingersOut () {
        GetComponent<AIHandController>().SetFingersOut(fingersOut);
    }
    [ContextMenu("Set normal")]
    void SetNormal () {
        GetComponent<AIHandController>().SetNormal(normal, indexDirection, HandController.ROTATION_DURATION);
    }
    /// <summary>
    /// Needs play mode, since it runs as a coroutine. Each gesture is held 0.8 s, using the same
    /// rotation duration BattleMaster passes to SetNormal.
    /// </summary>
    [ContextMenu("Test gestures")]
    void TestGestures () {
        StartCoroutine(TestGesturesCoroutine());
    }
    IEnumerator TestGesturesCoroutine () {
        // Initializes the gesture array first, so the test also runs when no BattleMaster has done
        // it.
        GestureManager.InitializeArray();
        AIHandController aiHandController = GetComponent<AIHandController>();
        for (int i = 0; i < GestureManager.gestures.Length; i++)
        {
            Debug.Log("testing gesture: " + GestureManager.gestures[i].gestureName);
            aiHandController.SetFingersOut(GestureManager.gestures[i].fingersOut);
            aiHandController.SetNormal(GestureManager.gestures[i].palmNormal, GestureManager.gestures[i].indexDirection, HandController.ROTATION_DURATION);
            yield return new WaitForSeconds(0.8f);
        }
    }
}
