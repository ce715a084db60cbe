// Replaces NGUI: UIScrollView, UIDragScrollView and UIScrollBar. A scroll view holds its drag
// amount (0..1 per axis: 0 = start, 1 = end of the content); there is no drawn content to bound it.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public int numMaintainActivate;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public float scrollWheelFactor = 0.25f;

	private Vector2 m_vDragAmount;
	private UIPanel m_panel;

	public UIPanel panel
	{
		get
		{
			if (m_panel == null)
				m_panel = GetComponent<UIPanel>();
			return m_panel;
		}
	}

	public Vector2 dragAmount
	{
		get { return m_vDragAmount; }
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		m_vDragAmount = new Vector2(x, y);
	}

	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
	}

	public void RestrictWithinBounds(bool instant)
	{
		m_vDragAmount = new Vector2(Mathf.Clamp01(m_vDragAmount.x), Mathf.Clamp01(m_vDragAmount.y));
	}

	public void Scroll(float delta)
	{
		m_vDragAmount.y -= delta * scrollWheelFactor;
		RestrictWithinBounds(true);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	private void Start()
	{
		if (scrollView == null)
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}

public class UIScrollBar : MonoBehaviour
{
	private float m_fValue;

	public float value
	{
		get { return m_fValue; }
		set { m_fValue = Mathf.Clamp01(value); }
	}
}
