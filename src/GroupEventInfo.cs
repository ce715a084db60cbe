/*
 * Shows a list of event goals and a detail view for one event, switching between the two child
 * panels. Init caches the child widgets and registers this instance in Info.groupEventInfo, so it
 * must run before any other call. RefreshList copies Info.m_listEventGoalInfo into m_listCurEvent,
 * but rebuilds the scroll rows only when isListChanged reports a difference. ShowEventInfo and
 * ReceiptReward look events up by UID in that cached list, so they find nothing until a refresh
 * has filled it. m_nCurEvtInfo holds the UID shown in the detail panel, or -1 while the list is
 * shown.
 */
using UnityEngine;
using JClass;
using System.Collections.Generic;

public class GroupEventInfo : MonoBehaviour 
{
	private float fPosY;
	/// <summary>
	/// Row height used to space list items; each row is placed this plus 4 units below the previous
	/// one.
	/// </summary>
	private float fItemHeight = 170.0f;
	private Transform		m_trEventList;
	private Transform		m_trEventInfo;
	private UIScrollView	m_uiScrollView;

	private UILabel			m_uiInfoTitle;
	private UILabel			m_uiInfoDue;
	private UILabel			m_uiInfoDesc;
	private UILabel			m_uiInfoCurProg;
	private DynamicProduct[]m_uiInfoReward;
	private UIButtonMessage m_btnGetReward;
	private Transform		m_uiGetAlready;
	private UILabel			m_uiEmpty;
	
	/// <summary>
	/// UID of the event in the detail panel, or -1 while the list is shown; ReceiptReward checks it
	/// before updating the open panel.
	/// </summary>
	private int m_nCurEvtInfo = -1;
	/// <summary>
	/// Cached copy of the global event list, sorted by UID descending. It holds the same object
	/// references, so flags set on its entries are also visible through Info.m_listEventGoalInfo.
	/// </summary>
	private List<JEventGoalInfo> m_listCurEvent = new List<JEventGoalInfo>();
	/// <summary>
	/// List row components in the same order as m_listCurEvent, index for index.
	/// </summary>
	private List<EventListItem>  mListEventListItem = new List<EventListItem>();
	
	#region Info Create
	public void Init()
	{
		Info.groupEventInfo = this;
		
		m_trEventList = transform.FindChild("EventList");
		Transform trDraggablePanel = m_trEventList.FindChild("DraggablePanel");
		m_uiScrollView = Any.GetChild<UIScrollView>(trDraggablePanel, "UIDraggablePanel");
		
		m_trEventInfo = transform.FindChild("EventInfo");
		Transform trEventDesc = m_trEventInfo.FindChild("EventDescription");
		m_uiInfoTitle	 = Any.GetChild<UILabel>(trEventDesc, "Title");
		m_uiInfoDue		 = Any.GetChild<UILabel>(trEventDesc, "DueDate");
		m_uiInfoDesc	 = Any.GetChild<UILabel>(trEventDesc, "Desc");
		m_uiInfoCurProg  = Any.GetChild<UILabel>(trEventDesc, "Cur"); 
		
		Transform trRewardInfo = m_trEventInfo.FindChild("RewardInfo");
		// Exactly three reward slots, found as Reward_1 to Reward_3; SetEventInfo fills them in
		// order.
		m_uiInfoReward	= new DynamicProduct[3];
		for(int i = 0; i < 3; i++)
		{
			m_uiInfoReward[i] = Any.GetChild<DynamicProduct>(trRewardInfo, "Reward_" + (i+1).ToString());
		}
		m_btnGetReward	= Any.GetChild<UIButtonMessage>(trRewardInfo, "BtnGetReward");
		m_uiGetAlready	= trRewardInfo.FindChild("GetAlready");
		
		m_uiEmpty = Any.GetChild<UILabel>(transform, "Empty");
	}//func end
	#endregion
	
