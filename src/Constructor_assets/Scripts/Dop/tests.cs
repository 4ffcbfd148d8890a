using UnityEngine;

public class tests : MonoBehaviour {
	Rigidbody body;
	public GameObject cen;
	Quaternion rot;
	float a;
	ConfigurableJoint joint;
	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody> ();
		// Rigidbody.centerOfMass is in local space, so cen's world position is converted into this
		// body's frame first.
		body.centerOfMass = transform.InverseTransformPoint (cen.transform.position);
		joint = GetComponent<ConfigurableJoint> ();
	}
	
	// Update is called once per frame
	void Update () {
		print (transform.eulerAngles);
		print (transform.localEulerAngles);
	}
}
