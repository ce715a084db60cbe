/*
 * An event popup with two views: a scrolling list of goal events and a detail view for one event.
 * OnFocus calls RefreshList, which rebuilds the list from Info.m_listEventGoalInfo only when
 * isListChanged finds a difference from the cached m_listCurEvent. ShowEventInfo fills the detail
 * view through SetEventInfo and swaps views, and ShowEventList swaps back. ReceiptReward marks a
 * reward as received in the cached list and updates the detail view if that event is open. Detail
 * lookups search only the cache, so they see only the events present at the last rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using SceneSys;
using ContainerSys;
using JClass;

public class PopupEventInfo : GUIPage
{
	private Transform       m_trEventList		= null;
	private Transform		m_trEventInfo		= null;

	private UIScrollView	m_uiScrollView		= null;

    private UILabel         m_uiInfoTitle       = null;
	private UILabel			m_uiInfoDue			= null;
	private UILabel			m_uiInfoDesc		= null;
	private UILabel			m_uiInfoCurProg		= null;

    private DynamicProduct[]    m_uiInfoReward  = null;
	private UIButtonMessage		m_btnGetReward	= null;

    private Transform       m_uiGetAlready      = null;

	/// <summary>
	/// Holds -1 while the list is shown, or the UID of the event in the detail view.
	/// </summary>
	private	int		m_nCurEvtInfo		= -1;

	/// <summary>
	/// Row height; rows are placed fItemHeight + 4 = 174 apart.
	/// </summary>
	private float fItemHeight	= 170f;
	private float fPosY			= 0f;

	/// <summary>
	/// Holds the events taken from Info.m_listEventGoalInfo at the last rebuild, sorted by UID.
	/// </summary>
	private List<JEventGoalInfo> m_listCurEvent = new List<JEventGoalInfo>();
    /// <summary>
    /// Row components, in the same order as m_listCurEvent.
    /// </summary>
    private List<EventListItem> mListEventListItem = new List<EventListItem>();

    void Awake()
    {
        Info.puEventInfo = this;

        m_trEventList = transform.FindChild( "EventList" );
        // Awake does no null checks, so a missing child throws here.
        Transform trLstDraggablePanel = m_trEventList.FindChild( "DraggablePanel" );
	    m_uiScrollView = Any.GetChild<UIScrollView>(trLstDraggablePanel, "UIDraggablePanel");
        m_trEventInfo = transform.FindChild( "EventInfo");

        Transform trInfoDesc = m_trEventInfo.FindChild( "EventDescription" );

        m_uiInfoTitle = Any.GetChild<UILabel>(trInfoDesc, "Title");
        m_uiInfoDue = Any.GetChild<UILabel>(trInfoDesc, "DueDate");
        m_uiInfoDesc = Any.GetChild<UILabel>(trInfoDesc, "Desc");
        m_uiInfoCurProg = Any.GetChild<UILabel>(trInfoDesc, "Cur");

        Transform trInfoRwd = m_trEventInfo.FindChild("RewardInfo");

        m_uiInfoReward = new DynamicProduct[3];
        for (int i = 0; i < 3; ++i)
        {
            m_uiInfoReward[i] = Any.GetChild<DynamicProduct>(trInfoRwd, "Reward_" + (i + 1));
        }

        m_btnGetReward = Any.GetChild<UIButtonMessage>(trInfoRwd, "BtnGetReward");
        m_uiGetAlready = trInfoRwd.FindChild("GetAlready");
    }

    public override void OnFocus()
    {
        base.OnFocus();

        RefreshList();
    }

    public void ShowEventInfo(int nEventUID)
    {
        m_nCurEvtInfo = nEventUID;

        SetEventInfo(nEventUID);

        m_trEventList.gameObject.SetActive(false);
        m_trEventInfo.gameObject.SetActive(true);
    }

    public void ShowEventList()
    {
        m_nCurEvtInfo = -1;

        m_trEventList.gameObject.SetActive(true);
        m_trEventInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports a change when the counts differ, when a current event's UID is missing from the
    /// cache, or when the goal type, start, finish or title differs. Progress and the reward flag
    /// are not compared, so a change to those alone does not rebuild the list.
    /// </summary>
    private bool isListChanged
    {
        get
        {
            if (Info.m_listEventGoalInfo.Count != m_listCurEvent.Count)
            {
                return true;
            }

            foreach (JClass.JEventGoalInfo infoGoalEvt in Info.m_listEventGoalInfo)
            {
                // Copied into a local so the lambda below uses this iteration's event.
                JClass.JEventGoalInfo infoEvtGoal = infoGoalEvt;
                JClass.JEventGoalInfo info = m_listCurEvent.Find(infoData => 
                    {
                        return infoData.m_nEventUID == infoEvtGoal.m_nEventUID;
                    }
                );

                if (info == null || info.m_nEventUID == -1)
                {
                    return true;
                }

                if (info.m_byGoalType != infoGoalEvt.m_byGoalType ||
                    info.m_dtStart != infoGoalEvt.m_dtStart ||
                    info.m_dtFinish != infoGoalEvt.m_dtFinish ||
                    info.m_strTitle != infoEvtGoal.m_strTitle)
                {
                    return true;
                }
            }

            return false;
        }
    }

	public void RefreshList()
	{
        // Does nothing while this object is inactive; OnFocus calls it again later.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (isListChanged)
        {
            // Clears both lists and destroys every row under the scroll view. Unity destroys the
            // objects only after the current frame's update, and the cleared row list means every
            // row is created anew below.
            m_listCurEvent.Clear();
            mListEventListItem.Clear();
            for (int i = 0; i < m_uiScrollView.transform.childCount; i++)
                DestroyObject(m_uiScrollView.transform.GetChild(i).gameObject);

            // Centre of the top row: for a panel 600 high, 300 - 85 = 215, and row n then sits at
            // 215 - 174n, i.e. 215, 41, -133.
            fPosY = m_uiScrollView.GetComponent<UIPanel>().height / 2.0f - fItemHeight / 2.0f;

            foreach (JEventGoalInfo info in Info.m_listEventGoalInfo)
            {
                m_listCurEvent.Add(info);
            }

            // Sorts by UID in descending order, highest UID first.
            m_listCurEvent.Sort((x, y) => {
                if (x.m_nEventUID > y.m_nEventUID)
                {
                    return -1;
                }
                else if (x.m_nEventUID < y.m_nEventUID)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });

            int nIndex = 0;
            for (IEnumerator<JEventGoalInfo> iter = m_listCurEvent.GetEnumerator(); iter.MoveNext(); ++nIndex)
            {
                // The row list was just cleared, so this holds on every pass and one row is
                // created per event.
                if (nIndex >= mListEventListItem.Count)
                {
                    GameObject resItem = GUIMgr.single.Create(GUIContainer.single.GetGUI("EventListItem"));
                    resItem.name = "{index:" + nIndex + "}";
                    resItem.transform.parent = m_uiScrollView.transform;
                    resItem.transform.localPosition = new UnityEngine.Vector3(0, (fPosY - (fItemHeight + 4) * nIndex), 0);
                    // Lets dragging a row scroll the panel.
                    resItem.AddComponent<UIDragScrollView>().scrollView = m_uiScrollView;
                    mListEventListItem.Add(resItem.GetComponent<EventListItem>());
                }

                mListEventListItem[nIndex].SetEvent(iter.Current);
            }
        }
	}

    private void SetEventInfo(int nEventUID)
    {
        JEventGoalInfo evtInfo = m_listCurEvent.Find(obj =>
            {
                return obj.m_nEventUID == nEventUID;
            }
        );

        // An unknown UID leaves the previous detail contents as they were.
        if (evtInfo == null)
        {
            return;
        }

	    m_uiInfoTitle.text = evtInfo.m_strTitle;
	    m_uiInfoDue.text = Strings.GetSTR("UI0851", evtInfo.strDueDate);

        string strGoal = "-1";
        string strProg = "-1";
        int nUnitID = 0;

        // Selects the goal and progress string keys. The five consume-unit types share UI0972 and
        // pass 1 to 5 as its first argument; an unknown type logs an error and keeps the initial
        // keys.
        switch ((EEventGoalType)evtInfo.m_byGoalType)
	    {
	    case EEventGoalType.eEventAccrueChargeCash:
            strGoal = "UI0852";
            strProg = "UI0853";
		    break;
	    case EEventGoalType.eEventOneTimeChargeCash:
            strGoal = "UI0855";
            strProg = "UI0853";
		    break;
        case EEventGoalType.eEventAccrueConsumeCubic:
            strGoal = "UI0856";
            strProg = "UI0858";
		    break;
	    case EEventGoalType.eEventOneTimeConsumeCubic:
            strGoal = "UI0857";
            strProg = "UI0858";
		    break;
        case EEventGoalType.eEventAccrueAdvFinish:
            strGoal = "UI0969";
            strProg = "UI0973";
            break;
        case EEventGoalType.eEventAccrueConsumeGold:
            strGoal = "UI0970";
            strProg = "UI0974";
            break;
        case EEventGoalType.eEventAccrueConsumeFriendPoint:
            strGoal = "UI0971";
            strProg = "UI0975";
            break;
        case EEventGoalType.eEventAccrueConsumeUnit_1:
            strGoal = "UI0972";
            strProg = "UI0858";
            nUnitID = 1;
            break;
        case EEventGoalType.eEventAccrueConsumeUnit_2:
            strGoal = "UI0972";
            strProg = "UI0858";
            nUnitID = 2;
            break;
        case EEventGoalType.eEventAccrueConsumeUnit_3:
            strGoal = "UI0972";
            strProg = "UI0858";
            nUnitID = 3;
            break;
        case EEventGoalType.eEventAccrueConsumeUnit_4:
            strGoal = "UI0972";
            strProg = "UI0858";
            nUnitID = 4;
            break;
        case EEventGoalType.eEventAccrueConsumeUnit_5:
            strGoal = "UI0972";
            strProg = "UI0858";
            nUnitID = 5;
            break;
        default:
            UnityEngine.Debug.LogError("Invalid Event GoalType!" + evtInfo.m_byGoalType);
            break;
	    }

        // Consume-unit goal texts take two arguments, and the others take one.
        if (nUnitID > 0)
        {
            m_uiInfoDesc.text = Strings.GetSTR(strGoal, nUnitID.ToString(), evtInfo.m_fGoalValue.ToString());
        }
        else
        {
            m_uiInfoDesc.text = Strings.GetSTR(strGoal, evtInfo.m_fGoalValue.ToString());
        }

        m_uiInfoCurProg.text = Strings.GetSTR(strProg, evtInfo.m_fMyGoalValue.ToString());

        List<KeyValuePair<byte, int>> listRwd = new List<KeyValuePair<byte, int>>();

        // A reward type of 100 is skipped, and the remaining rewards are packed from the front.
        // For example, if types 1 and 3 are set and type 2 is 100, two widgets are shown and the
        // third is hidden.
        if (evtInfo.m_byRewardType1 != 100)
        {
            listRwd.Add(new KeyValuePair<byte, int>(evtInfo.m_byRewardType1, evtInfo.m_nRewardValue1));
        }

        if (evtInfo.m_byRewardType2 != 100)
        {
            listRwd.Add(new KeyValuePair<byte, int>(evtInfo.m_byRewardType2, evtInfo.m_nRewardValue2));
        }

        if (evtInfo.m_byRewardType3 != 100)
        {
            listRwd.Add(new KeyValuePair<byte, int>(evtInfo.m_byRewardType3, evtInfo.m_nRewardValue3));
        }

        for (int i = 0; i < 3; ++i)
        {
            if (i >= listRwd.Count)
            {
                m_uiInfoReward[i].gameObject.SetActive(false);
            }
            else
            {
                m_uiInfoReward[i].show_frame = false;
                m_uiInfoReward[i].show_detail_desc = true;
                m_uiInfoReward[i].SetMaterial((EMoneyType)listRwd[i].Key, listRwd[i].Value);

                m_uiInfoReward[i].gameObject.SetActive(true);
            }
        }

        // The event UID is passed to the click handler as a float in the argument array.
        m_btnGetReward.SetEventKey( "event_reward_receipt", null, new float[] { evtInfo.m_nEventUID } );
        // Claimable only once progress reaches the goal. After the reward is received the button
        // is hidden and GetAlready is shown instead.
        m_btnGetReward.ButtonEnable(evtInfo.m_fMyGoalValue >= evtInfo.m_fGoalValue);
        m_btnGetReward.gameObject.SetActive(!evtInfo.m_bReward);

        m_uiGetAlready.gameObject.SetActive(evtInfo.m_bReward);
    }

    public void ReceiptReward(int nEventUID)
    {
        JEventGoalInfo info = m_listCurEvent.Find(obj =>
            {
                return obj.m_nEventUID == nEventUID;
            }
        );

        // A UID of -1 is treated the same as not found.
        if (info == null || info.m_nEventUID == -1)
        {
            UnityEngine.Debug.LogError("Cannot found eventUID " + nEventUID);
            return;
        }

        info.m_bReward = true;

        // The view is updated only when the detail view shows this same event; otherwise the next
        // SetEventInfo picks up m_bReward.
        if (m_trEventInfo.gameObject.activeSelf && m_nCurEvtInfo == nEventUID)
        {
            m_btnGetReward.gameObject.SetActive(false);
            m_uiGetAlready.gameObject.SetActive(true);
        }
    }
}
