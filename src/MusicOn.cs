/*
 * Replays two staggered intro animations each time the object is enabled. About 0.1 s after
 * enabling, it restarts the position, rotation, alpha and scale tweens on child "Music0". About
 * 0.5 s after that, it does the same for "Music1", then goes idle until the next enable. It uses
 * unscaled time, so the timing ignores Time.timeScale.
 */
using UnityEngine;

public class MusicOn : MonoBehaviour {

	int idxToPlay;
	float timeToPlay;

	// Use this for initialization
	void OnEnable () {
		idxToPlay = 0;
		timeToPlay = Time.unscaledTime;
	}
	
	// Update is called once per frame
	void Update () {
		// A timeToPlay of 0 marks the sequence as finished, so every later frame returns here
		// until OnEnable resets it.
		if(timeToPlay==0)
			return;
		int toIdx = 0;
		if(idxToPlay==0){
			if(Time.unscaledTime < timeToPlay+0.1f)
				return;
			// The clock restarts here, so Music1 starts 0.5 s after Music0 rather than 0.5 s after
			// enabling.
			timeToPlay = Time.unscaledTime;
			idxToPlay=1;
		}
		else if(idxToPlay==1){
			if(Time.unscaledTime < timeToPlay+0.5f)
				return;
			toIdx = 1;
			idxToPlay=2;
		}else{
			timeToPlay=0;
			return;
		}
		Transform tr = transform.FindChild("Music" + toIdx.ToString());
		TweenPosition tp = tr.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.delay = 0;
		tp.PlayForward();
		TweenRotation tro = tr.GetComponent<TweenRotation>();
		tro.ResetToBeginning();
		tro.delay = 0;
		tro.PlayForward();
		TweenAlpha ta = tr.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.delay = 0;
		ta.PlayForward();
		TweenScale ts = tr.GetComponent<TweenScale>();
		ts.delay = 0;
		ts.ResetToBeginning();
		ts.PlayForward();
	}
}
