/*
 * Shows the result of a tower run: a title, the play time counted up, then either the reward or a
 * failed label. Callers set the floor, success and reward data, then StartShow lets Update advance
 * from eShowTime to eShowReward and eShowMax. Timing is real time measured from timeToShow. The
 * close button is enabled only on reaching eShowMax.
 */
using UnityEngine;
using System.Collections.Generic;

using JClass;

public class PopupTowerResult : GUIPageTiny {
    UILabel m_uiPlaytime;
    UILabel m_uiTowerFloor;
    UIButtonMessage m_uiBtnClose;
    EffectSys.EffGUICreator m_effect;

    UISprite m_uiRewardStone;
    UILabel m_uiRewardStoneCnt;
    UILabel m_uiGoldAmount;
    UILabel m_uiFailed;
    DynamicProduct m_uiReward;

    EMoneyType m_eMoneyType;
    List<JUnitInfo> m_listUnitInfo;
    List<JItemInfo> m_listItemInfo;
    List<JRewardEvlStone> m_listEvlStone;

    int m_nRewardVal;
    int m_nRewardCurVal;

    public bool m_bFailed = false;

    float timeToShow;
    float timeToPlaySound;

    enum EShow
    {
        eShowInit = 0,
        eShowTime,
        eShowReward,
        eShowMax,
    }

    /// <summary>
    /// Stays at eShowInit, where Update does nothing, until StartShow is called.
    /// </summary>
    EShow eShow = EShow.eShowInit;

    // 현재 걸린 시간을 담는다.
    int secPlay = 100;

    public void Awake()
    {
        Info.puTowerResult = this;

        Transform trMainFrame = transform.FindChild("MainFrame");

        m_uiPlaytime = Any.GetChild<UILabel>(trMainFrame, "TimeVal");
        m_uiPlaytime.text = "0' 00\"";
        
        m_uiTowerFloor = Any.GetChild<UILabel>(trMainFrame, "Floor");

        m_uiBtnClose = Any.GetChild<UIButtonMessage>(trMainFrame, "btnConfirm");
        m_uiBtnClose.ButtonEnable(false);

        m_uiReward = Any.GetChild<DynamicProduct>(transform, "Reward");
        
        m_uiFailed = Any.GetChild<UILabel>(transform, "Failed");

        Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
    }

    public void SetDunName(short sFloor)
    {
        m_uiTowerFloor.text = sFloor.ToString();
    }
    
    /// <summary>
    /// Sets the failed flag and the starting visibility: the reward is shown on success, and the
    /// failed label stays hidden until the reward stage. The title object keeps its prefab local
    /// position after being parented to this popup, with final_height 300.
    /// </summary>
    public void SetSuccess(bool bSuccess)
    {
        m_bFailed = !bSuccess;

        m_uiReward.gameObject.SetActive(bSuccess);
        m_uiFailed.gameObject.SetActive(false);
        
        // Result Title
        GameObject objTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
        GameObject obj = GUIMgr.single.Create(objTitle);
        FrameResultTitle comp = obj.GetComponent<FrameResultTitle>();
        if (m_bFailed == true)
        {
            comp.title = Strings.GetSTR("UI0396");
        }
        else
        {
            comp.title = Strings.GetSTR("UI0079");
        }
        comp.final_height = 300.0f;
        Vector3 v = obj.transform.localPosition;
        obj.transform.parent = this.transform;
        obj.transform.localPosition = v;
    }

    /// <summary>
    /// Stores the reward for ShowReward and reads secPlay from m_timeFinish of WorldSys.World;
    /// before this call secPlay is 100.
    /// </summary>
    public void SetRewardInfo(short sFloorID, EMoneyType eMoneyType, int nRewardVal, int nCurValue,
        List<JUnitInfo> listUnitInfo, List<JItemInfo> listItemInfo, List<JRewardEvlStone> listEvlStone )
    {
        // 걸린 시간을 가져온다.
        secPlay = (int)WorldSys.World.single.m_timeFinish;

        m_eMoneyType = eMoneyType;
        m_nRewardVal = nRewardVal;
        m_nRewardCurVal = nCurValue;

        m_listUnitInfo = listUnitInfo;
        m_listItemInfo = listItemInfo;
		m_listEvlStone = listEvlStone;
    }

