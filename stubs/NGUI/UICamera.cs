// Replaces NGUI: UICamera, the event camera. There is no screen to touch: Click() is the entry the
// player uses to press and release an object and click it, as a touch on it would.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	public static bool IsHighlighted(GameObject go)
	{
		return go != null && hoveredObject == go;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// False when the object cannot take a touch: inactive, or its collider is switched off.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		Collider col = NGUITools.Existing<Collider>(go.transform);
		if (col != null && !col.enabled)
			return false;
		if (selectedObject != go)
		{
			Notify(selectedObject, "OnSelect", false);
			selectedObject = go;
			Notify(go, "OnSelect", true);
		}
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return true;
	}
}
