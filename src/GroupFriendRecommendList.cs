/*
 * Recommended friend list with a nickname search box. It reuses the base list building with
 * eRecommend and hides the search-miss note whenever the list is refreshed. OnSubmit checks the
 * typed nickname's length and sends a search request. Results come back through
 * RefreshRecommendFriendList.
 */
using UnityEngine;
using System.Collections.Generic;

using ContainerSys;
using SceneSys;
using UserInfo;
using static JData;
using JDefine;
using ConstDefineData;

public class GroupFriendRecommendList : GroupFriendMgr
{
    private UIInput m_uiInput;
    private Transform m_transEmptySearch;


    protected override void Awake()
    {
        base.Awake();

        Transform info = transform.FindChild("Info");

        // Missing Info or ChatInput returns early, leaving both the input and the search-miss note
        // null. The methods below check for that.
        if(info == null)
        {
            return;
        }

        info = info.FindChild("ChatInput");

        if( info == null)
        {
            return;
        }

        m_uiInput = Any.GetChild<UIInput>(info, "Input");
        m_transEmptySearch = transform.FindChild("EmptySearchDesc");
    }

    public void RefreshRecommendFriendList(List<JClass.JFriendInfo> listInfo)
    {
        RefreshList(listInfo, ListType.eRecommend);

         // A fresh result list always hides the no-search-result note.
         ActiveEmptySearchDesc(false);
    }

    public void ActiveEmptySearchDesc(bool bActive)
    {
        if (m_transEmptySearch != null && m_transEmptySearch.gameObject.activeSelf != bActive)
        {
            m_transEmptySearch.gameObject.SetActive(bActive);
        }
    }

    public void OnSubmit()
    {
        if (m_uiInput == null)
        {
            return;
        }

        if (m_uiInput.value.Length == 0)
        {
            return;
        }

        // 닉네임 검색
        int minLengh = 8;

        // 길이 8->12자로 확장
        minLengh = 12;

        // A 12 character nickname is sent; 13 characters shows the UI0394 message and sends
        // nothing.
        if (m_uiInput.value.Length > minLengh)
        {
            JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0394"));
            return;
        }

        JNetSys.JNetClient.Obj.FriendNickSearch_REQ(m_uiInput.value);

        // The box is cleared only after a request is sent, so a rejected nickname stays in place
        // for editing.
        m_uiInput.value = string.Empty;
    }
}
