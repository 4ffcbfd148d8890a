/*
 * Checks the timing rows of config mode on a piston. Editing, adding and removing rows sets the
 * piston's keys, and the rows are rebuilt from those keys on reopening. The keys survive a save
 * and reload, and in play the rod swings up to the largest value.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class motor_timing_test {
	const string rows = "GUI/config_mode/config/timing/buttons";

	static string row (game g, int n, string field) => g.find (rows + "/config_button(Clone)#" + n + "/" + field).GetComponent<InputField> ().text;

	[Fact]
	public void a_moved_block_takes_its_keys_from_the_rows_and_keeps_them_in_a_save (){
		using (game g = game.constructing ()) {
			g.place ("piston", "root/joint#2");
			moved_obj piston = g.find ("root/piston").GetComponent<moved_obj> ();
			g.run ("press orbit/camera ConfigMode");
			Assert.True (g.shown ("GUI/config_mode/chose_obj"));
			g.run ("click root/piston/shtock");
			Assert.True (g.shown ("GUI/config_mode/config"));
			// A newly placed piston starts with one row of time 1 and value 45.
			Assert.Equal (new[] { "1", "45" }, new[] { row (g, 1, "time"), row (g, 1, "value") });
			// Time 2.5 is kept while the value ten is not a number and ends up 0. A second row
			// gets time 2, then a third is added and the second removed, so the added row, at time
			// 0, becomes row 2.
			g.run ("type " + rows + "/config_button(Clone)/time 2.5", "press " + rows + "/config_button(Clone) GetTime",
				"type " + rows + "/config_button(Clone)/value ten", "press " + rows + "/config_button(Clone) GetValue",
				"press orbit/camera AddNewConfigValue", "type " + rows + "/config_button(Clone)#2/time 2", "press " + rows + "/config_button(Clone)#2 GetTime",
				"press orbit/camera AddNewConfigValue", "press " + rows + "/config_button(Clone)#2 Remove", "wait 0.1");
			Assert.Equal ("2", g.text (rows + "/config_button(Clone)#2/number"));
			g.run ("type " + rows + "/config_button(Clone)#2/value 30", "press " + rows + "/config_button(Clone)#2 GetValue");
			Assert.Equal (new[] { "2.5:0", "0:30" }, piston.keys.Select (k => k.time + ":" + k.value));
			Assert.Equal (2, g.find (rows).transform.childCount);
			g.run ("press orbit/camera CloseConfigMode", "wait 0.1");
			Assert.False (g.shown ("GUI/config_mode"));
			// Closing config mode clears every row object, and reopening rebuilds them from the
			// keys.
			Assert.Equal (0, g.find (rows).transform.childCount);

			g.run ("press orbit/camera ConfigMode", "click root/piston");
			Assert.Equal (new[] { "2.5", "0", "30" }, new[] { row (g, 1, "time"), row (g, 1, "value"), row (g, 2, "value") });
			g.run ("press orbit/camera CloseConfigMode", "press orbit/camera StartGame", "press orbit/camera ReloadLevel", "wait 1");
			Assert.Equal (new[] { "2.5:0", "0:30" }, g.find ("root/piston").GetComponent<moved_obj> ().keys.Select (k => k.time + ":" + k.value));
			g.run ("press orbit/camera StartGame");
			float highest = 0;
			// 150 samples at 0.02 s span 3 s, past the 2.5 s key. The highest z angle must be 30
			// to three places.
			for (int i = 0; i < 150; i++) {
				g.run ("wait 0.02");
				highest = System.Math.Max (highest, g.find ("root/piston/shtock").transform.eulerAngles.z);
			}
			Assert.Equal (30, highest, 3);
			Assert.Equal (0, g.exceptions);
		}
	}
}
