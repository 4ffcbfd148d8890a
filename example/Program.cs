// The host: does what the Unity player does, with the player's input read as commands, one a line, from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class host {
	public static void Main (string[] args){
		// Saves go under the first argument, or under "save_data" in the working directory, made
		// absolute.
		Application.persistentDataPath = Path.GetFullPath (args.Length > 0 ? args [0] : "save_data");
		start ();
		string line;
		// The loop ends at end of input, at a "quit" line, or when the player loop sets quit.
		while (!player_loop.quit && (line = Console.ReadLine ()) != null) {
			if (line.Trim () == "quit") {
				break;
			}
			command (line);
		}
	}

	public static void start (){
		player_loop.add_scene ("main_scene", main_scene.build);
		SceneManager.LoadScene ("main_scene");
		wait (0.5f);
	}

	public static void wait (float seconds){
		// The frame count is recomputed on each pass. With a deltaTime of 0.02, "wait 0.5" runs 25
		// frames.
		for (int i = 0; i < Math.Round (seconds / Time.deltaTime) && !player_loop.quit; i++) {
			player_loop.run_frame ();
		}
	}

	// A path names objects from a scene root down, as Transform.Find does; "name#2" takes the second child of that name.
	public static GameObject find (string path){
		Transform[] level = player_loop.roots.Select (g => g.transform).ToArray ();
		Transform found = null;
		foreach (string part in path.Split ('/')) {
			string[] p = part.Split ('#');
			// "#2" skips one match. "#0" and "#1" both give the first match, and a non-number
			// suffix throws.
			found = level.Where (t => t.name == p [0]).Skip (p.Length > 1 ? int.Parse (p [1]) - 1 : 0).FirstOrDefault ();
			if (found == null) {
				return null;
			}
			// The next path part is matched only among the direct children of this object.
			level = found.Cast<Transform> ().ToArray ();
		}
		return found.gameObject;
	}

	public static void command (string line){
		// The line splits into at most four words, so the last word keeps its spaces, as a press
		// argument may need.
		string[] w = line.Trim ().Split (' ', 4, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		// These commands take numbers or key names in their second word, not a path.
		GameObject target = w.Length > 1 && w [0] != "wait" && w [0] != "drag" && w [0] != "scroll" && w [0] != "hold" && w [0] != "release" ? find (w [1]) : null;
		switch (w [0]) {
		case "press":
			if (target == null) { Console.WriteLine ("no object " + w [1]); return; }
			press (target, w [2], w.Length > 3 ? w [3] : null);
			break;
		case "type":
			if (target == null || target.GetComponent<InputField> () == null) { Console.WriteLine ("no input field " + w [1]); return; }
			// The line is split again into three so the typed text keeps its spaces. With no text,
			// the field is emptied.
			string[] typed = line.Trim ().Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
			target.GetComponent<InputField> ().text = typed.Length > 2 ? typed [2] : "";
			break;
		case "click":
			if (target == null) { Console.WriteLine ("no object " + w [1]); return; }
			click (target);
			// click and wait run their own frames, so they skip the extra frame at the end.
			return;
		case "drag":
			Input.set_key ("mouse 1", true);
			Input.set_axis ("Mouse X", float.Parse (w [1], CultureInfo.InvariantCulture));
			Input.set_axis ("Mouse Y", float.Parse (w [2], CultureInfo.InvariantCulture));
			player_loop.run_frame ();
			Input.set_key ("mouse 1", false);
			break;
		case "scroll":
			Input.mouseScrollDelta = new Vector2 (0, float.Parse (w [1], CultureInfo.InvariantCulture));
			break;
		case "hold":
		case "release":
			Input.set_key (w [1], w [0] == "hold");
			break;
		case "wait":
			wait (float.Parse (w [1], CultureInfo.InvariantCulture));
			return;
		case "show":
			// With no path, the dump starts at GUI. A path that finds nothing prints nothing.
			show (w.Length > 1 ? target?.transform : find ("GUI").transform, "");
			return;
		default:
			Console.WriteLine ("unknown command " + w [0]);
			return;
		}
		player_loop.run_frame ();
	}

	// As the button's listener would: the handler of that name, with its argument as the handler takes it.
	public static void press (GameObject target, string handler, string arg){
		if (handler == "SetActive") {
			// The argument must be "true" or "false"; anything else, or no argument, throws.
			target.SetActive (bool.Parse (arg));
			return;
		}
		if (arg == null) {
			target.SendMessage (handler);
			return;
		}
		// The argument is converted to the parameter type of the first one-argument method of that
		// name on the target's own components, otherwise to a string. For example, "3" sent to an
		// int handler arrives as 3.
		Type type = component_types (target).SelectMany (t => t.GetMethods (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			.Where (m => m.Name == handler && m.GetParameters ().Length == 1).Select (m => m.GetParameters () [0].ParameterType).FirstOrDefault () ?? typeof (string);
		target.SendMessage (handler, Convert.ChangeType (arg, type, CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Only components on g itself are returned, inactive ones included.
	/// </summary>
	static Type[] component_types (GameObject g) => g.GetComponentsInChildren<Component> (true).Where (c => c.gameObject == g).Select (c => c.GetType ()).ToArray ();

	// A left click where the object is on the screen.
	public static void click (GameObject target){
		Collider c = target.GetComponent<Collider> ();
		Vector3 world = c != null ? target.transform.TransformPoint (c.center) : target.transform.position;
		Input.mousePosition = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ().WorldToScreenPoint (world);
		// Button down and button up fall in separate frames, so both edges are seen.
		Input.set_key ("mouse 0", true);
		player_loop.run_frame ();
		Input.set_key ("mouse 0", false);
		player_loop.run_frame ();
	}

	public static void show (Transform t, string indent){
		// An inactive object hides its whole subtree.
		if (t == null || !t.gameObject.activeSelf) {
			return;
		}
		Text text = t.GetComponent<Text> ();
		InputField input = t.GetComponent<InputField> ();
		// Newlines are escaped so each object prints on one line.
		string value = text != null ? " \"" + text.text.Replace ("\n", "\\n") + "\"" : input != null ? " [" + input.text + "]" : "";
		Console.WriteLine (indent + t.name + value + (t is RectTransform ? "" : " " + t.position));
		foreach (Transform c in t) {
			show (c, indent + "  ");
		}
	}
}
