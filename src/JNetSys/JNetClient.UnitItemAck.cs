/*
 * Applies server acknowledgements for party lineups, shop draws, unit and item growth, equipment,
 * boss lists and slot counts to the client's account state in Info. Each handler decodes its event
 * with a chained Get sequence, and that order must match the field layout of the reply. It then
 * updates dictionaries such as m_dictUnit, m_dictItem, m_dictItemEquip and m_dictUnitBook, and
 * refreshes whichever page or popup is open. Several handlers subtract the reply's balance from
 * the balance still held in jAccountInfo to add the amount spent to achievement counters in
 * PlayerPrefs, so that step sits ahead of the SetMoney or GUI refresh call. Growth handlers report
 * completion through the Info.frmWaitAbtUp flags, and the show queues are filled before the result
 * popup is opened.
 */
using UnityEngine;
using JDefine;
using JEvtSys;
using UtilSys;
using ContainerSys;
using System.Collections.Generic;
using SceneSys;
using JClass;

namespace JNetSys
{
	partial class JNetClient : JEvtMapper
	{
		/// <summary>
		/// Places a unit into a party slot, optionally makes it leader, and forwards the slot data
		/// to the unit list page, or to the challenge page while the Challenge scene is active.
		/// </summary>
		protected JError OnUnitDequeInsert_ACK(JEvent jEvt)
		{
			// Defaults stay in place for any field the reply does not overwrite; -1 marks a
			// missing UID throughout this handler.
			byte bySlot = 0;
			long nBaseUnitUID = -1;
			byte byTeamSlot = 0;
			long lnUnitUID = -1;
			byte byPartyTeamSlot = 0;
			bool bSet = false;
			long nOrigUnitUID = -1;

			jEvt.Read()
				.Get(ref bySlot)
				.Get(ref nBaseUnitUID)
				.Get(ref byTeamSlot)
				.Get(ref lnUnitUID)
				.Get(ref byPartyTeamSlot)
				.Get(ref bSet)
				.Get(ref nOrigUnitUID);

			// When the reply gives no placed UID but does give the original one, the original UID
			// is used. For example, lnUnitUID -1 with nOrigUnitUID 42 continues with 42.
			if (lnUnitUID == -1 && nOrigUnitUID != -1)
			{
				lnUnitUID = nOrigUnitUID;
			}
			// The leader is set only when the reply asks for it and the unit is not already in the
			// current lineup.
			if (bSet && !Info.IsCurLineupUnit(lnUnitUID))
			{
				Info.SetLeader(bySlot, lnUnitUID);
			}

			// Outside the Challenge scene a missing unit list page is logged as an error. Inside
			// the Challenge scene a missing challenge page is skipped without a log entry.
			if (SceneMgr.single.GetState() != SceneMgr.EState.Challenge)
			{
				if (Info.pgUnitList != null)
				{
					Info.pgUnitList.OnUnitDequeACK(bySlot, byPartyTeamSlot, lnUnitUID, byTeamSlot, nBaseUnitUID);
					// The party-creation achievement is updated only on this branch, so a
					// placement made in the Challenge scene does not update it.
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.ePARTY_CREATE);
				}
				else
					Debug.LogError("ACK arrived Invalid page " + JPage.obj.GetCurPageName());
			}
			else
			{
				if (Info.pgChallenge != null)
				{
					Info.pgChallenge.OnUnitDequeACK(bySlot, byPartyTeamSlot, lnUnitUID, byTeamSlot, nBaseUnitUID);
				}
			}

