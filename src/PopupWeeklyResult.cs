/*
 * Plays the weekly result screen as a timed sequence. After a one-second pause it counts up the
 * play time, then the gained account experience, with a level label and gauge that follow the
 * count. It then reveals rewards into three fixed slots, one every half second. SetInfo supplies
 * the values these stages read: it writes the new experience total into the account and keeps the
 * reward lists, which ShowNextReward drains while adding each unit or item to the account
 * dictionaries. SkipShowing jumps every stage to its final state, and PlayComplete fixes the level
 * and gauge and enables the confirm button.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class PopupWeeklyResult : GUIPage
{
    public const string Name = "PopupWeeklyResult";
    /// <summary>
    /// Stages advance by adding one, so the order here is the playback order. Update has no case
    /// for Skip or Max, so the screen sits idle in either.
    /// </summary>
    public enum Show : int { 
        Skip = -1,
        None = 0,
        Time,
        Exp, 
        Item,
        Max
    }


    Show show;
    /// <summary>
    /// Play time in whole seconds, truncated from the world's finish time.
    /// </summary>
    int nSecPlay;
    /// <summary>
    /// Real time at which the current stage began; the Item stage moves it forward to space out
    /// reveals.
    /// </summary>
    float timeToShow;

    /// <summary>
    /// Real time the count-up sound last played, used to throttle it.
    /// </summary>
    float timeToPlaySound;

    /// <summary>
    /// Index of the next empty reward slot, from 0 to 3. At 3, no further rewards are shown and any
    /// remaining entries stay in their lists.
    /// </summary>
    int idxToRewardFreeSlot;



    // 결과 정보

    int m_nGainExp;
    /// <summary>
    /// Account experience before SetInfo applied the gain. The Exp stage adds the partial gain to
    /// it to find the level shown.
    /// </summary>
    int m_nPrevExp;

    /// <summary>
    /// These hold the caller's lists rather than copies, so each entry ShowNextReward removes is
    /// also gone from the caller's list.
    /// </summary>
    List<JUnitInfo> m_listUnitInfo;
    List<JItemInfo> m_listItemInfo;
    List<JRewardEvlStone> m_listEvlStone;


    // 연출 오브젝트 - 플레이 타임

    UILabel m_uiPlayTime;


    // 연출 오브젝트 - 획득 경험치

    UILabel m_uiExp;
    UILabel m_uiLv;
    UISprite m_uiGauge;


    // 연출 오브젝트 - 아이템

    UIButtonMessage m_uiBtn;



    // Animators..
    UnityEngine.Transform m_transMarkX;
    UnityEngine.Transform m_transMarkBack;
    Transform[] m_transReward = new Transform[3];



    // 터치 콜라이더
    BoxCollider m_bxSkip;

    // 실승 오브젝트
    GameObject m_objSuccessExp;
    GameObject m_objFailExp;


    void Awake()
    {
        Info.puWeeklyResult = this;

        Transform tMainFrame = transform.FindChild("MainFrame");
        // Without MainFrame the method stops here, and every UI field below stays unassigned.
        if (tMainFrame == null)
            return;

        m_bxSkip = tMainFrame.GetComponent<BoxCollider>();

        m_uiBtn = Any.GetChild<UIButtonMessage>(tMainFrame, "btnConfirm");

        // 결과창
        Transform tResult = tMainFrame.FindChild("FrameResult");

        Transform tExp = tResult.FindChild("SuccessExp");

        // 경험치.. 전에 보여준 값 유지, 경험치 하나도 안받았으면 0으로 시작
        m_uiExp = Any.GetChild<UILabel>(tExp, "ExpVal");
        m_uiExp.text = "+0";

        m_uiLv = Any.GetChild<UILabel>(tExp, "Lv");

        m_uiGauge = Any.GetChild<UISprite>(tExp, "GaugeExp");
        // The gauge shows progress within the current level. For example, if GetAccountMaxExp
        // gives 100 for the previous level and 250 for this one, an account at 175 has 75 of 150,
        // a fill of 0.5. Negative values are floored at 0.
        int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
        int nExpPrevTotal = JData.Settings.GetAccountMaxExp(nLv - 1);
        int nExpPrevToNextSum = JData.Settings.GetAccountMaxExp(nLv) - nExpPrevTotal;
        int nExpCur = Info.jAccountInfo.m_nExp - nExpPrevTotal;

        m_uiLv.text = "Lv." + nLv.ToString();
        m_uiGauge.fillAmount = Mathf.Max(0.0f, (float)nExpCur / (float)nExpPrevToNextSum);

        m_objSuccessExp = tExp.gameObject;
        m_objFailExp = tResult.FindChild("FailExp").gameObject;

        // 마크
        Transform tReward = tMainFrame.FindChild("FrameReward");
        m_transMarkX = tReward.FindChild("Mark_X");
        m_transMarkBack = tReward.FindChild("Mark_Back");

        // 획득 아이템..
        m_uiPlayTime = Any.GetChild<UILabel>(tResult, "TimeVal");
        m_uiPlayTime.text = "0' 00\"";
        for (int i = 0; i < 3; ++i)
        {
            // Slots are found as Slot0 to Slot2; a missing one ends reveals when it is reached.
            m_transReward[i] = tReward.FindChild("Slot" + i.ToString());
        }
    }
    public override void Start()
    {
        base.Start();

        // 터치시 바텀 UI 노출 방지..
        Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
    }

    void OnEnable()
    {
        // 일단 무의미 상태로 시작
        show = Show.None;
        // Starting in None with the timer at now produces the one-second pause before the play
        // time counts.
        timeToShow = Time.realtimeSinceStartup;

        if (m_bxSkip)
        {
            m_bxSkip.enabled = true;
        }

        // The confirm button stays disabled until PlayComplete runs.
        m_uiBtn.ButtonEnable(false);
    }

    /// <summary>
    /// Recomputes level and gauge from the account's final experience, overwriting any partial
    /// value left by the Exp stage, then enables the confirm button.
    /// </summary>
    void PlayComplete()
    {
        // 최종 값으로 고정..
        int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
        int nExpPrevTotal = JData.Settings.GetAccountMaxExp(nLv - 1);
        int nExpPrevToNextSum = JData.Settings.GetAccountMaxExp(nLv) - nExpPrevTotal;
        int nExpCur = Info.jAccountInfo.m_nExp - nExpPrevTotal;

        if (m_uiLv)
        {
            m_uiLv.text = "Lv." + nLv.ToString();
        }

        if (m_uiGauge)
        {
            m_uiGauge.fillAmount = Mathf.Max(0.0f, (float)nExpCur / (float)nExpPrevToNextSum);
        }


        m_uiBtn.ButtonEnable(true);
    }

    public void SetInfo(List<JUnitInfo> listUnitInfo, List<JItemInfo> listItemInfo, List<JRewardEvlStone> listEvlStore, int nCurExpTo)
    {
        // The gain is the difference from the current account total. For example, 1200 now and
        // 1500 passed in gives 300, and the account is then set to 1500, so later level lookups
        // use the new total.
        m_nGainExp = nCurExpTo - Info.jAccountInfo.m_nExp;
        m_nPrevExp = Info.jAccountInfo.m_nExp;

        Info.jAccountInfo.m_nExp = nCurExpTo;

        m_listUnitInfo = listUnitInfo;
        m_listItemInfo = listItemInfo;
        m_listEvlStone = listEvlStore;

        nSecPlay = (int)WorldSys.World.single.m_timeFinish;
    }

    // 승리/패배

    public void ChangeResultInfo(bool bSuccess)
    {
        // Only failure shows the X marks and re-reads the play time; success keeps the time stored
        // by SetInfo.
        if (!bSuccess)
        {
            if (m_transMarkX != null && !m_transMarkX.gameObject.activeSelf)
            {
                m_transMarkX.gameObject.SetActive(true);
            }
            if (m_transMarkBack != null && !m_transMarkBack.gameObject.activeSelf)
            {
                m_transMarkBack.gameObject.SetActive(true);
            }

            nSecPlay = (int)WorldSys.World.single.m_timeFinish;
        }

        m_objSuccessExp.SetActive(bSuccess);
        m_objFailExp.SetActive(!bSuccess);

        GameObject objFrameResultTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
        if (objFrameResultTitle == null)
            return;

        GameObject objResultTitle = GUIMgr.single.Create(objFrameResultTitle);
        if (objResultTitle == null)
            return;

        FrameResultTitle frtResultTitle = objResultTitle.GetComponent<FrameResultTitle>();
        if (frtResultTitle)
        {
            if (bSuccess)
            {
                frtResultTitle.title = Strings.GetSTR("UI0079");
            }
            else
            {
                frtResultTitle.title = Strings.GetSTR("UI0396");
            }

            frtResultTitle.final_height = 330.0f;
        }
        
        // Assigning transform.parent keeps the world position, so the prefab's local position is
        // saved first and reapplied under this page.
        Vector3 v3loc = objResultTitle.transform.localPosition;
        objResultTitle.transform.parent = transform;
        objResultTitle.transform.localPosition = v3loc;
    }

    void ChangeNextShow()
    {
        // Moves to the next enum value and restarts the stage timer; from Item this reaches Max.
        show = (Show)(show+1);
        timeToShow = Time.realtimeSinceStartup;
    }

    void PlayCountUpSound()
    {
        // Plays at most once per 0.05 seconds of real time, however often the count text changes.
        if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f)
            return;

        timeToPlaySound = Time.realtimeSinceStartup;
        ContainerSys.SoundContainer.single.Play("countup");
    }

    void Update()
    {
        float span = Time.realtimeSinceStartup - timeToShow;
        switch (show)
        {
            case Show.None :
                if (span > 1f)
                {
                    ChangeNextShow();
                }

                break;

            case Show.Time :
                // The count runs up over one second, and the final value holds for another half
                // second before the stage moves on. For example, 125 seconds at a span of 0.5
                // shows 62 seconds, written as 1' 02".
                float ratio = Mathf.Min(1.0f, span);

                int nSec = (int)(nSecPlay * ratio);
                int nMin = nSec / 60;
                nSec = nSec % 60;

                string strPlayTime = nMin.ToString() + "' " + nSec.ToString("00") + "\"";
                if (m_uiPlayTime.text != strPlayTime)
                {
                    m_uiPlayTime.text = strPlayTime;
                    PlayCountUpSound();
                }

                if (span > 1.5f)
                {
                    ChangeNextShow();
                }

                break;

            case Show.Exp :
                if (m_uiExp == null)
                    break;

                // The gain is scaled by the elapsed fraction and truncated, so the full gain shows
                // once a second has passed.
                float fratio = Mathf.Min(1.0f, span);

                int nExpGain = (int)(m_nGainExp * fratio);     // 정수 연산에 의한 에러 발생 가능. 더 잘 짜야 되는데..

                string strExp = "+" + nExpGain.ToString();
                if (m_uiExp.text != strExp)
                {
                    m_uiExp.text = strExp;
                    PlayCountUpSound();
                }

                // Level and gauge follow the partial total, so the level label steps up as the
                // count crosses a threshold and the gauge restarts from the new level's base.
                int nLv = JData.Settings.GetAccountLv(m_nPrevExp + nExpGain);
                strExp = "Lv." + nLv.ToString();
                if (m_uiLv.text != strExp)
                {
                    m_uiLv.text = strExp;
                }

                int nExpPrev = JData.Settings.GetAccountMaxExp(nLv - 1);
                int nPrevToCurSum = JData.Settings.GetAccountMaxExp(nLv) - nExpPrev;
                int nExpCur = m_nPrevExp + nExpGain - nExpPrev;
                m_uiGauge.fillAmount = Mathf.Max(0.0f, (float)nExpCur / (float)nPrevToCurSum);

                if (span > 1.5f)
                {
                    ChangeNextShow();
                }

                break;

            case Show.Item :
                // Each reveal is spaced 0.5 seconds apart. Adding to timeToShow rather than
                // resetting it measures the interval from the stage start, not from the frame the
                // last reward appeared.
                if (span > 0.5f)
                {
                    bool bSuccess = ShowNextReward();
                    if (bSuccess)
                    {
                        ContainerSys.SoundContainer.single.Play("equip");
                        timeToShow += 0.5f;
                    }
                    else
                    {
                        ChangeNextShow();
                        
                    }

                    // This runs on every reveal attempt, so the confirm button is enabled, and
                    // level and gauge are fixed, as soon as the first reward or the empty result
                    // is handled.
                    PlayComplete();
                }

                break;
        }
    }

    /// <summary>
    /// Moves one reward into the next free slot, taking units first, then items, then
    /// JRewardEvlStone entries. It returns false when no slot is left, nothing is pending, a UID is
    /// a duplicate or GUI creation fails. True means one entry was shown and removed from its list.
    /// </summary>
    bool ShowNextReward()
    {
        if (idxToRewardFreeSlot >= m_transReward.Length)
            return false;

        if (m_transReward[idxToRewardFreeSlot] == null)
            return false;

        // Render depth per slot index: with NGUI drawing higher depth on top, slot 1 is drawn
        // above slot 0 and slot 2 below both.
        int[] nDepthSet = new int[3] { 6, 9, 2 };


        if (m_listUnitInfo != null && m_listUnitInfo.Count > 0)
        {
            JClass.JUnitInfo jUnitInfo = m_listUnitInfo[0];
            if (Info.jAccountInfo != null && jUnitInfo != null)
            {
                // Registers the reward in the account. A UID that is already present logs an error
                // and stops, and because the entry stays in the list, later calls stop at it too.
                if (!Info.jAccountInfo.m_dictUnit.ContainsKey(jUnitInfo.m_nUnitUID))
                {
                    Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
                }
                else
                {
                    Debug.LogError("Exist Weekly Reward Unit UID: " + jUnitInfo.m_nUnitUID.ToString());
                    return false;
                }

                short keyID = (short)jUnitInfo.m_sUnitID;
                if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(keyID))
                {
                    // Adds the unit's template ID to the book with false only if it is new; an
                    // existing entry is left unchanged.
                    Info.jAccountInfo.m_dictUnitBook.Add(keyID, false);
                }
            }

            GameObject objFramePartySlot = ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot");
            if (objFramePartySlot == null)
                return false;

            GameObject objPartySlot = GUIMgr.single.Create(objFramePartySlot);
            if (objPartySlot == null)
                return false;

            FramePartySlot frtPartySlot = objPartySlot.GetComponent<FramePartySlot>();
            if (frtPartySlot)
            {
                frtPartySlot.SetDepth(nDepthSet[idxToRewardFreeSlot]);
                frtPartySlot.Init(-1, jUnitInfo.m_nUnitUID);
                frtPartySlot.slotState = FramePartySlot.EState.eColliderOff;
            }

            objPartySlot.transform.parent = m_transReward[idxToRewardFreeSlot];
            objPartySlot.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator effGUICreator = objPartySlot.GetComponent<EffectSys.EffGUICreator>();
			if(effGUICreator)
			{
				effGUICreator.eff_name = "reward";
				effGUICreator.enabled = true;
			}

			// Removing the shown entry and advancing the slot index lets the next call move on.
			m_listUnitInfo.RemoveAt(0);
			idxToRewardFreeSlot++;

            return true;
        }
        else if (m_listItemInfo != null && m_listItemInfo.Count > 0)
        {
            JClass.JItemInfo jItemInfo = m_listItemInfo[0];
            if (Info.jAccountInfo != null && jItemInfo != null)
            {
                if (!Info.jAccountInfo.m_dictItem.ContainsKey(jItemInfo.m_nItemUID))
                {
                    Info.jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);
                }
                else
                {
                    Debug.LogError("Exist Weekly Reward Item UID: " + jItemInfo.m_nItemUID.ToString());
                    return false;
                }
            }

			GameObject objItemSlot = ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot");
			if(objItemSlot == null)
				return false;
			
			GameObject objItem = GUIMgr.single.Create(objItemSlot);
			if(objItem == null)
				return false;
			
			FrameItemSlot frtItemSlot = objItem.GetComponent<FrameItemSlot>();
			if(frtItemSlot)
			{
                frtItemSlot.SetDepth(nDepthSet[idxToRewardFreeSlot]);
				frtItemSlot.Init(-1, -1L, jItemInfo.m_nItemUID);
                frtItemSlot.m_bColliderOff = true;
			}
			
			objItem.transform.parent = m_transReward[idxToRewardFreeSlot];
			objItem.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator effGUICreator = objItem.GetComponent<EffectSys.EffGUICreator>();
			if(effGUICreator)
			{
				effGUICreator.eff_name = "reward";
				effGUICreator.enabled = true;
			}
			
			m_listItemInfo.RemoveAt(0);
			idxToRewardFreeSlot++;

            return true;
        }
        else if (m_listEvlStone != null && m_listEvlStone.Count > 0)
        {
            JRewardEvlStone jEvlStone = m_listEvlStone[0];
            if (jEvlStone != null)
            {
                // Stones go to no dictionary; the account value is set through Info.SetStone with
                // the entry's m_sCurValue.
                Info.SetStone(jEvlStone.m_eAttr, (short)jEvlStone.m_sCurValue);
            }

            GameObject objEvlSlot = ContainerSys.GUIContainer.single.GetGUI("FrameEvlSlot");
            if (objEvlSlot == null)
                return false;

            GameObject objEvl = GUIMgr.single.Create(objEvlSlot);
            if (objEvl == null)
                return false;

            FrameEvlSlot frtEvlSlot = objEvl.GetComponent<FrameEvlSlot>();
            if (frtEvlSlot)
            {
                frtEvlSlot.SetDepth(nDepthSet[idxToRewardFreeSlot]);
                frtEvlSlot.SetEvlStone(jEvlStone);
            }

            objEvl.transform.parent = m_transReward[idxToRewardFreeSlot];
            objEvl.transform.localPosition = Vector3.zero;

            EffectSys.EffGUICreator effGUICreator = objEvl.GetComponent<EffectSys.EffGUICreator>();
            if (effGUICreator)
            {
                effGUICreator.eff_name = "reward";
                effGUICreator.enabled = true;
            }

            m_listEvlStone.RemoveAt(0);
            idxToRewardFreeSlot++;

            return true;
        }


        return false;
    }


    /// <summary>
    /// Ends the sequence at once. It writes the final play time and experience text, reveals all
    /// remaining rewards, and finishes with PlayComplete.
    /// </summary>
    public void SkipShowing()
    {
        m_bxSkip.enabled = false;
        // With show now Skip (-1), each show <= test below holds, so every stage is written no
        // matter how far playback had got. Update has no case for Skip, so no stage runs
        // afterwards.
        show = Show.Skip;

        // Time
        if (m_uiPlayTime != null && show <= Show.Time)
        {
            int nMin = nSecPlay / 60;
            int nSec = nSecPlay % 60;

            string strPlayTime = nMin.ToString() + "' " + nSec.ToString("00") + "\"";
            m_uiPlayTime.text = strPlayTime;
        }

        // Exp
        if (m_uiExp != null && show <= Show.Exp)
        {
            string strExp = "+" + m_nGainExp.ToString();
            m_uiExp.text = strExp;
        }

        // Item
        bool bShow = false;
        // Reveals rewards until ShowNextReward returns false, which fills at most the three slots.
        while (true)
        {
            if (!ShowNextReward())
            {
                break;
            }
            bShow = true;
        }

        if (bShow && show <= Show.Item)
        {
            // One equip sound covers the whole batch rather than one sound per reward.
            ContainerSys.SoundContainer.single.Play("equip");
            timeToShow += 0.3f;
        }

        // Fixes the level and gauge to the final total, which the experience text alone does not
        // do, and enables the confirm button.
        PlayComplete();
    }
}
