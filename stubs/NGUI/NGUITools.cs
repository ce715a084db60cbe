// Replaces NGUI: NGUITools, helpers that act on the object hierarchy of the engine stand-in.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = Existing<T>(t);
			if (comp != null)
				return comp;
		}
		return null;
	}

	// The component already on the object, if any (GetComponent would add one to a placeholder).
	internal static T Existing<T>(Component c)
	{
		T[] found = c.GetComponents<T>();
		return found.Length > 0 ? found[0] : default(T);
	}
}
