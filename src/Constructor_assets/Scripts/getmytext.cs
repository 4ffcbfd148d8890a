/*
 * Fills the attached Text from the shared localise table. After a 0.1 second wait it reads entry
 * my_id from the active language array and turns each double underscore into a line break.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class getmytext : MonoBehaviour {
	Text text;
	public int my_id;
	localise localize;
	public bool beb;
	// Use this for initialization
	void OnEnable () {
		StartCoroutine ("GetText");
	}
	void Awake () {
		StartCoroutine ("GetText");
	}


	IEnumerator GetText () {
		if (beb) { print ("111111111111111"); }
		// Awake runs before localise.Start, so the wait gives Start time to assign the language
		// array.
		yield return new WaitForSeconds (0.1f);
		localize = GameObject.FindGameObjectWithTag ("localize").GetComponent<localise> ();
		text = GetComponent<Text> ();
		string text_to_load = localize.language [my_id];
		text_to_load = text_to_load.Replace ("__", "\n");
		text.text = text_to_load;
	}
	string ManageText(string InText){
		int c = InText.IndexOf("\\n");
		InText = InText.Remove(c,2);
		InText = InText.Insert (c, "\n");
		return InText;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
