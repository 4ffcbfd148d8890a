/*
 * After timer seconds, this normally removes its own or a child collider and destroys the object a
 * second later. With molnia set, it spawns dust 1.5 units above and destroys the object at once.
 */
using UnityEngine;
using System.Collections;

public class time_destrucor : MonoBehaviour {
	Collider col;
	public bool molnia;
	public float timer = 1;
	public GameObject dust;
	
	void Awake(){
		StartCoroutine ("waiting");
		if (!molnia) {
			col = GetComponentInChildren<Collider> ();
		}
	}
	IEnumerator waiting(){
		yield return new WaitForSeconds (timer);
		if (!molnia) {
			Destroy (col);
			yield return new WaitForSeconds (1);
		} else {
			Instantiate (dust, transform.position + Vector3.up * 1.5f, Quaternion.identity);

		}
		Destroy (gameObject);
	}
}
