/*
 * Builds the elite dungeon list as rows placed at fixed height steps down from the top of the
 * scroll panel. The list also shows a clear-count label and enables the charge button.
 * RefreshEliteList clears old rows, skips dungeons above the chosen difficulty, fills rows in list
 * order and stops after a locked row past the second position. FocusToCurDun then moves the
 * scrollbar depending on how many rows exist.
 */
using UnityEngine;

using ContainerSys;
using SceneSys;
using UserInfo;
using static JData;
using JDefine;
using ConstDefineData;
using System.Collections.Generic;

public class GroupPVEElite : MonoBehaviour
{
    /// <summary>
    /// Public, so a serialized value is used once in Awake for the top offset, after which Awake
    /// sets it to 200 for row spacing.
    /// </summary>
    public float m_fItemHeight = 200f;
    protected Vector3 m_squareOne;

    private UIScrollView m_uiEliteList;
    private UIScrollBar m_uiScrollBar;
    private UIPanel m_scrollPanel_Elite;
    private UIButtonMessage m_uiBtnCharge;
    private UILabel m_uiClearCount;

    private List<DungeonListItem> mListDunItem = new List<DungeonListItem>();

    private void Awake()
    {
        m_uiClearCount = Any.GetChild<UILabel>(transform, "clearCount");
        m_uiBtnCharge = Any.GetChild<UIButtonMessage>(transform, "BtnCharge");

        Transform TransDraggablePanel = transform.FindChild("DraggablePanel");
        if (TransDraggablePanel)
        {
            m_uiEliteList = Any.GetChild<UIScrollView>(TransDraggablePanel, "UIDraggablePanel");
            if (m_uiEliteList != null)
            {
                m_uiEliteList.numMaintainActivate = 5;
            }

            m_uiScrollBar = Any.GetChild<UIScrollBar>(TransDraggablePanel, "VScroll");
            m_scrollPanel_Elite = Any.GetChild<UIPanel>(TransDraggablePanel, "UIDraggablePanel");
        }

        // Centre of the first row, half a row below the panel top. Example: panel height 800 and
        // item height 200 give y 300. Rows then fall at 300, 100, -100.
        m_squareOne = new Vector3(0f, m_scrollPanel_Elite.height / 2f - (m_fItemHeight / 2f), 0f);

        m_fItemHeight = 200f;
    }

    public void RefreshClearCount()
    {
        m_uiClearCount.text = Strings.GetSTR("UI0889", Info.eliteDunClearMax.ToString(), Info.eliteDunClearRemain.ToString());

        if (m_uiBtnCharge)
        {
            // The charge button is enabled only once no clears remain.
            m_uiBtnCharge.ButtonEnable(Info.eliteDunClearRemain <= 0);
        }
    }
    
    public void RefreshEliteList()
    {
        // Clearing empties mListDunItem, so each visible dungeon below creates a new row.
        ClearEliteList();
        RefreshClearCount();

        int nIdx = 0;
        // 잠금 표시 여부를 위한 검사
        foreach (short sQuestID in JData.Dungeon.m_listEliteDunList)
        {
            JDict.JDictDungeonInfo dicDunInfo = new JDict.JDictDungeonInfo();
            // Dungeons that appear only at a higher difficulty than the selected one are skipped
            // and take no index. An unknown quest id is not skipped.
            if (JData.Dungeon.GetDungeon(sQuestID, out dicDunInfo) == true && dicDunInfo.m_eAppearDunDiff > Info.m_eCurSelectedDunDiff)
            {
                continue;
            }

            if (nIdx >= mListDunItem.Count)
            {
                float posX = m_squareOne.x;
                float posY = m_squareOne.y - (m_fItemHeight * nIdx);
                GameObject dunItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("DungeonListItem"));
                dunItem.name = "{index:" + nIdx + "}";
                dunItem.transform.parent = m_uiEliteList.transform;
                dunItem.transform.localPosition = new Vector3(posX, posY, 0f);
                dunItem.AddComponent<UIDragScrollView>().scrollView = m_uiEliteList;
                mListDunItem.Add(dunItem.GetComponent<DungeonListItem>());
            }
            mListDunItem[nIdx].SetData(sQuestID);
            mListDunItem[nIdx].bElite = true;
            // A row is playable when the account's elite progress id has reached the quest id.
            mListDunItem[nIdx].playable = Info.jAccountInfo.m_sDunEliteProgressID >= sQuestID;
			// A locked row at index 0 or 1 lets the loop continue. A locked row at index 2 or more
			// is kept and ends the list. Example: progress 103 with quests 101 to 106 shows 101 to
			// 104.
			if(!mListDunItem[nIdx].playable)
				if (nIdx > 1)
					break;
            nIdx++;
        }
    }

    public void ClearEliteList()
    {
        if (m_uiEliteList == null)
        {
            return;
        }

        if (mListDunItem.Count > 0)
        {
            mListDunItem.Clear();
        }

        for (int i = 0; i < m_uiEliteList.transform.childCount; i++)
        {
            Destroy(m_uiEliteList.transform.GetChild(i).gameObject);
        }
    }

    public void FocusToCurDun()
    {
        // More than three rows puts the scrollbar at 1, otherwise at 0. RestrictWithinBounds then
        // pulls the view back inside the content.
        if (mListDunItem != null && mListDunItem.Count > 3)
        {
            m_uiScrollBar.value = 1.0f;
        }
        else
        {
            m_uiScrollBar.value = 0f;
        }

        m_uiEliteList.RestrictWithinBounds(true);
    }
}
