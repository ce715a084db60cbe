/*
 * Shows one guild's details in a popup: grade, name, master nickname, member count against the
 * limit, introduction, a join-request button and a scrolling list of members. SetGuildInfo is the
 * entry point. It fills the labels from a JGuildInfo, keys and enables the join button, then hands
 * the member list to RefreshList. RefreshList empties the scroll view through ClearList, creates
 * one GuildListItem per member and stacks the items top-down using the first item's background
 * height. Awake has to run first, since every widget reference is looked up there.
 */
using UnityEngine;
using System.Collections.Generic;
public class PopupGuildInfo : GUIPage
{
    public const string Name = "PopupGuildInfo";

    UILabel        m_uiGuildName;
    UILabel        m_uiMasterNick;
    UILabel        m_uiCurGuildNum;
    UILabel        m_uiIntroduce;

    FrameGuildGrade     m_frmGuildGrade;

    UIButtonMessage     m_uiBtnMsg;

    UIScrollView        m_uiList;
    UIPanel m_uiListPanel;
    List<GuildListItem> m_listContent;

    void Awake()
    {
        // Each panel lookup is null-checked, so a missing panel leaves the fields for its widgets
        // null instead of stopping Awake.
        Transform dragPanel = transform.FindChild("DraggablePanel");
        if( null != dragPanel)
        {
            m_uiList = Any.GetChild<UIScrollView>(dragPanel, "UIDraggablePanel");
            m_uiList.numMaintainActivate = 5;
            m_uiListPanel = Any.GetChild<UIPanel>(dragPanel, "UIDraggablePanel");
        }

        Transform infoPanel = transform.FindChild("InfoPanel");
        if( null != infoPanel)
        {
            Transform titlePanel = infoPanel.FindChild("TitlePanel");
            if( null != titlePanel)
            {
                m_uiGuildName   = Any.GetChild<UILabel>(titlePanel, "GuildName");
                m_uiMasterNick  = Any.GetChild<UILabel>(titlePanel, "MasterNick");

                m_frmGuildGrade = Any.GetChild<FrameGuildGrade>(titlePanel, "FrameGuildGrade");
            }

            Transform introduce = infoPanel.FindChild("IntroducePanel");
            if( null != introduce)
            {
                m_uiIntroduce   = Any.GetChild<UILabel>(introduce, "Desc");
            }
            m_uiCurGuildNum     = Any.GetChild<UILabel>(infoPanel, "CurNum");
        }

        m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnJoinReq");
        m_listContent = new List<GuildListItem>();
    }

    public void SetGuildInfo(JClass.JGuildInfo jInfo)
    {
        m_frmGuildGrade.SetData(jInfo.m_byGuildGrade);
        m_uiGuildName.text = jInfo.m_strGuildName;
        // 길드 마스터
        foreach (JClass.JGuildUserListInfo jGuildUser in jInfo.m_listGuildUserList)
        {
            // The master is the first member whose grade is 0; if no member has grade 0, the
            // nickname label keeps whatever text it had before.
            if (jGuildUser.m_byUserGrade == 0)
            {
                m_uiMasterNick.text = jGuildUser.m_strNick;
                break;
            }
        }

        // 길드원 수
        string sGuildUserCnt = jInfo.m_listGuildUserList.Count.ToString() + " / " + JData.Settings.GetGuildUserListMaxCount().ToString() + " ";
        // Reads as count, slash, limit and a trailing space; for example, 12 members against a
        // limit of 30 gives "12 / 30 ".
        m_uiCurGuildNum.text = sGuildUserCnt;
        // 길드 정보
        m_uiIntroduce.text = jInfo.m_strGuildIntro;

        // 가입 요청 버튼
        string[] eventKeys = new string[1] { jInfo.m_nGuildUID.ToString() };
        // The guild UID is passed as the only event key with the "join_guild" event.
        m_uiBtnMsg.SetEventKey("join_guild",eventKeys, null);

        bool bEnable = true;
        // 이미 길드에 가입했으면 버튼 비활성화
        if( Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1
            || (Info.bIsGuildJoinReqList && Info.bClickVisitGuildByJoinReqList) )
        {
            // The button is disabled when the account already has a guild (its guild UID is
            // anything but -1), or when both join-request flags on Info are set.
            bEnable = false;
        }
        m_uiBtnMsg.ButtonEnable(bEnable);

        RefreshList(jInfo.m_listGuildUserList);
    }

