/*
 * Builds the achievement window's daily and normal tabs by merging the achievement dictionary with
 * per-achievement progress from the server. OnOpen clears the pending completion list and sends
 * the list request. SetAchieveInfo rebuilds both lists, picks the tab to open and calls
 * SetListType, which resets the scroll, sorts by progress and recreates one list item per entry.
 * After a reward is taken, RefreshAchieve replaces the matching entry in the shown list and
 * rebuilds it. m_listAchieveInfo refers to the same list object as the shown tab, so its edits
 * change m_listDaily or m_listNormal directly.
 */
using UnityEngine;
using System.Collections.Generic;
using JDict;
using JClass;

public class PageAchieve : GUIPage
{
	public enum EListType
	{
		eDaily = 0,
		eNormal,
		eMax
	}

	/// <summary>
	/// Holds one row's state. m_byStep and m_nCurValue are what the row shows, m_byCurRunStep and
	/// m_nCurRunStepValue keep the server's actual step and value, and m_byRewardStep is the last
	/// step whose reward was taken. The defaults describe an achievement with no server record:
	/// step 1, nothing rewarded, value 0.
	/// </summary>
	public class AchieveListInfo
	{
		public byte m_byStep;
		public byte m_byRewardStep;
		public int m_nCurValue; 
		public byte m_byCurRunStep;
		public int m_nCurRunStepValue;
		public JDictAchieveInfo m_jDictInfo;
		
		public AchieveListInfo()
		{
			m_byStep = 1;
			m_byRewardStep = 0;
			m_nCurValue = 0;
			m_byCurRunStep = 1;
			m_nCurRunStepValue = 0;
			m_jDictInfo = new JDictAchieveInfo();
		}
	}

	private UIScrollView	m_uiList		= null;
	private UIPanel m_scrollPanel = null;
	private UIToggle[] m_uiToggle = null;

	/// <summary>
	/// eMax means no tab is chosen; SetListType stores it but rebuilds nothing, since neither
	/// switch case matches.
	/// </summary>
	private EListType m_eCurListType = EListType.eMax;

	private List<AchieveListInfo> m_listDaily = null;
	private List<AchieveListInfo> m_listNormal = null;
	/// <summary>
	/// Refers to whichever of the two lists was last displayed, so writes through it change that
	/// list.
	/// </summary>
	private List<AchieveListInfo> m_listAchieveInfo = null;

	private List<AchieveListItem> m_listAchieveItem = null;

	#region UNITY_CALLBACK
	void Awake()
	{
		keyEscape = "page_close";

		Info.pgAchieve = this;

		// Without the AchieveList child the method stops here and leaves the scroll view, the
		// toggles and all lists null.
		Transform trAchieveList = transform.FindChild("AchieveList");
		if (trAchieveList == null)
		{
			return;
		}

		Transform trDraggablePanel = trAchieveList.FindChild("DraggablePanel");
		if (trDraggablePanel)
		{
			m_uiList		= Any.GetChild<UIScrollView>(trDraggablePanel, "UIDraggablePanel");
			m_uiList.numMaintainActivate = 5;
			m_scrollPanel = Any.GetChild<UIPanel>(trDraggablePanel, "UIDraggablePanel");
		}

		// Index 0 is the daily toggle and 1 the normal one, matching the EListType values used to
		// index this array.
		m_uiToggle = new UIToggle[2];
		m_uiToggle[0] = Any.GetChild<UIToggle>(trAchieveList, "ModeDaily");
		m_uiToggle[1] = Any.GetChild<UIToggle>(trAchieveList, "ModeNormal");

		m_listDaily = new List<AchieveListInfo>();
		m_listNormal = new List<AchieveListInfo>();
		m_listAchieveInfo = new List<AchieveListInfo>();
		m_listAchieveItem = new List<AchieveListItem>();
	}
	#endregion

