/*
 * Facebook friend list group built on GroupFriendMgr. It switches its count labels and
 * login/logout buttons according to the Facebook login state. CheckFacebookState either requests
 * data through ExternalFBMgr or clears the list, and RefreshFacebookList shows a received list
 * with its count.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

using JClass;
using JLocal;

public class GroupFriendFacebookList : GroupFriendMgr
{
	private UILabel m_uiEmptyDesc;
	private UILabel m_uiFriendCnt;
	private UILabel m_uiFriendLabel;
	private GameObject m_objLoginBtn;
	private GameObject m_objLogoutBtn;
	
	private void Awake()
	{
		base.Awake();
		
		m_uiEmptyDesc = Any.GetChild<UILabel>(transform, "EmptyDesc");
		m_uiFriendCnt = Any.GetChild<UILabel>(transform, "FriendCnt");
		m_uiFriendLabel = Any.GetChild<UILabel>(transform, "LableFriend");

		Transform trLoginBtn = transform.FindChild("BtnLogin");
		if(true == trLoginBtn)
		{	m_objLoginBtn = trLoginBtn.gameObject;
		}
		Transform trLogoutBtn = transform.FindChild("BtnLogout");
		if(true == trLogoutBtn)
		{	m_objLogoutBtn = trLogoutBtn.gameObject;
		}
		
		// The logout button label is made from two localized strings joined by a space.
		UILabel uiLogout = Any.GetChild<UILabel>(trLogoutBtn.transform, "Label");
		uiLogout.text = Strings.GetSTR("UI0704") + " " + Strings.GetSTR("UI0701");
	}

	public void RefreshFacebookList(List<JFriendInfo> listInfo)
	{
		base.RefreshList(listInfo, ListType.eFacebook);
		
		m_uiFriendCnt.text = listInfo.Count.ToString();
		
		RefreshVisible();
	}
	
	private void RefreshVisible()
	{
		// The empty description is only set and shown when logged out; this method never hides it.
		if(FB.IsLoggedIn == false)
		{
			m_uiEmptyDesc.text = Strings.GetSTR("UI0968");
			m_uiEmptyDesc.gameObject.SetActive(true);
		}

		m_uiFriendCnt.gameObject.SetActive(FB.IsLoggedIn);
		m_uiFriendLabel.gameObject.SetActive(FB.IsLoggedIn);

		m_objLoginBtn.gameObject.SetActive(!FB.IsLoggedIn);
		m_objLogoutBtn.gameObject.SetActive(FB.IsLoggedIn);
	}
	
	public void CheckFacebookState()
	{
		if(FB.IsLoggedIn)
		{
			// Without a stored Facebook ID, the ID is requested first; with one, the friend list
			// is requested.
			if(string.IsNullOrEmpty(Info.jAccountInfo.m_strFacebookID))
			{
				ExternalFBMgr.obj.FacebookIdREQ();
			}
			else
			{
				ExternalFBMgr.obj.FacebookFriendList();
			}
			
		}
		else
		{
			ClearList();
		}
		
		RefreshVisible();
	}
}
