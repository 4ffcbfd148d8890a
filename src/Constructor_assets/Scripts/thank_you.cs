using UnityEngine;

public class thank_you : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Shown only when the ads key exists in PlayerPrefs.
		if (!PlayerPrefs.HasKey ("ads")) {
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
