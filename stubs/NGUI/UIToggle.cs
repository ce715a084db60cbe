// Replaces NGUI: UIToggle, an on/off switch; a click flips it.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	private bool m_bValue;

	public bool value
	{
		get { return m_bValue; }
		set { m_bValue = value; }
	}

	private void OnClick()
	{
		if (enabled)
			value = !value;
	}
}