			// The tutorial check runs on every placement, whichever page handled it.
			JTuto.obj.Check(JDict.ETutoCheck.ePartyJoin, string.Empty);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Clears every party slot for the given base unit by calling the leave handler with slot 0
		/// and the all-slots flag set to true.
		/// </summary>
		protected JError OnUnitAllDequeDelete_ACK(JEvent jEvt)
		{
			long nBaseUnitUID = -1;
			jEvt.Read()
				.Get(ref nBaseUnitUID);

			
			if (Info.pgUnitList != null)
			{
				Info.pgUnitList.OnLeavePartyACK(0, nBaseUnitUID, true);
			}
			else
				Debug.LogError("ACK arrived Invalid page " + JPage.obj.GetCurPageName());
			
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Removes one unit from a team slot, using the same routing as the insert handler: the
		/// challenge page in the Challenge scene, otherwise the unit list page.
		/// </summary>
		protected JError OnUnitDequeDelete_ACK(JEvent jEvt)
		{
			long nBaseUnitUID = -1;
			byte byTeamSlot = 0;

			jEvt.Read()
				.Get(ref nBaseUnitUID)
				.Get(ref byTeamSlot);
			
			if (SceneMgr.single.GetState() != SceneMgr.EState.Challenge)
			{
				if (Info.pgUnitList != null)
				{
					Info.pgUnitList.OnLeavePartyACK(byTeamSlot, nBaseUnitUID, false);
				}
				else
					Debug.LogError("ACK arrived Invalid page " + JPage.obj.GetCurPageName());
			}
			else
			{
				if (Info.pgChallenge != null)
				{
					Info.pgChallenge.OnLeavePartyACK(byTeamSlot, nBaseUnitUID);
				}
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Adds a single drawn unit to the account, shows it in the buy popup, and applies the new
		/// balance of the currency used.
		/// </summary>
		protected JError OnUnitRandomBuy_ACK(JEvent jEvt)
		{
			JUnitInfo jUnitInfo = new JUnitInfo();
			byte type = 0;
			int gain = 0;

			jEvt.Read()
				.Get(ref jUnitInfo)
				.Get(ref type)
				.Get(ref gain);

			// Dictionary.Add throws if the UID is already present, so each reply must carry a unit
			// UID the client does not hold yet.
			Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
			// The queue is cleared before the unit is enqueued, so the popup opened next has only
			// this draw to show.
			Info.m_qUnitShowMsgBox.Clear();
			Info.m_qUnitShowMsgBox.Enqueue(jUnitInfo);
			JPage.obj.OpenPopup("PopupBuyUnit");

			short unitId = (short)jUnitInfo.m_sUnitID;
			// A newly seen unit ID enters the unit book with the flag false; IDs already present
			// keep their flag.
			if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitId))
			{
				Info.jAccountInfo.m_dictUnitBook.Add(unitId, false);
			}

			if (AndroidGooglePlus.Obj.IsValid())
			{
				// PlayerPrefs.GetInt returns 0 for a missing key, so the first purchase stores 1.
				int iValue = PlayerPrefs.GetInt("google_ach_shop_buy_unit") + 1;
				PlayerPrefs.SetInt("google_ach_shop_buy_unit", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSHOP_BUY_UNIT, iValue);

				if (type == (byte)JClass.EMoneyType.eCubic)
				{
					// The value in gain is treated as the balance after the purchase, so the
					// current balance minus gain is the amount spent. For example, 500 cubic held
					// and gain 350 adds 150. A negative difference is clamped to 0.
					int spendCubic = (int)Info.jAccountInfo.m_nCubic - gain;
					if (spendCubic < 0)
						spendCubic = 0;
					iValue = PlayerPrefs.GetInt("google_ach_spend_cubic") + spendCubic;
					PlayerPrefs.SetInt("google_ach_spend_cubic", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, iValue);
				}
				else if (type == (byte)JClass.EMoneyType.eGold)
				{
					int spendGold = (int)Info.jAccountInfo.m_nGold - gain;
					if (spendGold < 0)
						spendGold = 0;
					iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
					PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);
				}
			}

			// The balance is replaced only after the spend has been computed from the old balance
			// held in jAccountInfo.
			Info.SetMoney((JClass.EMoneyType)type, gain);

			return JError.eFRET_OK;
		}
		/// <summary>
		/// Tutorial version of the single unit draw: it records the unit and shows it, but the
		/// reply carries no currency fields, so no balance or spend counter changes.
		/// </summary>
		protected JError OnUnitRandomBuyTuto_ACK(JEvent jEvt)
		{
			JUnitInfo jUnitInfo = new JUnitInfo();
			
			jEvt.Read()
				.Get(ref jUnitInfo);
			
			Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
			Info.m_qUnitShowMsgBox.Clear();
			Info.m_qUnitShowMsgBox.Enqueue(jUnitInfo);
			JPage.obj.OpenPopup("PopupBuyUnit");
			short unitId = (short)jUnitInfo.m_sUnitID;
			if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitId))
			{
				Info.jAccountInfo.m_dictUnitBook.Add(unitId, false);
			}

			// The request and reply flags are switched only while the shop tutorial is running.
			if(JTuto.obj.isShopTutorial)
			{
				//--쿼리 수신
				Info.bOnTutorialUnitBuyReq = false;
				//--응답 도착
				Info.bOnTutorialUnitBuyAck = true;
			}
			
