// Stand-in for the Unity engine's services: Time (simulated), Debug (log lines as Unity writes them),
// Application (settings-driven paths and version, scene loading), Screen, Input (set by the start
// program), PlayerPrefs (a file in the data folder), Resources (registered prefabs, blank placeholders
// for textures and clips) and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The stand-in's settings, from the environment unless the start program sets them.</summary>
	public static class Settings
	{
		/// <summary>GAME_DATA_DIR: PlayerPrefs, persistentDataPath and the device's storage live here.</summary>
		public static string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
		/// <summary>GAME_VERSION: Application.version and the package's versionName.</summary>
		public static string Version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0";
		/// <summary>Host names that WWW sends elsewhere, e.g. data.example → 127.0.0.1:8080.</summary>
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Simulated like the other clocks, so it moves by exactly one frame time per Step; in
		/// Unity it is wall-clock time since the player started.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			// Every frame lasts exactly Scheduler.FrameTime, whatever time really passed; Unity
			// measures the real frame duration, so its deltaTime varies from frame to frame.
			unscaledDeltaTime = Scheduler.FrameTime;
			unscaledTime += unscaledDeltaTime;
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception e) =>
			Application.Report(e.GetType().FullName + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		static void Write(LogType type, object message) => Application.Report(message == null ? "Null" : message.ToString(), "", type);
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Report(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		/// <summary>
		/// Always Android here, whatever the host is; Unity reports the platform that is actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// Stored only: frames are stepped by hand at a fixed length, so this value changes nothing
		/// here, unlike Unity.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static string version => Settings.Version;
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Settings.DataFolder, "storage", "Android", "data", AndroidDevice.PackageName, "files");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only logs the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		public static AsyncOperation LoadLevelAsync(string name) => Load(name, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => Load(name, true);
		static AsyncOperation Load(string name, bool additive)
		{
			var op = new AsyncOperation();
			World.PendingLoads.Add((op, name, additive, Time.frameCount + 1));
			return op;
		}

		/// <summary>Writes a blank PNG of the screen's size, relative to persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		internal void Complete() { isDone = true; progress = 1f; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public enum KeyCode { None = 0, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Escape = 27 }

	/// <summary>Mouse and keys as the start program sets them before a frame.</summary>
	public static class Input
	{
		static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButtonDown(int button) => _down[button];
		public static bool GetMouseButtonUp(int button) => _up[button];
		public static bool GetKey(KeyCode key) => _keys.Contains(key);

		public static void SetMouseButton(int button, bool held)
		{
			if (held && !_held[button]) _down[button] = true;
			if (!held && _held[button]) _up[button] = true;
			_held[button] = held;
		}
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) _keys.Add(key);
			if (!held) _keys.Remove(key);
		}
		internal static void EndFrame()
		{
			Array.Clear(_down, 0, 3); Array.Clear(_up, 0, 3);
		}
		internal static void Reset() { EndFrame(); Array.Clear(_held, 0, 3); _keys.Clear(); mousePosition = Vector3.zero; }
	}

	/// <summary>Kept in DataFolder/PlayerPrefs.json; read on first use, written by Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;
		static string _loadedFrom;
		static string FilePath => Path.Combine(Settings.DataFolder, "PlayerPrefs.json");

		static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return _values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void SetString(string key, string value) => Values[key] = value;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
		/// <summary>
		/// Only an explicit Save writes the file here; Unity also writes PlayerPrefs when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Settings.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
		/// <summary>Forgets what is in memory, so the next read loads the file again (a new start).</summary>
		public static void Unload() => _values = null;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> Registry = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> _placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (Registry.TryGetValue(path, out Object asset))
			{
				if (type.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return null;
			}
			if (_placeholders.TryGetValue(path, out Object made) && type.IsInstanceOfType(made)) return made;
			// A missing texture or clip gives a blank placeholder here, cached per path; Unity
			// returns null for a path with no asset.
			if (path.StartsWith("Textures/") && type.IsAssignableFrom(typeof(Sprite))) made = Sprite.Placeholder(path);
			else if (type == typeof(AudioClip)) made = new AudioClip { name = Path.GetFileName(path) };
			else return null;
			_placeholders[path] = made;
			return made;
		}
	}

	/// <summary>A real HTTP GET, done before the constructor returns (30 s timeout).</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public string url { get; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public override bool keepWaiting => !isDone;

		public WWW(string url) : this(url, null, null) { }
		/// <summary>
		/// Blocks until the response arrives, so isDone is already true when the constructor
		/// returns; Unity's WWW downloads in the background and is waited on with yield.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var uri = new UriBuilder(url);
			if (Settings.HostMap.TryGetValue(uri.Host, out string target))
			{
				string[] hostPort = target.Split(':');
				uri.Host = hostPort[0];
				if (hostPort.Length > 1) uri.Port = int.Parse(hostPort[1]);
			}
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri.Uri);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				foreach (var h in headers ?? new Dictionary<string, string>()) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using HttpResponseMessage response = _client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
				text = "";
			}
			isDone = true;
		}

		public void Dispose() { }
	}

	/// <summary>Writes blank (white) PNG files for screenshots.</summary>
	internal static class Png
	{
		public static byte[] Blank(int width, int height)
		{
			var raw = new MemoryStream();
			byte[] row = Enumerable.Repeat((byte)255, width * 3 + 1).ToArray();
			row[0] = 0;
			for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
			var body = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(body, System.IO.Compression.CompressionLevel.Fastest, true))
				raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			WriteInt(header, 0, width); WriteInt(header, 4, height);
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", body.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
		static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; WriteInt(len, 0, data.Length);
			s.Write(len);
			byte[] td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(td);
			byte[] crc = new byte[4]; WriteInt(crc, 0, (int)Crc(td));
			s.Write(crc);
		}
	}
}

namespace UnityEngine
{
	/// <summary>Form fields for a POST: text fields and binary parts, kept as given.</summary>
	public class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public readonly Dictionary<string, (byte[] data, string fileName, string mimeType)> binaryData = new Dictionary<string, (byte[], string, string)>();
		/// <summary>
		/// Adding a field name a second time replaces the earlier value here, whereas Unity's
		/// WWWForm keeps and sends both entries.
		/// </summary>
		public void AddField(string fieldName, string value) => fields[fieldName] = value;
		public void AddField(string fieldName, int value) => fields[fieldName] = value.ToString();
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
			binaryData[fieldName] = (contents, fileName, mimeType);
	}
}
