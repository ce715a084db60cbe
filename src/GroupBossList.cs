/*
 * Shows a scrollable list of bosses with two countdowns, one for the next list refresh and one for
 * summoning. AddBossList adds one entry and rebuilds the whole list through RefreshBossList. That
 * method sorts the entries, destroys the old item objects, creates one BossListItem per entry
 * through GUIMgr, and stacks them downward from the top of the scroll panel's clip region. The
 * rebuild fills m_listBossInfo and m_listBossItem in the same order, so the reward-button methods
 * find an item by the index of its info. Deadlines are kept as absolute Time.timeSinceLevelLoad
 * values, and Update turns them into label text every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using UtilSys;

public class GroupBossList: MonoBehaviour
{
    /// <summary>
    /// True only while AddBossList runs; in RefreshBossList it turns on the sort that puts the
    /// player's own waiting boss first and the tutorial button lookup.
    /// </summary>
    bool m_bAddBoss = false;

    //------------------------------
    float m_fRefreshTime = 0f;
    /// <summary>
    /// The time fields hold absolute deadlines in Time.timeSinceLevelLoad seconds, where 0 means no
    /// countdown is running; the remain fields hold the last value Update worked out.
    /// </summary>
    float m_fRefreshRemainTime;

    float m_fSummonTime = 0f;
    float m_fSummonRemainTime;

    //------------------------------
    UIScrollView m_uiBossList;
    UIPanel m_scrollPanel_Boss;

    UILabel m_uiRefreshTime;
    UILabel m_uiSummonTime;
    //------------------------------
    List<JBossListInfo> m_listBossInfo;
    List<BossListItem> m_listBossItem;

    List<long> m_listReward;
	
	Transform m_transSummonInfo;

    void Awake()
    {
        Transform draggablePanelTr = transform.FindChild("DraggablePanel");
        m_uiBossList = Any.GetChild<UIScrollView>(draggablePanelTr, "UIDraggablePanel");
        m_scrollPanel_Boss = Any.GetChild<UIPanel>(draggablePanelTr, "UIDraggablePanel");

        m_uiBossList.numMaintainActivate = 4;

        Transform refreshInfoTr = transform.FindChild("RefreshInfo");
        m_uiRefreshTime = Any.GetChild<UILabel>(refreshInfoTr, "RefreshTime");

		m_transSummonInfo = transform.FindChild("SummonInfo");
		m_uiSummonTime = Any.GetChild<UILabel>(m_transSummonInfo, "SummonTime");

        m_listBossInfo = new List<JBossListInfo>();
        m_listBossItem = new List<BossListItem>();

        m_listReward = new List<long>();
    }

    void Update()
    {
        if (m_uiRefreshTime && m_fRefreshTime > 0f)
        {
            string szRemainTime = "00:00";

			// When the deadline passes, the label shows 00:00 once and the deadline is reset to 0,
			// which stops further updates.
			m_fRefreshRemainTime = m_fRefreshTime - Time.timeSinceLevelLoad;
			if (m_fRefreshRemainTime > 0f)
			{
				szRemainTime = UpdateTime((int)m_fRefreshRemainTime, true);
			} else
			{
                m_fRefreshTime = 0f;
				m_fRefreshRemainTime = 0f;
			}

            // The text is set only when it differs, so the label is not written every frame.
            if (m_uiRefreshTime.text != szRemainTime)
            {
                m_uiRefreshTime.text = szRemainTime;
            }
        }

        if (m_uiSummonTime && m_fSummonTime > 0f)
        {
            string szRemainTime = "00:00";

			m_fSummonRemainTime = m_fSummonTime - Time.timeSinceLevelLoad;
			if (m_fSummonRemainTime > 0f)
			{
				// The summon countdown is shown as hours and minutes; the refresh countdown above
				// is shown as minutes and seconds.
				szRemainTime = UpdateTime((int)m_fSummonRemainTime, false);
			} else
			{
				m_fSummonTime = 0f;
				m_fSummonRemainTime = 0f;
			}

            if (m_uiSummonTime.text != szRemainTime)
            {
                m_uiSummonTime.text = szRemainTime;
            }
        }
    }

    /// <summary>
    /// Splits whole seconds into hours, minutes and seconds. For 3725 seconds, m = 62, s = 5, h = 1
    /// and m becomes 2. That gives 02:05 with seconds shown, where the hours are dropped, or 1:02
    /// without seconds.
    /// </summary>
    string UpdateTime(int nTime, bool bShowSec)
    {
		string szTime = string.Empty;
		
        int time = nTime;
        
        int m = time / 60;
        int s = (time % 60);
        
        int h = m / 60;
        m %= 60;
        
        int m1 = m / 10;
        int m2 = m % 10;
        
        int s1 = s / 10;
        int s2 = s % 10;

        if (bShowSec)
        {
			szTime += (m1).ToString() + (m2).ToString() + ":" + (s1).ToString() + (s2).ToString();
		} else
		{
			
			// mark H:MM
			szTime = (h).ToString() + ":";
			szTime += (m1).ToString() + (m2).ToString();			
		}
		
		return szTime;
    }

    public void AddBossList(JBossListInfo jInfo, List<long> listBossRewardUID)
    {
        // The flag is set only for this rebuild, so the player-first sort and the tutorial button
        // apply only to additions.
        m_bAddBoss = true;

        m_listBossInfo.Add(jInfo);

        RefreshBossList(m_listBossInfo);
        // Runs after the rebuild because it indexes into m_listBossItem, which RefreshBossList
        // fills again.
        RefreshBossListActiveRewardBtn(listBossRewardUID);

        m_bAddBoss = false;
    }

    public void RefreshBossList(List<JBossListInfo> listInfo)
    {
        if (listInfo == null)
        {
            return;
        }

        // A null or empty list leaves the items already on screen as they are.
        if (listInfo.Count == 0)
        {
            return;
        }

        if (m_uiBossList == null || m_scrollPanel_Boss == null)
        {
            return;
        }

        // Sorts bosses by state, lower first, then by larger remaining time.
        listInfo.Sort((x, y) =>
                      {
                          // Sorts by m_byState, lowest first, and within a state by m_nRemainTime,
                          // largest first; a boss with 300 left comes before one with 100 in the
                          // same state.
                          if (x.m_byState != y.m_byState)
                          {
                              return x.m_byState.CompareTo(y.m_byState);
                          }
                          else
                          {
                              return y.m_nRemainTime.CompareTo(x.m_nRemainTime);
                          }
                      });

        if (m_bAddBoss)
        {
            // Replaces the order above using the same keys plus one rule that comes first: the
            // player's own boss still in eSummonWait sorts ahead of every other boss.
            listInfo.Sort(delegate(JBossListInfo x, JBossListInfo y)
                          {
                              bool bMineX = x.m_strCreatorNick == Info.jAccountInfo.m_strNick && x.m_byState == ((byte)EBossState.eSummonWait);
                              bool bMineY = y.m_strCreatorNick == Info.jAccountInfo.m_strNick && y.m_byState == ((byte)EBossState.eSummonWait);
                              if (bMineX != bMineY)
                              {
                                  return bMineX ? -1 : 1;
                              }
                              else if (x.m_byState != y.m_byState)
                              {
                                  return x.m_byState.CompareTo(y.m_byState);
                              }
                              else
                              {
                                  return y.m_nRemainTime.CompareTo(x.m_nRemainTime);
                              }
                          });
        }

        Transform tr = null;

        // Empties the old item list before the loop fills it again, so m_listBossItem stays
        // matched to listInfo index for index.
        ClearBossList();

        // Keeps the sorted list so later reward-button calls use the same order as the items.
        m_listBossInfo = listInfo;

        float fItemHeight = 0f;

        List<GameObject> listBossBtn = new List<GameObject>();
        for(int i = 0; i < listInfo.Count; i ++)
        {
            GameObject resPrefab	 = ContainerSys.GUIContainer.single.GetGUI("BossListItem");
			GameObject bossBtn		 = GUIMgr.single.Create(resPrefab);

            // Named after its index in the sorted list, then moved from the GUIMgr panel into the
            // scroll view.
            bossBtn.name = "{index:" + i + "}";
            bossBtn.transform.parent = m_uiBossList.transform;
            bossBtn.AddComponent<UIDragScrollView>().scrollView = m_uiBossList;

            listBossBtn.Add(bossBtn);

            BossListItem bossListItem = bossBtn.GetComponent<BossListItem>();
            if (bossListItem != null)
            {
                bossListItem.SetRewardList(m_listReward);

                bossListItem.SetData(listInfo[i]);
            }
            // Added even when it is null, so the indices still match listInfo.
            m_listBossItem.Add(bossListItem);

            if (i == 0)
            {
                UISprite sprite = bossBtn.GetComponent<UISprite>();
                if (sprite)
                {
                    // Row spacing is the first item's sprite height plus 6; if that item has no
                    // UISprite, the spacing stays 0 and every row is placed at the same spot.
                    fItemHeight = sprite.localSize.y + 6; // mark
                }
            }

            // If the player created several bosses in the list, the last one in list order
            // supplies the tutorial button.
            if (m_bAddBoss && listInfo[i].m_strCreatorNick == Info.jAccountInfo.m_strNick)
            {
                tr = bossListItem.startBtn;
            }
        }

        float x_pos = -20f;
        // baseClipRegion holds the centre in x,y and the size in z,w, so this puts the first row's
        // centre half a row below the top edge. With centre 0, height 400 and rows 100 high, y_pos
        // is 150 and rows sit at 150, 50, -50 and so on.
        float y_pos = m_scrollPanel_Boss.baseClipRegion.y + ((m_scrollPanel_Boss.baseClipRegion.w - fItemHeight) * 0.5f); // mark 10f

        for(int i = 0; i < listBossBtn.Count; i ++)
        {
            Transform tr2 = listBossBtn[i].transform;
            Vector3 vPos = Vector3.zero;

            vPos.x += x_pos;
            // Works out to y_pos - i * fItemHeight.
            vPos.y -= -y_pos + i * fItemHeight;
            tr2.localPosition = vPos;
        }

        if (tr != null)
        {
            SceneSys.JTuto.obj.setTutoBtn = tr;
        }
    }

    void RefreshBossListActiveRewardBtn(List<long> listBossRewardUID)
    {
        for (int i = 0; i < m_listBossInfo.Count; i++)
        {
            // Only finished bosses are checked. A finished boss whose UID is not in
            // listBossRewardUID gets ActiveRewardBtn(false); one whose UID is in the list is left
            // as it is.
            if (m_listBossInfo[i].m_byState == (byte)EBossState.eFinish)
            {
                bool bContain = false;
                for(int j = 0; j < listBossRewardUID.Count; j ++)
                {
                    if (m_listBossInfo[i].m_nBossUID == listBossRewardUID[j])
                    {
                        bContain = true;
                    }
                }

                if (bContain == false)
                {
                    m_listBossItem[i].ActiveRewardBtn(bContain);
                }
            }
        }
    }

	public void ActiveRewardBtn(bool bActive, long nBossUID)
	{
        for (int i = 0; i < m_listBossInfo.Count; i++)
        {
            if (m_listBossInfo[i].m_nBossUID == nBossUID)
            {
                // The matching item always has its finish button shown and its reward button
                // hidden, and only the first item with that UID is changed.
                m_listBossItem[i].ActiveFinishBtn(true);
                m_listBossItem[i].ActiveRewardBtn(false);

                break;
            }
        }
	}

	public void ActiveSummonInfo(bool bActive)
	{
		// SetActive is called only when the active state actually differs.
		if (m_transSummonInfo != null && m_transSummonInfo.gameObject.activeSelf != bActive)
		{
			m_transSummonInfo.gameObject.SetActive(bActive);
		}
	}

    public void ClearBossList()
    {
        if (m_uiBossList == null)
        {
            return;
        }

        if (m_listBossItem.Count > 0)
        {
            m_listBossItem.Clear();
        }

        // Object.Destroy waits until the end of the frame, so childCount stays the same during
        // this loop and every child is visited.
        for(int i = 0 ; i <  m_uiBossList.transform.childCount ;i ++)
        {
            Object.Destroy(m_uiBossList.transform.GetChild(i).gameObject);
        }
    }

    public void SetRewardList(List<long> listReward)
    {
        m_listReward = listReward;
    }

	public void SetSummonTime(float fSummonTime)
	{
		// Stores an absolute deadline: the given remaining seconds plus the current level time.
		m_fSummonTime = fSummonTime + Time.timeSinceLevelLoad;
	}

    public void SetRefreshBossListTime(float fRefreshTime, float fSummonTime)
    {
        m_fRefreshTime = fRefreshTime + Time.timeSinceLevelLoad;
		m_fSummonTime = fSummonTime + Time.timeSinceLevelLoad;
		
		//! 소환 타임이 없다면 표시하지 않는다.
		if (fSummonTime == 0f)
		{
			// A zero summon time hides the summon info; this method never shows it again, which is
			// left to ActiveSummonInfo(true).
			ActiveSummonInfo(false);
		}
    }

	public float GetCurSummonBossTime()
	{
		// Returns the last value worked out by Update, so it can be up to one frame old and is 0
		// once the countdown ends or before Update first runs it.
		return m_fSummonRemainTime;
	}
}
