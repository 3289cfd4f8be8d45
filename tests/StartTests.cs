using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using Xunit;

public class StartTests
{
	// A new install gets a guest account, its profile synced from the server, and keeps its token when it quits.
	[Fact]
	public void ClientReachesTheMainMenuWithThePlayerSynced()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			Assert.True(MenuHandler.instance.mainMenu.background.activeSelf);
			PlayerModel player = GameModel.instance.playerModel;
			Assert.NotEqual(string.Empty, player.login_Name);
			Assert.False(player.isRegistered);
			Dictionary<string, object> profile = game.Get("/resources/player", player.auth_Token);
			Assert.Equal(profile["login_name"], player.login_Name);
			Assert.Equal(Convert.ToSingle(profile["coins"]), player.coins);
			Assert.Equal(Convert.ToSingle(profile["diamonds"]), player.diamonds);
			Assert.Equal(Convert.ToInt32(profile["level"]), player.level);
			int worn = Convert.ToInt32(((Dictionary<string, object>)profile["current_customization"])["BaseCharacter"]);
			Assert.Equal(CustomizationState.Purchased, GameModel.instance.customizationModel.GetCustomizationState(worn));

			Application.Quit();
			Engine.Step();
			MasterSaveFile save = (MasterSaveFile)SaveLoad.ReadSaveFile(GameModel.instance.GetSaveFileName(), typeof(MasterSaveFile));
			Dictionary<string, object> files = (Dictionary<string, object>)Json.Deserialize(save.allPlayerSaveFilesString);
			Assert.Equal(player.auth_Token, new PlayerSaveFile((Dictionary<string, object>)files[save.lastLoginName]).auth_Token);
		}
	}

	// A new player's first run is saved once it has loaded: after a run that ends without a quit, the next start
	// (a returning player's) logs in with its token and reaches the main menu.
	[Fact]
	public void AFirstRunIsSavedAndTheNextStartLogsInWithItsToken()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			string token = GameModel.instance.playerModel.auth_Token;
			Engine.Reset();

			Assert.True(game.StartClient());
			Assert.False(GameModel.instance.isNewGame);
			Assert.Equal(token, GameModel.instance.playerModel.auth_Token);
		}
	}
}
