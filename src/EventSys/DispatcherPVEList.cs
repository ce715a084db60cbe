/*
 * Routes the named UI events of the PVE list screen to handlers for story, elite, weekly, boss and
 * world-boss dungeons. Each handler checks state held in Info, then sends a JNetClient request,
 * opens a popup or refreshes the page. Awake registers every handler by key and OnDestroy
 * unregisters the same keys. Selections such as the party index, difficulty, dungeon ids and
 * reserved boss UID live in Info, so one handler's write (EventBossReady) is what a later one
 * (EventBossStart) reads.
 */
using UnityEngine;
using System.Collections.Generic;



namespace EventSys {
	public class DispatcherPVEList : DispatcherPopup {

		/// <summary>
		/// Page component taken from m_defaultPage in _init; the selection, summon, tab and tooltip
		/// handlers skip their work when it is null.
		/// </summary>
		private PagePVEList pagePve;

		#region standard methods
		public DispatcherPVEList()
			: base() {
		}

		/// <summary>
		/// Registration happens in Awake, before Start runs; _init also caches pagePve from
		/// m_defaultPage.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			_init();
		}

		private void _init() {
			this.pagePve = m_defaultPage.GetComponent<PagePVEList>();

			// Every key registered here is unregistered by the matching list in OnDestroy, so a
			// new key has to be added in both places.
			EventKey.RegisterRunable("pve_start", EventPveStart);
			EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
			EventKey.RegisterRunable("change_diff", EventChangeDiff);

			EventKey.RegisterRunable("select_pve", EventSelectPVE);
			EventKey.RegisterRunable("pve_immediate_finish", EventPveImmediateFinish);

			EventKey.RegisterRunable("sweep_skip_showing", EventSweepSkipShowing);
			EventKey.RegisterRunable("dungeon_skip_showing", EventDungeonSkipShowing);

			EventKey.RegisterRunable("boss_ready", EventBossReady);
			EventKey.RegisterRunable("boss_start", EventBossStart);
			EventKey.RegisterRunable("boss_summon", EventBossSummon);
			EventKey.RegisterRunable("boss_list_refresh", EventBossListRefresh);
			EventKey.RegisterRunable("boss_list_refresh_confirm", EventBossListRefreshConfirm);
			EventKey.RegisterRunable("boss_reward", EventBossGetReward);
			EventKey.RegisterRunable("boss_record_list", EventBossRecordList);

			EventKey.RegisterRunable("weekly_start", EventWeeklyStart);
			EventKey.RegisterRunable("change_diff_weekly", EventChangeDiffWeekly);

			EventKey.RegisterRunable("select_tab_worldboss", EventSelectTabWorldBoss);
			EventKey.RegisterRunable("ready_world_boss", EventReadyGuildRaid);
			EventKey.RegisterRunable("start_world_boss", EventStartWorldBoss);
			EventKey.RegisterRunable("show_tooltip_world_boss", EventShowTooltipWorldBoss);
			EventKey.RegisterRunable("pve_elite_start", EventPveEliteStart);
			EventKey.RegisterRunable("visit_user", EventVisitUser);
			EventKey.RegisterRunable("friend_select", EventFriendSelect);
			
		}

		protected override void Start () {
			base.Start();

			ContainerSys.MusicContainer.single.Play( ContainerSys.MusicContainer.MusicName.Serious);
			
		}

		/// <summary>
		/// Removes exactly the keys registered in _init, after the base teardown has run.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();
			
			EventKey.UnregisterRunable("pve_start");
			EventKey.UnregisterRunable("change_party_idx");
			EventKey.UnregisterRunable("change_diff");

			EventKey.UnregisterRunable("select_pve");
			EventKey.UnregisterRunable("pve_immediate_finish");

			EventKey.UnregisterRunable("sweep_skip_showing");
			EventKey.UnregisterRunable("dungeon_skip_showing");

			EventKey.UnregisterRunable("boss_ready");
			EventKey.UnregisterRunable("boss_start");
			EventKey.UnregisterRunable("boss_summon");
			EventKey.UnregisterRunable("boss_list_refresh");
			EventKey.UnregisterRunable("boss_list_refresh_confirm");
			EventKey.UnregisterRunable("boss_reward");
			EventKey.UnregisterRunable("boss_record_list");

