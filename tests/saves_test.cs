/*
 * Checks saving and loading through the menu. A save writes a .gn file and a .jpg picture and
 * appears in the load list with a 500 by 300 picture. Loading restores each part's name, position,
 * angles, parent, device id and motor keys. Further tests cover def names for an empty name, one
 * file when a name is reused, mech_load_error for a cut-short file, removal, and the mes notice
 * when there are no saves.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class saves_test {
	const string load_buttons = "GUI/load_gui/scroll/buttons";

	static void save (game g, string name){
		g.run ("press orbit/camera OpemMenu", "press orbit/camera Save false", "type GUI/save_gui/Panel/name " + name, "press orbit/camera EnterEnded", "wait 0.1");
	}

	// Each part of the machine: name, place, turn, parent, device and motor keys.
	static string[] machine (game g) => g.root.GetComponentsInChildren<Transform> ().Select (t => string.Join (" ", t.name, t.position, t.eulerAngles, t.parent?.name,
		t.GetComponent<menu_image> ()?.device_id, string.Join (",", t.GetComponent<moved_obj> ()?.keys.Select (k => k.time + ":" + k.value) ?? new string[0]))).ToArray ();

	[Fact]
	public void a_save_is_listed_with_its_picture_and_loads_back_as_it_was (){
		using (game g = game.constructing ()) {
			g.place ("wood", "root/joint#1");
			// Selecting the second joint, rotating and pressing Create adds the second wood that
			// the next line reaches as root/wood#2.
			g.run ("click root/joint#2", "press orbit/camera rotate", "wait 0.3", "press orbit/camera Create", "wait 0.1");
			g.place ("piston", "root/wood#2/joint#4");
			g.place ("wheel", "root/piston/shtock/joint");
			// The device id and an extra key of time 2 and value 10 are set before the snapshot,
			// so the reload must carry them too.
			g.find ("root/wood").GetComponent<menu_image> ().device_id = "another device";
			g.find ("root/piston").GetComponent<moved_obj> ().keys.Add (new MovedKey { time = 2, value = 10 });
			string[] saved = machine (g);
			save (g, "tower");
			Assert.True (File.Exists (Path.Combine (g.saves, "tower.jpg")));
			Assert.True (g.shown ("GUI/constructor"));

			// Play, reload and delete-all empty the scene first, so the later match can only come
			// from the file; ToDestroy is pressed on both sides of the delete confirmation.
			g.run ("press orbit/camera StartGame", "wait 0.5", "press orbit/camera ReloadLevel", "wait 0.5",
				"press GUI/constructor/destroy ToDestroy", "press orbit/camera DeleteAllQ", "press orbit/camera DeleteAllYes", "press GUI/constructor/destroy ToDestroy",
				"press orbit/camera OpemMenu", "press orbit/camera Load");
			Assert.True (g.shown ("GUI/load_gui"));
			Assert.Equal (new[] { "tower" }, g.find (load_buttons).transform.Cast<Transform> ().Select (b => b.Find ("Text").GetComponent<UnityEngine.UI.Text> ().text));
			Texture2D picture = g.find (load_buttons + "/load_button(Clone)/Image").GetComponent<UnityEngine.UI.Image> ().sprite.texture;
			Assert.Equal (new[] { 500, 300 }, new[] { picture.width, picture.height });
			g.run ("press " + load_buttons + "/load_button(Clone) SendLoad", "wait 0.5");
			Assert.Equal (saved, machine (g));
			Assert.False (g.shown ("GUI/load_gui"));
		}
	}

	[Fact]
	public void an_empty_name_becomes_def_and_a_number_and_the_same_name_replaces_the_old_save (){
		using (game g = game.constructing ()) {
			save (g, "");
			// An empty name yields exactly one file named def followed by digits.
			Assert.Matches (@"^def\d+$", Path.GetFileNameWithoutExtension (Directory.GetFiles (g.saves, "def*.gn").Single ()));
			g.place ("wood", "root/joint#1");
			save (g, "car");
			g.place ("wood", "root/joint#2");
			save (g, "car");
			// Saving car twice leaves one car file, holding the second state with two woods, as
			// the load below shows.
			Assert.Single (Directory.GetFiles (g.saves, "car*.gn"));
			g.run ("press GUI/constructor/destroy ToDestroy", "press orbit/camera DeleteAllQ", "press orbit/camera DeleteAllYes", "press GUI/constructor/destroy ToDestroy");
			g.run ("press orbit/camera OpemMenu", "press orbit/camera Load");
			// The car button's index among the list's children is found by its text and turned
			// into the 1-based #n suffix.
			int car = g.find (load_buttons).transform.Cast<Transform> ().ToList ().FindIndex (b => b.Find ("Text").GetComponent<UnityEngine.UI.Text> ().text == "car");
			g.run ("press " + load_buttons + "/load_button(Clone)#" + (car + 1) + " SendLoad", "wait 0.5");
			Assert.Equal (2, g.root.Cast<Transform> ().Count (t => t.name == "wood"));
		}
	}

	[Fact]
	public void a_broken_save_opens_mech_load_error_and_is_let_go (){
		using (game g = game.constructing ()) {
			g.place ("wood", "root/joint#1");
			save (g, "car");
			string car = Path.Combine (g.saves, "car.gn");
			// Keeping only the first 100 bytes breaks the file.
			File.WriteAllBytes (car, File.ReadAllBytes (car).Take (100).ToArray ());
			g.run ("press orbit/camera OpemMenu", "press orbit/camera Load", "press " + load_buttons + "/load_button(Clone) SendLoad", "wait 0.5");
			Assert.True (g.shown ("GUI/mech_load_error"));
			Assert.Equal (0, g.exceptions);
			// File.Open with no share mode opens it exclusively, so this succeeds only if the
			// failed load let the file go.
			File.Open (car, FileMode.Open).Dispose ();
		}
	}

	[Fact]
	public void a_save_is_removed_and_with_no_saves_mes_opens (){
		using (game g = game.constructing ()) {
			g.run ("press orbit/camera OpemMenu", "press orbit/camera Load");
			// With no saves, Load opens mes instead of the list, and PonMes closes it.
			Assert.True (g.shown ("GUI/mes"));
			Assert.False (g.shown ("GUI/load_gui"));
			g.run ("press orbit/camera PonMes");
			Assert.False (g.shown ("GUI/mes"));
			save (g, "boat");
			g.run ("press orbit/camera OpemMenu", "press orbit/camera Load", "press " + load_buttons + "/load_button(Clone) SendRemove", "wait 0.1");
			// SendRemove deletes every boat file and its button.
			Assert.Empty (Directory.GetFiles (g.saves, "boat.*"));
			Assert.Equal (0, g.find (load_buttons).transform.childCount);
			g.run ("press orbit/camera CenselLoad");
			Assert.False (g.shown ("GUI/load_gui"));
			Assert.True (g.shown ("GUI/constructor"));
		}
	}
}
