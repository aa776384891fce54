/*
 * Drives a rigged hand. Awake collects each finger's hinge joints, SetFingerState switches their
 * motors, and SetNormal tweens the whole hand to face a palm normal with the index pointing a
 * given way. Subclasses must call base.Awake before they use the joint arrays.
 */
using UnityEngine;
using DG.Tweening;

public class HandController : MonoBehaviour
{
    public const float ADDITIONAL_ROTATION = 180;
    public const float ROTATION_DURATION = 0.7f;

    public Transform thumb;
    public Transform index;
    public Transform middle;
    public Transform ring;
    public Transform pinky;

    protected HingeJoint[] thumbJoints, indexJoints, middleJoints, ringJoints, pinkyJoints;

    public float rotationDuration = ROTATION_DURATION;

    protected virtual void Awake()
    {
        thumbJoints =  thumb.GetComponentsInChildren<HingeJoint>();
        indexJoints =  index.GetComponentsInChildren<HingeJoint>();
        middleJoints = middle.GetComponentsInChildren<HingeJoint>();
        ringJoints =   ring.GetComponentsInChildren<HingeJoint>();
        pinkyJoints =  pinky.GetComponentsInChildren<HingeJoint>();
    }

    public void SetNormal(Vector3 normal, Vector3 indexDirection, float duration=ROTATION_DURATION)
    {
        // The target is found by rotating the transform directly and reading its angles. The saved
        // rotation is then restored, so the tween starts from where the hand was.
        var originalRot = transform.rotation;

        indexDirection = indexDirection.normalized;
        normal = normal.normalized;
        // Any nonzero dot product logs a message and returns, which leaves the hand unrotated and
        // plays no sound.
        if (Vector3.Dot(normal, indexDirection) != 0)
        {
            Debug.Log("Normal and index direction not perpendicular.");
            return;
        }

        // LookAt points forward along the normal. The 180° turn about local y then leaves forward
        // facing the opposite way.
        transform.LookAt(transform.position + normal);
        transform.Rotate(0, ADDITIONAL_ROTATION, 0);
        const int MAX_ATTEMPT = 10; //For iteration purpose

        // Rolls in 45° steps about local z until up matches the index direction, using Unity's
        // approximate Vector3 comparison. Once they match, later passes do nothing, and the loop
        // stops after ten passes in any case.
        if (indexDirection != Vector3.zero)
            for (int i = 0; i < MAX_ATTEMPT; i++)
            {
                if (transform.up != indexDirection)
                {
                    transform.Rotate(0, 0, 45);
                }
            }

        var destinationRot = transform.eulerAngles;
        transform.rotation = originalRot;

        transform.DORotate(destinationRot, duration)
            .SetEase(Ease.InOutQuad);
        AudioMaster.PlayGestureMoveClip();
    }

    protected void SetFingerState(HingeJoint[] fingerJoints, bool isUp)
    {
        for (int i = 0; i < fingerJoints.Length; i++)
        {
            // An extended finger has its motor off; a curled finger has it on.
            fingerJoints[i].useMotor = !isUp;
        }
    }
}
