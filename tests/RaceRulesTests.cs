using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using MiniJSON;
using UnityEngine;
using Xunit;

// The dedicated server's rules for what a race gives its racers.
public class RaceRulesTests
{
	// The reported coin reward is credited as it is, and only the position bonus is scaled by the
	// coin multiplier of the racer's level, as the post-race screen shows the reward.
	[Fact]
	public void AFinisherGetsTheReportedCoinsAndThePositionBonusScaledByItsLevel()
	{
		using (TestGame game = new TestGame())
		{
			Dictionary<string, object> racer;
			using (HttpClient http = new HttpClient())
			{
				StringContent body = new StringContent("{\"device_id\":\"racer\"}", Encoding.UTF8, "application/json");
				racer = (Dictionary<string, object>)Json.Deserialize(http.PostAsync(game.url + "/resources/player", body).Result.Content.ReadAsStringAsync().Result);
			}
			string login = (string)racer["login_name"], token = (string)racer["auth_token"];
			long coins = (long)racer["coins"];
			string port = WebServer.WebServerStandIn.FreePort().ToString();
			File.WriteAllText("config.txt", Json.Serialize(new Dictionary<string, object>
			{
				["lobbyIP"] = game.url, ["serverIP"] = "127.0.0.1", ["framesPerSeccond"] = "60", ["minPort"] = port, ["maxPort"] = port,
				["instance_id"] = "test", ["serverRequestBufferTime"] = "1", ["serverAliveTime"] = "3600", ["maxGamesPlayable"] = "5",
			}));
			Program.StartServer(game.url, int.Parse(port), true);
			Assert.True(Engine.RunUntil(() => ServerLogic.instance.connectionManager.roomState == RoomState.RoomReady, 10));
			// Level 5 has a coin bonus level of 1: a multiplier of 1.05.
			PlayerModelServer.instance.AddTestPlayer(login, login, "Bronze1", 5, null);

			ServerLogic.instance.SubmitPostRaceScore(login, 1, 20, 0, 0, null, 0, false);

			// 20 reported coins and the first place's 30 bonus coins times 1.05, rounded down.
			Assert.True(Engine.RunUntil(() => (long)game.Get("/resources/player", token)["coins"] != coins, 5));
			Assert.Equal(coins + 20 + 31, (long)game.Get("/resources/player", token)["coins"]);
		}
	}
}
