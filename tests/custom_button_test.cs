using System.Linq;
using UnityEngine;
using Xunit;

public class custom_button_test {
	const string button = "GUI/controls/custom_button(Clone)";

	// Holds the control for half a second: how far each wheel turned, forward under 180 degrees, back above.
	static float[] turned_by (game g, string on, string off){
		float[] before = { g.turn ("wheel"), g.turn ("wheel#2") };
		g.run (on, "wait 0.5", off, "wait 0.1");
		// Adding 360 before % turns a difference of two Euler angles into [0, 360). For example,
		// 350 to 10 gives 20, and a turn of -25 gives 335.
		return new[] { (g.turn ("wheel") - before [0] + 360) % 360, (g.turn ("wheel#2") - before [1] + 360) % 360 };
	}

	[Fact]
	public void a_button_drives_its_chosen_wheel_its_way_and_is_saved_loaded_and_removed (){
		using (game g = game.constructing ()) {
			g.place ("wheel", "root/joint#1");
			g.place ("wheel", "root/joint#3");
			// A second click on wheel#2 deselects it, so only the first wheel is chosen.
			g.run ("wait 1", "press orbit/camera CustomControl", "click root/wheel/owheel", "click root/wheel#2/owheel", "click root/wheel#2/owheel");
			custom_button made = g.find (button).GetComponent<custom_button> ();
			Assert.Equal (new[] { g.find ("root/wheel/owheel") }, made.objs);
			Assert.Equal (Color.green, g.find ("root/wheel/owheel").GetComponent<Renderer> ().material.color);
			Assert.Equal (Color.white, g.find ("root/wheel#2/owheel").GetComponent<Renderer> ().material.color);
			// The second press ends the choice and asks for directions. The default is -1, back,
			// and clicking the wheel flips it to 1.
			g.run ("press orbit/camera CustomControl");
			Assert.Equal (new[] { -1 }, made.directs);
			Renderer indicator = g.find ("rot_dir_ind(Clone)/ind").GetComponent<Renderer> ();
			Assert.Equal ("back_ind", indicator.material.mainTexture.name);
			g.run ("click root/wheel/owheel");
			Assert.Equal (new[] { 1 }, made.directs);
			Assert.Equal ("forward_ind", indicator.material.mainTexture.name);
			// The third press finishes the button. It removes the indicator, restores the colour
			// and hides the controls until play.
			g.run ("press orbit/camera CustomControl", "wait 0.1");
			Assert.Null (g.find ("rot_dir_ind(Clone)"));
			Assert.Equal (Color.white, g.find ("root/wheel/owheel").GetComponent<Renderer> ().material.color);
			Assert.False (g.shown ("GUI/controls"));

			// This runs twice so the button must survive ReloadLevel without being duplicated.
			for (int played = 0; played < 2; played++) {
				g.run ("press orbit/camera StartGame", "wait 0.1");
				float[] turned = turned_by (g, "press " + button + " buttonpress", "press " + button + " buttonup");
				Assert.InRange (turned [0], 20f, 30f);
				// Exactly zero: the button drives only its chosen wheel, and Rool no longer
				// reaches that wheel.
				Assert.Equal (0f, turned [1]);
				turned = turned_by (g, "press orbit/camera Rool true", "press orbit/camera Rool false");
				Assert.Equal (0f, turned [0]);
				Assert.NotEqual (0f, turned [1]);
				g.run ("press orbit/camera ReloadLevel", "wait 1.5");
				Assert.Single (g.find ("GUI/controls").GetComponentsInChildren<custom_button> (true));
			}

			// In delete mode, pressing a custom button removes it.
			g.run ("press orbit/camera CustomDeleteMode true", "press " + button + " buttonpress", "press orbit/camera CustomDeleteMode false", "wait 0.1");
			Assert.Null (g.find (button));
			Assert.False (g.shown ("GUI/controls"));
			Assert.Equal (0, g.exceptions);
		}
	}

	[Fact]
	public void a_weapon_chosen_before_a_wheel_leaves_the_wheel_its_own_indicator (){
		using (game g = game.constructing ()) {
			g.place ("piston", "root/joint#1");
			g.place ("wheel", "root/joint#3");
			// The tag makes the shtock count as a weapon for the custom control.
			g.find ("root/piston/shtock").tag = "fire_weapon";
			g.run ("wait 1", "press orbit/camera CustomControl", "click root/piston/shtock", "click root/wheel/owheel", "press orbit/camera CustomControl", "click root/wheel/owheel");
			// The weapon gets direction 1 as well, and the wheel still has its own indicator.
			Assert.Equal (new[] { 1, 1 }, g.find (button).GetComponent<custom_button> ().directs);
			Assert.Equal ("forward_ind", g.find ("rot_dir_ind(Clone)/ind").GetComponent<Renderer> ().material.mainTexture.name);
			Assert.Equal (0, g.exceptions);
		}
	}

	[Fact]
	public void a_button_in_the_making_is_cancelled (){
		using (game g = game.constructing ()) {
			g.place ("wheel", "root/joint#1");
			// Cancelling leaves the wheel to the Rool control, as checked below.
			g.run ("wait 1", "press orbit/camera CustomControl", "click root/wheel/owheel", "press orbit/camera CancelCustomControl", "wait 0.1");
			Assert.Null (g.find (button));
			Assert.Equal (Color.white, g.find ("root/wheel/owheel").GetComponent<Renderer> ().material.color);
			g.run ("press orbit/camera StartGame", "wait 0.1");
			float before = g.turn ("wheel");
			g.run ("press orbit/camera Rool true", "wait 0.5", "press orbit/camera Rool false");
			Assert.NotEqual (before, g.turn ("wheel"));
		}
	}
}
