/*
 * Loads the shop sheets into lookup tables and answers price, billing-ID and sale-type queries
 * from them. LoadInfo reads four sheets in one JUtil.ReadTabTxt call and fills every collection:
 * product rows, costume keys, cash prices, tiered cash packs, two per-platform billing-ID maps and
 * per-product tiered prices. Every collection is filled with Add and none is cleared, so LoadInfo
 * expects to run once per instance. ChangeBillingDataForkakao repoints the map that GetBillingData
 * and IsBillingProductID read, so when it is called relative to LoadInfo matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	public class JDictShop
	{
		/// <summary>
		/// Product rows keyed by ProductID; a repeated ProductID in the Shop sheet makes Add throw.
		/// </summary>
		public Dictionary<string, JDictShopInfo>	m_dicShopInfo	= new Dictionary<string, JDictShopInfo>();
		/// <summary>
		/// Only eCostumeBuy rows land here, keyed by ProductValue cast to short; the cast wraps
		/// values above 32767, so 40000 becomes -25536.
		/// </summary>
		public Dictionary<short, string>			m_dicCostumeKey	= new Dictionary<short, string>();

		/// <summary>
		/// Outer key is one of the platform code constants below, inner map is ProductID to that
		/// platform's billing product ID.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>>		m_dicBillingInfo		= new Dictionary<string, Dictionary<string, string>>();
		/// <summary>
		/// Same shape as m_dicBillingInfo, but its sheet fills only the four non-iOS platform keys.
		/// </summary>
		public Dictionary<string, Dictionary<string, string>>		m_dicKakaoBillingInfo	= new Dictionary<string, Dictionary<string, string>>();
		/// <summary>
		/// Holds the unrounded RequirePrice, but only for rows whose RequireType is eCash.
		/// </summary>
		public Dictionary<string, float>							m_dictBillingPrice		= new Dictionary<string, float>();
		/// <summary>
		/// ProductID to a map from zero-based level to price, built from the CubicPrice_N columns.
		/// </summary>
		public Dictionary<string, Dictionary<byte, int>>			m_dictShopPriceInfo		= new Dictionary<string, Dictionary<byte, int>>();
		/// <summary>
		/// Category 1 rows that GetBaseAndBonusCubic recognises, in sheet order.
		/// </summary>
		public List<JDictShopCashInfo>								m_listShopCashInfo		= new List<JDictShopCashInfo>();

		/// <summary>
		/// Used only as outer keys of the billing maps; the iPhone and iPad keys both receive the
		/// IOS_ID column.
		/// </summary>
		public const string g_strPlatformTStore = "0401";
		public const string g_strPlatformOlleh = "0402";
		public const string g_strPlatformGoogle = "0405";
		public const string g_strPlatformNaver = "0407";
		public const string g_strPlatIPhone = "0100";
		public const string g_strPlatIPad = "0200";

		public string ShowDataCount()
		{
			return "m_dicShopInfo: " + m_dicShopInfo.Count;
		}

		/// <summary>
		/// Returns false if the read fails or a row has an eMax money type. Rows read before that
		/// stay loaded. A missing column or an unparsable number throws instead of returning false.
		/// </summary>
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> retList;
			List<string> xmlNodeList = new List<string>();
			xmlNodeList.Add("xls.Shop");
			xmlNodeList.Add("xls.Billing");
			xmlNodeList.Add("xls.Billing_Kakao");
			xmlNodeList.Add("xls.ShopPrice");
			// Results are used by position: retList[0] is read as Shop rows, [1] Billing, [2]
			// Billing_Kakao and [3] ShopPrice, matching the order of xmlNodeList.
			if (JUtil.ReadTabTxt(path, xmlNodeList, out retList) == false)
			{
				return false;
			}

			foreach (Dictionary<string, string> data in retList[0])
			{
				JDictShopInfo tempStruct = new JDictShopInfo();
				tempStruct.m_strProductID			= data["ProductID"];
				tempStruct.m_strName				= data["Name"];
				tempStruct.m_strRes					= data["Resource"];
				tempStruct.m_strDesc				= data["Desc"];
				// Only an exact "O" counts as shown; any other text, including lower-case "o", is
				// false.
				tempStruct.m_bShowList				= data["ShowShop"] == "O" ? true : false;
				// Convert.ToByte throws on text that is not a number from 0 to 255.
				tempStruct.m_eShopType				= (JClass.EShopType)Convert.ToByte(data["ShopType"]);
				tempStruct.m_eRequireType			= (JClass.EMoneyType)Convert.ToByte(data["RequireType"]);
				// Parsed with the invariant culture so "1.99" reads the same on any device locale.
				tempStruct.m_fRequirePrice			= Convert.ToSingle(data["RequirePrice"], CultureInfo.InvariantCulture);
				// Convert.ToInt32 on a float rounds half to even, so 2.5 becomes 2 and 3.5 becomes
				// 4.
				tempStruct.m_nRequirePrice			= Convert.ToInt32(tempStruct.m_fRequirePrice);
				tempStruct.m_eProductType			= (JClass.EMoneyType)Convert.ToByte(data["ProductType"]);
				tempStruct.m_nProductValue			= Convert.ToInt32(data["ProductValue"]);
				tempStruct.m_nCategory				= int.Parse(data["Category"]);
				tempStruct.m_eSaleType				= (JClass.EEventSaleType)Convert.ToByte(data["SaleType"]);
				
				// eMax is rejected for either money type, and the whole load reports failure.
				if (tempStruct.m_eRequireType == JClass.EMoneyType.eMax || tempStruct.m_eProductType == JClass.EMoneyType.eMax)
				{
					return false;
				}

				if (tempStruct.m_eRequireType == JClass.EMoneyType.eCash)
				{
					m_dictBillingPrice.Add(tempStruct.m_strProductID, tempStruct.m_fRequirePrice);
				}

				m_dicShopInfo.Add(tempStruct.m_strProductID, tempStruct);

				if (tempStruct.m_eShopType == JClass.EShopType.eCostumeBuy)
					m_dicCostumeKey.Add((short)tempStruct.m_nProductValue, tempStruct.m_strProductID);

				// Category 1 rows also get a cash-pack entry, for example ProductValue 110 gives
				// index 3, base 100 and bonus 10. Values GetBaseAndBonusCubic does not know stay
				// in m_dicShopInfo but are left out of the list.
				if (tempStruct.m_nCategory == 1)
				{
					JDictShopCashInfo shopCashInfo		= new JDictShopCashInfo();
					shopCashInfo.m_strProductID			= tempStruct.m_strProductID;
					shopCashInfo.m_fCash				= tempStruct.m_fRequirePrice;
					shopCashInfo.m_nPayCubic			= tempStruct.m_nProductValue;
					if(GetBaseAndBonusCubic(shopCashInfo.m_nPayCubic, ref shopCashInfo.m_nBaseCubic, ref shopCashInfo.m_nBonusCubic, ref shopCashInfo.m_nIndex))
					{
						m_listShopCashInfo.Add(shopCashInfo);
					}
				}
			}

			// Each Billing row adds its ProductID under all six platform keys; the first row
			// creates each inner map. A repeated ProductID throws on the inner Add.
			foreach(Dictionary<string, string> data in retList[1])
			{
				string productID	= data["ProductID"];
				string google_ID	= data["Google_ID"];
				string tstore_ID	= data["TStore_ID"];
				string naver_ID		= data["Naver_ID"];
				string olleh_ID		= data["Olleh_ID"];
				string ios_ID		= data["IOS_ID"];

				if (m_dicBillingInfo.ContainsKey(g_strPlatformGoogle))
				{
					m_dicBillingInfo[g_strPlatformGoogle].Add(productID, google_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, google_ID);
					m_dicBillingInfo.Add(g_strPlatformGoogle, dic);
				}

				if (m_dicBillingInfo.ContainsKey(g_strPlatformTStore))
				{
					m_dicBillingInfo[g_strPlatformTStore].Add(productID, tstore_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, tstore_ID);
					m_dicBillingInfo.Add(g_strPlatformTStore, dic);
				}

				if (m_dicBillingInfo.ContainsKey(g_strPlatformNaver))
				{
					m_dicBillingInfo[g_strPlatformNaver].Add(productID, naver_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, naver_ID);
					m_dicBillingInfo.Add(g_strPlatformNaver, dic);
				}

				if (m_dicBillingInfo.ContainsKey(g_strPlatformOlleh))
				{
					m_dicBillingInfo[g_strPlatformOlleh].Add(productID, olleh_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, olleh_ID);
					m_dicBillingInfo.Add(g_strPlatformOlleh, dic);
				}


				// iPhone and iPad share the single IOS_ID column.
				if (m_dicBillingInfo.ContainsKey(g_strPlatIPhone))
				{
					m_dicBillingInfo[g_strPlatIPhone].Add(productID, ios_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, ios_ID);
					m_dicBillingInfo.Add(g_strPlatIPhone, dic);
				}

				if (m_dicBillingInfo.ContainsKey(g_strPlatIPad))
				{
					m_dicBillingInfo[g_strPlatIPad].Add(productID, ios_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, ios_ID);
					m_dicBillingInfo.Add(g_strPlatIPad, dic);
				}
			}

			// No IOS_ID column is read here, so after the switch to this map, lookups with the
			// iPhone or iPad codes find nothing.
			foreach(Dictionary<string, string> data in retList[2])
			{
				string productID	= data["ProductID"];
				string google_ID	= data["Google_ID"];
				string tstore_ID	= data["TStore_ID"];
				string naver_ID		= data["Naver_ID"];
				string olleh_ID		= data["Olleh_ID"];

				if (m_dicKakaoBillingInfo.ContainsKey(g_strPlatformGoogle))
				{
					m_dicKakaoBillingInfo[g_strPlatformGoogle].Add(productID, google_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, google_ID);
					m_dicKakaoBillingInfo.Add(g_strPlatformGoogle, dic);
				}

				if (m_dicKakaoBillingInfo.ContainsKey(g_strPlatformTStore))
				{
					m_dicKakaoBillingInfo[g_strPlatformTStore].Add(productID, tstore_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, tstore_ID);
					m_dicKakaoBillingInfo.Add(g_strPlatformTStore, dic);
				}

				if (m_dicKakaoBillingInfo.ContainsKey(g_strPlatformNaver))
				{
					m_dicKakaoBillingInfo[g_strPlatformNaver].Add(productID, naver_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID, naver_ID);
					m_dicKakaoBillingInfo.Add(g_strPlatformNaver, dic);
				}

				if (m_dicKakaoBillingInfo.ContainsKey(g_strPlatformOlleh))
				{
					m_dicKakaoBillingInfo[g_strPlatformOlleh].Add(productID, olleh_ID);
				}
				else
				{
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add(productID,olleh_ID);
					m_dicKakaoBillingInfo.Add(g_strPlatformOlleh, dic);
				}
			}
			
			const int cubicCount = 10; //현재 임시로 10단까지
			// Reads CubicPrice_1 to CubicPrice_10 and stores them under keys 0 to 9. Reading stops
			// at the first price of 0 or below, so columns after it are ignored. For example 100,
			// 200, 0 gives {0:100, 1:200}.
			foreach(Dictionary<string, string> data in retList[3])
			{
				string productID	= data["ProductID"];
				Dictionary<byte, int> cubicPrice = new Dictionary<byte, int>();

				for(byte i = 0; i < cubicCount; ++i)
				{
					byte cubicLv = i;
					byte dicLv = (byte)(i + 1);
					// Every cell read before the stop must parse as an integer.
					int price = Convert.ToInt32(data["CubicPrice_" + dicLv]);
					if (price <= 0)
						break;

					cubicPrice.Add(cubicLv, price);
				}

				m_dictShopPriceInfo.Add(productID,cubicPrice);
			}
			
			return true;
		}

		/// <summary>
		/// Maps a paid amount to a pack tier 1 to 6 and splits it into base plus bonus, for example
		/// 350 gives index 4, base 300 and bonus 50. For any amount not listed it returns false and
		/// leaves the ref arguments unchanged.
		/// </summary>
		public bool GetBaseAndBonusCubic(int nPayCubic, ref int nBaseCubic, ref int nBonusCubic, ref int nIndex)
		{
			// 10 and 50 are their own base with no bonus, at tiers 1 and 2.
			if(nPayCubic == 10 || nPayCubic == 50)
			{
				if(nPayCubic == 10)
				{
					nIndex = 1;
				}
				else if(nPayCubic == 50)
				{
					nIndex = 2;
				}
				nBaseCubic = nPayCubic;
				nBonusCubic = 0;
			}
			else if(nPayCubic == 105 || nPayCubic == 110)
			{
				nIndex = 3;
				nBaseCubic = 100;
				nBonusCubic = nPayCubic - nBaseCubic;
			}
			else if(nPayCubic == 320 || nPayCubic == 350)
			{
				nIndex = 4;
				nBaseCubic = 300;
				nBonusCubic = nPayCubic - nBaseCubic;
			}
			else if(nPayCubic == 550 || nPayCubic == 600)
			{
				nIndex = 5;
				nBaseCubic = 500;
				nBonusCubic = nPayCubic - nBaseCubic;
			}
			else if(nPayCubic == 1200 || nPayCubic == 1300)
			{
				nIndex = 6;
				nBaseCubic = 1000;
				nBonusCubic = nPayCubic - nBaseCubic;
			}
			else
			{
				return false;
			}
			return true;
		}

		//-----------------------------------------------------------------------------------------------

		public void GetBillingData(string strPlatform, out Dictionary<string, string> dictOut)
		{
			// dictOut is the stored inner map itself, or null when the platform has no entry.
			m_dicBillingInfo.TryGetValue(strPlatform, out dictOut);
		}

		/// <summary>
		/// On false, strBillingProductID keeps whatever the caller passed in.
		/// </summary>
		public bool IsBillingProductID(string strPlatform, string strProductID, ref string strBillingProductID)
		{
			Dictionary<string, string> dict;
			if (!m_dicBillingInfo.TryGetValue(strPlatform, out dict))
				return false;

			string strTmp;
			if (!dict.TryGetValue(strProductID, out strTmp))
				return false;

			strBillingProductID = strTmp;
			return true;
		}

		/// <summary>
		/// On false, eSaleType keeps the caller's value.
		/// </summary>
		public bool GetEventSaleType(string strProductID, ref JClass.EEventSaleType eSaleType)
		{
			JDictShopInfo	shopInfo = new JDictShopInfo();
			if (!m_dicShopInfo.TryGetValue(strProductID, out shopInfo))
				return false;
			
			eSaleType = shopInfo.m_eSaleType;
			return true;
		}

		/// <summary>
		/// Fixed lookup of the product with ProductID ChargeCubic_7; false when the sheet did not
		/// contain it.
		/// </summary>
		public bool GetDailyCubicInfo(out JDictShopInfo jInfo)
		{
			jInfo = new JDictShopInfo();
			return (m_dicShopInfo.TryGetValue("ChargeCubic_7", out jInfo));
		}

		/// <summary>
		/// Afterwards both fields refer to the same map. Called before LoadInfo, both billing
		/// sheets would fill that one map and the second sheet would throw on the repeated
		/// ProductIDs.
		/// </summary>
		public void	ChangeBillingDataForkakao()
		{
			m_dicBillingInfo = m_dicKakaoBillingInfo;
		}

		/// <summary>
		/// byCompBuyCount is the zero-based level key. TryGetValue leaves retInt at 0 on a miss, so
		/// an unknown product or level returns 0. With {0:100, 1:200}, level 1 gives 200 and level
		/// 2 gives 0.
		/// </summary>
		public int GetCompassBuyPrice(string strProductID, byte byCompBuyCount)
		{
			int retInt = 0;
			Dictionary<byte, int> cubicDic = new Dictionary<byte, int>();
			if (!m_dictShopPriceInfo.TryGetValue(strProductID,out cubicDic))
				return retInt;
			
			if(!cubicDic.TryGetValue(byCompBuyCount,out retInt))
				return retInt;
			
			return retInt;
		}
	}
}
