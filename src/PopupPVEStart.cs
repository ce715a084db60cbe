/*
 * Runs the pre-battle popup for PVE dungeons, which shows the dungeon and party names, the current
 * lineup, a list of helper slots, and either a start button or a sweep panel. Awake caches child
 * widgets and builds a UnitLineup. OnOpen and OnFocus clear the helper selection held in Info and
 * pick the button setup from Info.m_eCurDunType. OnOpen also requests the colleague list with a
 * collection type that matches the dungeon type. RefreshFriendList builds slots from
 * Info.m_listPVECollegueList and fills dicKeyAccountUID. SelectFriend, SelectExternUser and the
 * toggle methods need that map to find a slot by account UID. OnClose clears the reserved dungeon
 * id and the slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPVEStart : GUIPage
{
	public float m_fItemWidth;
	/// <summary>
	/// This is the vertical step between helper slots. Half of it also offsets the first slot down
	/// from the top edge of the panel.
	/// </summary>
	public float m_fItemHeight;
	/// <summary>
	/// This is subtracted from the x of every slot that RefreshFriendList creates.
	/// </summary>
	public float m_fSpacingX;
	public int m_nAlignAmount;

	/// <summary>
	/// This is the local position of the first slot: the panel's half height minus half an item
	/// height. For example, a panel height of 400 and an item height of 80 give y = 200 - 40 = 160.
	/// </summary>
	protected Vector3 m_squareOne;

	/// <summary>
	/// Set by FindStartBtnInfo. It is true when the selected adventure or elite dungeon allows
	/// sweeping, and it makes the SweepInfo group show instead of the plain start button.
	/// </summary>
	bool m_bSweepInfo;
	//친구목록
	UIScrollView	m_uiFriendList;

	//내 편대
	UnitLineup	m_unitLineup;

	//던전, 파티 이름
	UILabel m_uiDungeonName;
	UILabel m_uiPartyName;

	//친구 아직 없음
	UILabel m_uiEmpty;

	//시작 코인
	UILabel         m_uiKeyCnt;

	UIButtonMessage m_uiBtnMsg;
	UILabel         m_uiSeveralSweepCnt;
	UILabel         m_uiNeedSeveralSweepCnt;

	UIButtonMessage m_uiBtnMsgSweep;
	UIButtonMessage m_uiBtnMsgSeveralSweep;

	Transform		trFriendList;
	Transform       trKeyAdv;
	Transform       trKeyWeekly;
	Transform		trStartBtn;
	Transform		trSweepInfo;

	//Dictionary(AccountUID를 key로 사용)
	Dictionary<long, int> dicKeyAccountUID = new Dictionary<long, int>();
	/// <summary>
	/// Slots are kept in the same order as Info.m_listPVECollegueList. The list grows on demand and
	/// is trimmed when fewer colleagues arrive.
	/// </summary>
	List<FriendHelperItem> mListFriendSlot = new List<FriendHelperItem>();

	public void Awake()
	{
		// Registers this page in Info so other pages and network handlers can call into it.
		Info.puPVEStart = this;
		
		InitSelectUnit();

		Transform parent = transform.FindChild("PartyList");
		m_uiDungeonName = Any.GetChild<UILabel>(parent, "dungeon");
		m_uiPartyName = Any.GetChild<UILabel>(parent, "partyName");

		// The lineup is created at runtime from the GUI container, placed under PartyList and
		// shifted 15 units below its origin.
		m_unitLineup = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
		m_unitLineup.transform.parent = parent.transform;
		m_unitLineup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		m_unitLineup.transform.localPosition = new Vector3(0.0f, -15.0f, 0.0f);

		trFriendList = transform.FindChild("FriendList");
		Transform UIPanel = trFriendList.FindChild("DraggablePanel");
		if (UIPanel != null)
		{
			UIPanel = UIPanel.FindChild("UIDraggablePanel");
			UIPanel panel = UIPanel.GetComponent<UIPanel>();
			m_squareOne = new Vector3(0, panel.height / 2 - m_fItemHeight / 2, 0);
		}
		if (UIPanel != null)
		{
			// UIPanel now refers to the inner UIDraggablePanel child, whose UIScrollView becomes
			// the parent of every helper slot.
			m_uiFriendList = UIPanel.gameObject.GetComponent<UIScrollView>();
			m_uiFriendList.numMaintainActivate = 5;
		}

		m_uiEmpty = Any.GetChild<UILabel>(trFriendList, "empty");

		// The SweepInfo widgets and the start button are only looked up under FriendList.
		// FindStartBtnInfo returns early when FriendList is absent.
		if ( trFriendList )
		{
			trSweepInfo = trFriendList.FindChild("SweepInfo");
			if (trSweepInfo)
			{
				m_uiSeveralSweepCnt          = Any.GetChild<UILabel>(trSweepInfo, "Count");
				m_uiNeedSeveralSweepCnt      = Any.GetChild<UILabel>(trSweepInfo.FindChild("BtnSeveralSweep"), "Label");
				m_uiBtnMsgSweep         = Any.GetChild<UIButtonMessage>(trSweepInfo, "BtnSweep");
				m_uiBtnMsgSeveralSweep  = Any.GetChild<UIButtonMessage>(trSweepInfo, "BtnSeveralSweep");
			}
			trStartBtn = trFriendList.FindChild("PVEStart");
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// Clears any helper chosen on a previous visit before the new list is requested.
		InitSelectUnit();

		FindStartBtnInfo();
		
		if (m_uiPartyName != null)
		{
			m_uiPartyName.text = Info.GetCurPartyStr();
		}

		// Adventure is the default collection type. Guild raid and world boss override it and show
		// the play count against the maximum in the key label, for example "2 / 5".
		JDict.EDunCollType eDunCollType = JDict.EDunCollType.eDunCollAdv;
		if ( Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid )
		{
			if ( Info.pgGuildRaid != null  )
			{
				byte byPlayCnt = Info.pgGuildRaid.GetPlayCnt();
				byte byMaxJoin = JData.Settings.m_jDictStaticInfo.m_byMaxJoinCount;

				m_uiKeyCnt.text = byPlayCnt.ToString() + " / " + byMaxJoin.ToString();
			}
			eDunCollType = JDict.EDunCollType.eDunCollGuildRaid;
		}
		else if ( Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss )
		{
			if ( Info.pgPVEList != null )
			{
				byte byPlayCnt = Info.pgPVEList.GetWorldBossPlayCnt();
				byte byMaxJoin = JData.Statics.m_byWorldBossMaxJoinCount;
				
				m_uiKeyCnt.text = byPlayCnt.ToString() + " / " + byMaxJoin.ToString();
			}
			eDunCollType = JDict.EDunCollType.eDunCollWorldBoss;
		}

		JNetSys.JNetClient.Obj.ColleagueList_REQ((byte)eDunCollType);
	}

	/// <summary>
	/// Chooses between the sweep panel and the plain start group, and sets the event keys that the
	/// buttons send. It runs on both OnOpen and OnFocus, so the setup follows the current Info
	/// state.
	/// </summary>
	void FindStartBtnInfo()
	{
		if (trFriendList==null) return;

		m_bSweepInfo = false;
		if (Info.m_eCurDunType == JDict.EDunType.eDunAdv || Info.m_eCurDunType == JDict.EDunType.eDunElite)
		{
			// Elite dungeons track their own selected id, separate from the adventure id.
			short sDungeonID = Info.m_eCurDunType == JDict.EDunType.eDunElite ? Info.m_sCurSelectedEliteDunID : Info.m_sCurSelectedDunID; 
			m_bSweepInfo = Info.CheckUseSweep(sDungeonID);

			if (m_uiKeyCnt != null)
			{
                // 모험 : 요정의 인장 , 정예 : 전투력증폭제
				m_uiKeyCnt.text = "x" + JData.Dungeon.GetUseCompass(sDungeonID, Info.m_eCurSelectedDunDiff).ToString();

				if( m_uiBtnMsgSweep != null )
				{
					// A single sweep sends the dungeon id with a count of 1.
					m_uiBtnMsgSweep.SetEventKey("pve_immediate_finish", new string[] { sDungeonID.ToString() }, new float[] { 1.0f });
				}

                // The multi-sweep count starts at the static consecutive-sweep limit. For elite
                // dungeons it is replaced by the remaining clear count, so 2 remaining clears give
                // the label "x 2" and an event value of 2.
                byte byMax = JData.Statics.m_byConsecutivelyUseSweepCnt;
			   
				// 모험 던전		 소탕권        3
				// 정예 던전		전투력증폭제    : 정예던전 클리어횟수가 [일일제한-정예던전 클리어횟수] 
				if ( m_uiBtnMsgSeveralSweep != null )
				{
                    float[] floats = new float[1];
                    if (Info.m_eCurDunType == JDict.EDunType.eDunAdv)
                    {
                        floats[0] = byMax;
                    }
                    else if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
                    {
						byMax = Info.eliteDunClearRemain;
						floats[0] = Info.eliteDunClearRemain;
                }

					m_uiBtnMsgSeveralSweep.SetEventKey("pve_immediate_finish", new string[] { sDungeonID.ToString() }, floats);
				}

				// 일괄소탕 권 갯수
                if (m_uiNeedSeveralSweepCnt != null)
                {
					m_uiNeedSeveralSweepCnt.text = Strings.GetSTR("UI0880") + " x " + byMax;
                }

				RefreshSweepCnt();
			}
		}
		
		// The key widgets are read from whichever PVEStart child matches the sweep mode, so
		// m_uiKeyCnt points at that button's "keycnt" label afterwards.
		Transform trStart = null;
		if (m_bSweepInfo)
		{
			trStart = trSweepInfo.FindChild("PVEStart");
		}
		else
		{
			trStart = trFriendList.FindChild("PVEStart");
		}

		if (trStart)
		{
			trKeyAdv		= trStart.FindChild("keyAdv");
			trKeyWeekly		= trStart.FindChild("keyWeekly");
			m_uiKeyCnt      = Any.GetChild<UILabel>(trStart, "keycnt");
		}

		trStart = null;
		// The button message is searched under SweepInfo in sweep mode, and under FriendList
		// otherwise.
		if (m_bSweepInfo)
		{
			trStart = trSweepInfo;
		}
		else
		{
			trStart = trFriendList;
		}

		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(trStart, "PVEStart");
		if ( m_uiBtnMsg != null )
		{
			// Each dungeon type maps to its own start event. Types not listed here, such as
			// eDunBoss, keep an empty key.
			string strKeyMessage = string.Empty;
			if ( Info.m_eCurDunType == JDict.EDunType.eDunAdv )
			{
				strKeyMessage = "pve_start";
			}
			else if ( Info.m_eCurDunType == JDict.EDunType.eDunDim )
			{
				strKeyMessage = "weekly_start";
			}
			else if ( Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid )
			{
				strKeyMessage = "start_guild_raid";
			}
			else if ( Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss )
			{
				strKeyMessage = "start_world_boss";
			}
			else if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
			{
				strKeyMessage = "pve_elite_start";
			}

			m_uiBtnMsg.SetEventKey(strKeyMessage, null, null);
		}

		// Exactly one of the two groups is visible at a time.
		trStartBtn.gameObject.SetActive(m_bSweepInfo==false);
		trSweepInfo.gameObject.SetActive(m_bSweepInfo);
		
		// The adventure key icon shows for adventure and elite dungeons, and the weekly icon for
		// eDunDim. Both are hidden for every other type.
		if ( trKeyAdv != null && trKeyWeekly != null )
		{
			trKeyAdv.gameObject.SetActive(Info.m_eCurDunType == JDict.EDunType.eDunAdv || Info.m_eCurDunType == JDict.EDunType.eDunElite );
			trKeyWeekly.gameObject.SetActive(Info.m_eCurDunType == JDict.EDunType.eDunDim);
		}
	}


	
	/// <summary>
	/// Resets the selection state shared through Info, where -1 means no helper is chosen. It runs
	/// from both Awake and OnOpen.
	/// </summary>
	void InitSelectUnit()
	{
		Info._selectPVEFriendAccountUID = -1;
		Info.m_jCollegeUnit = null;
		Info.m_listSelExternUserUID.Clear();
		Info.m_listExternCollegeUnit.Clear();
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// Refreshes the lineup and puts its slots into the collider-off state for this page.
		m_unitLineup.SetParty();
		m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);
		
		// Each dungeon type reads its own selected id. When no branch matches, the id stays -1,
		// and the GetDungeon lookup decides whether the name is filled.
		short sDunID = -1;
		if (Info.m_eCurDunType== JDict.EDunType.eDunAdv)
		{
			sDunID = Info.m_sCurSelectedDunID;
		}
		else if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
		{
			sDunID = Info.m_sCurSelectedEliteDunID;
		}
		else if (Info.m_eCurDunType== JDict.EDunType.eDunDim)
		{
			sDunID = Info.m_sCurSelectedWeeklyDunID;
		}
		else if (Info.m_eCurDunType== JDict.EDunType.eDunBoss)
		{
			sDunID = Info.m_sCurSelectedBossDunID;
		}
		else if (Info.m_eCurDunType== JDict.EDunType.eDunGuildRaid ||
				 Info.m_eCurDunType== JDict.EDunType.eDunWorldBoss)
		{
			sDunID = JData.Dungeon.GetDunID(Info.m_eCurDunType);
		}

		JDict.JDictDungeonInfo dunInfo = new JDict.JDictDungeonInfo();
		if ( JData.Dungeon.GetDungeon( sDunID, out dunInfo ) )
		{
			string chapter = string.Empty;
			// Adventure dungeons show their chapter in brackets before the name, and elite
			// dungeons show a localized label instead.
			if (Info.m_eCurDunType == JDict.EDunType.eDunAdv)
			{
				chapter = "[" + dunInfo.m_strChapter + "] ";
			}
			else if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
			{
                chapter = "[" + Strings.GetSTR("UI0897") + "] ";
			}

			m_uiDungeonName.text = chapter + dunInfo.m_strName;
			if (dunInfo.m_eDunType == JDict.EDunType.eDunAdv)
			{
				// Tutorial checks run only for adventure dungeons: one for an attribute other than
				// green or none, and one when helper slots exist.
				if (dunInfo.eAttr != JDict.EUnitAttr.eGREEN && dunInfo.eAttr != JDict.EUnitAttr.eNONE)
				{
					SceneSys.JTuto.obj.Check( JDict.ETutoCheck.eDiffAttrPVE, string.Empty );
				}

				if (mListFriendSlot.Count > 0)
				{
					SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eFriendPVE, string.Empty );
				}
			}
		}

		FindStartBtnInfo();
	}
	
	public override void OnClose()
	{
		base.OnClose();

		// -1 clears the dungeon id that was reserved for this popup.
		Info.m_sReserveDunID = -1;

		ClearList();
	}
	
	//친구/외부유저 목록 설정
	public void RefreshFriendList()
	{
		// Existing slots are reused, and a new one is created only when the colleague list is
		// longer. Slot n sits at m_squareOne.y - n * m_fItemHeight, so with a first y of 160 and a
		// height of 80, slot 2 is placed at y = 0.
		int nCntSlot = 0;
		dicKeyAccountUID.Clear();
		foreach( JClass.JCollegueInfo jFriend in Info.m_listPVECollegueList )
		{	
			// 플레이슬롯 개수가 모자랄 경우 슬롯 추가.
			if ( nCntSlot >= mListFriendSlot.Count )
			{
				float fTempX = m_squareOne.x;
				float fTempY = m_squareOne.y - m_fItemHeight*nCntSlot;

				GameObject newSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FriendHelperItem"));
				newSlot.name = "{index:" + nCntSlot + "}";
				newSlot.transform.parent = m_uiFriendList.transform;
				newSlot.transform.localPosition = new Vector3( fTempX - m_fSpacingX, fTempY, 0 );
				// The drag forwarder lets a drag that starts on a slot scroll the whole list.
				newSlot.AddComponent<UIDragScrollView>().scrollView = m_uiFriendList;
				mListFriendSlot.Add(newSlot.GetComponent<FriendHelperItem>());
			}

			mListFriendSlot[nCntSlot].collegue = jFriend;

			int friendIndex = -1;
			// Only the first occurrence of an account UID is mapped. Later duplicates leave the
			// mapping unchanged.
			if( !dicKeyAccountUID.TryGetValue(jFriend.m_nAccountUID, out friendIndex) )
			{
				dicKeyAccountUID.Add(jFriend.m_nAccountUID, nCntSlot);
			}
			else
			{
				friendIndex = nCntSlot;
			}
			
			nCntSlot = nCntSlot + 1;
		}
		
		//이전에 친구수가 더 많았다면 슬롯갯수가 남아있으므로 Destroy.
		if ( nCntSlot < mListFriendSlot.Count )
		{
			// Surplus slots are removed from the end backwards, so each RemoveAt index stays
			// valid.
			for( int i = mListFriendSlot.Count - 1; i >= nCntSlot; --i )
			{
				if ( mListFriendSlot[i] != null )
				{
					Destroy(mListFriendSlot[i].gameObject);
				}
				mListFriendSlot.RemoveAt(i);
			}
		}

		// The empty label is switched only when its state has to change.
		if (mListFriendSlot.Count <= 0 && m_uiEmpty.gameObject.activeSelf == false)
		{
			m_uiEmpty.gameObject.SetActive(true);
		}
		else if (mListFriendSlot.Count > 0 && m_uiEmpty.gameObject.activeSelf == true )
		{
			m_uiEmpty.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Drops the slot references and the UID map, then destroys the children of the scroll view.
	/// Nothing happens if the scroll view was never found.
	/// </summary>
	void ClearList()
	{
		if ( m_uiFriendList == null )
			return;
		
		if ( mListFriendSlot.Count > 0 )
		{
			mListFriendSlot.Clear();
		}

		if ( dicKeyAccountUID.Count > 0 )
		{
			dicKeyAccountUID.Clear();
		}

		for ( int i = 0; i < m_uiFriendList.transform.childCount; ++i )
		{
			Destroy(m_uiFriendList.transform.GetChild(i).gameObject);
		}
	}
	
	public void RefreshUnitLineup()
	{
		m_uiPartyName.text = Info.GetCurPartyStr();
		m_unitLineup.SetParty();
	}

	//내 친구 선택
	public bool SelectFriend(float keyvalue)
	{
		// This works as a single-choice toggle. For example, with 10 selected, choosing 10 again
		// clears the selection and returns false, while choosing 20 unmarks 10, marks 20 and
		// returns true.
		int nFriendUID = (int)keyvalue;

		if ( Info._selectPVEFriendAccountUID != -1 )
		{
			ToggleFriendSlot( Info._selectPVEFriendAccountUID, false );
			if ( Info._selectPVEFriendAccountUID == nFriendUID )
			{
				Info._selectPVEFriendAccountUID = -1;
				return false;
			}
		}
		
		//기존 선택과 다를 경우에 한에 Select.
		if ( Info._selectPVEFriendAccountUID != nFriendUID )
		{
			Info._selectPVEFriendAccountUID = nFriendUID;
			ToggleFriendSlot(nFriendUID, true);
		}

		return true;
	}
	
	//대결 외부유저 선택(길드레이드)
	public bool SelectExternUser(float keyvalue, out bool bFirstAdd)
	{
		bFirstAdd = false;
		int nFriendUID = (int)keyvalue;

		if ( Info.m_listSelExternUserUID.Count == 0 )
		{
			Info.m_listSelExternUserUID.Add(nFriendUID);
			ToggleExternUserSlot(nFriendUID, true);

			bFirstAdd = true;

			return true;
		}
		else
		{
			//리스트에서 동일한 친구를 선택했는지 체크.
			bool bFirstSel = true;
			int nFindedPos = -1;
			for( int i = 0; i < Info.m_listSelExternUserUID.Count; ++i )
			{
				if ( Info.m_listSelExternUserUID[i] == nFriendUID )
				{
					bFirstSel = false;
					nFindedPos = i;
					break;
				}
			}

			if ( true == bFirstSel )
			{
				byte byMaxUser = 0;
				string strKeyMsg = string.Empty;
				if ( Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid )
				{
					byMaxUser = JData.Statics.m_byGuildRaidJoinMaxUser;
					strKeyMsg = "UI0601";
				}
				else if ( Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss )
				{
					byMaxUser = JData.Statics.m_byWorldBossJoinMaxUser;
					strKeyMsg = "UI0735";
				}

				// When the list is already full, a message with the maximum is shown and the user
				// is not added.
				if ( byMaxUser == Info.m_listSelExternUserUID.Count )
				{
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR(strKeyMsg, byMaxUser.ToString()) );

					return false;
				}
				
				Info.m_listSelExternUserUID.Add(nFriendUID);
			}
			else
			{
				// Choosing an already selected user removes them at the position that was found.
				Info.m_listSelExternUserUID.RemoveAt(nFindedPos);
			}

			ToggleExternUserSlot(nFriendUID, bFirstSel);

			return bFirstSel;
		}
	}

	/// <summary>
	/// -1 is the "none selected" marker and is ignored. An unknown UID logs an error and changes
	/// nothing. Info.nickHelper receives this slot's nick on both select and deselect.
	/// </summary>
	public void ToggleFriendSlot( long nFriendUID, bool bSelect )
	{
		if ( nFriendUID == -1 )
			return;

		int friendIndex = -1;
		if( !dicKeyAccountUID.TryGetValue(nFriendUID, out friendIndex) )
		{
			Debug.LogError( "Cannot found friend index! " + nFriendUID );
			return;
		}

		mListFriendSlot[friendIndex].select = bSelect;

        Info.nickHelper = mListFriendSlot[friendIndex].nick;
	}

	public void ToggleExternUserSlot( long nExternUserUID, bool bSelect )
	{
		if ( nExternUserUID == -1 )
			return;

		int nExternUser = -1;
		if( !dicKeyAccountUID.TryGetValue(nExternUserUID, out nExternUser) )
		{
			Debug.LogError( "Cannot found friend index! " + nExternUserUID );
			return;
		}
		
		// Renumbers every selected slot to its 0-based position in the selection list, so removing
		// a user moves each later pick down one place.
		for ( int i = 0; i < Info.m_listSelExternUserUID.Count; ++i )
		{
			int nAccountUID = Info.m_listSelExternUserUID[i];

			int nExUserPos = -1;
			if ( dicKeyAccountUID.TryGetValue( nAccountUID, out nExUserPos ) )
			{
				//몇번째 선택했는지 알리는 텍스처를 갱신.
				mListFriendSlot[nExUserPos].RefreshSelectTurn( i, true );
			}
		}

		if ( bSelect == false )
		{
			//몇번째 선택했는지 알리는 텍스처를 갱신.
			mListFriendSlot[nExternUser].RefreshSelectTurn(-1, bSelect);
		}
		
		mListFriendSlot[nExternUser].select = bSelect;

        Info.nickHelper = mListFriendSlot[nExternUser].nick;
	}

	public void SetButtonEnable( bool bEnable )
	{
		// Acts on the start button that FindStartBtnInfo found most recently.
		m_uiBtnMsg.ButtonEnable( bEnable );
	}

	public void RefreshSweepCnt()
	{
		if (m_uiSeveralSweepCnt == null)		return;

		short sTempSweep = Info.jAccountInfo.m_sSweep;
		// The displayed count is capped at 9999.
		if ( sTempSweep > 9999 ) sTempSweep = 9999;

		m_uiSeveralSweepCnt.text = Strings.GetSTR("UI0898") + " : " + sTempSweep.ToString();
	}
}