	#region GUI_MESSAGE
	public override void OnOpen()
	{
        base.OnOpen();
        // Clearing here means RefreshAchieve only finds completion entries added after the window
        // opened.
        if (Info.m_listAchComList.Count > 0)
            Info.m_listAchComList.Clear();

		if (AndroidGooglePlus.Obj.IsValid() == true)
		{
			JData.CheckGoogleAchieve();
		}

		JNetSys.JNetClient.Obj.AchieveList_REQ();
	}

    public override void OnFocus()
    {
        base.OnFocus();     
    }

	#endregion

	public void SetAchieveInfo(Dictionary<short, JAchieveInfo> dicInfo)
	{
		if (dicInfo == null)
		{
			return;
		}

		m_listDaily.Clear();
		m_listNormal.Clear();

		// Stays eMax unless some achievement has a step whose reward is still untaken. In that
		// case it holds the list type of the last such achievement met in the loop, and that tab
		// opens first.
		EListType eListType = EListType.eMax;

		foreach(KeyValuePair<short, JDictAchieveInfo> pair in JData.Achieve.m_dictAchieve)
		{
			AchieveListInfo info = new AchieveListInfo();
			info.m_jDictInfo = pair.Value;

			JAchieveInfo successInfo = null;
			if (dicInfo.TryGetValue(pair.Key, out successInfo) == true)
			{
				bool bReset = false;
				// A server step above the dictionary's step count is clamped and flagged, so the
				// row shows the final step as complete.
				if (successInfo.m_byStep > pair.Value.m_dictStep.Count)
				{
					bReset = true;
					successInfo.m_byStep = (byte)pair.Value.m_dictStep.Count;
				}

				// byNext is the first step whose reward has not been taken, capped at the last
				// step.
				byte byNext = (byte)(successInfo.m_byRewardStep + (byte)1);
				if (byNext > pair.Value.m_dictStep.Count)
				{
					byNext = (byte)pair.Value.m_dictStep.Count;
				}

				// When the server step has passed byNext, the row shows byNext at its full goal so
				// the untaken reward is offered. Example with three steps, server step 3 and
				// reward step 1: byNext is 2 and 3 > 2, so the row shows step 2 at 100%. With
				// reward step 2, byNext is 3 and the row shows the server's own step and value.
				if(successInfo.m_byStep > byNext || bReset == true)
				{
					info.m_byStep = byNext;
					info.m_nCurValue = pair.Value.m_dictStep[byNext].m_nGoalValue;

					if (pair.Value.m_byType == 0)
					{
						eListType = EListType.eNormal;
					}
					else if (pair.Value.m_byType == 1)
					{
						eListType = EListType.eDaily;
					}
				}
				else
				{
					info.m_byStep = (byte)successInfo.m_byStep;
					info.m_nCurValue = successInfo.m_nCurValue;
				}

				// The real progress is kept apart from the shown values so RefreshAchieve can use
				// it after a claim.
				info.m_byCurRunStep = (byte)successInfo.m_byStep;
				info.m_nCurRunStepValue = successInfo.m_nCurValue;		
				info.m_byRewardStep = (byte)successInfo.m_byRewardStep;
			}

			// Type 0 goes to the normal list and type 1 to the daily list; any other type appears
			// in neither tab.
			if (pair.Value.m_byType == 0)
			{
				m_listNormal.Add(info);
			} 
			else if (pair.Value.m_byType == 1)
			{
				m_listDaily.Add(info);
			}
		}
		
		// Daily is the tab that opens when no achievement has an untaken reward.
		EListType eCurListType = EListType.eDaily;
		if ((byte)eListType < (byte)EListType.eMax)
		{
			eCurListType = eListType;
		}

		if (m_uiToggle[(byte)EListType.eDaily] != null && m_uiToggle[(byte)EListType.eNormal] != null)
		{
			for (byte i = 0; i < m_uiToggle.Length; ++i)
			{
				m_uiToggle[i].value = (i == (byte)eCurListType);
			}
		}

		SetListType(eCurListType);
	}


