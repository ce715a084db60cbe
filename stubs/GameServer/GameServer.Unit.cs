// Stand-in for the game server: units and items (gain exp, evolve, upgrade, over-limit, sell,
// decompose, reincarnate, equip), party lineups, costumes, the representative unit and slot
// extensions. Costs, rates and results come from xls.Unit, UnitGrade, UnitLevel, UpgradeLimit, Item,
// ItemGrade and StaticInfo.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	void RegisterUnit()
	{
		On(EEventID.eUnitGainExp_REQ, UnitGainExp);
		On(EEventID.eUnitEvolution_REQ, UnitEvolution);
		On(EEventID.eUnitOverLimit_REQ, UnitOverLimit);
		On(EEventID.eUnitUpgrade_REQ, UnitUpgrade);
		On(EEventID.eUnitSell_REQ, UnitSell);
		On(EEventID.eUnitSellByGrade_REQ, UnitSellByGrade);
		On(EEventID.eUnitDecompose_REQ, UnitDecompose);
		On(EEventID.eUnitReincarnation_REQ, UnitReincarnation);
		On(EEventID.eFragmentUnitCall_REQ, FragmentUnitCall);
		On(EEventID.eItemEvolution_REQ, ItemEvolution);
		On(EEventID.eItemOverLimit_REQ, ItemOverLimit);
		On(EEventID.eItemUpgrade_REQ, ItemUpgrade);
		On(EEventID.eItemSell_REQ, ItemSell);
		On(EEventID.eItemSellByGrade_REQ, ItemSellByGrade);
		On(EEventID.eItemDecompose_REQ, ItemDecompose);
		On(EEventID.eItemEquipInsert_REQ, ItemEquipInsert);
		On(EEventID.eItemEquipDelete_REQ, ItemEquipDelete);
		On(EEventID.eUnitDequeInsert_REQ, UnitDequeInsert);
		On(EEventID.eUnitDequeDelete_REQ, UnitDequeDelete);
		On(EEventID.eUnitAllDequeDelete_REQ, UnitAllDequeDelete);
		On(EEventID.eUnitDequeLeaderUpdate_REQ, UnitDequeLeaderUpdate);
		On(EEventID.eCostumeChange_REQ, CostumeChange);
		On(EEventID.eRepresentUnitUpdate_REQ, RepresentUnitUpdate);
		On(EEventID.eUnitSlotExtend_REQ, (req, ack) => SlotExtend(ack, "Unit"));
		On(EEventID.eItemSlotExtend_REQ, (req, ack) => SlotExtend(ack, "Item"));
	}

	JUnitInfo Unit(long nUnitUID)
	{
		JUnitInfo jUnit;
		return m_acc.m_jInfo.m_dictUnit.TryGetValue(nUnitUID, out jUnit) ? jUnit : null;
	}

	JItemInfo Item(long nItemUID)
	{
		JItemInfo jItem;
		return m_acc.m_jInfo.m_dictItem.TryGetValue(nItemUID, out jItem) ? jItem : null;
	}

	static Dictionary<string, string> UnitGrade(int nGrade)
	{
		return Tables.Row("UnitGrade", "Grade", nGrade);
	}

	int Gold
	{
		get { return m_acc.m_jInfo.m_nGold; }
	}

	int Cubic
	{
		get { return m_acc.m_jInfo.m_nCubic; }
	}

	JError UnitGainExp(NetFrame req, JEventBuff ack)
	{
		long nBaseUID = req.Get<long>();
		List<long> listMat = req.Get<List<long>>();
		JUnitInfo jBase = Unit(nBaseUID);
		if (jBase == null || listMat.Count == 0 || listMat.Exists(n => n == nBaseUID || Unit(n) == null || m_acc.InParty(n)))
		{
			return Fail("bad units for exp");
		}
		int nMaxLv = Tables.Int(UnitGrade(m_acc.Grade(jBase)), "MaxLv", 1);
		int nLevel = Account.Level("UnitLevel", "UnitLevel", jBase.m_nUnitExp, nMaxLv);
		if (nLevel >= nMaxLv)
		{
			return Fail("unit at max level");
		}
		int nCost = Tables.Int(Tables.Row("UnitLevel", "UnitLevel", nLevel), "ComposeReqGold") * listMat.Count;
		if (!m_acc.Pay(EMoneyType.eGold, nCost))
		{
			return Fail("not enough gold");
		}
		int nGain = 0;
		foreach (long nMat in listMat)
		{
			nGain += Tables.Int(Account.UnitRow(Unit(nMat).m_sUnitID), "Exp");
			m_acc.RemoveUnit(nMat);
		}
		int nMaxExp = Tables.Int(Tables.Row("UnitLevel", "UnitLevel", nMaxLv - 1), "RequireExp", int.MaxValue);
		jBase.m_nUnitExp = Math.Min(jBase.m_nUnitExp + nGain, nMaxExp);
		short sUnitID = jBase.m_sUnitID;
		bool bFirstMaxLv = Account.Level("UnitLevel", "UnitLevel", jBase.m_nUnitExp, nMaxLv) >= nMaxLv && !m_acc.m_jInfo.m_dictUnitBook[sUnitID];
		if (bFirstMaxLv)
		{
			m_acc.m_jInfo.m_dictUnitBook[sUnitID] = true;
			foreach (JUnitInfo jUnit in m_acc.m_jInfo.m_dictUnit.Values)
			{
				jUnit.m_bFirstMaxLv |= (short)jUnit.m_sUnitID == sUnitID;
			}
		}
		ack.Put(Gold).Put(nBaseUID).Put((int)jBase.m_nUnitExp).Put(listMat).Put(bFirstMaxLv).Put(Cubic);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Two copies of a unit with a GrowupUnitID grow into that unit; two other units of one grade and
	/// attribute evolve into a unit of the next grade (of that attribute if the table has one). Stones
	/// of the attribute pay the grade's StoneCount.
	/// </summary>
	JError UnitEvolution(NetFrame req, JEventBuff ack)
	{
		long nMat1 = req.Get<long>();
		long nMat2 = req.Get<long>();
		JUnitInfo jMat1 = Unit(nMat1);
		JUnitInfo jMat2 = Unit(nMat2);
		if (jMat1 == null || jMat2 == null || nMat1 == nMat2)
		{
			return Fail("units cannot evolve");
		}
		Dictionary<string, string> row = Account.UnitRow(jMat1.m_sUnitID);
		EUnitAttr eAttr = Account.Attr(row);
		int nGrade = m_acc.Grade(jMat1);
		short sNewID = -1;
		if ((short)jMat1.m_sUnitID == (short)jMat2.m_sUnitID)
		{
			sNewID = (short)Tables.Int(row, "GrowupUnitID", -1);
		}
		else if (m_acc.Grade(jMat2) == nGrade && Account.Attr(Account.UnitRow(jMat2.m_sUnitID)) == eAttr)
		{
			sNewID = Account.PickUnitID(eAttr, nGrade + 1, nGrade + 1);
		}
		if (sNewID <= 0)
		{
			return Fail("no unit to evolve into");
		}
		EMoneyType eStone = EMoneyType.eRedStone + (int)eAttr;
		if (!m_acc.Pay(eStone, Tables.Int(UnitGrade(nGrade), "StoneCount")))
		{
			return Fail("not enough evolution stones");
		}
		m_acc.RemoveUnit(nMat1);
		m_acc.RemoveUnit(nMat2);
		JUnitInfo jNew = m_acc.NewUnit(sNewID);
		ack.Put(jNew).Put(nMat1).Put(nMat2).Put((byte)eAttr).Put(m_acc.Get(eStone));
		return JError.eFRET_OK;
	}

	JError UnitOverLimit(NetFrame req, JEventBuff ack)
	{
		long nBaseUID = req.Get<long>();
		long nMatUID = req.Get<long>();
		JUnitInfo jBase = Unit(nBaseUID);
		if (jBase == null || Unit(nMatUID) == null || nBaseUID == nMatUID || m_acc.InParty(nMatUID) || (short)Unit(nMatUID).m_sUnitID != (short)jBase.m_sUnitID
			|| jBase.m_byOverLimit >= Tables.Int(UnitGrade(m_acc.Grade(jBase)), "OverLimitCount"))
		{
			return Fail("unit cannot go over its limit");
		}
		jBase.m_byOverLimit = jBase.m_byOverLimit + 1;
		m_acc.RemoveUnit(nMatUID);
		ack.Put(nBaseUID).Put((byte)jBase.m_byOverLimit).Put(nMatUID);
		return JError.eFRET_OK;
	}

	/// <summary>Success rate: Prob_(material grade) of the unit's grade plus the bonus of earlier failures.</summary>
	JError UnitUpgrade(NetFrame req, JEventBuff ack)
	{
		long nBaseUID = req.Get<long>();
		long nMatUID = req.Get<long>();
		JUnitInfo jBase = Unit(nBaseUID);
		JUnitInfo jMat = Unit(nMatUID);
		if (jBase == null || jMat == null || nBaseUID == nMatUID || m_acc.InParty(nMatUID)
			|| jBase.m_byUpgLv >= Tables.Int(Tables.Row("UpgradeLimit", "OverLimit", (int)jBase.m_byOverLimit), "MaxUpgLv"))
		{
			return Fail("unit cannot be upgraded");
		}
		if (!Upgrade(ack, nBaseUID, nMatUID, ref jBase.m_byUpgLv, ref jBase.m_fUpgFailBonus, m_acc.Grade(jBase), m_acc.Grade(jMat), "UnitGrade"))
		{
			return Fail("not enough gold");
		}
		m_acc.RemoveUnit(nMatUID);
		m_acc.AddGoal(2, 1);
		return JError.eFRET_OK;
	}

	/// <summary>Pays UpgGold per step and rolls Prob_(material grade) plus the bonus of earlier failures; a failure
	/// adds the UpgRate of strRateSheet's grade row. Writes the reply; false when the gold is short.</summary>
	bool Upgrade(JEventBuff ack, long nBaseUID, long nMatUID, ref UtilSys.JByte byUpgLv, ref float fUpgFailBonus, int nGrade, int nMatGrade, string strRateSheet)
	{
		Dictionary<string, string> rowGrade = UnitGrade(nGrade);
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Int(rowGrade, "UpgGold") * (byUpgLv + 1)))
		{
			return false;
		}
		bool bSuccess = Tables.RandF() < Tables.Float(rowGrade, "Prob_" + nMatGrade) + fUpgFailBonus;
		byUpgLv = byUpgLv + (bSuccess ? 1 : 0);
		fUpgFailBonus = bSuccess ? 0 : fUpgFailBonus + Tables.Float(Tables.Row(strRateSheet, "Grade", nGrade), "UpgRate");
		ack.Put(bSuccess).Put(nBaseUID).Put(nMatUID).Put(Gold).Put(fUpgFailBonus);
		return true;
	}

	bool CanPart(long nUnitUID)
	{
		return Unit(nUnitUID) != null && !m_acc.InParty(nUnitUID) && m_acc.m_jInfo.m_nRepresentUnitUID != nUnitUID;
	}

	JError UnitSell(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		if (!CanPart(nUnitUID))
		{
			return Fail("unit cannot be sold");
		}
		m_acc.Add(EMoneyType.eGold, Tables.Int(UnitGrade(m_acc.Grade(Unit(nUnitUID))), "SellGold"));
		m_acc.RemoveUnit(nUnitUID);
		ack.Put(nUnitUID).Put(Gold);
		return JError.eFRET_OK;
	}

	/// <summary>Sells every unit of grade 1 up to the grade asked for, as PopupSellByGrade offers.</summary>
	JError UnitSellByGrade(NetFrame req, JEventBuff ack)
	{
		byte byGrade = req.Get<byte>();
		List<long> listSold = new List<long>();
		foreach (JUnitInfo jUnit in new List<JUnitInfo>(m_acc.m_jInfo.m_dictUnit.Values))
		{
			if (m_acc.Grade(jUnit) <= byGrade && CanPart(jUnit.m_nUnitUID))
			{
				m_acc.Add(EMoneyType.eGold, Tables.Int(UnitGrade(m_acc.Grade(jUnit)), "SellGold"));
				m_acc.RemoveUnit(jUnit.m_nUnitUID);
				listSold.Add(jUnit.m_nUnitUID);
			}
		}
		ack.Put(listSold).Put(Gold);
		return JError.eFRET_OK;
	}

	/// <summary>A unit breaks into as many exp-only units (xls.Unit OnlyExp) as its grade.</summary>
	JError UnitDecompose(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		Dictionary<string, string> rowExp = Tables.Row("Unit", "OnlyExp", "O");
		if (!CanPart(nUnitUID) || rowExp == null)
		{
			return Fail("unit cannot be decomposed");
		}
		int nGrade = m_acc.Grade(Unit(nUnitUID));
		m_acc.RemoveUnit(nUnitUID);
		List<JUnitInfo> listNew = new List<JUnitInfo>();
		for (int i = 0; i < nGrade; i++)
		{
			listNew.Add(m_acc.NewUnit((short)Tables.Int(rowExp, "UnitID")));
		}
		ack.Put(nUnitUID).Put(listNew);
		return JError.eFRET_OK;
	}

	/// <summary>The unit starts over as the first unit of its evolution line (xls.Unit GrowupUnitID).</summary>
	JError UnitReincarnation(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		if (!CanPart(nUnitUID))
		{
			return Fail("unit cannot be reincarnated");
		}
		short sID = Unit(nUnitUID).m_sUnitID;
		for (Dictionary<string, string> row = Tables.Row("Unit", "GrowupUnitID", sID); row != null; row = Tables.Row("Unit", "GrowupUnitID", sID))
		{
			sID = (short)Tables.Int(row, "UnitID");
		}
		m_acc.RemoveUnit(nUnitUID);
		ack.Put(nUnitUID).Put(m_acc.NewUnit(sID));
		return JError.eFRET_OK;
	}

	JError FragmentUnitCall(NetFrame req, JEventBuff ack)
	{
		short sUnitID = req.Get<short>();
		if (Account.UnitRow(sUnitID) == null || !m_acc.Pay(EMoneyType.eUnknownFragment, Tables.Static("FragmentUsableCount")))
		{
			return Fail("not enough fragments or no such unit");
		}
		ack.Put((short)m_acc.Get(EMoneyType.eUnknownFragment)).Put(m_acc.NewUnit(sUnitID));
		return JError.eFRET_OK;
	}

	JError ItemEvolution(NetFrame req, JEventBuff ack)
	{
		long nMat1 = req.Get<long>();
		long nMat2 = req.Get<long>();
		byte byStone = req.Get<byte>();
		JItemInfo jMat1 = Item(nMat1);
		JItemInfo jMat2 = Item(nMat2);
		if (jMat1 == null || jMat2 == null || nMat1 == nMat2 || m_acc.Grade(jMat1) != m_acc.Grade(jMat2) || byStone > (byte)EUnitAttr.eBLACK)
		{
			return Fail("items cannot evolve");
		}
		int nGrade = m_acc.Grade(jMat1);
		short sNewID = Account.PickItemID(Tables.Int(Account.ItemRow(jMat1.m_sItemID), "Type"), nGrade + 1, nGrade + 1);
		EMoneyType eStone = EMoneyType.eRedStone + byStone;
		if (sNewID == 0 || Tables.Int(Account.ItemRow(sNewID), "Grade") <= nGrade)
		{
			return Fail("no item of the next grade");
		}
		if (!m_acc.Pay(eStone, Tables.Int(Tables.Row("ItemGrade", "Grade", nGrade), "StoneCount")))
		{
			return Fail("not enough evolution stones");
		}
		m_acc.RemoveItem(nMat1);
		m_acc.RemoveItem(nMat2);
		ack.Put(nMat1).Put(nMat2).Put(m_acc.NewItem(sNewID)).Put((byte)eStone).Put(m_acc.Get(eStone));
		return JError.eFRET_OK;
	}

	JError ItemOverLimit(NetFrame req, JEventBuff ack)
	{
		long nBaseUID = req.Get<long>();
		long nMatUID = req.Get<long>();
		JItemInfo jBase = Item(nBaseUID);
		if (jBase == null || Item(nMatUID) == null || nBaseUID == nMatUID || (short)Item(nMatUID).m_sItemID != (short)jBase.m_sItemID
			|| jBase.m_byOverLimit >= Tables.Int(Tables.Row("ItemGrade", "Grade", m_acc.Grade(jBase)), "OverLimitCount"))
		{
			return Fail("item cannot go over its limit");
		}
		jBase.m_byOverLimit = jBase.m_byOverLimit + 1;
		m_acc.RemoveItem(nMatUID);
		ack.Put(nBaseUID).Put((byte)jBase.m_byOverLimit).Put(nMatUID);
		return JError.eFRET_OK;
	}

	/// <summary>Items use the unit grade table for gold (UpgGold per step, as the client's
	/// GetUnitUpgradeUseGold) and rates (ItemGrade has no such columns).</summary>
	JError ItemUpgrade(NetFrame req, JEventBuff ack)
	{
		long nBaseUID = req.Get<long>();
		long nMatUID = req.Get<long>();
		JItemInfo jBase = Item(nBaseUID);
		JItemInfo jMat = Item(nMatUID);
		if (jBase == null || jMat == null || nBaseUID == nMatUID || jMat.m_nEquipUnitUID != CDefine.__INVALID_UID
			|| jBase.m_byUpgLv >= Tables.Int(Tables.Row("UpgradeLimit", "OverLimit", (int)jBase.m_byOverLimit), "MaxUpgLv"))
		{
			return Fail("item cannot be upgraded");
		}
		if (!Upgrade(ack, nBaseUID, nMatUID, ref jBase.m_byUpgLv, ref jBase.m_fUpgFailBonus, m_acc.Grade(jBase), m_acc.Grade(jMat), "ItemGrade"))
		{
			return Fail("not enough gold");
		}
		m_acc.RemoveItem(nMatUID);
		return JError.eFRET_OK;
	}

	JError ItemSell(NetFrame req, JEventBuff ack)
	{
		long nItemUID = req.Get<long>();
		JItemInfo jItem = Item(nItemUID);
		if (jItem == null || jItem.m_nEquipUnitUID != CDefine.__INVALID_UID)
		{
			return Fail("item cannot be sold");
		}
		m_acc.Add(EMoneyType.eGold, Tables.Int(UnitGrade(m_acc.Grade(jItem)), "SellGold"));
		m_acc.RemoveItem(nItemUID);
		ack.Put(nItemUID).Put(Gold);
		return JError.eFRET_OK;
	}

	JError ItemSellByGrade(NetFrame req, JEventBuff ack)
	{
		byte byGrade = req.Get<byte>();
		List<long> listSold = new List<long>();
		foreach (JItemInfo jItem in new List<JItemInfo>(m_acc.m_jInfo.m_dictItem.Values))
		{
			if (m_acc.Grade(jItem) <= byGrade && jItem.m_nEquipUnitUID == CDefine.__INVALID_UID)
			{
				m_acc.Add(EMoneyType.eGold, Tables.Int(UnitGrade(m_acc.Grade(jItem)), "SellGold"));
				m_acc.RemoveItem(jItem.m_nItemUID);
				listSold.Add(jItem.m_nItemUID);
			}
		}
		ack.Put(listSold).Put(Gold);
		return JError.eFRET_OK;
	}

	/// <summary>An item breaks into as many upgrade-only items (xls.Item OnlyUpg) as its grade.</summary>
	JError ItemDecompose(NetFrame req, JEventBuff ack)
	{
		long nItemUID = req.Get<long>();
		JItemInfo jItem = Item(nItemUID);
		Dictionary<string, string> rowUpg = Tables.Row("Item", "OnlyUpg", "O");
		if (jItem == null || jItem.m_nEquipUnitUID != CDefine.__INVALID_UID || rowUpg == null)
		{
			return Fail("item cannot be decomposed");
		}
		int nGrade = m_acc.Grade(jItem);
		m_acc.RemoveItem(nItemUID);
		List<JItemInfo> listNew = new List<JItemInfo>();
		for (int i = 0; i < nGrade; i++)
		{
			listNew.Add(m_acc.NewItem((short)Tables.Int(rowUpg, "ItemID")));
		}
		ack.Put(nItemUID).Put(listNew);
		return JError.eFRET_OK;
	}

	/// <summary>Equip slot 0 is the weapon, 1 the accessory; an item of the slot comes off (nEquipDelItemUID).</summary>
	JError ItemEquipInsert(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		long nItemUID = req.Get<long>();
		byte byIdx = req.Get<byte>();
		JItemInfo jItem = Item(nItemUID);
		if (Unit(nUnitUID) == null || jItem == null || byIdx >= (byte)EEquipType.eMAX
			|| Tables.Int(Account.ItemRow(jItem.m_sItemID), "Type") != byIdx)
		{
			return Fail("item does not fit");
		}
		if (jItem.m_nEquipUnitUID != CDefine.__INVALID_UID)
		{
			m_acc.Unequip(jItem);
		}
		JItemEquipUID jEquip;
		if (!m_acc.m_jInfo.m_dictItemEquip.TryGetValue(nUnitUID, out jEquip))
		{
			jEquip = new JItemEquipUID();
			m_acc.m_jInfo.m_dictItemEquip[nUnitUID] = jEquip;
		}
		long nOldUID = byIdx == 0 ? jEquip.m_nWeaponUID : jEquip.m_nAccessoryUID;
		if (Item(nOldUID) != null)
		{
			Item(nOldUID).m_nEquipUnitUID = CDefine.__INVALID_UID;
		}
		if (byIdx == 0)
		{
			jEquip.m_nWeaponUID = nItemUID;
		}
		else
		{
			jEquip.m_nAccessoryUID = nItemUID;
		}
		jItem.m_nEquipUnitUID = nUnitUID;
		ack.Put(nUnitUID).Put(nItemUID).Put(byIdx).Put(nOldUID).Put(Gold);
		return JError.eFRET_OK;
	}

	JError ItemEquipDelete(NetFrame req, JEventBuff ack)
	{
		long nItemUID = req.Get<long>();
		JItemInfo jItem = Item(nItemUID);
		if (jItem == null || jItem.m_nEquipUnitUID == CDefine.__INVALID_UID)
		{
			return Fail("item is not equipped");
		}
		m_acc.Unequip(jItem);
		ack.Put(nItemUID).Put(Gold);
		return JError.eFRET_OK;
	}

	Dictionary<long, JUnitDequeInfo> Party(byte byParty)
	{
		Dictionary<long, JUnitDequeInfo> dictDeque;
		if (!m_acc.m_jInfo.m_dictDequeUnit.TryGetValue(byParty, out dictDeque))
		{
			dictDeque = new Dictionary<long, JUnitDequeInfo>();
			m_acc.m_jInfo.m_dictDequeUnit[byParty] = dictDeque;
		}
		return dictDeque;
	}

	/// <summary>
	/// Puts a unit on a board position of a party. A unit already there swaps to the moved unit's old
	/// position, or leaves the party (its leader mark passes to the new unit). Reply as
	/// OnUnitDequeACK reads it: party, unit, its position, the unit it met, that unit's new position.
	/// </summary>
	JError UnitDequeInsert(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		byte byParty = req.Get<byte>();
		byte byPos = req.Get<byte>();
		// party 5 is the challenge party (Info.m_byChallengeParty)
		if (Unit(nUnitUID) == null || (byParty >= CDefine.__MAX_LINEUP_CNT && byParty != 5) || byPos >= JConstant.MAX_POS_SIZE)
		{
			return Fail("bad party place");
		}
		Dictionary<long, JUnitDequeInfo> dictDeque = Party(byParty);
		JUnitDequeInfo jOther = null;
		foreach (JUnitDequeInfo jDeque in dictDeque.Values)
		{
			if (jDeque.m_byUnitPosition == byPos && jDeque.m_nUnitUID != nUnitUID)
			{
				jOther = jDeque;
			}
		}
		JUnitDequeInfo jMoved;
		byte byOldPos = 0;
		if (dictDeque.TryGetValue(nUnitUID, out jMoved))
		{
			byOldPos = jMoved.m_byUnitPosition;
			jMoved.m_byUnitPosition = byPos;
			if (jOther != null)
			{
				jOther.m_byUnitPosition = byOldPos;
			}
		}
		else
		{
			jMoved = new JUnitDequeInfo();
			jMoved.m_nUnitUID = nUnitUID;
			jMoved.m_byUnitPosition = byPos;
			jMoved.m_bLeader = dictDeque.Count == 0;
			if (jOther != null)
			{
				jMoved.m_bLeader = jOther.m_bLeader;
				dictDeque.Remove(jOther.m_nUnitUID);
			}
			dictDeque[nUnitUID] = jMoved;
		}
		ack.Put(byParty).Put(nUnitUID).Put(byPos).Put(jOther == null ? CDefine.__INVALID_UID : jOther.m_nUnitUID).Put(byOldPos)
			.Put(false).Put((long)CDefine.__INVALID_UID);
		return JError.eFRET_OK;
	}

	JError UnitDequeDelete(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		byte byParty = req.Get<byte>();
		if (!Party(byParty).Remove(nUnitUID))
		{
			return Fail("unit not in party " + byParty);
		}
		ack.Put(nUnitUID).Put(byParty);
		return JError.eFRET_OK;
	}

	JError UnitAllDequeDelete(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		foreach (Dictionary<long, JUnitDequeInfo> dictDeque in m_acc.m_jInfo.m_dictDequeUnit.Values)
		{
			dictDeque.Remove(nUnitUID);
		}
		ack.Put(nUnitUID);
		return JError.eFRET_OK;
	}

	JError UnitDequeLeaderUpdate(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		byte byParty = req.Get<byte>();
		Dictionary<long, JUnitDequeInfo> dictDeque = Party(byParty);
		if (!dictDeque.ContainsKey(nUnitUID))
		{
			return Fail("unit not in party " + byParty);
		}
		foreach (JUnitDequeInfo jDeque in dictDeque.Values)
		{
			jDeque.m_bLeader = jDeque.m_nUnitUID == nUnitUID;
		}
		ack.Put(nUnitUID).Put(byParty);
		return JError.eFRET_OK;
	}

	JError CostumeChange(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		short sCostumeID = req.Get<short>();
		if (Unit(nUnitUID) == null || (sCostumeID != CDefine.__INVALID_ID && !m_acc.m_jInfo.m_listCostume.Contains(sCostumeID)))
		{
			return Fail("costume not owned");
		}
		if (sCostumeID == CDefine.__INVALID_ID)
		{
			m_acc.m_jInfo.m_dicCostumeEquip.Remove(nUnitUID);
		}
		else
		{
			m_acc.m_jInfo.m_dicCostumeEquip[nUnitUID] = sCostumeID;
		}
		ack.Put(nUnitUID).Put(sCostumeID);
		return JError.eFRET_OK;
	}

	JError RepresentUnitUpdate(NetFrame req, JEventBuff ack)
	{
		long nUnitUID = req.Get<long>();
		if (Unit(nUnitUID) == null)
		{
			return Fail("no such unit");
		}
		ack.Put(m_acc.m_jInfo.m_nRepresentUnitUID = nUnitUID);
		return JError.eFRET_OK;
	}

	/// <summary>Adds LimitExtendStep slots, up to LimitExtendSlot (the most slots, as the client's lists read it).</summary>
	JError SlotExtend(JEventBuff ack, string strKind)
	{
		JAccountInfo j = m_acc.m_jInfo;
		int nSlot = Tables.Static(strKind + "LimitExtendStep");
		if ((strKind == "Unit" ? j.m_byUnitLimitCount : j.m_byItemLimitCount) + nSlot > Tables.Static(strKind + "LimitExtendSlot"))
		{
			return Fail("slots at their maximum");
		}
		if (!m_acc.Pay(EMoneyType.eCubic, Tables.Static(strKind + "LimitExtendCubic")))
		{
			return Fail("not enough cubic");
		}
		byte byCount = strKind == "Unit" ? (j.m_byUnitLimitCount += (byte)nSlot) : (j.m_byItemLimitCount += (byte)nSlot);
		ack.Put(byCount).Put(Cubic);
		return JError.eFRET_OK;
	}
}
