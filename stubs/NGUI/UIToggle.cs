// Replaces NGUI: UIToggle, an on/off switch; a click flips it. Toggles of one group (not 0) are tabs:
// one is on at a time. Each change, and the start state at Start, is sent to the receiver.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public int group;
	public bool startsActive;
	public GameObject eventReceiver;
	public string functionName;

	private bool m_bValue;
	private bool m_bStarted;

	public bool value
	{
		get { return m_bValue; }
		set { Set(value); }
	}

	private void Start()
	{
		m_bValue = !startsActive;
		m_bStarted = true;
		Set(startsActive);
	}

	private void Set(bool state)
	{
		if (!m_bStarted)
		{
			m_bValue = startsActive = state;
			return;
		}
		if (m_bValue == state)
			return;
		if (state && group != 0)
			foreach (UIToggle other in transform.parent.GetComponentsInChildren<UIToggle>())
				if (other != this && other.group == group)
					other.Set(false);
		m_bValue = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}

	private void OnClick()
	{
		if (enabled && !(m_bValue && group != 0))
			value = !value;
	}
}
