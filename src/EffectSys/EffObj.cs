using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// Template of one child of an effect, read from an element of the effect XML whose attributes
	/// carry the field names below ("x,y,z" for vectors, "r,g,b,a" for colors). The element name
	/// picks the kind: mesh (EffObj), plane (EffPlane), bill (EffBill), slash (EffSlash).
	/// </summary>
	public class EffObj
	{
		public string name = string.Empty;
		public string parent = string.Empty;		// unit bone the child hangs on; "Target_N": at target N
		public string render = string.Empty;		// material name (EffManager.GetMaterial)
		public string tex_name = string.Empty;
		public int tex_random = 0;					// > 0: tex_name + a random index below it
		public string y_name = string.Empty;		// unit bone whose height is the start y
		public bool y_use_unit_top = false;
		public bool active = true;
		public bool ref_unit = false;
		public bool trace = false;
		public bool set_pos_on_active = false;
		public bool inverse_z_by_dir = false;
		public Vector3 pos = Vector3.zero;
		public Vector3 size = Vector3.one;
		public Vector3 axisRot = Vector3.forward;
		public float angle = 0f;
		public int queue = 0;
		public Color color = Color.white;

		public virtual Type childType
		{
			get { return typeof(ChildMesh); }
		}

		public Color GetColor(Effect owner)
		{
			return color;
		}

		// Height of the named bone above the unit; 0 when the unit has no such bone.
		public float GetFloat(string strName, Transform transUnit)
		{
			Transform trBone = _find(transUnit, strName);
			if (trBone == null)
				return 0f;

			return trBone.position.y - transUnit.position.y;
		}

		static Transform _find(Transform trans, string strName)
		{
			if (trans == null)
				return null;

			for (int i = 0; i < trans.childCount; ++i)
			{
				Transform child = trans.GetChild(i);
				Transform found = (child.name == strName) ? child : _find(child, strName);
				if (found != null)
					return found;
			}
			return null;
		}

		public static EffObj Read(XmlElement elt)
		{
			EffObj obj;
			switch (elt.Name)
			{
			case "plane":	obj = new EffPlane(); break;
			case "bill":	obj = new EffBill(); break;
			case "slash":	obj = new EffSlash(); break;
			case "mesh":	obj = new EffObj(); break;
			default:		return null;
			}

			foreach (XmlAttribute attr in elt.Attributes)
			{
				FieldInfo field = obj.GetType().GetField(attr.Name);
				if (field == null)
				{
					Debug.LogError("unknown effect attribute '" + attr.Name + "'");
					continue;
				}
				field.SetValue(obj, _parse(field.FieldType, attr.Value));
			}
			return obj;
		}

		static object _parse(Type type, string value)
		{
			if (type == typeof(string))
				return value;
			if (type == typeof(bool))
				return value == "1" || value.ToLower() == "true";
			if (type == typeof(int))
				return int.Parse(value, CultureInfo.InvariantCulture);
			if (type == typeof(float))
				return float.Parse(value, CultureInfo.InvariantCulture);

			string[] parts = value.Split(',');
			float[] f = new float[4] { 0f, 0f, 0f, 1f };
			for (int i = 0; i < parts.Length && i < 4; ++i)
				f[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);

			if (type == typeof(Vector2))
				return new Vector2(f[0], f[1]);
			if (type == typeof(Vector3))
				return new Vector3(f[0], f[1], f[2]);
			return new Color(f[0], f[1], f[2], f[3]);
		}
	}

	public class EffPlane : EffObj
	{
		public Vector2 align = Vector2.zero;

		public override Type childType
		{
			get { return typeof(ChildPlane); }
		}
	}

	// Plane facing the camera; trace_dir keeps its texture unmirrored along the trace.
	public class EffBill : EffPlane
	{
		public bool trace_dir = false;
	}

	// Arc between two angles (radians), from the inner radius to 1.
	public class EffSlash : EffObj
	{
		public float angleStart = 0f;
		public float angleEnd = 0f;
		public float inner = 0f;

		public override Type childType
		{
			get { return typeof(ChildSlash); }
		}
	}

	// Child that shows a mesh of its own; it keeps the mesh when destroyed.
	public class ChildMesh : EffChild
	{
	}
}
