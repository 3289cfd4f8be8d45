using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The dedicated server is its own program; the client is started as the program starts it.
public class RaceStartTests
{
	[Fact]
	public void PressingPlayWithADirectServerConnectsAndTheServersRaceLoadReachesTheClient()
	{
		using (TestGame game = new TestGame())
		{
			int port = WebServer.WebServerStandIn.FreePort();
			List<string> serverLog = new List<string>();
			using (Process server = StartServer(game, " --port " + port, serverLog))
			{
				try
				{
					Assert.True(game.StartClient(port));
					Assert.True(Engine.RunUntil(() => Logged(serverLog, "NoError") != null, 30));

					// A new player's first Play shows the tutorial, whose last tap starts the quick match.
					MenuHandler.instance.mainMenu.playButton.Press();
					Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<TutorialScript>() != null, 5));
					TutorialScript tutorial = UnityEngine.Object.FindObjectOfType<TutorialScript>();
					Assert.True(Engine.RunUntil(() => tutorial.line3GO.activeSelf, 5));
					tutorial.nextLineButton.Press();

					bool ok = Engine.RunUntil(() => ClientLogic.instance.currentStage != null, 30);
					if (!ok) lock (serverLog) foreach (string l in serverLog) Console.WriteLine("SRV " + l);
					Assert.True(ok);
					Assert.Equal(LobbyState.ConnectedToGame, ClientLogic.instance.clientConnectionManager.lobbyState);
					string stage = null;
					Assert.True(Engine.RunUntil(() => (stage = Logged(serverLog, "Error: ")) != null && Logged(serverLog, "finished generating level") != null, 10));
					Assert.Equal(stage + "Base(Clone)", ClientLogic.instance.currentStage.name);

					// The owner's racer registers and runs once the countdown ends; the three bots run with their AI.
					Assert.True(Engine.RunUntil(() => ClientLogic.instance.ownerCharacter != null, 10));
					GameObject owner = ClientLogic.instance.ownerCharacter;
					float start = owner.transform.position.x;
					Assert.True(Engine.RunUntil(() => owner.transform.position.x > start + 1f, 15));
					Assert.Equal(CharacterState.racing, owner.GetComponent<CharacterStateOPS>().characterState);
					Assert.Null(owner.GetComponent<CharacterInputAIScript>());
					Assert.Equal(3, ClientLogic.instance.proxyCharacterList.FindAll(bot => bot.GetComponent<CharacterInputAIScript>() != null
						&& bot.GetComponent<CharacterStateOPS>().characterState == CharacterState.racing).Count);
				}
				finally
				{
					server.Kill();
				}
			}
		}
	}

	// A host invites a friend to a friendly match, the friend joins the room through the web server as its
	// client would, the host taps Go, and the host's client connects to the race server the lobby names.
	[Fact]
	public void AFriendlyMatchGoesThroughTheLobbyToALobbyServer()
	{
		using (TestGame game = new TestGame())
		{
			List<string> serverLog = new List<string>();
			using (Process server = StartServer(game, " --lobby", serverLog))
			{
				try
				{
					Assert.True(game.StartClient(7100, true));
					ClientConnectionManager connection = ClientLogic.instance.clientConnectionManager;
					PlayerModel host = GameModel.instance.playerModel;
					Dictionary<string, object> friend = game.Post("/resources/player", null, new Dictionary<string, object> { ["device_id"] = "friend" });
					string friendName = (string)friend["login_name"], friendToken = (string)friend["auth_token"];
					Assert.True(Engine.RunUntil(() => Logged(serverLog, "racePassword received") != null, 30));

					// The host opens the friend's profile and asks them to be friends; they accept as their client would.
					LeagueAndFriendsModel.instance.OpenPlayerInfoDialog(friendName);
					PlayerDataPanelScript panel = UnityEngine.Object.FindObjectOfType<PlayerDataPanelScript>();
					Assert.True(Engine.RunUntil(() => panel.playerName.Text != "Loading...", 10));
					game.Post("/actions/friend_request", host.auth_Token, new Dictionary<string, object> { ["login_name"] = friendName });
					game.Post("/actions/modify_friend_request", friendToken, new Dictionary<string, object> { ["login_name"] = host.login_Name, ["action"] = "acc" });
					Assert.True(Engine.RunUntil(() => AllPlayerInfoModel.instance.GetCachedPlayerInfo(friendName).friendState == "acc"
						&& panel.inviteGameButton.gameObject.activeInHierarchy, 20));
					panel.inviteGameButton.Press();
					string race = null;
					Assert.True(Engine.RunUntil(() => (race = Invite(game.Get("/resources/unread_notifications", friendToken))) != null, 10));
					game.Post("/actions/join_race/" + race, friendToken, new Dictionary<string, object>());

					MenuHandler.instance.mainMenu.playButton.Press();
					Assert.True(Engine.RunUntil(() => connection.lobbyState == LobbyState.ConnectedToGame, 30));
					Assert.True(connection.isFriendlyMatch);
				}
				finally
				{
					server.Kill();
				}
			}
		}
	}

	// A host who backs out while the room is still asked for stays in the main menu, and the next match invites only its own friend.
	[Fact]
	public void AHostWhoBacksOutInvitesOnlyTheNextMatchsFriend()
	{
		using (TestGame game = new TestGame())
		{
			// Two free rooms, as two lobby servers register them.
			for (int port = 7100; port < 7102; port++)
				game.Post("/actions/register_unity_server", null, new Dictionary<string, object> { ["public_ip"] = "127.0.0.1", ["udp_port"] = port });
			Assert.True(game.StartClient(7100, true));
			ClientConnectionManager connection = ClientLogic.instance.clientConnectionManager;
			Dictionary<string, object> first = game.Post("/resources/player", null, new Dictionary<string, object> { ["device_id"] = "first" });
			Dictionary<string, object> second = game.Post("/resources/player", null, new Dictionary<string, object> { ["device_id"] = "second" });

			// Once the client's race lists are made, as a friend's invite button and at once the lobby's home button do.
			Assert.True(Engine.RunUntil(() => ClientLogic.instance.ragDollList != null, 2));
			connection.SendGameInvite((string)first["login_name"]);
			ClientLogic.instance.GoToMainMenu();
			Assert.False(Engine.RunUntil(() => connection.lobbyState != LobbyState.Hidden, 2));

			connection.SendGameInvite((string)second["login_name"]);
			Assert.True(Engine.RunUntil(() => Invite(game.Get("/resources/unread_notifications", (string)second["auth_token"])) != null, 10));
			Assert.Null(Invite(game.Get("/resources/unread_notifications", (string)first["auth_token"])));
		}
	}

	// The dedicated server as the README starts it, with config.txt pointing at the test's web server.
	private static Process StartServer(TestGame game, string options, List<string> log)
	{
		File.WriteAllText("config.txt", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.txt")).Replace("http://127.0.0.1:8080", game.url));
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll") + " server --web " + game.url + options);
		info.RedirectStandardOutput = true;
		Process server = Process.Start(info);
		server.OutputDataReceived += (s, e) => { lock (log) log.Add(e.Data); };
		server.BeginOutputReadLine();
		return server;
	}

	// The race of the game invite among a player's unread notifications.
	private static string Invite(Dictionary<string, object> unread)
	{
		foreach (Dictionary<string, object> message in (List<object>)unread.GetValueOrDefault("messages", new List<object>()))
			if ((string)message["type"] == "game_invite")
				return (string)((Dictionary<string, object>)message["payload"])["race_id"];
		return null;
	}

	private static string Logged(List<string> log, string start)
	{
		lock (log)
			foreach (string line in log)
				if (line != null && line.Contains(start))
					return line.Substring(line.IndexOf(start) + start.Length);
		return null;
	}
}
