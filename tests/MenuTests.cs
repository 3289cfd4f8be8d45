using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu's panels as the start builds their prefabs: options, quit, egg shop, player search, objectives.
public class MenuTests
{
	[Fact]
	public void AFlagTapChangesTheTexts()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			MenuHandler.instance.statusBar.optionButton.Press();
			TestGame.Panel<OptionPanel>().flagSpainButton.Press();

			MenuHandler.instance.statusBar.optionButton.Press();
			Assert.Equal("Opciones", TestGame.Panel<OptionPanel>().panelTitle.Text);
		}
	}

	// Escape in the main menu opens the exit panel.
	[Fact]
	public void YesOnTheExitPanelQuits()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			ClientLogic.instance.ToggleExitPanel();
			TestGame.Panel<ExitPanelScript>().yesButton.Press();
			Assert.True(Engine.RunUntil(() => Engine.hasQuit, 1));
		}
	}

	[Fact]
	public void AnEggPackIsBought()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			game.WinARace(player.login_Name, 2000);
			player.SyncPlayerModel();
			Assert.True(Engine.RunUntil(() => player.coins >= MountModel.GetEggPackCost(EggPack.White), 5));
			float coins = player.coins;

			// As the mount tab's hatch button (shown from level 5) does.
			MountModel.instance.ShowHatchEggPanel();
			TestGame.Panel<HatchEggPanelScript>().buyButton1.Press();
			UnityEngine.Object.FindObjectsOfType<BuyEggPanelButtonScript>().Single(pack => pack.name == EggPack.White).GetButton().Press();

			Assert.True(Engine.RunUntil(() => MountModel.instance.GetEggCount("white") == 1, 10));
			Assert.Equal(coins - MountModel.GetEggPackCost(EggPack.White), player.coins);
		}
	}

	[Fact]
	public void ASearchFindsAPlayerByName()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			string login = (string)game.Post("/resources/player", null, new Dictionary<string, object> { { "device_id", "other" } })["login_name"];

			TestGame.Type(UnityEngine.Object.FindObjectOfType<PlayerSearchBarScript>().inputField.fieldButton, login);

			// The keyboard's Done opens the player's profile.
			PlayerDataPanelScript panel = null;
			string display = (string)game.Get("/resources/player/" + login, null)["display_name"];
			Assert.True(Engine.RunUntil(() => (panel = UnityEngine.Object.FindObjectOfType<PlayerDataPanelScript>()) != null && panel.playerName.Text == display, 10));
		}
	}

	// The objective panel shows the three objectives and the daily objective, which is collected once a race is played.
	[Fact]
	public void TheDailyObjectiveIsCollected()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			List<string> exceptions = new List<string>();
			Action<string, string> record = (type, message) => { if (type == "Exception") exceptions.Add(message); };
			Engine.logged += record;
			PlayerModel player = GameModel.instance.playerModel;
			ObjectiveModel objectives = GameModel.instance.objectiveModel;
			float coins = player.coins;
			// A race is played: the race server reports it and the client counts it for the objectives.
			game.WinARace(player.login_Name, 0);
			player.AddToCurrentDailyObjective(1);

			MenuHandler.instance.statusBar.objectiveButton.Press();
			ObjectivePanelScript panel = TestGame.Panel<ObjectivePanelScript>();
			Assert.True(Engine.RunUntil(() => panel.containerC != null && panel.containerC.gameObject.activeSelf, 2));
			Assert.Equal(new[] { objectives.objectiveA, objectives.objectiveB, objectives.objectiveC }.Select(id => objectives.GetObjectiveInfo(id).GetTitle()),
				new[] { panel.containerA, panel.containerB, panel.containerC }.Select(container => container.title.Text));
			panel.GetComponent<DailyObjectiveContainerScript>().collectButton.Press();

			Assert.True(Engine.RunUntil(() => player.coins == coins + 500, 10));
			Assert.Equal(2, player.currentDailyObjective);
			Engine.logged -= record;
			Assert.Empty(exceptions);
		}
	}

	// The item tutorial (objective 20's announcement) points its hand at the character panel's first item button once the panels settle.
	[Fact]
	public void TheItemTutorialPointsAtTheSettledItemButtons()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			MenuHandler.ShowItemInfoTutorial();
			ItemInfoTutorialScript tutorial = TestGame.Panel<ItemInfoTutorialScript>();
			// The character panel is still moving into place when the tutorial opens.
			Transform button = MenuHandler.instance.mainMenu.characterPanel.itemWeakProjectileButton.transform;
			button.position += new Vector3(2f, 0f, 0f);
			Assert.True(Engine.RunUntil(() => tutorial.item1WeakProjectileButton.transform.position.x == button.position.x, 2));
			Assert.Equal(button.position.x + 0.1f, tutorial.handSprite1.transform.position.x, 3);
		}
	}
}
