/*
 * Plays a chain of scale tweens on this object, one per vecSetting entry, each starting when the
 * previous one finishes.
 */
using UnityEngine;

public class AnimScale : MonoBehaviour
{
	#region 에디터에서 조절하는 항목
	public Vector3[] vecSetting;						// scale[X] - L1, L2, L3
	public UITweener.Method[] vecStyle;					// Tween Style
	public float twCreateDuration1 = 0.6f;
	public float twCreateDuration2 = 0.2f;
	public float twCreateDuration3 = 0.1f;
	#endregion

	private TweenScale twCreate1;
	private TweenScale twCreate2;
	private TweenScale twCreate3;

	public int nIdx;

	/// <summary>
	/// Each entry's x is the duration, and y and z multiply the starting localScale to give from
	/// and to, with z forced to 1. For example, scale 2 with (0.6, 0, 1.2) tweens from 0 to 2.4
	/// over 0.6 s. vecStyle needs at least as many entries as vecSetting.
	/// </summary>
	private void Awake()
	{
		int nCount = 0;
		foreach(Vector3 vecScale in vecSetting)
		{
			TweenScale twTemp = gameObject.AddComponent<TweenScale>();
			twTemp.method = vecStyle[nCount];
			twTemp.style = UITweener.Style.Once;
			twTemp.duration = vecScale.x;		// r_time
			twTemp.steeperCurves = true;
			twTemp.tweenGroup = nCount + 1;
			twTemp.eventReceiver = gameObject;
			twTemp.callWhenFinished = "NextTween";
			twTemp.from = transform.localScale * vecScale.y;
			twTemp.from.z = 1f;
			twTemp.to = transform.localScale * vecScale.z;
			twTemp.to.z = 1f;
			twTemp.enabled = false;

			nCount++;
		}
	}

	private void Start()
	{
		NextTween();
	}

	/// <summary>
	/// Runs first from Start and then from each finished tween. Group numbers start at 1, so each
	/// call plays group nIdx and rewinds and disables the group before it.
	/// </summary>
	private void NextTween()
	{
		nIdx++;

		TweenScale[] twTemp = gameObject.GetComponents<TweenScale>();
		foreach( TweenScale tw in twTemp )
		{
			if( tw.tweenGroup == nIdx )
			{
				tw.enabled = true;
				tw.Play( true );
			}

			if( tw.tweenGroup == nIdx - 1 )
			{
				tw.Play( false );
				tw.enabled = false;
			}
		}
	}
}
