/*
 * Drives a friend panel with two inside tabs: a friend list built by the base class, and an invite
 * page holding a reward list and a list of friends who can be invited. SetKakaoInsideTabType
 * records the tab in m_eCurTab, fills or requests that tab's data, syncs both toggles and calls
 * RefreshVisible so only the chosen tab's widgets show. The invite rows are built on the first
 * RefreshKakaoInviteList call, from reward data and KakaoFriends.Instance. Later calls only update
 * the count and reset the scroll. Awake must run before the other methods, because they all use
 * the widgets it looks up.
 */
using UnityEngine;
using System.Collections.Generic;

using ContainerSys;
using SceneSys;
using UserInfo;
using static JData;
using JDefine;
using ConstDefineData;

public class GroupFriendKakaoList : GroupFriendMgr
{
    /// <summary>
    /// Inside tabs of the panel; eMax sizes the toggle array and is the starting value of
    /// m_eCurTab, so no tab counts as current until one is chosen.
    /// </summary>
    public enum KakaoInsideTabType
    {
        eFriend = 0,
        eInvite,

        eMax,
    }
    
    private UILabel m_uiKakaoFriendCnt;

    private UILabel m_uiKakaoInviteCnt;
    private UIPanel m_scrollPanel_Reward;
    private UIPanel m_scrollPanel_Invite;
    private UIScrollView m_uiList_Reward;
    private UIScrollView m_uiList_Invite;
    /// <summary>
    /// One toggle per tab, indexed by the KakaoInsideTabType value.
    /// </summary>
    private UIToggle[] uiToggle;

    private KakaoInsideTabType m_eCurTab = KakaoInsideTabType.eMax;

    private Transform m_transInviteInfo = null;
    private Transform m_transInviteEmptyDesc = null;

    /// <summary>
    /// Never read or set in the shown code.
    /// </summary>
    private bool initFriendList = false;
    /// <summary>
    /// Set on the first RefreshKakaoInviteList call so the reward and invite rows are instantiated
    /// only once.
    /// </summary>
    private bool initInviteList = false;

    /// <summary>
    /// Invite count from the server, shown in m_uiKakaoInviteCnt and bumped by AddInviteCnt.
    /// </summary>
    private byte m_byInviteCnt = 0;

    /// <summary>
    /// Components of the invite rows, in creation order.
    /// </summary>
    private List<KakaoInviteListItem> m_listKakaoInvite = new List<KakaoInviteListItem>();
    /// <summary>
    /// Set by SetKakaoDictInfo and returned as the same reference by GetKakaoFriends.
    /// </summary>
    private Dictionary<int, string> m_dictKakaoFriend = new Dictionary<int, string>();

    protected override void Awake()
    {
        // Runs first so the base fields (m_transDraggablePanel, m_transEmptyUser, the friend
        // lists) exist before this panel uses them.
        base.Awake();

        uiToggle = new UIToggle[(int)KakaoInsideTabType.eMax];

        uiToggle[(int)KakaoInsideTabType.eFriend] = Any.GetChild<UIToggle>(transform, "ModeFriend");
        uiToggle[(int)KakaoInsideTabType.eInvite] = Any.GetChild<UIToggle>(transform, "ModeInvite");

        m_uiKakaoFriendCnt = Any.GetChild<UILabel>(transform, "FriendCnt");

        m_transInviteInfo = transform.FindChild("GroupInvite");

        // The count label lives inside the invite group, so it is hidden together with that group
        // by RefreshVisible.
        m_uiKakaoInviteCnt = Any.GetChild<UILabel>(m_transInviteInfo, "Num");

        // 보상목록
        Transform tempTrans = m_transInviteInfo.FindChild("DraggablePanel_Reward");

        m_scrollPanel_Reward = Any.GetChild<UIPanel>(tempTrans, "UIDraggablePanel");
        m_uiList_Reward = Any.GetChild<UIScrollView>(tempTrans, "UIDraggablePanel");
        // Each list sets its own numMaintainActivate value: 5 here and 6 for the invite list.
        m_uiList_Reward.numMaintainActivate = 5;

        // 초대목록
        tempTrans = m_transInviteInfo.FindChild("DraggablePanel_Invite");

        m_scrollPanel_Invite = Any.GetChild<UIPanel>(tempTrans, "UIDraggablePanel");
        m_uiList_Invite = Any.GetChild<UIScrollView>(tempTrans, "UIDraggablePanel");
        m_uiList_Invite.numMaintainActivate = 6;
        // Shown later only when the friend source has no entries at all.
        m_transInviteEmptyDesc = tempTrans.FindChild("EmptyDesc");
    }

