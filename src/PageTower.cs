/*
 * Shows the tower mode page: a vertical scroll list with one item per tower floor, and a
 * bottom-left block with the current floor, the cleared floors and the daily challenge count.
 * Awake caches the widgets, sets the PVP list state to eTower and fills the floor labels, and
 * OnDestroy sets the state back to eDefault. OnOpen sets the dungeon type and the challenge count,
 * and OnFocus rebuilds the list. focusToCurFloor works as a frame counter: Awake sets it to 1, the
 * first LateUpdate makes it 2, and the next Update scrolls to the current floor once and sets it
 * to 0.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class PageTower : GUIPage
{
    UIScrollBar m_scrollBar;
    UIScrollView m_scrollView;
    UIDragScrollView m_dragScrollView;
    List<TowerListItem> mListTower = new List<TowerListItem>();
    UISprite spOutline;
    UILabel lbFloorNow;
    UILabel lbFloorClear;
    UILabel lbChallengeCnt;
    UILabel lbDescNow;
    UILabel lbDescClear;
    UILabel lbDescChallengeCnt;
    UILabel lbDescChallengeCnt_Frame;

    int floorCnt;
    float timeToShowInfo;

    public float curFloor
    {
        get
        {
            if(m_scrollBar==null)
            {
                return 0f;
            }

            // Maps the scrollbar value to a range from 20 down to 0: a value of 0.25 gives 15.
            return 20f - (m_scrollBar.value*20f);
        }
    }

    float m_fItemHeight = 220;

    int focusToCurFloor;

    public float moveRate = 0.1f;

    void Awake()
    {
        keyEscape = "page_close";

        Info.pgTower = this;

        Info.m_ePVPState = PagePVPList.EState.eTower;

        Transform trGrpTower = transform.FindChild("GrpTower");

        m_dragScrollView = Any.GetChild<UIDragScrollView>(trGrpTower, "UIDragScrollView");
        m_scrollView = Any.GetChild<UIScrollView>(m_dragScrollView.transform, "UIScrollView");
        m_scrollBar = Any.GetChild<UIScrollBar>(m_dragScrollView.transform, "VScroll");
        m_scrollView.numMaintainActivate = 7;

        mListTower.Clear();
        focusToCurFloor = 1;

        Transform trMenuBottomLeft = transform.FindChild("MenuBottomLeft");

        spOutline = Any.GetChild<UISprite>(trMenuBottomLeft, "Outline");
        lbFloorNow = Any.GetChild<UILabel>(trMenuBottomLeft, "FloorNow");
        lbFloorClear = Any.GetChild<UILabel>(trMenuBottomLeft, "FloorClear");
        lbChallengeCnt = Any.GetChild<UILabel>(trMenuBottomLeft, "ChallengeCnt");
        lbDescNow = Any.GetChild<UILabel>(trMenuBottomLeft, "DescNow");
        lbDescClear = Any.GetChild<UILabel>(trMenuBottomLeft, "DescClear");
        lbDescChallengeCnt = Any.GetChild<UILabel>(trMenuBottomLeft, "DescChallengeCnt");

        Transform trCompass = transform.FindChild("MenuTopLeft");
        lbDescChallengeCnt_Frame = Any.GetChild<UILabel>(trCompass.FindChild("FrameCompassTower"), "RemainCnt");

        // A floor above 100 shows the finished text in place of a number and hides the description
        // under it.
        if (Info.m_sCurTowerFloor > 100)
        {
            lbFloorNow.text = Strings.GetSTR("UI0753");     // 탑등반 종료
            lbDescNow.gameObject.SetActive(false);
        }
        else
        {
            lbFloorNow.text = Info.m_sCurTowerFloor.ToString();
            lbDescNow.gameObject.SetActive(true);
        }

        lbDescClear.text = Strings.GetSTR((Info.m_sCurTowerFloor == 1) ? "UI0743" : "UI0742");
        
        // Example: floor 1 shows nothing, floor 2 shows "1", floor 37 shows "1~36", and any floor
        // above 100 shows "1~100".
        if(Info.m_sCurTowerFloor == 1)
        {
            // 아직 클리어 층이 없어서 영문에서 none이 필요함. 없는 없이 텍스트 넣기로 처리
            lbFloorClear.text = string.Empty;
        }
        else if(Info.m_sCurTowerFloor == 2)
        {
            lbFloorClear.text = "1";
        }
        else if(Info.m_sCurTowerFloor > 100)
        {
            lbFloorClear.text = "1~" + 100;
        }
        else
        {
            lbFloorClear.text = "1~" + (Info.m_sCurTowerFloor - 1);
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();

        // 탑 등반 모드로 Dunno 세팅
        Info.m_eCurDunType = JDict.EDunType.eDunTower;

        // 악보도전 횟수 설정
        RefreshChallengeCnt();
    }

    public override void OnFocus()
    {
        base.OnFocus();

        RefreshTowerList();
    }

    void OnDestroy()
    {
        Info.m_ePVPState = PagePVPList.EState.eDefault;
    }

    void AddBottom(Transform parent, float fPosY)
    {
        // Adds an extra "TowerListBlock" as a child of a list item, offset vertically by fPosY.
        GameObject go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("TowerListBlock"));
        go.name = "Dummy";
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(0, fPosY, 0);
    }

    public void RefreshTowerList()
    {
        floorCnt = JData.Dungeon.m_dictTowerDungeonInfo.Count;

        // The cast needs the dictionary's enumerator to support the non-generic
        // IDictionaryEnumerator, as Dictionary's enumerator does.
        IDictionaryEnumerator iter = (IDictionaryEnumerator)JData.Dungeon.m_dictTowerDungeonInfo.GetEnumerator();
        int ii = 0;
        iter.Reset();
        while (iter.MoveNext())
        {
            short sFloor = (short)iter.Key;
            JDict.JDictTowerDungeonInfo info = (JDict.JDictTowerDungeonInfo)iter.Value;

            if (ii >= mListTower.Count)
            {
                // Item ii sits at y = 220 × ii, so the first floor enumerated is at the bottom: ii
                // = 3 gives y = 660. The names count down from "{index:99}".
                float fx = m_fItemHeight * (ii);
                GameObject item = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("TowerListItem"));
                item.name = "{index:" + (99 - ii) + "}";
                item.transform.parent = m_scrollView.transform;
                item.transform.localPosition = new Vector3(0, fx, 0);

                UIDragScrollView dssv = item.AddComponent<UIDragScrollView>();
                dssv.scrollView = m_scrollView;

                mListTower.Add(item.GetComponent<TowerListItem>());

                // Adds a block 150 below the first item, and one 150 above the hundredth item,
                // which exists only when there are at least 100 entries.
                if (ii == 0)
                {
                    AddBottom(item.transform, -150);
                }
                else if(ii==99)
                {
                    AddBottom(item.transform, 150);
                }
            }

            // Runs on every refresh, so items that were created earlier take the latest floor
            // data.
            mListTower[ii].SetData(info);

            ii++;
        }
    }

    public void Update()
    {
        // The first Update records the start time. Alpha is the elapsed time minus 1 second,
        // capped at 1: at 1.5 seconds it is 0.5. The description labels get half of that. Once
        // alpha reaches 1, the -1 value stops the fade.
        if (timeToShowInfo == 0f)
        {
            timeToShowInfo = Time.unscaledTime;
        }
        else if (timeToShowInfo > 0f)
        {
            float delta = (Time.unscaledTime - timeToShowInfo) - 1f;
            float fAlpha = Mathf.Min(1f, delta * 1f);
            spOutline.alpha = fAlpha;
            lbFloorNow.alpha = fAlpha;
            lbFloorClear.alpha = fAlpha;
            lbChallengeCnt.alpha = fAlpha;
            lbDescNow.alpha = fAlpha*0.5f;
            lbDescClear.alpha = fAlpha*0.5f;
            lbDescChallengeCnt.alpha = fAlpha*0.5f;

            if (fAlpha >= 1f)
            {
                timeToShowInfo = -1f;
            }
        }
        
        if(focusToCurFloor==2)
        {
            float fCenter = m_fItemHeight * floorCnt;
            float fSliderHeight = (90f) / (300f+fCenter);
            // Example: with 100 floors and the player on floor 12, the value is 1 - 10/100 = 0.9.
            m_scrollBar.value = 1f-(float)(Info.m_sCurTowerFloor-2) / floorCnt;
            focusToCurFloor = 0;
        }
    }

    void RefreshChallengeCnt()
    {
        // 악보도전 횟수 표기
        string strCnt = Info.jAccountInfo.m_sTowerCount.ToString() + " / " + JData.Statics.m_byDayTowerCount;
		// Shows "used / daily maximum", such as "2 / 5", on both the bottom label and the compass
		// frame.
		lbChallengeCnt.text = strCnt;
		lbDescChallengeCnt_Frame.text = strCnt;
    }

    public void LateUpdate()
    {
        // Moving from 1 to 2 here delays the scroll jump until the Update of the following frame,
        // instead of the first frame.
        if (focusToCurFloor == 1)
            focusToCurFloor = 2;
    }
}
