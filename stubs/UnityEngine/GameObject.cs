// Stand-in for the Unity engine (UnityEngine): GameObject with its components, messages and activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal bool m_keep;        // DontDestroyOnLoad
		internal bool m_asset;       // prefab template: not in the scene, gets no messages
		internal bool m_placeholder; // made from a placeholder prefab: missing children/components are created
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false, false) { }

		internal GameObject(string name, bool asset, bool placeholder)
		{
			m_name = name ?? "";
			m_asset = asset;
			m_placeholder = placeholder;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			if (!asset)
				PlayerLoop.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy); } }
		/// <summary>
		/// Any int is kept here. Unity accepts only layers 0 to 31 and logs an error for other
		/// values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any tag is accepted here, so FindGameObjectWithTag just gives null for a tag no object
		/// carries. Unity throws when a tag that is not defined in the tag manager is set or
		/// searched.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value)
		{
			if (m_active == value)
				return;
			m_active = value;
			PlayerLoop.RefreshTree(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			SerializedDefaults(c);
			if (m_placeholder)
				Loader.ScriptDefaults(c);
			c.m_go = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb && !m_asset)
			{
				PlayerLoop.s_behaviours.Add(mb);
				PlayerLoop.Refresh(mb);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		static bool Serializable(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}

		/// <summary>As Unity's serializer does: a serialized string, array, list or [Serializable] class field is never null.</summary>
		static void SerializedDefaults(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null)
						continue;
					Type ft = f.FieldType;
					if (ft == typeof(string))
						f.SetValue(c, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType()))
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && Serializable(ft.GetGenericArguments()[0]))
						f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform) && type != typeof(Component);
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// On a placeholder object, a missing component that CanAdd allows is added and
			// returned here. Unity's GetComponent gives null instead.
			if (c == null && m_placeholder && !m_destroyed && CanAdd(type))
				c = AddComponent(type);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed)
					list.Add(t);
			return list.ToArray();
		}

		internal void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed)
					list.Add(t);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_go.Collect(list, includeInactive);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(list, false);
			if (list.Count == 0 && m_placeholder && CanAdd(typeof(T)))
				return (T)(object)AddComponent(typeof(T));
			return list.Count > 0 ? list[0] : default(T);
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + m_name + ")");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in PlayerLoop.s_objects)
					if (go.m_transform.m_parent == null && go.m_name == parts[0] && go.activeInHierarchy)
					{
						Transform t = parts.Length == 1 ? go.m_transform : go.m_transform.Lookup(parts[1], false);
						if (t != null && t.m_go.activeInHierarchy)
							return t.m_go;
					}
				return null;
			}
			foreach (GameObject go in PlayerLoop.s_objects)
				if (go.m_name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in PlayerLoop.s_objects)
				if (go.m_tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
