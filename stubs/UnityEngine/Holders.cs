// Stand-in for the Unity engine (UnityEngine): rendering, audio, physics and animation types. There is no
// renderer, sound or physics here: these hold what is set on them (animations keep time by Time.time).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool Resize(int w, int h)
		{
			width = w;
			height = h;
			return true;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static readonly List<string> s_props = new List<string>();

		/// <summary>
		/// An unknown name still gives a new shader, cached under that name. Unity's Shader.Find
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out Shader s))
				s_shaders[name] = s = new Shader { name = name };
			return s;
		}

		internal static string PropertyName(int id) { return s_props[id]; }

		public static int PropertyToID(string name)
		{
			int i = s_props.IndexOf(name);
			if (i < 0)
			{
				s_props.Add(name);
				i = s_props.Count - 1;
			}
			return i;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { SetTextureScale("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }

		T Get<T>(string name, T dflt) { return m_props.TryGetValue(name, out object v) && v is T t ? t : dflt; }

		public void SetColor(string name, Color c) { m_props[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetColor(int id, Color c) { SetColor(Shader.PropertyName(id), c); }
		public void SetFloat(string name, float f) { m_props[name] = f; }
		public void SetFloat(int id, float f) { SetFloat(Shader.PropertyName(id), f); }
		public void SetTexture(string name, Texture t) { m_props[name] = t; }
		public void SetTextureScale(string name, Vector2 scale) { m_props[name + "_Scale"] = scale; }
		public void SetTextureOffset(string name, Vector2 offset) { m_props[name + "_Offset"] = offset; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		/// <summary>
		/// These do nothing: the mesh keeps no bounds or normals here. Unity computes them from the
		/// vertices and triangles.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		/// <summary>
		/// mesh and sharedMesh are the same object here. Unity's mesh getter copies a shared mesh
		/// on first access, so edits stay on this filter.
		/// </summary>
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Material sharedMaterial { get; set; }
		/// <summary>
		/// This returns the shared material itself, so a change reaches every renderer that shares
		/// it. Unity's material getter first swaps in a copy for this renderer.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality { get; set; }
		public Material[] materials { get; set; } = new Material[0];
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_points = new Vector3[0];
		float m_startWidth, m_endWidth;

		public void SetVertexCount(int count) { Array.Resize(ref m_points, count); }
		// A placeholder prefab lacks the vertex count set in the editor: a position past the end adds it.
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= m_points.Length)
				Array.Resize(ref m_points, index + 1);
			m_points[index] = position;
		}
		public void SetWidth(float start, float end)
		{
			m_startWidth = start;
			m_endWidth = end;
		}
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// <summary>Maps screen pixels to the camera's plane as an orthographic view of orthographicSize.</summary>
	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize { get; set; } = 1f;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float half = Screen.height / 2f;
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) / half * orthographicSize, (p.y - half) / half * orthographicSize, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float half = Screen.height / 2f;
			return new Vector3(l.x / orthographicSize * half + Screen.width / 2f, l.y / orthographicSize * half + half, l.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class AudioClip : Object { }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>Keeps only where the curve ends in time.</summary>
	public class AnimationCurve
	{
		internal float m_end;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve { m_end = Math.Max(timeStart, timeEnd) }; }
	}

	/// <summary>Keeps its curves only for the length (the end of the longest curve).</summary>
	public class AnimationClip : Object
	{
		float m_length;
		public float length { get { return m_length; } }
		public WrapMode wrapMode { get; set; }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_length = Math.Max(m_length, curve.m_end);
		}
	}

	public class AnimationState
	{
		internal float m_time, m_stamp;
		internal bool m_playing;
		float m_speed = 1f;

		internal AnimationState(AnimationClip c, string n)
		{
			clip = c;
			name = n;
		}

		public AnimationClip clip { get; }
		public string name { get; }
		public float length { get { return clip.length; } }

		public float speed
		{
			get { return m_speed; }
			set
			{
				m_time = time;
				m_stamp = Time.time;
				m_speed = value;
			}
		}

		public float time
		{
			get { return m_playing ? m_time + (Time.time - m_stamp) * m_speed : m_time; }
			set
			{
				m_time = value;
				m_stamp = Time.time;
			}
		}

		internal bool Running { get { return m_playing && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || time < length); } }
	}

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		AnimationState m_current;

		public AnimationCullingType cullingType { get; set; }
		public AnimationState this[string name] { get { m_states.TryGetValue(name, out AnimationState s); return s; } }
		public bool isPlaying { get { return m_current != null && m_current.Running; } }

		public void AddClip(AnimationClip clip, string newName) { m_states[newName] = new AnimationState(clip, newName); }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return false;
			if (m_current != null && m_current != s)
				m_current.m_playing = false;
			m_current = s;
			s.time = 0f;
			s.m_playing = true;
			return true;
		}

		public void Rewind()
		{
			foreach (AnimationState s in m_states.Values)
				s.time = 0f;
		}

		/// <summary>
		/// This does nothing here. Unity's Sample applies the current animation state to the object
		/// at once.
		/// </summary>
		public void Sample() { }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		E = 101, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad6 = 262, Keypad8 = 264,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, PageUp = 280, PageDown = 281,
		F3 = 284, LeftShift = 304, LeftControl = 306
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}

	public static class Profiler
	{
		/// <summary>
		/// This estimates from the stored sizes: a 256 by 256 texture counts 256 * 256 * 4 = 262144
		/// bytes, and any other type counts 0. Unity reports the object's measured native memory.
		/// </summary>
		public static int GetRuntimeMemorySize(Object o)
		{
			if (o is Texture t)
				return t.width * t.height * 4;
			if (o is Mesh m)
				return m.vertices.Length * 20 + m.triangles.Length * 4;
			return 0;
		}
	}

	/// <summary>There is no Android here: calls are logged and return defaults.</summary>
	public class AndroidJavaObject
	{
		protected readonly string m_class;

		public AndroidJavaObject(string className, params object[] args) { m_class = className; }

		protected static void Note(string cls, string method, object[] args)
		{
			Debug.Log("AndroidJava " + cls + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ") - no Android here");
		}

		public void Call(string methodName, params object[] args)
		{
			Note(m_class, methodName, args);
			// The game's activity restarts the app on AppRestart: the player ends and starts again.
			if (methodName == "AppRestart")
			{
				PlayerLoop.restartRequested = true;
				Application.Quit();
			}
		}
		public T Call<T>(string methodName, params object[] args) { Note(m_class, methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Note(m_class, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Note(m_class, methodName, args); return default(T); }
		// An object field (e.g. UnityPlayer.currentActivity) gives a stand-in object whose calls log too.
		public T GetStatic<T>(string fieldName)
		{
			Note(m_class, fieldName, null);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_class + "." + fieldName) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
