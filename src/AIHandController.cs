/*
 * Poses the opponent's hand from a flag array of at least five entries, read as thumb, index,
 * middle, ring, pinky.
 */
using UnityEngine;
using DG.Tweening;

public class AIHandController : HandController
{
    public void SetFingersOut (bool[] fingersOut) {
        SetFingerState(thumbJoints, fingersOut[0]);
        SetFingerState(indexJoints, fingersOut[1]);
        SetFingerState(middleJoints, fingersOut[2]);
        SetFingerState(ringJoints, fingersOut[3]);
        SetFingerState(pinkyJoints, fingersOut[4]);
    }
}
