/*
 * Extends the popup dispatcher for the tower scene with three keys. tower_ready checks the
 * remaining tower count, stores the floor from cmds[0] and opens PopupTowerReady. change_party_idx
 * steps the selected party left or right with wraparound and refreshes that popup. tower_start
 * checks the selected party, the floor data and space for the reward, then requests the floor
 * stored by tower_ready. Info carries the party index and floor between these calls.
 */
using JClass;
using System;
using System.Collections.Generic;
using UnityEngine;
using Message_Info;

namespace EventSys
{
    public class DispatcherTower : DispatcherPopup
    {
		protected override void Awake()
        {
            base.Awake();
            _init();
        }

        private void _init()
        {
            EventKey.RegisterRunable("tower_start", EventTowerStart);
            EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
            EventKey.RegisterRunable("tower_ready", EventTowerReady);
        }

        protected override void Start()
        {
            base.Start();
			ContainerSys.MusicContainer.single.Play( ContainerSys.MusicContainer.MusicName.Serious);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            EventKey.UnregisterRunable("tower_start");
            EventKey.UnregisterRunable("change_party_idx");
            EventKey.UnregisterRunable("tower_ready");
        }

		/// <summary>
		/// The checks run in order (party exists, party not empty, floor data, reward data,
		/// inventory space), and the first one to fail shows its message and stops.
		/// </summary>
		private void EventTowerStart(Transform transUnit, EventKey key) {
            Dictionary<long, JUnitDequeInfo> infoDequeUnit;
            if ( Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out infoDequeUnit) == false ) {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0241") );
                return;
            }

            if ( infoDequeUnit.Count <= 0 ) {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0242") );
                return;
            }

			JDict.JDictTowerDungeonInfo jTowerDungeonInfo ;
			if ( JData.Dungeon.GetTowerDungeon(Info.m_sSelectTowerFloor, out jTowerDungeonInfo) == false ) {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0754") );
                return;
            }
			
			// The first-clear reward applies unless m_sCurTowerFloor is above the selected floor.
			// Example: 12 and 10 gives the repeat reward, while 12 and 12 gives first-clear.
			bool bFristClear = true;
			if ( Info.m_sCurTowerFloor > Info.m_sSelectTowerFloor ) {
				bFristClear = false;
			}
			
            JDict.JDictTowerRewardInfo jTowerReward;
			if ( jTowerDungeonInfo.m_dictTowerRewardInfo.TryGetValue(bFristClear,out jTowerReward) == false ) {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0754") );
                return;
			}

            // Unit coupon rewards, including the enum range eUnitCoupon_Devil through
            // eUnitCoupon_Priest, need a free unit slot; the range test depends on those enum
            // values being contiguous.
            if (jTowerReward.m_eRewardType == JClass.EMoneyType.eUnitCoupon ||
                ( jTowerReward.m_eRewardType >= JClass.EMoneyType.eUnitCoupon_Devil && jTowerReward.m_eRewardType <= JClass.EMoneyType.eUnitCoupon_Priest)) {
                if ( Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN ) {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                    return;
                }
            }
            
			// Item coupon rewards, eItemCoupon_Armor through eItemCoupon_Wand, need a free item
			// slot in the same way.
			if ( jTowerReward.m_eRewardType == JClass.EMoneyType.eItemCoupon ||
                ( jTowerReward.m_eRewardType >= JClass.EMoneyType.eItemCoupon_Armor && jTowerReward.m_eRewardType <= JClass.EMoneyType.eItemCoupon_Wand)) {
                if ( Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN ) {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0013")));
                    return;
                }
			}
			
			JNetSys.JNetClient.Obj.TowerStart_REQ( Info.m_sSelectTowerFloor );
        }

        /// <summary>
        /// Example with 3 lineups: right from 2 gives 3, which wraps to 0. Left from 0 makes the
        /// byte wrap to 255, which is caught and set to 2.
        /// </summary>
        private void EventChangePartyIdx(Transform transUnit, EventKey key)
		{
			if ( key.cmds[0] == "right" ) {
				Info.m_byteSelectedParty++;
				if ( Info.m_byteSelectedParty >= Info.byMaxLineupCount ) {
					Info.m_byteSelectedParty = 0;
				}
			}
			else if ( key.cmds[0] == "left" ) {
				Info.m_byteSelectedParty --;
				if ( Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255 ) {
					Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount-1);
				}
			}

			if ( Info.puTowerReady != null ) {
				Info.puTowerReady.RefreshPartyInfo();
			}
		}

        private void EventTowerReady(Transform transUnit, EventKey key)
		{
            if ( Info.jAccountInfo.m_sTowerCount <= 0 ) {
                SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("eFRET_TOWER_COUNT_NOT_ENOUGH") );
                return;
            }

			// Int16.Parse throws on a non-numeric floor cmd.
			Info.m_sSelectTowerFloor = Int16.Parse(key.cmds[0]);
			SceneSys.JPage.obj.OpenPopup( "PopupTowerReady" );
		}
    }
}
