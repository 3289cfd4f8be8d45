using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The client scene's models without the web server: the local save file, the account sign-up panel,
// small notifications.
public class ClientModelsTests : IDisposable
{
	private readonly string oldDirectory = Directory.GetCurrentDirectory();
	private readonly string saveDirectory = Path.Combine(Path.GetTempPath(), "client-models-" + Guid.NewGuid());

	public ClientModelsTests()
	{
		// SaveLoad writes relative to the working directory here.
		Directory.CreateDirectory(saveDirectory);
		Directory.SetCurrentDirectory(saveDirectory);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.SetCurrentDirectory(oldDirectory);
		Directory.Delete(saveDirectory, true);
	}

	// The scene singletons the menus use; GameModel is awake (save file loaded) but does not start,
	// since its start logs in through the web server.
	private static GameModel StartClient(Action<GameObject> beforeAwake = null)
	{
		Engine.Reset();
		GameObject root = new GameObject("GameModel");
		root.SetActive(false);
		foreach (Type model in new[] { typeof(WebModel), typeof(ServerVarsModel), typeof(AnalyticsModel), typeof(AdsModel), typeof(AllPlayerInfoModel),
			typeof(ChatModel), typeof(SoundManager), typeof(FontModel), typeof(KeyboardModel), typeof(ClientLogic), typeof(AccountLoginModel), typeof(SmallNotificationModel) })
		{
			root.AddComponent(model);
		}
		GameModel game = root.AddComponent<GameModel>();
		if (beforeAwake != null)
		{
			beforeAwake(root);
		}
		root.SetActive(true);
		game.enabled = false;
		// The menu is there for the panels to hang on, with its camera; its views do not run.
		MenuHandler menu = new GameObject("MenuHandler").AddComponent<MenuHandler>();
		menu.enabled = false;
		foreach (Transform view in menu.transform)
		{
			view.gameObject.SetActive(view == menu.HUDCamera.transform);
		}
		Engine.Step();
		return game;
	}

	// As after a login: the save file is taken as loaded, then the game saves.
	private static void Save(GameModel game)
	{
		GameModel.newSaveFileLoadedDelegate();
		typeof(GameModel).GetMethod("SaveToSaveFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
	}

	private static string[] SortedFileNames()
	{
		string[] names = Array.ConvertAll(Directory.GetFiles("."), Path.GetFileName);
		Array.Sort(names);
		return names;
	}

	[Fact]
	public void APlayersSaveIsReadBackAtTheNextStart()
	{
		GameModel game = StartClient();
		Assert.True(game.isNewGame);
		game.playerModel.SetLoginName("racer01");
		game.playerModel.SetAuthToken("token01");
		AllPlayerInfoModel.instance.AddFriendInfo(new PlayerInfo("Friend01", "Friendly", 120, "acc", string.Empty, LeagueID.Silver1, string.Empty));
		AdsModel.instance.IncrementEvtaZoAdsDoneCount(EvtaZoAdsType.LikeFacebook);
		Save(game);

		game = StartClient();

		Assert.False(game.isNewGame);
		Assert.Equal("racer01", game.playerModel.login_Name);
		Assert.Equal("token01", game.playerModel.auth_Token);
		Assert.Equal("Friendly", AllPlayerInfoModel.instance.GetPlayerDisplayName("friend01"));
		Assert.Equal(LeagueID.Silver1, AllPlayerInfoModel.instance.GetCachedPlayerInfo("friend01").leagueID);
		Assert.Equal(1, AdsModel.instance.EvtaZoAdsDoneCount(EvtaZoAdsType.LikeFacebook));
	}

	[Fact]
	public void TheNewestOfTheRotatingSaveFilesIsLoaded()
	{
		GameModel game = StartClient();
		game.playerModel.SetLoginName("racer01");
		foreach (string email in new[] { "first@example.com", "second@example.com", "third@example.com" })
		{
			game.playerModel.SetAccountEmail(email);
			Save(game);
		}

		game = StartClient();

		// The third save went to SaveFile0, before the older SaveFile1 and SaveFile2.
		Assert.Equal(new[] { "SaveFile0.adat", "SaveFile1.adat", "SaveFile2.adat" }, SortedFileNames());
		Assert.Equal(3, game.playerModel.saveCount);
		Assert.Equal("third@example.com", game.playerModel.account_email);
	}

	[Fact]
	public void SignUpWithPasswordsThatDoNotMatchShowsAnAlertAndRegistersNothing()
	{
		// The sign-up prefab carries its panel script.
		GameObject createAccountPrefab = (GameObject)Resources.Load("HUD/CreateAccountPanel");
		createAccountPrefab.AddComponent<AccountCreatePanel>();
		StartClient(root => root.GetComponent<AccountLoginModel>().createAccountPanel = createAccountPrefab);
		AccountCreatePanel panel = AccountLoginModel.instance.ShowPanel(AccountPanelType.Create).GetComponent<AccountCreatePanel>();
		Engine.Step();
		panel.loginNameInputField.SetText("racer02");
		panel.passwordInputField.SetText("secret1");
		panel.retypePasswordInputField.SetText("secret2");

		panel.createButton.Press();

		AccountAlertWarningScript alert = UnityEngine.Object.FindObjectOfType<AccountAlertWarningScript>();
		Assert.Equal(AccountLoginModel.GetPasswordInputError("secret1", "secret2"), alert.messageText.Text);
		// Nothing was taken for registering.
		Assert.Equal(string.Empty, AccountLoginModel.instance.tempLoginName);
	}

	[Fact]
	public void AnInviteReplacesTheOlderOneFromTheSamePlayerAndAnsweringItRemovesIt()
	{
		StartClient();
		List<string> declined = new List<string>();
		SmallNotificationModel notifications = SmallNotificationModel.instance;
		foreach (string room in new[] { "room1", "room2" })
		{
			notifications.CreateYesNoNotification(null, invite => declined.Add(invite.senderID), "racer03:", "Let's play!", "game_invite", room, "racer03_game_invite");
			Engine.Step();
		}
		SmallNotificationScript newest = Assert.Single(notifications.GetAllNotifications());

		newest.noButton.Press();
		Engine.Step();

		Assert.Empty(notifications.GetAllNotifications());
		Assert.Equal(new[] { "room2" }, declined);
	}
}
