// Replaces NGUI: UIButtonColor, UIButtonScale and UIPlaySound, button reactions to press.
// Colour and scale change at once (duration and hover are held; there is no drawing to animate).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color pressed = new Color(0.7f, 0.7f, 0.7f);
	public float duration = 0.2f;

	private bool m_bInit;
	private Color m_colDefault;
	private UIWidget m_widget;

	public Color defaultColor
	{
		get
		{
			Init();
			return m_colDefault;
		}
		set
		{
			Init();
			m_colDefault = value;
		}
	}

	private void Init()
	{
		if (m_bInit)
			return;
		m_bInit = true;
		m_widget = NGUITools.Existing<UIWidget>(this);
		m_colDefault = m_widget != null ? m_widget.color : Color.white;
	}

	private void OnPress(bool isPressed)
	{
		if (!enabled)
			return;
		Init();
		if (m_widget != null)
			m_widget.color = isPressed ? pressed : m_colDefault;
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	private bool m_bInit;
	private Vector3 m_vScale;

	private void Init()
	{
		if (m_bInit)
			return;
		m_bInit = true;
		m_vScale = transform.localScale;
	}

	private void OnPress(bool isPressed)
	{
		if (!enabled)
			return;
		Init();
		transform.localScale = isPressed ? Vector3.Scale(m_vScale, pressed) : m_vScale;
	}
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
}
