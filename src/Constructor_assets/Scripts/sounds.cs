/*
 * Plays one random clip from clips on Awake, then after two seconds removes the AudioSource and
 * this component.
 */
using UnityEngine;
using System.Collections;

public class sounds : MonoBehaviour {
	AudioSource aud;
	public AudioClip[] clips;
	// Use this for initialization
	void Awake () {
		StartCoroutine ("play_s");
	}
	IEnumerator play_s(){
		aud = GetComponent<AudioSource> ();
		aud.PlayOneShot (clips [Random.Range (0, clips.Length)]);
		yield return new WaitForSeconds (2);
		Destroy (aud);
		Destroy (this);
	}
}
