/*
 * Fills one shop entry from its shop dictionary record: name, icon, cost icon, price, daily
 * purchase limits, bonus and sale badges, and the buy button's command. `Init` caches the child
 * labels first because the price refresh, the ten-pack badge logic and the sale badge all write
 * through those cached references. `RefreshBuyInfo`, `RefreshFirstUnitTenBuyIcon` and
 * `RefreshSaleEventIcon` can be called again later to redraw from current account data without
 * rebuilding the entry.
 */
using System;
using UnityEngine;

public class ShopProduct : Frame
{
	public bool isCubicbox
	{
		get
		{
			// Product IDs are compared exactly, so casing must match the shop data.
			return this.m_strProductID == "CubicBox_Unit";
		}
	}

	public bool isFreeCubic
	{
		get
		{
			return this.m_strProductID == "ChargeCubic_8" || this.m_strProductID == "ChargeCubic_9";
		}
	}

	public void Init(JDict.JDictShopInfo jDictInfo)
	{
		this.m_strProductID = jDictInfo.m_strProductID;
		this.m_eSaleType = jDictInfo.m_eSaleType;
		Any.GetChild<UILabel>(base.transform, "Label").text = Strings.GetSTR(jDictInfo.m_strName);
		Any.GetChild<UITexture>(base.transform, "Icon").mainTexture = ContainerSys.UITexContainer.single.GetTex(jDictInfo.m_strRes);
		Any.CostSprite costSprite = (Any.CostSprite)jDictInfo.m_eRequireType;
		Any.GetChild<UISprite>(base.transform, "IconCost").spriteName = costSprite.ToString();
		// These labels must be cached before the price refresh below, which writes to them.
		this.m_uiLabelCost = Any.GetChild<UILabel>(base.transform, "LabelCost");
		this.m_uiLabelDesc = Any.GetChild<UILabel>(base.transform, "LabelDesc");
		this.m_uiLabelFree = Any.GetChild<UILabel>(base.transform, "LabelFree");
		this.m_uiWarnning = Any.GetChild<UILabel>(base.transform, "LabelWarnning");
		this.RefreshBuyInfo(jDictInfo);
		this.m_bUnit10 = false;
		// Any ID containing "10X" shows the bonus badge, but only "Unit10X" IDs set the flag that
		// drives the first-purchase badges; e.g. "Unit10X_1" sets both, "Item10X_1" only the
		// badge.
		if (jDictInfo.m_strProductID.Contains("10X"))
		{
			if (jDictInfo.m_strProductID.Contains("Unit10X"))
			{
				this.m_bUnit10 = true;
			}
			this.m_transBonus = base.transform.FindChild("IconBonus");
			if (this.m_transBonus != null)
			{
				this.m_transBonus.gameObject.SetActive(true);
			}
		}
		// Both ten-pack badges start hidden; the refresh below turns one of them on only for
		// qualifying entries.
		this.m_transFirstUnitTenBuy = base.transform.FindChild("IconFirstUnitTenBuy");
		if (this.m_transFirstUnitTenBuy != null)
		{
			this.m_transFirstUnitTenBuy.gameObject.SetActive(false);
		}
		this.m_transAlwaysUnitTenBuy = base.transform.FindChild("IconAlwaysUnitTenBuy");
		if (this.m_transAlwaysUnitTenBuy != null)
		{
			this.m_transAlwaysUnitTenBuy.gameObject.SetActive(false);
		}
		this.RefreshFirstUnitTenBuyIcon();
		Transform trEvent2X = base.transform.FindChild("Event2X");
		if (trEvent2X)
		{
			// The double-reward marker shows only while the account has not made its first cubic
			// purchase, only for cash-priced products, and never for "ChargeCubic_7".
			bool active = !Info.jAccountInfo.m_bFirstBuyCubic;
			if (jDictInfo.m_eRequireType != JClass.EMoneyType.eCash || jDictInfo.m_strProductID == "ChargeCubic_7")
			{
				active = false;
			}
			trEvent2X.gameObject.SetActive(active);
		}
		this.m_uiSalePrice = Any.GetChild<UILabel>(base.transform, "LabelReduceCost");
		this.RefreshSaleEventIcon();
		UIButtonMessage uibuttonMessage = base.GetComponent<UIButtonMessage>();
		if (uibuttonMessage == null)
		{
			uibuttonMessage = Any.GetChild<UIButtonMessage>(base.transform, "btnYES");
		}
		// The buy button's first command carries the product ID, so the click handler receives
		// which product was pressed.
		uibuttonMessage.cmds[0] = jDictInfo.m_strProductID;
	}

