// Stand-in for Unity's built-in components and assets (engine not rebuilt): rendering, sound, physics and particles keep what the code sets and simulate nothing; textures, materials, audio clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float aspect { get; set; } = 16f / 9f;
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> all = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled)
						all.Add(c);
				return all.ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }
	}

	public class Renderer : Component
	{
		private Material materialInstance;
		public bool enabled { get; set; } = true;
		public Material material { get { return materialInstance ?? (materialInstance = new Material()); } set { materialInstance = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; }
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Centred on the transform's position, leaving out scale and a box collider's center
		/// offset, where Unity gives world-space bounds; a collider without its own size, such as
		/// CharacterController, has zero size.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, BoundsSize()); } }
		internal virtual Vector3 BoundsSize() { return Vector3.zero; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 BoundsSize() { return size; }
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector3 BoundsSize() { return Vector3.one * (radius * 2f); }
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	// Moves by the motion given; there is no level geometry to collide with.
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		/// <summary>
		/// Only adds the motion: nothing blocks it, the flags are always None and isGrounded stays
		/// false, where Unity slides along colliders and reports the contacts.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			collisionFlags = CollisionFlags.None;
			return collisionFlags;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(float x, float y, float z, ForceMode mode) { }
	}

	public class Joint : Component
	{
		public Vector3 anchor { get; set; }
	}

	public class HingeJoint : Joint { }

	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; } = true;
		public float startLifetime { get; set; } = 1f;
		public float startSize { get; set; } = 1f;
		public void Emit(int count) { }
		public bool IsAlive() { return false; }
		public void Play() { }
		public void Stop() { }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get { return false; } }
		public bool loop { get; set; }
		public float maxDistance { get; set; } = 500f;
		public bool mute { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float time { get; set; }
		public float volume { get; set; } = 1f;
		public void Play() { }
		public void Stop() { }
	}

	public sealed class AudioClip : Object { }

	public class Shader : Object { }

	public class TextAsset : Object
	{
		internal string content = string.Empty;
		public string text { get { return content; } }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { ARGB32 = 5, DXT1 = 10 }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public int anisoLevel { get; set; }
		public FilterMode filterMode { get; set; }
	}

	// A blank texture: it holds the pixels it is given and encodes nothing but their count.
	public class Texture2D : Texture
	{
		private Color[] pixels;
		public Texture2D() : this(2, 2, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }
		public void Apply() { }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		/// <summary>
		/// The PNG is only the four bytes of the pixel count, not an image; LoadImage keeps the
		/// pixels and size and answers true for any non-empty data, where Unity encodes and decodes
		/// real images.
		/// </summary>
		public byte[] EncodeToPNG() { return BitConverter.GetBytes(pixels.Length); }
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Shader shader { get; set; }
		public Texture GetTexture(string propertyName) { Texture t; textures.TryGetValue(propertyName, out t); return t; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public void SetColor(string propertyName, Color color) { if (propertyName == "_Color") this.color = color; }
	}

	public sealed class AssetBundle : Object
	{
		public Object Load(string name, Type type) { return Resources.Blank(name, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
