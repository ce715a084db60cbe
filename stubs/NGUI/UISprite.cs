// Replaces NGUI: UISprite, a widget showing a named sprite of an atlas (name and fill held).
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;

	private float m_fFillAmount = 1f;

	public float fillAmount
	{
		get { return m_fFillAmount; }
		set { m_fFillAmount = Mathf.Clamp01(value); }
	}
}
