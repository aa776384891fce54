/*
 * Drives the player's hand from five finger buttons every frame. It records which fingers are out
 * and switches each finger's joint motors to match. Clearing getPlayerInput freezes both the array
 * and the joints at their last state.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerHandController : HandController
{
    public bool getPlayerInput = true;
    [Header("Read only")]
    public bool[] fingersOut = new bool[5]; //To determine whether each finger is out
    
    protected override void Awake()
    {
        base.Awake();

        // Replaces any array set in the inspector with five false entries.
        fingersOut = new bool[5];
    }

    void Update()
    {
        if (getPlayerInput)
        {
            fingersOut[0] = !Input.GetButton("Thumb");
            fingersOut[1] = !Input.GetButton("Index");
            fingersOut[2] = !Input.GetButton("Middle");
            fingersOut[3] = !Input.GetButton("Ring");
            fingersOut[4] = !Input.GetButton("Pinky");

            SetFingerState(thumbJoints, fingersOut[0]);
            SetFingerState(indexJoints, fingersOut[1]);
            SetFingerState(middleJoints, fingersOut[2]);
            SetFingerState(ringJoints, fingersOut[3]);
            SetFingerState(pinkyJoints, fingersOut[4]);
        }
    }
}
