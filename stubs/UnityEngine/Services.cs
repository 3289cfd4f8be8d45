// Stand-in for Unity's engine services (engine not rebuilt): Application, Time, Debug, Resources (files under Resources/), WWW (real HTTP), Input (the keys the console presses), Physics that reports nothing, device info.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public sealed class Application
	{
		/// <summary>
		/// Always false in this stub, unlike Unity, which gives true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the game
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		// The working directory: a start or a test points it at the folder it wants.
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Engine.quitRequested = true; }
	}

	public sealed class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
		public static int renderedFrameCount { get { return Engine.frameCount; } }
		public static float realtimeSinceStartup { get { return Engine.Now; } }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log("Log", message); }
		public static void LogWarning(object message) { Engine.Log("Warning", message); }
		public static void LogError(object message) { Engine.Log("Error", message); }
	}

	// A TextAsset is the text of the file under Resources/ at that path, whatever its extension; art and
	// prefabs that have no file come as blank placeholders.
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance;
			Object found;
			lock (cache)
			{
				if (cache.TryGetValue(key, out found))
					return found;
			}
			string file = FindFile(path);
			Type type = systemTypeInstance;
			if (file != null && (type == null || type == typeof(Object) || type == typeof(TextAsset)))
				found = new TextAsset { name = Path.GetFileNameWithoutExtension(file), content = File.ReadAllText(file) };
			else if (type == typeof(TextAsset))
				found = null;
			else
				found = Blank(path, type == null || type == typeof(Object) ? typeof(GameObject) : type);
			lock (cache)
				cache[key] = found;
			return found;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> all = new List<Object>();
			string dir = Path.Combine(Engine.resourcesPath, path);
			// Only TextAsset requests find anything here, unlike Unity, which returns every asset
			// of the asked type in that folder.
			if (systemTypeInstance == typeof(TextAsset) && Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir))
					all.Add(Load(path + "/" + Path.GetFileNameWithoutExtension(file), systemTypeInstance));
			return all.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static Object Blank(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject))
				return new GameObject(name, false) { placeholder = true, assetPath = path };
			if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		private static string FindFile(string path)
		{
			string full = Path.Combine(Engine.resourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string wanted = Path.GetFileName(full);
			foreach (string file in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(file) == wanted)
					return file;
			return null;
		}
	}

	// A real HTTP request; a coroutine that yields it resumes when it is done.
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private volatile bool finished;
		private string failure;
		private byte[] data = new byte[0];

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null)
						request.Content = new ByteArrayContent(postData);
					if (headers != null)
					{
						foreach (DictionaryEntry h in headers)
						{
							string name = h.Key.ToString();
							string value = h.Value == null ? string.Empty : h.Value.ToString();
							if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
								request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
							else
								request.Headers.TryAddWithoutValidation(name, value);
						}
					}
					HttpResponseMessage response = await http.SendAsync(request);
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
				finished = true;
			});
		}

		public string url { get; private set; }
		public bool isDone { get { return finished; } }
		/// <summary>
		/// Jumps from 0 to 1 when the request ends, unlike Unity, where progress rises as data
		/// arrives.
		/// </summary>
		public float progress { get { return finished ? 1f : 0f; } }
		public string error { get { return finished ? failure : null; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		/// <summary>
		/// A new blank texture on each read, whatever was downloaded, unlike Unity, which decodes
		/// the bytes as an image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public AssetBundle assetBundle { get { return finished && failure == null ? new AssetBundle { name = url } : null; } }
		public void Dispose() { }

		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads again, unlike
		/// Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}

	public sealed class Caching
	{
		public static bool IsVersionCached(string url, int version) { return false; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, C = 99, K = 107, Q = 113, W = 119, X = 120 }

	// The keys the console presses (ConsoleInput), by their lower-case names ("escape", "x", "5"): down the frame
	// a key is pressed, up the frame it is let go.
	public sealed class Input
	{
		private static readonly Dictionary<string, int> downFrames = new Dictionary<string, int>();
		private static readonly Dictionary<string, int> upFrames = new Dictionary<string, int>();

		public static bool GetKey(KeyCode key) { return Time.frameCount >= Frame(downFrames, Name(key)) && Time.frameCount < Frame(upFrames, Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		/// <summary>
		/// A name no key has gives false here, unlike Unity, which throws for an unknown key name.
		/// </summary>
		public static bool GetKeyDown(string name) { return Frame(downFrames, name) == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { return Frame(upFrames, Name(key)) == Time.frameCount; }

		internal static void Press(string name, int upFrame)
		{
			downFrames[name] = Time.frameCount;
			upFrames[name] = upFrame;
		}

		internal static void Release(string name) { upFrames[name] = Time.frameCount; }

		private static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

		private static int Frame(Dictionary<string, int> frames, string name)
		{
			int frame;
			return frames.TryGetValue(name, out frame) ? frame : -1;
		}
	}

	public enum TouchScreenKeyboardType { Default }

	// The device keyboard: what is typed into it arrives through Submit (a user, or a test, typing and pressing Done).
	// Typing shows while the keyboard is open, so the keyboard stays active until the app has read the typed text.
	public sealed class TouchScreenKeyboard
	{
		private string typed;
		private bool open, unread;
		public static TouchScreenKeyboard last { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, string.Empty); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, string.Empty); }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			last = new TouchScreenKeyboard { text = text, active = true };
			return last;
		}

		public string text { get { unread = false; return typed; } set { typed = value; } }
		public bool active { get { return open || unread; } set { open = value; unread = unread && value; } }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		public void Submit(string typed)
		{
			this.typed = typed;
			unread = true;
			done = true;
			open = false;
		}
	}

	// No physics simulation: queries report no hit.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 720, unlike Unity, which gives the real screen height in pixels.
		/// </summary>
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class QualitySettings
	{
		public static int GetQualityLevel() { return 0; }
	}

	public sealed class SystemInfo
	{
		// Stable for this machine and user, as a device's id is.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return new Guid(hash).ToString();
			}
		}
	}

	public sealed class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public struct NetworkPlayer
	{
		/// <summary>
		/// Always the loopback address, unlike Unity, which gives this machine's address.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
	}
}
