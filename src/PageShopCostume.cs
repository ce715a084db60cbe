/*
 * Runs a costume shop page with two views. One is a grid of the unit types that have costumes. The
 * other is a preview with two horizontal strips: the player's units of the selected type, and that
 * type's costumes. Awake caches both views, works out where the strips begin and opens the list
 * view. Start fills the grid and resets the Info._selected* fields. ShowPreview rebuilds both
 * strips from Info._selectedCosInitial. Each rebuild reuses slot objects by index, creates any
 * that are missing and destroys the extra ones.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class PageShopCostume : GUIPage
{
    UIScrollView m_uiCostumeList;

    float m_fItemWidth;
    float m_fItemHeight;

    int m_nAlignAmount;

    /// <summary>
    /// The centre of the grid's top-left cell, in the costume scroll view's local space.
    /// </summary>
    protected Vector3 m_squareOne;

    List<FrameCosUnitSlot> mListCosUnitSlot;

    UIScrollView m_uiUnitScrView;
    UIScrollView m_uiCostumeScrView;
    UILabel m_uiEmpty;

    float m_fUnitWidth;
    protected float m_posUnitX;
    float m_fCostumeWidth;
    protected float m_posCostumeX;

    List<FrameCosUnitSlot> mListPreviewSlot;
    List<FrameCostumeSlot> mListCostumeSlot;

    Transform m_trPreview;
    Transform m_trList;

	/// <summary>
	/// Sets fixed slot sizes in UI units: unit slots are 176 wide, costume slots 196, and grid
	/// cells 176 by 216 in four columns.
	/// </summary>
	public PageShopCostume()
	{
		m_fUnitWidth = 176;
		m_fCostumeWidth = 196;
		mListPreviewSlot = new List<FrameCosUnitSlot>();
        mListCostumeSlot = new List<FrameCostumeSlot>();

        m_fItemWidth = 176;
        m_fItemHeight = 216;

        m_nAlignAmount = 4;

        mListCosUnitSlot = new List<FrameCosUnitSlot>();
	}

    void Awake_List(Transform trList)
    {        
        Transform trCostumeList = trList.FindChild("CostumeList");
        m_uiCostumeList = Any.GetChild<UIScrollView>(trCostumeList, "ScrollView");
        UIPanel panel = m_uiCostumeList.GetComponent<UIPanel>();
        // Puts the costume grid panel two depth levels above the list panel so that it draws on
        // top.
        panel.depth = trList.GetComponent<UIPanel>().depth + 2;

        // For an 800 by 600 panel: x = -400 + 88 = -312 and y = 300 - 108 = 192.
        m_squareOne = new Vector3( ((-1)*panel.width / 2) + (m_fItemWidth) / 2,
                                    (panel.height / 2) - (m_fItemHeight) / 2, 0);
    }

    public void ListInit()
    {
        if (m_uiCostumeList == null)
        {
            return;
        }

        int count = 0;

        // The grid order follows the enumeration order of m_dicInitialCostume.
        foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<short>> item in JData.Unit.m_dicInitialCostume)
        {
                // A slot is created only when none exists at this index, so calling ListInit again
                // reuses the existing slots.
                if (mListCosUnitSlot.Count <= count)
                {
                    // Index 5 gives row 1 and column 1, which lands one cell right of and one cell
                    // below m_squareOne.
                    int iRow = count / m_nAlignAmount;
                    int iCol = count - (iRow * m_nAlignAmount);

                    float fx = m_squareOne.x + (m_fItemWidth * iCol);
                    float fy = m_squareOne.y - (m_fItemHeight * iRow);

                    GameObject goCostumeSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameCosUnitSlot"));
                    goCostumeSlot.name = "{index:" + count + "}";
                    goCostumeSlot.transform.parent = m_uiCostumeList.transform;
                    goCostumeSlot.transform.localScale = new Vector3(1, 1, 1);
                    goCostumeSlot.transform.localPosition = new Vector3(fx, fy, 0);
                    goCostumeSlot.AddComponent<UIDragScrollView>().scrollView = m_uiCostumeList;

                    FrameCosUnitSlot script = goCostumeSlot.GetComponent<FrameCosUnitSlot>();
                    script.m_bSelectMode = true;

                    mListCosUnitSlot.Add(script);
                }

                string unitInitial = item.Key.ToLower();
                List<short> listUnitID = new List<short>();

                // When no unit uses the initial, count does not advance, so the next initial takes
                // over the same slot and grid position.
                if (!JData.Unit.m_dicInitialUnit.TryGetValue(unitInitial, out listUnitID) || listUnitID.Count <= 0)
                {
                    Debug.LogError("no unit can use this CostumeID! " + item.Key);
                    continue;
                }

                mListCosUnitSlot[count].resInitial = unitInitial;
                count++;
        }
    }

    void Awake_Preview(Transform trPreview)
    {
        Transform trList = trPreview.FindChild("UnitList");
        m_uiEmpty = Any.GetChild<UILabel>(trList, "empty");

        m_uiUnitScrView = Any.GetChild<UIScrollView>(trList, "ScrollView");
        UIPanel unitscrpanel = m_uiUnitScrView.GetComponent<UIPanel>();
        // Both strip panels get a fixed depth of 2.
        unitscrpanel.depth = 2;

        // The first unit slot's centre sits half a slot in from the left edge: a panel 900 wide
        // gives -450 + 88 = -362.
        m_posUnitX = -(unitscrpanel.width / 2) + (m_fUnitWidth / 2);
        
        Transform trCostume = trPreview.FindChild("PreviewList");
        m_uiCostumeScrView = Any.GetChild<UIScrollView>(trCostume, "ScrollView");
        UIPanel costumescrpanel = m_uiCostumeScrView.GetComponent<UIPanel>();
        costumescrpanel.depth = 2;

        m_posCostumeX = -(costumescrpanel.width / 2) + (m_fCostumeWidth / 2);
    }

    public void UnitListRefresh()
    {
        // ScrollView가 초기화 되기 전에 외부에서 호출했을 때 문제가 발생해서 예외처리 추가
        if (m_uiUnitScrView == null)
            return;

        // Collects the UIDs of owned units whose resource initial equals the selected one; units
        // with no dictionary entry are skipped.
        List<long> list = new List<long>();

        foreach (KeyValuePair<long, JClass.JUnitInfo> pair in Info.jAccountInfo.m_dictUnit)
        {
            JDict.JDictUnitInfo unitInfo = JData.Unit.GetUnitInfo((short)pair.Value.m_sUnitID);
            if (unitInfo == null)
                continue;

            // 같은 화이트리스트에 해당되는 코스튬만 표시한다 (Initial을 기준으로 판단한다)
			if( unitInfo.m_strResInitial == Info._selectedCosInitial )
                list.Add(pair.Key);
        }

        int i = 0;

        // list에 존재하는 UnitUID에 대해서 Slot이 미리 만들어져 있으면 리스트만 순환하면서 갱신시킨다
        foreach (long nUnitUID in list)
        {
            if (mListPreviewSlot.Count <= i)
            {
                // Spacing uses m_fItemWidth, which has the same value (176) as m_fUnitWidth.
                float fx = m_posUnitX + (m_fItemWidth * i);

                GameObject goCostumeSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameCosUnitSlot"));
                goCostumeSlot.name = "{index:" + i + "}";
                goCostumeSlot.transform.parent = m_uiUnitScrView.transform;
                goCostumeSlot.transform.localScale = new Vector3(1, 1, 1);
                goCostumeSlot.transform.localPosition = new Vector3(fx, 0, 0);
                goCostumeSlot.AddComponent<UIDragScrollView>().scrollView = m_uiUnitScrView;

                FrameCosUnitSlot script = goCostumeSlot.GetComponent<FrameCosUnitSlot>();

                mListPreviewSlot.Add(script);
            }

            // A UID of -1 gives the slot the selected initial instead of a unit.
            if (nUnitUID != -1)
            {				
                mListPreviewSlot[i].unitUID = nUnitUID;				
            }
            else
            {
				mListPreviewSlot[i].resInitial = Info._selectedCosInitial;
            }

            i++;
        }

        // Removes the extra slots from the end; i stays the same because RemoveAt shifts the next
        // slot into it.
        while (i < mListPreviewSlot.Count)
        {
            if (mListPreviewSlot[i].gameObject != null)
            {
                Destroy(mListPreviewSlot[i].gameObject);
            }
            mListPreviewSlot.RemoveAt(i);
        }

        // Moves the strip back to its reset position so that it begins at the first slot.
        m_uiUnitScrView.SetDragAmount(m_uiUnitScrView.relativePositionOnReset.x, m_uiUnitScrView.relativePositionOnReset.y, false);

		// 첫번째 슬롯의 EventKey를 실행시켜 준다.
		if(mListPreviewSlot.Count > 0)
		{
			// Replays the first slot's own UI message so that the first unit is selected without a
			// tap.
			EventSys.EventKey msg = new EventSys.EventKey();
			msg.key = mListPreviewSlot[0].uiMessage.key;
			msg.cmds = mListPreviewSlot[0].uiMessage.cmds;
			msg.values = mListPreviewSlot[0].uiMessage.vals;

			msg.Run(null);
		}

        // The "empty" label is shown only when no owned unit matches the selected initial.
        if (list.Count == 0)
            m_uiEmpty.gameObject.SetActive(true);
        else if (m_uiEmpty.gameObject.activeSelf)
            m_uiEmpty.gameObject.SetActive(false);
    }

    public void UnitListRefresh(long nUnitUID)
    {
        // Refreshes only the slots showing this UID; an unknown UID changes nothing.
        for (int i = 0; i < mListPreviewSlot.Count; i++)
        {
            if (mListPreviewSlot[i].unitUID != nUnitUID)
            {
                continue;
            }

            mListPreviewSlot[i].RefreshSlot();
        }
    }

    public void CostumeListRefresh()
    {
        // ScrollView가 초기화 되기 전에 외부에서 호출했을 때 문제가 발생해서 예외처리 추가
        if (m_uiCostumeScrView == null)
            return;

        List<short> list = new List<short>();
        // An initial missing from the dictionary logs an error and leaves the costume strip as it
        // was.
        if (!JData.Unit.m_dicInitialCostume.TryGetValue(Info._selectedCosInitial, out list))
        {
            Debug.LogError("Invalid Costume ResourceInitial! " + Info._selectedCosInitial);
            return;
        }

        List<string> listKey = new List<string>();
        // Slot 0 is always the default costume: two valid costume IDs give three slots.
        listKey.Add("default");

        foreach (short nCostumeID in list)
        {
            string strKey = string.Empty;
            // Costume IDs that have no shop key are logged and left out of the strip.
            if (!JData.Shop.m_dicCostumeKey.TryGetValue(nCostumeID, out strKey))
            {
                Debug.LogError("Invalid CostumeID! " + nCostumeID);
                continue;
            }

            listKey.Add(strKey);
        }

        int i = 0;

        foreach (string strKey in listKey)
        {
            if (mListCostumeSlot.Count <= i)
            {
                float fx = m_posCostumeX + (m_fCostumeWidth * i);

                GameObject goCostumeSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameCostumeSlot"));
                goCostumeSlot.name = "{index:" + i + "}";
                goCostumeSlot.transform.parent = m_uiCostumeScrView.transform;
                goCostumeSlot.transform.localScale = new Vector3(1, 1, 1);
                goCostumeSlot.transform.localPosition = new Vector3(fx, 0, 0);
                goCostumeSlot.AddComponent<UIDragScrollView>().scrollView = m_uiCostumeScrView;

                FrameCostumeSlot script = goCostumeSlot.GetComponent<FrameCostumeSlot>();

                mListCostumeSlot.Add(script);
            }

            if (strKey == "default")
            {
                mListCostumeSlot[i].SetDefault();
            }
            else
            {
                mListCostumeSlot[i].SetProduct(strKey);
            }

            i++;
        }

        while (i < mListCostumeSlot.Count)
        {
            if (mListCostumeSlot[i].gameObject != null)
            {
                Destroy(mListCostumeSlot[i].gameObject);
            }
            mListCostumeSlot.RemoveAt(i);
        }

        m_uiCostumeScrView.SetDragAmount(m_uiCostumeScrView.relativePositionOnReset.x, m_uiCostumeScrView.relativePositionOnReset.y, false);
    }

    public void CostumeListRefresh(short sCostumeID)
    {
        for (int i = 0; i < mListCostumeSlot.Count; i++)
        {
            // Refreshes the equip state of each slot showing this costume ID.
            if (mListCostumeSlot[i].GetCostumeID() != sCostumeID)
                continue;

            mListCostumeSlot[i].RefreshEquip();
        }
    }

    public void Awake()
	{
		keyEscape = "page_close";

        Info.pgCostume = this;

        m_trList = this.transform.FindChild("List");
        Awake_List(m_trList);

		m_trPreview = this.transform.FindChild("Preview");
        Awake_Preview(m_trPreview);

        // Awake ends in the list view, which also turns off dragging in WorldCostume.
        ShowList();
    }

    public override void Start()
    {
        base.Start();

        // 임시로 있던 정보를 지침
        ListInit();

        // These selections are reset after ListInit, which does not read them.
        Info._selectedCosInitial = "-";
        Info._selectedCostumeID = -1;
        Info._selectedCosUnitID = -1;
        Info._selectedCosUnitUID = -1;

        Info.m_dicCostumePreview.Clear();
    }

    public void ShowPreview()
    {
        // Dragging in WorldCostume is turned on only while the preview is shown.
        WorldCostume.single.m_bDragEnable = true;

        m_trList.gameObject.SetActive(false);
        m_trPreview.gameObject.SetActive(true);

        UnitListRefresh();
        CostumeListRefresh();
    }

    public void ShowList()
    {
        WorldCostume.single.m_bDragEnable = false;

        m_trList.gameObject.SetActive(true);
        m_trPreview.gameObject.SetActive(false);
    }
}
