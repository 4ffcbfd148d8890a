/*
 * Shows the English string and sprite on Awake. On a Russian system it switches to the Russian
 * string, and to the Russian sprite only if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
public class help_localise : MonoBehaviour {
	public string txt_ru;
	public Sprite spr_ru;
	public string txt_en;
	public Sprite spr_en;
	Text text;
	Image img;
	void Awake () {
		text = GetComponent<Text> ();
		img = GetComponent<Image> ();
		if (text) { text.text = txt_en; }
		if (img) { img.sprite = spr_en; }
		if (Application.systemLanguage == SystemLanguage.Russian) {
			if (text) { text.text = txt_ru; }
			if (img && spr_ru != null) {
				img.sprite = spr_ru;
			}
		}

	}

	// Update is called once per frame
	void Update () {
	
	}
}
