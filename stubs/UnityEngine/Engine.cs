// Stand-in for the Unity engine's player loop (engine not rebuilt): runs the script contract (Awake, OnEnable, Start, Update, LateUpdate, coroutines, Invoke, end-of-frame Destroy, LoadLevel) for a start or a test.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		// Settings a start or a test may change.
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static event Action<string, string> logged;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		[ThreadStatic] private static List<Component> filling;
		private static string levelToLoad;
		private static double frameStart;
		internal static bool quitRequested;
		public static bool hasQuit { get; private set; }

		internal static float time;
		internal static float deltaTime;
		internal static int frameCount;

		internal static float Now { get { return (float)clock.Elapsed.TotalSeconds; } }

		// Runs an action on the loop's thread at the start of the next frame (network and web callbacks).
		public static void Post(Action action) { posted.Enqueue(action); }

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !hasQuit; i++)
				Step();
		}

		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			float end = Now + timeoutSeconds;
			while (!hasQuit && Now < end)
			{
				if (done())
					return true;
				Step();
			}
			return done();
		}

		public static void RunUntilQuit()
		{
			while (!hasQuit)
				Step();
		}

		// One frame: posted work, Start, Update, Invoke, coroutines, LateUpdate, then end-of-frame destruction.
		public static void Step()
		{
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			// Frames are paced by sleeping until Application.targetFrameRate is met, or 60 a
			// second when it is unset, where Unity's default depends on the platform; the first
			// frame never waits.
			double wait = frameStart + 1.0 / rate - clock.Elapsed.TotalSeconds;
			if (wait > 0 && frameCount > 0)
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			frameStart = clock.Elapsed.TotalSeconds;
			float now = Now;
			// The gap since the last frame is capped at 0.25 s before Time.timeScale scales it,
			// where Unity caps it at Time.maximumDeltaTime; the first frame gets a fixed 0.02 s.
			deltaTime = frameCount == 0 ? 0.02f : Math.Min(now - time, 0.25f) * Time.timeScale;
			time = now;
			frameCount++;

			Action action;
			while (posted.TryDequeue(out action))
				Guard(action);

			MonoBehaviour[] live = behaviours.ToArray();
			foreach (MonoBehaviour b in live)
			{
				if (Runs(b) && !b.started)
				{
					b.started = true;
					object result = Call(b, "Start");
					if (result is IEnumerator)
						b.StartCoroutine((IEnumerator)result);
				}
			}
			foreach (MonoBehaviour b in live)
				if (Runs(b) && b.started)
					Call(b, "Update");

			foreach (Invocation inv in invokes.ToArray())
			{
				// time follows the unscaled clock, so Time.timeScale, even zero, does not hold
				// back an Invoke here as it does in Unity.
				if (inv.cancelled || time < inv.due)
					continue;
				if (inv.repeat > 0f)
					inv.due += inv.repeat;
				else
					invokes.Remove(inv);
				if (Runs(inv.owner))
					Call(inv.owner, inv.method);
			}

			foreach (Coroutine c in routines.ToArray())
				c.Resume();

			foreach (MonoBehaviour b in live)
				if (Runs(b) && b.started)
					Call(b, "LateUpdate");

			EndOfFrame();
		}

		private static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queued)
					DestroyNow(obj);
			}
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.persistent)
						DestroyNow(go);
				Action build;
				// A level is built by the action registered under its name in scenes, not loaded
				// from a scene file as in Unity; an unknown name only logs the error.
				if (scenes.TryGetValue(level, out build))
					Guard(build);
				else
					Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			}
			if (quitRequested && !hasQuit)
			{
				foreach (MonoBehaviour b in behaviours.ToArray())
					Call(b, "OnApplicationQuit");
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null)
						DestroyNow(go);
				hasQuit = true;
			}
		}

		// Destroys every object and forgets all scheduled work, so a test can build a new scene.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Action ignored;
			while (posted.TryDequeue(out ignored)) { }
			levelToLoad = null;
			quitRequested = false;
			hasQuit = false;
			Resources.cache.Clear();
			// As a new process would: no subscriber and no singleton outlives the old scene.
			foreach (Type t in typeof(Engine).Assembly.GetTypes())
			{
				if (t == typeof(Engine) || t.ContainsGenericParameters)
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType)))
						f.SetValue(null, null);
			}
		}

		internal static void LoadLevel(string name) { levelToLoad = name; }

		internal static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy;
		}

		internal static void Log(string type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == "Log" ? text : type + ": " + text);
			Action<string, string> handler = logged;
			if (handler != null)
				handler(type, text);
		}

		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Log("Exception", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// Finds the most derived method of that name (any access), the way the engine finds its messages.
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			lock (methodCache)
			{
				if (methodCache.TryGetValue(key, out found))
					return found;
			}
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			lock (methodCache)
				methodCache[key] = found;
			return found;
		}

		// Calls a message on a script if it has it; an exception is logged and the loop goes on.
		internal static object Call(Component target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null)
				return null;
			try { return m.Invoke(target, args); }
			catch (Exception e) { LogException(e); return null; }
		}

		internal static bool SendMessage(GameObject go, string name, object[] args)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				// Every live script on the object that has the method gets the message, whether or
				// not the object is active, where Unity sends no message to an inactive object.
				if (c is MonoBehaviour && !c.destroyed && FindMethod(c.GetType(), name, args.Length) != null)
				{
					received = true;
					Call(c, name, args);
				}
			}
			return received;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static Component AddComponent(GameObject go, Type type, bool fill)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent asking for invalid type " + type);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.FindComponent(req.requiredComponent) == null)
					AddComponent(go, req.requiredComponent, fill);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (fill)
				FillSerializedFields(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && go.inScene)
			{
				behaviours.Add(b);
				if (go.activeInHierarchy)
					Awaken(b);
			}
			return c;
		}

		internal static void Awaken(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed)
				return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed)
				Call(b, "OnEnable");
		}

		// What a scene or prefab would hold comes as a blank placeholder: a null serialized GameObject or
		// component field gets a new blank child of that type; strings come empty, as the engine's
		// serializer gives them.
		private static void FillSerializedFields(Component c)
		{
			if (filling == null)
				filling = new List<Component>();
			filling.Add(c);
			try
			{
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					if (f.GetValue(c) != null)
						continue;
					Type t = f.FieldType;
					if (t == typeof(string))
						f.SetValue(c, string.Empty);
					else if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Parts(f, c.gameObject));
					else if (t == typeof(GameObject))
						f.SetValue(c, Placeholder(f.Name, c.gameObject, false));
					else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						f.SetValue(c, PlaceholderComponent(f.Name, t, c.gameObject));
				}
			}
			finally
			{
				filling.Remove(c);
			}
		}

		// A blank prefab's list of component parts holds blank parts, as many as any script here reads from one
		// list (twelve bank packs); other lists come empty.
		private const int BlankParts = 12;

		private static IList Parts(FieldInfo f, GameObject owner)
		{
			Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			int count = owner.placeholder && typeof(Component).IsAssignableFrom(element) && !element.IsAbstract ? BlankParts : 0;
			IList parts = f.FieldType.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(f.FieldType);
			for (int i = 0; i < count; i++)
			{
				GameObject part = Placeholder(f.Name + i, owner);
				Component c = element == typeof(Transform) ? part.transform : part.GetComponent(element);
				if (f.FieldType.IsArray)
					parts[i] = c;
				else
					parts.Add(c);
			}
			return parts;
		}

		private static Component PlaceholderComponent(string name, Type t, GameObject owner)
		{
			// Not recursing into a type already being filled: the reference goes to that object.
			foreach (Component outer in filling)
				if (t.IsInstanceOfType(outer))
					return outer;
			// A prefab wires a script's field to the script its own object carries.
			Component own = owner.FindComponent(t);
			if (own is MonoBehaviour)
				return own;
			// A scene singleton is one object that every reference points at.
			if (IsSingleton(t))
			{
				foreach (MonoBehaviour b in behaviours)
					if (!b.destroyed && b.GetType() == t)
						return b;
			}
			GameObject go = Placeholder(name, owner);
			if (t == typeof(Transform))
				return go.transform;
			return go.GetComponent(t);
		}

		private static bool IsSingleton(Type t)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (FieldInfo f in t.GetFields(flags))
				if (f.FieldType == t)
					return true;
			return false;
		}

		// A GameObject field's placeholder is held like a prefab, outside the scene: its scripts run in the
		// copies that Instantiate makes of it.
		internal static GameObject Placeholder(string name, GameObject parent, bool scene = true)
		{
			GameObject go = new GameObject(name, scene && (parent == null || parent.inScene));
			go.placeholder = true;
			if (parent != null)
				go.transform.SetParentKeepLocal(parent.transform);
			return go;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// Only public fields: a private field marked SerializeField, which Unity
					// serializes and Instantiate copies, is neither filled nor copied here.
					if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
				}
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (obj is null || obj.destroyed || destroyQueue.Contains(obj))
				return;
			destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				go.transform.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
					return;
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null)
				{
					if (b.awoken && b.enabled && b.gameObject.activeInHierarchy)
						Call(b, "OnDisable");
					if (b.awoken)
						Call(b, "OnDestroy");
					behaviours.Remove(b);
					routines.RemoveAll(r => r.owner == b);
					invokes.RemoveAll(i => i.owner == b);
				}
				if (comp.gameObject != null)
					comp.gameObject.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		// Instantiate: clones a GameObject with its children and its components' serialized field values;
		// references inside the cloned hierarchy point at the clone's own objects.
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform)
					continue;
				foreach (FieldInfo f in SerializedFields(from.GetType()))
					f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			}
			copy.name = original.name + "(Clone)";
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
				Activate(copy);
			return copy;
		}

		private static GameObject CloneTree(GameObject original, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name, true);
			copy.placeholder = original.placeholder;
			copy.composed = original.composed;
			copy.assetPath = original.assetPath;
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.SetActiveFlag(original.activeSelf);
			if (parent != null)
				copy.transform.SetParentKeepLocal(parent.transform);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				cc.onRequest = c.onRequest;
				copy.components.Add(cc);
				if (c is Behaviour)
					((Behaviour)cc).enabledFlag = ((Behaviour)c).enabledFlag;
				if (cc is MonoBehaviour)
					behaviours.Add((MonoBehaviour)cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.children)
				CloneTree(child.gameObject, copy, map);
			return copy;
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			Object mapped;
			if (obj != null && map.TryGetValue(obj, out mapped))
				return mapped;
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		internal static void Activate(GameObject go)
		{
			if (!go.inScene || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed)
					continue;
				if (!b.awoken)
					Awaken(b);
				else if (b.enabled)
					Call(b, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || !b.awoken)
					continue;
				routines.RemoveAll(r => r.owner == b);
				if (b.enabled)
					Call(b, "OnDisable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}
	}

	internal class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float due;
		public float repeat;
		public bool cancelled;
	}
}
