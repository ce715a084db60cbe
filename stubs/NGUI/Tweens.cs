// Replaces NGUI: TweenAlpha, TweenColor, TweenPosition, TweenRotation and TweenScale, tweens of a
// widget's (or panel's) alpha and colour and of the transform's local position, rotation and scale.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private float m_fAlpha = 1f;

	public float value
	{
		get
		{
			UIRect rect = NGUITools.Existing<UIRect>(this);
			return rect != null ? rect.alpha : m_fAlpha;
		}
		set
		{
			m_fAlpha = value;
			UIRect rect = NGUITools.Existing<UIRect>(this);
			if (rect != null)
				rect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private Color m_color = Color.white;

	public Color value
	{
		get
		{
			UIWidget w = NGUITools.Existing<UIWidget>(this);
			return w != null ? w.color : m_color;
		}
		set
		{
			m_color = value;
			UIWidget w = NGUITools.Existing<UIWidget>(this);
			if (w != null)
				w.color = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		value = Color.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = Quaternion.Euler(from + (to - from) * factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}
}
