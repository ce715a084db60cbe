/*
 * Shows one boss raid entry and counts its time down locally. SetRewardList supplies the UIDs
 * whose rewards are owed, and SetData reads them, so it must be called first for the reward button
 * to appear. SetData then fills the labels, gives the three buttons the boss UID and turns the
 * remaining seconds into a local deadline. Update redraws the remaining time every frame from that
 * deadline, so no further server data is needed until the next SetData.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

/// <summary>
/// One boss of the boss raid list: boss face and name, who summoned it, the time it has left, and
/// the start, record and reward buttons keyed by the boss UID.
/// </summary>
public class BossListItem : Frame
{
	private UITexture m_uiBossFace;
	private UILabel m_uiBossName;
	private UILabel m_uiCreator;
	private UILabel m_uiRemainTime;
	private UIButtonMessage m_uiBtnStart;
	private UIButtonMessage m_uiBtnRecord;
	private UIButtonMessage m_uiBtnReward;
	private GameObject m_objFinish;

	/// <summary>
	/// Boss UIDs with an owed reward; it starts empty, so before SetRewardList no reward button is
	/// shown.
	/// </summary>
	private List<long> m_listReward = new List<long>();
	/// <summary>
	/// Deadline in Time.timeSinceLevelLoad seconds; it is 0 for a boss that is not running, which
	/// makes Update show 00:00.
	/// </summary>
	private float m_fEndTime = 0f;

	void Awake()
	{
		m_uiBossFace = Any.GetChild<UITexture>(transform, "BossFace");
		m_uiBossName = Any.GetChild<UILabel>(transform, "BossName");
		m_uiCreator = Any.GetChild<UILabel>(transform, "Creator");
		m_uiRemainTime = Any.GetChild<UILabel>(transform, "RemainTime");
		m_uiBtnStart = Any.GetChild<UIButtonMessage>(transform, "BtnStart");
		m_uiBtnRecord = Any.GetChild<UIButtonMessage>(transform, "BtnRecord");
		m_uiBtnReward = Any.GetChild<UIButtonMessage>(transform, "BtnReward");
		Transform trFinish = transform.FindChild("BtnFinish");
		if (trFinish != null)
			m_objFinish = trFinish.gameObject;
	}

	public Transform startBtn
	{
		get { return m_uiBtnStart == null ? null : m_uiBtnStart.transform; }
	}

	public void SetRewardList(List<long> listReward)
	{
		m_listReward = listReward;
	}

	public void SetData(JBossListInfo jInfo)
	{
		string strIcon = "iconmondefault";
		JDict.JDictMonsterInfo jMon = JData.GetMonster((short)jInfo.m_sMonsterID);
		if (jMon != null)
			strIcon = jMon.m_strIcon;
		if (m_uiBossFace != null)
			m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(strIcon);
		if (m_uiBossName != null)
			m_uiBossName.text = jMon != null ? jMon.m_strName : string.Empty;
		if (m_uiCreator != null)
			m_uiCreator.text = jInfo.m_strCreatorNick;

		// All three buttons carry the same single command, the boss UID as text.
		string[] cmds = new string[] { jInfo.m_nBossUID.ToString() };
		if (m_uiBtnStart != null)
			m_uiBtnStart.SetEventKey("boss_ready", cmds, null);
		if (m_uiBtnRecord != null)
			m_uiBtnRecord.SetEventKey("boss_record_list", cmds, null);
		if (m_uiBtnReward != null)
			m_uiBtnReward.SetEventKey("boss_reward", cmds, null);

		// A running boss can be fought; a finished one shows its reward while it is owed.
		bool bFinish = jInfo.m_byState != (byte)EBossState.eBOSS_PLAY;
		bool bReward = jInfo.m_byState == (byte)EBossState.eFinish && m_listReward.Contains(jInfo.m_nBossUID);
		if (m_uiBtnStart != null)
			m_uiBtnStart.gameObject.SetActive(!bFinish);
		ActiveRewardBtn(bReward);
		ActiveFinishBtn(bFinish && !bReward);

		// Example: 90 seconds left at a level time of 10 gives a deadline of 100.
		m_fEndTime = bFinish ? 0f : Time.timeSinceLevelLoad + jInfo.m_nRemainTime;
	}

	public void ActiveRewardBtn(bool bActive)
	{
		if (m_uiBtnReward != null)
			m_uiBtnReward.gameObject.SetActive(bActive);
	}

	public void ActiveFinishBtn(bool bActive)
	{
		if (m_objFinish != null)
			m_objFinish.SetActive(bActive);
	}

	void Update()
	{
		if (m_uiRemainTime == null)
			return;

		// Clamped at zero and truncated to whole seconds; minutes are not capped, so 3725 seconds
		// shows as 62:05.
		int nRemain = (int)Mathf.Max(0f, m_fEndTime - Time.timeSinceLevelLoad);
		string strTime = (nRemain / 60).ToString("00") + ":" + (nRemain % 60).ToString("00");
		// Assigns only when the text changes, so the label is not rewritten every frame.
		if (m_uiRemainTime.text != strTime)
			m_uiRemainTime.text = strTime;
	}
}
