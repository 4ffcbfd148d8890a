/*
 * One row of a numbered value list: it shows the entry number with time and value fields, and
 * reports parsed edits or a removal, tagged with number, to the constructor component on the main
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class config_value : MonoBehaviour {
	public float max_value;
	private InputField time_field;
	private InputField value_field;
	private constructor cam;
	public int number;
	private Text number_text;
	void Awake(){
		number_text = transform.Find ("number").GetComponent<Text> ();
		time_field = transform.Find ("time").GetComponent<InputField> ();
		value_field = transform.Find ("value").GetComponent<InputField> ();
		cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<constructor> ();
	}

	/// <summary>
	/// The lookups are repeated in case this runs before Awake; the label is 1-based, so n = 0
	/// shows "1". It does not set number.
	/// </summary>
	public void SetValuesAtAwake(int n, float t, float v){
		if (time_field == null) {
			time_field = transform.Find ("time").GetComponent<InputField> ();
		}
		if (value_field == null) {
			value_field = transform.Find ("value").GetComponent<InputField> ();
		}
		if (number_text == null) {
			number_text = transform.Find ("number").GetComponent<Text> ();
		}
		number_text.text = (n + 1).ToString ();
		time_field.text = t.ToString ();
		value_field.text = v.ToString ();
	}

	public void Remove(){
		// Tells the constructor before destroying the row.
		cam.Remove (number);
		Destroy (gameObject);
	}

	/// <summary>
	/// Parsing uses the current culture; unparsable or empty text such as "abc" is sent as 0.
	/// </summary>
	public void GetTime(){
		float t = 0f;
		try{
			t = float.Parse(time_field.text);
		}
		catch(System.ArgumentNullException){
			t = 0f;
		}
		catch(System.FormatException){
			t = 0f;
		}
		catch(System.OverflowException){
			t = 0f;
		}
		cam.GetTimeFromConfig (t, number);
	}
	public void GetValue(){
		float v = 0f;
		try{
			v = float.Parse(value_field.text);
		}
		catch(System.ArgumentNullException){
			v = 0f;
		}
		catch(System.FormatException){
			v = 0f;
		}
		catch(System.OverflowException){
			v = 0f;
		}
		cam.GetValueFromConfig (v, number);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
