/*
 * Shows a max-level reward popup. Each time it is enabled it zeroes the start marker, plays a
 * fade-in sound and restarts the fade tween. The next Update replays the GUI effect and records
 * the real start time. For one second after that, the title shrinks from 1.3x to 1x, its outline
 * distance falls from 8 to 0, and its outline alpha rises and falls along a sine curve.
 * SetTexCubic fills in the description, the face texture and the reward count.
 */
using UnityEngine;

public class PopupMaxLevel : GUIPage
{
	private UILabel uiTitle;
	private UILabel uiRewardCnt;
	private UILabel uiDesc;
	private UITexture uiFace;
	private TweenAlpha taFade;
	private EffectSys.EffGUICreator effect;
	private float timeToStart;
	
	public PopupMaxLevel()
		: base() {}
	
	void Awake()
	{
		uiFace = Any.GetChild<UITexture>(this.transform, "Finish");
		uiTitle = Any.GetChild<UILabel>(uiFace.transform, "Clear");
		taFade = Any.GetChild<TweenAlpha>(this.transform, "FadeIn");
		uiRewardCnt = Any.GetChild<UILabel>(taFade.transform, "Count");
		uiDesc = Any.GetChild<UILabel>(taFade.transform, "Title");
		effect = Any.GetChild<EffectSys.EffGUICreator>(this.transform, "Effect");
	}
	
	void OnEnable()
	{
		timeToStart = 0f;
		ContainerSys.SoundContainer.single.Play("lightfadein", 2f);
		taFade.ResetToBeginning();
		taFade.PlayForward();
	}
	
	public void SetTexCubic(string unit_name, string tex, int cubic)
	{
		uiDesc.text = Strings.GetSTR("UI0421", unit_name);
		uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(tex);
		uiRewardCnt.text = "x " + cubic.ToString();
	}
	
	void Update()
	{
		if (timeToStart == 0f)
		{
			// Disabling and then re-enabling the effect makes its enable callbacks run again on
			// every showing.
			effect.enabled = false;
			effect.enabled = true;
			timeToStart = Time.realtimeSinceStartup;
		}
		
		// Real time ignores Time.timeScale. For example, 0.5 s in gives progress 0.5, remain 0.5,
		// scale 1.15, outline distance 4 and alpha sin(π/2) = 1; from 1 s on, scale is 1, distance
		// is 0 and alpha is sin(π) = 0.
		float elapsed = Time.realtimeSinceStartup - timeToStart;
		float progress = Mathf.Min(1f, elapsed);
		float remain = 1f - progress;
		float scale = 1f + remain * 0.3f;
		
		uiTitle.transform.localScale = new Vector3(scale, scale, 1f);
		uiTitle.effectDistance = new Vector2(8f * remain, 8f * remain);
		uiTitle.effectColor = new Color(1f, 0.77f, 0.25f, Mathf.Sin(progress * Mathf.PI));
	}
}
