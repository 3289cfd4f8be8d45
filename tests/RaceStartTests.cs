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
			File.WriteAllText("config.txt", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.txt")).Replace("http://127.0.0.1:8080", game.url));
			ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll") + " server --web " + game.url + " --port " + port);
			info.RedirectStandardOutput = true;
			List<string> serverLog = new List<string>();
			using (Process server = Process.Start(info))
			{
				try
				{
					server.OutputDataReceived += (s, e) => { lock (serverLog) serverLog.Add(e.Data); };
					server.BeginOutputReadLine();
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

	private static string Logged(List<string> log, string start)
	{
		lock (log)
			foreach (string line in log)
				if (line != null && line.Contains(start))
					return line.Substring(line.IndexOf(start) + start.Length);
		return null;
	}
}
