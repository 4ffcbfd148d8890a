/*
 * Builds a machine of a wheel, piston, fan and hinge, then starts play and checks the result. Play
 * writes temp.gn, removes the joints, swaps the constructor for the controls panel and makes the
 * balls non-kinematic. Each button or arrow key must turn only its own motor, and ReloadLevel
 * restores the same parts with three joints.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class play_test {
	// Holds a control for half a second and tells which motors turned.
	static string[] turned_by (game g, string on, string off){
		string[] motors = { "wheel", "hinge", "fan" };
		// Turns are read before and after the half-second hold. A further 0.3 s wait must change
		// nothing, so a motor stops on release.
		float[] before = motors.Select (m => g.turn (m)).ToArray ();
		g.run (on, "wait 0.5", off);
		float[] after = motors.Select (m => g.turn (m)).ToArray ();
		g.run ("wait 0.3");
		Assert.Equal (after, motors.Select (m => g.turn (m)).ToArray ());
		// Returns motors whose turn changed, in the order wheel, hinge, fan; Rool, for example,
		// gives only wheel.
		return motors.Where ((m, i) => before [i] != after [i]).ToArray ();
	}

	[Fact]
	public void playing_saves_the_machine_takes_the_joints_away_and_runs_each_motor_by_its_controls (){
		using (game g = game.constructing ()) {
			g.place ("wheel", "root/joint#1");
			g.place ("piston", "root/joint#2");
			g.place ("fan", "root/joint#3");
			g.place ("hinge", "root/piston/shtock/joint");
			g.run ("press orbit/camera StartGame", "wait 1.1");
			Assert.True (File.Exists (Path.Combine (g.saves, "temp.gn")));
			Assert.DoesNotContain (g.root.GetComponentsInChildren<Transform> (), t => t.name == "joint");
			Assert.True (g.shown ("GUI/controls"));
			Assert.False (g.shown ("GUI/constructor"));
			Assert.All (GameObject.FindGameObjectsWithTag ("ball"), b => Assert.False (b.GetComponent<Rigidbody> ().isKinematic));
			// The piston's rod is already off zero once play starts, before any control is used.
			Assert.NotEqual (0f, g.find ("root/piston/shtock").transform.eulerAngles.z);

			Assert.Equal (new[] { "wheel" }, turned_by (g, "press orbit/camera Rool true", "press orbit/camera Rool false"));
			Assert.Equal (new[] { "wheel" }, turned_by (g, "press orbit/camera RoolBack true", "press orbit/camera RoolBack false"));
			Assert.Equal (new[] { "hinge" }, turned_by (g, "press orbit/camera TurnLeft true", "press orbit/camera TurnLeft false"));
			Assert.Equal (new[] { "hinge" }, turned_by (g, "press orbit/camera TurnRight true", "press orbit/camera TurnRight false"));
			Assert.Equal (new[] { "fan" }, turned_by (g, "press orbit/camera FunUp true", "press orbit/camera FunUp false"));
			Assert.Equal (new[] { "fan" }, turned_by (g, "press orbit/camera FunDowm true", "press orbit/camera FunDowm false"));
			Assert.Equal (new[] { "wheel" }, turned_by (g, "hold down", "release down"));
			Assert.Equal (new[] { "wheel" }, turned_by (g, "hold up", "release up"));
			Assert.Equal (new[] { "hinge" }, turned_by (g, "hold left", "release left"));
			Assert.Equal (new[] { "hinge" }, turned_by (g, "hold right", "release right"));
			// Fire controls have no assertion of their own; the exceptions count of 0 at the end
			// covers them.
			g.run ("press orbit/camera TFire true", "press orbit/camera FireEnd true", "hold space", "release space");

			g.run ("press orbit/camera ReloadLevel", "wait 1");
			Assert.True (g.shown ("GUI/constructor"));
			// Parts under root keep the order in which they were placed.
			Assert.Equal (new[] { "wheel", "piston", "fan", "hinge" }, g.root.Cast<Transform> ().Select (t => t.name).Where (n => n != "joint").ToArray ());
			Assert.Equal (3, g.root.Cast<Transform> ().Count (t => t.name == "joint"));
			Assert.Equal (0, g.exceptions);
		}
	}
}
