/*
 * Describes one hand pose: which of five fingers are extended, several direction vectors, and the
 * names of the poses that count as replies to it. GetAnswerGesture turns each reply name into a
 * pose through GestureManager's shared table, so that table must be built first. The two GetPlayer
 * methods turn the stored vectors into the ones used for the player's hand by flipping axes per
 * pose.
 */
using UnityEngine;

public class Gesture
{
    public enum GestureName
    {
        punch_front,
        punch_up,
        punch_down,
        hifive,
        peace,
        metal,
        paper,
        scissor,
        devil,
        palm_up,
        palm_down,
        palm_side
    };

    public GestureName gestureName;
    public bool[] fingersOut;
    public Vector3 direction;
    public Vector3 palmNormal;
    public Vector3 indexDirection;

    public GestureName[] answers;

    public Gesture(GestureName gName, bool[] fingers, Vector3 dir, Vector3 normal, Vector3 indexDir, GestureName[] responses)
    {
        gestureName = gName;
        fingersOut = fingers;
        direction = dir;
        palmNormal = normal;
        indexDirection = indexDir;
        answers = responses;
    }

    //Get answer gesture for given fingersOut
    //if no answer gesture, return null
    public Gesture GetAnswerGesture(bool[] fingers)
    {
        // Reply names are tried in list order, and matching looks at fingers only. When two
        // replies share a finger pattern, the earlier one wins; null means none matched.
        for (int i = 0; i < answers.Length; i++)
        {
            var answerGesture = GestureManager.FindGestureByName(answers[i]);
            if (IsAnswerGesture(answerGesture, fingers))
                return answerGesture;
        }
        return null;
    }

    public bool IsAnswerGesture(Gesture gesture, bool[] fingers)
    {
        // Compares element by element over the length of the given array; every finger must agree
        // for a match.
        for (int j = 0; j < fingers.Length; j++)
        {
            if (fingers[j] != gesture.fingersOut[j])
            {
                return false;
            }
        }

        return true;
    }

    public Vector3 GetPlayerIndexDirection()
    {
        // Example: palm_down stores (1, 1, 0) and yields (-1, 1, 0), while palm_up stores (1, -1,
        // 0) and yields (1, 1, 0). punch_up and punch_down ignore the stored vector.
        switch (gestureName)
        {
            case GestureName.palm_down:
                return new Vector3(-indexDirection.x, indexDirection.y, indexDirection.z);

            case GestureName.palm_up:
                return new Vector3(indexDirection.x, -indexDirection.y, indexDirection.z);

            case GestureName.punch_up:
                return new Vector3(-1, 1, 0);

            case GestureName.palm_side:
                return -indexDirection;

            case GestureName.paper:
                return -indexDirection;

            case GestureName.punch_down:
                return new Vector3(-1, -1, 0);

            default:
                return indexDirection;
        }
    }

    public Vector3 GetPlayerPalmDirection()
    {
        // Only palm_down and palm_up keep y and z and negate x. Every other pose negates the whole
        // normal; for example, palm_side (0, 0, 1) gives (0, 0, -1).
        switch (gestureName)
        {
            case GestureName.palm_down:
                return new Vector3(-palmNormal.x, palmNormal.y, palmNormal.z);

            case GestureName.palm_up:
                return new Vector3(-palmNormal.x, palmNormal.y, palmNormal.z);

            case GestureName.punch_down:
                return -palmNormal;

            default:
                return -palmNormal;
        }
    }
}
