// Replaces NGUI: UIInput, a text field; it holds its value and shows it on its label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public bool isSelected;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	private string m_strValue = string.Empty;

	public string value
	{
		get { return m_strValue; }
		set
		{
			value = value ?? string.Empty;
			if (m_strValue == value)
				return;
			m_strValue = value;
			if (label == null)
				label = GetComponentInChildren<UILabel>();
			if (label != null)
				label.text = value;
		}
	}

	private void OnSelect(bool selected)
	{
		isSelected = selected;
	}
}
