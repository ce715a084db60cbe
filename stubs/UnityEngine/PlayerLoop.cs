// Stand-in for the Unity engine (UnityEngine): the frame loop that the start program drives, message calls
// by reflection, coroutines, end-of-frame Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The player's handle on the engine: Init, LoadFirstScene, then Frame() once per frame.</summary>
	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<WeakReference<Object>> s_assets = new List<WeakReference<Object>>();
		internal static int s_suspend;
		static readonly List<Coroutine> s_routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
		internal static string s_pendingLevel;

		/// <summary>True once the game called Application.Quit.</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>True once the game asked its Android activity to restart the app (AppRestart): the player starts again.</summary>
		public static bool restartRequested { get; internal set; }

		/// <summary>resourcesDir: the game's Resources folder (null: GAME_RESOURCES or found from the current dir).</summary>
		public static void Init(string resourcesDir)
		{
			if (resourcesDir != null)
				Loader.s_dir = resourcesDir;
		}

		public static void LoadFirstScene(string name) { Loader.LoadScene(name, false); }

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end of frame (scene loads, Destroy).</summary>
		public static void Frame()
		{
			// Unlike Unity's frame, this one runs no FixedUpdate, OnGUI, physics or rendering
			// step. Only Start, Update, LateUpdate and the two coroutine passes are called.
			Time.Advance();
			Input.BeginFrame();
			List<MonoBehaviour> all = new List<MonoBehaviour>(s_behaviours);
			foreach (MonoBehaviour b in all)
				if (!b.m_started && b.isActiveAndEnabled && !b.m_destroyed)
				{
					b.m_started = true;
					if (Messages.Call(b, "Start") is IEnumerator e)
						StartRoutine(b, e);
				}
			Pass(all, "Update");
			RunRoutines(false);
			Pass(all, "LateUpdate");
			RunRoutines(true);
			EndOfFrame();
		}

		/// <summary>Presses a key: GetKeyDown/GetKey in the next frame, GetKeyUp in the one after.</summary>
		public static void PressKey(KeyCode key) { Input.Press((int)key); }

		/// <summary>Clicks a mouse button at a screen position (down in the next frame, up in the one after).</summary>
		public static void Click(int button, Vector3 position)
		{
			Input.s_mouse = position;
			Input.Press(Input.MouseBase + button);
		}

		/// <summary>Every active object of the scene, roots first (for the player's screen dump).</summary>
		public static GameObject[] Roots()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_objects)
				if (go.transform.parent == null && !go.m_destroyed)
					list.Add(go);
			return list.ToArray();
		}

		static void Pass(List<MonoBehaviour> all, string method)
		{
			foreach (MonoBehaviour b in all)
				if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled)
					Messages.Call(b, method);
		}

		static void EndOfFrame()
		{
			foreach (AsyncOperation op in s_loads.ToArray())
				op.Step();
			if (s_pendingLevel != null)
			{
				string lv = s_pendingLevel;
				s_pendingLevel = null;
				Loader.LoadScene(lv, false);
			}
			List<KeyValuePair<Object, float>> due = s_destroy.FindAll(d => d.Value <= Time.time);
			s_destroy.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due)
				DestroyNow(d.Key);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_routines.RemoveAll(c => c.m_done);
		}

		internal static IEnumerable<Object> AllLive(Type type, bool includeInactive)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				else
					foreach (Component c in go.m_components.ToArray())
						if (type.IsInstanceOfType(c) && !c.m_destroyed)
							yield return c;
			}
		}

		// ---- activation and messages

		internal static void Refresh(MonoBehaviour b)
		{
			if (s_suspend > 0 || b.m_destroyed || b.m_go == null || b.m_go.m_asset)
				return;
			bool active = b.m_go.activeInHierarchy;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				Messages.Call(b, "Awake");
				if (b.m_destroyed)
					return;
				active = b.m_go.activeInHierarchy;
			}
			bool want = active && b.m_enabled;
			if (want != b.m_onEnabled)
			{
				b.m_onEnabled = want;
				Messages.Call(b, want ? "OnEnable" : "OnDisable");
			}
			if (!b.m_go.activeInHierarchy)
				b.StopAllCoroutines();
		}

		internal static void RefreshEnable(Behaviour b)
		{
			if (b is MonoBehaviour mb)
				Refresh(mb);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (s_suspend > 0 || go.m_asset)
				return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb)
					Refresh(mb);
			foreach (Transform t in go.transform.m_children.ToArray())
				RefreshTree(t.m_go);
		}

		// ---- destroy

		internal static void QueueDestroy(Object obj, float t)
		{
			if (Object.Alive(obj))
				s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj))
				return;
			if (obj is GameObject go)
			{
				Transform p = go.transform.m_parent;
				if (p != null)
					p.m_children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.m_go.m_components.RemoveAll(o => ReferenceEquals(o, c));
			}
			else
				obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				DestroyComponent(c);
			foreach (Transform t in go.transform.m_children.ToArray())
				DestroyTree(t.m_go);
			go.m_destroyed = true;
			s_objects.RemoveAll(o => ReferenceEquals(o, go));
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed)
				return;
			if (c is MonoBehaviour b)
			{
				if (b.m_onEnabled)
				{
					b.m_onEnabled = false;
					Messages.Call(b, "OnDisable");
				}
				if (b.m_awoken)
					Messages.Call(b, "OnDestroy");
				b.StopAllCoroutines();
			}
			c.m_destroyed = true;
		}

		// ---- coroutines

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			owner.m_routines.Add(c);
			s_routines.Add(c);
			Step(c);
			return c;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_routines.ToArray())
			{
				if (c.m_done)
					continue;
				if (c.m_stopped || !Object.Alive(c.m_owner))
				{
					Finish(c);
					continue;
				}
				object w = c.m_wait;
				bool ready;
				if (w is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (endOfFrame)
					ready = false;
				else if (w is WaitForSeconds ws)
					ready = Time.time >= c.m_until - 1e-4f;
				else if (w is WWW www)
					ready = www.isDone;
				else if (w is AsyncOperation op)
					ready = op.isDone;
				else if (w is Coroutine co)
					ready = co.m_done;
				else
					ready = c.m_frame < Time.frameCount;
				if (ready)
					Step(c);
			}
		}

		static void Step(Coroutine c)
		{
			while (true)
			{
				if (c.m_stopped || !Object.Alive(c.m_owner))
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested)
				{
					c.m_stack.Push(nested);
					continue;
				}
				c.m_wait = cur;
				c.m_frame = Time.frameCount;
				if (cur is WaitForSeconds ws)
					c.m_until = Time.time + ws.m_seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			c.m_owner?.m_routines.Remove(c);
		}
	}

	/// <summary>Calls script methods by name, as Unity's messages do.</summary>
	internal static class Messages
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			if (s_cache.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length < found.GetParameters().Length))
						found = m;
			s_cache[key] = found;
			return found;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

		internal static object Call(Component c, string name) { return Invoke(c, name, null, false); }

		internal static object Invoke(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasArg && arg != null ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (ArgumentException ex)
			{
				Debug.LogError(c.GetType().Name + "." + name + ": " + ex.Message);
			}
			return null;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool got = false;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed && Has(c, name))
				{
					got = true;
					Invoke(c, name, value, true);
				}
			return got;
		}
	}

	/// <summary>Instantiate: a copy of an object tree with new component instances.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent)
		{
			if (!Object.Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// An asset that is not a scene object is copied with MemberwiseClone, so its
				// reference fields still point at the same objects as the original's. Unity copies
				// an asset's serialized fields in depth.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_id = Object.NextId();
				copy.name = original.name + "(Clone)";
				PlayerLoop.s_assets.Add(new WeakReference<Object>(copy));
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			PlayerLoop.s_suspend++;
			GameObject root;
			try
			{
				root = Copy(srcGo, parent, map, sources);
				root.name = srcGo.name + "(Clone)";
				foreach (Component src in sources)
					CopyFields(src, (Component)map[src], map);
			}
			finally
			{
				PlayerLoop.s_suspend--;
			}
			PlayerLoop.RefreshTree(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name, false, src.m_placeholder);
			go.m_active = src.m_active;
			go.layer = src.layer;
			go.tag = src.tag;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_go = go;
				go.m_components.Add(n);
				if (c is Behaviour b)
					((Behaviour)n).m_enabled = b.m_enabled;
				if (n is MonoBehaviour mb)
					PlayerLoop.s_behaviours.Add(mb);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in st.m_children)
				Copy(child.m_go, t, map, sources);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || t.Assembly == typeof(Object).Assembly) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						f.SetValue(dst, Map(f.GetValue(src), map));
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
				return map.TryGetValue(o, out Object r) ? r : o;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++)
					n.SetValue(Map(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					n.Add(Map(e, map));
				return n;
			}
			// A [Serializable] class of the game or its libraries is copied too, its references mapped (e.g. an EventDelegate's target).
			if (v != null && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v.GetType().Namespace ?? "").StartsWith("System"))
			{
				// Only the copy's public fields are mapped. Its private fields, even those marked
				// SerializeField, keep the source's references, whereas Unity copies the
				// serialized private fields of such a class too.
				object n = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
						f.SetValue(n, Map(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
