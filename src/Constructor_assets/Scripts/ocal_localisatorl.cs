/*
 * Sets the attached Text in Start to en. It is replaced by ru on a Russian system, or by cn on any
 * Chinese system language. The colour is then forced to opaque white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ocal_localisatorl : MonoBehaviour {
	public string en;
	public string ru;
	public string cn;
	Text txt;

	void Start () {
		txt = GetComponent<Text> ();
		txt.text = en;
		if (Application.systemLanguage == SystemLanguage.Russian) {
			txt.text = ru;
		}
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
			txt.text = cn;
		}
		txt.color = new Color (1f, 1f, 1f, 1f);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
