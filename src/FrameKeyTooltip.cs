/*
 * Shows a tooltip with daily compass purchase counts and a countdown until adventure keys are
 * full. Awake puts its panel nine depths above the current page's panel. Start builds the fixed
 * description and sets alpha to 0. While alpha is 0, Update shows the panel and places it beside
 * pos; every Update rebuilds the countdown line. A left click or Escape destroys it.
 */
using UnityEngine;

public class FrameKeyTooltip : Frame
{
	[HideInInspector]
	public Vector2 pos = Vector2.zero;

	private string					desc;
	private UILabel					uiDesc;
	private UIPanel					uiPanel;
	private UIWidget				uiFrame;

	/// <summary>
	/// The setter stores an absolute time, now plus value. The getter returns the time elapsed
	/// since then, or -1 when unset. For example, setting 2 at time 10 stores 12, and at time 13
	/// the getter returns 1.
	/// </summary>
	private float m_timer = -1.0f;
	public float timer
	{
		get
		{
			if (m_timer > 0.0f)
				return Time.realtimeSinceStartup - m_timer;

			return m_timer;
		}

		set
		{
			m_timer = Time.realtimeSinceStartup + value;
		}
	}

	string strRemainTimeDesc;
	string strRemainTimeComplete;
	void Awake()
	{
		GUIPage page = SceneSys.JPage.obj.GetCurPage();
		UIPanel parentUIPanel = page.GetComponent<UIPanel>();
		uiPanel = GetComponent<UIPanel>();
		uiPanel.depth = (parentUIPanel == null) ? 9 : parentUIPanel.depth+9;

		Transform	trBG = transform.FindChild("Frame");
		uiFrame		 = trBG.GetComponent<UIWidget>();
		uiDesc		 = Any.GetChild<UILabel>(transform, "Desc");
	}

	public override void Start()
	{
		uiPanel.alpha = 0f;

		strRemainTimeDesc = Strings.GetSTR("UI0895");
		strRemainTimeComplete = Strings.GetSTR("UI0887");

		string strData = string.Empty;

		strData = MakeWord(Info.jAccountInfo.m_byAdvCompBuyCount, JData.Statics.m_byDayAdvCompMaxBuy);
		desc += Strings.GetSTR("UI0890", strData) + "\n";

		strData = MakeWord(Info.jAccountInfo.m_byDimCompBuyCount, JData.Statics.m_byDayDimCompMaxBuy);
		desc += Strings.GetSTR("UI0891", strData) + "\n";

		strData = MakeWord(Info.jAccountInfo.m_byBossCompBuyCount, JData.Statics.m_byDayBossCompMaxBuy);
		desc += Strings.GetSTR("UI0892", strData) + "\n";

		strData = MakeWord(Info.jAccountInfo.m_byPvpCompBuyCount, JData.Statics.m_byDayPvpCompMaxBuy);
		desc += Strings.GetSTR("UI0893", strData);

		desc += "\n\n";
		desc += Strings.GetSTR("UI0894", JData.Statics.m_sAdvCompassRecTime.ToString());

		uiDesc.text = "[ffffff]" + desc + "[-]";
	}

	/// <summary>
	/// Returns "count / max", wrapped in a red colour tag once count equals max. For example, 2 of
	/// 3 gives "2 / 3".
	/// </summary>
	private string MakeWord(byte byBuyCount, byte byMaxBuy)
	{
		string strResult = byBuyCount.ToString() + " / " + byMaxBuy.ToString();
		if (byBuyCount == byMaxBuy)
			strResult = "[ff0000]" + strResult + "[-]";

		return strResult;
	}

	void Update()
	{
		if (uiPanel.alpha == 0.0f)
		{
			uiPanel.alpha = 1.0f;

			Vector3 vTargetPos = Vector3.zero;

			// In the right half the frame flips to the left of pos by its width less 30; otherwise
			// it sits 20 to the right. Near the top it is shifted down by its height.
			if (transform.position.x + (pos.x * transform.lossyScale.x) > 0.0f)
				vTargetPos.x = pos.x - uiFrame.width + 30f;
			else
				vTargetPos.x = pos.x + 20f;

			if (transform.position.y > 0.8f)
				vTargetPos.y = pos.y - uiFrame.height;
			else
				vTargetPos.y = pos.y;
			transform.localPosition = vTargetPos;
		}

		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
		{
			Destroy(gameObject);
		}

		// Fires once after the delay set through timer: m_timer is reset to -1, so the alpha tween
		// restarts only once.
		if (timer > 0.0f)
		{
			m_timer = -1.0f;
			GetComponent<TweenAlpha>().ResetToBeginning();
			GetComponent<TweenAlpha>().PlayForward();
		}

		string strSource = desc + "\n";

		if(Info.jAccountInfo.m_sAdvCompass >= JData.Statics.m_sAdvCompassMax)
		{
			strSource += strRemainTimeComplete;
		}
		else
		{
			// Adds the current key's remaining time to one full recovery period (minutes times 60)
			// for each further missing key. For example, max 5 with 3 held, 100 remaining and a
			// period of 10 gives 700, shown as 00:11:40.
			int nRemainKey = (JData.Statics.m_sAdvCompassMax - Info.jAccountInfo.m_sAdvCompass) - 1;
			float fCalcTime = GUIMgr.single.GetAdvKeyRemainTime() + (nRemainKey * JData.Statics.m_sAdvCompassRecTime * 60);
			if(fCalcTime > 1)
			{
				int nCalcTime = (int)(fCalcTime);
				int nCalcM = nCalcTime / 60;
				int nCalcS = nCalcTime % 60;
				int nCalcH = nCalcM / 60;
				nCalcM = nCalcM % 60;

				strSource += strRemainTimeDesc + " [ffff00]" + nCalcH.ToString("00") + ":" + nCalcM.ToString("00") + ":" + nCalcS.ToString("00") + "[-]";
			}
			else
			{
				strSource += strRemainTimeComplete;
			}
		}

		// The label is assigned only when the text changes, so an unchanged countdown does not set
		// it again every frame.
		if (uiDesc.text != strSource)
		{
			uiDesc.text = strSource;
		}
	}

	public void SelfDestroy()
	{
		Destroy(gameObject);
	}
}
