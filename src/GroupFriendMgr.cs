/*
 * Base for the friend list panels: it turns a list of JFriendInfo into rows under one scroll view
 * and lays them out top-down. RefreshList is the core. It clears old rows, creates one
 * FrameFriendListItem per entry, keeps only the child slot matching the ListType, fills it, places
 * the rows and sets the empty-list note. m_listFriendInfo and m_listFriendItem are meant to stay
 * index-aligned, and RemoveItem and subclasses depend on that. Subclasses call base.Awake before
 * using these fields.
 */
using UnityEngine;
using System.Collections.Generic;

using JDefine;

public class GroupFriendMgr : MonoBehaviour
{
    /// <summary>
    /// Chooses which slot child of the row prefab is kept and which empty-list text is shown. eMax
    /// has no slot.
    /// </summary>
    public enum ListType
    {
        eGameFriend = 0,
        eWaitAccept,
        eWaitRequest,
        eRecommend,
        eRecommender,
        eKakao,
        eFacebook,

        eMax,
    }

    private UIScrollView m_uiList;
    private UIPanel m_scrollPanel;
    private UILabel m_uiEmptyUser;

    protected Transform m_transEmptyUser;

    /// <summary>
    /// Remembered so RemoveItem can rebuild with the same type.
    /// </summary>
    protected ListType m_eCurListType;

    protected Transform m_transDraggablePanel;

    /// <summary>
    /// Holds the caller's list by reference after RefreshList, so RemoveItem's removals change the
    /// caller's list too.
    /// </summary>
    protected List<JClass.JFriendInfo> m_listFriendInfo;
    /// <summary>
    /// Row components in the same order as m_listFriendInfo.
    /// </summary>
    protected List<FriendListItem> m_listFriendItem;

    protected virtual void Awake()
    {
        // Lookups inside run only if the panel exists, so m_uiList and m_scrollPanel stay null
        // without it.
        m_transDraggablePanel = transform.FindChild("DraggablePanel");
        if (m_transDraggablePanel)
        {
            m_uiList = Any.GetChild<UIScrollView>(m_transDraggablePanel, "UIDraggablePanel");
            m_uiList.numMaintainActivate = 5;
            m_scrollPanel = Any.GetChild<UIPanel>(m_transDraggablePanel, "UIDraggablePanel");
        }

        m_uiEmptyUser = Any.GetChild<UILabel>(transform, "EmptyDesc");
        m_transEmptyUser = transform.FindChild("EmptyDesc");

        m_listFriendInfo = new List<JClass.JFriendInfo>();
        m_listFriendItem = new List<FriendListItem>();
    }

