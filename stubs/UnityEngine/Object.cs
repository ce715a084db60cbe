// Stand-in for the Unity engine (UnityEngine): Object, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId = 1;
		internal int m_id = s_nextId++;
		internal bool m_destroyed;
		internal string m_name = "";

		public Object()
		{
			if (!(this is GameObject) && !(this is Component))
				PlayerLoop.s_assets.Add(new WeakReference<Object>(this));
		}

		internal static int NextId() { return s_nextId++; }

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value ?? ""; }
		}

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a), bNull = !Alive(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !Alive(this)); }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { PlayerLoop.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { PlayerLoop.QueueDestroy(obj, t); }
		public static void DestroyObject(Object obj) { PlayerLoop.QueueDestroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_keep = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in PlayerLoop.AllLive(type, false))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go?.transform; } }
		public override string name { get { return m_go?.name; } set { if (m_go != null) m_go.name = value; } }

		public Animation animation { get { return m_go.GetComponent<Animation>(); } }
		public Camera camera { get { return m_go.GetComponent<Camera>(); } }
		public Collider collider { get { return m_go.GetComponent<Collider>(); } }
		public Renderer renderer { get { return m_go.GetComponent<Renderer>(); } }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken, m_started, m_onEnabled;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				PlayerLoop.RefreshEnable(this);
			}
		}

		/// <summary>
		/// This is internal here, so game code cannot read it, unlike Unity, where
		/// isActiveAndEnabled is a public property.
		/// </summary>
		internal bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartRoutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			object r = Messages.Call(this, methodName);
			return r is IEnumerator e ? PlayerLoop.StartRoutine(this, e) : null;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_routines)
				c.m_stopped = true;
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
