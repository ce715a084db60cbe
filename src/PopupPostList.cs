/*
 * Mailbox popup that splits a list of posts into an item tab and a coupon tab and builds one
 * scrolled row per post. OnOpen sends a post list request. DivideList partitions a received list
 * by reward type and shows the current tab, defaulting to items. RefreshPostList destroys the old
 * rows and creates new ones, stacking them down from the top of the panel's clip region. SortList
 * reorders the current tab's list in place and rebuilds it. RemoveItem drops one post by UID.
 * m_listPostInfo refers to whichever list was last displayed, and m_listPostContent holds that
 * list's row components in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPostList : GUIPage
{
    UILabel     m_uiPostCnt;

    UIScrollView    m_uiList;
    UIPanel         m_scrollPanel;
    Transform   m_transGetAllBtn;
    Transform   m_transModeItemNewIcon;
    Transform   m_transModeCouponNewIcon;
    Transform   m_transBtnCouponUse;
    /// <summary>
    /// Placeholder shown while the displayed list has no posts.
    /// </summary>
    GameObject  objEmpty;

    GameObject  m_objAscendIcon;
    GameObject  m_objDescendIcon;

    List<JClass.JPostList>          m_listItem;
    List<JClass.JPostList>          m_listCoupon;
    /// <summary>
    /// Holds the list last passed to RefreshPostList, usually the same object as m_listItem or
    /// m_listCoupon. Removing from it therefore removes from that tab's list too.
    /// </summary>
    List<JClass.JPostList>          m_listPostInfo;
    List<PostListItem>              m_listPostContent;

    public enum EListType
    {
        eItem = 0,
        eCoupon,

        eMax,
    };
    /// <summary>
    /// eMax means no tab has been chosen yet; DivideList then opens the item tab.
    /// </summary>
    EListType m_eCurListType = EListType.eMax;

    public enum ESortType
    {
        eReward = 0,
        eTime,
        eReverseTime,
        eItem,

        eMax,
    };
    ESortType m_eCurSortType = ESortType.eMax;

    void Awake()
    {
        Info.puPostList = this;

        Transform scrollPanel = this.transform.FindChild("DraggablePanel");
        if (scrollPanel)
        {
            m_uiList = scrollPanel.GetChild<UIScrollView>("UIDraggablePanel");
            m_uiList.numMaintainActivate = 5;
            m_scrollPanel = scrollPanel.GetChild<UIPanel>("UIDraggablePanel");
        }

        m_transGetAllBtn = this.transform.FindChild("BtnGetAllPost");

        Transform modeBtn = this.transform.FindChild("ModeItem");
        if (modeBtn)
        {
            m_transModeItemNewIcon = modeBtn.FindChild("NewIcon");
        }

        modeBtn = this.transform.FindChild("ModeCoupon");
        if (modeBtn)
        {
            m_transModeCouponNewIcon = modeBtn.FindChild("NewIcon");
        }

        objEmpty = this.transform.FindChild("Empty").gameObject;

        Transform sortBtn = this.transform.FindChild("BtnSortTime");
        if (sortBtn)
        {
            m_objAscendIcon = sortBtn.FindChild("AscendIcon").gameObject;
            m_objDescendIcon = sortBtn.FindChild("DescendIcon").gameObject;
        }

        m_transBtnCouponUse = this.transform.FindChild("BtnCouponUse");

        m_uiPostCnt = this.transform.GetChild<UILabel>("Count");

        m_listItem = new List<JClass.JPostList>();
        m_listCoupon = new List<JClass.JPostList>();
        m_listPostInfo = new List<JClass.JPostList>();
        m_listPostContent = new List<PostListItem>();
    }

    public override void OnOpen()
    {
        base.OnOpen();

        // new icon 체크
        ActiveNewIcon(Info.newPost, Info.newCoupon);

        // Only sends the request. Rows are built when DivideList is given the list.
        JNetSys.JNetClient.Obj.PostList_REQ();
    }

    public override void OnClose()
    {
        base.OnClose();

        if (Info.pgHome != null)
        {
            // Closing clears the home page post icon and both new flags, so reopening shows no new
            // icons until the flags are set again.
            Info.pgHome.ActiveNewIcon(PageHome.NewIconType.ePost, false);
        }

        Info.newPost = false;
        Info.newCoupon = false;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        if (m_transBtnCouponUse != null)
        {
            // The coupon-use button is hidden whenever Info.overVersion is true.
            m_transBtnCouponUse.gameObject.SetActive(!Info.overVersion);
        }
    }

    public void DivideList(List<JClass.JPostList> listInfo)
    {
        // A null list leaves both tabs as they were.
        if (null == listInfo)   { return; }

        // The lists are cleared first, so repeated calls replace the contents rather than append
        // to them.
        m_listItem.Clear();
        m_listCoupon.Clear();
        m_listPostInfo.Clear();

        for (int i = 0; i < listInfo.Count; ++i)
        {
            // 조각 & 용병 옵션상자
            if ( listInfo[i].m_byRewardType == 5       || 
                 listInfo[i].m_byRewardType == 6       ||
                 listInfo[i].m_byRewardType == 43      ||
                (listInfo[i].m_byRewardType >= 19  && listInfo[i].m_byRewardType <= 38))
            {
                m_listCoupon.Add(listInfo[i]);
            }   
            else
            {
                m_listItem.Add(listInfo[i]);
            }
        }

        // Keeps the tab the user was on when the list is refreshed.
        SetListType( m_eCurListType == EListType.eMax ? EListType.eItem : m_eCurListType);
    }

    void ActiveNewIcon(bool bActiveItem, bool bActiveCoupon)
    {
        if (m_transModeItemNewIcon == null || m_transModeCouponNewIcon == null)
        {
            return;
        }

        m_transModeItemNewIcon.gameObject.SetActive(bActiveItem);
        m_transModeCouponNewIcon.gameObject.SetActive(bActiveCoupon);
    }

    public void ActiveGetAllBtn(bool bActive)
    {
        if (m_transGetAllBtn != null)
        {
            // Calls SetActive only when the state actually differs.
            if (m_transGetAllBtn.gameObject.activeSelf == !bActive)
            {
                m_transGetAllBtn.gameObject.SetActive(bActive);
            }
        }
    }

    /// <summary>
    /// 아이템, 쿠폰 버튼 눌려있는 상태 전달
    /// </summary>
    /// <param name="eType">eItem=item</param>
    public void SetListType(EListType eType)
    {
        m_eCurListType = eType;

        switch (m_eCurListType)
        {
            case EListType.eItem:
                RefreshPostList(m_listItem);
                break;

            case EListType.eCoupon:
                RefreshPostList(m_listCoupon);
                break;
        }

        // The get-all button appears only on the item tab.
        ActiveGetAllBtn(eType == EListType.eItem);
    }

    void RefreshPostList(List<JClass.JPostList> listInfo)
    {
        // Old rows are removed even when the new list is null.
        ClearList();

        if (null == listInfo) { return; }

        m_listPostInfo = listInfo;
        objEmpty.SetActive(m_listPostInfo.Count == 0);

        // Scrolls back to the reset position before rebuilding.
        m_uiList.SetDragAmount(m_uiList.relativePositionOnReset.x, m_uiList.relativePositionOnReset.y, false);
        float fCellHeight = 0.0f;

        List<GameObject> listTransform = new List<GameObject>();
        for (int i = 0; i < listInfo.Count; ++i)
        {
            GameObject obj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("PostListItem"));
            // RemoveItem finds a row by this index name.
            obj.name = "{index:" + i + "}";
            obj.transform.parent = m_uiList.transform;
            (obj.AddComponent<UIDragScrollView>()).scrollView = m_uiList;

            listTransform.Add(obj);

            PostListItem comObj = obj.GetComponent<PostListItem>();
            if (comObj)
            {
                comObj.SetData(listInfo[i], this);
            }

            m_listPostContent.Add(comObj);

            // Row pitch is taken from the first row's background height plus a 6-unit gap. If no
            // background sprite is found the pitch stays 0, and every row is placed at the same
            // height.
            if (0 == i)
            {
                Transform child = obj.transform.FindChild("background");
                if (child)
                {
                    UISprite uiSprite = child.GetComponent<UISprite>();
                    if (uiSprite)
                    {
                        fCellHeight = uiSprite.localSize.y + 6.0f;  // +6.0f is gap between lists.
                    }
                }
            }
        }

        const float fStartX         = -18.0f;
        // Puts the first row's centre half a cell below the top of the clip region. Example: clip
        // centre y 0, height 400 and a cell of 80 give 0 + (400-80)/2 = 160.
        float       fStartPositionY = m_scrollPanel.baseClipRegion.y + (m_scrollPanel.baseClipRegion.w - fCellHeight) * 0.5f;

        for (int j = 0; j < listTransform.Count; ++j)
        {
            Transform trans  = listTransform[j].transform;
            Vector3   vAsset = Vector3.zero;
            vAsset.x += fStartX;
            // This works out to y = start - j * cell. With the numbers above, the row at j = 2
            // sits at 160 - 160 = 0.
            vAsset.y -= -(fStartPositionY) + j * fCellHeight;

            trans.localPosition = vAsset;
        }

        PostCnt();
    }

    void PostCnt()
    {
        if (m_uiPostCnt != null)
        {
            // Counts posts in both tabs, not only the shown one, against the maximum.
            int nTotalCnt = m_listItem.Count + m_listCoupon.Count;
            m_uiPostCnt.text = nTotalCnt.ToString() + " / " + Info.nMaxPostCnt.ToString();
        }
    }

    void ClearList()
    {
        if (m_uiList == null)
        {
            return;
        }

        if (m_listPostContent.Count > 0)
        {
            m_listPostContent.Clear();
        }

        for (int i = 0; i < m_uiList.transform.childCount; ++i)
        {
            // Object.Destroy takes effect at the end of the frame, so childCount stays the same
            // while this loop walks the children by index.
            UnityEngine.Object.Destroy(m_uiList.transform.GetChild(i).gameObject);
        }
    }

    public void ClearInfo()
    {
        if (m_listItem.Count > 0)
        {
            m_listItem.Clear();
        }

        if (m_listPostInfo.Count > 0)
        {
            m_listPostInfo.Clear();
        }

        ClearList();
        PostCnt();
        objEmpty.SetActive(m_listPostInfo.Count == 0);
        ActiveNewIcon(Info.newPost, Info.newCoupon);
    }

    public void SortList(ESortType eType)
    {
        m_eCurSortType = eType;

        // Sorts the current tab's own list in place, so the order persists in that tab. With no
        // tab chosen, an empty new list is sorted.
        List<JClass.JPostList> listInfo = new List<JClass.JPostList>();
        switch (m_eCurListType)
        {
            case EListType.eItem:
                listInfo = m_listItem;
                break;

            case EListType.eCoupon:
                listInfo = m_listCoupon;
                break;
        }

        listInfo.Sort(delegate(JClass.JPostList x, JClass.JPostList y)
        {
            // eReward sorts by ascending reward type, eTime by ascending remaining time and
            // eReverseTime by descending remaining time. eItem matches no case and returns 0 for
            // every pair. List.Sort is unstable, so equal entries may change order.
            switch (eType)
            {
                case ESortType.eReward:
                    if (x.m_byRewardType < y.m_byRewardType)
                    {
                        return -1;
                    }
                    if (x.m_byRewardType > y.m_byRewardType)
                    {
                        return 1;
                    }
                    break;

                case ESortType.eTime:
                    if (x.m_nRemainTime < y.m_nRemainTime)
                    {
                        return -1;
                    }
                    if (x.m_nRemainTime > y.m_nRemainTime)
                    {
                        return 1;
                    }
                    break;

                case ESortType.eReverseTime:
                    if (x.m_nRemainTime > y.m_nRemainTime)
                    {
                        return -1;
                    }
                    if (x.m_nRemainTime < y.m_nRemainTime)
                    {
                        return 1;
                    }
                    break;
            }

            return 0;
        });

        // The ascending icon marks eTime; the descending icon marks eReverseTime and eReward.
        m_objAscendIcon.SetActive(eType == ESortType.eTime);
        m_objDescendIcon.SetActive(eType == ESortType.eReverseTime || eType == ESortType.eReward);

        RefreshPostList(listInfo);
    }

    public string MakePostNameVal(byte byRewardType, int nValue)
    {
        string strTitle = string.Empty;
        // Builds one of three title forms. Types 0, 1, 7, 8 and 15 give value then name. The
        // coupon set gives coupon text, then x, value and a unit string. Any other type gives
        // name, value and unit.
        if (byRewardType == 0 || byRewardType == 1 || byRewardType == 7 || byRewardType == 8 || byRewardType == 15)
        {
            strTitle = nValue.ToString() + " " + JData.GetMoneyTypeText((JClass.EMoneyType)byRewardType);
        }   // 성장 쿠폰
        else if (byRewardType == 6 || byRewardType == 5 || byRewardType == 43 || (byRewardType >= 19 && byRewardType <= 38))
        {
            strTitle = MakeUpgradeStepCoupon((JClass.EMoneyType)byRewardType) + " x " + nValue.ToString() + Strings.GetSTR("UI0217");//개
        }   // 게임머니 : 금화, 루비, 양면스티커, 랜덤박스
        else
        {
            strTitle = JData.GetMoneyTypeText((JClass.EMoneyType)byRewardType) + " " + nValue.ToString() + Strings.GetSTR("UI0217");//개
        }   // 아이템 조각 & 용병 옵션상자

        return strTitle;
    }

    string MakeUpgradeStepCoupon(JClass.EMoneyType eRewardType)
    {
        // Builds a prefix string, a step range and the type's name. Example: eItemCounpon_2_4
        // gives the prefix, then 2~4, a space and its name. A type not listed in the switch adds
        // an empty step.
        string strRet = Strings.GetSTR("UI0792");

        if (eRewardType == JClass.EMoneyType.eItemCoupon || eRewardType == JClass.EMoneyType.eUnitCoupon)
        {
            strRet += "3~6";
        }
        else    // 1~6 coupon
        {
            string strStep = string.Empty;
            switch(eRewardType)
            {
                case JClass.EMoneyType.eUnitCounpon_1:
                case JClass.EMoneyType.eItemCounpon_1:
                    strStep = "1";
                    break;

                case JClass.EMoneyType.eUnitCounpon_2:
                case JClass.EMoneyType.eItemCounpon_2:
                    strStep = "2";
                    break;

                case JClass.EMoneyType.eUnitCounpon_3:
                case JClass.EMoneyType.eItemCounpon_3:
                    strStep = "3";
                    break;

                case JClass.EMoneyType.eUnitCounpon_4:
                case JClass.EMoneyType.eItemCounpon_4:
                    strStep = "4";
                    break;

                case JClass.EMoneyType.eUnitCounpon_5:
                case JClass.EMoneyType.eItemCounpon_5:
                    strStep = "5";
                    break;

                case JClass.EMoneyType.eUnitCounpon_6:
                case JClass.EMoneyType.eItemCounpon_6:
                    strStep = "6";
                    break;
                    
                case JClass.EMoneyType.eUnitCounpon_1_3:
                case JClass.EMoneyType.eItemCounpon_1_3:
                    strStep = "1~3";
                    break;

                case JClass.EMoneyType.eUnitCounpon_2_4:
                case JClass.EMoneyType.eItemCounpon_2_4:
                    strStep = "2~4";
                    break;

                case JClass.EMoneyType.eUnitCounpon_2_5:
                case JClass.EMoneyType.eItemCounpon_2_5:
                    strStep = "2~5";
                    break;

                case JClass.EMoneyType.eUnitCounpon_4_6:
                case JClass.EMoneyType.eItemCounpon_4_6:
                    strStep = "4~6";
                    break;

                case JClass.EMoneyType.eUnitSelector_4:
                    strStep = "4";
                    break;
            }

            strRet += strStep;
        }

        strRet += " " + JData.GetMoneyTypeText(eRewardType);

        return strRet;
    }

    public void RemoveItem(long nUID)
    {
        int nRemoveIdx = -1;

        // Finds the first post with the UID and removes it from both parallel lists at the same
        // index.
        for (int i = 0; i < m_listPostInfo.Count; ++i)
        {
            if (m_listPostInfo[i].m_nPostUID == nUID)
            {
                m_listPostInfo.RemoveAt(i);
                m_listPostContent.RemoveAt(i);
                nRemoveIdx = i;
                break;
            }
        }

        if (nRemoveIdx > -1)
        {
            // Destroys the row by its index name. RefreshPostList then rebuilds all rows, which
            // renumbers the remaining names.
            string szCount = "{index:" + nRemoveIdx + "}";
            Transform removeTrans = m_uiList.transform.FindChild(szCount);
            if (removeTrans)
            {
                UnityEngine.Object.Destroy(removeTrans.gameObject);
            }
        }

        RefreshPostList(m_listPostInfo);

        // new icon 체크
        if (m_listPostInfo.Count == 0)
        {
            switch (m_eCurListType)
            {
                case EListType.eItem:
                    Info.newPost = false;
                    break;

                case EListType.eCoupon:
                    Info.newCoupon = false;
                    break;
            }

            ActiveNewIcon(Info.newPost, Info.newCoupon);
        }
    }

    public EListType GetCurListType()
    {
        return m_eCurListType;
    }

    public ESortType GetCurSortType()
    {
        return m_eCurSortType;
    }
}