	public void SetListType(EListType eType)
	{
		m_eCurListType = eType;

		// Returns the scroll to its reset position so the rebuilt list does not open partway down.
		m_uiList.SetDragAmount(m_uiList.relativePositionOnReset.x, m_uiList.relativePositionOnReset.y, false);

		SortList(eType);
		
		switch(eType)
		{
			case EListType.eDaily:
			{
				RefreshAchieveList(m_listDaily);
				break;
			}
			case EListType.eNormal:
			{
				RefreshAchieveList(m_listNormal);
				break;
			}
		}
	}

	/// <summary>
	/// Both branches order their list by progress ratio, highest first, with the goal looked up by
	/// the row's shown step. Rows showing a full step (value equal to goal, ratio 1) therefore come
	/// before partial ones. Example: a row at 30 of 50 (0.6) sorts below a row at 10 of 10 (1.0).
	/// </summary>
	void SortList(EListType eType)
	{
		switch(eType)
		{
		case EListType.eDaily:
			{
				m_listDaily.Sort(
					delegate(AchieveListInfo x, AchieveListInfo y) {
						float cur = (float)x.m_nCurValue / x.m_jDictInfo.m_dictStep[x.m_byStep].m_nGoalValue;
						float next = (float)y.m_nCurValue / y.m_jDictInfo.m_dictStep[y.m_byStep].m_nGoalValue;				
						if (cur > next) return -1; return 1; 
				                       	});
				break;
			}
		case EListType.eNormal:
			{
				m_listNormal.Sort(
					delegate(AchieveListInfo x, AchieveListInfo y) {
					float cur = (float)x.m_nCurValue / x.m_jDictInfo.m_dictStep[x.m_byStep].m_nGoalValue;
					float next = (float)y.m_nCurValue / y.m_jDictInfo.m_dictStep[y.m_byStep].m_nGoalValue;				
					if (cur > next) return -1; return 1; 
				});
				break;
			}
		}
	}

	void RefreshAchieveList(List<AchieveListInfo> listInfo)
	{
		ClearList();

		if (listInfo == null)
		{
			return;
		}

		// Stores the reference, not a copy, so RefreshAchieve's replacements edit the tab's own
		// list.
		m_listAchieveInfo = listInfo;
 
		int nAchievementCount = 0;

		float refSpace = 0f;

		List<GameObject> listObj = new List<GameObject>();

		for (int i = 0; i < listInfo.Count; ++i)
		{
			GameObject go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("AchieveListItem"));
			go.name = "{index:" + i + "}";
			go.transform.parent = m_uiList.transform;

			go.AddComponent<UIDragScrollView>().scrollView = m_uiList;

			listObj.Add(go);

			// 아이템 초기화
			AchieveListItem script = go.GetComponent<AchieveListItem>();
			if (script != null)
			{
				script.SetData(listInfo[i]);
			}

			m_listAchieveItem.Add(script);

			// Adds up completed steps across the shown list, each row counting its shown step
			// minus one. Rows at steps 3, 1 and 2 give 2 + 0 + 1 = 3. The total is passed to
			// JData.UpdateGoogleAchieve after the loop.
			nAchievementCount += (listInfo[i].m_byStep - 1);
			if (nAchievementCount < 0)
			{
				nAchievementCount = 0;
			}

			// Row spacing is the first item's widget height plus 6 units. If that item has no
			// UIWidget, refSpace stays 0 and every row gets the same position.
			if (i == 0)
			{
				UIWidget listItemWidget = go.GetComponent<UIWidget>();
				if (listItemWidget)
				{
					refSpace = listItemWidget.localSize.y + 6f;
				}
			}
		}

		JData.UpdateGoogleAchieve(EGoogleAchieve.eGOAL_ACHIEVE_COUNT, nAchievementCount);

		float fRefXPos = 0f;
		// The first row sits half a row below the top of the clip region. Example: with clip y 0,
		// height 400 and item height 94, refSpace is 100 and fRefYPos is 150, so rows land at 150,
		// 50 and -50.
		float fRefYPos = m_scrollPanel.baseClipRegion.y + (m_scrollPanel.baseClipRegion.w - refSpace) * 0.5f;

