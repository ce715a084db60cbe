// Stand-in for the Unity engine (UnityEngine): Time, Debug, Input, Screen, Application, PlayerPrefs,
// yield instructions, attributes and small settings classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Time advances only through Advance, by PlayerLoop.FrameTime per frame, so
	/// realtimeSinceStartup equals unscaledTime here, unlike Unity, where it follows the wall
	/// clock.
	/// </summary>
	public static class Time
	{
		static float s_time, s_unscaled, s_levelStart;
		static int s_frame;

		internal static void Advance()
		{
			s_frame++;
			s_unscaled += PlayerLoop.FrameTime;
			s_time += PlayerLoop.FrameTime * timeScale;
		}

		internal static void LevelLoaded() { s_levelStart = s_time; }

		public static float timeScale { get; set; } = 1f;
		public static float time { get { return s_time; } }
		public static float deltaTime { get { return PlayerLoop.FrameTime * timeScale; } }
		public static float unscaledDeltaTime { get { return PlayerLoop.FrameTime; } }
		public static float unscaledTime { get { return s_unscaled; } }
		public static float realtimeSinceStartup { get { return s_unscaled; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelStart; } }
		public static int frameCount { get { return s_frame; } }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static readonly object s_lock = new object();

		static void Write(string prefix, object message)
		{
			lock (s_lock)
				Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("WARNING: ", message); }
		public static void LogError(object message) { Write("ERROR: ", message); }
		public static void LogException(Exception exception) { Write("ERROR: ", exception); }
	}

	public static class Input
	{
		internal const int MouseBase = 10000;
		static readonly HashSet<int> s_queued = new HashSet<int>();
		static HashSet<int> s_down = new HashSet<int>(), s_held = new HashSet<int>(), s_up = new HashSet<int>();
		internal static Vector3 s_mouse;

		internal static void Press(int code) { s_queued.Add(code); }

		/// <summary>
		/// A key or button counts as held only in the frame after Press queued it, and as released
		/// in the frame after that, unlike Unity, where GetKey stays true for as long as the key is
		/// physically down.
		/// </summary>
		internal static void BeginFrame()
		{
			s_up = s_held;
			s_down = new HashSet<int>(s_queued);
			s_held = new HashSet<int>(s_queued);
			s_queued.Clear();
		}

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static bool GetKey(KeyCode key) { return s_held.Contains((int)key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains((int)key); }
		public static bool GetMouseButton(int button) { return s_held.Contains(MouseBase + button); }
		public static bool GetMouseButtonDown(int button) { return s_down.Contains(MouseBase + button); }
		public static bool GetMouseButtonUp(int button) { return s_up.Contains(MouseBase + button); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This always returns the fixed name "None", unlike Unity, which reports the real graphics
		/// device.
		/// </summary>
		public static string graphicsDeviceName { get { return "None"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class Application
	{
		static string s_dataPath;

		public static string loadedLevelName { get; internal set; } = "";
		internal static int loadedLevel = -1;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>GAME_DATA_DIR, else a folder under the system temp dir.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(dir))
						dir = Path.Combine(Path.GetTempPath(), "game-data");
					Directory.CreateDirectory(dir);
					s_dataPath = dir;
				}
				return s_dataPath;
			}
		}

		public static void LoadLevel(string name) { PlayerLoop.s_pendingLevel = name; }
		public static void LoadLevelAdditive(string name) { Loader.LoadScene(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return new AsyncOperation(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return new AsyncOperation(name, true); }

		/// <summary>
		/// This only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerLoop.quitRequested = true;
		}
	}

	/// <summary>Saved to PlayerPrefs.txt in persistentDataPath, one "kind TAB key TAB value" line per key.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null)
					return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3)
							continue;
						string key = Unescape(p[1]), val = Unescape(p[2]);
						s_values[key] = p[0] == "i" ? int.Parse(val) : (object)val;
					}
				return s_values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.ToString())).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		/// <summary>
		/// Every SetInt or SetString rewrites the file at once, unlike Unity, which writes to disk
		/// on Save or on quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<System.Collections.IEnumerator> m_stack = new Stack<System.Collections.IEnumerator>();
		internal bool m_stopped, m_done;
		internal object m_wait;
		internal int m_frame;
		internal float m_until;

		internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator root)
		{
			m_owner = owner;
			m_stack.Push(root);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A scene load that reaches 0.9 over three frames and finishes (loads the scene) once allowed.</summary>
	public class AsyncOperation : YieldInstruction
	{
		readonly string m_scene;
		readonly bool m_additive;

		internal AsyncOperation(string scene, bool additive)
		{
			m_scene = scene;
			m_additive = additive;
			PlayerLoop.s_loads.Add(this);
		}

		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; private set; }
		public bool isDone { get; private set; }

		/// <summary>
		/// Progress rises by 0.3 per step until it reaches 0.9, so the load takes three steps,
		/// followed by one more step once activation is allowed.
		/// </summary>
		internal void Step()
		{
			if (progress < 0.9f)
				progress = Math.Min(0.9f, progress + 0.3f);
			else if (allowSceneActivation)
			{
				PlayerLoop.s_loads.Remove(this);
				Loader.LoadScene(m_scene, m_additive);
				progress = 1f;
				isDone = true;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class UnityException : Exception { }
}
