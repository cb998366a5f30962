// Stand-in for the engine's services (UnityEngine): simulated Time, Input fed by the command loop,
// Application and scene loading, Screen, PlayerPrefs kept in a file, Debug printing, Resources
// read from the Resources folder beside the program, TextAsset, WWW as a real HTTP GET and
// AsyncOperation, plus UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 1f / 60f;
		public static float timeScale = 1f;
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void BeginFrame(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = levelLoadTime = 0; timeScale = 1; }
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public enum KeyCode { Escape, Space, Home, Menu }

	public struct Touch
	{
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool mouseHeld, mouseDown, mouseUp;
		internal static Vector3 mouse;
		internal static Touch[] currentTouches = new Touch[0];
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is ever held, pressed or released here; any other button gives false.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && mouseUp; }
		public static Touch[] touches { get { return currentTouches.ToArray(); } }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }

		/// <summary>The command loop's finger: sets this frame's pointer state.</summary>
		public static void SetPointer(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			mouse = position;
			mouseDown = phase == TouchPhase.Began;
			mouseUp = phase == TouchPhase.Ended;
			mouseHeld = phase != TouchPhase.Ended;
			currentTouches = new[] { new Touch { deltaPosition = delta, phase = phase, deltaTime = EngineHost.FrameTime } };
		}
		public static void SetKey(KeyCode k, bool down)
		{
			if (down) keysDown.Add(k); else keysUp.Add(k);
		}
		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			if (!mouseHeld) currentTouches = new Touch[0];
			keysDown.Clear(); keysUp.Clear();
		}
		internal static void Reset() { mouseHeld = false; EndFrame(); currentTouches = new Touch[0]; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return EngineHost.SceneName(loadedLevel); } }

		public static void LoadLevel(int index)
		{
			if (EngineHost.SceneName(index) == "") { Debug.Log("Scene " + index + " couldn't be loaded: it is not in the build"); return; }
			Debug.Log("Loading scene " + index + " (" + EngineHost.SceneName(index) + ")");
			EngineHost.pendingLevel = index;
		}
		public static void LoadLevel(string name) { LoadLevel(Index(name)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			int index = Index(name);
			if (EngineHost.SceneName(index) == "") { Debug.Log("Scene " + index + " couldn't be loaded: it is not in the build"); return null; }
			Debug.Log("Loading scene " + index + " (" + EngineHost.SceneName(index) + ") in the background");
			var op = new AsyncOperation { level = index };
			EngineHost.asyncLoads.Add(op);
			return op;
		}
		static int Index(string name) { return EngineHost.SceneIndex(name); }
		/// <summary>
		/// Only logs the address; nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); EngineHost.quitRequested = true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int level;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed start values; SetResolution overwrites width and height and ignores its fullscreen
		/// argument.
		/// </summary>
		public static int width = 720, height = 1280;
		public static float dpi = 320;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public static class Debug
	{
		/// <summary>Where Debug.Log lines go; the command loop's output.</summary>
		public static TextWriter output = Console.Out;
		public static void Log(object message) { lock (output) { output.WriteLine(message); output.Flush(); } }
	}

	/// <summary>PlayerPrefs kept as JSON in the file that PLAYERPREFS_FILE names (default playerprefs.json).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		public static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json"; }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom) && new FileInfo(loadedFrom).Length > 0
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once, where Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, object v)
		{
			Values[key] = JsonSerializer.SerializeToElement(v);
			Save();
		}
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : 0;
		}
		public static string GetString(string key)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>The folder that Resources.Load reads: Resources beside the program.</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// Returns a TextAsset for the first file found, trying .txt, .xml, .json, .bytes and then
		/// no extension, so Load&lt;T&gt; for any type other than TextAsset or Object gives null;
		/// Unity loads any asset type.
		/// </summary>
		public static Object Load(string path)
		{
			foreach (string ext in new[] { ".txt", ".xml", ".json", ".bytes", "" })
			{
				string file = Path.Combine(Folder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class WWW : YieldInstruction
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly System.Threading.Tasks.Task<string> request;

		public WWW(string url)
		{
			request = client.GetStringAsync(url);
		}
		public bool isDone { get { return request.IsCompleted; } }
		public string text
		{
			get
			{
				if (!isDone) return "";
				return request.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? request.Result : "";
			}
		}
		/// <summary>Waits for the answer, so that in simulated time a request takes one frame.</summary>
		internal void Finish() { try { request.Wait(); } catch (Exception) { } }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The engine's scene namespace, which some scripts import and use nothing of.</summary>
	public static class SceneManager { }
}
