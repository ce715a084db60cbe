// Replaces NGUI: UIPanel, a group of widgets with its own alpha, depth and clip rectangle
// (an unclipped panel covers the screen).
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	public Vector4 baseClipRegion;

	private float m_fAlpha = 1f;

	public override float alpha
	{
		get { return m_fAlpha; }
		set { m_fAlpha = Mathf.Clamp01(value); }
	}

	public float width
	{
		get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; }
	}

	public float height
	{
		get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; }
	}
}
