using System.Collections;
using UnityEngine;

/// <summary>
/// A flat gauge plane: fill_amount is the filled share (0..1); colour events fade its colour over time.
/// Once do_not_create_event is set, no further colour event starts.
/// </summary>
public class UIPlane : MonoBehaviour
{
	public enum FadeAlg
	{
		Lin,
		Inc,
	}

	public float fill_amount = 1f;
	public bool do_not_create_event = false;
	public Color color = Color.white;

	public void SetFillAmount(float fAmount)
	{
		fill_amount = Mathf.Clamp01(fAmount);
	}

	public IEnumerator StartColorEvent(Color colFrom, Color colTo, float fDuration, FadeAlg eAlg)
	{
		if (do_not_create_event)
			yield break;

		float fElapsed = 0f;
		while (fElapsed < fDuration)
		{
			float t = fElapsed / fDuration;
			if (eAlg == FadeAlg.Inc)
				t *= t;
			color = Color.Lerp(colFrom, colTo, t);
			yield return null;
			fElapsed += Time.deltaTime;
		}
		color = colTo;
	}
}