			EventKey.UnregisterRunable("weekly_start");
			EventKey.UnregisterRunable("change_diff_weekly");

			EventKey.UnregisterRunable("select_tab_worldboss");
			EventKey.UnregisterRunable("ready_world_boss");
			EventKey.UnregisterRunable("start_world_boss");
			EventKey.UnregisterRunable("show_tooltip_world_boss");
			EventKey.UnregisterRunable("pve_elite_start");
			EventKey.UnregisterRunable("visit_user");
			EventKey.UnregisterRunable("friend_select");

			
		}
		#endregion

		#region standart methods
		/// <summary>
		/// "right" adds one and wraps to 0 at byMaxLineupCount, "left" subtracts one; any other
		/// command leaves the index as it is but still triggers the refresh below.
		/// </summary>
		private void EventChangePartyIdx(Transform transUnit, EventKey key) {
			if (key.cmds[0] == "right") {
				Info.m_byteSelectedParty++;
				if (Info.m_byteSelectedParty >= Info.byMaxLineupCount) Info.m_byteSelectedParty = 0;
			}
			else if (key.cmds[0] == "left") {
				Info.m_byteSelectedParty--;
				// Decrementing the byte from 0 wraps it to byte.MaxValue, which this line maps to
				// the last lineup; e.g. with byMaxLineupCount 5, 0 becomes 255 and then 4.
				if (Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == byte.MaxValue) Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);
			}

			// Only PopupPVEStart and PopupBossReady have a lineup view to refresh; on any other
			// current page the index has still changed but only an error is logged.
			GUIPage curPage = SceneSys.JPage.obj.GetCurPage();
			if (curPage.GetComponent<PopupPVEStart>() != null) {
				curPage.GetComponent<PopupPVEStart>().RefreshUnitLineup();
			} 
			else if (curPage.GetComponent<PopupBossReady>() != null) {
				curPage.GetComponent<PopupBossReady>().RefreshUnitLineup();
			}
			else {
				Debug.LogError("Invalid page request! ");
			}
		}

		/// <summary>
		/// An unrecognised command falls back to easy.
		/// </summary>
		private void EventChangeDiff(Transform transUnit, EventKey key) {
			var eType = JDict.EDunLv.eDUN_EASY;

			#region change difficulty

			switch (key.cmds[0]) {
				case "easy":
					eType = JDict.EDunLv.eDUN_EASY;
					break;
				case "normal":
					eType = JDict.EDunLv.eDUN_NORMAL;
					break;
				case "hard":
					eType = JDict.EDunLv.eDUN_DIFFICULT;
					break;
				case "veryhard":
					eType = JDict.EDunLv.eDUN_VERYDIFFICULT;
					break;
			}

			// Returning early skips both the dungeon-id reset and the list rebuild, so reselecting
			// the current difficulty keeps the current focus.
			if (eType == Info.m_eCurSelectedDunDiff) {
				return;
			}
			else {
				Info.m_eCurSelectedDunDiff = eType;
			}
			#endregion // change difficulty
			// The chapter looked up below is always eDUN_CHAP3.
			var eChapter = JDict.EDunChapter.eDUN_CHAP3;

			#region change selected dungeon id
			// Example: with m_byDunProgressLv 2, a difficulty whose numeric value is 1 selects the
			// last id in the chapter's list (0 if the chapter has no entry), while one whose value
			// is 2 selects the account's m_sDunProgressID.
			if ((byte)Info.m_eCurSelectedDunDiff < Info.jAccountInfo.m_byDunProgressLv) {
				JDict.JDictDunChapterInfo jDict;
				if (JData.Dungeon.m_dictDunChapterInfo.TryGetValue(eChapter, out jDict)) {
					Info.m_sCurSelectedDunID = jDict.m_listDunID[jDict.m_listDunID.Count - 1];
				}
				else {
					Info.m_sCurSelectedDunID = 0;
				}
			}
			else {
				Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;
			}

			#endregion // change selected dungeon id

			#region refresh dungeon list
			// The list is cleared before it is rebuilt, then focused on the dungeon id chosen
			// above.
			var pagePveList = SceneSys.JPage.obj.GetPageComponent<PagePVEList>();
			if (pagePveList != null) {
				pagePveList.ClearDungeonList();
				pagePveList.RefreshDungeonList();
				pagePveList.FocusToCurDun();
			} else {
				Debug.LogError("Invalid page request!");
			}

			#endregion // refresh dungeon list
		}

		/// <summary>
		/// Story and elite starts share PVEStart and differ only in the flag.
		/// </summary>
		private void EventPveStart(Transform transUnit, EventKey key) {
			PVEStart(transUnit, key, false);
		}

		private void EventPveEliteStart(Transform transUnit, EventKey key)
		{
			PVEStart(transUnit, key, true);
		}

		/// <summary>
		/// Checks run in order: lineup exists, lineup non-empty, at least 2 free unit slots, at
		/// least 2 free item slots, enough adventure compasses; the first failing check shows its
		/// message and returns, and PVEStart_REQ is sent only when all pass.
		/// </summary>
		void PVEStart(Transform transUnit, EventKey key, bool isElite)
		{
			Dictionary<long, JClass.JUnitDequeInfo> dictDequeInfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDequeInfo))
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			if (dictDequeInfo.Count <= 0)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}

			// Example: with MAX_UNIT_INVEN 100 and 99 units held, 1 free slot is fewer than 2, so
			// the start is refused.
			if ((JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count) < 2)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
				return;
			}
			if ((JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count) < 2)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0013")));
				return;
			}

			// Elite runs use EDunLv.MAX as their level and the elite dungeon id, both for the
			// compass cost and for the request.
			JDict.EDunLv eDunLv = isElite ? JDict.EDunLv.MAX : Info.m_eCurSelectedDunDiff;
			short sUseCompass = JData.Dungeon.GetUseCompass(isElite ? Info.m_sCurSelectedEliteDunID : Info.m_sCurSelectedDunID, eDunLv);
			// A compass shortfall opens the shop prompt instead of a plain message.
			if (Info.jAccountInfo.m_sAdvCompass < sUseCompass)
			{
				SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0380"), 3);
				return;
			}

			// Both requests carry the friend account UID held in Info.
			if(isElite)
				JNetSys.JNetClient.Obj.PVEStart_REQ(Info.m_sCurSelectedEliteDunID, (byte)eDunLv, Info._selectPVEFriendAccountUID);
			else
				JNetSys.JNetClient.Obj.PVEStart_REQ(Info.m_sCurSelectedDunID, (byte)Info.m_eCurSelectedDunDiff, Info._selectPVEFriendAccountUID);
		}

		/// <summary>
		/// Unrecognised commands fall back to the story list; the list type is set only when it
		/// differs from the current one.
		/// </summary>
		private void EventSelectPVE(Transform transUnit, EventKey key) {
			if (pagePve != null) {
				var eType = PagePVEList.EListType.eStroy;

				switch (key.cmds[0]) {
					case "adventure":
						eType = PagePVEList.EListType.eStroy;
						break;
					case "weekly":
						eType = PagePVEList.EListType.eWeekly;
						break;
					case "boss":
						eType = PagePVEList.EListType.eBoss;
						break;

					case "worldboss":
						eType = PagePVEList.EListType.eWorldBoss;
						break;

					case "elite":
						eType = PagePVEList.EListType.eElite;
						break;

				}

				if (pagePve.GetCurListType() == eType) return;

				pagePve.SetListType(eType);
			}
		}

		/// <summary>
		/// cmds[0] carries the dungeon id as text and values[0] the sweep count; an empty id aborts
		/// before any check.
		/// </summary>
		private void EventPveImmediateFinish(Transform transUnit, EventKey key) {
			if (key.cmds[0].Length == 0) return;

			var sSweepCnt = (short)key.values[0];

			// Sweep tickets are checked first, then inventory space, then compasses; the request
			// is sent only when all pass.
			if( Info.jAccountInfo.m_sSweep <  sSweepCnt ) {
				SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("eFRET_SWEEP_NOT_ENOUGH")  , 4);
				return;
			}
            // Each sweep needs 1 free unit and 1 free item slot on easy or normal and 2 on any
            // other difficulty; e.g. 5 sweeps on hard need 10 free slots in each inventory.
            int iBack = 2;
            if ((Info.m_eCurSelectedDunDiff == JDict.EDunLv.eDUN_EASY ||  Info.m_eCurSelectedDunDiff == JDict.EDunLv.eDUN_NORMAL))
                iBack = 1;

            if ((JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count) < iBack * sSweepCnt)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
				return;
			}
			if ((JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count) < iBack * sSweepCnt)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0013")));
				return;
			}


			//나침반 몇개 가져오나.
			short sDunID = short.Parse(key.cmds[0]);
			

			// The compass cost is per run and is multiplied by the sweep count; e.g. a cost of 6
			// for 5 sweeps needs 30 compasses.
			short sUseCompass = JData.Dungeon.GetUseCompass(sDunID, Info.m_eCurSelectedDunDiff);
			if (Info.jAccountInfo.m_sAdvCompass < sUseCompass * sSweepCnt)
			{
				SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0380"), 3);
				return;
			}

			JNetSys.JNetClient.Obj.PVEImmediateFinish_REQ( sDunID, (byte)Info.m_eCurSelectedDunDiff, sSweepCnt);
		}

		/// <summary>
		/// Both skip handlers do nothing when the popup reference in Info is null.
		/// </summary>
		private void EventSweepSkipShowing(Transform transUnit, EventKey key) {
			if (Info.puSeveralSweep != null) Info.puSeveralSweep.SkipShowing();
		}

		private void EventDungeonSkipShowing(Transform transUnit, EventKey key) {
			if (Info.puPVEResult != null) Info.puPVEResult.SkipShowing();
		}

		/// <summary>
		/// Stores the boss UID from cmds[0] for EventBossStart to read later.
		/// </summary>
		private void EventBossReady(Transform transUnit, EventKey key) {
			Info.m_nReserveBossUID = long.Parse(key.cmds[0]);

			SceneSys.JPage.obj.OpenPopup("PopupBossReady");
		}

		/// <summary>
		/// Requires a non-empty selected lineup, at least one boss compass and a reserved boss UID
		/// other than -1 before BossStart_REQ is sent.
		/// </summary>
		private void EventBossStart(Transform transUnit, EventKey key) {
			Dictionary<long, JClass.JUnitDequeInfo> dictDequeInfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDequeInfo))
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			if (dictDequeInfo.Count <= 0)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}

			if (Info.jAccountInfo.m_sBossCompass <= 0)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0225"));
				return;
			}

			if (Info.m_nReserveBossUID == -1) {
				Debug.LogError("m_nReserveBossUID is -1");
				return;
			}
			JNetSys.JNetClient.Obj.BossStart_REQ(Info.m_nReserveBossUID);


		}

		/// <summary>
		/// While the summon timer is above 0 no request is sent; a message is shown, and an active
		/// boss-summon tutorial is broken first. The summon info panel is activated on both paths.
		/// </summary>
		private void EventBossSummon(Transform transUnit, EventKey key) {
			if (pagePve != null) {
				if (pagePve.GetCurSummonBossTime() > 0) {
					if (SceneSys.JTuto.obj.isBossSummonTuto)
					{
						SceneSys.JTuto.obj.TutoBreak();
					}
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0192"));
				}
				else {
					JNetSys.JNetClient.Obj.BossSummon_REQ();	
				}
				pagePve.ActiveSummonInfo(true);
			}
		}

		/// <summary>
		/// First of two steps: the yes/no prompt shows the renew gold cost and is given
		/// boss_list_refresh_confirm, the key handled by EventBossListRefreshConfirm.
		/// </summary>
		private void EventBossListRefresh(Transform transUnit, EventKey key) {
			string sFormat = Strings.GetSTR("UI0256", JData.Settings.GetBossRenewGold().ToString());
			SceneSys.JPage.obj.MsgBoxYesorNo(sFormat, "boss_list_refresh_confirm");
		}

		private void EventBossListRefreshConfirm(Transform transUnit, EventKey key) {
			// Gold is checked again at confirm time; on a shortfall the PopupMsgBoxOK popup is
			// destroyed before the shop prompt opens.
			if (Info.jAccountInfo.m_nGold < JData.Settings.GetBossRenewGold()) {
				SceneSys.JPage.obj.DestroyPopup("PopupMsgBoxOK");
				SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);
			} else {
				JNetSys.JNetClient.Obj.BossListRenew_REQ();	
			}
			
		}

		/// <summary>
		/// Needs at least one free slot in both the unit and the item inventory; cmds[0] is the
		/// boss UID parsed as a long.
		/// </summary>
		private void EventBossGetReward(Transform transUnit, EventKey key) {
			if (Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN || Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0196"));
			} else {
				JNetSys.JNetClient.Obj.BossGetReward_REQ(long.Parse(key.cmds[0]));
			}
		}

		private void EventBossRecordList(Transform transUnit, EventKey key) {
			GUIPage page = SceneSys.JPage.obj.OpenPopup("PopupBossRecord");

			var pickSingle = page.GetComponent<PopupBossRecord>();
			// Unity's object-to-bool conversion means a missing or destroyed component skips
			// setting the UID.
			if (pickSingle) {
				pickSingle.SetBossUID(long.Parse(key.cmds[0]));
			}
		}

		/// <summary>
		/// The nickname in cmds[1] is stored before the visit request, which takes cmds[0] parsed
		/// as an int.
		/// </summary>
		private void EventVisitUser(Transform transUnit, EventKey key) {
			Info.m_strVisitNick = key.cmds[1];
			JNetSys.JNetClient.Obj.Visit_REQ(int.Parse(key.cmds[0]));
		}

		/// <summary>
		/// Acts only while a PopupPVEStart is present. Elite dungeons refuse the selection with a
		/// message; world boss uses SelectExternUser, which also reports bEmptyUnitOwner, and other
		/// types use SelectFriend, leaving bEmptyUnitOwner true.
		/// </summary>
		private void EventFriendSelect( Transform transUnit, EventKey key)
		{
			PopupPVEStart uiTarget = SceneSys.JPage.obj.GetPageComponent<PopupPVEStart>();
			if( uiTarget != null )
			{
                if (Info.m_eCurDunType == JDict.EDunType.eDunElite)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0962"));
                }
                else
                {
                    bool bEmptyUnitOwner = true;
                    bool bSelected = (Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss ?
                                        uiTarget.SelectExternUser(key.values[0] , out bEmptyUnitOwner /*월드보스 전용출력메세지그룹*/) :
                                        uiTarget.SelectFriend(key.values[0]));
                    
                    // After a successful selection at most one warning shows: UI0946 when
                    // bEmptyUnitOwner is true and the party has no empty slot, otherwise UI0947
                    // when IsBigFriendUnit holds; outside world boss the first test depends only
                    // on the party slots.
                    if (bSelected)
                    {
                        if (bEmptyUnitOwner && Info.isPartyEmptySlot() == false)
                        {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0946"));
                        }
                        else if (Info.IsBigFriendUnit((long)key.values[0]))
                        {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0947"));
                        }
                    }

                }
				
			}
		}
		#endregion

		#region weekly dungeon
		/// <summary>
		/// Same lineup checks as PVEStart, but it needs 3 free unit and item slots and pays with
		/// m_sDIMCompass; the request uses the weekly dungeon id and the difficulty shared with the
		/// story list.
		/// </summary>
		void EventWeeklyStart(Transform transUnit, EventKey key) {
			Dictionary<long, JClass.JUnitDequeInfo> dictDequeInfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDequeInfo))
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			if (dictDequeInfo.Count <= 0)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}

			if ((JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count) < 3)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
				return;
			}
			if ((JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count) < 3)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0025")));
				return;
			}

			short sUseCompass = JData.Dungeon.GetUseCompass(Info.m_sCurSelectedWeeklyDunID, Info.m_eCurSelectedDunDiff);
			if (Info.jAccountInfo.m_sDIMCompass < sUseCompass)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0057") + " " + Strings.GetSTR("UI0380"));
				return;
			}

			JNetSys.JNetClient.Obj.DIMStart_REQ(Info.m_sCurSelectedWeeklyDunID, (byte)Info.m_eCurSelectedDunDiff, Info._selectPVEFriendAccountUID);

		}

		/// <summary>
		/// Unlike EventChangeDiff, this always writes Info.m_eCurSelectedDunDiff (easy for an
		/// unrecognised command), keeps the selected dungeon id, and only renames the difficulty
		/// label instead of rebuilding the list.
		/// </summary>
		private void EventChangeDiffWeekly(Transform transUnit, EventKey key) {
			var eType = JDict.EDunLv.eDUN_EASY;

			#region change difficulty

			switch (key.cmds[0]) {
				case "easy":
					eType = JDict.EDunLv.eDUN_EASY;
					break;
				case "normal":
					eType = JDict.EDunLv.eDUN_NORMAL;
					break;
				case "hard":
					eType = JDict.EDunLv.eDUN_DIFFICULT;
					break;
				case "veryhard":
					eType = JDict.EDunLv.eDUN_VERYDIFFICULT;
					break;
			}

			Info.m_eCurSelectedDunDiff = eType;
			#endregion // change difficulty

			#region refresh dungeon list
			var pagePveList = SceneSys.JPage.obj.GetPageComponent<PagePVEList>();
			if (pagePveList != null) {
				pagePveList.ChangeDiffName();
			}

			#endregion // refresh dungeon list
		}
		#endregion

		#region worldboss
		/// <summary>
		/// An unrecognised command yields eMax, which is passed to ChangeWorldBossTab unless the
		/// current tab is already eMax.
		/// </summary>
		void EventSelectTabWorldBoss(Transform transUnit, EventKey key) {
			if (pagePve != null) {
				GroupWorldBoss.ETabType eType = GroupWorldBoss.ETabType.eMax;

				switch (key.cmds[0]) {
					case "info":
						eType = GroupWorldBoss.ETabType.eInfo;
						break;
					case "rank":
						eType = GroupWorldBoss.ETabType.eRank;
						break;
					case "reward":
						eType = GroupWorldBoss.ETabType.eReward;
						break;
				}

				if (pagePve.GetWorldBossCurTabType() == eType) return;

				pagePve.ChangeWorldBossTab(eType);
			}
		}

		/// <summary>
		/// Blocks with a message when the play count equals the max join count; otherwise opens
		/// PopupPVEStart.
		/// </summary>
		void EventReadyGuildRaid(Transform transUnit, EventKey key) {
			if(pagePve.GetWorldBossPlayCnt() == JData.Statics.m_byWorldBossMaxJoinCount) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0595"));
				return;
			}

			SceneSys.JPage.obj.OpenPopup("PopupPVEStart");
		}

		/// <summary>
		/// Repeats the lineup checks and the join-count test, then sends the external user UIDs
		/// held in Info.m_listSelExternUserUID.
		/// </summary>
		void EventStartWorldBoss(Transform transUnit, EventKey key) {
			Dictionary<long, JClass.JUnitDequeInfo> dictDequeInfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDequeInfo)) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			if (dictDequeInfo.Count <= 0) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
				return;
			}
			if (pagePve.GetWorldBossPlayCnt() == JData.Statics.m_byWorldBossMaxJoinCount) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0595"));
				return;
			}

			JNetSys.JNetClient.Obj.WorldBossStart_REQ(Info.m_listSelExternUserUID);
		}

		/// <summary>
		/// transUnit is handed to ShowTooltipWorldBoss.
		/// </summary>
		void EventShowTooltipWorldBoss(Transform transUnit, EventKey key) {
			if (pagePve != null) {
				pagePve.ShowTooltipWorldBoss(transUnit);
			}
		}

		#endregion // worldboss
	}
}
