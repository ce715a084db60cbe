// Replaces NGUI: UITweener, the base of the Tween* components. While enabled it moves its factor
// from 0 to 1 (or back) over `duration` seconds of game time after `delay`, and applies the eased
// factor to its value. At the end it disables itself and calls the receiver's callWhenFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool steeperCurves;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float m_fFactor;
	private float m_fSign = 1f;
	private bool m_bStarted;
	private float m_fStartTime;

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		m_fSign = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		m_bStarted = false;
		m_fFactor = m_fSign < 0f ? 1f : 0f;
		Sample(m_fFactor);
	}

	protected void Update()
	{
		if (!m_bStarted)
		{
			m_bStarted = true;
			m_fStartTime = Time.time + delay;
			if (duration > 0f)
			{
				Sample(m_fFactor);
				return;
			}
		}
		if (Time.time < m_fStartTime)
			return;

		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		m_fFactor += m_fSign * step;

		if (m_fFactor >= 0f && m_fFactor <= 1f && duration > 0f)
		{
			Sample(m_fFactor);
			return;
		}
		m_fFactor = Mathf.Clamp01(m_fFactor);
		if (duration <= 0f)
			m_fFactor = m_fSign < 0f ? 0f : 1f;
		Sample(m_fFactor);
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	private void Sample(float factor)
	{
		OnUpdate(Ease(factor));
	}

	private float Ease(float t)
	{
		int power = steeperCurves ? 3 : 2;
		switch (method)
		{
		case Method.EaseIn:
			return Mathf.Pow(t, power);
		case Method.EaseOut:
			return 1f - Mathf.Pow(1f - t, power);
		case Method.EaseInOut:
			return t < 0.5f ? Mathf.Pow(2f * t, power) * 0.5f : 1f - Mathf.Pow(2f - 2f * t, power) * 0.5f;
		default:
			return t;
		}
	}

	protected abstract void OnUpdate(float factor);
}