    public void RefreshKakaoList(List<JClass.JFriendInfo> listInfo)
    {
        // The base class clears and rebuilds the rows in the FrameFriendListItem slot chosen for
        // eKakao; the label below shows the raw entry count.
        base.RefreshList(listInfo, GroupFriendMgr.ListType.eKakao);
        
        m_uiKakaoFriendCnt.text = listInfo.Count.ToString();
    }

    public void RefreshKakaoInviteList(byte byCnt)
    {
        m_byInviteCnt = byCnt;
        m_uiKakaoInviteCnt.text = m_byInviteCnt.ToString();

        // Resets both lists to their reset scroll position on every call, before the guard, so
        // reopening the tab always starts at the top.
        m_uiList_Reward.SetDragAmount(m_uiList_Reward.relativePositionOnReset.x, m_uiList_Reward.relativePositionOnReset.y, false);
        m_uiList_Invite.SetDragAmount(m_uiList_Invite.relativePositionOnReset.x, m_uiList_Invite.relativePositionOnReset.y, false);

        if (initInviteList)
            return;

        initInviteList = true;

        // 초대 보상목록
        float offset_y = 0f;
        List<GameObject> listItem = new List<GameObject>();

        int idx = 0;

        // On the first entry the loop adds an extra row for the fixed invite reward before the row
        // for that entry, so a dictionary of N entries gives N + 1 rows. An empty dictionary gives
        // none.
        foreach (var iter in JData.Reward.dictRewardKakaoInviteInfo)
        {
            GameObject objRewardListItem = null;


            KakaoRewardListItem listItem_Inviter = null;
            if (idx == 0)
            {
                objRewardListItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("KakaoRewardListItem"));
                objRewardListItem.name = "{index:" + idx + "}";
                objRewardListItem.transform.parent = m_uiList_Reward.transform;
                objRewardListItem.AddComponent<UIDragScrollView>().scrollView = m_uiList_Reward;

                listItem.Add(objRewardListItem);

                listItem_Inviter = objRewardListItem.GetComponent<KakaoRewardListItem>();
                // If the prefab lacks the component, the row has already been parented and listed
                // but gets no data, and idx is not advanced.
                if (listItem_Inviter == null)
                    continue;

                Transform tempTrans = objRewardListItem.transform.FindChild("background");
                if (tempTrans)
                {
                    UISprite uiSprite_BG = tempTrans.GetComponent<UISprite>();
                    if (uiSprite_BG)
                    {
                        // Row spacing is the first row's background height plus a 6 unit gap, so
                        // every row in the list is assumed to be as tall as the first.
                        offset_y = uiSprite_BG.localSize.y + 6f;
                    }
                }

                JDict.JDictRewardBaseInfo tmpInfo = JData.Reward.GeteFixedRewardInfoByPostType(JDict.EPostType.eInvite);
                if (tmpInfo != null)
                {
                    listItem_Inviter.SetData(0, tmpInfo);
                }

                idx++;
            }

            objRewardListItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("KakaoRewardListItem"));
            objRewardListItem.name = "{index:" + idx + "}";
            objRewardListItem.transform.parent = m_uiList_Reward.transform;
            objRewardListItem.AddComponent<UIDragScrollView>().scrollView = m_uiList_Reward;

            listItem.Add(objRewardListItem);

            KakaoRewardListItem listItem_Friend = objRewardListItem.GetComponent<KakaoRewardListItem>();
            if (listItem_Friend == null)
                continue;

            // Dictionary entries are passed as key and value. The inviter row above is given index
            // 0 and the info fixed for the eInvite post type.
            listItem_Friend.SetData(iter.Key, iter.Value);

