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
			File.WriteAllText("config.txt", Json.Serialize(new Dictionary<string, object>
			{
				["lobbyIP"] = game.url, ["serverIP"] = "127.0.0.1", ["framesPerSeccond"] = "60", ["minPort"] = port, ["maxPort"] = port,
				["instance_id"] = "test", ["serverRequestBufferTime"] = "1", ["serverAliveTime"] = "3600", ["maxGamesPlayable"] = "5",
			}));
			Program.StartServer(game.url, int.Parse(port), true);
			LobbyConnectionManager lobby = ServerLogic.instance.connectionManager;
			Assert.True(Engine.RunUntil(() => lobby.roomState == RoomState.RoomReady, 10));
			Assert.NotEmpty(lobby.racePassword);
			Assert.Equal(lobby.racePassword, uLink.Network.incomingPassword);
			Dictionary<string, object> room = game.Get("/resources/race", lobby.auth_token);
			Assert.True(room.ContainsKey("race_id"));
		}
	}
}
