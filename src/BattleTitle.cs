/*
 * Shows a battle title and an optional description through a single scene instance that ShowTitle
 * reaches via the static obj set in Awake. Each show fades the panel in with its TweenAlpha. Over
 * roughly half a second of unscaled time, it then blends the text from solid yellow to its final
 * gradient while the outline distance shrinks from about 8 to 1.
 */
using UnityEngine;

public class BattleTitle : MonoBehaviour
{
	public static BattleTitle	obj;
	bool		init;

	UILabel		uiTitle;
	UILabel		uiDesc;
	UIWidget	uiShadow;

	TweenAlpha	taTotal;

	EffectSys.EffGUICreator	effect;
	float				timeToStart;

	/// <summary>
	/// Registers the instance and hides it at once, so nothing is visible until a title is shown.
	/// </summary>
	void Awake()
	{
		obj = this;
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Widgets are cached on the first show only, because the object starts inactive.
	/// </summary>
	void Init()
	{
		if(init)
			return;
		init = true;

		taTotal = GetComponent<TweenAlpha>();

		uiTitle = Any.GetChild<UILabel>(transform, "Title");
		uiDesc = Any.GetChild<UILabel>(transform, "Desc");
		uiShadow = Any.GetChild<UISprite>(transform, "Shadow");

		effect = uiShadow.GetComponent<EffectSys.EffGUICreator>();
	}
	public static void ShowTitle(string title, string desc)
	{
		if (obj == null)
		{
			// 상위 스킬 발동으로 인해 보류.
			return;
		}

		obj._ShowTitle(title, desc);
	}
	public void _ShowTitle(string title, string desc)
	{
		// An empty title shows nothing; an empty description switches to the smaller shadow and
		// the mini effect.
		if(title.Length == 0)
			return;

		Init();

		uiTitle.text = title;
		uiDesc.text = desc;
		if(desc.Length == 0)
		{
			uiShadow.transform.localPosition = Vector3.zero;
			uiShadow.height = 75;
			effect.eff_name = "titleskill_mini";
		}
		else
		{
			uiShadow.transform.localPosition = new Vector3(0.0f, -15.0f, 0.0f);
			uiShadow.height = 100;
			effect.eff_name = "titleskill";
		}

		uiTitle.gradientTop = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		uiTitle.gradientBottom = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		uiTitle.effectColor = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		uiDesc.gradientTop = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		uiDesc.gradientBottom = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		uiDesc.effectColor = new Color(1.0f, 1.0f, 0.0f, 1.0f);

		effect.enabled = false;
		gameObject.SetActive(true);
		taTotal.ResetToBeginning();
		taTotal.PlayForward();
		enabled = true;
		effect.enabled = true;

		timeToStart = Time.unscaledTime;
	}
	void Update()
	{
		// Zero means idle: _ShowTitle sets it, and the blend clears it when done.
		if(timeToStart == 0.0f)
			return;

		float timeDiff = Time.unscaledTime - timeToStart;
		if(timeDiff > 0.15f)
		{
			// steep runs from 0 at 0.2 s to 1 at 0.7 s and is slightly negative between 0.15 s and
			// 0.2 s. At 0.45 s it is 0.5, giving an outline distance of 4.5. Past 1 it clamps, and
			// the component disables itself.
			float steep = (timeDiff - 0.2f) / 0.5f;
			if(steep > 1.0f)
			{
				steep = 1.0f;
				timeToStart = 0.0f;
				this.enabled = false;
			}
			float steep2 = 1.0f - steep;

			Vector2 distanceResult = Vector2.one + Vector2.one * 7 * steep2;

			uiTitle.gradientTop = new Color(1.0f, 1.0f, 0.0f, 1.0f) * steep2 + new Color(1.0f, 1.0f, 0.5f, 1.0f) * steep;
			uiTitle.gradientBottom = new Color(1.0f, 1.0f, 0.0f, 1.0f) * steep2 + new Color(1.0f, 0.5f, 0.2f, 1.0f) * steep;
			uiTitle.effectColor = new Color(1.0f, 1.0f, 0.0f, 1.0f) * steep2 + new Color(1.0f, 1.0f, 0.0f, 0.0f) * steep;
			uiTitle.effectDistance = distanceResult;
			uiDesc.gradientTop = new Color(1.0f, 1.0f, 0.0f, 1.0f) * steep2 + new Color(1.0f, 0.75f, 0.25f, 1.0f) * steep;
			uiDesc.gradientBottom = new Color(1.0f, 1.0f, 0.0f, 1.0f) * steep2 + new Color(1.0f, 0.34f, 0.2f, 1.0f) * steep;
			uiDesc.effectColor = new Color(1.0f, 1.0f, 0.0f, 1.0f) * steep2 + new Color(1.0f, 1.0f, 0.0f, 0.0f) * steep;
			uiDesc.effectDistance = distanceResult;
		}
	}
	public void Finish()
	{
		gameObject.SetActive(false);
	}
}