    private void RefreshList(List<JClass.JGuildUserListInfo> listInfo)
    {
        // ClearList runs before the null check, so passing null still empties the list and then
        // stops.
        ClearList();
        if( null == listInfo )
            return;

        // 스크롤 초기화
        m_uiList.SetDragAmount(m_uiList.relativePositionOnReset.x, m_uiList.relativePositionOnReset.y, false);

        // Stays 0 if the first item has no background sprite, and then every item is placed at the
        // same y.
        float itemHeight = 0.0f;
        List<GameObject> listItem = new List<GameObject>();

        for ( int i=0; i<listInfo.Count; ++i)
        {
            GameObject guildInfoListItem = GUIMgr.single.Create(
                ContainerSys.GUIContainer.single.GetGUI("GuildListItem")
                );

            // Items are named "{index:0}", "{index:1}" and so on, in member order.
            guildInfoListItem.name = "{index:" + i.ToString() + "}";
            guildInfoListItem.transform.parent = m_uiList.transform;

            // 드래그 스크롤의 이벤트를 받기위해 아래와 같은 컴포넌트를 붙인다.
            UIDragScrollView dragScroll = guildInfoListItem.AddComponent<UIDragScrollView>();
            dragScroll.scrollView = m_uiList;
            listItem.Add(guildInfoListItem);

            GuildListItem guildItem = guildInfoListItem.GetComponent<
                GuildListItem>();
            if (null != guildItem)
            {
                guildItem.SetData(listInfo[i], PageGuild.EListType.eGuildInfo);
            }

            // 첫번째 아이템 List 크기 계산용으로 저장
            if( 0 == i )
            {
                // The row height is measured once from the first item and reused for every row,
                // plus a 6-unit gap; for example, an 80-high background gives an 86-unit step.
                Transform bgTransform = guildInfoListItem.transform.FindChild("background");
                if(null != bgTransform)
                {
                    UISprite bgSprite = bgTransform.GetComponent<UISprite>();
                    if( null != bgSprite )
                    {
                        itemHeight = bgSprite.localSize.y + 6.0f;
                    }
                }
            }
        }

        // Works out to -17, the x offset shared by every row.
        float leftMagin = 20.0f - 37.0f;

        // Centers one row vertically in the panel's clip region: with a clip y of 0, a clip height
        // of 400 and an item height of 86, topMagin is 0 + (400 - 86) * 0.5 = 157.
        float topMagin = m_uiListPanel.baseClipRegion.y + (m_uiListPanel.baseClipRegion.w - itemHeight) * 0.5f;
        for(int i=0; i<listItem.Count; ++i)
        { 
            Transform itemTransform = listItem[i].transform;
            Vector3 itemPosition = Vector3.zero;
            itemPosition.x += leftMagin;
            // This equals topMagin - i * itemHeight, so with the numbers above row 0 sits at y 157
            // and row 1 at y 71.
            itemPosition.y -= -topMagin + (i * itemHeight);
            
            itemTransform.localPosition = itemPosition;
        }
    }
    private void ClearList()
    {
        if( null == m_uiList )
            return;

        if( m_listContent.Count > 0 )
            m_listContent.Clear();

        // Object.Destroy is deferred to the end of the frame, so childCount does not shrink during
        // this loop and every current child is visited.
        for ( int i=0; i<m_uiList.transform.childCount; ++i )
        {
            GameObject.Destroy(m_uiList.transform.GetChild(i).gameObject);
        }
    }
}
