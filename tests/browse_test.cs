using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a game in a fresh folder, publishes its machines to the shared base, then
/// drives the shared-machines window.
/// </summary>
public class browse_test {
	const string buttons = "GUI/users_mechs/scroll/buttons";

	static void publish (string name, int minutes_ago, int rating, byte[] data){
		// data_creation holds DateTime.ToBinary as a string, and minutes_ago counts back from now,
		// so a larger value makes an older machine.
		game.base_of_machines.Child ("Names/" + name).SetValue (new Dictionary<string, object> {
			{ "name", name }, { "data_creation", DateTime.Now.AddMinutes (-minutes_ago).ToBinary ().ToString () }, { "rating", rating }, { "creator_name", "ann" } });
		game.base_of_machines.Child ("Icos/" + name).SetValue (new Dictionary<string, object> { { "ico", Convert.ToBase64String (new Texture2D (4, 2).EncodeToJPG (30)) } });
		game.base_of_machines.Child ("Datas/" + name).SetValue (new Dictionary<string, object> { { "data", Convert.ToBase64String (data) } });
	}

	static string[] listed (game g) => g.find (buttons).transform.Cast<Transform> ().Select (b => b.Find ("name").GetComponent<Text> ().text).ToArray ();
	/// <summary>
	/// The "#n" suffix is the 1-based position among the listed buttons, so call this only after
	/// the list is shown; a name that is not listed gives "#0".
	/// </summary>
	static string button (game g, string name) => buttons + "/user_button(Clone)#" + (Array.IndexOf (listed (g), name) + 1);

	// The game started in a folder of its own, the machines published to its base, the shared machines opened.
	static game browsing (Action published){
		game g = game.constructing ();
		published ();
		g.run ("press orbit/camera OpemMenu", "press orbit/camera OpenUsersMechs", "wait 4.5");
		return g;
	}

	[Fact]
	public void shared_machines_are_listed_newest_first_ten_a_page_and_sorted (){
		using (game g = browsing (() => {
			for (int i = 1; i <= 12; i++) {
				// m01 is the oldest (99 minutes) and m12 the newest (88). Ratings i*7%12 are m01
				// 7, m02 2, m03 9, m04 4, m05 11, m06 6, m07 1, m08 8, m09 3, m10 10, m11 5 and
				// m12 0.
				publish ("m" + i.ToString ("00"), 100 - i, i * 7 % 12, new byte[0]);
			}
		})) {
			Assert.True (g.shown ("GUI/users_mechs"));
			// The newest first, ten a page: m12 down to m03. m02 and m01 are left for page two.
			Assert.Equal (Enumerable.Range (3, 10).Reverse ().Select (i => "m" + i.ToString ("00")), listed (g));
			Transform first = g.find (buttons + "/user_button(Clone)").transform;
			// The first button is m12, whose rating is 12*7%12 = 0.
			Assert.Equal ("0", first.Find ("rait").GetComponent<Text> ().text);
			Assert.Equal ("Creator:ann", first.Find ("creator").GetComponent<Text> ().text);
			// The date is shown as DateTime.ToString in the current culture, of the stored binary
			// value.
			Assert.Equal (DateTime.FromBinary (long.Parse ((string)game.read ("Names/m12") ["data_creation"])).ToString (), first.Find ("img/data").GetComponent<Text> ().text);
			// The icon was published as a 4 by 2 JPEG, so width 4 shows that image is the one in
			// use.
			Assert.Equal (4, first.Find ("Image").GetComponent<Image> ().sprite.texture.width);
			Assert.False (g.shown ("GUI/users_mechs/left"));
			Assert.True (g.shown ("GUI/users_mechs/right"));

			g.run ("press orbit/camera RightPage", "wait 2.5");
			Assert.Equal (new[] { "m02", "m01" }, listed (g));
			Assert.True (g.shown ("GUI/users_mechs/left"));
			Assert.False (g.shown ("GUI/users_mechs/right"));
			g.run ("press orbit/camera LeftPage", "wait 2.5");
			Assert.Equal (10, listed (g).Length);

			g.run ("press orbit/camera SortByRating", "wait 2.5");
			// These are the ten highest of the ratings worked out above, 11 down to 2. m07 (1) and
			// m12 (0) fall off the page.
			Assert.Equal (new[] { "m05", "m10", "m03", "m08", "m01", "m06", "m11", "m04", "m09", "m02" }, listed (g));
			g.run ("press orbit/camera SortByDate", "wait 2.5");
			Assert.Equal ("m12", listed (g) [0]);
			g.run ("press orbit/camera CloseUserMecs", "wait 0.1");
			Assert.False (g.shown ("GUI/users_mechs"));
			Assert.True (g.shown ("GUI/constructor"));
			Assert.Equal (0, g.exceptions);
		}
	}