            idx++;
        }

        float pos_x = -10f;
        float pos_y;
        // Puts the first row's centre half a row below the clip region's top edge. Example: clip y
        // 0, height 400, spacing 100 gives pos_y 150 and rows at 150, 50 and -50.
        pos_y = m_scrollPanel_Reward.baseClipRegion.y + (m_scrollPanel_Reward.baseClipRegion.w - offset_y) * 0.5f;
        for (int i = 0; i < listItem.Count; i++)
        {
            Transform tempTrans = listItem[i].transform;
            Vector3 temp = Vector3.zero;
            temp.x += pos_x;
            // Same as temp.y = pos_y - i * offset_y, so each row sits one spacing below the one
            // before.
            temp.y -= -pos_y + i * offset_y;
            tempTrans.localPosition = temp;
        }

        // The list of row objects is reused for the invite rows, so it is emptied here to keep the
        // reward rows out of the second layout pass.
        listItem.Clear();


        // The empty note depends on the full friend count, so it stays hidden even when every
        // friend is skipped below for lacking a hashed id.
        m_transInviteEmptyDesc.gameObject.SetActive(KakaoFriends.Instance.friends.Count == 0);
        idx = 0;
        foreach (var iter in KakaoFriends.Instance.friends)
        {
            // Friends without a hashedTalkUserId get no row. idx counts only the rows made, so row
            // names stay consecutive.
            if (string.IsNullOrEmpty(iter.hashedTalkUserId))
                continue;

            {
                GameObject objKakaoInviteListItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("KakaoInviteListItem"));
                objKakaoInviteListItem.name = "{index:" + idx + "}";
                objKakaoInviteListItem.transform.parent = m_uiList_Invite.transform;
                objKakaoInviteListItem.AddComponent<UIDragScrollView>().scrollView = m_uiList_Invite;

                listItem.Add(objKakaoInviteListItem);

                KakaoInviteListItem listItem_Friend = objKakaoInviteListItem.GetComponent<KakaoInviteListItem>();
                if (listItem_Friend)
                {
                    listItem_Friend.SetData(iter.userid, iter.nickname, iter.profileImageUrl);
                }

                // Added even when the component lookup above failed.
                m_listKakaoInvite.Add(listItem_Friend);

                // Spacing is taken from the first invite row. If no row is made, offset_y keeps
                // the reward list's spacing, but there is then nothing to place.
                if (idx == 0)
                {
                    Transform tempTrans = objKakaoInviteListItem.transform.FindChild("background");
                    if (tempTrans)
                    {
                        UISprite uiSprite_BG = tempTrans.GetComponent<UISprite>();
                        if (uiSprite_BG)
                        {
                            offset_y = uiSprite_BG.localSize.y + 6f;
                        }
                    }
                }

                idx++;
            }
        }

        pos_x = -10f;
        // Same layout rule as the reward list, measured against the invite panel's clip region.
        pos_y = m_scrollPanel_Invite.baseClipRegion.y + (m_scrollPanel_Invite.baseClipRegion.w - offset_y) * 0.5f;
        for (int i = 0; i < listItem.Count; i++)
        {
            Transform tempTrans = listItem[i].transform;
            Vector3 temp = Vector3.zero;
            temp.x += pos_x;
            temp.y -= -pos_y + i * offset_y;
            tempTrans.localPosition = temp;
        }
    }

    public void AddInviteCnt()
    {
        // byte arithmetic in C#'s default unchecked context wraps, so 255 plus one shows 0.
        m_byInviteCnt++;
        m_uiKakaoInviteCnt.text = m_byInviteCnt.ToString();
    }

    /// <summary>
    /// Empties the invite component list and destroys every row under both scroll views. It does
    /// not reset initInviteList.
    /// </summary>
    private void ClearInviteList()
    {
        if (m_uiList_Reward == null || m_uiList_Invite == null)
        {
            return;
        }

        if (m_listKakaoInvite.Count > 0)
        {
            m_listKakaoInvite.Clear();
        }

        // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed during
        // the loop and every child is visited.
        for (int i = 0; i < m_uiList_Reward.transform.childCount; i++)
        {
            Destroy(m_uiList_Reward.transform.GetChild(i).gameObject);            
        }
        
        for (int i = 0; i < m_uiList_Invite.transform.childCount; i++)
        {
            Destroy(m_uiList_Invite.transform.GetChild(i).gameObject);
        }
    }

    public void SetKakaoInsideTabType(KakaoInsideTabType eType)
    {
        m_eCurTab = eType;

        switch (eType)
        {
            case KakaoInsideTabType.eFriend:
                {
                    // Builds two JFriendInfo entries with random numbers and fixed names, and
                    // shows them through RefreshKakaoList.
                    List<JClass.JFriendInfo> listFriendInfo = new List<JClass.JFriendInfo>();

                    for (int i = 0; i < 2; i++)
                    {
                        JClass.JFriendInfo info = new JClass.JFriendInfo();
                        info.m_nAccountUID = Random.Range(0, 255);
                        info.m_nAccountExp = Random.Range(100, 400);
                        info.m_byFriendCount = (byte)Random.Range(1, 30);
                        info.m_nGiftRemainSec = 0;
                        info.m_sLastConnectTime = (short)Random.Range(1, 200);
                        info.m_strGuildName = (i == 0) ? "Guild" : "Test";
                        info.m_strNick = (i == 0) ? "Nick" : "TestNick";
                        info.m_sUnitID = (short)Random.Range(1, 199);
                        listFriendInfo.Add(info);
                    }

                    RefreshKakaoList(listFriendInfo);
                }
                break;
            case KakaoInsideTabType.eInvite:
                // The invite tab's data comes from the server reply to this request. Nothing is
                // built here.
                JNetSys.JNetClient.Obj.InviteKakaoCount_REQ();
                break;
        }

        // Both toggles are set on each call so exactly the matching one is on; eMax turns both
        // off.
        uiToggle[(int)KakaoInsideTabType.eFriend].value = (eType == KakaoInsideTabType.eFriend);
        uiToggle[(int)KakaoInsideTabType.eInvite].value = (eType == KakaoInsideTabType.eInvite);

        RefreshVisible();
    }

    private void RefreshVisible()
    {
        // Base-class list widgets show only on the friend tab. The empty-user note also needs the
        // base's stored list to be empty.
        m_transDraggablePanel.gameObject.SetActive(m_eCurTab == KakaoInsideTabType.eFriend);
        m_transEmptyUser.gameObject.SetActive((m_eCurTab == KakaoInsideTabType.eFriend) && (m_listFriendInfo.Count == 0));
        m_uiKakaoFriendCnt.gameObject.SetActive(m_eCurTab == KakaoInsideTabType.eFriend);
        m_transInviteInfo.gameObject.SetActive(m_eCurTab == KakaoInsideTabType.eInvite);
    }

    /// <summary>
    /// Finds the friend by account UID, stores the new remaining gift time and refreshes that row's
    /// button. Relies on m_listFriendInfo and m_listFriendItem sharing indices. If no UID matches,
    /// nothing changes.
    /// </summary>
    public void RefreshSendPointBtn(int nFriendUID, int nRemainTime)
    {
        for (int i = 0; i < m_listFriendInfo.Count; i++)
        {
            if (m_listFriendInfo[i].m_nAccountUID == nFriendUID)
            {
                m_listFriendInfo[i].m_nGiftRemainSec = nRemainTime;
                m_listFriendItem[i].RefreshSendPointBtn(nRemainTime);
                break;
            }
        }
    }

    public void SetKakaoDictInfo(Dictionary<int, string> dictFriends)
    {
        // The old dictionary is emptied before the field switches to the caller's one, so a
        // reference returned earlier by GetKakaoFriends becomes empty. The new dictionary is
        // stored as given, not copied.
        m_dictKakaoFriend.Clear();

        m_dictKakaoFriend = dictFriends;
    }

    public Dictionary<int, string> GetKakaoFriends()
    {
        return m_dictKakaoFriend;
    }

    public KakaoInsideTabType GetCurInsideTabType()
    {
        return m_eCurTab;
    }
}
