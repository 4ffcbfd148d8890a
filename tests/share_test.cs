/*
 * Checks sharing a machine through the menu. CheckSendBan opens either the nick panel, a
 * too-few-blocks notice or a foreign-device notice. A send stores the machine under its name in
 * Names, Icos and Datas, which game.read returns. machine_of builds a chain of woods, the first on
 * root's second joint and each next on the joint of the one before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class share_test {
	static game machine_of (int blocks){
		game g = game.constructing ();
		g.place ("wood", "root/joint#2");
		// For 50, the first wood plus 49 in the loop gives 50 woods.
		for (int i = 1; i < blocks; i++) {
			g.place ("wood", "root/wood#" + i + "/joint");
		}
		return g;
	}

	static void share (game g, string nick, string name){
		g.run ("press orbit/camera OpemMenu", "press orbit/camera CheckSendBan", "type GUI/sender_nick/Panel/name " + nick, "press orbit/camera SendMech",
			"type GUI/save_gui/Panel/name " + name, "press orbit/camera EnterEnded", "wait 2.5");
	}

	[Fact]
	public void a_machine_of_fifty_parts_is_sent_with_its_name_date_rating_creator_picture_and_data (){
		using (game g = machine_of (50)) {
			share (g, "ann", "bridge");
			Assert.True (g.shown ("GUI/sended"));
			Dictionary<string, object> sent = game.read ("Names/bridge");
			Assert.Equal ("bridge", sent ["name"]);
			Assert.Equal (1L, sent ["rating"]);
			Assert.Equal ("ann", sent ["creator_name"]);
			// data_creation holds a DateTime binary value as a string and must be within a minute
			// before now.
			Assert.InRange (DateTime.Now - DateTime.FromBinary (long.Parse ((string)sent ["data_creation"])), TimeSpan.Zero, TimeSpan.FromMinutes (1));
			// The picture and data entries are base64 of the saved bridge.jpg and bridge.gn bytes.
			Assert.Equal (File.ReadAllBytes (Path.Combine (g.saves, "bridge.jpg")), Convert.FromBase64String ((string)game.read ("Icos/bridge") ["ico"]));
			Assert.Equal (File.ReadAllBytes (Path.Combine (g.saves, "bridge.gn")), Convert.FromBase64String ((string)game.read ("Datas/bridge") ["data"]));

			g.run ("press orbit/camera OpemMenu", "press orbit/camera CheckSendBan");
			// The nick from the previous send is filled in again.
			Assert.Equal ("ann", g.find ("GUI/sender_nick/Panel/name").GetComponent<UnityEngine.UI.InputField> ().text);
			g.run ("press orbit/camera SendMech", "type GUI/save_gui/Panel/name bridge", "press orbit/camera EnterEnded", "wait 5");
			string[] names = game.read ("Names").Keys.ToArray ();
			Assert.Equal (2, names.Length);
			// Sending bridge again keeps the first entry and adds bridge plus digits, also written
			// locally under that name.
			Assert.Matches (@"^bridge\d+$", names.Single (n => n != "bridge"));
			Assert.True (File.Exists (Path.Combine (g.saves, names.Single (n => n != "bridge") + ".gn")));
			Assert.Equal (0, g.exceptions);
		}
	}

	[Fact]
	public void fewer_than_fifty_parts_or_another_device_s_parts_are_turned_away (){
		using (game g = machine_of (3)) {
			g.run ("press orbit/camera OpemMenu", "press orbit/camera CheckSendBan");
			// Three blocks are fewer than fifty, so this notice opens in place of the nick panel.
			Assert.True (g.shown ("GUI/blocks_count_natif"));
			Assert.False (g.shown ("GUI/sender_nick"));
			g.run ("press orbit/camera SendBanClose");
			Assert.False (g.shown ("GUI/blocks_count_natif"));

			g.find ("root/wood#2").GetComponent<menu_image> ().device_id = "another device";
			g.run ("press orbit/camera OpemMenu", "press orbit/camera CheckSendBan");
			Assert.True (g.shown ("GUI/send_ban_natif"));
			g.run ("press orbit/camera SendBanClose");
			Assert.False (g.shown ("GUI/send_ban_natif"));
			// After SendBanRemove the notice is closed, root still has three children and nothing
			// has been sent.
			g.run ("press orbit/camera OpemMenu", "press orbit/camera CheckSendBan", "press orbit/camera SendBanRemove", "wait 0.1");
			Assert.False (g.shown ("GUI/send_ban_natif"));
			Assert.Equal (3, g.root.childCount);
			Assert.Null (game.read ("Names"));
		}
	}

	[Fact]
	public void a_name_that_the_base_refuses_opens_connect_error_and_leaves_nothing_in_the_base (){
		using (game g = machine_of (50)) {
			// A name containing a dot is refused; none of the three tables gets an entry and
			// connect_error shows without the splash.
			share (g, "ann", "my.bridge");
			Assert.True (g.shown ("GUI/connect_error"));
			Assert.False (g.shown ("GUI/loading_splash"));
			Assert.False (g.shown ("GUI/sended"));
			Assert.Null (game.read ("Names"));
			Assert.Null (game.read ("Icos"));
			Assert.Null (game.read ("Datas"));
			g.run ("press firebase CloseConnectError");
			Assert.False (g.shown ("GUI/connect_error"));
		}
	}
}
