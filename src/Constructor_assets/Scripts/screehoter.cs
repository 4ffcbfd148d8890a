using UnityEngine;

public class screehoter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Q)) {
			// Q saves at 3x resolution with a suffix from 1 to 998, since the integer upper bound
			// is excluded.
			Application.CaptureScreenshot ("screen"+Random.Range(1,999).ToString()+".png", 3);
		}
	}
}
