/*
 * Shows one row of a multi-sweep result and reveals up to three reward slots one at a time.
 * SetInfo stores the drop info, shifts slot positions when there are one or two rewards, and can
 * skip straight to the end. Update then waits 0.5 s and calls ShowNextReward every 0.2 s until it
 * returns false. ShowNextReward consumes the drop info's lists from the front while adding units
 * and items to the account info and updating money, so each reward is applied once, as it is
 * shown.
 */
using UnityEngine;

using JClass;

public class SeveralSweepListItem : Frame
{
	private UILabel m_uiNumber;
	// 항목 래치
	private enum Show
	{
		Skip = -1,
		None = 0,
		Item,
		Max
	}
	private Show m_show = Show.None;
	private float timeToShow;
	private float timeToPlaySound;

	private bool m_bShowEffect = true;
	/// <summary>
	/// Slot0 to Slot2 anchors found in Awake; a missing child stays null and stops further reveals.
	/// </summary>
	private Transform[] m_trReward = new Transform[3];
	/// <summary>
	/// Next slot to fill; it only grows, so at most three rewards are shown per row even if the
	/// drop info holds more.
	/// </summary>
	private int idxToRewardFreeSlot = 0;
	private JIntergrateDropInfo m_jDropInfo;

	
	void Awake()
	{
		m_uiNumber = Any.GetChild<UILabel>(transform, "Number");
		for(int i = 0; i < 3; ++i)
		{
			m_trReward[i] = transform.FindChild("Slot" + i);
		}
	}

	void OnEnable()
	{
		m_show = Show.None;
		timeToShow = Time.realtimeSinceStartup;
	}

	public void SetInfo(int nNum, JIntergrateDropInfo jInfo, bool bSkip, bool bShowEffect)
	{
		m_bShowEffect = bShowEffect;
		m_uiNumber.text = Strings.GetSTR("UI0909", (nNum+1).ToString());
		m_jDropInfo = jInfo;

		int nRewardCount = jInfo.m_listUnitInfo.Count + jInfo.m_listItemInfo.Count
			+ jInfo.m_listDropMoney.Count + jInfo.m_listEvlStone.Count;
		// Slot positions are shifted to center fewer rewards: one reward moves Slot0 right by 90,
		// and two rewards move Slot1 right by 60.
		if(nRewardCount == 1)
		{
			Vector3 pos = m_trReward[0].localPosition; 
			pos.x += 90f;
			m_trReward[0].localPosition = pos;
		}
		else if(nRewardCount == 2)
		{
			Vector3 pos = m_trReward[1].localPosition; 
			pos.x += 60f;
			m_trReward[1].localPosition = pos;
		}

		if ( bSkip ) {
			SkipShowing();
		}
	}

	// 애니메이션 타임테이블은 NGUIAnimationAssist를 참고
	void _change_next_show() {
		m_show = ( Show )( ( int )m_show + 1 );
		timeToShow = Time.realtimeSinceStartup;
	}
	
	void _play_count_up_sound() {
		if ( Time.realtimeSinceStartup < ( timeToPlaySound + 0.05f ) ){
			return;
		}
		timeToPlaySound = Time.realtimeSinceStartup;

		ContainerSys.SoundContainer.single.Play( "countup" );
	}
	
	void Update() {
		float fShowingTime = Time.realtimeSinceStartup - timeToShow;
		
		// After the Item stage ends, m_show becomes Max, which has no case, so the row stays idle.
		switch ( m_show ) {
		case Show.Skip:
			break;
		case Show.None:
			if ( fShowingTime > 0.5f ) {
				_change_next_show();
			}
			break;
			
		case Show.Item:
			// Each reveal plays the equip sound and restarts the 0.2 s wait; the first false
			// result ends the stage.
			if ( fShowingTime > 0.2f ) {
				bool bShowed = ShowNextReward();
				if(bShowed)
				{
					ContainerSys.SoundContainer.single.Play( "equip" );
					timeToShow = Time.realtimeSinceStartup;
				}
				else
				{
					_change_next_show();
				}
			}
			break;

		}
	}

