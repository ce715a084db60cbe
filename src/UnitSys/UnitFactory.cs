using UnityEngine;
using ContainerSys;

namespace UnitSys
{
	/// <summary>
	/// Makes the body of a unit from its resource in UnitContainer. A resource that is not there
	/// gets a blank body with the nodes UnitBuilder looks for ("core", "mesh").
	/// </summary>
	public static class UnitFactory
	{
		public static GameObject CreateBody(string res, Transform parent)
		{
			GameObject prefab = UnitContainer.single != null ? UnitContainer.single.GetUnitRes(res) : null;
			GameObject go;
			if (prefab != null)
			{
				go = (GameObject)Object.Instantiate(prefab);
			}
			else
			{
				Debug.LogWarning("Unit resource '" + res + "' not found; using a blank body");
				go = new GameObject(res);
				new GameObject("core").transform.parent = go.transform;
				new GameObject("mesh").transform.parent = go.transform;
			}
			go.name = res;
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			if (go.GetComponent<Animation>() == null)
				go.AddComponent<Animation>();
			return go;
		}
	}
}
