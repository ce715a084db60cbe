/*
 * Plays the timed evolution animation and then reveals the resulting unit. OnOpen resets every
 * tween, clip region and magic circle to its start, fills the two material frames and the result
 * frame through SetUnit, and disables confirm. After StartMix stamps the start time, Update grows
 * the front panel's clip, shrinks the back panel's clip and moves the stacked circles linearly
 * over limitTime seconds of real time. At the end, or on a direct Skip call, the material view
 * gives way to the result view and confirm is enabled. Closing re-enables the evolve button of
 * Info.puUnitEvol.
 */
using UnityEngine;

public class PopupUnitEvolutionResult : GUIPageTiny
{
	private Transform m_trMaterial = null;
	private Transform m_trResult = null;
	private Transform m_trMagicCircle = null;
	private Transform m_trMagicCircle2 = null;
	private Transform m_trMagicCircle3 = null;
	private Transform m_trMagicCircleBg = null;
	private Transform m_trMagicCircleBg2 = null;
	private Transform m_trMagicCircleBg3 = null;

	private UIPanel m_pnForward = null;
	private UIPanel m_pnBack = null;
	private UIPanel m_pnWhite = null;

	private UIButtonMessage m_btnConfirm = null;

	private bool bStart = false;
	private float fStartMix = 0;
	public float limitTime = 3.0f;

	/// <summary>
	/// Clip heights: the front grows from 180 to 680 and the back shrinks from 250 to 1 over
	/// limitTime.
	/// </summary>
	private float vecForwardClipY = 180;
	private float vecForwardClipYTo = 680;
	private float vecBackClipY = 250;
	private float vecBackClipYTo = 1f;

	/// <summary>
	/// Both circle rows travel 255 units, so with limitTime 3 each moves 85 units per second.
	/// </summary>
	private float F_CircleY = 85;
	private float F_CircleY_To = 340;
	private float B_CircleY = -130;
	private float B_CircleY_To = 125;

	public float fTime1 = 0.5f;
	public float fTime2 = 1f;
	/// <summary>
	/// Gaps of the second and third circle behind the first; Update replaces them when each circle
	/// is switched on.
	/// </summary>
	private float fDiff1 = 20;
	private float fDiff2 = 50;

	private void Awake()
	{
		m_trMaterial = transform.FindChild("materialunitInfo");
		m_trResult = transform.FindChild("resultunitInfo");

		m_pnForward = Any.GetChild<UIPanel>(m_trMaterial, "forwardpanel");
		m_pnBack = Any.GetChild<UIPanel>(m_trMaterial, "backpanel");
		m_pnWhite = Any.GetChild<UIPanel>(m_trMaterial, "white");

		m_trMagicCircle = m_pnForward.transform.FindChild("magicCircle1");
		m_trMagicCircle2 = m_pnForward.transform.FindChild("magicCircle2");
		m_trMagicCircle3 = m_pnForward.transform.FindChild("magicCircle3");
		m_trMagicCircleBg = m_pnBack.transform.FindChild("magicCircleBg1");
		m_trMagicCircleBg2 = m_pnBack.transform.FindChild("magicCircleBg2");
		m_trMagicCircleBg3 = m_pnBack.transform.FindChild("magicCircleBg3");

		m_btnConfirm = Any.GetChild<UIButtonMessage>(transform, "btnConfirm");
	}

	public override void OnOpen()
	{
		base.OnOpen();

		m_trMaterial.gameObject.SetActive(true);
		m_trResult.gameObject.SetActive(false);

		TweenPosition[] arTween = m_trMaterial.GetComponentsInChildren<TweenPosition>();
		foreach (TweenPosition tp in arTween)
	{
			tp.ResetToBeginning();
		}

		TweenRotation[] arTweenr = m_trMaterial.GetComponentsInChildren<TweenRotation>();
		foreach (TweenRotation tr in arTweenr)
	{
			tr.ResetToBeginning();
		}

		TweenAlpha[] arTweena = m_trMaterial.GetComponentsInChildren<TweenAlpha>();
		foreach (TweenAlpha ta in arTweena)
	{
			ta.ResetToBeginning();
		}

		// These match the starting values Update animates from, so each opening replays from the
		// same layout.
		m_pnBack.transform.localPosition = new Vector3(0f, 45f, 0f);
		m_pnBack.baseClipRegion = new Vector4(0, 0, 630, 250);

		m_pnForward.transform.localPosition = new Vector3(0, -170, 0);
		m_pnForward.baseClipRegion = new Vector4(0, 0, 630, 180);

		// white
		Transform white = m_trMaterial.FindChild("white");
		UISprite uiSprite = Any.GetChild<UISprite>(white, "whitebg");
		uiSprite.alpha = 0f;

		// circles
		m_trMagicCircle.transform.localPosition = new Vector3(0, 85, 0);
		m_trMagicCircle2.transform.localPosition = new Vector3(0, 85, 0);
		m_trMagicCircle3.transform.localPosition = new Vector3(0, 85, 0);
		m_trMagicCircleBg.transform.localPosition = new Vector3(0, -130, 0);
		m_trMagicCircleBg2.transform.localPosition = new Vector3(0, -130, 0);
		m_trMagicCircleBg3.transform.localPosition = new Vector3(0, -130, 0);

		SetUnit(Info.UnitEvolMat1_showID, Info.UnitEvolMat2_showID, Info.UnitEvolResult_showID);

		TweenPosition tweemposition = Any.GetChild<TweenPosition>(m_pnBack.transform, "material1");
		tweemposition.PlayForward();
		TweenPosition tweemposition2 = Any.GetChild<TweenPosition>(m_pnBack.transform, "material2");
		tweemposition2.PlayForward();

		// Confirm stays off until Skip runs.
		m_btnConfirm.ButtonEnable(false);
	}

