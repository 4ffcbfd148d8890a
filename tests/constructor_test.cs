using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class constructor_test {
	const string palette = game.palette;
	const string wood = palette + "woods/buttons/button_example(Clone)";
	const string gold = palette + "decor/buttons/button_example(Clone)";

	/// <summary>
	/// The names of the placed parts, without the anchor joints.
	/// </summary>
	static string[] parts (game g) => g.root.Cast<Transform> ().Select (t => t.name).Where (n => n != "joint").ToArray ();

	[Fact]
	public void first_start_fills_the_palette_and_asks_then_a_later_start_loads_the_last_machine (){
		using (game g = new game ()) {
			foreach (string category in new[] { "woods", "metall", "moved", "decor", "marbles" }) {
				// "moved" holds three blocks: piston, hinge and fan, the #1 to #3 entries in
				// game.blocks.
				Assert.Equal (category == "moved" ? 3 : 1, g.find (palette + category + "/buttons").transform.childCount);
			}
			Assert.False (g.shown (wood + "/lock"));
			Assert.True (g.shown (gold + "/lock"));
			// Gold costs 100.
			Assert.Equal ("100", g.text (gold + "/lock/cost"));
			Assert.True (g.shown ("GUI/wats_new"));
			Assert.True (g.shown ("GUI/help_q"));
			g.run ("press orbit/camera CloseWatsNew", "press orbit/camera Help_q_No", "wait 1");
			Assert.False (g.shown ("GUI/wats_new"));
			g.place ("wood", "root/joint#2");
			// StartGame saves the machine, and the later start below loads it again.
			g.run ("press orbit/camera StartGame", "wait 0.1");
			g.restart ();
			Assert.False (g.shown ("GUI/wats_new"));
			Assert.False (g.shown ("GUI/help_q"));
			g.run ("wait 0.5");
			Assert.Equal (new[] { "wood" }, parts (g));
			Assert.Equal (0, g.exceptions);
		}
	}

	[Fact]
	public void help_pages_close_and_load_the_default_machine (){
		using (game g = new game ()) {
			g.run ("press orbit/camera CloseWatsNew", "press orbit/camera Help_q_Yes");
			Assert.True (g.shown ("GUI/new_helps"));
			Assert.False (g.shown ("GUI/constructor"));
			g.run ("press orbit/camera CloseNewHelps", "wait 1");
			Assert.False (g.shown ("GUI/new_helps"));
			Assert.True (g.shown ("GUI/constructor"));
			// Closing help loads the default machine, which leaves three children under root.
			Assert.Equal (3, g.root.childCount);
			Assert.True (PlayerPrefs.HasKey ("first_load"));
		}
	}

	[Fact]
	public void a_palette_button_selects_its_block (){
		using (game g = game.constructing ()) {
			g.run ("press " + palette + "metall/buttons/button_example(Clone) OnClick");
			// The metall button selects the wheel.
			Assert.Equal ("wheel", g.find ("GUI/constructor/obj_img").GetComponent<Image> ().sprite.name);
			Assert.Equal ("wheel", g.cam.obj.name);
		}
	}

	[Fact]
	public void a_locked_block_stays_locked_without_gold_and_unlocks_for_good_with_it (){
		using (game g = game.constructing ()) {
			g.run ("press " + gold + " OnClick");
			Assert.True (g.shown ("GUI/constructor/true_bay_element"));
			g.run ("press orbit/camera TrueBayItem");
			Assert.True (g.shown ("GUI/constructor/no_money"));
			g.run ("press orbit/camera CanselNoMoney");
			Assert.False (g.shown ("GUI/constructor/no_money"));
			// A failed purchase keeps the previous block selected.
			Assert.Equal ("wood", g.cam.obj.name);
			g.run ("press " + gold + " OnClick", "press orbit/camera CanselTrueBayItem");
			Assert.False (g.shown ("GUI/constructor/true_bay_element"));

			// 150 gold minus the cost of 100 leaves 50. Both the unlock and the balance must
			// survive a restart.
			PlayerPrefs.SetInt ("money", 150);
			g.restart ();
			g.run ("press " + gold + " OnClick", "press orbit/camera TrueBayItem");
			Assert.Equal ("gold", g.cam.obj.name);
			Assert.Equal ("50", g.text ("GUI/constructor/money/Text"));
			Assert.False (g.shown (gold + "/lock"));
			g.restart ();
			Assert.False (g.shown (gold + "/lock"));
			Assert.Equal (50, PlayerPrefs.GetInt ("money"));
		}
	}

	[Fact]
	public void a_block_is_previewed_turned_and_set_on_a_joint (){
		using (game g = game.constructing ()) {
			g.run ("click root/joint#2");
			Transform preview = g.find ("wood_preview(Clone)").transform;
			Assert.Equal (Vector3.zero, preview.position);
			// The two turns together set the block to 100 degrees about z. The assertion is exact
			// to 3 decimals.
			g.run ("press orbit/camera rotate", "press orbit/camera rotate_ten", "wait 0.3", "press orbit/camera Create", "wait 0.1");
			Transform block = g.find ("root/wood").transform;
			Assert.Equal (100f, block.eulerAngles.z, 3);
			// New blocks carry this device's id, unlike the foreign part in browse_test.
			Assert.Equal (SystemInfo.deviceUniqueIdentifier, block.GetComponent<menu_image> ().device_id);
			Assert.Same (block, g.find ("orbit").GetComponent<orbit_camera> ().target);
			Assert.Null (g.find ("wood_preview(Clone)"));
		}
	}

	[Fact]
	public void a_preview_that_overlaps_a_part_turns_red_and_is_not_created (){
		using (game g = game.constructing ()) {
			g.place ("wood", "root/joint#2");
			g.place ("wood", "root/wood/joint");
			// joint#2 is already taken by a wood block, so the preview overlaps it, turns red, and
			// Create adds nothing.
			g.run ("drag 60 0", "click root/joint#2", "wait 0.3");
			Assert.Equal (Color.red, g.find ("wood_preview(Clone)").GetComponent<Renderer> ().material.color);
			g.run ("press orbit/camera Create", "wait 0.1");
			Assert.Equal (2, parts (g).Length);
			g.run ("click root/joint#1", "wait 0.3");
			// A free joint gives a white preview.
			Assert.Equal (Color.white, g.find ("wood_preview(Clone)").GetComponent<Renderer> ().material.color);
		}
	}

	[Fact]
	public void a_press_held_on_the_constructor_gui_does_not_reach_the_world (){
		using (game g = game.constructing ()) {
			// The handlers are called with null event data, so they must not read it.
			g.find ("GUI/constructor").GetComponent<click_tester> ().OnPointerDown (null);
			g.run ("click root/joint#2");
			Assert.Null (g.find ("wood_preview(Clone)"));
			g.find ("GUI/constructor").GetComponent<click_tester> ().OnPointerUp (null);
			g.run ("click root/joint#2");
			Assert.NotNull (g.find ("wood_preview(Clone)"));
		}
	}

	[Fact]
	public void erasing_paints_a_part_red_and_removes_it (){
		using (game g = game.constructing ()) {
			g.place ("wood", "root/joint#1");
			g.place ("wood", "root/joint#2");
			g.run ("press GUI/constructor/destroy ToDestroy");
			// In erase mode the labels name the other mode: the destroy button reads "Building"
			// and the build button reads "Erase".
			Assert.Equal ("Building", g.text ("GUI/constructor/destroy/Text"));
			Assert.Equal ("Erase", g.text ("GUI/constructor/build/Text"));
			Assert.Equal ("building", g.find ("GUI/constructor/destroy/Image").GetComponent<Image> ().sprite.name);
			Assert.True (g.shown ("GUI/constructor/destroy_all"));
			g.run ("click root/wood#2");
			Assert.Equal (Color.red, g.find ("root/wood#2").GetComponent<Renderer> ().material.color);
			g.run ("press orbit/camera Create", "wait 0.1");
			Assert.Single (parts (g));
			g.run ("press GUI/constructor/destroy ToDestroy");
			Assert.Equal ("Erasing", g.text ("GUI/constructor/destroy/Text"));
			Assert.Equal ("Create", g.text ("GUI/constructor/build/Text"));
			Assert.False (g.shown ("GUI/constructor/destroy_all"));
		}
	}

	[Fact]
	public void erasing_all_keeps_the_anchors (){
		using (game g = game.constructing ()) {
			g.place ("wood", "root/joint#1");
			g.place ("wood", "root/joint#2");
			g.run ("press GUI/constructor/destroy ToDestroy", "press orbit/camera DeleteAllQ");
			Assert.True (g.shown ("GUI/delete_all_q"));
			g.run ("press orbit/camera DeleteAllNo");
			Assert.False (g.shown ("GUI/delete_all_q"));
			Assert.Equal (2, parts (g).Length);
			g.run ("press orbit/camera DeleteAllQ", "press orbit/camera DeleteAllYes", "wait 0.1");
			Assert.Empty (parts (g));
			// Erasing all removes the parts and leaves root with its three anchor joints.
			Assert.Equal (3, g.root.childCount);
		}
	}

	[Fact]
	public void the_camera_turns_and_zooms_within_its_limits_and_recenters_on_a_part (){
		using (game g = game.constructing ()) {
			orbit_camera orbit = g.find ("orbit").GetComponent<orbit_camera> ();
			g.run ("drag 4 2");
			Assert.Equal (new Vector3 (-24, 12, 0), orbit.angle);
			g.run ("drag 0 100", "scroll 4");
			// 80 is the upper limit of the x angle.
			Assert.Equal (80, orbit.angle.x);
			Assert.Equal (6, orbit.dist.z);
			g.run ("scroll 100");
			// Zoom distance stays between 3 and 20.
			Assert.Equal (3, orbit.dist.z);
			g.run ("drag 0 -70", "scroll -100");
			Assert.Equal (20, orbit.dist.z);
			g.place ("wood", "root/joint#1");
			g.run ("press orbit/camera RecenterCamera");
			Assert.True (g.shown ("GUI/recenter_help"));
			g.run ("click root/joint#3");
			// A joint clicked while recentering targets root; a part clicked targets that part.
			Assert.Same (g.find ("root"), orbit.target.gameObject);
			g.run ("click root/wood");
			Assert.Same (g.find ("root/wood"), orbit.target.gameObject);
			g.run ("press orbit/camera RecenterCamera", "press orbit/camera StartGame", "wait 0.1");
			GameObject first = orbit.target.gameObject;
			g.run ("press orbit/camera GetNextBallFocus");
			Assert.NotSame (first, orbit.target.gameObject);
			Assert.Equal ("ball", orbit.target.tag);
			g.run ("press orbit/camera GetNextBallFocus");
			// The focus cycle comes back to its starting target after two presses.
			Assert.Same (first, orbit.target.gameObject);
		}
	}
}
