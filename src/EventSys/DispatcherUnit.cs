/*
 * Turns unit-management UI events into validation, message boxes and server requests, covering
 * party editing, level-up, upgrade, evolution, overlimit, selling, reincarnation, decomposition,
 * representative unit and unit-slot extension. Each handler is registered under a string key with
 * EventKey in Awake and unregistered in OnDestroy. Handlers read selection state kept in Info,
 * such as the selected unit UID, material UIDs and selected party index. They check it against
 * account data and the unit tables, show a message box when a check fails, and otherwise send a
 * request through JNetClient. Many actions run in two stages: the first handler opens a confirm
 * box whose event key leads to a matching "_confirm" handler, which repeats the UI steps and sends
 * the request.
 */
using UnityEngine;
using System.Collections.Generic;

using JDefine;
using JClass;
using JDict;
using static JData;
using JNetSys;

using ContainerSys;
using SceneSys;

namespace EventSys
{
    /// <summary>
    /// Each lifecycle override calls the DispatcherPopup base method first, so the base setup runs
    /// before this class registers or unregisters its own keys.
    /// </summary>
    public class DispatcherUnit : DispatcherPopup
    {
		/// <summary>
		/// Holds the grade chosen in EventUnitSellByGrade until the sale is sent. The confirm box
		/// fires a separate event, so the value has to outlive that call. It is 0 until a grade has
		/// been chosen.
		/// </summary>
		byte m_bySellGrade = 0;

        /// <summary>
        /// Registration happens in Awake, so the handlers exist before any Start-time UI can fire
        /// these keys.
        /// </summary>
        protected override void Awake()
		{
            base.Awake();

            _init();
		}
		
		/// <summary>
		/// Each key string here must match the key passed to MsgBoxConfirm or MsgBoxYesorNo
		/// elsewhere (for example "unit_sell_confirm"), or that button does nothing. A key added
		/// here also has to be added to OnDestroy.
		/// </summary>
		void _init()
		{
            EventKey.RegisterRunable("unit_change_party", EventUnitChangeParty);
            EventKey.RegisterRunable("unit_change_leader", EventUnitChangeLeader);

            EventKey.RegisterRunable("unit_slot_clicked", EventUnitSlotClicked);

            EventKey.RegisterRunable("unit_levelup", EventUnitLevelup);
            EventKey.RegisterRunable("unit_upgrade", EventUnitUpgrade);
            EventKey.RegisterRunable("unit_evolution", EventUnitEvolution);
            EventKey.RegisterRunable("unit_overlimit", EventUnitOverLimit);
            EventKey.RegisterRunable("unit_sell", EventUnitSell);
            EventKey.RegisterRunable("unit_sell_confirm", EventUnitSellConfirm);

            EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);

            EventKey.RegisterRunable("msgbox_first_maxlv", EventMsgBoxFirstMaxLv);

            EventKey.RegisterRunable("unit_page_close", EventUnitPageClose);

            EventKey.RegisterRunable("popup_add_unit_slot", EventPopupAddUnitSlot);
            EventKey.RegisterRunable("confirm_add_unit_slot", EventConfirmAddUnitSlot);

			EventKey.RegisterRunable("unit_levelup_confirm", EventUnitLevelupConfirm);
			EventKey.RegisterRunable("unit_upgrade_confirm", EventUnitUpgradeConfirm);
            EventKey.RegisterRunable("unit_evolution_confirm", EventUnitEvolutionConfirm);
            EventKey.RegisterRunable("unit_overlimit_confirm", EventUnitOverLimitConfirm);

            EventKey.RegisterRunable("unit_change_sort", EventUnitChangeSort);

            EventKey.RegisterRunable("change_represent_state", EventChangeRepresentState);
            EventKey.RegisterRunable("change_represent_unit_confirm", EventChangeRepresentUnitConfirm);

			EventKey.RegisterRunable("unit_sell_by_grade_open", EventUnitSellByGradeOpen);
			EventKey.RegisterRunable("unit_sell_by_grade", EventUnitSellByGrade);
            EventKey.RegisterRunable("unit_sell_by_grade_confirm", EventUnitSellByGradeConfirm);

            EventKey.RegisterRunable("unit_reincarnation", EventUnitReincarnation);
            EventKey.RegisterRunable("unit_reincarnation_confirm", EventUnitReincarnationConfirm);

            EventKey.RegisterRunable("unit_decompose", EventUnitDecompose);
            EventKey.RegisterRunable("unit_decompose_confirm", EventUnitDecomposeConfirm);
            
            EventKey.RegisterRunable("unit_change_party_cancel", EventUnitChangePartyCancel);
		}