	bool ShowNextReward()
	{
		if(m_jDropInfo == null)
			return false;
		if(idxToRewardFreeSlot > 2)
			return false;
		if(m_trReward[idxToRewardFreeSlot] == null)
			return false;

		// Depth passed to the created slot widget, indexed by slot: slot 0 uses 2, slot 1 uses 6
		// and slot 2 uses 9.
		int[] depth = new int[3]{2,6,9};

		// preview UnitItem
		if(m_jDropInfo.m_listUnitInfo != null && m_jDropInfo.m_listUnitInfo.Count > 0)
		{
			// Rewards are taken in a fixed order: units first, then items, money and evolution
			// stones. Each call handles only the head of the first non-empty list and removes it,
			// which changes the caller's drop info.
			JUnitInfo jUnitInfo = m_jDropInfo.m_listUnitInfo[0];

			// 보상 유닛 정보 추가
			if(Info.jAccountInfo != null)
			{
				Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
				// A new unit ID is entered in the unit book, with false, only if it is absent.
				if(!Info.jAccountInfo.m_dictUnitBook.ContainsKey((short)jUnitInfo.m_sUnitID))
					Info.jAccountInfo.m_dictUnitBook.Add((short)jUnitInfo.m_sUnitID, false);
				// 보상일 때 리스트에 영향을 줄 필요가 없으므로 리스트에 정보 추가하지 않음
			}

			GameObject sample =  ContainerSys.GUIContainer.single.GetGUI( "FrameLineupSlot" );
			
			GameObject clone = GUIMgr.single.Create( sample );
			FramePartySlot partySlot = clone.GetComponent< FramePartySlot >();
			partySlot.SetDepth(depth[idxToRewardFreeSlot]);
			partySlot.Init( -1 , jUnitInfo.m_nUnitUID );
			partySlot.slotState = FramePartySlot.EState.eColliderOff;
			
			clone.transform.parent = m_trReward[idxToRewardFreeSlot];
			clone.transform.localPosition = Vector3.zero;

			if (m_bShowEffect)
			{
				EffectSys.EffGUICreator effGUICreator = clone.GetComponent<EffectSys.EffGUICreator>();
				effGUICreator.eff_name = "reward";
				effGUICreator.enabled = true;
			}

			m_jDropInfo.m_listUnitInfo.RemoveAt(0);

			idxToRewardFreeSlot++;
			return true;
		}

		// preview ItemItem
		if(m_jDropInfo.m_listItemInfo != null && m_jDropInfo.m_listItemInfo.Count > 0)
		{
			JItemInfo jItemInfo = m_jDropInfo.m_listItemInfo[0];
			
			// 보상 아이템 정보 추가
			if(Info.jAccountInfo != null)
			{
				Info.jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);
			}
			
			GameObject sample =  ContainerSys.GUIContainer.single.GetGUI( "FrameItemSlot" );
			GameObject clone = GUIMgr.single.Create( sample );
			FrameItemSlot itemSlot = clone.GetComponent< FrameItemSlot >();
			itemSlot.SetDepth(depth[idxToRewardFreeSlot]);
			itemSlot.Init( -1, -1L, jItemInfo.m_nItemUID );
			// This sets a shared slot state on Info, not on the created slot.
			Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
			
			clone.transform.parent = m_trReward[idxToRewardFreeSlot];
			clone.transform.localPosition = Vector3.zero;

			if (m_bShowEffect)
			{
				EffectSys.EffGUICreator effGUICreator = clone.GetComponent<EffectSys.EffGUICreator>();
				effGUICreator.eff_name = "reward";
				effGUICreator.enabled = true;
			}

			m_jDropInfo.m_listItemInfo.RemoveAt(0);
			
			idxToRewardFreeSlot++;
			return true;
		}

		if(m_jDropInfo.m_listDropMoney != null && m_jDropInfo.m_listDropMoney.Count > 0)
		{
			JDropMoneyInfo jGoldInfo = m_jDropInfo.m_listDropMoney[0];
			
			//남은 골드 정보 갱신
			Info.SetMoney((EMoneyType)jGoldInfo.m_byMoneyID, jGoldInfo.m_nCurValue);
			
			GameObject slot = m_trReward[idxToRewardFreeSlot].gameObject;
			if (slot)
			{
				// Money rewards are drawn by a DynamicProduct added to the slot itself; SetMoney
				// above stores the new current total, while the product shows only the amount
				// gained.
				DynamicProduct product = slot.AddComponent<DynamicProduct>();
				// m_byMoneyID 에서 획득량을 더해서 출력
				product.SetMaterial((EMoneyType)jGoldInfo.m_byMoneyID, jGoldInfo.m_nGetValue);
                product.show_effect = m_bShowEffect;
			}
			
			m_jDropInfo.m_listDropMoney.RemoveAt(0);
			
			idxToRewardFreeSlot++;
			return true;
		}

		if(m_jDropInfo.m_listEvlStone != null && m_jDropInfo.m_listEvlStone.Count > 0)
		{
			JRewardEvlStone evlstone = m_jDropInfo.m_listEvlStone[0];

			// The stone's attribute is mapped to a money type, which is both stored through
			// SetMoney and shown in the slot.
			JDict.JAttrStone stoneProp = new JDict.JAttrStone(evlstone.m_eAttr);

			//남은 골드 정보 갱신
			Info.SetMoney(stoneProp.moneyType, (short)evlstone.m_sCurValue);
			
			// This slot is looked up by name, not taken from m_trReward.
			GameObject slot = transform.FindChild("Slot"+idxToRewardFreeSlot).gameObject;
			if (slot)
			{
				DynamicProduct product = slot.AddComponent<DynamicProduct>();
				// m_byMoneyID 에서 획득량을 더해서 출력
				product.SetMaterial(stoneProp.moneyType, (short)evlstone.m_sGetValue);
                product.show_effect = m_bShowEffect;
			}
			
			m_jDropInfo.m_listEvlStone.RemoveAt(0);
			
			idxToRewardFreeSlot++;
			return true;
		}
		
		return false;
	}

	void SkipShowing()
	{
		// Setting Skip first keeps Update idle; the loop then fills all remaining slots at once,
		// up to three.
		m_show = Show.Skip;

		while(true)
		{
			if(!ShowNextReward())
				break;
		}
	}
}
