/*
 * Friend request group with two inside tabs, one for requests received and one for requests sent.
 * SetInsideTabType stores the tab and sends the matching server request.
 * RefreshGameFriendInviteList then uses the stored tab to choose the list type it passes to
 * GroupFriendMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

using JClass;
using JLocal;
using JNetSys;

public class GroupFriendGameInviteList : GroupFriendMgr
{
	private UILabel m_uiReqNum; // 친구 신청 갯수
	public enum InviteInsideTabType
	{
		eAccept	= 0,
		eRequest	= 1,
		eMax
	};
	
	InviteInsideTabType m_eCurTabType;
	
	public GroupFriendGameInviteList()
	{
		// eMax means no tab has been chosen yet; a refresh in that state passes ListType.eMax to
		// the base.
		m_eCurTabType = InviteInsideTabType.eMax;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_uiReqNum = Any.GetChild<UILabel>(transform, "Num");
	}
	
	public void SetInsideTabType(InviteInsideTabType eType)
	{
		m_eCurTabType = eType;
		
		switch(eType)
		{
		case InviteInsideTabType.eAccept:
			JNetSys.JNetClient.Obj.FriendListReqToMe_REQ();
			break;
		case InviteInsideTabType.eRequest:
			JNetSys.JNetClient.Obj.FriendListReqByMe_REQ();
			break;
		}
	}
	
	//	친구 신청 리스트 갱신
	public void RefreshGameFriendInviteList(List<JFriendInfo> listInfo)
	{
		ListType eListType = ListType.eMax;
		
		switch(m_eCurTabType)
		{
		case InviteInsideTabType.eAccept:
			eListType = ListType.eWaitAccept;
			break;
		case InviteInsideTabType.eRequest:
			eListType = ListType.eWaitRequest;
			break;
		}
		
		base.RefreshList(listInfo, eListType);
		
		if(m_uiReqNum)
		{
			// Shown as the count over the request limit; 3 requests against a limit of 20 reads 3
			// / 20.
			m_uiReqNum.text = listInfo.Count.ToString() + " / " + JData.Statics.m_byFriendReqMaxCount.ToString();
		}
	}
	
	//	친구 요청 리스트 업데이트
	public void RemoveInviteListItem(int nFriendUID)
	{
		RemoveItem(nFriendUID);
		
		if(m_uiReqNum)
		{
			// Recounts from the base list after removal, so the label reflects the item just
			// removed.
			m_uiReqNum.text = m_listFriendInfo.Count.ToString() + " / " + JData.Statics.m_byFriendReqMaxCount.ToString();
		}		
	}

	public InviteInsideTabType GetCurInsideTabType()
	{
		return m_eCurTabType;
	}
}