	// 이벤트 상세 정보 게시
	public void ShowEventInfo(int nEventUID)
	{
		m_nCurEvtInfo = nEventUID;
		// Fills the detail widgets before the panel is shown. If the UID is not in m_listCurEvent,
		// SetEventInfo returns early and the widgets keep whatever the previous event left in
		// them.
		SetEventInfo(nEventUID);
				
        m_trEventList.gameObject.SetActive(false);
        m_trEventInfo.gameObject.SetActive(true);
		
		// The empty label reflects the cached list, not the global one, so it is only current
		// after RefreshList has run.
		if(null != m_uiEmpty)
			m_uiEmpty.gameObject.SetActive(0 == m_listCurEvent.Count);
	}
	
	// 이벤트 리스트 게시
	public void ShowEventList()
	{
		m_nCurEvtInfo = -1;
        m_trEventList.gameObject.SetActive(true);
        m_trEventInfo.gameObject.SetActive(false);
		
		if(null != m_uiEmpty)
			m_uiEmpty.gameObject.SetActive(0 == m_listCurEvent.Count);
	}
	
	private bool isListChanged
	{
		get
		{
			// Different counts mean a rebuild without further checks; equal counts still need the
			// per-UID comparison below.
			if(Info.m_listEventGoalInfo.Count != m_listCurEvent.Count)
				return true;
	
			foreach(JEventGoalInfo infoDat in Info.m_listEventGoalInfo)
			{
				// Copied to a local so the anonymous delegate below captures this iteration's
				// entry.
				JEventGoalInfo infoEvtGoal = infoDat;
				
				JEventGoalInfo infoCurEvt = m_listCurEvent.Find(delegate (JEventGoalInfo infoData) { return infoData.m_nEventUID == infoEvtGoal.m_nEventUID; });
				// A UID with no cached match, or a cached entry whose UID is -1, counts as a
				// change.
				if(null == infoCurEvt || -1 == infoCurEvt.m_nEventUID)
					return true;
	
				// Only the goal type, start and finish dates and title are compared here.
				if(infoCurEvt.m_byGoalType != infoEvtGoal.m_byGoalType ||
					infoCurEvt.m_dtStart != infoEvtGoal.m_dtStart ||
					infoCurEvt.m_dtFinish != infoEvtGoal.m_dtFinish || 
					infoCurEvt.m_strTitle != infoEvtGoal.m_strTitle)
					return true;			
			}
			
			return false;
		}
		
	}
	
	// 이벤트 리스트 갱신
	public void RefreshList()
	{
		// Nothing is rebuilt while this group is hidden, and the empty label is not updated
		// either, so call again once it is active.
		if(!this.gameObject.activeSelf)
			return;
	
		// 카운트 체크
		if(isListChanged)
		{
			// Both caches are cleared together so the index-for-index pairing between events and
			// rows starts fresh.
			m_listCurEvent.Clear();
			mListEventListItem.Clear();
			
			for (int i = 0; i < m_uiScrollView.transform.childCount; i++)
	        {
	            // Old rows are destroyed; Unity removes them at the end of the frame, so
	            // childCount does not shrink during this loop.
	            GameObject.Destroy(m_uiScrollView.transform.GetChild(i).gameObject);
	        }
			
			// Centre of the first row, placed so its top edge meets the panel's top: a panel 600
			// high gives 300 - 85 = 215.
			fPosY = m_uiScrollView.GetComponent<UIPanel>().height / 2.0f - fItemHeight / 2.0f ;
						
			foreach (JClass.JEventGoalInfo infoDat in Info.m_listEventGoalInfo)
			{
				m_listCurEvent.Add(infoDat);
			}

			// Sorts by UID descending, so UIDs 3, 7, 5 are listed as 7, 5, 3.
			m_listCurEvent.Sort(delegate(JEventGoalInfo x, JEventGoalInfo y) 
			{
				if      (x.m_nEventUID > y.m_nEventUID) return -1;
				else if (x.m_nEventUID < y.m_nEventUID) return 1;
				return 0;
			});
			
			int nIndex = 0;
			foreach (JClass.JEventGoalInfo infoDat in m_listCurEvent)
			{
				// Because the row list was just cleared, this is true for every event, and a new
				// row is created each time.
				if(nIndex >= mListEventListItem.Count)
				{
					GameObject obj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("EventListItem"));
					obj.name = "{index:" + nIndex + "}";
			        obj.transform.parent = m_uiScrollView.transform;
			        // Rows step down by fItemHeight + 4; with the example above, row 2 sits at 215
			        // - 174 × 2 = -133.
			        obj.transform.localPosition = new Vector3(0.0f,  fPosY - (fItemHeight + 4) * nIndex, 0.0f);
	
					// Lets dragging on a row scroll the panel.
					UIDragScrollView uiDragScrollView = obj.AddComponent<UIDragScrollView>();
			        uiDragScrollView.scrollView = m_uiScrollView;
					
					mListEventListItem.Add(obj.GetComponent<EventListItem>());
				}
	
				mListEventListItem[nIndex].SetEvent(infoDat);
				nIndex++;
			} 
		} // endif count
		