		for (int i = 0; i < listObj.Count; ++i)
		{
			Transform trTR = listObj[i].transform;

			Vector3 listItemPos = Vector3.zero;
			listItemPos.x += fRefXPos;
			// Equivalent to y = fRefYPos - i * refSpace.
			listItemPos.y -= -fRefYPos + (i * refSpace);
			trTR.localPosition = listItemPos;
		}
	}

	void ClearList()
	{
		if (m_uiList == null)
		{
			return;
		}

		// Only the script references are dropped here; the item objects themselves are destroyed
		// below as children of the scroll view.
		if (m_listAchieveItem.Count > 0)
		{
			m_listAchieveItem.Clear();
		}

		var trChild = m_uiList.transform;
		for (int i = 0; i < trChild.childCount; ++i)
		{
			Object.Destroy(trChild.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Updates the row for sAchieveID in the shown list after its reward for byRewardStep has been
	/// taken, then rebuilds the current tab. If no row matches, only the rebuild happens.
	/// </summary>
	public void RefreshAchieve(short sAchieveID, byte byRewardStep)
	{
		for(int i = 0; i < m_listAchieveInfo.Count; ++i)
		{
			if(m_listAchieveInfo[i].m_jDictInfo.m_sAchieveID == sAchieveID)
			{
				// 보상 가능한 업적이 없음
				if(m_listAchieveInfo[i].m_jDictInfo.m_dictStep.Count <= byRewardStep)
				{
					// A reward step at or past the step count means the final reward was taken, so
					// only the reward step changes.
					m_listAchieveInfo[i].m_byRewardStep = byRewardStep;
				}
				else
				{
					// The row is replaced by a new entry for the next step, which carries over the
					// real running step.
					AchieveListInfo successInfo = new AchieveListInfo();
					successInfo.m_byStep = (byte)(byRewardStep + 1);
					successInfo.m_jDictInfo = JData.Achieve.m_dictAchieve[sAchieveID];
					successInfo.m_byRewardStep = byRewardStep;
					successInfo.m_byCurRunStep = m_listAchieveInfo[i].m_byCurRunStep;
					
					byte byComplete = 0;
					// Takes the completed step recorded for this achievement in
					// Info.m_listAchComList and removes that entry, so each entry is used once.
					for(int j=0; j<Info.m_listAchComList.Count; j++)
					{
						if(Info.m_listAchComList == null)
						{
							continue;
						}

						if(Info.m_listAchComList.Count == 0)
						{
							continue;
						}
						
						if(Info.m_listAchComList[j].Key == sAchieveID)
						{
							byComplete = Info.m_listAchComList[j].Value;
							Info.m_listAchComList.RemoveAt(j);
						}
					}

					// 보상 받으니 다음 스텝으로.
					if(byComplete >= successInfo.m_byStep)
					{
						// When the recorded completed step reaches the new step, that step is also
						// done: the row shows its goal and the running value is reduced by that
						// goal. Otherwise the row shows the running value unchanged.
						successInfo.m_nCurRunStepValue = m_listAchieveInfo[i].m_nCurRunStepValue - m_listAchieveInfo[i].m_jDictInfo.m_dictStep[successInfo.m_byStep].m_nGoalValue;
						successInfo.m_nCurValue = m_listAchieveInfo[i].m_jDictInfo.m_dictStep[successInfo.m_byStep].m_nGoalValue;
					}
					else
					{
						successInfo.m_nCurValue = m_listAchieveInfo[i].m_nCurRunStepValue;
						successInfo.m_nCurRunStepValue = m_listAchieveInfo[i].m_nCurRunStepValue;
					}

					m_listAchieveInfo[i] = successInfo;
				}
				break;
			}
		}

		SetListType(m_eCurListType);
	}

	public EListType GetCurListType()
	{
		return m_eCurListType;
	}
}
