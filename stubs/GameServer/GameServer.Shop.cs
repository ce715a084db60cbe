// Stand-in for the game server: the shop. Products, prices and what they give come from xls.Shop
// (RequireType/RequirePrice paid in the account's money, ProductType/ProductValue given) and
// xls.ShopPrice (cubic price by the day's buy count where RequirePrice is 0). Cash products are
// credited on the finish request that carries the auth number the start request handed out.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	void RegisterShop()
	{
		On(EEventID.eUnitRandomBuy_REQ, (req, ack) => RandomBuy(req, ack, true, false));
		On(EEventID.eUnitRandomBuyTen_REQ, (req, ack) => RandomBuy(req, ack, true, true));
		On(EEventID.eItemRandomBuy_REQ, (req, ack) => RandomBuy(req, ack, false, false));
		On(EEventID.eItemRandomBuyTen_REQ, (req, ack) => RandomBuy(req, ack, false, true));
		On(EEventID.eUnitRandomBuyTuto_REQ, UnitRandomBuyTuto);
		On(EEventID.eGoldCharge_REQ, GoldCharge);
		On(EEventID.eCompassCharge_REQ, CompassCharge);
		On(EEventID.eFastBattleCharge_REQ, FastBattleCharge);
		On(EEventID.eSweepItemBuy_REQ, (req, ack) => CountBuy(req, ack, EMoneyType.eSweep));
		On(EEventID.eSpeakerItemBuy_REQ, (req, ack) => CountBuy(req, ack, EMoneyType.eSpeakerItem));
		On(EEventID.eShopCostumeBuy_REQ, ShopCostumeBuy);
		On(EEventID.eEliteDungeonBuy_REQ, EliteDungeonBuy);
		On(EEventID.eCubicChargeStart_REQ, PayStart);
		On(EEventID.eDailyCubicPackageBuyStart_REQ, PayStart);
		On(EEventID.eCubicChargeFinish_REQ, CubicChargeFinish);
		On(EEventID.eDailyCubicPackageBuyFinish_REQ, DailyCubicPackageBuyFinish);
		On(EEventID.eDailyCubicReceipt_REQ, DailyCubicReceipt);
	}

	static Dictionary<string, string> Product(string strProductID)
	{
		return Tables.Row("Shop", "ProductID", strProductID);
	}

	static EMoneyType PriceType(Dictionary<string, string> row)
	{
		return (EMoneyType)Tables.Int(row, "RequireType");
	}

	/// <summary>Pays the product's price; false when it is unknown or the account has too little.</summary>
	bool PayProduct(Dictionary<string, string> row, EShopType eShop)
	{
		if (row == null || Tables.Int(row, "ShopType") != (int)eShop)
		{
			Program.Log("[game]   not a product of shop " + eShop);
			return false;
		}
		if (!m_acc.Pay(PriceType(row), Tables.Int(row, "RequirePrice")))
		{
			Program.Log("[game]   not enough " + PriceType(row));
			return false;
		}
		return true;
	}

	/// <summary>Random units roll the box StaticInfo FixUnitTenRBID; random items are any item of xls.Item.</summary>
	JError RandomBuy(NetFrame req, JEventBuff ack, bool bUnit, bool bTen)
	{
		Dictionary<string, string> row = Product(req.Get<string>());
		int nCount = Tables.Int(row, "ProductValue", 1);
		JAccountInfo j = m_acc.m_jInfo;
		if ((bTen ? nCount < 2 : nCount != 1)
			|| (bUnit ? j.m_dictUnit.Count + nCount > j.m_byUnitLimitCount : j.m_dictItem.Count + nCount > j.m_byItemLimitCount))
		{
			return Fail("wrong product or no free slots");
		}
		if (!PayProduct(row, bUnit ? EShopType.eUnitRandomBox : EShopType.eItemRandomBox))
		{
			return JError.eFRET_FAILED;
		}
		List<JUnitInfo> listUnit = new List<JUnitInfo>();
		List<JItemInfo> listItem = new List<JItemInfo>();
		for (int i = 0; i < nCount; i++)
		{
			if (bUnit)
			{
				listUnit.Add(RandomUnit());
			}
			else
			{
				listItem.Add(m_acc.NewItem(Account.PickItemID(-1, 0, 0)));
			}
		}
		int nBalance = m_acc.Get(PriceType(row));
		if (bUnit && bTen)
		{
			j.m_bFirstUnitTenBuy = true;
			ack.Put(listUnit).Put(nBalance);
		}
		else if (bTen)
		{
			ack.Put(listItem).Put(nBalance);
		}
		else if (bUnit)
		{
			ack.Put(listUnit[0]).Put((byte)PriceType(row)).Put(nBalance);
		}
		else
		{
			ack.Put(listItem[0]).Put((byte)PriceType(row)).Put(nBalance);
		}
		return JError.eFRET_OK;
	}

	JUnitInfo RandomUnit()
	{
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		m_acc.RollBox(Tables.Static("FixUnitTenRBID"), drop);
		return drop.m_listUnitInfo.Count > 0 ? drop.m_listUnitInfo[0] : m_acc.NewUnit(Account.PickUnitID(EUnitAttr.eNONE, 0, 0));
	}

	/// <summary>The tutorial's free unit, once per account.</summary>
	JError UnitRandomBuyTuto(NetFrame req, JEventBuff ack)
	{
		req.Get<string>();
		if (m_acc.m_dictGoalValue.ContainsKey(-2))
		{
			return Fail("tutorial unit already given");
		}
		m_acc.m_dictGoalValue[-2] = 1;
		ack.Put(RandomUnit());
		return JError.eFRET_OK;
	}

	JError GoldCharge(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Product(req.Get<string>());
		if (Tables.Int(row, "ProductType", -1) != (int)EMoneyType.eGold || !PayProduct(row, EShopType.eMoneyBuy))
		{
			return Fail("gold product not bought");
		}
		m_acc.Add(EMoneyType.eGold, Tables.Int(row, "ProductValue"));
		ack.Put(Cubic).Put(Gold);
		return JError.eFRET_OK;
	}

	/// <summary>Compass products: price by the day's buy count (xls.ShopPrice), at most Day*CompMaxBuy a day.</summary>
	JError CompassCharge(NetFrame req, JEventBuff ack)
	{
		string strProductID = req.Get<string>();
		Dictionary<string, string> row = Product(strProductID);
		EMoneyType eCompass = (EMoneyType)Tables.Int(row, "ProductType", -1);
		JAccountInfo j = m_acc.m_jInfo;
		string strKind;
		byte byBought;
		switch (eCompass)
		{
		case EMoneyType.eAdvCompass: strKind = "Adv"; byBought = j.m_byAdvCompBuyCount; break;
		case EMoneyType.eBossCompass: strKind = "Boss"; byBought = j.m_byBossCompBuyCount; break;
		case EMoneyType.eDimCompass: strKind = "Dim"; byBought = j.m_byDimCompBuyCount; break;
		case EMoneyType.ePvpCompass: strKind = "Pvp"; byBought = j.m_byPvpCompBuyCount; break;
		default: return Fail("not a compass product: " + strProductID);
		}
		int nPrice = DayPrice(row, byBought);
		if (byBought >= Tables.Static("Day" + strKind + "CompMaxBuy") || nPrice < 0)
		{
			return Fail("no " + strKind + " compass buys left today");
		}
		if (!m_acc.Pay(PriceType(row), nPrice))
		{
			return Fail("not enough " + PriceType(row));
		}
		switch (eCompass)
		{
		case EMoneyType.eAdvCompass: j.m_byAdvCompBuyCount++; break;
		case EMoneyType.eBossCompass: j.m_byBossCompBuyCount++; break;
		case EMoneyType.eDimCompass: j.m_byDimCompBuyCount++; break;
		default: j.m_byPvpCompBuyCount++; break;
		}
		int nKeys = m_acc.Add(eCompass, Tables.Int(row, "ProductValue"));
		ack.Put((byte)PriceType(row)).Put(m_acc.Get(PriceType(row))).Put((byte)eCompass).Put(nKeys);
		return JError.eFRET_OK;
	}

	/// <summary>RequirePrice, or where it is 0 the ShopPrice CubicPrice_(buys + 1); -1 past the last price.</summary>
	static int DayPrice(Dictionary<string, string> row, int nBought)
	{
		int nPrice = Tables.Int(row, "RequirePrice");
		if (nPrice > 0)
		{
			return nPrice;
		}
		nPrice = Tables.Int(Tables.Row("ShopPrice", "ProductID", Tables.Str(row, "ProductID")), "CubicPrice_" + (nBought + 1));
		return nPrice > 0 ? nPrice : -1;
	}

	JError FastBattleCharge(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Product(req.Get<string>());
		if (!PayProduct(row, EShopType.eSpeedBattle))
		{
			return Fail("fast battle product not bought");
		}
		m_acc.m_jInfo.m_nFastBattleRemainTime += Tables.Int(row, "ProductValue") * 60;
		ack.Put(m_acc.Get(PriceType(row))).Put(m_acc.m_jInfo.m_nFastBattleRemainTime).Put((byte)PriceType(row));
		return JError.eFRET_OK;
	}

	/// <summary>Sweep tickets and megaphones: reply cubic left and the new count.</summary>
	JError CountBuy(NetFrame req, JEventBuff ack, EMoneyType eGood)
	{
		Dictionary<string, string> row = Product(req.Get<string>());
		if (Tables.Int(row, "ProductType", -1) != (int)eGood || !PayProduct(row, EShopType.eMoneyBuy))
		{
			return Fail(eGood + " product not bought");
		}
		ack.Put(Cubic).Put((short)m_acc.Add(eGood, Tables.Int(row, "ProductValue")));
		return JError.eFRET_OK;
	}

	JError ShopCostumeBuy(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Product(req.Get<string>());
		short sCostumeID = (short)Tables.Int(row, "ProductValue", -1);
		if (Tables.Int(row, "ProductType", -1) != (int)EMoneyType.eCostume || m_acc.m_jInfo.m_listCostume.Contains(sCostumeID))
		{
			return Fail("costume not for sale or owned");
		}
		if (!PayProduct(row, EShopType.eCostumeBuy))
		{
			return JError.eFRET_FAILED;
		}
		m_acc.m_jInfo.m_listCostume.Add(sCostumeID);
		ack.Put(sCostumeID).Put((byte)PriceType(row)).Put(m_acc.Get(PriceType(row)));
		return JError.eFRET_OK;
	}

	/// <summary>Resets the day's elite clears; price by the day's buys, at most DayEliteDunMaxBuy.</summary>
	JError EliteDungeonBuy(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("Shop", "ProductType", (int)EMoneyType.eEliteDunInit);
		JAccountInfo j = m_acc.m_jInfo;
		int nPrice = DayPrice(row, j.m_byEliteBuyCount);
		if (row == null || nPrice < 0 || j.m_byEliteBuyCount >= Tables.Static("DayEliteDunMaxBuy"))
		{
			return Fail("no elite resets left today");
		}
		if (!m_acc.Pay(PriceType(row), nPrice))
		{
			return Fail("not enough " + PriceType(row));
		}
		j.m_byEliteBuyCount++;
		j.m_byEliteDunClearCount = 0;
		ack.Put(PriceType(row)).Put(m_acc.Get(PriceType(row))).Put(j.m_byEliteBuyCount);
		return JError.eFRET_OK;
	}

	/// <summary>Hands out the auth number the store purchase carries back to the finish request.</summary>
	JError PayStart(NetFrame req, JEventBuff ack)
	{
		string strProductID = req.Get<string>();
		Dictionary<string, string> row = Product(strProductID);
		if (row == null || Tables.Int(row, "ShopType") != (int)EShopType.eCashCharge)
		{
			return Fail("not a cash product: " + strProductID);
		}
		m_acc.m_nPayAuthNum = 1 + Tables.Rand(int.MaxValue - 1);
		m_acc.m_strPayProduct = strProductID;
		ack.Put(m_acc.m_nPayAuthNum);
		return JError.eFRET_OK;
	}

	bool PayFinish(string strProductID, int nAuthNum)
	{
		if (m_acc.m_nPayAuthNum == 0 || nAuthNum != m_acc.m_nPayAuthNum || strProductID != m_acc.m_strPayProduct)
		{
			Program.Log("[game]   purchase " + strProductID + " with auth " + nAuthNum + " was not started");
			return false;
		}
		m_acc.m_nPayAuthNum = 0;
		return true;
	}

	JError CubicChargeFinish(NetFrame req, JEventBuff ack)
	{
		string strProductID = req.Get<string>();
		if (!PayFinish(strProductID, req.Get<int>()))
		{
			return JError.eFRET_FAILED;
		}
		m_acc.Add(EMoneyType.eCubic, Tables.Int(Product(strProductID), "ProductValue"));
		ack.Put(Cubic).Put(false);
		m_acc.m_jInfo.m_bFirstBuyCubic = true;
		return JError.eFRET_OK;
	}

	/// <summary>The daily package gives StaticInfo DailyCubicPack cubic a day for 30 days, taken by DailyCubicReceipt.</summary>
	JError DailyCubicPackageBuyFinish(NetFrame req, JEventBuff ack)
	{
		string strProductID = req.Get<string>();
		if (!PayFinish(strProductID, req.Get<int>()))
		{
			return JError.eFRET_FAILED;
		}
		m_acc.m_jInfo.m_byRemainDay = 30;
		ack.Put(Cubic).Put(m_acc.m_jInfo.m_byRemainDay);
		return JError.eFRET_OK;
	}

	JError DailyCubicReceipt(NetFrame req, JEventBuff ack)
	{
		JAccountInfo j = m_acc.m_jInfo;
		if (j.m_byRemainDay == 0 || m_acc.m_dtLastDailyCubic.Date == DateTime.Today)
		{
			return Fail("no daily cubic to take");
		}
		m_acc.m_dtLastDailyCubic = DateTime.Now;
		j.m_byRemainDay--;
		j.m_bDailyCubicReceipt = true;
		m_acc.Add(EMoneyType.eCubic, Tables.Static("DailyCubicPack"));
		ack.Put(Cubic).Put(j.m_byRemainDay);
		return JError.eFRET_OK;
	}
}
