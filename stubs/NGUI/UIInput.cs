// Replaces NGUI: UIInput, a text field; it holds its value, shows it on its label, runs onChange
// when the value changes and onSubmit on Submit().
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public bool isSelected;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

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
			Run(onChange);
		}
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	private void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}

	private void OnSelect(bool selected)
	{
		isSelected = selected;
	}
}
