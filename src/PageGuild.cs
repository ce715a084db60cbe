/*
 * Keeps the guild data handed to SetInfo and redraws the page from it. SetInfo stores the lists it
 * is given by reference, so later edits (grade changes, removals, additions, sorts, intro text)
 * change those same lists in place. Every such edit ends in Refresh, which rebuilds only the
 * visible tab's rows from the stored lists. Awake must run before SetInfo or any edit, because it
 * finds the panels and scroll views that Refresh writes into.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

/// <summary>
/// Guild scene page. Tab "info" shows the player's guild (intro, members and join requests, in two
/// user tabs); tab "list" shows the recommended guilds and the guilds the player asked to join.
/// The data comes from GuildList_REQ (sent on open) and is kept here; every change rebuilds the
/// rows (GuildListItem).
/// </summary>
public class PageGuild : GUIPage
{
	/// <summary>
	/// eMax means no tab chosen yet: it is the starting value, and ChangeGuildInfoTabType ignores
	/// it.
	/// </summary>
	public enum EInfoTabType
	{
		eGuildInfo = 0,
		eGuildList,
		eMax,
	}

	public enum EUserListTabType
	{
		eUser = 0,
		eReqUser,
		eMax,
	}

	public enum EListType
	{
		eGuildInfo = 0,		// members of a guild shown in PopupGuildInfo
		eGuildRecommend,
		eGuildRequest,		// guilds the player asked to join
		eGuildUser,			// members of the player's guild
		eGuildReqUser,		// users asking to join the player's guild
	}

	/// <summary>
	/// Row i is placed at y = -80 * i, so row 3 sits at -240.
	/// </summary>
	private const float ITEM_HEIGHT = 80f;

	/// <summary>
	/// Left at eMax until the first SetInfo picks a tab; Refresh draws nothing while it stays eMax.
	/// </summary>
	private EInfoTabType m_eInfoTab = EInfoTabType.eMax;
	private EUserListTabType m_eUserTab = EUserListTabType.eUser;
	/// <summary>
	/// Starts false, so the first SortConnectTime switches to descending.
	/// </summary>
	private bool m_bSortTimeDesc = false;

	private List<JGuildListInfo> m_listRequest = new List<JGuildListInfo>();
	private List<JGuildListInfo> m_listRecommend = new List<JGuildListInfo>();
	private List<JGuildUserListInfo> m_listReqUser = new List<JGuildUserListInfo>();
	private JGuildInfo m_guildInfo = new JGuildInfo();

	private GameObject m_objGuildInfo;
	private GameObject m_objGuildList;
	private UILabel m_uiGuildName;
	private UILabel m_uiUserCount;
	private UILabel m_uiGuildPoint;
	private UIInput m_uiIntro;
	private UIButtonMessage m_uiBtnIntro;
	private UIButtonMessage m_uiBtnLeave;
	private UIScrollView m_uiUserList;
	private UIScrollView m_uiRecommendList;
	private UIScrollView m_uiRequestList;
	private GameObject m_objRecommendEmpty;
	private UIInput m_uiSearch;

	public void Awake()
	{
		keyEscape = "page_close";

		// Registers this page globally; OnDestroy clears the slot only if it still points here.
		Info.pgGuild = this;

		m_objGuildInfo = transform.FindChild("GuildInfo").gameObject;
		m_objGuildList = transform.FindChild("GuildList").gameObject;

		Transform trInfo = m_objGuildInfo.transform;
		m_uiGuildName = Any.GetChild<UILabel>(trInfo, "GuildName");
		m_uiUserCount = Any.GetChild<UILabel>(trInfo, "UserCount");
		m_uiGuildPoint = Any.GetChild<UILabel>(trInfo, "GuildPoint");
		m_uiIntro = Any.GetChild<UIInput>(trInfo, "Intro");
		m_uiBtnIntro = Any.GetChild<UIButtonMessage>(trInfo, "BtnChangeIntro");
		// The intro button is optional; the three lists found with GetList must exist, since
		// GetList uses FindChild's result directly.
		if (m_uiBtnIntro != null)
			m_uiBtnIntro.onClickCall = new EventDelegate(OnChangeIntro);
		m_uiBtnLeave = Any.GetChild<UIButtonMessage>(trInfo, "BtnLeave");
		m_uiUserList = GetList(trInfo, "UserList");

		Transform trList = m_objGuildList.transform;
		m_uiRecommendList = GetList(trList, "RecommendList");
		m_uiRequestList = GetList(trList, "RequestList");
		Transform trEmpty = trList.FindChild("RecommendEmpty");
		if (trEmpty != null)
			m_objRecommendEmpty = trEmpty.gameObject;
		m_uiSearch = Any.GetChild<UIInput>(trList, "Info/ChatInput/Input");
	}

	private static UIScrollView GetList(Transform trParent, string strName)
	{
		Transform trList = trParent.FindChild(strName);
		// Each list's scroll view sits on "UIDraggablePanel" under "DraggablePanel" inside the
		// named child.
		return Any.GetChild<UIScrollView>(trList.FindChild("DraggablePanel"), "UIDraggablePanel");
	}

	void OnDestroy()
	{
		if (Info.pgGuild == this)
			Info.pgGuild = null;
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// OnOpen draws nothing itself; the page changes only once SetInfo is given the data.
		JNetSys.JNetClient.Obj.GuildList_REQ();
	}

	public void SetInfo(List<JGuildListInfo> listRequest, List<JGuildListInfo> listRecommend, List<JGuildUserListInfo> listReqUser, JGuildInfo guildInfo)
	{
		m_listRequest = listRequest;
		m_listRecommend = listRecommend;
		m_listReqUser = listReqUser;
		m_guildInfo = guildInfo;

		// The first call picks the tab from membership: a guild UID of 12 opens the info tab, -1
		// opens the list tab. Later calls keep the tab the player is on.
		EInfoTabType eTab = m_eInfoTab;
		if (eTab == EInfoTabType.eMax)
			eTab = (guildInfo.m_nGuildUID != -1) ? EInfoTabType.eGuildInfo : EInfoTabType.eGuildList;
		ChangeGuildInfoTabType(eTab);
	}

	public EInfoTabType GetCurGuildInfoTabType()
	{
		return m_eInfoTab;
	}

	public void ChangeGuildInfoTabType(EInfoTabType eType)
	{
		if (eType == EInfoTabType.eMax)
			return;

		m_eInfoTab = eType;
		// Exactly one panel is active, then the newly shown tab is redrawn.
		m_objGuildInfo.SetActive(eType == EInfoTabType.eGuildInfo);
		m_objGuildList.SetActive(eType == EInfoTabType.eGuildList);
		Refresh();
	}

	public EUserListTabType GetCurGuildUserListTabType()
	{
		return m_eUserTab;
	}

	public void ChangeGuildUserListTabType(EUserListTabType eType)
	{
		if (eType == EUserListTabType.eMax)
			return;

		m_eUserTab = eType;
		Refresh();
	}

	// The player is the master (grade 0) of the guild shown.
	public bool IsMyGuildMaster()
	{
		// Stops at the player's own entry; returns false when the player is not in the list,
		// including before any data arrives.
		foreach (JGuildUserListInfo jUser in m_guildInfo.m_listGuildUserList)
		{
			if (jUser.m_nAccountUID == Info.jAccountInfo.m_nAccountUID)
				return jUser.m_byUserGrade == 0;
		}

		return false;
	}

	// Each press flips between the most recently and the longest unconnected members first.
	public void SortConnectTime()
	{
		m_bSortTimeDesc = !m_bSortTimeDesc;
		// A sign of -1 reverses the comparison: connect times 5, 2, 9 sort to 2, 5, 9 ascending
		// and 9, 5, 2 descending. Members and join requests are both sorted in the same direction.
		int nSign = m_bSortTimeDesc ? -1 : 1;
		m_guildInfo.m_listGuildUserList.Sort((x, y) => nSign * x.m_sLastConnectTime.CompareTo(y.m_sLastConnectTime));
		m_listReqUser.Sort((x, y) => nSign * x.m_sLastConnectTime.CompareTo(y.m_sLastConnectTime));
		Refresh();
	}

	// Members ordered by grade: the master first.
	public void ChangeGradeUserList()
	{
		m_guildInfo.m_listGuildUserList.Sort((x, y) => x.m_byUserGrade.CompareTo(y.m_byUserGrade));
		Refresh();
	}

	public void ChangeUserGrade(int nAccountUID, byte byGrade)
	{
		foreach (JGuildUserListInfo jUser in m_guildInfo.m_listGuildUserList)
		{
			// Every entry with that UID is updated.
			if (jUser.m_nAccountUID == nAccountUID)
				jUser.m_byUserGrade = byGrade;
		}
		Refresh();
	}

	public void RefreshGuildList(List<JGuildListInfo> listGuild, EListType eType)
	{
		// Any type other than eGuildRequest replaces the recommended list.
		if (eType == EListType.eGuildRequest)
			m_listRequest = listGuild;
		else
			m_listRecommend = listGuild;

		// Hides the empty-list hint on every new list, even an empty one; only a call to
		// ActiveRecommendEmptyDesc(true) shows it again.
		ActiveRecommendEmptyDesc(false);
		Refresh();
	}

	public void RemoveGuildListItem(int nGuildUID, EListType eType)
	{
		List<JGuildListInfo> list = (eType == EListType.eGuildRequest) ? m_listRequest : m_listRecommend;
		// Removes every entry with that guild UID; nothing changes when none matches.
		list.RemoveAll(x => x.m_nGuildUID == nGuildUID);
		Refresh();
	}

	public void RequestAddItem(JGuildListInfo jInfo)
	{
		m_listRequest.Add(jInfo);
		Refresh();
	}

	public void RemoveGuildUserItem(int nAccountUID, EListType eType)
	{
		// Only eGuildReqUser selects the join requests; any other type removes from the members.
		List<JGuildUserListInfo> list = (eType == EListType.eGuildReqUser) ? m_listReqUser : m_guildInfo.m_listGuildUserList;
		list.RemoveAll(x => x.m_nAccountUID == nAccountUID);
		Refresh();
	}

	public void UserAddItem(JGuildUserListInfo jInfo)
	{
		m_guildInfo.m_listGuildUserList.Add(jInfo);
		Refresh();
	}

	public void SetGuildIntro(string strIntro)
	{
		m_guildInfo.m_strGuildIntro = strIntro;
		Refresh();
	}

	public void ActiveRecommendEmptyDesc(bool bActive)
	{
		if (m_objRecommendEmpty != null)
			m_objRecommendEmpty.SetActive(bActive);
	}

	// The guild's points to spend on buffs, as the last guild list gave them.
	public int GetCurGuildPoint()
	{
		return m_guildInfo.m_nGuildPoint;
	}

	// The player's donation points this week and in total; left as they are when the player is no member.
	public void GetMyDonatePoint(ref int nCur, ref int nMax)
	{
		// No early exit, so if the UID appeared twice the last entry's points would stand.
		foreach (JGuildUserListInfo jUser in m_guildInfo.m_listGuildUserList)
		{
			if (jUser.m_nAccountUID == Info.jAccountInfo.m_nAccountUID)
			{
				nCur = jUser.m_nWeekDonatePoint;
				nMax = jUser.m_nTotalDonatePoint;
			}
		}
	}

	// The guild list's search box, as the friend search (GroupFriendRecommendList): an empty box sends nothing.
	public void OnSubmit()
	{
		if (m_uiSearch == null || m_uiSearch.value.Length == 0)
			return;

		JNetSys.JNetClient.Obj.GuildSearch_REQ(m_uiSearch.value);
		// The box is cleared after sending, so pressing submit again sends nothing.
		m_uiSearch.value = string.Empty;
	}

	private void OnChangeIntro()
	{
		// Passes the intro text as it currently reads in the input field, or an empty string when
		// there is no field.
		m_uiBtnIntro.SetEventKey("change_intro", new string[] { m_uiIntro != null ? m_uiIntro.value : string.Empty }, null);
	}

	private void Refresh()
	{
		// Only the visible tab is rebuilt; edits made while the other tab is shown appear once it
		// is opened.
		if (m_eInfoTab == EInfoTabType.eGuildInfo)
		{
			if (m_uiGuildName != null)
				m_uiGuildName.text = m_guildInfo.m_strGuildName;
			if (m_uiUserCount != null)
				m_uiUserCount.text = m_guildInfo.m_listGuildUserList.Count + " / " + JData.Settings.GetGuildUserListMaxCount();
			if (m_uiGuildPoint != null)
				m_uiGuildPoint.text = m_guildInfo.m_nGuildPoint.ToString("N0") + " pt";
			if (m_uiIntro != null)
				m_uiIntro.value = m_guildInfo.m_strGuildIntro;

			// The master breaks the guild up; the others leave it.
			if (m_uiBtnLeave != null)
				m_uiBtnLeave.SetEventKey("confirm_msgbox", new string[] { m_guildInfo.m_nGuildUID.ToString(), IsMyGuildMaster() ? "breakup_guild" : "withdrawal_guild", m_guildInfo.m_strGuildName }, null);

			if (m_eUserTab == EUserListTabType.eUser)
				FillUserList(m_uiUserList, m_guildInfo.m_listGuildUserList, EListType.eGuildUser);
			else
				FillUserList(m_uiUserList, m_listReqUser, EListType.eGuildReqUser);
		}
		else if (m_eInfoTab == EInfoTabType.eGuildList)
		{
			FillGuildList(m_uiRecommendList, m_listRecommend, EListType.eGuildRecommend);
			FillGuildList(m_uiRequestList, m_listRequest, EListType.eGuildRequest);
		}
	}

	public static GuildListItem AddItem(UIScrollView uiList, int nIdx)
	{
		// Static and public so other code can build rows the same way; each row is named
		// "{index:i}".
		GameObject goItem = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("GuildListItem"));
		goItem.name = "{index:" + nIdx + "}";
		goItem.transform.parent = uiList.transform;
		goItem.transform.localPosition = new Vector3(0f, -ITEM_HEIGHT * nIdx, 0f);
		// Lets a drag that starts on a row scroll the list.
		goItem.AddComponent<UIDragScrollView>().scrollView = uiList;
		return goItem.GetComponent<GuildListItem>();
	}

	private void FillGuildList(UIScrollView uiList, List<JGuildListInfo> list, EListType eType)
	{
		// Destroys every row and recreates one per entry, so the rows always follow the list's
		// current order.
		Any.DestroyChilds(uiList.transform);
		for (int i = 0; i < list.Count; ++i)
			AddItem(uiList, i).SetData(list[i], eType);
	}

	private void FillUserList(UIScrollView uiList, List<JGuildUserListInfo> list, EListType eType)
	{
		Any.DestroyChilds(uiList.transform);
		for (int i = 0; i < list.Count; ++i)
			AddItem(uiList, i).SetData(list[i], eType);
	}
}