        /// <summary>
        /// Starts lobby music once the base Start has run.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            MusicContainer.single.Play(MusicContainer.MusicName.Lobby);
        }

        /// <summary>
        /// Unregisters the same set of keys that _init registered, so that handlers of a destroyed
        /// dispatcher are not left in the EventKey registry.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("unit_change_party");
            EventKey.UnregisterRunable("unit_change_leader");

            EventKey.UnregisterRunable("unit_slot_clicked");

            EventKey.UnregisterRunable("unit_levelup");
            EventKey.UnregisterRunable("unit_upgrade");
            EventKey.UnregisterRunable("unit_evolution");
            EventKey.UnregisterRunable("unit_overlimit");
            EventKey.UnregisterRunable("unit_sell");
            EventKey.UnregisterRunable("unit_sell_confirm");

            EventKey.UnregisterRunable("change_party_idx");

            EventKey.UnregisterRunable("msgbox_first_maxlv");

            EventKey.UnregisterRunable("unit_page_close");

            EventKey.UnregisterRunable("popup_add_unit_slot");
            EventKey.UnregisterRunable("confirm_add_unit_slot");

            EventKey.UnregisterRunable("unit_levelup_confirm");
            EventKey.UnregisterRunable("unit_upgrade_confirm");
            EventKey.UnregisterRunable("unit_evolution_confirm");
            EventKey.UnregisterRunable("unit_overlimit_confirm");

            EventKey.UnregisterRunable("unit_change_sort");

            EventKey.UnregisterRunable("change_represent_state");
            EventKey.UnregisterRunable("change_represent_unit_confirm");

            EventKey.UnregisterRunable("unit_sell_by_grade_open");
            EventKey.UnregisterRunable("unit_sell_by_grade");
            EventKey.UnregisterRunable("unit_sell_by_grade_confirm");

            EventKey.UnregisterRunable("unit_reincarnation");
            EventKey.UnregisterRunable("unit_reincarnation_confirm");

            EventKey.UnregisterRunable("unit_decompose");
            EventKey.UnregisterRunable("unit_decompose_confirm");

            EventKey.UnregisterRunable("unit_change_party_cancel");
        }

        /// <summary>
        /// cmds[0] picks the action. "in" enters party-change mode, "out" removes the selected unit
        /// from the selected party, and "outall" removes it from every party. Any other command
        /// does nothing.
        /// </summary>
        void EventUnitChangeParty(Transform transUnit, EventKey key)
        {
            switch (key.cmds[0])
            {
                case "in":

                    JPage.obj.PageParty_State(FramePartySlot.EState.eChangeParty);

                    // When the unit list reports no clickable slot, the unit cannot be placed. The
                    // box shows the unit's fillWidth and fillVertical, and its button fires
                    // "unit_change_party_cancel" to leave the mode. If pgUnitList is null, this
                    // check is skipped and the popup simply closes.
                    if (Info.pgUnitList != null && Info.pgUnitList.clickableSlot <= 0)
                    {
                        JClass.JUnitInfo jUnitInfo;
                        Info.UnitGetInfo(Info._selectedUnitUID, out jUnitInfo);
                        JDict.JDictUnitInfo jDictUnitInfo = JData.GetUnitInfo(jUnitInfo.m_sUnitID);
                        JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0951", jDictUnitInfo.fillWidth.ToString(), jDictUnitInfo.fillVertical.ToString()), "unit_change_party_cancel");

                        return;
                    }

                    JPage.obj.ClosePopup();

                    break;

                // The leader of the currently selected party cannot be removed from it. UI0122 is
                // shown instead and the state is left unchanged.
                case "out":

                    if (Info.IsLeader(Info._selectedUnitUID, Info.m_byteSelectedParty))
                    {
                        JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0122"));

                        return;
                    }

                    JPage.obj.ClosePopup();

                    JPage.obj.PageParty_State(FramePartySlot.EState.eChangeParty);
                    JNetClient.Obj.UnitDequeDelete_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty);

                    break;

                // Unlike "out", this blocks the unit if it leads any party, because the request
                // removes it from all parties at once.
                case "outall":

                    if (Info.IsLeaderAnyParty(Info._selectedUnitUID))
                    {
                        JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0122"));

                        return;
                    }

                    JPage.obj.ClosePopup();

                    JPage.obj.PageParty_State(FramePartySlot.EState.eChangeParty);
                    JNetClient.Obj.UnitAllDequeDelete_REQ(Info._selectedUnitUID);

                    break;
            }
        }

        /// <summary>
        /// Target of the confirm box opened by the "in" case. It closes that box and returns the
        /// party page to its normal state.
        /// </summary>
        void EventUnitChangePartyCancel(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();

            JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
        }

        /// <summary>
        /// Only switches the page state. The leader request is sent later, by the "leader" case of
        /// EventUnitSlotClicked.
        /// </summary>
        void EventUnitChangeLeader(Transform transUnit, EventKey key)
        {
            JPage.obj.PageParty_State(FramePartySlot.EState.eChangeLeader);
        }

        /// <summary>
        /// Dispatches clicks on party or unit slots by cmds[0]. "popup_open", "represent" and
        /// "popup_msgbox" also read cmds[1], and "swap" reads values[0] as the target party index.
        /// A command that matches no case is ignored.
        /// </summary>
        void EventUnitSlotClicked(Transform transUnit, EventKey key)
        {
            if (key.cmds == null || key.cmds.Length <= 0)
            {
                Debug.LogError("'unit_slot_clicked' must have 2 arguments");

                return;
            }
            
            switch (key.cmds[0])
            {
                case "popup_open":

                    // With no unit selected, the unit info popups (names compared
                    // case-insensitively) are not opened. Other popups still open.
                    if (Info._selectedUnit == null)
                    {
                        if (key.cmds[1].ToLower() == "popupunitinfo" || key.cmds[1].ToLower() == "popupunitinfoupgonly")
                        {
                            return;
                        }
                    }

                    JPage.obj.OpenPopup(key.cmds[1]);

                    break;
                
                // Places the selected unit at party index values[0]. The move is blocked if a unit
                // that spans more than one slot already occupies the cells involved.
                case "swap":

                    bool fillSlot = false;
                    int targetIdx = (int)key.values[0];
                    long targetUnitUID = Info.GetExtendUnitUIDByPartyIdx(targetIdx);

                    // The target cell is empty or already holds the selected unit, so the selected
                    // unit's own size decides which neighbouring cell it would also cover.
                    if (targetUnitUID == -1 || targetUnitUID == Info._selectedUnitUID)
                    {
                        JClass.JUnitInfo jUnitInfo;
                        Info.UnitGetInfo(Info._selectedUnitUID, out jUnitInfo);

                        JDict.JDictUnitInfo jDictUnitInfo = JData.GetUnitInfo(jUnitInfo.m_sUnitID);

                        if (jDictUnitInfo != null)
                        {
                            if (jDictUnitInfo.fillWidth > 1)
                            {
                                // A wide unit also covers the index one lower. For example, target
                                // 4 gives 4 % 3 = 1, so it checks index 3. Target 3 gives 0, so
                                // baseIdx is -1 and no neighbour is looked up.
                                int baseIdx = targetIdx % 3 > 0 ? targetIdx - 1 : -1;
                                targetUnitUID = Info.GetExtendUnitUIDByPartyIdx(baseIdx);
                                fillSlot = true;
                            }
                            else if (jDictUnitInfo.fillVertical > 1)
                            {
                                // A tall unit also covers the index three higher. Target 2 checks
                                // 5, while a target of 6 or more gives -1.
                                int baseIdx = targetIdx < 6 ? targetIdx + 3 : -1;
                                targetUnitUID = Info.GetExtendUnitUIDByPartyIdx(baseIdx);
                                fillSlot = true;
                            }
                        }
                    }
                    else
                    {
                        // The target cell holds another unit. If that unit is wide or tall, the
                        // swap is refused below.
                        JClass.JUnitInfo jUnitInfo;
                        Info.UnitGetInfo(targetUnitUID, out jUnitInfo);

                        JDict.JDictUnitInfo jDictUnitInfo = JData.GetUnitInfo(jUnitInfo.m_sUnitID);

                        if (jDictUnitInfo.fillWidth > 1 || jDictUnitInfo.fillVertical > 1)
                        {
                            fillSlot = true;
                        }
                    }

                    // A multi-slot conflict exists only if the related cell holds a different
                    // unit. The list is reset to normal before UI0937 is shown.
                    if (fillSlot && targetUnitUID != -1 && targetUnitUID != Info._selectedUnitUID)
                    {
                        if(Info.pgUnitList)
                            Info.pgUnitList.ChangeState(FramePartySlot.EState.eNormal);

                        JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0937"));

                        return;
                    }
                    
                    // values[0] is the same index used above, here narrowed to a byte for the
                    // request.
                    JNetSys.JNetClient.Obj.UnitDequeInsert_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty, (byte)key.values[0]);
                    
                    break;
                
                // Sends the leader update for the selected party. Without a selected unit, it only
                // logs an error.
                case "leader":
                    
                    if (Info._selectedUnit != null)
                    {
                        JNetClient.Obj.UnitDequeLeaderUpdate_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty);
                    }
                    else
                    {
                        Debug.LogError("SelectedPartySlot is null!");
                    }
                    
                    break;
                
                case "cancel":

                    JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
                    
                    break;
                
                // The levelup, upgrade, evolution and overlimit cases only refresh the matching
                // page. No request is sent from here.
                case "levelup":
                    
                    JPage.obj.PageUnitLevelupRefresh();
                    
                    break;
                
                case "upgrade":

                    JPage.obj.PageUnitUpgradeRefresh();
                    
                    break;
                
                case "evolution":
                    
                    JPage.obj.PageUnitEvolutionRefresh();
                    
                    break;
                
                case "overlimit":
                    
                    JPage.obj.PageUnitOverlimitRefresh();
                    
                    break;

                // cmds[1] must hold a unit UID as digits, because long.Parse throws otherwise.
                // SetInfo is called only when Info.puChangeRepresent is non-null after the popup
                // opens.
                case "represent":
                    
                    JPage.obj.OpenPopup("PopupChangeRepresent");

                    if (Info.puChangeRepresent != null)
                    {
                        Info.puChangeRepresent.SetInfo(long.Parse(key.cmds[1]));
                    }

                    break;

                // cmds[1] is passed to the box as-is, not looked up through Strings.GetSTR.
                case "popup_msgbox":

                    JPage.obj.MsgBoxConfirm(key.cmds[1]);

                    break;
            }
        }

        /// <summary>
        /// Uses every UID in Info.m_listMatUnitUID as experience material for the selected unit.
        /// Checks run in this order: materials and selection, gold, representative unit, then
        /// equipped items.
        /// </summary>
        void EventUnitLevelup(Transform transUnit, EventKey key)
        {
            if (Info.m_listMatUnitUID.Count <= 0 || Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0155"));

                return;
            }

            // The gold cost depends on the selected unit's current level and the number of
            // materials. The gold check also runs before the representative check, so a
            // short-on-gold player sees the shop prompt first.
            int needGold = JData.Settings.GetUnitGainExpUseGold(JData.UnitGetLevel(Info._selectedUnitUID), Info.m_listMatUnitUID.Count);
            
            if ((int)Info.jAccountInfo.m_nGold < needGold)
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);

                return;
            }

            bool representExist = false;
			bool equipExist = false;
			
            // The loop stops at the representative unit, which takes priority anyway. Equipment is
            // noted for every material checked before that point.
            foreach (long matUID in Info.m_listMatUnitUID)
            {
                if (matUID == Info.jAccountInfo.m_nRepresentUnitUID)
                {
                    representExist = true;

                    break;
                }
				
				if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(matUID)) {
					equipExist = true;
				}
            }

            if (representExist)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));

                return;
			}
			
			// Equipped materials need an extra confirmation. The box's button fires
			// "unit_levelup_confirm" with the same cmds and values, and that handler repeats the
			// steps below.
			if (equipExist) {
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0, "unit_levelup_confirm", key.cmds, key.values);
				return;
			}

            // Buttons are locked and the button is disabled before the request is sent, so a
            // second tap cannot send a duplicate request while the animation plays.
            Info.lockAllBtn = true;

            Info.puUnitLvUp.btnLevelUp.ButtonEnable(false);
            Info.puUnitLvUp.frmAbtUp.Play();                        // 합성 모션

            JNetClient.Obj.UnitGainExp_REQ(Info._selectedUnitUID, Info.m_listMatUnitUID);
        }
		
		/// <summary>
		/// Runs after the player accepts the equipment warning. It closes the box, then does the
		/// same lock, animation and request as the end of EventUnitLevelup, without repeating the
		/// checks.
		/// </summary>
		void EventUnitLevelupConfirm(Transform transUnit, EventKey key) {
			JPage.obj.ClosePopup();
			
			Info.lockAllBtn = true;

            Info.puUnitLvUp.btnLevelUp.ButtonEnable(false);
            Info.puUnitLvUp.frmAbtUp.Play();                        // 합성 모션

            JNetClient.Obj.UnitGainExp_REQ(Info._selectedUnitUID, Info.m_listMatUnitUID);
		}
        
        /// <summary>
        /// Upgrade consumes a single material, Info.m_nMatUnitUID, where -1 means none is chosen.
        /// Failure to read the unit or its table row shows the same UI0153 message as a missing
        /// material.
        /// </summary>
        void EventUnitUpgrade(Transform transUnit, EventKey key)
        {
            if (Info.m_nMatUnitUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));

                return;
            }

            if (Info.m_nMatUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));

                return;
            }

            JUnitInfo unitInfo = new JUnitInfo();
            if (Info.UnitGetInfo(Info._selectedUnitUID, out unitInfo) == false)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));

                return;
            }

            JDictUnitInfo unitTable = JData.GetUnitInfo(unitInfo.m_sUnitID);
            if (unitTable == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0153"));

                return;
            }
            
            // The gold cost comes from the table grade and the current upgrade level of the
            // selected unit, not of the material.
            int needGold = JData.Unit.GetUnitUpgradeUseGold(unitTable.m_byGrade, (byte)unitInfo.m_byUpgLv);

            if ((int)Info.jAccountInfo.m_nGold < needGold)
            {
                JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);

                return;
            }
			
			// An equipped material routes through "unit_upgrade_confirm", which closes the box and
			// sends the same request.
			if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.m_nMatUnitUID)) {
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0, "unit_upgrade_confirm", key.cmds, key.values);
				return;
			}

            Info.lockAllBtn = true;

            Info.puUnitUpg.btnUpg.ButtonEnable(false);
            Info.puUnitUpg.frmAbtUp.Play();                         // 합성 모션


            JNetClient.Obj.UnitUpgrade_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
        }
		
		void EventUnitUpgradeConfirm(Transform transUnit, EventKey key) {
			JPage.obj.ClosePopup();
			
			Info.lockAllBtn = true;

            Info.puUnitUpg.btnUpg.ButtonEnable(false);
            Info.puUnitUpg.frmAbtUp.Play();                         // 합성 모션


            JNetClient.Obj.UnitUpgrade_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
		}
        
        /// <summary>
        /// Evolution combines Info.UnitEvolMat1 and UnitEvolMat2. They must be two different units
        /// that each pass CheckEvolution and share an attribute, or UI0154 is shown.
        /// </summary>
        void EventUnitEvolution(Transform transUnit, EventKey key)
        {
			if (Info.UnitEvolMat1 == Info.UnitEvolMat2 ||
			    	!Info.CheckEvolution(Info.UnitEvolMat1) ||
			    	!Info.CheckEvolution(Info.UnitEvolMat2) ||
			    	!Info.IsSameAttribute(Info.UnitEvolMat1, Info.UnitEvolMat2)) {
					
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0154"));
				
				return;
			}

            if (Info.UnitEvolMat1 == Info.jAccountInfo.m_nRepresentUnitUID ||
                Info.UnitEvolMat2 == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));

                return;
            }
                
            // Only the first material's record and table row are read. Its attribute and grade set
            // the stone requirement below.
            JUnitInfo unitInfo = new JUnitInfo();
            if (Info.UnitGetInfo(Info.UnitEvolMat1, out unitInfo) == false)
            {
                Debug.LogError("Cannot Found Unit! " + Info.UnitEvolMat1);

                return;
            }

            JDictUnitInfo unitTable = JData.GetUnitInfo(unitInfo.m_sUnitID);
            if (unitTable == null)
            {
                Debug.LogError("Cannot Found Unit! " + unitInfo.m_sUnitID);

                return;
            }
            
            // Compares the stones held for that attribute with the count required for the grade.
            // For example, if grade 4 needs 3 stones and 2 are held, UI0220 is shown.
            if (Info.GetStoneCnt(unitTable.m_eAttribute) < JData.Unit.GetUseStoneCountByUnitGrade(unitTable.m_byGrade))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0220"));

                return;
			}
			
			// If either material carries equipment, the request goes through
			// "unit_evolution_confirm" instead.
			if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.UnitEvolMat1) || Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.UnitEvolMat2)) {
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0, "unit_evolution_confirm", key.cmds, key.values);
				return;
			}

            // Here only the button is disabled before the request. The confirm path below also
            // locks all buttons and plays the animation.
            Info.puUnitEvol.btnEvol.ButtonEnable(false);

            JNetClient.Obj.UnitEvolution_REQ(Info.UnitEvolMat1, Info.UnitEvolMat2);
		}
		
		/// <summary>
		/// Reached from the equipment warning box. It closes it and sends the evolution request for
		/// the two stored materials.
		/// </summary>
		void EventUnitEvolutionConfirm(Transform transUnit, EventKey key) {
			JPage.obj.ClosePopup();
            
            Info.lockAllBtn = true;

            Info.puUnitEvol.btnEvol.ButtonEnable(false);
            Info.puUnitEvol.frmAbtUp.Play();					// 진화 모션

            JNetClient.Obj.UnitEvolution_REQ(Info.UnitEvolMat1, Info.UnitEvolMat2);
		}
        
        /// <summary>
        /// Overlimit uses the same single-material field as upgrade, with -1 meaning none chosen.
        /// There is no gold or table check here.
        /// </summary>
        void EventUnitOverLimit(Transform transUnit, EventKey key)
        {
            if (Info.m_nMatUnitUID == -1)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0154"));

                return;
            }
            
            if (Info.m_nMatUnitUID == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0751"));

                return;
            }
			
			// An equipped material routes through "unit_overlimit_confirm", which sends the same
			// request.
			if (Info.jAccountInfo.m_dictItemEquip.ContainsKey(Info.m_nMatUnitUID)) {
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0691"), 0, "unit_overlimit_confirm", key.cmds, key.values);
				return;
			}

            Info.puUnitOver.btnOver.ButtonEnable(false);
            Info.puUnitOver.frmAbtUp.Play();					 // 돌파 모션

            JNetClient.Obj.UnitOverLimit_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
        }
		
		/// <summary>
		/// Closes the warning box, then disables the button, plays the animation and sends the
		/// request.
		/// </summary>
		void EventUnitOverLimitConfirm(Transform transUnit, EventKey key) {
			JPage.obj.ClosePopup();
            
            Info.puUnitOver.btnOver.ButtonEnable(false);
            Info.puUnitOver.frmAbtUp.Play();					// 돌파 모션

            JNetClient.Obj.UnitOverLimit_REQ(Info._selectedUnitUID, Info.m_nMatUnitUID);
		}

        /// <summary>
        /// A unit in any lineup or set as representative cannot be sold. A prompt is shown for
        /// grades above 3, or whenever option 9 is off. Otherwise the sale goes straight to
        /// UnitSellConfirm.
        /// </summary>
        void EventUnitSell(Transform transUnit, EventKey key)
        {
            if (Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0176"));

                return;
            }
            
            long selSkyUid = Info._selectedUnitUID;
            
            if (Info.IsLineupUnit(selSkyUid))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0171"));
                
                return;
            }
            
            if (selSkyUid == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0752"));

                return;
            }

            JUnitInfo jUnitInfo = new JUnitInfo();
            // If the unit record or its table row is not found, no prompt is shown and execution
            // falls through to the direct sale.
            if (Info.UnitGetInfo(selSkyUid, out jUnitInfo))
            {
                JDictUnitInfo tbUnit = JData.GetUnitInfo(jUnitInfo.m_sUnitID);
                if (tbUnit != null)
                {
                    if (tbUnit.m_byGrade > 3 || !Any.options[9].on)
                    {
                        // The grade warning line is added only above grade 3. The sell price uses
                        // the format "#,###,##0", so 12500 shows as "12,500" and 0 shows as "0".
                        string msgString = (tbUnit.m_byGrade > 3 ? Strings.GetSTR("UI0173") + "\n" : string.Empty) + Strings.GetSTR("UI0175") + "\n( "
                                         + Strings.GetSTR("UI0642") + " " + JData.Unit.GetUnitSellGold(tbUnit.m_sUnitID).ToString("#,###,##0") + " " + Strings.GetSTR("UI0076") + " )";

                        JPage.obj.MsgBoxYesorNo(msgString, "unit_sell_confirm");

                        return;
                    }
                }
            }
            
            UnitSellConfirm();
        }
        
        /// <summary>
        /// The Yes button of the sell prompt leads here.
        /// </summary>
        void EventUnitSellConfirm(Transform transUnit, EventKey key)
        {
            UnitSellConfirm();
        }

        /// <summary>
        /// Shared by the direct and the confirmed sale. The page is switched to its sell state
        /// before the request is sent.
        /// </summary>
        void UnitSellConfirm()
        {
            JPage.obj.ClosePopup();

            JPage.obj.PageParty_State(FramePartySlot.EState.eUnitSell);
            JNetClient.Obj.UnitSell_REQ(Info._selectedUnitUID);
        }
		
		/// <summary>
		/// Opens the shared sell-by-grade popup and, if it is available, marks it as selling units
		/// rather than another type.
		/// </summary>
		void EventUnitSellByGradeOpen(Transform transUnit, EventKey key) {
			JPage.obj.OpenPopup("PopupSellByGrade");
			
			if (Info.puSellByGrade != null)
                Info.puSellByGrade.sellType = PopupSellByGrade.ESellType.eUnit;
		}
		
		/// <summary>
		/// values[0] is the highest grade to sell, and every grade from 1 up to it is included. It
		/// is stored in m_bySellGrade so that UnitSellByGradeConfirm can read it after the Yes
		/// button.
		/// </summary>
		void EventUnitSellByGrade(Transform transUnit, EventKey key) {
			m_bySellGrade = (byte)key.values[0];

            // Uses the same rule as a single sale: grades above 3, or option 9 off, need
            // confirmation. A grade of 3 or lower with the option on sells at once.
            if (m_bySellGrade > 3 || !Any.options[9].on)
            {
                string gradeString = Strings.GetSTR("UI0792");

                string msgString = string.Empty;

                // Builds the grade range text. For example, grade 3 becomes gradeString + "1 ~ " +
                // gradeString + "3", and grade 1 shows only the single grade.
                switch (m_bySellGrade)
                {
                    case 1:
                        msgString = Strings.GetSTR("UI0782", gradeString + "1");

                        break;

                    case 2:
                        msgString = Strings.GetSTR("UI0782", gradeString + "1 ~ " + gradeString + "2");

                        break;

                    case 3:
                        msgString = Strings.GetSTR("UI0782", gradeString + "1 ~ " + gradeString + "3");

                        break;

                    case 4:
                        msgString = Strings.GetSTR("UI0782", gradeString + "1 ~ " + gradeString + "4");

                        break;

                    case 5:
                        msgString = Strings.GetSTR("UI0782", gradeString + "1 ~ " + gradeString + "5");

                        break;

                    case 6:
                        msgString = Strings.GetSTR("UI0782", gradeString + "1 ~ " + gradeString + "6");

                        break;

                    // Grades 0 or above 6 use the generic UI0778 message instead of a range. This
                    // is still a Yes/No prompt that can sell.
                    default:
                        msgString = Strings.GetSTR("UI0778");

                        break;
                }

                JPage.obj.MsgBoxYesorNo(msgString, "unit_sell_by_grade_confirm");

                return;
            }
            
            UnitSellByGradeConfirm();
        }

        void EventUnitSellByGradeConfirm(Transform transUnit, EventKey key)
        {
            UnitSellByGradeConfirm();
        }
        
        /// <summary>
        /// Reads the stored m_bySellGrade, so it must run after EventUnitSellByGrade has set it. It
        /// also resets the unit list to normal when the list exists.
        /// </summary>
        void UnitSellByGradeConfirm()
        {
            JPage.obj.ClosePopup();

            JPage.obj.PageParty_State(FramePartySlot.EState.eUnitSell);
            JNetClient.Obj.UnitSellByGrade_REQ(m_bySellGrade);

            if (Info.pgUnitList != null)
                Info.pgUnitList.ChangeStateNormal();
        }

        /// <summary>
        /// Cycles the selected party index with wrap-around and resets the page to normal. For any
        /// command other than "right" or "left" it still refreshes and runs the tutorial check.
        /// </summary>
        void EventChangePartyIdx(Transform transUnit, EventKey key)
        {
            if (key.cmds[0] == "right")
            {
                // With byMaxLineupCount 3, moving right from index 2 gives 3, which wraps to 0.
                Info.m_byteSelectedParty++;

                if (Info.m_byteSelectedParty >= Info.byMaxLineupCount)
                {
                    Info.m_byteSelectedParty = 0;
                }

                JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
            }
            else if (key.cmds[0] == "left")
            {
                // The index is a byte, so decrementing 0 wraps to 255. That value is caught below
                // and becomes the last party, for example 2 when byMaxLineupCount is 3.
                Info.m_byteSelectedParty--;

                if (Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255)
                {
                    Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);
                }

                JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
            }
            
            // Refreshes after the index change so the page shows the newly selected party. The
            // tutorial check is then told that the party index changed.
            JPage.obj.PageParty_Refresh();

            JTuto.obj.Check(ETutoCheck.ePartyIdxChange, string.Empty);
        }

        /// <summary>
        /// cmds[0] is the unit UID and cmds[1] is the cubic amount needed to reach the maximum
        /// level, both parsed as numbers. The popup opens only if the unit and its table row are
        /// found.
        /// </summary>
        void EventMsgBoxFirstMaxLv(Transform transUnit, EventKey key)
        {
            JPage.obj.ClosePopup();

            long skyUid = long.Parse(key.cmds[0]);
            int maxLvExpCubic = int.Parse(key.cmds[1]);
            // Shows the shortfall. For example, 500 needed with 320 held gives 180. If the account
            // holds more than is needed, the value is negative.
            int useCubic = maxLvExpCubic - (int)Info.jAccountInfo.m_nCubic;

            JClass.JUnitInfo jUnitInfo;
            if (Info.jAccountInfo.m_dictUnit.TryGetValue(skyUid, out jUnitInfo))
            {
                JDict.JDictUnitInfo jDictUnitInfo = JData.GetUnitInfo(jUnitInfo.m_sUnitID);
                if (jDictUnitInfo != null)
                {
                    PopupMaxLevel frame = (PopupMaxLevel)JPage.obj.OpenPopup("PopupMaxLevel");
                    frame.SetTexCubic(jDictUnitInfo.m_strName, jDictUnitInfo.m_strIcon, useCubic);
                }
            }
        }

        /// <summary>
        /// Closing the unit page is refused while the selected party has no entry, or an empty
        /// entry, in m_dictDequeUnit, and UI0607 is shown instead.
        /// </summary>
        void EventUnitPageClose(Transform transUnit, EventKey key)
        {
            Dictionary<long , JUnitDequeInfo> dic;
            if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dic) || dic.Count <= 0)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0607"));
                return;
            }

            // When the party has units, a fresh "page_close" key is run with the same transform,
            // so that key's registered handler does the actual closing.
            EventKey pageCloseKey = new EventKey();
            pageCloseKey.key = "page_close";
            pageCloseKey.Run(transUnit);
        }

        /// <summary>
        /// Target of the Yes button opened by EventPopupAddUnitSlot. The cubic balance is checked
        /// on the client before the extend request is sent.
        /// </summary>
        void EventConfirmAddUnitSlot(Transform transUnit, EventKey key)
        {
            if ((int)Info.jAccountInfo.m_nCubic < JData.Statics.m_nUnitLimitExtendCubic)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0449"));

                return;
            }

            JNetClient.Obj.UnitSlotExtend_REQ();
        }

        void EventPopupAddUnitSlot(Transform transUnit, EventKey key)
        {
		    // The message shows the cubic cost and the maximum number of extendable slots, both
		    // read from JData.Statics.
		    string msgString = Strings.GetSTR("UI0680", JData.Statics.m_nUnitLimitExtendCubic.ToString(), JData.Statics.m_byUnitMaxExtendSlot.ToString());
            
            JPage.obj.MsgBoxYesorNo(msgString, "confirm_add_unit_slot");
        }

        void EventUnitChangeSort(Transform transUnit, EventKey key)
        {
            // The sort button must be a direct child of the object holding UnitInvenList.
            // Otherwise only a warning is logged.
            UnitInvenList unitList = transUnit.parent.GetComponent<UnitInvenList>();

            if (unitList == null)
            {
                Debug.LogWarning("Invalid position UnitInvenList sort Button");
                return;
            }

            // Each press flips the sort direction and rebuilds the inventory list.
            unitList.sortDesc = !unitList.sortDesc;
            unitList.RefreshUnitInven();
        }

        /// <summary>
        /// Enters representative-change mode only from the normal state. From any other state,
        /// including that mode itself, it returns to normal, so the button acts as a toggle.
        /// </summary>
        void EventChangeRepresentState(Transform transUnit, EventKey key)
        {
            if (Info.pgUnitList.GetState() != FramePartySlot.EState.eChangeRepresentUnit
             && Info.pgUnitList.GetState() == FramePartySlot.EState.eNormal)
            {
                JPage.obj.PageParty_State(FramePartySlot.EState.eChangeRepresentUnit);
            }
            else
            {
                JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
            }
        }

        /// <summary>
        /// cmds[0] must be the chosen unit's UID as digits. It is sent without client-side checks.
        /// </summary>
        void EventChangeRepresentUnitConfirm(Transform transUnit, EventKey key)
        {
            JNetClient.Obj.RepresentUnitUpdate_REQ(long.Parse(key.cmds[0]));
        }

        /// <summary>
        /// Checks run in this order: selection, lineup, representative, record, table, then grade
        /// and upgrade limits. A passing unit gets a Yes/No prompt whose button fires
        /// "unit_reincarnation_confirm".
        /// </summary>
        void EventUnitReincarnation(Transform transUnit, EventKey key)
        {
            if (Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0176"));

                return;
            }

            long selSkyUid = Info._selectedUnitUID;

            if (Info.IsLineupUnit(selSkyUid))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0810"));

                return;
            }

            if (selSkyUid == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0811"));

                return;
            }

            // A missing record or table row returns without any message.
            JUnitInfo jUnitInfo;
            if (!Info.jAccountInfo.m_dictUnit.TryGetValue(selSkyUid, out jUnitInfo)) 
            {
                return;
            }

            JDictUnitInfo tbUnit = JData.GetUnitInfo(jUnitInfo.m_sUnitID);
            
            if (tbUnit == null)
            {
                return;
            }

            // Both limits must be met. For example, with limits grade 5 and upgrade 3, a unit at
            // grade 5 but upgrade 2 is refused, and the message shows both limits.
            bool unitCond = false;

            byte limitGrade = Info.byLimitReincarnationUnitGrade;
            byte limitUpgLv = Info.byLimitReincarnationUnitUpgLv;

            if (tbUnit.m_byGrade < limitGrade)
            {
                unitCond = true;
            }

            if ((byte)jUnitInfo.m_byUpgLv < limitUpgLv)
            {
                unitCond = true;
            }

            if (unitCond)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0812", limitGrade.ToString(), limitUpgLv.ToString()));

                return;
            }
            
            // The class name key is looked up by the table class value used as an index into
            // Stat.codeClassName, then localized.
            string unitClassName = Strings.GetSTR(Stat.codeClassName[(int)tbUnit.m_eClass]);
            JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0813", unitClassName, tbUnit.m_strName), "unit_reincarnation_confirm");
        }

        /// <summary>
        /// Sends the request for the currently selected unit without repeating the checks, so the
        /// selection must not change between prompt and confirm.
        /// </summary>
        void EventUnitReincarnationConfirm(Transform transUnit, EventKey key)
        {
            JNetClient.Obj.UnitReincarnation_REQ(Info._selectedUnitUID);
        }

        /// <summary>
        /// Checks the same way as reincarnation (selection, lineup, representative, record, table),
        /// then a minimum grade and free inventory space, before opening PopupDecompose.
        /// </summary>
        void EventUnitDecompose(Transform transUnit, EventKey key)
        {
            if (Info._selectedUnit == null)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0176"));

                return;
            }
            
            long selSkyUid = Info._selectedUnitUID;
            
            if (Info.IsLineupUnit(selSkyUid))
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0823"));
                return;
            }
            
            if (selSkyUid == Info.jAccountInfo.m_nRepresentUnitUID)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0824"));
                return;
            }

            JUnitInfo jUnitInfo;
            if (!Info.jAccountInfo.m_dictUnit.TryGetValue(selSkyUid, out jUnitInfo))
            {
                return;
            }

            JDictUnitInfo tbUnit = JData.GetUnitInfo(jUnitInfo.m_sUnitID);
            if (tbUnit == null)
            {
                return;
            }

            if (tbUnit.m_byGrade < Info.byLimitDecomposeGrade)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0825", Info.byLimitDecomposeGrade.ToString()));
                return;
            }

            // 재료 유닛 분해 이후 3마리(IG - 1, 랜덤1, IG)가 인벤에 들어가야 함을 고려
            //                                         현재 빈 슬롯     보다 3이 더 많으면
            if (JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count < 3)
            {
                // With an inventory cap of 200 and 198 units held, only 2 slots are free, so this
                // message is shown instead of the popup.
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_UNIT_NOT_ENOUGH"));
                return;
            }

            JPage.obj.OpenPopup("PopupDecompose");
        }

        /// <summary>
        /// Does nothing unless the decompose popup is registered in Info.puDecompose. Otherwise it
        /// disables that popup's button, plays the decompose mode of its animation and sends the
        /// request for the selected unit.
        /// </summary>
        void EventUnitDecomposeConfirm(Transform transUnit, EventKey key)
        {
            if (Info.puDecompose == null)
            {
                return;
            }

            Info.puDecompose.m_uiBtnMsg.ButtonEnable(false);
            Info.puDecompose.frmAbtUp.Play(FrameWaitAbilityUp.Mode.Decompose);

            JNetClient.Obj.UnitDecompose_REQ(Info._selectedUnitUID);
        }
    }
}
