/*
 * Connects this object's hinge joint to its parent's Rigidbody, and gives its own body an origin
 * center of mass and unit inertia.
 */
using UnityEngine;

public class JointConnectedBodySetter : MonoBehaviour
{
    void Awake()
    {
        var joint = GetComponent<HingeJoint>();
        joint.connectedBody = transform.parent.GetComponent<Rigidbody>();
        var body = GetComponent<Rigidbody>();
        body.centerOfMass = Vector3.zero;
        body.inertiaTensor = Vector3.one;
    }
}
