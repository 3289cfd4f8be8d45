using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	// The dedicated server reads its lobby from config.txt and registers its room there.
	[Fact]
	public void DedicatedServerRegistersItsRoom()
	{
		using (TestGame game = new TestGame())
		{
			string port = WebServer.WebServerStandIn.FreePort().ToString();
			// The config file is written into the test's working folder before the server starts.
			// Setting minPort and maxPort to the same free port gives the server only that port.
			File.WriteAllText("config.txt", Json.Serialize(new Dictionary<string, object>
			{
				["lobbyIP"] = game.url, ["serverIP"] = "127.0.0.1", ["framesPerSeccond"] = "60", ["minPort"] = port, ["maxPort"] = port,
				["instance_id"] = "test", ["serverRequestBufferTime"] = "1", ["serverAliveTime"] = "3600", ["maxGamesPlayable"] = "5",
			}));
			Program.StartServer(game.url, int.Parse(port), true);
			LobbyConnectionManager lobby = ServerLogic.instance.connectionManager;
			Assert.True(Engine.RunUntil(() => lobby.roomState == RoomState.RoomReady, 10));
			Assert.NotEmpty(lobby.racePassword);
			// The race password becomes the password that the network layer requires of incoming
			// connections.
			Assert.Equal(lobby.racePassword, uLink.Network.incomingPassword);
			Dictionary<string, object> room = game.Get("/resources/race", lobby.auth_token);
			Assert.True(room.ContainsKey("race_id"));
		}
	}

	// The tips a player reads in order in the lobby include the bonus coins for each place.
	[Fact]
	public void LobbyTipsTellTheBonusCoinsPerPlace()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.StartClient());
			PlayerModel player = GameModel.instance.playerModel;
			player.lastReadLobbyHint = 0;
			List<string> tips = new List<string>();
			// The loop keeps asking for tips only while each call raises lastReadLobbyHint by one,
			// in step with the tips collected. It stops as soon as the counter falls out of step,
			// so each tip in the sequence is read once.
			while (tips.Count == player.lastReadLobbyHint)
			{
				tips.Add(TutorialModel.instance.GetNextTip());
			}
			Assert.Contains("Finish 1st to earn " + ServerVarsModel.bonusCoinsPerPosition[0] + " bonus coins.", tips);
		}
	}
}
