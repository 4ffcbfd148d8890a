/*
 * Presses buttons on the constructor's menus and checks what they show or record. This covers gold
 * and the store's paid and unpaid answers, the menu's links and quit, the rating question on a
 * counted start, and screenshots on q. Effects that leave nothing on screen are read from the text
 * written to Console.Error while the commands run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class menu_test {
	// What the game writes to its log while the commands run.
	static string log_of (game g, params string[] commands){
		// The old error writer is restored in finally, so a command that throws does not leave the
		// capture in place.
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter ();
		Console.SetError (log);
		try {
			g.run (commands);
		} finally {
			Console.SetError (error);
		}
		return log.ToString ();
	}

	[Fact]
	public void gold_is_added_only_in_the_game_and_the_store_answers_unpaid (){
		using (game g = game.constructing ()) {
			// AddMoney while constructing leaves the counter at 0. After StartGame it counts, and
			// ReloadLevel returns to the constructor, where 10 shows.
			g.run ("press orbit/camera AddMoney 10");
			Assert.Equal ("0", g.text ("GUI/constructor/money/Text"));
			g.run ("press orbit/camera StartGame", "press orbit/camera AddMoney 10", "press orbit/camera ReloadLevel", "wait 0.5");
			Assert.Equal ("10", g.text ("GUI/constructor/money/Text"));

			g.run ("press orbit/camera OpenShop");
			Assert.True (g.shown ("GUI/constructor/shop"));
			Assert.Contains ("unpaid", log_of (g, "press orbit/camera TrueBayGold gold_100", "press orbit/camera TrueGetFreeGold"));
			Assert.False (g.shown ("GUI/thanks"));
			g.run ("press orbit/camera CloseShop");
			Assert.False (g.shown ("GUI/constructor/shop"));

			// Until billing answers paid, purchases only log unpaid. After that, a gold_100
			// purchase closes the shop and opens thanks.
			billing.answer_paid (true);
			g.run ("press orbit/camera OpenShop", "press orbit/camera TrueBayGold gold_100");
			Assert.True (g.shown ("GUI/thanks"));
			Assert.False (g.shown ("GUI/constructor/shop"));
			g.run ("press orbit/camera CloseThanksWindow");
			Assert.False (g.shown ("GUI/thanks"));
		}
	}

	[Fact]
	public void the_menu_opens_its_links_and_quits (){
		using (game g = game.constructing ()) {
			g.run ("press orbit/camera OpemMenu");
			Assert.True (g.shown ("GUI/menu_window"));
			string log = log_of (g, "press orbit/camera MailMe", "press orbit/camera OpenSite", "press orbit/camera OpenVK", "press orbit/camera OpenRulezz");
			// Each of the four buttons writes one line starting with OpenURL.
			Assert.Equal (4, log.Split ('\n').Count (l => l.StartsWith ("OpenURL ")));
			Assert.Contains ("OpenURL mailto:", log);
			g.run ("press orbit/camera CloseMenu");
			Assert.False (g.shown ("GUI/menu_window"));
			g.run ("press orbit/camera QuitGame");
			Assert.True (player_loop.quit);
		}
	}

	[Fact]
	public void the_23rd_start_asks_for_a_rating (){
		using (game g = new game (true)) {
			g.run ("wait 0.5");
			Assert.False (g.shown ("GUI/rate_q"));
			// With the stored count at 22, the restart is the 23rd start and brings up the rate
			// question.
			PlayerPrefs.SetInt ("sesion", 22);
			g.restart ();
			g.run ("wait 0.5");
			Assert.True (g.shown ("GUI/rate_q"));
			Assert.Contains ("OpenURL https://play.google.com/", log_of (g, "press orbit/camera YesRate"));
			Assert.False (g.shown ("GUI/rate_q"));
			Assert.Equal (23, PlayerPrefs.GetInt ("sesion"));
		}
	}

	[Fact]
	public void q_writes_screenshots (){
		using (game g = game.constructing ()) {
			g.run ("hold q", "release q");
			string[] shots = Directory.GetFiles (Path.GetDirectoryName (g.saves), "screen*.png");
			// One or two screen files may appear beside the saves folder; the first must load at
			// the screen's width.
			Assert.InRange (shots.Length, 1, 2);
			Texture2D image = new Texture2D (1, 1);
			Assert.True (image.LoadImage (File.ReadAllBytes (shots [0])));
			Assert.Equal (Screen.width, image.width);
		}
	}
}