	public override void OnClose()
	{
		base.OnClose();

		if (Info.puUnitEvol)
		{
			Info.puUnitEvol.btnEvol.ButtonEnable(true);
		}
	}

	public void Skip()
	{
		bStart = false;

		m_trResult.gameObject.SetActive(true);
		m_trMaterial.gameObject.SetActive(false);

		EffectSys.EffGUICreator eff = m_trResult.GetComponent<EffectSys.EffGUICreator>();
		// Turning it off and on restarts the light fade-in effect.
		if (eff)
		{
			eff.eff_name = "lightfadein";
			eff.enabled = false;
			eff.enabled = true;
		}

		m_btnConfirm.ButtonEnable(true);
	}

	public void SetUnit(short sMatUnit1, short sMatUnit2, short sResultUnit)
	{
		UIPanel myPanel = this.GetComponent<UIPanel>();
		// The front panel sits above this popup, and the white flash above the front panel.
		m_pnForward.depth = myPanel.depth + 1;
		m_pnWhite.depth = m_pnForward.depth + 1;

		SetUnitUI(sMatUnit1, m_pnBack.transform, "material1");
		SetUnitUI(sMatUnit2, m_pnBack.transform, "material2");
		SetUnitUI(sResultUnit, m_trResult, "frame");
	}

	private void SetUnitUI(short sUnitID, Transform trParent, string strObjectName)
	{
		Transform trMaterial1 = trParent.FindChild(strObjectName);
		UITexture uiFace = Any.GetChild<UITexture>(trMaterial1, "face");
		UISprite uiBackground = Any.GetChild<UISprite>(trMaterial1, "background");

		JDict.JDictUnitInfo dictUnitInfo = JData.GetUnitInfo(sUnitID);
		// An unknown unit id leaves face and background unchanged.
		if (dictUnitInfo == null)
		{
			return;
		}
		int colIdx = (int)dictUnitInfo.m_eAttribute;
		// Each call creates a new material and puts the icon on both the widget and the material.
		uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(dictUnitInfo.m_strIcon);
		uiFace.material.mainTexture = uiFace.mainTexture;
		uiBackground.spriteName = "Base" + Stat.colInitialUpper[colIdx];

		// These optional widgets are looked up under trParent, not under the slot. Both materials
		// share the back panel as parent, so if it holds them the second material's values remain.
		UILabel uiLabelUnitName = Any.GetChild<UILabel>(trParent, "unitName");
		GUIGradeSprite uiSpriteGrade = Any.GetChild<GUIGradeSprite>(trParent, "grade");
		UILabel uiLabelClassName = Any.GetChild<UILabel>(trParent, "classname");
		UILabel uiLabelAttrName = Any.GetChild<UILabel>(trParent, "attrname");
		if (uiLabelUnitName != null)
		{
			uiLabelUnitName.text = dictUnitInfo.m_strName;
		}
		if (uiSpriteGrade != null)
		{
			uiSpriteGrade.SetSize(50, 50);
			uiSpriteGrade.SetGrade(dictUnitInfo.m_byGrade, false);
		}
		if (uiLabelClassName != null)
		{
			uiLabelClassName.text = Strings.GetSTR(Stat.codeClassName[(int)dictUnitInfo.m_eClass]);

			UITexture uiClass = Any.GetChild<UITexture>(uiLabelClassName.transform, "icon");
			if (uiClass != null)
			{
				string strIntialClass = Stat.classIntial[(int)dictUnitInfo.m_eClass];
				uiClass.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClassTiny" + strIntialClass);
			}
		}
		if (uiLabelAttrName != null)
		{
			// [-] closes the attribute's color code in NGUI markup.
			uiLabelAttrName.text = Stat.colColor[colIdx] + Strings.GetSTR(Stat.codeAttr[colIdx]) + "[-]";

			UISprite uiSprite = Any.GetChild<UISprite>(uiLabelAttrName.transform, "icon");
			if (uiSprite != null)
			{
				string strElement = "ELM_" + Stat.colFull[(int)dictUnitInfo.m_eAttribute];
				uiSprite.spriteName = strElement.ToUpper();
			}
		}
	}

