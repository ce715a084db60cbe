/*
 * Plays the reward popup after a challenge: gold counts up, then up to three reward slots appear
 * one by one. SetInfo stores the stage number, the drop lists and the gold change. OnOpen clears
 * slots left from the previous opening, and OnEnable restarts at Show.None. Update advances
 * through the stages by real time, and ShowNextReward fills one slot per call. SkipShowing jumps
 * to the end by filling every remaining slot at once.
 */
using UnityEngine;

public class PopupChallengeReward : GUIPage
{
	UILabel m_uiStage;
	UILabel m_uiGold;
	BoxCollider m_bxSkip;
	BoxCollider m_bxBtnConfirm;
	UIButtonMessage m_btnMsgConfirm;

	/// <summary>
	/// Update works through None, Gold and Item in order. Skip, which SkipShowing sets, and Max
	/// have no work in Update.
	/// </summary>
	enum Show
	{
		Skip   = -1,
		None   = 0,
		Gold   = 1,
		Item   = 2,
		Max    = 3,
	}
	TweenAlpha m_twAlpha;
	TweenScale m_twScale;
	Show m_show;
	int m_nGainGold;
	int m_nCurGold;
	float timeToShow;
	float timeToPlaySound;
	
	/// <summary>
	/// Index of the next free reward slot, from 0 to 2. ShowNextReward stops once it passes 2.
	/// </summary>
	int idxToRewardFreeSlot;

	// show
	Transform[] m_trReward = new Transform[3];

	JClass.JIntergrateDropInfo m_jDropInfo = new JClass.JIntergrateDropInfo();
	
