using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;
using WebServer;
using MiniJSON;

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

	public bool StartClient(int racePort = 7100, bool lobby = false)
	{
		Program.StartClient(url, "127.0.0.1", racePort, lobby);
		return Engine.RunUntil(() => LoadingModel.instance != null && LoadingModel.instance.GetGameState() == GameState.Normal, 30);
	}

	// The panel just opened, once its script has started.
	public static T Panel<T>() where T : Component
	{
		Engine.Step();
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// The player taps a field and types into the device keyboard it opens, then presses Done.
	public static void Type(tk2dButton field, string text)
	{
		field.Press();
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.last;
		keyboard.Submit(text);
		Engine.RunUntil(() => !keyboard.active, 5);
	}

	// The guest signs up from the status bar's account button through the create-account panel.
	public static void SignUp(string name, string password)
	{
		MenuHandler.instance.statusBar.accountButton.Press();
		Panel<AccountFirstTimeShownPanelScript>().battleRunSignupButton.Press();
		AccountCreatePanel create = Panel<AccountCreatePanel>();
		Type(create.loginNameInputField.fieldButton, name);
		Type(create.passwordInputField.fieldButton, password);
		Type(create.retypePasswordInputField.fieldButton, password);
		create.createButton.Press();
	}

	// What the web server stand-in holds for the player of that token, asked as WebModel asks.
	public Dictionary<string, object> Get(string path, string token)
	{
		return Send("GET", path, token, null);
	}

	// What another device or a race server asks of the web server stand-in, sent as WebModel sends it.
	public Dictionary<string, object> Post(string path, string token, Dictionary<string, object> body)
	{
		return Send("POST", path, token, body);
	}

	// A race server reports the player's first place with the coins and diamonds won.
	public void WinARace(object login, int coins, int diamonds = 0)
	{
		string server = (string)Post("/actions/register_unity_server", null, new Dictionary<string, object> { ["public_ip"] = "127.0.0.1", ["udp_port"] = 7100 })["auth_token"];
		Post("/resources/race_result", server, new Dictionary<string, object> { ["login_name"] = login, ["place"] = 1, ["coins"] = coins, ["diamonds"] = diamonds });
	}

	private Dictionary<string, object> Send(string verb, string path, string token, Dictionary<string, object> body)
	{
		using (HttpClient http = new HttpClient())
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url + path);
			request.Headers.Add("X-HTTP-Method-Override", verb);
			request.Headers.Add("Authorization", "token " + token);
			request.Content = new StringContent(body == null ? string.Empty : Json.Serialize(body), Encoding.UTF8, "application/json");
			return (Dictionary<string, object>)Json.Deserialize(http.Send(request).Content.ReadAsStringAsync().Result);
		}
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