		if(null != m_uiEmpty)
			m_uiEmpty.gameObject.SetActive(0 == m_listCurEvent.Count);
	}

	// 이벤트 상세 정보 갱신
	private void SetEventInfo(int nEventUID)
	{
		// Looks the event up in the cached list, so RefreshList must have run first.
		JEventGoalInfo goalInfo = m_listCurEvent.Find(delegate (JEventGoalInfo obj) { return obj.m_nEventUID == nEventUID; });
		if(null == goalInfo) return;

		m_uiInfoTitle.text = goalInfo.m_strTitle;
		m_uiInfoDue.text = Strings.GetSTR("UI0851", goalInfo.strDueDate);
		
		string strDescDec  = "-1";
		string strCurProgDec = "-1";
		
		int nDescExtra = 0;
		// Picks string keys for the description and progress text per goal type. The five unit
		// types share one description key and pass their number 1 to 5 as an extra argument.
		switch((EEventGoalType)goalInfo.m_byGoalType)
		{
		case EEventGoalType.eEventAccrueChargeCash :
			strDescDec = "UI0852";
			strCurProgDec = "UI0853";
			
			break;
		case EEventGoalType.eEventOneTimeChargeCash :
			strDescDec = "UI0855";
			strCurProgDec = "UI0853";
			break;
		case EEventGoalType.eEventAccrueConsumeCubic :
			strDescDec = "UI0856";
			strCurProgDec = "UI0858";
			break;
		case EEventGoalType.eEventOneTimeConsumeCubic :
			strDescDec = "UI0857";
			strCurProgDec = "UI0858";
			break;
		case EEventGoalType.eEventAccrueAdvFinish :
			strDescDec = "UI0969";
			strCurProgDec = "UI0973";
			break;
		case EEventGoalType.eEventAccrueConsumeGold :
			strDescDec = "UI0970";
			strCurProgDec = "UI0974";
			break;
		case EEventGoalType.eEventAccrueConsumeFriendPoint:
			strDescDec = "UI0971";
			strCurProgDec = "UI0975";
			break;
		case EEventGoalType.eEventAccrueConsumeUnit_1:
			strDescDec = "UI0972";
			strCurProgDec = "UI0858";
			nDescExtra = 1;
			break;
		case EEventGoalType.eEventAccrueConsumeUnit_2:
			strDescDec = "UI0972";
			strCurProgDec = "UI0858";
			nDescExtra = 2;
			break;
		case EEventGoalType.eEventAccrueConsumeUnit_3:
			strDescDec = "UI0972";
			strCurProgDec = "UI0858";
			nDescExtra = 3;
			break;
		case EEventGoalType.eEventAccrueConsumeUnit_4:
			strDescDec = "UI0972";
			strCurProgDec = "UI0858";
			nDescExtra = 4;
			break;
		case EEventGoalType.eEventAccrueConsumeUnit_5:
			strDescDec = "UI0972";
			strCurProgDec = "UI0858";
			nDescExtra = 5;
			break;
		default :
			// An unknown type is logged, and both keys are left as "-1".
			Debug.LogError("Invalid Event GoalType!" + goalInfo.m_byGoalType.ToString());
			break;
		}
		
		if(0 < nDescExtra)
		{
			m_uiInfoDesc.text = Strings.GetSTR(strDescDec, nDescExtra.ToString(), goalInfo.m_fGoalValue.ToString());
		}
		else {
			m_uiInfoDesc.text = Strings.GetSTR(strDescDec, goalInfo.m_fGoalValue.ToString());
		}		
		m_uiInfoCurProg.text = Strings.GetSTR(strCurProgDec, goalInfo.m_fMyGoalValue.ToString());
		
		// A reward type of 100 skips that slot. The remaining rewards are packed to the front, so
		// if slot 1 is skipped, reward 2 fills the first widget.
		List<KeyValuePair<byte, int>> arrayProduct = new List<KeyValuePair<byte, int>>();
		if(goalInfo.m_byRewardType1 != 100)
			arrayProduct.Add(new KeyValuePair<byte, int>(goalInfo.m_byRewardType1, goalInfo.m_nRewardValue1));
		if(goalInfo.m_byRewardType2 != 100)
			arrayProduct.Add(new KeyValuePair<byte, int>(goalInfo.m_byRewardType2, goalInfo.m_nRewardValue2));
		if(goalInfo.m_byRewardType3 != 100)
			arrayProduct.Add(new KeyValuePair<byte, int>(goalInfo.m_byRewardType3, goalInfo.m_nRewardValue3));
			
		for(int i=0; i<3; ++i)
		{
			// Widgets past the number of real rewards are hidden.
			if(i >= arrayProduct.Count)
			{
				m_uiInfoReward[i].gameObject.SetActive(false);
				continue;
			}
			
			m_uiInfoReward[i].show_frame = false;
			m_uiInfoReward[i].show_detail_desc = true;
			m_uiInfoReward[i].SetMaterial((EMoneyType)(int)arrayProduct[i].Key, (int)arrayProduct[i].Value);
			
			m_uiInfoReward[i].gameObject.SetActive(true);
		}
		
		// The button carries the event UID as its message argument.
		m_btnGetReward.SetEventKey("event_reward_receipt", null, new float[]{goalInfo.m_nEventUID});
		// The reward is claimable once progress reaches the goal: 50 of 100 leaves the button
		// disabled, while 100 of 100 enables it.
		bool canReceiptReward = goalInfo.m_fMyGoalValue >= goalInfo.m_fGoalValue ? true : false;
		m_btnGetReward.ButtonEnable(canReceiptReward);
		
		// An already claimed event shows the claimed marker instead of the button.
		m_btnGetReward.gameObject.SetActive(!goalInfo.m_bReward);
       	m_uiGetAlready.gameObject.SetActive(goalInfo.m_bReward);
	}
	
	// 이벤트 리스트 내 값 조절
	public void ReceiptReward(int nEventUID)
	{
		JEventGoalInfo goalInfo = m_listCurEvent.Find(delegate (JEventGoalInfo obj) { return obj.m_nEventUID == nEventUID; });
		// A missing UID is logged and ignored.
		if(null == goalInfo || -1 == goalInfo.m_nEventUID)
		{
			Debug.LogError("Cannot found eventUID " + nEventUID);
			return;
		}
		
		// Sets the flag on the shared object, so reopening the detail panel later shows the event
		// as claimed.
		goalInfo.m_bReward = true;
		// Only touches the widgets when the detail panel is open on this same event.
		if(m_trEventInfo.gameObject.activeSelf && m_nCurEvtInfo == nEventUID)
		{
			m_btnGetReward.gameObject.SetActive(false);
        	m_uiGetAlready.gameObject.SetActive(true);
		}
	}
}
