/*
 * Starts a game outside constructing mode and checks small scene objects. These include the green
 * FPS text, lightning gone after 0.6 s with dust spawned, the windmill turning 45 degrees in half
 * a second, and sound and dust components removed before the cloud goes. Music must rise from 0.2
 * to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class small_components_test {
	[Fact]
	public void counter_music_sound_rotator_thanks_and_timed_objects_do_their_work (){
		using (game g = new game ()) {
			Text fps = g.find ("GUI/fps").GetComponent<Text> ();
			Assert.Equal ("FPS: 50.00", fps.text);
			Assert.Equal (Color.green, fps.color);
			Assert.False (g.shown ("GUI/thank_you"));
			Assert.NotNull (g.find ("lightning"));
			g.run ("wait 0.6");
			Assert.Null (g.find ("lightning"));
			Assert.NotNull (g.find ("dust(Clone)"));
			float turned = g.find ("windmill").transform.eulerAngles.y;
			g.run ("wait 0.5");
			// Adding 360 before the modulo keeps the difference positive across the 0/360 wrap.
			Assert.Equal (45f, (g.find ("windmill").transform.eulerAngles.y - turned + 360f) % 360f, 1);
			g.run ("wait 0.5");
			Assert.Null (g.find ("sounds").GetComponent<AudioSource> ());
			Assert.Null (g.find ("sounds").GetComponent<sounds> ());
			Assert.Null (g.find ("dust_cloud").GetComponent<Collider> ());
			g.run ("wait 1");
			Assert.Null (g.find ("dust_cloud"));
			float volume = g.find ("music").GetComponent<AudioSource> ().volume;
			Assert.Equal (0.2f, volume, 3);
			g.run ("wait 20");
			Assert.Equal (1f, g.find ("music").GetComponent<AudioSource> ().volume, 3);

			// With ads set to 1, the restarted game shows thank_you.
			PlayerPrefs.SetInt ("ads", 1);
			g.restart ();
			Assert.True (g.shown ("GUI/thank_you"));
		}
	}
}