    protected virtual void RefreshList(List<JClass.JFriendInfo> listInfo, ListType eType)
    {
        m_eCurListType = eType;
        // Old rows go first. A null list then returns with no rows but leaves m_listFriendInfo and
        // the empty note as they were.
        ClearList();

        if (listInfo == null)
            return;

        m_listFriendInfo = listInfo;

        float offset_y = 0f;
        List<GameObject> listItem = new List<GameObject>();

        for (int i = 0; i < listInfo.Count; i++)
        {
            GameObject objFriendListItem = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameFriendListItem"));
            objFriendListItem.name = "{index:" + i + "}";
            objFriendListItem.transform.parent = m_uiList.transform;
            objFriendListItem.AddComponent<UIDragScrollView>().scrollView = m_uiList;

            Transform ActiveTrans = null;
            // Each row prefab carries every slot variant; the type picks one. If the slot is
            // missing, the row stays parented but is not placed or tracked.
            switch (eType)
            {
                case ListType.eGameFriend:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_Game");
                    break;
                case ListType.eWaitAccept:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_GameInvite_Accept");
                    break;
                case ListType.eWaitRequest:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_GameInvite_Request");
                    break;
                case ListType.eRecommend:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_Recommend");
                    break;
                case ListType.eRecommender:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_Recommender");
                    break;
                case ListType.eKakao:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_Kakao");
                    break;
                case ListType.eFacebook:
                    ActiveTrans = objFriendListItem.transform.FindChild("FriendSlot_Facebook");
                    break;
                default:
                    break;
            }

            if (ActiveTrans == null)
                continue;

            for (int k = 0; k < objFriendListItem.transform.childCount; k++)
            {
                Transform child = objFriendListItem.transform.GetChild(k);

                if (child == null)
                    continue;

                if (child == ActiveTrans)
                    continue;

                // All sibling slots are destroyed so only the chosen variant remains in the row.
                Destroy(child.gameObject);
            }

            ActiveTrans.gameObject.SetActive(true);
            listItem.Add(objFriendListItem);

            FriendListItem listItem_Friend = ActiveTrans.GetComponent<FriendListItem>();
            if (listItem_Friend != null)
            {
                listItem_Friend.SetData(listInfo[i], eType);
            }

            m_listFriendItem.Add(listItem_Friend);

            if (i == 0)
            {
                // Unlike the Kakao invite rows, spacing is read from a sprite on the row's root,
                // plus a 6 unit gap.
                UISprite uiSprite_BG = objFriendListItem.GetComponent<UISprite>();
                if (uiSprite_BG)
                {
                    offset_y = uiSprite_BG.localSize.y + 6f;
                }
            }
        }

        if (m_listFriendItem.Count > 0)
            m_listFriendItem[0].SetTutorialButton();

        // Accept, request and Kakao rows sit at x 0. All other types are shifted to x -10.
        float pos_x = eType == ListType.eWaitAccept || eType == ListType.eWaitRequest || eType == ListType.eKakao ? 0 : -10;
        float pos_y;
        // Centres the first row half a row below the clip top. Example: clip y 0, height 600,
        // spacing 100 gives rows at 250, 150, 50 and so on.
        pos_y = m_scrollPanel.baseClipRegion.y + (m_scrollPanel.baseClipRegion.w - offset_y) * 0.5f;
        for (int i = 0; i < listItem.Count; i++)
        {
            Transform tempTrans = listItem[i].transform;
            Vector3 temp = Vector3.zero;
            temp.x += pos_x;
            temp.y -= -pos_y + i * offset_y;
            tempTrans.localPosition = temp;
        }


        string tempStr = string.Empty;
        // Empty-list text key per type. eRecommend and eRecommender set no key.
        switch (eType)
        {
            case ListType.eGameFriend:
                tempStr = "UI0322";
                break;
            case ListType.eWaitAccept:
                tempStr = "UI0323";
                break;
            case ListType.eWaitRequest:
                tempStr = "UI0324";
                break;
            case ListType.eRecommend:
                break;
            case ListType.eKakao:
                tempStr = "UI0860";
                break;
            case ListType.eFacebook:
                tempStr = "UI0966";
                break;
        }

        if (m_uiEmptyUser != null)
        {
            m_uiEmptyUser.text = Strings.GetSTR(tempStr);
        }

        if (m_uiEmptyUser != null)
        {
            // The note shows only when the list given has no entries.
            m_transEmptyUser.gameObject.SetActive(listInfo.Count == 0);
        }
    }

    /// <summary>
    /// Removes the first friend with that account UID from both aligned lists, destroys its row by
    /// its "{index:k}" name, then rebuilds every row so names and positions close the gap. An
    /// unknown UID still triggers the rebuild.
    /// </summary>
    public void RemoveItem(int nUID)
    {
        int k = -1;
        for (int i = 0; i < m_listFriendInfo.Count; i++)
        {
            if (m_listFriendInfo[i].m_nAccountUID == nUID)
            {
                m_listFriendInfo.RemoveAt(i);
                m_listFriendItem.RemoveAt(i);
                k = i;
                break;
            }
        }

       if (k > -1)
       {
           string strName = "{index:" + k + "}";
           Transform removeTrans = m_uiList.transform.FindChild(strName);
           if (removeTrans)
           {
               Destroy(removeTrans.gameObject);
           }
       }

        RefreshList(m_listFriendInfo, m_eCurListType);

        // Emptying the pending-accept list clears the new-request flag and hides the new icon on
        // the friend list page if that page exists.
        if (m_listFriendInfo.Count == 0 && m_eCurListType == ListType.eWaitAccept)
        {
            Info.newReqFriend = false;
            if (Info.pgFriendList != null)
                Info.pgFriendList.ActiveNewIcon(Info.newReqFriend);
        }
    }

    public void ClearList()
    {
        if (m_uiList == null)
        {
            return;
        }

        // Only the row components are dropped. m_listFriendInfo is kept for callers such as
        // RemoveItem.
        if (m_listFriendItem.Count > 0)
        {
            m_listFriendItem.Clear();
        }

        // Destroy is deferred to the end of the frame, so childCount stays fixed and each child is
        // visited.
        for (int i = 0; i < m_uiList.transform.childCount; i++)
        {
            Destroy(m_uiList.transform.GetChild(i).gameObject);
        }
    }
}
