/*
 * ToDestroy sends destr to the MainCamera-tagged object, and no error is raised without a
 * receiver.
 */
using UnityEngine;

public class helper : MonoBehaviour {
	GameObject cam;
	// Use this for initialization
	void Awake(){
		cam = GameObject.FindGameObjectWithTag ("MainCamera");
	}
	public void ToDestroy(){
		cam.SendMessage ("destr", SendMessageOptions.DontRequireReceiver);
	}

}