			return JError.eFRET_OK;
		}
		/// <summary>
		/// Adds a batch of drawn units, which are always paid in cubic, and marks the account's
		/// first ten-unit draw as done.
		/// </summary>
		protected JError OnUnitRandomBuyTen_ACK(JEvent jEvt)
		{
			List<JUnitInfo> lstJUnitInfo = new List<JUnitInfo>();
			int gain = 0;

			jEvt.Read()
				.Get(ref lstJUnitInfo)
				.Get(ref gain);

			// The show queue is emptied once, and then every unit in the batch is appended to it
			// so the popup can present them all.
			Info.m_qUnitShowMsgBox.Clear();
			Info.jAccountInfo.m_bFirstUnitTenBuy = true;
			// The shop icon for the first ten-unit draw is refreshed only if the shop page is
			// loaded; the account flag is set in either case.
			if (Info.pgShop != null)
			{
				Info.pgShop.RefreshFirstUnitTenBuyIcon();
			}

			foreach (JUnitInfo unitInfo in lstJUnitInfo)
			{
				// A UID that is already present makes Add throw partway through the loop, leaving
				// earlier units added.
				Info.jAccountInfo.m_dictUnit.Add(unitInfo.m_nUnitUID, unitInfo);
				Info.m_qUnitShowMsgBox.Enqueue(unitInfo);
				short unitId = (short)unitInfo.m_sUnitID;
				if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitId))
				{
					Info.jAccountInfo.m_dictUnitBook.Add(unitId, false);
				}
			}

			if (AndroidGooglePlus.Obj.IsValid())
			{
				// The purchase counter increases by the batch size. For example, a reply with 10
				// units raises 5 to 15.
				int iValue = PlayerPrefs.GetInt("google_ach_shop_buy_unit") + lstJUnitInfo.Count;
				PlayerPrefs.SetInt("google_ach_shop_buy_unit", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSHOP_BUY_UNIT, iValue);

				// Only the cubic spend is tracked here, because this path reads no currency type.
				int spendCubic = (int)Info.jAccountInfo.m_nCubic - gain;
				if (spendCubic < 0)
					spendCubic = 0;
				iValue = PlayerPrefs.GetInt("google_ach_spend_cubic") + spendCubic;
				PlayerPrefs.SetInt("google_ach_spend_cubic", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, iValue);
			}

			JPage.obj.OpenPopup("PopupBuyUnit");
			// Here the new cubic value goes to the GUI refresh, not to SetMoney as in the single
			// draw.
			GUIMgr.single.RefreshCubic(gain);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Adds one drawn item to the account, shows it in the item buy popup, and applies the new
		/// balance of the currency used.
		/// </summary>
		protected JError OnItemRandomBuy_ACK(JEvent jEvt)
		{
			JItemInfo jItemInfo = new JItemInfo();
			byte type = 0;
			int gain = 0;

			jEvt.Read()
				.Get(ref jItemInfo)
				.Get(ref type)
				.Get(ref gain);

			Info.jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);

			// The queue is cleared so that the popup opened next shows only this item.
			Info.m_qItemShowMsgBox.Clear();
			Info.m_qItemShowMsgBox.Enqueue(jItemInfo);
			JPage.obj.OpenPopup("PopupShopItemBuy");

			if (AndroidGooglePlus.Obj.IsValid())
			{
				int iValue = PlayerPrefs.GetInt("google_ach_shop_buy_item") + 1;
				PlayerPrefs.SetInt("google_ach_shop_buy_item", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSHOP_BUY_ITEM, iValue);

				if (type == (byte)JClass.EMoneyType.eCubic)
				{
					// Same spend rule as the unit draw. For example, 2000 gold held and gain 1800
					// adds 200 to the gold counter.
					int spendCubic = (int)Info.jAccountInfo.m_nCubic - gain;
					if (spendCubic < 0)
						spendCubic = 0;
					iValue = PlayerPrefs.GetInt("google_ach_spend_cubic") + spendCubic;
					PlayerPrefs.SetInt("google_ach_spend_cubic", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, iValue);
				}
				else if (type == (byte)JClass.EMoneyType.eGold)
				{
					int spendGold = (int)Info.jAccountInfo.m_nGold - gain;
					if (spendGold < 0)
						spendGold = 0;
					iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
					PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);
				}
			}

			Info.SetMoney((JClass.EMoneyType)type, gain);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Adds a batch of drawn items paid in cubic, queues them all for display, and then sets
		/// the cubic balance.
		/// </summary>
		protected JError OnItemRandomBuyTen_ACK(JEvent jEvt)
		{
			List<JItemInfo> lstJItemInfo = new List<JItemInfo>();
			int gain = 0;

			jEvt.Read()
				.Get(ref lstJItemInfo)
				.Get(ref gain);

			Info.m_qItemShowMsgBox.Clear();
			foreach (JItemInfo itemInfo in lstJItemInfo)
			{
				// Each item UID must be new to m_dictItem, or Add throws and the rest of the batch
				// is skipped.
				Info.jAccountInfo.m_dictItem.Add(itemInfo.m_nItemUID, itemInfo);
				Info.m_qItemShowMsgBox.Enqueue(itemInfo);
			}

			if (AndroidGooglePlus.Obj.IsValid())
			{
				int iValue = PlayerPrefs.GetInt("google_ach_shop_buy_item") + lstJItemInfo.Count;
				PlayerPrefs.SetInt("google_ach_shop_buy_item", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSHOP_BUY_ITEM, iValue);

				int spendCubic = (int)Info.jAccountInfo.m_nCubic - gain;
				if (spendCubic < 0)
					spendCubic = 0;
				iValue = PlayerPrefs.GetInt("google_ach_spend_cubic") + spendCubic;
				PlayerPrefs.SetInt("google_ach_spend_cubic", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, iValue);
			}

			// The popup opens after the balance is set, the reverse of the single item draw.
			Info.SetMoney(JClass.EMoneyType.eCubic, gain);
			JPage.obj.OpenPopup("PopupShopItemBuy");

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies the experience result of feeding material units to a base unit, removes the
		/// materials, and handles the first-time max-level reward.
		/// </summary>
		protected JError OnUnitGainExp_ACK(JEvent jEvt)
		{
			int iCost = 0;
			long nBaseUpgUnitUID = -1;
			int changedExp = 0;
			List<long> lstMatUnitUID = new List<long>();
			bool bFirstMaxLv = false;
			int iFirstMaxLvGetCubic = 0;
			jEvt.Read()
				.Get(ref iCost)
				.Get(ref nBaseUpgUnitUID)
				.Get(ref changedExp)
				.Get(ref lstMatUnitUID)
				.Get(ref bFirstMaxLv)
				.Get(ref iFirstMaxLvGetCubic);

			if (AndroidGooglePlus.Obj.IsValid())
			{
				// iCost is used as the gold balance after feeding: current gold minus iCost counts
				// as spent, clamped at 0.
				int spendGold = (int)Info.jAccountInfo.m_nGold - iCost;
				if (spendGold < 0)
					spendGold = 0;
				int iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
				PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);

				if (bFirstMaxLv == true)
				{
					// The max-level counter increases only when the reply flags this as the first
					// time reaching max level.
					iValue = PlayerPrefs.GetInt("google_ach_max_lv_unit") + 1;
					PlayerPrefs.SetInt("google_ach_max_lv_unit", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eMAX_LV_UNIT, iValue);
				}
			}

			GUIMgr.single.RefreshGold(iCost);
			// -1 stays in unit_id when the base unit is not found, and then the loop below matches
			// no unit ID.
			short unit_id = -1;
			JUnitInfo unit_info =new JUnitInfo();
			if(Info.jAccountInfo.m_dictUnit.TryGetValue(nBaseUpgUnitUID, out unit_info))
			{
				// The reply carries the unit's new experience total, not a delta, so it replaces
				// the stored value.
				unit_info.m_nUnitExp = (UtilSys.JInt)changedExp;
				unit_id = (short)unit_info.m_sUnitID;
				foreach (long nUID in lstMatUnitUID)
				{
					// Materials are removed only when the base unit exists; otherwise they stay in
					// the account and only an error is logged.
					Info.UnitRemove(nUID);
				}
				Info.m_listMatUnitUID.Clear();
			}
			else
			{
				Debug.LogError("invalid BaseUnitUID " + nBaseUpgUnitUID);
			}

			// Both flags are set even if the base unit was missing, so the waiting frame always
			// receives a result.
			Info.frmWaitAbtUp.success = true;
			Info.frmWaitAbtUp.get_result = true;

			if (bFirstMaxLv == true)
			{
				// Every owned copy of the same unit ID is marked as having reached max level for
				// the first time, not only the fed unit.
				foreach (var unit in Info.jAccountInfo.m_dictUnit)
				{
					if((short)unit.Value.m_sUnitID == unit_id)
					{
						Info.jAccountInfo.m_dictUnit[unit.Value.m_nUnitUID].m_bFirstMaxLv = true;
					}
				}

				// Despite its name, this is the new cubic balance minus the current one, which is
				// the cubic gained; the popup shows it as the reward. Example: new balance 170,
				// current balance 120 gives a displayed reward of 50.
				int spendCubic = iFirstMaxLvGetCubic - (int)Info.jAccountInfo.m_nCubic;

				// The cubic display is refreshed only for a positive value; 0 leaves it unchanged.
				if(0 < iFirstMaxLvGetCubic)
					GUIMgr.single.RefreshCubic(iFirstMaxLvGetCubic);

				Info.frmWaitAbtUp.first_maxlv = bFirstMaxLv;
				Info.frmWaitAbtUp.first_maxlv_unitUID = nBaseUpgUnitUID;
				Info.frmWaitAbtUp.first_maxlv_reward_cubic = spendCubic;

				// A book entry that already exists is replaced with the flag true. An ID with no
				// entry is not added here.
				if (Info.jAccountInfo.m_dictUnitBook.ContainsKey((short)unit_info.m_sUnitID))
				{
					Info.jAccountInfo.m_dictUnitBook.Remove((short)unit_info.m_sUnitID);
					Info.jAccountInfo.m_dictUnitBook.Add((short)unit_info.m_sUnitID, bFirstMaxLv);
				}
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Replaces two material units with the evolved unit, updates the evolution stone count,
		/// and opens the evolution result popup.
		/// </summary>
		protected JError OnUnitEvolution_ACK(JEvent jEvt)
		{
			JUnitInfo evlUnitInfo = new JUnitInfo();
			long matUnitUID1 = -1;
			long matUnitUID2 = -1;
			byte stoneAttr = 0;
			int iChangedCount = 0;

			jEvt.Read()
				.Get(ref evlUnitInfo)
				.Get(ref matUnitUID1)
				.Get(ref matUnitUID2)
				.Get(ref stoneAttr)
				.Get(ref iChangedCount);

			JUnitInfo jUnitInfo;
			// The material unit IDs are read before UnitRemove runs below, because after removal
			// the lookups would fail and the result popup would lack them.
			if (Info.UnitGetInfo(matUnitUID1, out jUnitInfo))
			{
				Info.UnitEvolMat1_showID = (short)jUnitInfo.m_sUnitID;
			}
			if (Info.UnitGetInfo(matUnitUID2, out jUnitInfo))
			{
				Info.UnitEvolMat2_showID = (short)jUnitInfo.m_sUnitID;
			}

			// The result is added before the materials are removed, and Add throws if its UID
			// already exists.
			Info.UnitEvolResult_showID = (short)evlUnitInfo.m_sUnitID;
			Info.jAccountInfo.m_dictUnit.Add(evlUnitInfo.m_nUnitUID, evlUnitInfo);
			Info.UnitRemove(matUnitUID1);
			Info.UnitRemove(matUnitUID2);
			// The stone count is overwritten with the reply's absolute count, and only for
			// attributes that already have an entry.
			if (Info.jAccountInfo.m_dictEvlStone.ContainsKey((JDict.EUnitAttr)stoneAttr))
			{
				Info.jAccountInfo.m_dictEvlStone[(JDict.EUnitAttr)stoneAttr] = (short)iChangedCount;
			}

			// The selection and material fields are reset so the evolution page starts empty, and
			// the result UID is kept for the popup.
			Info._selectedUnit = null;
			Info.UnitEvolMat1 = -1;
			Info.UnitEvolMat2 = -1;
			Info.UnitEvolResult = evlUnitInfo.m_nUnitUID;
			JPage.obj.OpenPopup("PopupUnitEvolutionResult");

			short unitId = (short)evlUnitInfo.m_sUnitID;
			if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitId))
			{
				Info.jAccountInfo.m_dictUnitBook.Add(unitId, false);
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Replaces two material items with the evolved item, applies the new balance for the cost
		/// currency, and signals the waiting frame.
		/// </summary>
		protected JError OnItemEvolution_ACK(JEvent jEvt)
		{
			long matUnitUID1 = -1;
			long matUnitUID2 = -1;
			JItemInfo evlItemInfo = new JItemInfo();
			byte bCost = 0;
			int iCost = 0;

			jEvt.Read()
				.Get(ref matUnitUID1)
				.Get(ref matUnitUID2)
				.Get(ref evlItemInfo)
				.Get(ref bCost)
				.Get(ref iCost);

			// Remove on a UID that is not present simply returns false, so missing materials do
			// not stop the handler.
			Info.jAccountInfo.m_dictItem.Add(evlItemInfo.m_nItemUID, evlItemInfo);
			Info.jAccountInfo.m_dictItem.Remove(matUnitUID1);
			Info.jAccountInfo.m_dictItem.Remove(matUnitUID2);
			Info.SetMoney((JClass.EMoneyType)bCost, iCost);

			Info._selectedItem = null;			
			Info.ItemEvolMat1 = -1;
			Info.ItemEvolMat2 = -1;
			Info.ItemEvolResult = evlItemInfo.m_nItemUID;

			// The result is appended without clearing the item show queue first, unlike the item
			// draw handlers.
			Info.m_qItemShowMsgBox.Enqueue(evlItemInfo);

			Info.frmWaitAbtUp.get_result = true;

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Stores a unit's new over-limit depth and removes the unit consumed as material.
		/// </summary>
		protected JError OnUnitOverLimit_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			byte byLimitDepth = 0;
			long nUnitUIDFeet = -1;

			jEvt.Read()
				.Get(ref nUnitUID)
				.Get(ref byLimitDepth)
				.Get(ref nUnitUIDFeet);

			Info.frmWaitAbtUp.get_result = true;

			JUnitInfo jUnitInfo = new JUnitInfo();
			// The depth is written only if the unit is found, but the material unit is removed
			// either way.
			if (Info.UnitGetInfo(nUnitUID, out jUnitInfo))
			{
				jUnitInfo.m_byOverLimit = (UtilSys.JByte)byLimitDepth;
			}


			Info.UnitRemove(nUnitUIDFeet);
			Info.m_nMatUnitUID = -1;
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Stores an item's new over-limit depth, removes the consumed material item, and clears
		/// the selected material UID.
		/// </summary>
		protected JError OnItemOverLimit_ACK(JEvent jEvt)
		{
			long nItemUID = -1;
			byte byLimitDepth = 0;
			long nUnitUIDItemFeet = -1;

			jEvt.Read()
				.Get(ref nItemUID)
				.Get(ref byLimitDepth)
				.Get(ref nUnitUIDItemFeet);

			JItemInfo jItemInfo = new JItemInfo();
			if (Info.ItemGetInfo(nItemUID, out jItemInfo))
			{
				jItemInfo.m_byOverLimit = (UtilSys.JByte)byLimitDepth;
			}

			Info.jAccountInfo.m_dictItem.Remove(nUnitUIDItemFeet);
			Info.matItemUID = -1;

			Info.frmWaitAbtUp.get_result = true;

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies an upgrade attempt: on success the level goes up by one, and in every case the
		/// failure bonus from the reply is stored and the material is consumed.
		/// </summary>
		protected JError OnUnitUpgrade_ACK(JEvent jEvt)
		{
			bool bSuccess = false;
			long baseUnitUID = -1;
			long matUnitUID = -1;
			int iCost = 0;
			float failBonus = 0.0f;

			jEvt.Read()
				.Get(ref bSuccess)
				.Get(ref baseUnitUID)
				.Get(ref matUnitUID)
				.Get(ref iCost)
				.Get(ref failBonus);

			JUnitInfo jUnitInfo = new JUnitInfo();
			if (Info.UnitGetInfo(baseUnitUID, out jUnitInfo))
			{
				// The level increases only if UnitCheckEnable still reports the Upgrade flag for
				// the unit, so a unit it no longer lists as upgradable keeps its level.
				if (bSuccess && (Info.UnitCheckEnable(baseUnitUID, EChkFlag.Upgrade) & EChkFlag.Upgrade) != 0)
				{
					jUnitInfo.m_byUpgLv++;
				}
				jUnitInfo.m_fUpgFailBonus = failBonus;
			}

			if (AndroidGooglePlus.Obj.IsValid())
			{
				// The attempt counter increases on failure as well as on success.
				int iValue = PlayerPrefs.GetInt("google_ach_upgrade_unit") + 1;
				PlayerPrefs.SetInt("google_ach_upgrade_unit", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eUPGRADE_UNIT, iValue);

				// As in the other growth handlers, iCost is compared with the current gold, and a
				// positive difference counts as spent.
				int spendGold = (int)Info.jAccountInfo.m_nGold - iCost;
				if (spendGold < 0)
					spendGold = 0;
				iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
				PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);
			}

			Info.UnitRemove(matUnitUID);
			GUIMgr.single.RefreshGold(iCost);
			Info.m_nMatUnitUID = -1;

			// success mirrors the reply, while get_result tells the waiting frame that a reply has
			// arrived.
			Info.frmWaitAbtUp.success = bSuccess;
			Info.frmWaitAbtUp.get_result = true;

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Item counterpart of the unit upgrade: it raises the level on success when
		/// ItemCheckEnable still allows it, stores the failure bonus and removes the material item.
		/// </summary>
		protected JError OnItemUpgrade_ACK(JEvent jEvt)
		{
			bool bSuccess = false;
			long itemUID = -1;
			long matUnitUID = -1;
			int iCost = 0;
			float failBonus = 0.0f;

			jEvt.Read()
				.Get(ref bSuccess)
				.Get(ref itemUID)
				.Get(ref matUnitUID)
				.Get(ref iCost)
				.Get(ref failBonus);

			JItemInfo jItemInfo = new JItemInfo();
			if (Info.ItemGetInfo(itemUID, out jItemInfo))
			{
				if (bSuccess && (Info.ItemCheckEnable(itemUID, EChkFlag.Upgrade) & EChkFlag.Upgrade) != 0)
				{
					jItemInfo.m_byUpgLv++;
				}
				jItemInfo.m_fUpgFailBonus = failBonus;
			}

			if (AndroidGooglePlus.Obj.IsValid())
			{
				int iValue = PlayerPrefs.GetInt("google_ach_upgrade_item") + 1;
				PlayerPrefs.SetInt("google_ach_upgrade_item", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eUPGRADE_ITEM, iValue);

				int spendGold = (int)Info.jAccountInfo.m_nGold - iCost;
				if (spendGold < 0)
					spendGold = 0;
				iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
				PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);
			}

			Info.jAccountInfo.m_dictItem.Remove(matUnitUID);
			GUIMgr.single.RefreshGold(iCost);
			Info.matItemUID = -1;

			Info.frmWaitAbtUp.success = bSuccess;
			Info.frmWaitAbtUp.get_result = true;

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Equips an item into slot byIdx (0 for the weapon slot, any other value for the accessory
		/// slot) of the owner keyed by nWeponItem_UID, first detaching it from any previous owner.
		/// </summary>
		protected JError OnItemEquipInsert_ACK(JEvent jEvt)
		{
			long nWeponItem_UID = -1;
			long nArmorItem_UID = -1;
			byte byIdx = 0;
			long nEquipDelItemUID = -1;
			int iCost = 0;
			jEvt.Read()
				.Get(ref nWeponItem_UID)
				.Get(ref nArmorItem_UID)
				.Get(ref byIdx)
				.Get(ref nEquipDelItemUID)
				.Get(ref iCost);

			// iCost is handled as the new gold balance. A negative value or a value equal to the
			// current gold means no charge, which skips both the counter and the GUI refresh.
			if (iCost >= 0 && iCost != Info.GetMoney(JClass.EMoneyType.eGold))
			{
				if (AndroidGooglePlus.Obj.IsValid())
				{
					int spendGold = (int)Info.jAccountInfo.m_nGold - iCost;
					if (spendGold < 0)
						spendGold = 0;
					int iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
					PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);
				}
				
				GUIMgr.single.RefreshGold(iCost);
			}

			JItemInfo jItemInfo = new JItemInfo();
			if (Info.jAccountInfo.m_dictItem.TryGetValue(nArmorItem_UID, out jItemInfo))
			{
				// If the item was already equipped, the slot named by byIdx is cleared in the
				// previous owner's entry, and that entry is dropped once both slots are -1.
				if (jItemInfo.m_nEquipUnitUID != -1)
				{
					bool bSetUnit = false;
					JItemEquipUID jItemEquip = new JItemEquipUID();
					if (Info.jAccountInfo.m_dictItemEquip.TryGetValue(jItemInfo.m_nEquipUnitUID, out jItemEquip))
					{
						if (byIdx == 0)
						{
							jItemEquip.m_nWeaponUID = -1;
						}
						else
						{
							jItemEquip.m_nAccessoryUID = -1;
						}
						if (jItemEquip.m_nWeaponUID == -1 && jItemEquip.m_nAccessoryUID == -1)
						{
							bSetUnit = true;
						}
					}

					if (bSetUnit)
					{
						Info.jAccountInfo.m_dictItemEquip.Remove(jItemInfo.m_nEquipUnitUID);
					}
				}

				// The item's owner becomes nWeponItem_UID, the same value that keys the
				// m_dictItemEquip entry updated below.
				jItemInfo.m_nEquipUnitUID = nWeponItem_UID;
			}
			else
			{
				Debug.LogError("Invalid ItemEquipInsert_ACK \nUnitUID:" + nWeponItem_UID + "\nnEquipItem: " + nArmorItem_UID + "\nIdx: " + byIdx + "\nnEquipDelItemUID: " + nEquipDelItemUID);
				
			}

			JItemEquipUID jNewItemEquip = new JItemEquipUID();
			// An existing entry is updated in place; otherwise a new entry is created with only
			// the chosen slot set, leaving the other slot at the JItemEquipUID default.
			if (Info.jAccountInfo.m_dictItemEquip.TryGetValue(nWeponItem_UID, out jNewItemEquip))
			{
				if (byIdx == 0)
				{
					jNewItemEquip.m_nWeaponUID = nArmorItem_UID;
				}
				else
				{
					jNewItemEquip.m_nAccessoryUID = nArmorItem_UID;
				}
			}
			else
			{
				jNewItemEquip = new JItemEquipUID();
				if (byIdx == 0)
				{
					jNewItemEquip.m_nWeaponUID = nArmorItem_UID;
				}
				else
				{
					jNewItemEquip.m_nAccessoryUID = nArmorItem_UID;
				}
				Info.jAccountInfo.m_dictItemEquip.Add(nWeponItem_UID, jNewItemEquip);
			}

			// The item pushed out of the slot, if any, is marked as having no owner. Its UID is
			// not cleared from any equip entry here, because the new item has already taken the
			// slot.
			if (nEquipDelItemUID != -1)
			{
				JItemInfo jDelItemInfo = new JItemInfo();
				if (Info.jAccountInfo.m_dictItem.TryGetValue(nEquipDelItemUID, out jDelItemInfo))
				{
					jDelItemInfo.m_nEquipUnitUID = -1;
				}
			}

			// The page refresh, effect, sound and tutorial check run only when the item page
			// component exists; the data changes above are applied either way.
			PageItem pgItem = JPage.obj.GetPageComponent<PageItem>();
			if (pgItem != null)
			{
				pgItem.ChangeStateNormal();
				pgItem.OnFocus();
				pgItem.PlayEquipEffect(nWeponItem_UID, nArmorItem_UID, "clickenter");
				SoundContainer.single.Play("equip");
				JTuto.obj.Check(JDict.ETutoCheck.eItemEquip, string.Empty);
			}
			else
			{
				Debug.LogError("Invalid Page Request!");
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Unequips one item: the matching weapon or accessory field in its owner's entry is reset
		/// to -1, and the item's owner is cleared.
		/// </summary>
		protected JError OnItemEquipDelete_ACK(JEvent jEvt)
		{
			long nUnEquipUID = -1;
			int iCost = 0;
			jEvt.Read()
				.Get(ref nUnEquipUID)
				.Get(ref iCost);

			// Same charge rule as equipping: a non-negative iCost that differs from the current
			// gold is taken as the new balance.
			if (iCost >= 0 && iCost != Info.GetMoney(JClass.EMoneyType.eGold))
			{
				if (AndroidGooglePlus.Obj.IsValid())
				{
					int spendGold = (int)Info.jAccountInfo.m_nGold - iCost;
					if (spendGold < 0)
						spendGold = 0;
					int iValue = PlayerPrefs.GetInt("google_ach_spend_gold") + spendGold;
					PlayerPrefs.SetInt("google_ach_spend_gold", iValue);
					JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, iValue);
				}

				GUIMgr.single.RefreshGold(iCost);
			}

			JItemInfo jItemInfo = new JItemInfo();
			if (Info.ItemGetInfo(nUnEquipUID, out jItemInfo))
			{
				JItemEquipUID jItemEquip = new JItemEquipUID();
				if (Info.jAccountInfo.m_dictItemEquip.TryGetValue(jItemInfo.m_nEquipUnitUID, out jItemEquip))
				{
					// The weapon slot is checked first; if neither slot holds the UID, the entry
					// is left as it is, but the item's owner is still cleared.
					if (jItemEquip.m_nWeaponUID == nUnEquipUID)
					{
						jItemEquip.m_nWeaponUID = -1;
					}
					else if (jItemEquip.m_nAccessoryUID == nUnEquipUID)
					{
						jItemEquip.m_nAccessoryUID = -1;
					}
				}
				jItemInfo.m_nEquipUnitUID = -1;
			}

			PageItem pgItem = JPage.obj.GetPageComponent<PageItem>();
			if (pgItem != null)
			{
				pgItem.ChangeStateNormal();
				pgItem.OnFocus();
				SoundContainer.single.Play("dequip");
			}
			else
			{
				Debug.LogError("Invalid Page Request!");
			}

			return JError.eFRET_OK;
		}
		/// <summary>
		/// Replaces the whole boss list, clears the current boss selection, rebuilds the expiry
		/// times, and reopens the boss ready popup when a reserved boss is still listed.
		/// </summary>
		protected JError OnBossGetList_ACK(JEvent jEvt)
		{
			Dictionary<long, JClass.JBossListInfo> dicBossList = new Dictionary<long, JClass.JBossListInfo>();
			List<long> lstReward = new List<long>();
			int iRefreshCount = 0;
			int longNextRefreshTime = 0;
			jEvt.Read()
				.Get(ref dicBossList)
				.Get(ref lstReward)
				.Get(ref iRefreshCount)
				.Get(ref longNextRefreshTime);

			Info.m_nCurSelectedBossUID = -1;
			Info.m_sCurSelectedBossDunID = -1;
			// The old dictionary is emptied before the reference is replaced by the freshly
			// decoded one, so the remaining-time map below is rebuilt from the new list only.
			Info.m_dicBossList.Clear();
			Info.m_dicBossList = dicBossList;
			Info.m_dicBossRemainTime.Clear();
			foreach (var info in Info.m_dicBossList)
			{
				// Each expiry is stored as an absolute timeSinceLevelLoad value. For example, 300
				// seconds remaining, received at 12.5, is stored as 312.5.
				Info.m_dicBossRemainTime.Add(info.Key, info.Value.m_nRemainTime + Time.timeSinceLevelLoad);
			}

			List<JClass.JBossListInfo> lstBossInfo = new List<JClass.JBossListInfo>();
			foreach (var info in dicBossList)
			{
				lstBossInfo.Add(info.Value);
			}

			if (Info.pgPVEList != null)
			{
				Info.pgPVEList.SetRefreshBossListTime(longNextRefreshTime, iRefreshCount);
				Info.pgPVEList.SetRewardList(lstReward);
				Info.pgPVEList.RefreshBossList(lstBossInfo);
			}

			// The popup opens only if a boss was reserved, that boss is still in the new list, and
			// the current dungeon type is the boss dungeon.
			if(Info.m_nReserveBossUID != -1
				&& Info.m_dicBossList.ContainsKey(Info.m_nReserveBossUID)
				&& Info.m_eCurDunType == JDict.EDunType.eDunBoss)
			{
				JPage.obj.OpenPopup("PopupBossReady");
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Adds one summoned boss and its expiry time; Add throws if its UID is already present in
		/// either dictionary.
		/// </summary>
		protected JError OnBossSummon_ACK(JEvent jEvt)
		{
			JClass.JBossListInfo jBossListInfo = new JClass.JBossListInfo();
			List<long> lstReward = new List<long>();
			jEvt.Read()
				.Get(ref jBossListInfo)
				.Get(ref lstReward);

			Info.m_dicBossList.Add(jBossListInfo.m_nBossUID, jBossListInfo);
			Info.m_dicBossRemainTime.Add(jBossListInfo.m_nBossUID, jBossListInfo.m_nRemainTime + Time.timeSinceLevelLoad);

			if (Info.pgPVEList != null)
			{
				Info.pgPVEList.AddBossList(jBossListInfo, lstReward);
				Info.pgPVEList.SetSummonTime(JData.Statics.m_sBossSummonTime * 60); //분->초로 변환
			}

			JTuto.obj.Check(JDict.ETutoCheck.eBossSummon, string.Empty);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Stores the new unit slot limit and cubic value from the reply and refreshes the party
		/// page.
		/// </summary>
		protected JError OnUnitSlotExtend_ACK(JEvent jEvt)
		{
			byte byUnitLimitCount = 0;
			int nCubic = 0;
			jEvt.Read()
				.Get(ref byUnitLimitCount)
				.Get(ref nCubic);

			Info.jAccountInfo.m_byUnitLimitCount = byUnitLimitCount;
			GUIMgr.single.RefreshCubic(nCubic);
			JPage.obj.PageParty_Refresh();

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Stores the new item slot limit and cubic value, and refreshes the item page only if it
		/// is loaded.
		/// </summary>
		protected JError OnItemSlotExtend_ACK(JEvent jEvt)
		{
			byte byItemLimitCount = 0;
			int nCubic = 0;
			jEvt.Read()
				.Get(ref byItemLimitCount)
				.Get(ref nCubic);

			Info.jAccountInfo.m_byItemLimitCount = byItemLimitCount;
			GUIMgr.single.RefreshCubic(nCubic);
			PageItem pgItem = JPage.obj.GetPageComponent<PageItem>();
			if (pgItem != null)
			{
				pgItem.OnFocus();
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Makes the given unit the account's representative unit and returns the party page to its
		/// normal state.
		/// </summary>
		protected JError OnRepresentUnitUpdate_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			jEvt.Read()
				.Get(ref nUnitUID);

			Info.jAccountInfo.m_nRepresentUnitUID = nUnitUID;
			// The confirm came from PopupChangeRepresent, which is closed here.
			JPage.obj.ClosePopup();
			JPage.obj.PageParty_State(FramePartySlot.EState.eNormal);
			JPage.obj.PageParty_Refresh();

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Swaps a unit for its reborn form, registers the new unit ID in the unit book, and shows
		/// it in the unit popup.
		/// </summary>
		protected JError OnUnitReincarnation_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			JUnitInfo jUnitInfo = new JUnitInfo();
			jEvt.Read()
				.Get(ref nUnitUID)
				.Get(ref jUnitInfo);

			// The reborn unit replaces the old one and is announced like a new unit.
			Info._selectedUnit = null;
			// The old UID is removed before the new info is added, so a reply that reuses the same
			// UID does not make Add throw.
			Info.UnitRemove(nUnitUID);
			Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
			short unitId = (short)jUnitInfo.m_sUnitID;
			if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitId))
			{
				Info.jAccountInfo.m_dictUnitBook.Add(unitId, false);
			}
			Info.m_qUnitShowMsgBox.Clear();
			Info.m_qUnitShowMsgBox.Enqueue(jUnitInfo);
			JPage.obj.OpenPopup("PopupBuyUnit");
			JPage.obj.PageParty_Refresh();

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Removes a decomposed unit, adds the units it produced along with new book entries, and
		/// passes the results to the decompose popup if one is open.
		/// </summary>
		protected JError OnUnitDecompose_ACK(JEvent jEvt)
		{
			long nUnitUID = -1;
			List<JUnitInfo> listUnit = new List<JUnitInfo>();
			jEvt.Read()
				.Get(ref nUnitUID)
				.Get(ref listUnit);

			Info._selectedUnit = null;
			Info.UnitRemove(nUnitUID);
			foreach (JUnitInfo unitInfo in listUnit)
			{
				Info.jAccountInfo.m_dictUnit.Add(unitInfo.m_nUnitUID, unitInfo);
				short unitId = (short)unitInfo.m_sUnitID;
				if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitId))
				{
					Info.jAccountInfo.m_dictUnitBook.Add(unitId, false);
				}
			}

			if (Info.puDecompose != null)
			{
				Info.puDecompose.CompleteDecompose(listUnit);
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Removes a decomposed item, adds the items produced, and passes them to the decompose
		/// popup if it is open; items have no book entry to update.
		/// </summary>
		protected JError OnItemDecompose_ACK(JEvent jEvt)
		{
			long nItemUID = -1;
			List<JItemInfo> listItem = new List<JItemInfo>();
			jEvt.Read()
				.Get(ref nItemUID)
				.Get(ref listItem);

			Info._selectedItem = null;
			Info.jAccountInfo.m_dictItem.Remove(nItemUID);
			foreach (JItemInfo itemInfo in listItem)
			{
				Info.jAccountInfo.m_dictItem.Add(itemInfo.m_nItemUID, itemInfo);
			}

			if (Info.puDecompose != null)
			{
				Info.puDecompose.CompleteDecompose(listItem);
			}

			return JError.eFRET_OK;
		}
	}
}