	public void StartMix()
	{
		// Real time keeps the animation's pace independent of Time.timeScale.
		fStartMix = Time.realtimeSinceStartup;
		bStart = true;
	}

	float pnForwardDelta
	{
		get
		{
			// With the defaults, (680 - 180) / 3 ≈ 166.7 units per second.
			return ((vecForwardClipYTo - vecForwardClipY) / limitTime);
		}
	}
	float pnBackDelta
	{
		get
		{
			// (1 - 250) / 3 = -83 per second, so the clip shrinks.
			return ((vecBackClipYTo - vecBackClipY) / limitTime);
		}
	}

	float pnBackPosDelta
	{
		get
		{
			// 250 / 3 / 2 ≈ 41.7. Raising the clip center by this while the height shrinks keeps
			// the top edge near 125; at t = 3 the center is 125 and the height 1.
			float fa = (vecBackClipY / limitTime) / 2f;
			return fa;
		}
	}

	float F_Circle_delta
	{
		get
		{
			return ((F_CircleY_To - F_CircleY) / limitTime);
		}
	}

	float B_Circle_delta
	{
		get
		{
			return ((B_CircleY_To - B_CircleY) / limitTime);
		}
	}

	public void Update()
	{
		// Runs even before StartMix, so the first back circle always turns with the first front
		// circle.
		m_trMagicCircleBg.localRotation = m_trMagicCircle.localRotation;

		if (bStart == false)
			return;

		float val = Time.realtimeSinceStartup - fStartMix;

		// Skip also clears bStart, which ends the animation.
		if (val > limitTime)
		{
			Skip();
			return;
		}

		m_pnForward.baseClipRegion = new Vector4(m_pnForward.baseClipRegion.x,
			m_pnForward.baseClipRegion.y, m_pnForward.baseClipRegion.z, vecForwardClipY + val * pnForwardDelta);
		m_pnBack.baseClipRegion = new Vector4(m_pnBack.baseClipRegion.x,
			val * pnBackPosDelta, m_pnBack.baseClipRegion.z, vecBackClipY + val * pnBackDelta);

		// Each trailing circle is switched on in the first frame after its delay, and only while
		// it is still inactive. Its gap becomes the distance the leading circle has covered by
		// then (0.5 * 85 = 42.5 and 1 * 85 = 85 with the defaults), so it appears at the leading
		// circle's start height.
		if (val > fTime1 && !m_trMagicCircle2.gameObject.activeSelf)
		{
			fDiff1 = fTime1 * F_Circle_delta;
			m_trMagicCircle2.gameObject.SetActive(true);
			m_trMagicCircleBg2.gameObject.SetActive(true);
		}
		if (val > fTime2 && !m_trMagicCircle3.gameObject.activeSelf)
		{
			fDiff2 = fTime2 * F_Circle_delta;
			m_trMagicCircle3.gameObject.SetActive(true);
			m_trMagicCircleBg3.gameObject.SetActive(true);
		}

		m_trMagicCircle.localPosition = new Vector3(0, (F_CircleY + val * (F_Circle_delta)), 0);
		m_trMagicCircle2.localPosition = new Vector3(0f, m_trMagicCircle.localPosition.y - fDiff1, 0f);
		m_trMagicCircle3.localPosition = new Vector3(0f, m_trMagicCircle.localPosition.y - fDiff2, 0f);

		m_trMagicCircleBg.localPosition = new Vector3(0, ((B_CircleY) + val * (B_Circle_delta)), 0);
		m_trMagicCircleBg2.localPosition = new Vector3(0f, m_trMagicCircleBg.localPosition.y - fDiff1, 0f);
		m_trMagicCircleBg3.localPosition = new Vector3(0f, m_trMagicCircleBg.localPosition.y - fDiff2, 0f);

		// The copied rotation makes the whole stack turn together.
		m_trMagicCircle2.localRotation = m_trMagicCircle.localRotation;
		m_trMagicCircle3.localRotation = m_trMagicCircle.localRotation;
		m_trMagicCircleBg2.localRotation = m_trMagicCircle.localRotation;
		m_trMagicCircleBg3.localRotation = m_trMagicCircle.localRotation;
	}
}
