// Stand-in for the device's touch screen and keyboard (no device here): the client's console, one action a line (tap, type, key, hold, screen), applied at the start of the next frame.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class ConsoleInput
	{
		// Reads the console until it is closed; a closed console (CI, < /dev/null) is no input.
		public static void Start()
		{
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					string read = line.Trim();
					Engine.Post(() => Apply(read));
				}
			}) { IsBackground = true }.Start();
		}

		private static void Apply(string line)
		{
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : string.Empty;
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			string[] hold = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (command == "tap")
				Tap(rest);
			else if (command == "type")
				TouchScreenKeyboard.last.Submit(rest);
			else if (command == "key")
				Input.Press(rest.ToLowerInvariant(), Time.frameCount + 1);
			else if (command == "hold" && hold.Length == 2)
			{
				string key = hold[0].ToLowerInvariant();
				Input.Press(key, int.MaxValue);
				Task.Delay(TimeSpan.FromSeconds(float.Parse(hold[1]))).ContinueWith(t => Engine.Post(() => Input.Release(key)));
			}
			else if (command == "screen")
				Screen();
			else if (command != string.Empty)
				Console.WriteLine("Commands: tap <name>, type <text>, key <KeyCode>, hold <KeyCode> <seconds>, screen");
		}

		// Taps the most recently made shown button whose name is that, or whose path ends in it.
		private static void Tap(string name)
		{
			MonoBehaviour found = null;
			foreach (GameObject go in Engine.objects)
			{
				string path = Path(go.transform);
				MonoBehaviour button = Button(go);
				if (button != null && (path == name || path.EndsWith("/" + name)))
					found = button;
			}
			if (found == null)
			{
				Console.WriteLine("No shown button is named " + name);
				return;
			}
			Console.WriteLine("Tapped " + Path(found.transform));
			if (found is tk2dButton)
				((tk2dButton)found).Press();
			else
				((UIButton)found).Press();
		}

		// What is shown now, in the order the objects were made: each tappable button and each text.
		private static void Screen()
		{
			foreach (GameObject go in Engine.objects)
			{
				if (Button(go) != null)
					Console.WriteLine("button " + Path(go.transform));
				SpriteText text = go.FindComponent(typeof(SpriteText)) as SpriteText;
				if (text != null && text.enabled && go.activeInHierarchy)
					Console.WriteLine("text   " + Path(go.transform) + ": " + text.Text);
			}
		}

		private static MonoBehaviour Button(GameObject go)
		{
			MonoBehaviour button = (MonoBehaviour)go.FindComponent(typeof(tk2dButton)) ?? (MonoBehaviour)go.FindComponent(typeof(UIButton));
			return button != null && button.enabled && go.activeInHierarchy ? button : null;
		}

		private static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}
	}
}
