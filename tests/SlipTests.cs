using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Menu jobs that ended wrong from the start, run as a player runs them.
public class SlipTests
{
	// A new install on a device whose registered account the server knows asks "login as ...?"; Yes opens the login panel with that name.
	[Fact]
	public void LoggingInToTheAccountFoundForThisDeviceShowsItsName()
	{
		using (TestGame game = new TestGame())
		{
			Dictionary<string, object> account = game.Post("/resources/player", null, new Dictionary<string, object> { ["device_id"] = "old", ["login_name"] = "Racer05", ["password"] = "secret5" });
			game.Post("/actions/player/update_advertising_id", (string)account["auth_token"], new Dictionary<string, object> { ["id"] = GHPlugin.GetAdvertisingID() });

			Program.StartClient(game.url, "127.0.0.1", 7100);
			PanelScript found = null;
			Assert.True(Engine.RunUntil(() => (found = UnityEngine.Object.FindObjectsOfType<PanelScript>().FirstOrDefault(p => "racer05".Equals(p.parameter1))) != null, 10));
			Engine.Step();
			found.yesButton.Press();
			Assert.Equal("racer05", TestGame.Panel<AccountLoginPanel>().loginNameLabel.Text);
		}
	}

	// The player syncs of the start take no tip: the first lobby shows the first tip.
	[Fact]
	public void TheFirstLobbyShowsTheFirstTip()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient(WebServer.WebServerStandIn.FreePort()));
			MenuHandler.instance.mainMenu.playButton.Press();
			TutorialScript tutorial = null;
			Assert.True(Engine.RunUntil(() => (tutorial = UnityEngine.Object.FindObjectOfType<TutorialScript>()) != null && tutorial.line3GO.activeSelf, 5));
			tutorial.nextLineButton.Press();
			Engine.Step();
			Assert.Equal(LocalizationModel.GetLocalizedStrings(LocID.LoadingText1)[(int)Language.English], MenuHandler.instance.mainMenu.GetLobbyRoom().tipsText.Text);
		}
	}

	// An egg waits with the only nest taken: hatching it offers a nest, and buying it hatches the egg and shows the server's balance.
	[Fact]
	public void ANestBoughtToHatchAnEggShowsTheServersBalance()
	{
		using (TestGame game = new TestGame())
		{
			// This device's guest, at level 5 with a white egg waiting and its one nest taken by another.
			Dictionary<string, object> guest = game.Post("/resources/player", null, new Dictionary<string, object> { ["device_id"] = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty) });
			string token = (string)guest["auth_token"];
			game.WinARace(guest["login_name"], 3200, 60);
			for (int level = 1; level < 5; level++)
			{
				game.Post("/actions/player/purchase_level", token, null);
			}
			game.Post("/actions/buy_egg_pack", token, new Dictionary<string, object> { ["egg_pack"] = "White" });
			game.Post("/actions/buy_egg_pack", token, new Dictionary<string, object> { ["egg_pack"] = "White" });
			game.Post("/actions/hatch_egg", token, new Dictionary<string, object> { ["egg_type"] = "white" });

			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			MenuHandler.instance.mainMenu.customizationPanel.tabMount.Press();
			Assert.True(Engine.RunUntil(() => MountModel.instance.GetEggCount("white") == 1, 10));
			// Once synced, the mount tab shows the selected mount's details.
			MenuHandler.instance.mainMenu.customizationPanel.tabMount.Press();
			MountModel.instance.hatchButton.Press();
			TestGame.Panel<HatchEggPanelScript>().selectButton1.Press();
			BuySlotPanelScript nest = null;
			Assert.True(Engine.RunUntil(() => (nest = UnityEngine.Object.FindObjectOfType<BuySlotPanelScript>()) != null, 10));
			Engine.Step();
			nest.noButton.Press();
			Assert.True(Engine.RunUntil(() => MountModel.instance.GetEggCount("white") == 0, 10));
			// The sync after hatching leaves the details shown, not the loading text.
			Assert.True(MountModel.instance.mountInfoPanel.detailsGO.activeSelf);
			Dictionary<string, object> profile = game.Get("/resources/player", token);
			Assert.Equal(Convert.ToSingle(profile["coins"]), player.coins);
			Assert.Equal(Convert.ToSingle(profile["diamonds"]), player.diamonds);
		}
	}

	// A stranger's chat message opens the stranger's profile, which offers the add-friend button: tapping it sends a friend request.
	[Fact]
	public void AStrangerCanBeSentAFriendRequestFromTheProfile()
	{
		using (TestGame game = new TestGame())
		{
			Dictionary<string, object> stranger = game.Post("/resources/player", null, new Dictionary<string, object> { ["device_id"] = "stranger" });
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			game.Post("/actions/send_chat_message", (string)stranger["auth_token"], new Dictionary<string, object> { ["login_name"] = player.login_Name, ["message"] = "Hi!" });
			SmallNotificationScript message = null;
			Assert.True(Engine.RunUntil(() => (message = SmallNotificationModel.instance.GetAllNotifications().FirstOrDefault()) != null, 10));
			Engine.Step();
			message.yesButton.Press();
			PlayerDataPanelScript profile = null;
			Assert.True(Engine.RunUntil(() => (profile = UnityEngine.Object.FindObjectOfType<PlayerDataPanelScript>()) != null && profile.friendsButton.gameObject.activeSelf, 10));
			Assert.False(profile.removeFriendButton.gameObject.activeSelf);

			profile.friendsButton.Press();
			Assert.True(Engine.RunUntil(() => ((List<object>)game.Get("/resources/friends", player.auth_Token)["friends"]).Count == 1, 10));
			Dictionary<string, object> request = (Dictionary<string, object>)((List<object>)game.Get("/resources/friends", player.auth_Token)["friends"])[0];
			Assert.Equal(stranger["login_name"], request["login_name"]);
			Assert.Equal("req", request["status"]);
		}
	}
}
