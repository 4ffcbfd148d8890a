/*
 * Raises the AudioSource volume by 0.05 each second, twenty times, adding 1.0 overall.
 */
using UnityEngine;
using System.Collections;

public class music : MonoBehaviour {
	AudioSource aud;	
	void Awake () {
		aud = GetComponent<AudioSource> ();
		StartCoroutine ("startTrack");
	}
	IEnumerator startTrack(){
		for (int i = 0; i < 20; i++) {
			aud.volume = aud.volume + 0.05f;
			yield return new WaitForSeconds (1);
		}
	}
}
