/*
 * Handles a saved-item button. TakeTarget stores a file name. SendRemove passes it to the main
 * camera as Remove and destroys the button. SendLoad passes it as Loading, or for user_mechs sends
 * the child name text to the firebase object.
 */
using UnityEngine;
using UnityEngine.UI;

public class load_button : MonoBehaviour {
	public bool user_mechs;
	GameObject firebase_manager;
	public string target_file;
	GameObject cam;
	// Use this for initialization
	void Awake(){
		cam = GameObject.FindGameObjectWithTag ("MainCamera");
		if (user_mechs) {
			// The firebase object is looked up only when user_mechs is set, which is the only case
			// where SendLoad uses it.
			firebase_manager = GameObject.FindGameObjectWithTag ("firebase");
		}
	}
	void TakeTarget(string s){
		print (s);
		target_file = s;
	}
	public void SendRemove(){
		cam.SendMessage ("Remove", target_file, SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}
	public void SendLoad(){
		if (!user_mechs) {
			cam.SendMessage ("Loading", target_file, SendMessageOptions.DontRequireReceiver);
		} else {
			firebase_manager.SendMessage ("LoadApparat", transform.Find ("name").GetComponent<Text> ().text, SendMessageOptions.DontRequireReceiver);
		}
	}
}
