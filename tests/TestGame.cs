using System;
using System.IO;
using UnityEngine;
using WebServer;

// A client started as the program starts it, in a fresh working folder, against the web server stand-in on a free port.
public class TestGame : IDisposable
{
	public readonly WebServerStandIn web = new WebServerStandIn(Path.Combine(AppContext.BaseDirectory, "Resources", "Documents"));
	private readonly string oldDirectory = Directory.GetCurrentDirectory();
	private readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

	public TestGame()
	{
		Engine.Reset();
		Directory.CreateDirectory(folder);
		Directory.SetCurrentDirectory(folder);
		web.Start(WebServerStandIn.FreePort());
	}

	public string url { get { return "http://127.0.0.1:" + web.Port; } }

	public bool StartClient(int racePort = 7100)
	{
		Program.StartClient(url, "127.0.0.1", racePort);
		return Engine.RunUntil(() => LoadingModel.instance != null && LoadingModel.instance.GetGameState() == GameState.Normal, 30);
	}

	public void Dispose()
	{
		uLink.Network.Disconnect();
		Engine.Reset();
		web.Stop();
		Directory.SetCurrentDirectory(oldDirectory);
		Directory.Delete(folder, true);
	}
}
