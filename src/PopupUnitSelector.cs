/*
 * Shows a scrolling grid of unit types of one grade, filtered by attribute and optionally by
 * class, from which the player picks one. RefreshList rebuilds the grid from the unit table each
 * time an attribute button calls ChangeAttr. It reuses grid items by index and destroys any
 * surplus. OnFocus closes the popup if reserveClose was set, and disables the select button while
 * Info.fragmentSelectUnitID is -1. The page registers itself in Info.puUnitSelector so the confirm
 * popup can read isPostReceive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PopupUnitSelector : GUIPage
{
    private UIDragScrollView m_uiDragPanel;
    private UIScrollView m_uiScrollView;
    private UILabel m_uiEmpty;
    private UIButtonMessage m_uiBtnSelect;

    /// <summary>
    /// eInit means no class filter is applied.
    /// </summary>
    public JDict.EUnitClass m_eFilterClass = JDict.EUnitClass.eInit;
    /// <summary>
    /// eMAX means no attribute filter is applied; RefreshList also shows the "empty" label in that
    /// case.
    /// </summary>
    public JDict.EUnitAttr m_eFilterAttr;
    public byte m_byFilterGrade = 0;

    /// <summary>
    /// When set, the next OnFocus closes the popup. OnOpen clears it.
    /// </summary>
    public bool reserveClose = false;
    public bool isPostReceive = false;

    int m_sizeX = 170;
    int m_sizeY = 210;
    int m_spacing = 5;
    int m_colCnt = 6;

    int startX
    {
        get
        {
            // X of the first column. With six columns of width 170 and spacing 5, (6-1)/2 is 2 in
            // integer math, so x = -350 + 85 + 10 = -255. The even column count then subtracts 170
            // + 2, giving -427.
            int x = (-1) * (m_sizeX + m_spacing) * ((m_colCnt - 1) / 2) + m_sizeX / 2 + 10;
            return m_colCnt % 2 == 0 ? x - m_sizeX - m_spacing / 2 : x - m_sizeX / 2;
        }
    }
    int startY
    {
        get
        {
            // Puts the first row's center half a cell below the top of the panel. Returns 0 until
            // the scroll view has been found.
            return m_uiScrollView != null ? (int)(m_uiScrollView.panel.height / 2) - m_sizeY / 2 : 0;
        }
    }

    List<FrameUnitSelector> mListObject = new List<FrameUnitSelector>();

    void Awake()
    {
        Info.puUnitSelector = this;
        m_uiDragPanel = Any.GetChild<UIDragScrollView>(this.transform, "DraggablePanel");
        m_uiScrollView = Any.GetChild<UIScrollView>(m_uiDragPanel.transform, "UIDraggablePanel");
        // Keeps four rows of six items active in the scroll view.
        m_uiScrollView.numMaintainActivate = m_colCnt * 4;

        Transform _modal = transform.FindChild("label");
        m_uiBtnSelect = Any.GetChild<UIButtonMessage>(_modal, "btnSelect");

        m_uiEmpty = Any.GetChild<UILabel>(transform, "empty");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        reserveClose = false;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        if (reserveClose)
        {
            // The flag is cleared before closing so the close happens only once.
            reserveClose = false;
            SceneSys.JPage.obj.ClosePopup();
        }

        if( Info.fragmentSelectUnitID == -1 )
        {
            m_uiBtnSelect.ButtonEnable( false );
        }
    }

    public bool enableButton
    {
        set
        {
            // Skips the call when the button has not yet been found in Awake.
            if (m_uiBtnSelect != null)
            {
                m_uiBtnSelect.ButtonEnable(value);
            }
        }
    }

    void RefreshList()
    {
        m_uiEmpty.gameObject.SetActive(m_eFilterAttr == JDict.EUnitAttr.eMAX);
        List<short> listUnit = new List<short>();
        foreach (var pair in JData.Unit.m_dicUnit)
        {
            // Keeps only unit types of exactly the filter grade that are neither experience-only
            // nor upgrade-only, then applies the attribute and class filters.
            if (pair.Value.m_byGrade != m_byFilterGrade) continue;
            if (pair.Value.m_bOnlyExp) continue;
            if (pair.Value.m_bOnlyUpg) continue;
            if (m_eFilterAttr != JDict.EUnitAttr.eMAX && pair.Value.m_eAttribute != m_eFilterAttr) continue;
            if (m_eFilterClass != JDict.EUnitClass.eInit && pair.Value.m_eClass != m_eFilterClass) continue;
            listUnit.Add(pair.Key);
        }

        int i = 0;
        foreach (short matUnit in listUnit)
        {
            // A new item is created only when the grid is longer than before; existing items just
            // receive a new unit ID. For example, item 7 gets 7 / 6 = 1 and 7 % 6 = 1, so it sits
            // one cell right and one cell down: X -252, Y startY - 215.
            if (mListObject.Count <= i)
            {
                int col = (i / m_colCnt);
                int row = (i % m_colCnt);
                float posX = startX + row * (m_sizeX + m_spacing);
                float posY = startY - col * (m_sizeY + m_spacing);
                GameObject go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameUnitSelector"));
                // Surplus items are found again by this index name when the grid shrinks.
                go.name = "{index:" + i + "}";
                go.transform.parent = m_uiScrollView.transform;
                go.transform.localPosition = new Vector3(posX, posY, 0);
                go.AddComponent<UIDragScrollView>().scrollView = m_uiScrollView;
                mListObject.Add(go.GetComponent<FrameUnitSelector>());
            }
            mListObject[i].sUnitID = matUnit;
            i++;
        }
        if (mListObject.Count >= i)
        {
            // Trims from the end down to the new count. Each item's object is found by name and
            // destroyed, and its list entry is removed.
            for (int n = mListObject.Count - 1; n >= i; --n)
            {
                var slotObj = m_uiScrollView.transform.FindChild("{index:" + n + "}");
                if (slotObj != null)
                {
                    Destroy(slotObj.gameObject);
                }
                mListObject.RemoveAt(n);
            }
        }
    }

    
    public void ChangeAttrRed()
    {
        ChangeAttr(JDict.EUnitAttr.eRED);
    }
    public void ChangeAttrBlue()
    {
        ChangeAttr(JDict.EUnitAttr.eBLUE);
    }
    public void ChangeAttrGreen()
    {
        ChangeAttr(JDict.EUnitAttr.eGREEN);
    }
    public void ChangeAttrWhite()
    {
        ChangeAttr(JDict.EUnitAttr.eWHITE);
    }
    public void ChangeAttrBlack()
    {
        ChangeAttr(JDict.EUnitAttr.eBLACK);
    }

    void ChangeAttr(JDict.EUnitAttr eUnitAttr)
    {
        // Replaces the attribute filter and rebuilds the grid at once, leaving the grade and class
        // filters unchanged.
        m_eFilterAttr = eUnitAttr;
        RefreshList();
    }
}
