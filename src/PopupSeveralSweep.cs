/*
 * Shows the result of a multi-run sweep as a timed animation, followed by a list of per-run
 * rewards. SetInfo receives the account's new gold and exp totals and the reward entries. It
 * splits each gain into a base part and a bonus part and writes the new exp into the account.
 * OnEnable resets the stage to None, and Update then steps through Gold, Exp and Item, timing each
 * stage from timeToShow and advancing with _change_next_show. SkipShowing jumps to the final
 * numbers and adds the remaining rows at once, and both paths end in PlayComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using JDict;
using JClass;

public class PopupSeveralSweep : GUIPage {
    /// <summary>
    /// Stages of the result animation in the order Update plays them. _change_next_show adds one to
    /// the value, so the order None, Gold, Exp, Item, Max matters. Skip is set only by SkipShowing
    /// and makes Update do nothing.
    /// </summary>
    public enum Show
    {
    	Skip = -1,
    	None = 0,
    	Gold,
    	Exp,
    	Item,
    	Max,
    }

    UILabel m_uiDungeonName;
    UILabel m_uiGold;
    UILabel m_uiAddGold;
    UILabel m_uiExp;
    UILabel m_uiAddExp;
    UILabel m_uiLv;
    UILabel m_uiBonusInfo;
    UISprite m_uiGauge;
    UIScrollView m_uiList;
    UIPanel m_scrollPanel;
    BoxCollider m_bxSkip;
    BoxCollider m_bxBtnConfirm;
    UIButtonMessage m_btnMsgConfirm;
    TweenAlpha m_twAlpha;
    TweenScale m_twScale;
    /// <summary>
    /// Base gold and exp gains and their bonus parts, filled in by SetInfo and counted up in the
    /// Gold and Exp stages.
    /// </summary>
    int m_nGainGold;
    int m_nAddGainGold;
    int m_nGainExp;
    int m_nAddGainExp;
    /// <summary>
    /// Account exp before the sweep; the Exp stage adds the partly counted gains to it to pick the
    /// level shown on each frame.
    /// </summary>
    int m_nPrevExp;
    /// <summary>
    /// New gold total, passed to GUIMgr.RefreshGold once the gold count-up ends or is skipped.
    /// </summary>
    int m_nCurGold;

    List<GameObject> m_listObjScroll = new List<GameObject>();
    /// <summary>
    /// Reward entries still to be shown. ShowNextReward consumes them from the front, and SetInfo
    /// stores the caller's list object itself, so that list is emptied as rows appear.
    /// </summary>
    List<JIntergrateDropInfo> m_listReward = new List<JIntergrateDropInfo>();

    bool m_bItemGet = false;
    bool m_bAddGold = false;
    Show m_show;
    /// <summary>
    /// Real time at which the current stage began; the Item stage moves it forward by 0.8 seconds
    /// per shown row to pace the rows.
    /// </summary>
    float timeToShow;
    float timeToPlaySound;
    /// <summary>
    /// Index of the next reward row, used in the row's object name and to decide scrolling and
    /// effects.
    /// </summary>
    int idxToReward = 0;
    /// <summary>
    /// Row pitch in the list, measured from the first row's background sprite plus 3; zero means
    /// not yet measured.
    /// </summary>
    float CellHeight;
    /// <summary>
    /// Set when a shown reward has money ID 41; PlayComplete then fires the matching tutorial
    /// check.
    /// </summary>
    bool m_bGetUnkwonFragment = false;

    /// <summary>
    /// Registers the popup in Info and caches labels, gauge, list and colliders. m_bxSkip is the
    /// collider on MainFrame itself, which _init enables and SkipShowing disables. The confirm
    /// button's collider is re-enabled in OnClose.
    /// </summary>
    void Awake()
    {
        Info.puSeveralSweep = this;

        m_twAlpha = Any.GetChild<TweenAlpha>(transform, "MainFrame");
        m_twScale = Any.GetChild<TweenScale>(transform, "MainFrame");

        Transform trFrameMainFrame = transform.FindChild("MainFrame");
        m_uiDungeonName = Any.GetChild<UILabel>(trFrameMainFrame, "DungeonName");

        // 결과
        m_btnMsgConfirm = Any.GetChild<UIButtonMessage>(trFrameMainFrame, "btnClose");
        m_bxBtnConfirm = m_btnMsgConfirm.GetComponent<BoxCollider>();
        m_bxSkip = trFrameMainFrame.GetComponent<BoxCollider>();

        Transform trResult = trFrameMainFrame.FindChild("FrameResult");
        m_uiGold = Any.GetChild<UILabel>(trResult, "GoldVal");
        m_uiAddGold = Any.GetChild<UILabel>(trResult, "AddGoldVal");
        m_uiExp = Any.GetChild<UILabel>(trResult, "ExpVal");
        m_uiAddExp = Any.GetChild<UILabel>(trResult, "AddExpVal");
        m_uiLv = Any.GetChild<UILabel>(trResult, "Lv");
        m_uiBonusInfo = Any.GetChild<UILabel>(trResult, "BonusInfo");
        m_uiGauge = Any.GetChild<UISprite>(trResult, "GaugeExp");

        // 보상 목록
        Transform trReward = trFrameMainFrame.FindChild("FrameReward");
        Transform trDragonPanel = trReward.FindChild("DraggablePanel");
        m_uiList = Any.GetChild<UIScrollView>(trDragonPanel, "UIDraggablePanel");
        m_uiList.numMaintainActivate = 4;
        m_scrollPanel = Any.GetChild<UIPanel>(trDragonPanel, "UIDraggablePanel");
    }

    /// <summary>
    /// Resets the display before the animation runs, then sets the item slot state to
    /// eItemDunReward for the reward rows.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();

        _init();        

        Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
    }    

    /// <summary>
    /// Picks the key that base.OnEscapeKey handles. During the animation it is sweep_skip_showing,
    /// and popup_close only after SkipShowing has set Skip. When the animation ends on its own,
    /// m_show is Max, so the key is still sweep_skip_showing.
    /// </summary>
    public override void OnEscapeKey()
    {
        if ( m_show == Show.Skip )
            keyEscape = "popup_close";
        else
            keyEscape = "sweep_skip_showing";

        base.OnEscapeKey();
    }

    /// <summary>
    /// Restarts the sequence each time the popup is shown: Update waits 0.5 seconds in None before
    /// counting gold.
    /// </summary>
    void OnEnable()
    {
        m_show = PopupSeveralSweep.Show.None;
        timeToShow = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Puts the popup in its pre-animation state: zeroed labels, hidden bonus labels, the skip
    /// collider on, the confirm button off and no reward rows.
    /// </summary>
    void _init()
    {
        idxToReward = 0;
        m_uiList.SetDragAmount(0, 0, false);
        
        m_uiGold.text = "0";
        m_uiAddGold.text = "+0";
        m_uiExp.text = "+0";
        m_uiAddExp.text = "+0";        

        // Level and gauge come from the account exp as it is when this runs. SetInfo overwrites
        // m_nExp, so the pre-sweep values show only if this runs first. GetAccountMaxExp is used
        // as a cumulative threshold: with 1000 for the previous level and 1500 for this one, an
        // exp of 1200 gives 200 of 500, a fill of 0.4.
        int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
        
        m_uiLv.text = "Lv." + nLv;

        int nBeforeExpLv = JData.Settings.GetAccountMaxExp(nLv-1);
        int nMaxExp = JData.Settings.GetAccountMaxExp(nLv)-nBeforeExpLv;

        int nCurExp = Info.jAccountInfo.m_nExp - nBeforeExpLv;
        // Max keeps the fill from going below zero when the exp is under the previous threshold.
        m_uiGauge.fillAmount = Mathf.Max( 0.0f, (float)nCurExp/(float)nMaxExp );
        
        // Guild members whose grade has a positive gold rate get the bonus gold line shown in the
        // Gold stage.
        if ( Info.bJoinGuild == true )
        {
            if (JData.Guild.GetGuildAdvGoldRateByGrade(Info.jAccountInfo.m_jGuildInfo.m_byGuildGrade) > 0)
            {
                m_bAddGold = true;
            }
        }

        m_uiBonusInfo.text = Strings.GetSTR("UI0652");

        m_bxSkip.enabled = true;
        // The confirm button stays off until PlayComplete, so the popup is not confirmed
        // mid-animation.
        m_btnMsgConfirm.enabled = false;
        m_btnMsgConfirm.ButtonEnable(false);

        m_uiAddGold.gameObject.SetActive(false);
        m_uiAddExp.gameObject.SetActive(false);

        // Rows from an earlier showing are dropped from both the tracking list and the scroll view
        // before new ones are added.
        m_listObjScroll.Clear();
        // scroll 자식 삭제
        Any.DestroyChilds(m_uiList.transform);

        m_bGetUnkwonFragment = false;
    }

    public override void OnClose()
    {
        m_bxBtnConfirm.enabled = true;

        m_twAlpha.enabled = true;
        m_twAlpha.ResetToBeginning();
        m_twScale.enabled = true;
        m_twScale.ResetToBeginning();
    }

    /// <summary>
    /// Takes the new gold and exp totals, the dungeon and its level, and the reward entries; the
    /// entry count is treated as the number of runs when the bonus is split off. Gains are measured
    /// against the totals still stored in Info.jAccountInfo. This method then writes nCurExpTo into
    /// the account, while gold reaches the display later through GUIMgr.
    /// </summary>
    public void SetInfo(int nCurGoldTo, int nCurExpTo, short sDunID, byte byDunLv, List<JIntergrateDropInfo> listInfo, bool bEventBonus)
    {
        // dun name
        JDictDungeonInfo jDungeon;
        if (JData.Dungeon.GetDungeon(sDunID, out jDungeon) == true)
        {
            string strChapter = string.Empty;
            // Main dungeons prefix their chapter name and elite dungeons a fixed label; other
            // types show the name alone.
            if (Info.m_eCurDunType == EDunType.eDunMain)
            {
                strChapter = "[" + jDungeon.m_strChapter + "]";
            }
            else if (Info.m_eCurDunType == EDunType.eDunElite)
            {
                strChapter = "[" + Strings.GetSTR("UI0897") + "]";
            }

            m_uiDungeonName.text = strChapter + jDungeon.m_strName;            
        }

        // With a non-positive total the dungeon name is still set, but the rewards and gain fields
        // are left unchanged.
        if (nCurGoldTo <= 0 || nCurExpTo <= 0)
            return;

        m_listReward = listInfo;

        m_nCurGold = nCurGoldTo;
        m_nGainGold = m_nCurGold - (int)Info.jAccountInfo.m_nGold;

        m_nGainExp = nCurExpTo - Info.jAccountInfo.m_nExp;
        m_nPrevExp = Info.jAccountInfo.m_nExp;
        Info.jAccountInfo.m_nExp = nCurExpTo;


        foreach (JIntergrateDropInfo jRewardInfo in listInfo)
        {
            if (jRewardInfo.m_listItemInfo.Count > 0)
            {
                m_bItemGet = true;
            }
        }

        string strBonusInfo = string.Empty;
        // The event bonus also turns on the bonus gold line and puts its text first in the bonus
        // info.
        if (bEventBonus == true)
        {
            m_bAddGold = true;
            strBonusInfo = Strings.GetSTR("UI0654");
        }

        if (m_bAddGold == true)
        {
            if (bEventBonus == true)
            {
                strBonusInfo = strBonusInfo + ", " + Strings.GetSTR("UI0653");
            }
            else
            {
                strBonusInfo = Strings.GetSTR("UI0653");
            }

            JDictDunLvInfo jDunLvInfo = JData.Dungeon.GetDunLvInfo(sDunID, (EDunLv)byDunLv);
            if (jDunLvInfo != null)
            {
                // The bonus is whatever exceeds the base reward times the entry count. For
                // example, a gold gain of 1300 with a base of 100 over 10 entries gives 300 bonus
                // and 1000 base. A gain below the base gives zero bonus and leaves the whole gain
                // as base.
                int nRewardCnt = m_listReward.Count;

                // Bonus 분리
                m_nAddGainGold = m_nGainGold - (jDunLvInfo.m_nGold * nRewardCnt);
                if (m_nAddGainGold < 0) m_nAddGainGold = 0;
                m_nGainGold -= m_nAddGainGold;

                // Exp is split the same way, and the bonus exp label is shown only when its part
                // is positive.
                m_nAddGainExp = m_nGainExp - (jDunLvInfo.m_nExp * nRewardCnt);
                m_nGainExp -= m_nAddGainExp;

                if (m_nAddGainExp > 0)
                {
                    m_uiAddExp.gameObject.SetActive(true);
                }
            }
        }

        // When neither bonus applies, the UI0652 text from _init remains.
        if (string.IsNullOrEmpty(strBonusInfo) == false)
        {
            m_uiBonusInfo.text = strBonusInfo + Strings.GetSTR("UI0655");
        }
    }

    /// <summary>
    /// Advances to the next stage and restarts its timer, so each stage measures elapsed time from
    /// zero.
    /// </summary>
    void _change_next_show()
    {
        m_show = (Show)((int)m_show + 1);
        timeToShow = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Plays the count-up sound at most once every 0.05 seconds of real time, however many labels
    /// change.
    /// </summary>
    void _play_count_up_sound()
    {
        if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f)
            return;
        
        timeToPlaySound = Time.realtimeSinceStartup;

        ContainerSys.SoundContainer.single.Play("countup");
    }

    /// <summary>
    /// Shows the final level and gauge from the account exp, which SetInfo already set to the new
    /// total, and enables the confirm button. It runs after each row attempt in the Item stage and
    /// at the end of SkipShowing. The Unity null checks on the label and gauge skip objects that
    /// are gone.
    /// </summary>
    void PlayComplete()
    {
        int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);

        int nBeforeExpLv = JData.Settings.GetAccountMaxExp(nLv - 1);
        int nMaxExp = JData.Settings.GetAccountMaxExp(nLv) - nBeforeExpLv;

        int nCurExp = Info.jAccountInfo.m_nExp - nBeforeExpLv;
		
		if (m_uiLv)
			m_uiLv.text = "Lv." + nLv;
		
		if (m_uiGauge)
        	m_uiGauge.fillAmount = Mathf.Max(0.0f, (float)nCurExp/(float)nMaxExp);
        
        m_btnMsgConfirm.enabled = true;
        m_btnMsgConfirm.ButtonEnable(true);

        // The tutorial check fires only if a shown reward carried money ID 41.
        if ( m_bGetUnkwonFragment == true )
            SceneSys.JTuto.obj.Check(ETutoCheck.eUnkwonFragmentGet, string.Empty);
    }

    /// <summary>
    /// Driven by realtimeSinceStartup, so Time.timeScale does not slow it. Max has no case, so
    /// nothing happens once the Item stage finishes.
    /// </summary>
    void Update()
    {
        float elapsed = Time.realtimeSinceStartup - timeToShow;

        switch (m_show)
        {
        case PopupSeveralSweep.Show.Skip:
            break;

        case PopupSeveralSweep.Show.None:            
            {
                if (elapsed > 0.5f)
                {
                    _change_next_show();
                }
                break;
            }

        // Counts gold up over one second. With a bonus, the bonus label appears after one second
        // and counts over the next, so the stage ends after 2.1 seconds instead of 1.1.
        case PopupSeveralSweep.Show.Gold:
            if ((Object)m_uiGold == null)
                break;
            
            // At 0.5 seconds, a base gain of 1000 makes the label read 500.
            float perc = Mathf.Min(1.0f, elapsed);
            string strUiGold = ((int)(m_nGainGold * perc)).ToString();
            if (m_uiGold.text != strUiGold)
            {
                m_uiGold.text = strUiGold;
                _play_count_up_sound();
            }

            float fTotalTime = 1.1f;
            if (elapsed > 1.0f && m_bAddGold == true)
            {
                fTotalTime = 2.1f;
                if (m_uiAddGold.gameObject.activeSelf == false)
                {
                    m_uiAddGold.gameObject.SetActive(true);
                }

                perc = Mathf.Min( 1.0f, elapsed-1.0f );
                string strUiAddGold = "+" + ((int)(m_nAddGainGold * perc)).ToString();
                if (m_uiAddGold.text != strUiAddGold)
                {
                    m_uiAddGold.text = strUiAddGold;
                    _play_count_up_sound();
                }
            }

            // The account gold display changes to the new total only when the count-up finishes.
            if (elapsed > fTotalTime)
            {
                _change_next_show();
                if (GUIMgr.single != null)
                    GUIMgr.single.RefreshGold(m_nCurGold);
            }
            break;
        // Base and bonus exp count up together over one second. Level and gauge follow the partly
        // counted total, so a level-up shows as soon as a threshold is crossed. The stage moves on
        // after 1.1 seconds.
        case PopupSeveralSweep.Show.Exp:
            if ((Object)m_uiExp == null)
                break;

            float fPercent = Mathf.Min( 1.0f, elapsed );

            {
                int nCurExp = (int)((float)m_nGainExp * fPercent);

                string strUiExp = "+" + nCurExp.ToString();
                if (m_uiExp.text != strUiExp)
                {
                    m_uiExp.text = strUiExp;
                    _play_count_up_sound();
                }

                int nAddCurExp = (int)((float)m_nAddGainExp * fPercent);

                strUiExp = "+" + nAddCurExp.ToString();
                if (m_uiAddExp.text != strUiExp)
                {
                    m_uiAddExp.text = strUiExp;
                }

                int nNewLv = JData.Settings.GetAccountLv(m_nPrevExp + nCurExp + nAddCurExp);
                strUiExp = "Lv." + nNewLv;
                if (m_uiLv.text != strUiExp)
                {
                    m_uiLv.text = strUiExp;
                }

                int nBeforeExpLv = JData.Settings.GetAccountMaxExp(nNewLv - 1);
                int nMaxExp = JData.Settings.GetAccountMaxExp(nNewLv) - nBeforeExpLv;

                // Example: previous exp 1400 and counted gains 200 give 1600. With thresholds 1500
                // and 2000, that is 100 of 500, a fill of 0.2.
                int nCurExp2 = (m_nPrevExp + nCurExp + nAddCurExp) - nBeforeExpLv;

                m_uiGauge.fillAmount = Mathf.Max(0.0f, (float)nCurExp2 / (float)nMaxExp);

                if (elapsed > (1.0f + 0.1f))
                {
                    _change_next_show();
                }
            }
            break;
        // Adds a row once elapsed passes 0.2 seconds, and moving timeToShow forward by 0.8 spaces
        // the next row about 0.8 seconds later. When no row is added, the stage advances to Max.
        // PlayComplete follows every attempt, so the confirm button turns on with the first row.
        case PopupSeveralSweep.Show.Item:
            if (elapsed > 0.2f)
            {
                bool bResult = ShowNextReward();
                if (bResult == true)
                {
                    timeToShow += 0.8f;
                }
                else
                {
                    _change_next_show();
                }

                PlayComplete();
            }
            break;
        }
    }

    /// <summary>
    /// Adds the front entry as a row, lays out all rows, removes the entry and returns true. It
    /// returns false when the list is empty, or when the front entry has no units, items, money or
    /// stones. In that case the entry stays in place, and both Update and SkipShowing stop adding
    /// rows.
    /// </summary>
    bool ShowNextReward()
    {
        if (m_listReward.Count == 0)
            return false;

        // 아무 보상이 없다면 List는 표시하지 않는다.
        if (m_listReward[0].m_listUnitInfo.Count > 0 || m_listReward[0].m_listItemInfo.Count > 0 || 
			m_listReward[0].m_listDropMoney.Count > 0 || m_listReward[0].m_listEvlStone.Count > 0)
        {
            GameObject obj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("SeveralSweepListItem"));
            obj.name = "{index:" + idxToReward + "}";
            obj.transform.parent = m_uiList.transform;
            obj.AddComponent<UIDragScrollView>().scrollView = m_uiList;
            m_listObjScroll.Add(obj);

            SeveralSweepListItem item = obj.GetComponent<SeveralSweepListItem>();
            if (item)
            {
                // When skipping, only the first two rows keep their effect.
                bool bNeedEffect = true;
                if ( m_show == PopupSeveralSweep.Show.Skip && idxToReward > 1 )
                    bNeedEffect = false;

                item.SetInfo(idxToReward, m_listReward[0], (m_show == PopupSeveralSweep.Show.Skip), bNeedEffect);
                if ( m_listReward[0].m_listDropMoney.Count > 0 )
                {
                    foreach ( JDropMoneyInfo jDropMoneyInfo in m_listReward[0].m_listDropMoney )
                    {
                        if ( jDropMoneyInfo.m_byMoneyID == 41 )
                        {
                            m_bGetUnkwonFragment = true;
                            break;
                        }
                    }
				}                
            }

            // Measured from the first row; the value is kept for later showings.
            if (CellHeight == 0)
            {
                UISprite sp = m_listObjScroll[0].transform.FindChild("background").GetComponent<UISprite>();
                if (sp)
                {
                    CellHeight = sp.localSize.y + 3;
                }
            }

            // baseClipRegion.y is the clip centre and .w its height, so offset centres the first
            // row half a cell below the top edge. For example, y 0, height 400 and a cell of 103
            // give 148.5, and row i sits at 148.5 - 103*i.
            float offset = m_scrollPanel.baseClipRegion.y + (m_scrollPanel.baseClipRegion.w - CellHeight) / 2;

            for (int i = 0; i < m_listObjScroll.Count; ++i)
            {
                Transform trObj = m_listObjScroll[i].transform;

                Vector3 v = Vector3.zero;
                v.y -= -offset + 
                        i*CellHeight;
                
                trObj.localPosition = v;
            }

            // From the third row on, the list scrolls by -1.5 each time a row is added.
            if ( idxToReward > 1 )
                m_uiList.Scroll( -1.5f );

            // The entry is removed only after its row exists, and idxToReward advances with it.
            m_listReward.RemoveAt(0);
            idxToReward++;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Ends the animation at once. It writes the final gold and exp, refreshes account gold, adds
    /// every remaining row without waiting, then calls PlayComplete. It returns early when already
    /// skipped or finished.
    /// </summary>
    public void SkipShowing()
    {
        if (m_show == Show.Skip || m_show == Show.Max)
            return;

        m_bxSkip.enabled = false;

        m_show = Show.Skip;

        // m_show was just set to Skip (-1), so this check and the exp check hold on every call,
        // and the final values are written whatever stage had been reached.
        if ((Object)m_uiGold != null && (int)m_show <= (int)Show.Gold)
        {
            m_uiGold.text = m_nGainGold.ToString();
            if (m_bAddGold == true && (Object)m_uiAddGold != null)
            {
                m_uiAddGold.gameObject.SetActive(true);
                m_uiAddGold.text = "+" + m_nAddGainGold.ToString();
            }

            if (GUIMgr.single != null)
                GUIMgr.single.RefreshGold(m_nCurGold);
        }

        if ((Object)m_uiExp != null && (int)m_show <= (int)Show.Exp)
        {
        	m_uiExp.text = "+" + m_nGainExp.ToString();
        	if ((Object)m_uiAddExp != null && m_nAddGainExp > 0 )
        	{
            	m_uiAddExp.text = "+" + m_nAddGainExp.ToString();
			}
		}

        while (ShowNextReward() == true) ;

		PlayComplete();
	}
}
