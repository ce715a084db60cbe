using UnityEngine;
using JClass;

/// <summary>
/// One row of the guild screens: a guild (recommended, or one the player asked to join), a guild
/// member or a user asking to join, or a guild raid ranking entry. The buttons send the guild
/// events with the row's UID; actions that change something go through "confirm_msgbox".
/// </summary>
public class GuildListItem : Frame
{
	private UILabel m_uiName;
	private UILabel m_uiSub;
	private UILabel m_uiValue;
	private UIButtonMessage m_uiBtnVisit;
	private UIButtonMessage m_uiBtnOK;
	private UIButtonMessage m_uiBtnNo;

	void Awake()
	{
		m_uiName = Any.GetChild<UILabel>(transform, "Name");
		m_uiSub = Any.GetChild<UILabel>(transform, "Sub");
		m_uiValue = Any.GetChild<UILabel>(transform, "Value");
		m_uiBtnVisit = Any.GetChild<UIButtonMessage>(transform, "BtnVisit");
		m_uiBtnOK = Any.GetChild<UIButtonMessage>(transform, "BtnOK");
		m_uiBtnNo = Any.GetChild<UIButtonMessage>(transform, "BtnNo");
	}

	private void Show(string strName, string strSub, string strValue)
	{
		if (m_uiName != null)
			m_uiName.text = strName;
		if (m_uiSub != null)
			m_uiSub.text = strSub;
		if (m_uiValue != null)
			m_uiValue.text = strValue;
	}

	private static void SetButton(UIButtonMessage btn, string strKey, string[] cmds)
	{
		if (btn == null)
			return;

		btn.gameObject.SetActive(strKey != null);
		if (strKey != null)
			btn.SetEventKey(strKey, cmds, null);
	}

	// A guild row: visiting shows PopupGuildInfo (cmds[1] "0" marks a visit from the join requests).
	public void SetData(JGuildListInfo jInfo, PageGuild.EListType eType)
	{
		Show(jInfo.m_strGuildName, jInfo.m_strMasterNick, jInfo.m_byUserCount + " / " + JData.Settings.GetGuildUserListMaxCount());

		string strUID = jInfo.m_nGuildUID.ToString();
		bool bRequest = eType == PageGuild.EListType.eGuildRequest;
		SetButton(m_uiBtnVisit, "visit_guild", new string[] { strUID, bRequest ? "0" : "1" });
		SetButton(m_uiBtnOK, bRequest ? null : "confirm_msgbox", new string[] { strUID, "join_guild", jInfo.m_strGuildName });
		SetButton(m_uiBtnNo, bRequest ? "confirm_msgbox" : null, new string[] { strUID, "cancel_guild", jInfo.m_strGuildName });
	}

	// A user row: a member of a shown guild (eGuildInfo), of the player's guild (eGuildUser), or a
	// user asking to join it (eGuildReqUser). Only the master manages members.
	public void SetData(JGuildUserListInfo jInfo, PageGuild.EListType eType)
	{
		Show(jInfo.m_strNick, "Lv " + JData.Settings.GetAccountLv(jInfo.m_nAccountExp), GradeStr(jInfo.m_byUserGrade));

		string strUID = jInfo.m_nAccountUID.ToString();
		bool bMaster = IsMaster();
		SetButton(m_uiBtnVisit, "visit_user", new string[] { strUID, jInfo.m_strNick });

		switch (eType)
		{
		case PageGuild.EListType.eGuildReqUser:
			SetButton(m_uiBtnOK, bMaster ? "confirm_msgbox" : null, new string[] { strUID, "accept_user", jInfo.m_strNick });
			SetButton(m_uiBtnNo, bMaster ? "confirm_msgbox" : null, new string[] { strUID, "reject_user", jInfo.m_strNick });
			break;

		case PageGuild.EListType.eGuildUser:
			bool bManage = bMaster && jInfo.m_byUserGrade != 0;
			byte byNewGrade = (byte)(jInfo.m_byUserGrade == 1 ? 2 : 1);
			SetButton(m_uiBtnOK, bManage ? "confirm_msgbox" : null, new string[] { strUID, "change_grade_user", jInfo.m_strNick, byNewGrade.ToString() });
			SetButton(m_uiBtnNo, bManage ? "confirm_msgbox" : null, new string[] { strUID, "kick_user", jInfo.m_strNick });
			break;

		default:
			SetButton(m_uiBtnOK, null, null);
			SetButton(m_uiBtnNo, null, null);
			break;
		}
	}

	public void SetData(JGuildRaidRankInfo jInfo)
	{
		Show(jInfo.m_nRank + ". " + jInfo.m_strGuildName, string.Empty, jInfo.m_nTotalDamage.ToString("#,##0"));
		SetButton(m_uiBtnVisit, "visit_guild", new string[] { jInfo.m_nGuildUID.ToString() });
		SetButton(m_uiBtnOK, null, null);
		SetButton(m_uiBtnNo, null, null);
	}

	public void SetData(JGuildRaidUserRankInfo jInfo)
	{
		Show(jInfo.m_nRank + ". " + jInfo.m_strNick, jInfo.m_byPlayCount.ToString(), jInfo.m_nTotalDamage.ToString("#,##0"));
		SetButton(m_uiBtnVisit, "visit_user", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick });
		SetButton(m_uiBtnOK, null, null);
		SetButton(m_uiBtnNo, null, null);
	}

	// The player is the master of the guild on the guild page.
	private static bool IsMaster()
	{
		return Info.pgGuild != null && Info.pgGuild.IsMyGuildMaster();
	}

	// Grade 0 is the master; 1 and 2 use the same labels as the grade-change box.
	private static string GradeStr(byte byGrade)
	{
		switch (byGrade)
		{
		case 1: return Strings.GetSTR("UI0506");
		case 2: return Strings.GetSTR("UI0525");
		default: return string.Empty;
		}
	}
}
