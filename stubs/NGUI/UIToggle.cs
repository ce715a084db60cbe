// Replaces NGUI: UIToggle, an on/off switch; a click flips it, a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool m_bValue;

	public bool value
	{
		get { return m_bValue; }
		set
		{
			if (m_bValue == value)
				return;
			m_bValue = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	private void OnClick()
	{
		if (enabled)
			value = !value;
	}
}
