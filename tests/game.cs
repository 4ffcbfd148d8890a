// Starts the game as the host does, in a folder of its own, and drives it with the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class game : IDisposable {
	/// <summary>
	/// A new temporary folder for each game, deleted in Dispose.
	/// </summary>
	readonly string dir = Path.Combine (Path.GetTempPath (), "game_test_" + Guid.NewGuid ().ToString ("N"));
	/// <summary>
	/// player_loop.exceptions counts for the whole run, so a game counts only what happened since
	/// it started.
	/// </summary>
	readonly int exceptions_at_start = player_loop.exceptions;

	public game (bool later_start = false){
		// This must be set before host.start so that saves and screenshots go into this game's
		// folder.
		Application.persistentDataPath = dir;
		// A previous test may have made the store pay.
		billing.answer_paid (false);
		player_loop.quit = false;
		if (later_start) {
			// These are prefs left by an earlier start, so the game starts as a later start.
			PlayerPrefs.SetInt ("v12", 1);
			PlayerPrefs.SetInt ("first_load", 1);
		}
		host.start ();
	}

	// Past wats_new and help_q on a first start: the default machine is loaded.
	public static game constructing (){
		game g = new game ();
		g.run ("press orbit/camera CloseWatsNew", "press orbit/camera Help_q_No", "wait 1");
		return g;
	}

	// The game started again in the same folder.
	public void restart (){
		host.start ();
	}

	public const string palette = "GUI/constructor/elements/";
	static readonly Dictionary<string, string> blocks = new Dictionary<string, string> {
		{ "wood", "woods/buttons/button_example(Clone)" }, { "wheel", "metall/buttons/button_example(Clone)" },
		{ "piston", "moved/buttons/button_example(Clone)#1" }, { "hinge", "moved/buttons/button_example(Clone)#2" },
		{ "fan", "moved/buttons/button_example(Clone)#3" }, { "gold", "decor/buttons/button_example(Clone)" },
	};

	// A block chosen in the palette and set on a joint, as a player does.
	public void place (string block, string joint){
		// The 0.3 s wait after choosing the joint comes before Create, as in the tests that do
		// this by hand.
		run ("press " + palette + blocks [block] + " OnClick", "click " + joint, "wait 0.3", "press orbit/camera Create", "wait 0.1");
	}

	public void run (params string[] commands){
		foreach (string c in commands) {
			host.command (c);
		}
	}

	public GameObject find (string path) => host.find (path);
	public bool shown (string path) => find (path) != null && find (path).activeInHierarchy;
	public string text (string path) => find (path).GetComponent<UnityEngine.UI.Text> ().text;
	public static FirebaseCSharp.Firebase base_of_machines => FirebaseCSharp.Firebase.CreateNew ("constructor-db.example").Child ("UserMechs");
	public static Dictionary<string, object> read (string path){
		Dictionary<string, object> value = null;
		FirebaseCSharp.Firebase node = base_of_machines.Child (path);
		// The value is returned right after GetValue, so it is null unless the handler ran during
		// that call.
		node.OnFetchSuccess += (sender, snapshot) => value = snapshot.Value<Dictionary<string, object>> ();
		node.GetValue ();
		return value;
	}
	// How far a motor block's joint is set to turn.
	public float turn (string block) => find ("root/" + block).GetComponent<conf_joint_rull> ().joint.targetRotation.eulerAngles.x;
	public Transform root => find ("root").transform;
	public constructor cam => find ("orbit/camera").GetComponent<constructor> ();
	public int exceptions => player_loop.exceptions - exceptions_at_start;
	public string saves => Path.Combine (dir, "saves1");

	public void Dispose (){
		Directory.Delete (dir, true);
	}
}
