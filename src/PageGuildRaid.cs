/*
 * Runs the guild raid screen. Opening the page sends the raid summary request. SetGuildRaidInfo
 * takes the boss key, the player's entry count and an end time, fills the boss labels and draws
 * the member list. A tab change sends one of three ranking requests and records the new tab at
 * once. A RefreshGuildUserList overload then draws a returned list only if its type still matches
 * the recorded tab, so a list for a tab the player has left is dropped. Update turns the stored
 * end time into an H:MM:SS countdown every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

/// <summary>
/// Guild raid scene page: this week's raid boss, the guild's stars and damage, the player's rank
/// and the time left (GuildRaidGetList_REQ on open), and a ranking list in three tabs: the guild's
/// members, the guilds this week and last week (each tab asks the server for its list).
/// </summary>
public class PageGuildRaid : GUIPage
{
	/// <summary>
	/// eMax is not a tab: ChangeGuildRaidTab returns on it and keeps the current tab.
	/// </summary>
	public enum ERaidListType
	{
		eUser = 0,
		eCurGuildRank,
		ePrevGuildRank,
		eMax,
	}

	private ERaidListType m_eTab = ERaidListType.eUser;
	/// <summary>
	/// -1 means no boss this week; IsRaidGenerate tests for it.
	/// </summary>
	private short m_sEnemyKey = -1;
	private byte m_byPlayCnt = 0;
	/// <summary>
	/// Absolute end time in Time.timeSinceLevelLoad seconds; while it is 0 the countdown shows
	/// 0:00:00.
	/// </summary>
	private float m_fEndTime = 0f;

	private UITexture m_uiBossFace;
	private UILabel m_uiBossName;
	private UILabel m_uiStar;
	private UILabel m_uiTotalDamage;
	private UILabel m_uiMyRank;
	private UILabel m_uiRemainTime;
	private GameObject m_objBtnReady;
	private UIScrollView m_uiRankList;

	public void Awake()
	{
		keyEscape = "page_close";

		// Makes the page reachable through Info; OnDestroy clears the reference only if it still
		// points here.
		Info.pgGuildRaid = this;
		// World.Build reads this type and then spawns Info.sExternBossID as the boss.
		Info.m_eCurDunType = JDict.EDunType.eDunGuildRaid;

		Transform trBoss = transform.FindChild("BossInfo");
		m_uiBossFace = Any.GetChild<UITexture>(trBoss, "BossFace");
		m_uiBossName = Any.GetChild<UILabel>(trBoss, "BossName");
		m_uiStar = Any.GetChild<UILabel>(trBoss, "Star");
		m_uiTotalDamage = Any.GetChild<UILabel>(trBoss, "TotalDamage");
		m_uiMyRank = Any.GetChild<UILabel>(trBoss, "MyRank");
		m_uiRemainTime = Any.GetChild<UILabel>(trBoss, "RemainTime");
		Transform trReady = trBoss.FindChild("BtnReady");
		if (trReady != null)
			m_objBtnReady = trReady.gameObject;

		Transform trList = transform.FindChild("RankList");
		// Rank rows are children of this scroll view's transform, and both refresh overloads
		// destroy and rebuild them.
		m_uiRankList = Any.GetChild<UIScrollView>(trList.FindChild("DraggablePanel"), "UIDraggablePanel");
	}

	void OnDestroy()
	{
		if (Info.pgGuildRaid == this)
			Info.pgGuildRaid = null;
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// The summary is asked for on every open, not just the first.
		JNetSys.JNetClient.Obj.GuildRaidGetList_REQ();
	}

	public void SetGuildRaidInfo(List<JGuildRaidUserRankInfo> listUser, short sEnemyKey, byte byStar, int nTotalDamage, int nMyRank, short sRemainTime, bool bExistButton)
	{
		m_sEnemyKey = sEnemyKey;
		// This is also the monster World.Build places as the guild raid boss.
		Info.sExternBossID = sEnemyKey;
		// The remaining seconds become a fixed end time, so Update can count down without new
		// data; e.g. 3600 left at level time 100 gives an end of 3700.
		m_fEndTime = Time.timeSinceLevelLoad + sRemainTime;

		// Only the player's own row in the member list sets the count; it stays 0 if that row is
		// absent, and if the account appears twice the last row wins.
		m_byPlayCnt = 0;
		foreach (JGuildRaidUserRankInfo jUser in listUser)
		{
			if (jUser.m_nAccountUID == Info.jAccountInfo.m_nAccountUID)
				m_byPlayCnt = jUser.m_byPlayCount;
		}

		JDict.JDictMonsterInfo jMon = JData.GetMonster(sEnemyKey);
		if (m_uiBossFace != null)
			m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jMon != null ? jMon.m_strIcon : "iconmondefault");
		if (m_uiBossName != null)
			m_uiBossName.text = jMon != null ? jMon.m_strName : string.Empty;
		if (m_uiStar != null)
			m_uiStar.text = byStar.ToString();
		if (m_uiTotalDamage != null)
			m_uiTotalDamage.text = nTotalDamage.ToString("#,##0");
		if (m_uiMyRank != null)
			m_uiMyRank.text = nMyRank.ToString();
		if (m_objBtnReady != null)
			m_objBtnReady.SetActive(bExistButton);

		// The tab is forced back to eUser before drawing, so the member list passes the tab check
		// in RefreshGuildUserList.
		m_eTab = ERaidListType.eUser;
		RefreshGuildUserList(listUser, ERaidListType.eUser);
	}

	public ERaidListType GetCurGuildRaidTab()
	{
		return m_eTab;
	}

	public void ChangeGuildRaidTab(ERaidListType eType)
	{
		switch (eType)
		{
		case ERaidListType.eUser:			JNetSys.JNetClient.Obj.GuildRaidUserRankGetAll_REQ();	break;
		case ERaidListType.eCurGuildRank:	JNetSys.JNetClient.Obj.GuildRaidRankGetAll_REQ();		break;
		case ERaidListType.ePrevGuildRank:	JNetSys.JNetClient.Obj.GuildRaidLastRankGetAll_REQ();	break;
		// Any other value sends nothing and leaves m_eTab unchanged.
		default:							return;
		}

		// The tab is recorded when the request goes out, not when the reply arrives; the refresh
		// overloads compare against it.
		m_eTab = eType;
	}

	public void RefreshGuildUserList(List<JGuildRaidRankInfo> listRank, ERaidListType eType, int nMaxDamage)
	{
		// A list for a tab that is no longer shown is ignored.
		if (eType != m_eTab)
			return;

		Any.DestroyChilds(m_uiRankList.transform);
		for (int i = 0; i < listRank.Count; ++i)
			PageGuild.AddItem(m_uiRankList, i).SetData(listRank[i]);
	}

	public void RefreshGuildUserList(List<JGuildRaidUserRankInfo> listRank, ERaidListType eType)
	{
		if (eType != m_eTab)
			return;

		Any.DestroyChilds(m_uiRankList.transform);
		for (int i = 0; i < listRank.Count; ++i)
			PageGuild.AddItem(m_uiRankList, i).SetData(listRank[i]);
	}

	// The player's raid entries this week.
	public byte GetPlayCnt()
	{
		return m_byPlayCnt;
	}

	// This week's raid boss exists.
	public bool IsRaidGenerate()
	{
		return m_sEnemyKey != -1;
	}

	public void OpenBossPopup(short sBossID)
	{
		SceneSys.JPage.obj.OpenPopup("PopupGuildRaidBoss");
		if (Info.puGuildRaidBoss != null)
			Info.puGuildRaidBoss.SetMonRenderID(sBossID);
	}

	void Update()
	{
		if (m_uiRemainTime == null)
			return;

		// Clamped at 0 so a past end time shows 0:00:00; the cast drops the fraction of a second.
		int nRemain = (int)Mathf.Max(0f, m_fEndTime - Time.timeSinceLevelLoad);
		// e.g. 3725 s: 3725/3600 = 1 hour, 3725/60 % 60 = 2, 3725 % 60 = 5, giving "1:02:05";
		// hours are not padded or capped, so 90000 s gives "25:00:00".
		string strTime = (nRemain / 3600) + ":" + (nRemain / 60 % 60).ToString("00") + ":" + (nRemain % 60).ToString("00");
		// The label is only set when the second changes, not on every frame.
		if (m_uiRemainTime.text != strTime)
			m_uiRemainTime.text = strTime;
	}
}
