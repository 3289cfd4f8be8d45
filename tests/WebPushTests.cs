using System;
using System.Linq;
using UnityEngine;
using Xunit;

// What the web server tells the client on its own: the daily diamonds left, a newer version, and the pushes typed into its console.
public class WebPushTests
{
	// On a new day the synced player has all the daily diamonds left; a collected one lowers the count.
	[Fact]
	public void DailyDiamondsLeftFallAsOneIsCollected()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			Assert.Equal(3, player.dailyDiamondCount);

			WebModel.instance.CollectADailyDiamond(null, null);
			Engine.Run(30);
			player.SyncPlayerModel();
			Assert.True(Engine.RunUntil(() => player.dailyDiamondCount == 2, 10));
		}
	}

	// A client older than --latest-version is shown the update panel with the new version.
	[Fact]
	public void OlderClientIsShownTheUpdatePanel()
	{
		using (TestGame game = new TestGame())
		{
			game.web.LatestVersion = GameModel.appVersion + ".1";
			Program.StartClient(game.url, "127.0.0.1", 7100);
			string update = LocalizationModel.GetLocalizedString(169) + " (" + game.web.LatestVersion + ")";
			Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<PanelScript>().Any(p => p.description.Text.EndsWith(update)), 10));
			Assert.Equal(GameState.Loading, LoadingModel.instance.GetGameState());
		}
	}

	// A season end gives the league's diamonds, once, and shows the reward panel until it is claimed.
	[Fact]
	public void SeasonEndRewardIsGivenOnceAndClaimed()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			float diamonds = player.diamonds;
			game.web.Command("end_season");
			Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResetPointPanelScript>() != null, 10));
			ResetPointPanelScript panel = TestGame.Panel<ResetPointPanelScript>();
			Assert.Equal("Claim 10", panel.yesButtonText.Text);
			// The panel syncs the player as it opens.
			Assert.True(Engine.RunUntil(() => player.diamonds == diamonds + 10, 10));

			panel.yesButton.Press();
			Engine.Run(30);
			// Back in the foreground the client asks for unread messages: the claimed reward is not among them.
			BackgroundUpdateManager.instance.GetUnreadNotifications();
			Engine.Run(60);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ResetPointPanelScript>());
			player.SyncPlayerModel();
			Engine.Run(30);
			Assert.Equal(diamonds + 10, player.diamonds);
		}
	}

	// A shut_down_game typed into the web server's console quits the client.
	[Fact]
	public void ShutDownGameQuitsTheClient()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			game.web.Command("shut_down_game");
			Assert.True(Engine.RunUntil(() => Engine.hasQuit, 10));
		}
	}
}