	public void RefreshBuyInfo()
	{
		// Before Init the ID is unset and nothing is cached, so this returns early; an ID missing
		// from the shop table is also ignored.
		if (this.m_strProductID == null || this.m_strProductID == string.Empty)
		{
			return;
		}
		JDict.JDictShopInfo jdictShopInfo;
		if (JData.Shop.m_dicShopInfo.TryGetValue(this.m_strProductID, out jdictShopInfo))
		{
			this.RefreshBuyInfo(jdictShopInfo);
		}
	}

	private void RefreshBuyInfo(JDict.JDictShopInfo jDictInfo)
	{
		// The free label is hidden on every refresh, so `setFreeProduct` must be applied after any
		// refresh to stay visible.
		this.m_uiLabelFree.gameObject.SetActive(false);
		string strCost = jDictInfo.m_nRequirePrice.ToString();
		if (jDictInfo.m_eRequireType == JClass.EMoneyType.eCash)
		{
			// Cash prices use the float field with two decimals, e.g. 4.5 becomes "$ 4.50"; all
			// other currencies show the integer price.
			strCost = "$ " + jDictInfo.m_fRequirePrice.ToString("0.00");
		}
		string strDesc = Strings.GetSTR(jDictInfo.m_strDesc);
		string strLimit = string.Empty;
		// Category 3 products have a daily purchase cap; the description gains a "bought/max"
		// line, e.g. "2/5".
		if (jDictInfo.m_nCategory == 3)
		{
			byte byBought = 0;
			byte byMaxBuy = 0;
			string strCount = string.Empty;
			switch (jDictInfo.m_eProductType)
			{
			case JClass.EMoneyType.ePvpCompass:
				byBought = Info.jAccountInfo.m_byPvpCompBuyCount;
				byMaxBuy = JData.Statics.m_byDayPvpCompMaxBuy;
				break;
			case JClass.EMoneyType.eDimCompass:
				byBought = Info.jAccountInfo.m_byDimCompBuyCount;
				byMaxBuy = JData.Statics.m_byDayDimCompMaxBuy;
				break;
			case JClass.EMoneyType.eAdvCompass:
				byBought = Info.jAccountInfo.m_byAdvCompBuyCount;
				byMaxBuy = JData.Statics.m_byDayAdvCompMaxBuy;
				break;
			case JClass.EMoneyType.eBossCompass:
				byBought = Info.jAccountInfo.m_byBossCompBuyCount;
				byMaxBuy = JData.Statics.m_byDayBossCompMaxBuy;
				break;
			}
			// If the product type is none of the four compasses, both counts stay 0, the line
			// reads "0/0" and 0 >= 0 selects the sold-out text.
			strCount = byBought.ToString() + "/" + byMaxBuy.ToString();
			strLimit = Strings.GetSTR("UI0886", new string[]
			{
				strCount
			}) + "\n";
			if (byBought >= byMaxBuy)
			{
				strCost = Strings.GetSTR("UI0896");
			}
			else
			{
				// The price comes from the number already bought today, so it can change with each
				// purchase.
				int compassBuyPrice = JData.Shop.GetCompassBuyPrice(jDictInfo.m_strProductID, byBought);
				strCost = compassBuyPrice.ToString();
			}
		}
		// This product uses the same cap display and pricing, but with the elite counters; it runs
		// after the category check, so it overrides the price and limit line if both apply.
		if (jDictInfo.m_strProductID == "EliteDunInit_1")
		{
			byte byEliteBought = Info.jAccountInfo.m_byEliteBuyCount;
			byte byEliteMaxBuy = JData.Settings.m_jDictStaticInfo.m_byDayEliteDunMaxBuy;
			string strEliteCount = byEliteBought.ToString() + "/" + byEliteMaxBuy.ToString();
			strLimit = Strings.GetSTR("UI0886", new string[]
			{
				strEliteCount
			}) + "\n";
			if (byEliteBought >= byEliteMaxBuy)
			{
				strCost = Strings.GetSTR("UI0896");
			}
			else
			{
				strCost = JData.Shop.GetCompassBuyPrice(jDictInfo.m_strProductID, byEliteBought).ToString();
			}
		}
		this.m_uiLabelCost.text = strCost;
		this.m_uiLabelDesc.text = strLimit + strDesc;
		// The warning label is optional in the prefab and is shown only for cubic products.
		if (this.m_uiWarnning)
		{
			this.m_uiWarnning.gameObject.SetActive(jDictInfo.m_eProductType == JClass.EMoneyType.eCubic);
		}
	}

