/*
 * Effect flashes the Text red. Over 20 steps of 0.01 seconds it lowers green and blue by 0.05,
 * reaching pure red, then raises them back to white.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class text_effect : MonoBehaviour {
	Text text;
	Color col = Color.white;
	// Use this for initialization
	void Awake () {
		text = GetComponent<Text> ();
	}
	IEnumerator Effect(){
		for (int i = 0; i < 20; i++) {
			col.g = col.g - 0.05f;
			col.b = col.b - 0.05f;
			text.color = col;
			yield return new WaitForSeconds (0.01f);
		}
		for (int i = 0; i < 20; i++) {
			col.g = col.g + 0.05f;
			col.b = col.b + 0.05f;
			text.color = col;
			yield return new WaitForSeconds (0.01f);
		}
	
	}
	// Update is called once per frame
	void Update () {
	
	}
}