	// Use this for initialization
	void Awake()
	{
		Info.puChallengeReward = this;
		
		m_twAlpha = Any.GetChild<TweenAlpha>(this.transform, "MainFrame");
		m_twScale = Any.GetChild<TweenScale>(this.transform, "MainFrame");
		Transform trMainFrame = this.transform.FindChild("MainFrame");
		m_btnMsgConfirm = Any.GetChild<UIButtonMessage>(trMainFrame, "btnConfirm");
		m_bxBtnConfirm = m_btnMsgConfirm.GetComponent<BoxCollider>();

		m_bxSkip = trMainFrame.GetComponent<BoxCollider>();

		Transform trFrameResult = trMainFrame.FindChild("FrameResult");
		m_uiStage = Any.GetChild<UILabel>(trFrameResult, "Stage");
		m_uiGold = Any.GetChild<UILabel>(trFrameResult, "GoldVal");

		Transform trFrameReward = trMainFrame.FindChild("FrameReward");
		for ( int i = 0; i<3; ++i )
		{
			m_trReward[i] = trFrameReward.FindChild("Slot"+i.ToString());
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		float timeElapsed = Time.realtimeSinceStartup - timeToShow;
		switch( m_show )
		{
		case Show.Skip:
			break;

		case Show.None:
			{
				if( timeElapsed>0.5f )
				{
					_change_next_show();
				}
			}
			break;

		case Show.Gold:
			{
				if( m_uiGold==null )
					break;

				// Gold counts up linearly over one second, so a gain of 300 shows 150 at half a
				// second. The header gold is refreshed to the new total at 1.3 seconds.
				float rate = Mathf.Min( 1.0f, timeElapsed );
				string showingGold = ((int)(m_nGainGold*rate)).ToString();
				if (m_uiGold.text != showingGold)
				{
					m_uiGold.text = showingGold;
					_play_count_up_sound();
				}

				if( timeElapsed>1.3f )
				{
					_change_next_show();
					if( GUIMgr.single )
						GUIMgr.single.RefreshGold( m_nCurGold );
				}
			}
			break;

		case Show.Item:
			{
				if( timeElapsed>0.3f )
				{
					// The first reward appears 0.3 seconds into this stage. Adding 0.6 to
					// timeToShow makes each later reward wait 0.9 seconds. Once ShowNextReward
					// returns false, the stage moves on to Max.
					bool bNotEnd = ShowNextReward();
					if (bNotEnd) {
						ContainerSys.SoundContainer.single.Play( "equip" );
						timeToShow += 0.6f; // stop time
					} else {
						_change_next_show();
					}

					// PlayComplete runs after every step, so the confirm button is enabled from
					// the first reward onward.
					PlayComplete();
				}
			}
			break;
		}
	}

	void OnEnable()
	{
		m_show = Show.None;
		timeToShow = Time.realtimeSinceStartup;
	}

	public override void OnOpen()
	{
		base.OnOpen();

		_init();
	}

	void _init()
	{
		idxToRewardFreeSlot = 0;
		m_uiStage.text = string.Empty;
		m_uiGold.text = "0";
		m_bxSkip.enabled = true;
		m_btnMsgConfirm.enabled = false;
		m_btnMsgConfirm.ButtonEnable( false );
		for( int i = 0; i<m_trReward.Length; ++i )
		{
			// Destroy takes effect at the end of the frame, so childCount stays the same while
			// this loop runs.
			for( int j=0; j<m_trReward[i].childCount; ++j )
			{
				// Clears the slot instances made by the previous opening. DynamicProduct
				// components added to the slot objects themselves are removed below.
				GameObject.Destroy( m_trReward[i].GetChild( j ).gameObject );
			}
			foreach( DynamicProduct dp in m_trReward[i].GetComponents<DynamicProduct>() )
			{
				GameObject.Destroy( dp );
			}
		}
	}

	public override void OnClose()
	{
		// Turns the confirm collider back on and rewinds both MainFrame tweens, so the next
		// opening plays them from the start.
		m_bxBtnConfirm.enabled = true;
		m_twAlpha.enabled = true;
		m_twAlpha.ResetToBeginning();
		m_twScale.enabled = true;
		m_twScale.ResetToBeginning();
	}

	public void SetInfo( int nCurGoldTo, short sDunID, JClass.JIntergrateDropInfo jInfo )
	{
		// The stage is the position of sDunID among challenge dungeons in the dictionary's
		// enumeration order. With challenge IDs 5, 7 and 9, ID 7 gives Stage 2. An ID that is not
		// found gives the total count of challenge dungeons.
		int stage = 0;
		foreach( System.Collections.Generic.KeyValuePair<short, JDict.JDictDungeonInfo> iter in JData.Dungeon.m_dicDungeon )
		{
			if (iter.Value.m_eDunType==JDict.EDunType.eDunChallenge) {
				stage++;
				if (iter.Key == sDunID)
					break;
			}
		}
		m_uiStage.text = "Stage "+stage.ToString();
		
		m_jDropInfo = jInfo;
		// When the gold total is zero or less, m_nCurGold and m_nGainGold keep their values from
		// earlier calls.
		if( nCurGoldTo<=0 )
			return;
		m_nCurGold = nCurGoldTo;
		// The gain is the new total minus the account's current gold, for example 1500 - 1200 =
		// 300.
		m_nGainGold = m_nCurGold - (int)Info.jAccountInfo.m_nGold;
	}

	void _change_next_show()
	{
		m_show = (Show)( (int)m_show + 1 );
		timeToShow = Time.realtimeSinceStartup;
	}

	void _play_count_up_sound()
	{
		if (Time.realtimeSinceStartup < timeToPlaySound+0.05f)
			return;

		timeToPlaySound = Time.realtimeSinceStartup;
		ContainerSys.SoundContainer.single.Play( "countup" );
	}

	void PlayComplete()
	{
		m_btnMsgConfirm.enabled = true;
		m_btnMsgConfirm.ButtonEnable( true );
	}

	bool ShowNextReward()
	{
		// Fills one slot per call, in this order: units, then items, then money, then stones. It
		// removes the used entry from its m_jDropInfo list, so the drop info is used up as slots
		// are shown.
		if( m_jDropInfo==null )
			return false;
		if( idxToRewardFreeSlot>2 )
			return false;
		if( m_trReward[idxToRewardFreeSlot]==null )
			return false;

		// Render depth for the new slot instance, chosen by slot index.
		int[] depth={6,
					 9,
					 2,
					 };

		// unit
		if( m_jDropInfo.m_listUnitInfo!=null && m_jDropInfo.m_listUnitInfo.Count>0 )
		{
			JClass.JUnitInfo jUnitInfo = m_jDropInfo.m_listUnitInfo[0];
			if ( Info.jAccountInfo != null ) {
				// Dictionary.Add throws if the UID is already in the account.
				Info.jAccountInfo.m_dictUnit.Add( jUnitInfo.m_nUnitUID, jUnitInfo );
				short sUnitID = (short)jUnitInfo.m_sUnitID;
				if( !Info.jAccountInfo.m_dictUnitBook.ContainsKey( sUnitID ) )
					Info.jAccountInfo.m_dictUnitBook.Add( sUnitID, false );
			}
			GameObject objPartySlot = ContainerSys.GUIContainer.single.GetGUI( "FrameLineupSlot" );
			GameObject objPartySlotInst = GUIMgr.single.Create( objPartySlot );
			FramePartySlot frameSlot = objPartySlotInst.GetComponent<FramePartySlot>();
			frameSlot.SetDepth( depth[idxToRewardFreeSlot] );
			frameSlot.Init( -1, jUnitInfo.m_nUnitUID );
			frameSlot.slotState = FramePartySlot.EState.eColliderOff;
			objPartySlotInst.transform.parent = m_trReward[idxToRewardFreeSlot];
			objPartySlotInst.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator effGUI = objPartySlotInst.GetComponent<EffectSys.EffGUICreator>();
			if( effGUI )
			{
				effGUI.eff_name = "reward";
				effGUI.enabled = true;
			}
			
			m_jDropInfo.m_listUnitInfo.RemoveAt(0);
			++idxToRewardFreeSlot;
			return true;
		}
		
		// item
		if( m_jDropInfo.m_listItemInfo!=null && m_jDropInfo.m_listItemInfo.Count>0 )
		{
			JClass.JItemInfo itemInfo = m_jDropInfo.m_listItemInfo[0];
			if ( Info.jAccountInfo != null ) {
				Info.jAccountInfo.m_dictItem.Add( itemInfo.m_nItemUID, itemInfo );
			}
			
			GameObject objSlot = ContainerSys.GUIContainer.single.GetGUI( "FrameItemSlot" );
			GameObject objInst = GUIMgr.single.Create( objSlot );
			FrameItemSlot frameSlot = objInst.GetComponent<FrameItemSlot>();
			frameSlot.SetDepth( depth[idxToRewardFreeSlot] );
			frameSlot.Init( -1, -1, itemInfo.m_nItemUID );
			Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
			objInst.transform.parent = m_trReward[idxToRewardFreeSlot];
			objInst.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator effGUI = objInst.GetComponent<EffectSys.EffGUICreator>();
			if( effGUI )
			{
				effGUI.eff_name = "reward";
				effGUI.enabled = true;
			}
			
			m_jDropInfo.m_listItemInfo.RemoveAt(0);
			++idxToRewardFreeSlot;
			return true;
		}

		// money
		if( m_jDropInfo.m_listDropMoney!=null && m_jDropInfo.m_listDropMoney.Count>0 )
		{
			JClass.JDropMoneyInfo jDropMoneyInfo = m_jDropInfo.m_listDropMoney[0];
			// The account total is set from the current value, while the slot shows the gained
			// value. The DynamicProduct goes on the slot object itself, which is why _init removes
			// those components.
			Info.SetMoney( (JClass.EMoneyType)jDropMoneyInfo.m_byMoneyID, jDropMoneyInfo.m_nCurValue );

			GameObject slot = m_trReward[idxToRewardFreeSlot].gameObject ;
			if( slot ) {
				DynamicProduct dynamicProduct = slot.AddComponent<DynamicProduct>();
				dynamicProduct.SetMaterial( (JClass.EMoneyType)jDropMoneyInfo.m_byMoneyID, (int)jDropMoneyInfo.m_nGetValue );
				dynamicProduct.show_effect = true;
			}

			m_jDropInfo.m_listDropMoney.RemoveAt(0);
			++idxToRewardFreeSlot;
			return true;
		}

		// stone
		if( m_jDropInfo.m_listEvlStone!=null && m_jDropInfo.m_listEvlStone.Count>0 )
		{
			JClass.JRewardEvlStone jEvlStone = m_jDropInfo.m_listEvlStone[0];
			JDict.JAttrStone jAttrStone = new JDict.JAttrStone( jEvlStone.m_eAttr );
			// Stone rewards work like money: the account gets the current value through the
			// stone's money type, and the slot shows the gained value.
			Info.SetMoney( jAttrStone.moneyType, (short)jEvlStone.m_sCurValue );
			
			GameObject slot = m_trReward[idxToRewardFreeSlot].gameObject ;
			if( slot ) {
				DynamicProduct dynamicProduct = slot.AddComponent<DynamicProduct>();
				dynamicProduct.SetMaterial( jAttrStone.moneyType, (short)jEvlStone.m_sGetValue );
				dynamicProduct.show_effect = true;
			}

			m_jDropInfo.m_listEvlStone.RemoveAt(0);
			++idxToRewardFreeSlot;
			return true;
		}
		return false;
	}

	public void SkipShowing()
	{
		// Does nothing once the popup has been skipped or has finished.
		if( m_show==Show.Skip || m_show==Show.Max )
			return;

		m_bxSkip.enabled = false;
		// Setting Skip stops Update's stages. Because Skip is -1, the later checks of m_show
		// against Gold and Item pass whenever they are reached.
		m_show = Show.Skip;
		if( m_uiGold!=null && m_show<=Show.Gold )
		{
			m_uiGold.text = m_nGainGold.ToString();
			if( GUIMgr.single )
				GUIMgr.single.RefreshGold( m_nCurGold );
		}
		bool bNotEnd = false;
		// Fills every remaining slot at once, up to the three-slot limit.
		while(true)
		{
			if( !ShowNextReward() )
				break;
			bNotEnd = true;
		}
		if (bNotEnd && m_show <= Show.Item) {
			ContainerSys.SoundContainer.single.Play( "equip" );
			timeToShow += 0.3f; // stop time
		}
		PlayComplete();
	}
}
