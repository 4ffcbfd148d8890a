/*
 * On NewParent, anchors the joint at the current local position and makes the rigidbody
 * non-kinematic so physics moves it.
 */
using UnityEngine;

public class rb_awake : MonoBehaviour {
	Rigidbody body;
	ConfigurableJoint joint;
	Vector3 start_pos;
	Quaternion start_rot;
	// Use this for initialization
	void Awake () {
		start_pos = transform.localPosition;
		start_rot = transform.localRotation;
			
		body = GetComponent<Rigidbody> ();
		joint = GetComponent<ConfigurableJoint> ();
	}
	void NewParent(){
		joint.connectedAnchor = transform.localPosition;
		body.isKinematic = false;
	}
}
