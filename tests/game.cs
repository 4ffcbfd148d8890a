// Starts the game as the host does, in a folder of its own, and drives it with the host's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class game : IDisposable {
	readonly string dir = Path.Combine (Path.GetTempPath (), "game_test_" + Guid.NewGuid ().ToString ("N"));
	readonly int exceptions_at_start = player_loop.exceptions;

	public game (bool later_start = false){
		Application.persistentDataPath = dir;
		billing.answer_paid (false);
		if (later_start) {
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

	public void run (params string[] commands){
		foreach (string c in commands) {
			host.command (c);
		}
	}

	public GameObject find (string path) => host.find (path);
	public bool shown (string path) => find (path) != null && find (path).activeInHierarchy;
	public string text (string path) => find (path).GetComponent<UnityEngine.UI.Text> ().text;
	public Transform root => find ("root").transform;
	public constructor cam => find ("orbit/camera").GetComponent<constructor> ();
	public int exceptions => player_loop.exceptions - exceptions_at_start;
	public string saves => Path.Combine (dir, "saves1");

	public void Dispose (){
		Directory.Delete (dir, true);
	}
}
