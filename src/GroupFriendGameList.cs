/*
 * Game friend list group built on GroupFriendMgr. It adds a friend count, a daily delete limit
 * label, a send-to-all button and sorting by name or last connect time. SortGameList reorders
 * m_listFriendInfo in place, then redraws through RefreshGameFriendList, which also refreshes the
 * counts and the send-to-all button. Per-friend gift timers are matched by account UID and pushed
 * to the row at the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

using JClass;
using JLocal;
using JNetSys;

public class GroupFriendGameList : GroupFriendMgr
{
	//	정렬 타입
	public enum FriendSortType
	{
		eName				= 0,
		eConnectTime_Ascend	= 1,
		eConnectTime_Descend= 2,
		eMax
	};
	
	private UILabel	m_uiFriendNum;
	private UILabel	m_uiLimitNum;
	
	private Transform m_transSortIconAscend;
	private Transform m_transSortIconDescend;
	
	private FriendSortType m_eCurSortType;
	private UIButtonMessage m_uiBtnAllSend;
	
	public GroupFriendGameList()
	{
		// eMax means no sort has been chosen; the time sort icons stay untouched until a time sort
		// is picked.
		m_eCurSortType = FriendSortType.eMax;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		//	친구 수 표시 정보
		Transform trInfo = transform.Find("Info");
		if(trInfo)
		{
			m_uiFriendNum = Any.GetChild<UILabel>(trInfo, "Num");
			m_uiLimitNum = Any.GetChild<UILabel>(trInfo, "LimitDesc");
		}
		m_uiBtnAllSend = Any.GetChild<UIButtonMessage>(trInfo, "BtnAllSend");
		//	발동시간 정렬 버튼
		trInfo = trInfo.FindChild("SortTime");
		if(trInfo)
		{
			m_transSortIconAscend = trInfo.FindChild("IconAscend");
			m_transSortIconDescend = trInfo.FindChild("IconDescen");
		}
	}
	
	//	게임 친구 리스트 갱신
	public void RefreshGameFriendList(List<JFriendInfo> listInfo)
	{
		base.RefreshList(listInfo, ListType.eGameFriend);
		
		// Shows the count against the friend limit, for example 12 / 50.
		m_uiFriendNum.text = listInfo.Count.ToString() + " / " + JData.Statics.m_byFriendMaxCount.ToString();
		if(m_uiLimitNum)
		{
			m_uiLimitNum.text = Strings.GetSTR("UI0289", JData.Settings.m_jDictStaticInfo.m_byFriendDayDelCount.ToString());
		}
		
		RefreshSendPointAllBtn();
	}
	
	//	게임친구 정렬
	public void SortGameList(FriendSortType eSortType) 
	{
		m_eCurSortType = eSortType;
		switch(eSortType)
		{
		case FriendSortType.eName			:
			m_listFriendInfo.Sort(delegate(JFriendInfo x, JFriendInfo y) 
			{
				// string.Compare is culture-sensitive and orders a null nickname before any other.
				return string.Compare(x.m_strNick, y.m_strNick);
			});
			break;
		// Smallest m_sLastConnectTime first: values 30, 10, 20 become 10, 20, 30.
		case FriendSortType.eConnectTime_Ascend :
			m_listFriendInfo.Sort(delegate(JFriendInfo x, JFriendInfo y) 
			{
				// Returns -1, 1 or 0; the sort is unstable, so the order among equal items is not
				// guaranteed.
				if(x.m_sLastConnectTime < y.m_sLastConnectTime)
					return -1;
				if(x.m_sLastConnectTime > y.m_sLastConnectTime)
					return 1;
				return 0;
			});
			break;
		case FriendSortType.eConnectTime_Descend :
			// Largest first, the reverse of the ascending case: 30, 10, 20 become 30, 20, 10.
			m_listFriendInfo.Sort(delegate(JFriendInfo x, JFriendInfo y) 
			{
				if(x.m_sLastConnectTime > y.m_sLastConnectTime)
					return -1;
				if(x.m_sLastConnectTime < y.m_sLastConnectTime)
					return 1;
				return 0;
			});
			break;
		}
		
		RefreshTimeSortBtnIcon();
		// Passes the sorted list back through the refresh so the rows are rebuilt in the new
		// order.
		RefreshGameFriendList(m_listFriendInfo);
	}
	
	private void RefreshTimeSortBtnIcon()
	{
		if(null == m_transSortIconAscend || null == m_transSortIconDescend)
			return;
		
		// A name sort leaves whichever direction icon was last shown.
		if (m_eCurSortType == FriendSortType.eName || m_eCurSortType == FriendSortType.eMax)
			return;

		m_transSortIconAscend.gameObject.SetActive(m_eCurSortType == FriendSortType.eConnectTime_Ascend);
		m_transSortIconDescend.gameObject.SetActive(m_eCurSortType == FriendSortType.eConnectTime_Descend);
		
	}
	
	public void RefreshSendPointBtn(int nFriendUID, int nRemainTime)
	{
		// Relies on m_listFriendItem[i] being the row for m_listFriendInfo[i]; only the first
		// matching UID is updated.
		for(int i = 0 ; i < m_listFriendInfo.Count ; ++i)
		{
			if(m_listFriendInfo[i].m_nAccountUID == nFriendUID)
			{
				m_listFriendInfo[i].m_nGiftRemainSec = nRemainTime;
				m_listFriendItem[i].RefreshSendPointBtn(nRemainTime);
				break;
			}
		}
	}
	
	public void RefreshSendPointAllBtn()
	{
		if(null == m_uiBtnAllSend)
			return;
		
		bool bActive = false;
		// Enabled when at least one row's gift timer has run out (0 or less); an empty list leaves
		// the button disabled.
		for(int i = 0 ; i < m_listFriendItem.Count ; ++i)
		{
			if(0 >= m_listFriendItem[i].GetGiftRemainSec())
			{
				bActive = true;
				break;
			}
		}
		m_uiBtnAllSend.ButtonEnable(bActive);
	}
	
	//	게임 친구 리스트 업데이트
	public void RemoveGameListItem(int nFriendUID)
	{
		RemoveItem(nFriendUID);
		
		if(m_uiFriendNum)
		{
			// Count after removal, shown against the same friend limit.
			m_uiFriendNum.text = m_listFriendInfo.Count.ToString() + " / " + JData.Statics.m_byFriendMaxCount.ToString();
		}
	}
	
	public FriendSortType GetCurSortType()
	{
		return m_eCurSortType;
	}
	
	public int GetGameFriendCount()
	{
		return m_listFriendInfo.Count;
	}
}
