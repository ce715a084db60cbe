// Replaces NGUI: UIRoot, the top of the UI tree holding the virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
