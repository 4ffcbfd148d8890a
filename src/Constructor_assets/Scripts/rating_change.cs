/*
 * Rating sends RatingPluse or RatingMinus, chosen by rating_pluse, to the firebase object. It
 * passes the text of the parent's child named name.
 */
using UnityEngine;
using UnityEngine.UI;

public class rating_change : MonoBehaviour {
	public bool rating_pluse;
	GameObject firebase_manager;
	// Use this for initialization
	void Awake () {
		firebase_manager = GameObject.FindGameObjectWithTag ("firebase");
	}
	public void Rating () {
		if (rating_pluse) {
			firebase_manager.SendMessage ("RatingPluse", transform.parent.Find ("name").GetComponent<Text> ().text, SendMessageOptions.DontRequireReceiver);
		} else {
			firebase_manager.SendMessage ("RatingMinus", transform.parent.Find ("name").GetComponent<Text> ().text, SendMessageOptions.DontRequireReceiver);
		}
	
	}
}
