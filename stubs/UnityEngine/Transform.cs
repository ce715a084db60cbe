// Stand-in for the Unity engine (UnityEngine): Transform, the object hierarchy with local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_pos = Vector3.zero;
		Quaternion m_rot = Quaternion.identity;
		Vector3 m_scale = Vector3.one;

		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
			set { m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
			set { m_rot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = m_pos + m_rot * Vector3.Scale(m_scale, p);
			return m_parent == null ? r : m_parent.TransformPoint(r);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent != null)
				p = m_parent.InverseTransformPoint(p);
			Vector3 r = Quaternion.Inverse(m_rot) * (p - m_pos);
			return new Vector3(Div(r.x, m_scale.x), Div(r.y, m_scale.y), Div(r.z, m_scale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent)
				return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasLive = !m_go.m_asset;
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null)
				p.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			PlayerLoop.RefreshTree(m_go);
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		/// <summary>
		/// When the GameObject is a placeholder, a missing name is created as a new child instead
		/// of returning null as Unity does; FindChild behaves the same way.
		/// </summary>
		public Transform Find(string name) { return Lookup(name, m_go.m_placeholder); }
		public Transform FindChild(string name) { return Lookup(name, m_go.m_placeholder); }

		internal Transform Lookup(string path, bool create)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform found = null;
				foreach (Transform c in t.m_children)
					if (c.m_go.m_name == part && !c.m_destroyed)
					{
						found = c;
						break;
					}
				if (found == null)
				{
					if (!create)
						return null;
					GameObject go = new GameObject(part, t.m_go.m_asset, true);
					go.m_transform.m_parent = t;
					t.m_children.Add(go.m_transform);
					go.layer = t.m_go.layer;
					found = go.m_transform;
				}
				t = found;
			}
			return t;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
				rotation = Quaternion.LookRotation(d, worldUp);
		}

		public void Rotate(Vector3 axis, float angle) { m_rot = m_rot * Quaternion.AngleAxis(angle, axis); }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
