using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	// Guild tables: xls.GuildGrade (keyed from grade 1), xls.GuildDonate and xls.GuildBuff.
	public class JDictGuild
	{
		public Dictionary<byte, JDictGuildInfo>			m_dictGuildInfo			= new Dictionary<byte, JDictGuildInfo>();
		public Dictionary<byte, JDictDonateBuyInfo>		m_dictDonateBuyInfo		= new Dictionary<byte, JDictDonateBuyInfo>();
		public Dictionary<byte, JDictGuildBuffBuyInfo>	m_dictGuildBuffBuyInfo	= new Dictionary<byte, JDictGuildBuffBuyInfo>();
		// Buff ID -> string key of the buff's name.
		public Dictionary<string, string>				m_dictGuildBuffName		= new Dictionary<string, string>();

		public string ShowDataCount()
		{
			return "m_dictGuildInfo: " + m_dictGuildInfo.Count + "\nm_dictDonateBuyInfo: " + m_dictDonateBuyInfo.Count
				+ "\nm_dictGuildBuffBuyInfo: " + m_dictGuildBuffBuyInfo.Count;
		}

		/// <summary>
		/// Sheets are read by position. Bad numbers throw from Convert, a repeated key throws from
		/// Dictionary.Add.
		/// </summary>
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> lstData;
			List<string> lstSheet = new List<string>();
			lstSheet.Add("xls.GuildGrade");
			lstSheet.Add("xls.GuildDonate");
			lstSheet.Add("xls.GuildBuff");
			if (!JUtil.ReadTabTxt(path, lstSheet, out lstData))
				return false;

			foreach (Dictionary<string, string> line in lstData[0])
			{
				JDictGuildInfo jInfo = new JDictGuildInfo();
				jInfo.m_byGradeType		= Convert.ToByte(line["Grade"]);
				jInfo.m_strGradeName	= Strings.GetSTR(line["GradeName"]);
				jInfo.m_byMinRank		= Convert.ToByte(line["MinRank"]);
				jInfo.m_byMaxRank		= Convert.ToByte(line["MaxRank"]);
				jInfo.m_bPercent		= line["Percent"] == "O";
				jInfo.m_nRewardCubic	= Convert.ToInt32(line["RewardCubic"]);
				jInfo.m_fAdvGoldRate	= Convert.ToSingle(line["AdvGoldRate"], CultureInfo.InvariantCulture);
				jInfo.m_strIconName		= line["Icon"];
				m_dictGuildInfo.Add(jInfo.m_byGradeType, jInfo);
			}

			foreach (Dictionary<string, string> line in lstData[1])
			{
				JDictDonateBuyInfo jInfo = new JDictDonateBuyInfo();
				jInfo.m_byDonateBuyID	= Convert.ToByte(line["DonateBuyID"]);
				jInfo.m_nUseDonateGold	= Convert.ToInt32(line["UseGold"]);
				jInfo.m_nGetDonatePoint	= Convert.ToInt32(line["GetPoint"]);
				m_dictDonateBuyInfo.Add(jInfo.m_byDonateBuyID, jInfo);
			}

			foreach (Dictionary<string, string> line in lstData[2])
			{
				JDictGuildBuffBuyInfo jInfo = new JDictGuildBuffBuyInfo();
				jInfo.m_byGuildBuffBuyID	= Convert.ToByte(line["GuildBuffBuyID"]);
				jInfo.m_strBuffID			= line["BuffID"];
				jInfo.m_nUsePoint			= Convert.ToInt32(line["UsePoint"]);
				m_dictGuildBuffBuyInfo.Add(jInfo.m_byGuildBuffBuyID, jInfo);
				m_dictGuildBuffName[jInfo.m_strBuffID] = line["Name"];
			}

			return true;
		}

		// Translated grade name; empty for an unknown grade.
		public string GetGuildGrade(byte byGrade)
		{
			JDictGuildInfo jInfo;
			return m_dictGuildInfo.TryGetValue(byGrade, out jInfo) ? jInfo.m_strGradeName : string.Empty;
		}

		// Bonus adventure gold rate of a guild grade, e.g. 0.1 for 10%; 0 for an unknown grade.
		public float GetGuildAdvGoldRateByGrade(byte byGrade)
		{
			JDictGuildInfo jInfo;
			return m_dictGuildInfo.TryGetValue(byGrade, out jInfo) ? jInfo.m_fAdvGoldRate : 0f;
		}

		// Buff ID and guild point price of a purchase; false (refs untouched) for an unknown one.
		public bool GetGuildBuffBuyInfo(byte byGuildBuffBuyID, ref string strBuffID, ref int nUsePoint)
		{
			JDictGuildBuffBuyInfo jInfo;
			if (!m_dictGuildBuffBuyInfo.TryGetValue(byGuildBuffBuyID, out jInfo))
				return false;

			strBuffID = jInfo.m_strBuffID;
			nUsePoint = jInfo.m_nUsePoint;
			return true;
		}

		// String key of a guild buff's name; the buff ID itself when it is not a guild buff.
		public string GetGuildBuffName(string strBuffID)
		{
			string strName;
			return m_dictGuildBuffName.TryGetValue(strBuffID, out strName) ? strName : strBuffID;
		}
	}
}