	[Fact]
	public void a_shared_machine_is_loaded_and_another_device_s_parts_stop_a_build (){
		byte[] tower;
		using (game g = game.constructing ()) {
			g.place ("wood", "root/joint#1");
			g.place ("piston", "root/joint#2");
			// The wood is marked as made on another device before saving, so the published machine
			// carries a foreign part.
			g.find ("root/wood").GetComponent<menu_image> ().device_id = "another device";
			g.run ("press orbit/camera OpemMenu", "press orbit/camera Save false", "type GUI/save_gui/Panel/name tower", "press orbit/camera EnterEnded", "wait 0.1");
			tower = File.ReadAllBytes (Path.Combine (g.saves, "tower.gn"));
		}
		using (game g = browsing (() => publish ("tower", 1, 3, tower))) {
			g.run ("press " + button (g, "tower") + " SendLoad", "wait 2.5");
			Assert.False (g.shown ("GUI/users_mechs"));
			Assert.Equal (new[] { "wood", "piston" }, g.root.Cast<Transform> ().Select (t => t.name).Where (n => n != "joint"));
			Assert.Equal ("another device", g.find ("root/wood").GetComponent<menu_image> ().device_id);
			// Loading a shared machine leaves no temporary file in the saves folder.
			Assert.False (File.Exists (Path.Combine (g.saves, "tempory_user_mech.gn")));

			g.place ("wood", "root/joint#3");
			Assert.True (g.shown ("GUI/build_natif"));
			g.run ("press orbit/camera CloseBanNatification");
			Assert.False (g.shown ("GUI/build_natif"));
			g.place ("wood", "root/wood#2/joint");
			g.run ("press orbit/camera BanNatifDelAll", "wait 0.1");
			Assert.False (g.shown ("GUI/build_natif"));
			// Three is the count of a root that holds only its three anchor joints.
			Assert.Equal (3, g.root.childCount);
		}
	}

	[Fact]
	public void a_machine_is_rated_once_a_day (){
		using (game g = browsing (() => { publish ("a", 2, 5, new byte[0]); publish ("b", 1, 5, new byte[0]); })) {
			g.run ("press " + button (g, "a") + "/plus Rating");
			// Whole numbers come back from the base as long. A boxed int 6 would not equal a boxed
			// long, so keep the L.
			Assert.Equal (6L, game.read ("Names/a") ["rating"]);
			Assert.Equal ("6", g.text (button (g, "a") + "/rait"));
			g.run ("press " + button (g, "b") + "/minus Rating");
			// A second machine in the same day is refused too: the limit is one rating a day, not
			// one per machine.
			Assert.True (g.shown ("GUI/aready_rate"));
			Assert.Equal (5L, game.read ("Names/b") ["rating"]);
			g.run ("press orbit/camera AlreadyCloseMess");
			Assert.False (g.shown ("GUI/aready_rate"));

			g.restart ();
			g.run ("press orbit/camera OpemMenu", "press orbit/camera OpenUsersMechs", "wait 4.5", "press " + button (g, "b") + "/minus Rating");
			Assert.True (g.shown ("GUI/aready_rate"));
			// Moving LastTime a day back is what lets the next rating through.
			PlayerPrefs.SetString ("LastTime", DateTime.UtcNow.AddDays (-1).ToBinary ().ToString ());
			g.restart ();
			g.run ("press orbit/camera OpemMenu", "press orbit/camera OpenUsersMechs", "wait 4.5", "press " + button (g, "b") + "/minus Rating");
			Assert.False (g.shown ("GUI/aready_rate"));
			Assert.Equal (4L, game.read ("Names/b") ["rating"]);
			Assert.Equal ("4", g.text (button (g, "b") + "/rait"));

			// Far east of UTC, a rating just after midnight there holds for the rest of that day.
			string zone = Environment.GetEnvironmentVariable ("TZ");
			// Etc/GMT-14 is UTC+14, because the POSIX sign is inverted. ClearCachedData makes
			// TimeZoneInfo.Local read TZ again.
			Environment.SetEnvironmentVariable ("TZ", "Etc/GMT-14");
			TimeZoneInfo.ClearCachedData ();
			try {
				// Local midnight at UTC+14 is 10:00 of the previous day in UTC. The refusal
				// therefore needs days counted in local time.
				PlayerPrefs.SetString ("LastTime", DateTime.Today.ToUniversalTime ().ToBinary ().ToString ());
				g.restart ();
				g.run ("press orbit/camera OpemMenu", "press orbit/camera OpenUsersMechs", "wait 4.5", "press " + button (g, "b") + "/minus Rating");
				Assert.True (g.shown ("GUI/aready_rate"));
			} finally {
				// This restores TZ even when an assertion fails. A null zone removes the variable,
				// which matches a TZ that was unset before.
				Environment.SetEnvironmentVariable ("TZ", zone);
				TimeZoneInfo.ClearCachedData ();
			}
		}
	}
}