    /// <summary>
    /// At most one count-up sound per 0.05 seconds of real time.
    /// </summary>
    void _play_count_up_sound()
    {
        if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f)
            return;
        
        timeToPlaySound = Time.realtimeSinceStartup;

        ContainerSys.SoundContainer.single.Play("countup");
    }

    public void StartShow()
    {
        eShow = EShow.eShowTime;
    }

    void Update()
    {
        if (eShow == EShow.eShowMax)
            return;

        float elapsed = Time.realtimeSinceStartup - timeToShow;

        switch (eShow)
        {
            // Scales secPlay by elapsed, capped at 1, and shows minutes with two-digit seconds;
            // for example, 125 seconds reads 2' 05". The stage ends after 1.3 seconds.
            case EShow.eShowTime:
                {
                    float perc = Mathf.Min(1.0f, elapsed);
                    int nCurTime = (int)((float)secPlay * perc);
                    int nMin = nCurTime / 60;
                    int nSec = nCurTime % 60;

                    string strUiTime = nMin + "' " + nSec.ToString("00") + "\"";

                    if (m_uiPlaytime.text != strUiTime)
                    {
                        m_uiPlaytime.text = strUiTime;
                        _play_count_up_sound();
                    }


                    if (elapsed > 1.0f + 0.3f)
                    {
                        eShow = EShow.eShowReward;
                        timeToShow = Time.realtimeSinceStartup;
                    }
                }
                break;

            // A failed run shows only the failed label. A successful one calls ShowReward on every
            // frame of this 0.5-second stage, after which the close button is enabled.
            case EShow.eShowReward:
                {
                    if (m_bFailed == true)
                    {
                        if (m_uiFailed.gameObject.activeSelf == false)
                        {
                            m_uiFailed.gameObject.SetActive(true);
                        }

                        if (m_uiReward.gameObject.activeSelf == true)
                        {
                            m_uiReward.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        ShowReward();
                    }

                    if (elapsed > 0.5f)
                    {
                        eShow = EShow.eShowMax;
                        timeToShow = Time.realtimeSinceStartup;

                        m_uiBtnClose.ButtonEnable(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Each call hands out at most one reward: the first remaining unit, else the first remaining
    /// item. That reward is added to the account, shown, and removed from its list. Once both lists
    /// are empty, a listed money type sets the account money to the new total and shows the gained
    /// amount. If the account already holds that total, it returns true without changes; every
    /// other path returns false.
    /// </summary>
    bool ShowReward()
    {
        if (m_uiReward == null)
            return false;

        if (m_uiFailed.gameObject.activeSelf == true)
        {
            m_uiFailed.gameObject.SetActive(false);
        }

        if (m_uiReward.gameObject.activeSelf == false)
        {
            m_uiReward.gameObject.SetActive(true);
        }

        if (m_listUnitInfo.Count > 0)
        {
            // Dictionary.Add throws if the account already holds this UID.
            Info.jAccountInfo.m_dictUnit.Add(m_listUnitInfo[0].m_nUnitUID, m_listUnitInfo[0]);
            m_uiReward.SetUnit(m_listUnitInfo[0].m_nUnitUID);

            m_listUnitInfo.RemoveAt(0);
        }
        else if (m_listItemInfo.Count > 0)
        {
            Info.jAccountInfo.m_dictItem.Add(m_listItemInfo[0].m_nItemUID, m_listItemInfo[0]);
            m_uiReward.SetItem(m_listItemInfo[0].m_nItemUID);

            m_listItemInfo.RemoveAt(0);
        }
        else if (m_eMoneyType == EMoneyType.eGold || m_eMoneyType == EMoneyType.eCubic ||
           m_eMoneyType == EMoneyType.eRedStone || m_eMoneyType == EMoneyType.eBlueStone ||
           m_eMoneyType == EMoneyType.eGreenStone || m_eMoneyType == EMoneyType.eWhiteStone ||
           m_eMoneyType == EMoneyType.eBlackStone )
        {
            int nPrevValue = Info.GetMoney(m_eMoneyType);

            if (nPrevValue == m_nRewardCurVal)
                return true;

            Info.SetMoney(m_eMoneyType, m_nRewardCurVal);

            // 획득한 금액 표시
            m_uiReward.SetMaterial(m_eMoneyType, m_nRewardVal);
        }

        return false;
    }
}
