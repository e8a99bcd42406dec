// Stand-in for the Unity engine's drawing and sound: renderers, materials, sprites, textures, cameras,
// GL/GUI, particles and audio keep their state only (nothing is drawn or heard). Cameras convert
// between world and screen for orthographic views.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
		public Vector2 texelSize => new Vector2(1f / width, 1f / height);
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		Color[] _pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
		/// <summary>Nothing is drawn here: the screen reads as blank (white).</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.white);
		}
		public void Apply() { }
		public bool LoadImage(byte[] data)
		{
			// Any data of 24 bytes or more is accepted and only the size is read, leaving the
			// pixels empty, while Unity decodes the image and returns false for data it cannot
			// read.
			if (data == null || data.Length < 24) return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			_pixels = new Color[width * height];
			return true;
		}
	}

	public struct WebCamDevice
	{
		public string name { get; set; }
		public bool isFrontFacing { get; set; }
	}

	/// <summary>No camera here: devices is empty and playing does nothing.</summary>
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices => new WebCamDevice[0];
		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }
		public WebCamTexture() { }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) { this.deviceName = deviceName; }
		public void Play() { isPlaying = devices.Any(d => d.name == deviceName); }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>A sprite is a textured quad; placeholders are 1×1 unit.</summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
		public float pixelsPerUnit { get; set; } = 100;
		public Vector2[] vertices { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		internal static Sprite Placeholder(string path) => new Sprite { name = System.IO.Path.GetFileName(path), texture = new Texture2D(100, 100) };
		/// <summary>
		/// The pivot is dropped, so the bounds stay centred on the sprite's origin, while Unity
		/// places them by the pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public class Shader : Object
	{
		/// <summary>
		/// An unknown name still gives a new shader in this stub, while Unity's Shader.Find returns
		/// null for it.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> _textureScales = new Dictionary<string, Vector2>();
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
		public void SetTextureScale(string propertyName, Vector2 scale) => _textureScales[propertyName] = scale;
		public void SetPass(int pass) { }
	}

	public class Renderer : Component
	{
		Material _material, _shared = new Material();
		public bool enabled { get; set; } = true;
		/// <summary>Like Unity, the first read makes this renderer's own copy of the shared material.</summary>
		public Material material
		{
			get => _material ??= new Material(_shared);
			set => _material = value;
		}
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds
		{
			get
			{
				Bounds b = sprite == null ? new Bounds(transform.position, Vector3.zero) : sprite.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), 0));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		public Vector3[] positions { get; private set; } = new Vector3[0];
		public float startWidth { get; private set; }
		public float endWidth { get; private set; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { var p = positions; Array.Resize(ref p, count); positions = p; }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
	}

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = Color.black;
		public float depth { get; set; }
		/// <summary>The viewport within the screen, 0..1 on each side.</summary>
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float aspect => pixelRect.width / pixelRect.height;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

		/// <summary>
		/// Orthographic math is used even when orthographic is false, while Unity projects
		/// perspective cameras by their field of view.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect px = pixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3(px.x + (local.x / halfW + 1) * 0.5f * px.width, px.y + (local.y / halfH + 1) * 0.5f * px.height, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect px = pixelRect;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			var local = new Vector3(((p.x - px.x) / px.width * 2 - 1) * halfW, ((p.y - px.y) / px.height * 2 - 1) * halfH, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	/// <summary>Immediate-mode drawing: the calls are accepted, nothing is drawn.</summary>
	public static class GL
	{
		public const int LINES = 1, TRIANGLES = 4, QUADS = 7;
		public static int vertexCount { get; private set; }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { vertexCount = 0; }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { vertexCount++; }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	/// <summary>Keeps clip, volume, loop, playing and the last one-shot.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public float time { get; set; }
		void OnEnable() { if (playOnAwake) Play(); }
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) lastOneShot = clip; }
		/// <summary>
		/// The volume scale is ignored in this stub, while Unity scales the one-shot's volume by
		/// it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
	}
}
