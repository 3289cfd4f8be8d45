// Stand-in for Unity's object model (engine not rebuilt): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutines and script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = string.Empty;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
		public static void DestroyObject(Object obj) { Engine.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>
		/// Unity applies this only to root objects or to components on them, and warns otherwise;
		/// this stub marks the root of whatever object it is given.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go != null)
				go.transform.root.gameObject.persistent = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = Engine.Clone(go ?? comp.gameObject, position, rotation);
			if (comp == null)
				return clone;
			return clone.components[comp.gameObject.components.IndexOf(comp)];
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (go is T)
					found.Add((T)(object)go);
				foreach (Component c in go.components)
					if (c is T && !c.destroyed)
						found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y))
				return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		internal bool placeholder;
		internal bool composed;
		internal bool persistent;
		internal string assetPath;
		private bool activeFlag = true;

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool scene)
		{
			this.name = name;
			inScene = scene;
			Transform t = new Transform();
			t.go = this;
			components.Add(t);
			transform = t;
			if (scene)
				Engine.Register(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal void SetActiveFlag(bool value) { activeFlag = value; }

		public void SetActive(bool value)
		{
			if (value == activeFlag)
				return;
			bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
			activeFlag = value;
			if (!parentActive || !inScene)
				return;
			if (value)
				Engine.Activate(this);
			else
				Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		// A blank prefab given a script is composed: it carries what it was given and adds nothing on request.
		// A component a blank added on request stood for one its prefab would carry: the code's own add of that
		// type shows the prefab carries none, so the new one takes its place at once.
		public Component AddComponent(Type componentType)
		{
			composed |= placeholder && !inScene;
			foreach (Component c in components.ToArray())
				if (c.onRequest && c.GetType() == componentType)
					Engine.DestroyNow(c);
			return Engine.AddComponent(this, componentType, true);
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		// A blank placeholder adds the component its prefab would have carried on the first request.
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && placeholder && !composed && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				c = Engine.AddComponent(this, type, true);
				c.onRequest = true;
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T found = FindInChildren<T>(this);
			if (found == null && placeholder)
				found = GetComponent<T>();
			return found;
		}

		private static T FindInChildren<T>(GameObject go)
		{
			if (!go.activeInHierarchy)
				return default(T);
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			foreach (Transform child in go.transform.children)
			{
				T found = FindInChildren<T>(child.gameObject);
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					found.Add((T)(object)c);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, found);
		}

		public void SendMessage(string methodName, object value)
		{
			if (!Engine.SendMessage(this, methodName, value == null ? new object[0] : new object[] { value }) && value != null)
				Engine.SendMessage(this, methodName, new object[0]);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }

		/// <summary>
		/// Unity treats a name containing '/' as a path through the hierarchy; this stub compares
		/// the whole name with each object's name.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy && go.name == name)
					return go;
			return null;
		}

		/// <summary>
		/// Unity throws when the tag is not defined; this stub returns an empty array.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy && go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool onRequest;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return go == null ? base.GetName() : go.name; }
		internal override void SetName(string value) { if (go == null) base.SetName(value); else go.name = value; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (value == enabledFlag)
					return;
				enabledFlag = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b.awoken && go != null && go.activeInHierarchy)
					Engine.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public MonoBehaviour() { }

		public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object routine = value == null ? Engine.Call(this, methodName) : Engine.Call(this, methodName, value);
			if (!(routine is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return new Coroutine(this, (IEnumerator)routine, methodName);
		}

		// As in the engine, stopping by name stops only coroutines that were started by name.
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.routines.ToArray())
				if (c.owner == this && c.methodName == methodName)
					c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Invocation { owner = this, method = methodName, due = Engine.time + time, repeat = repeatRate });
		}

		public void CancelInvoke() { CancelInvoke(null); }

		public void CancelInvoke(string methodName)
		{
			foreach (Invocation inv in Engine.invokes.ToArray())
			{
				if (inv.owner == this && (methodName == null || inv.method == methodName))
				{
					inv.cancelled = true;
					Engine.invokes.Remove(inv);
				}
			}
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Vector3 localPos;
		private Quaternion localRot = Quaternion.identity;
		private Vector3 localScl = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				SetParentKeepLocal(value);
				position = pos;
				rotation = rot;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
		}

		private static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void SetParentKeepLocal(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		private Vector3 lossyScale
		{
			get
			{
				Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
					return localPos;
				Vector3 s = parentTransform.lossyScale;
				return parentTransform.position + parentTransform.rotation * new Vector3(localPos.x * s.x, localPos.y * s.y, localPos.z * s.z);
			}
			set
			{
				if (parentTransform == null)
				{
					localPos = value;
					return;
				}
				Vector3 s = parentTransform.lossyScale;
				Vector3 v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
				localPos = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Unity reports isDone as false until the operation finishes; here it is always true.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	// A running coroutine: resumed once a frame by the loop, after Update, when what it waits for is done.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingFor;
		private float resumeAt;
		private int lastFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
			Engine.routines.Add(this);
			Advance();
		}

		internal void Stop()
		{
			done = true;
			Engine.routines.Remove(this);
		}

		internal void Resume()
		{
			// Unity also stops a coroutine when its GameObject is deactivated; this stub only
			// stops it once the owner is destroyed.
			if (owner.destroyed)
				Stop();
			if (done || lastFrame == Engine.frameCount)
				return;
			if (waitingFor is WaitForSeconds && Engine.time < resumeAt)
				return;
			if (waitingFor is Coroutine && !((Coroutine)waitingFor).done)
				return;
			if (waitingFor is WWW && !((WWW)waitingFor).isDone)
				return;
			Advance();
		}

		private void Advance()
		{
			lastFrame = Engine.frameCount;
			waitingFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Engine.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingFor = current;
				if (current is WaitForSeconds)
					resumeAt = Engine.time + ((WaitForSeconds)current).seconds;
				return;
			}
			Stop();
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type requiredComponent;
		public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }
}
