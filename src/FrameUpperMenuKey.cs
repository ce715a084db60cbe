/*
 * Shows the held count and the refill countdown of one key type, chosen through keyType.
 * GetKeyInfo maps that type to the account's held count, the static maximum and a
 * remaining-seconds value in Info. refreshKey uses it for the count at Start and whenever it is
 * called, while Update uses it every frame for the time.
 */
using UnityEngine;
using JClass;

/// <summary>
/// Key (compass) counter of the upper menu for one key type: "count" shows held / max and "time"
/// counts down to the next key while the keys are not full.
/// </summary>
public class FrameUpperMenuKey : Frame
{
	[HideInInspector]
	public EKeyType keyType = EKeyType.eKeyAdv;

	private UILabel uiCount;
	private UILabel uiTime;
	private UIButtonMessage uiMessage;

	void Awake()
	{
		uiCount = Any.GetChild<UILabel>(transform, "count");
		uiTime = Any.GetChild<UILabel>(transform, "time");
		uiMessage = GetComponent<UIButtonMessage>();
	}

	public override void Start()
	{
		base.Start();
		refreshKey();
	}

	private void GetKeyInfo(out int nCur, out int nMax, out int nRemainSec)
	{
		JDict.JDictStaticInfo statics = JData.Statics;
		switch (keyType)
		{
		// Any type other than boss, weekly and PVP reads the adventure key.
		case EKeyType.eKeyBoss:
			nCur = Info.jAccountInfo.m_sBossCompass; nMax = statics.m_sBossCompassMax; nRemainSec = Info.m_nBossRemainSec;
			break;
		case EKeyType.eKeyWeekly:
			nCur = Info.jAccountInfo.m_sDIMCompass; nMax = statics.m_sDimCompassMax; nRemainSec = Info.m_nDimRemainSec;
			break;
		case EKeyType.eKeyPVP:
			nCur = Info.jAccountInfo.m_sPVPCompass; nMax = statics.m_sPVPCompassMax; nRemainSec = Info.m_nPVPRemainSec;
			break;
		default:
			nCur = Info.jAccountInfo.m_sAdvCompass; nMax = statics.m_sAdvCompassMax; nRemainSec = Info.m_nAdvRemainSec;
			break;
		}
	}

	public void refreshKey()
	{
		int nCur, nMax, nRemainSec;
		GetKeyInfo(out nCur, out nMax, out nRemainSec);
		if (uiCount != null)
			uiCount.text = nCur + " / " + nMax;
	}

	// Seconds until the next adventure key.
	public float GetAdvKeyRemainTime()
	{
		return Info.m_nAdvRemainSec;
	}

	public void SetMsgKey(string strKey, string[] cmds, float[] vals)
	{
		if (uiMessage != null)
			uiMessage.SetEventKey(strKey, cmds, vals);
	}

	void Update()
	{
		if (uiTime == null)
			return;

		int nCur, nMax, nRemainSec;
		GetKeyInfo(out nCur, out nMax, out nRemainSec);

		// Example: 125 seconds shows 02:05, and a full or overfull count shows no time. The
		// seconds come from Info as they are, so the label only moves as that value changes.
		string strTime = (nCur >= nMax) ? string.Empty : (nRemainSec / 60).ToString("00") + ":" + (nRemainSec % 60).ToString("00");
		if (uiTime.text != strTime)
			uiTime.text = strTime;
	}
}