	public void RefreshFirstUnitTenBuyIcon()
	{
		if (this.m_transFirstUnitTenBuy == null)
		{
			return;
		}
		if (!this.m_bUnit10)
		{
			return;
		}
		// When a bonus badge exists but is hidden, neither first-purchase badge is shown.
		if (this.m_transBonus != null && !this.m_transBonus.gameObject.activeSelf)
		{
			return;
		}
		// The account flag picks exactly one badge: the first-purchase badge until the flag is
		// set, then the regular one.
		bool bFirstUnitTenBuy = Info.jAccountInfo.m_bFirstUnitTenBuy;
		this.m_transFirstUnitTenBuy.gameObject.SetActive(!bFirstUnitTenBuy);
		this.m_transAlwaysUnitTenBuy.gameObject.SetActive(bFirstUnitTenBuy);
	}

	public void RefreshSaleEventIcon()
	{
		if (this.m_uiSalePrice == null)
		{
			return;
		}
		// Sale entries are matched by sale type, and the first match is used.
		JClass.JEventSaleInfo jeventSaleInfo = Info.jAccountInfo.m_listSaleInfo.Find((JClass.JEventSaleInfo obj) => (int)obj.m_bySaleType == (int)this.m_eSaleType);
		// The remaining time counts from when the sale list was fetched; e.g. fetched at 100 s
		// with 60 s left, at 170 s the elapsed 70 exceeds 60 and the badge hides.
		if (jeventSaleInfo == null || Time.realtimeSinceStartup - Info.saleListRefreshSec > jeventSaleInfo.m_nRemainSec)
		{
			this.m_uiSalePrice.gameObject.SetActive(false);
			return;
		}
		UILabel child = Any.GetChild<UILabel>(this.m_uiSalePrice.transform, "LabelDue");
		if (child != null)
		{
			child.text = jeventSaleInfo.strFinish + Strings.GetSTR("UI0866");
		}
		this.m_uiSalePrice.text = jeventSaleInfo.m_nSaleValue.ToString();
		this.m_uiSalePrice.gameObject.SetActive(true);
	}

	public bool setFreeProduct
	{
		set
		{
			this.m_uiLabelFree.gameObject.SetActive(value);
		}
	}

	private JClass.EEventSaleType m_eSaleType;

	private bool m_bUnit10;

	private Transform m_transBonus;

	private Transform m_transFirstUnitTenBuy;

	private Transform m_transAlwaysUnitTenBuy;

	private UILabel m_uiSalePrice;

	private UILabel m_uiLabelCost;

	private UILabel m_uiLabelDesc;

	private UILabel m_uiWarnning;

	private UILabel m_uiLabelFree;

	private string m_strProductID;
}
