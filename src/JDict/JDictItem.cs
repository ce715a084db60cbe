using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	// One row of xls.Item. The effect values are the base values; an owned item carries its own
	// rolled values, which CalcItemAbility scales.
	public class JDictItemInfo
	{
		public short			m_sItemID		= -1;
		public string			m_strName		= string.Empty;
		public string			m_strIcon		= string.Empty;
		public byte				m_byGrade;
		public EEquipType		m_eType			= EEquipType.eMAX;
		public bool				m_bOnlyUpg;
		public JDictEffective	m_jEffect1		= new JDictEffective();
		public JDictEffective	m_jEffect2		= new JDictEffective();
	}

	// One row of xls.ItemGrade.
	public class JDictItemGradeInfo
	{
		public byte			m_byGrade;
		public byte			m_byOverLimitCount;
		public float		m_fUpgRate;
		public int			m_nStoneCount;
	}

	// Item tables: xls.Item and xls.ItemGrade.
	public class JDictItem
	{
		public Dictionary<short, JDictItemInfo>		m_dicItemInfo		= new Dictionary<short, JDictItemInfo>();
		public Dictionary<byte, JDictItemGradeInfo>	m_dicItemGradeInfo	= new Dictionary<byte, JDictItemGradeInfo>();

		public string ShowDataCount()
		{
			return "m_dicItemInfo: " + m_dicItemInfo.Count + "\nm_dicItemGradeInfo: " + m_dicItemGradeInfo.Count;
		}

		/// <summary>
		/// Type 0 is a weapon and 1 an accessory; any other type fails the load. Bad numbers throw
		/// from Convert, a repeated ID throws from Dictionary.Add.
		/// </summary>
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> lstData;
			List<string> lstSheet = new List<string>();
			lstSheet.Add("xls.Item");
			lstSheet.Add("xls.ItemGrade");
			if (!JUtil.ReadTabTxt(path, lstSheet, out lstData))
				return false;

			foreach (Dictionary<string, string> line in lstData[0])
			{
				JDictItemInfo jInfo = new JDictItemInfo();
				jInfo.m_sItemID				= Convert.ToInt16(line["ItemID"]);
				jInfo.m_strName				= Strings.GetSTR(line["Name"]);
				jInfo.m_strIcon				= line["Icon"].ToLower();
				jInfo.m_byGrade				= Convert.ToByte(line["Grade"]);
				jInfo.m_eType				= (EEquipType)Convert.ToByte(line["Type"]);
				jInfo.m_bOnlyUpg			= line["OnlyUpg"] == "O";
				jInfo.m_jEffect1.m_nType	= Convert.ToInt32(line["EffType1"]);
				jInfo.m_jEffect1.m_fValue	= Convert.ToSingle(line["EffValue1"], CultureInfo.InvariantCulture);
				jInfo.m_jEffect2.m_nType	= Convert.ToInt32(line["EffType2"]);
				jInfo.m_jEffect2.m_fValue	= Convert.ToSingle(line["EffValue2"], CultureInfo.InvariantCulture);

				if (jInfo.m_eType >= EEquipType.eMAX)
				{
					UnityEngine.Debug.LogError("failed to load item type! : " + line["Type"]);
					return false;
				}

				m_dicItemInfo.Add(jInfo.m_sItemID, jInfo);
			}

			foreach (Dictionary<string, string> line in lstData[1])
			{
				JDictItemGradeInfo jInfo = new JDictItemGradeInfo();
				jInfo.m_byGrade				= Convert.ToByte(line["Grade"]);
				jInfo.m_byOverLimitCount	= Convert.ToByte(line["OverLimitCount"]);
				jInfo.m_fUpgRate			= Convert.ToSingle(line["UpgRate"], CultureInfo.InvariantCulture);
				jInfo.m_nStoneCount			= Convert.ToInt32(line["StoneCount"]);

				m_dicItemGradeInfo.Add(jInfo.m_byGrade, jInfo);
			}

			return true;
		}

		public JDictItemInfo GetItemInfo(short sItemID)
		{
			JDictItemInfo jInfo;
			m_dicItemInfo.TryGetValue(sItemID, out jInfo);
			return jInfo;
		}

		/// <summary>
		/// The rolled value raised by the grade's rate per upgrade level, for any effect type:
		/// 0.1 at rate 0.2 and upgrade 3 gives 0.16. A grade with no row leaves the value as is.
		/// </summary>
		public float CalcItemAbility(int nType, float fValue, byte byGrade, byte byUpgLv)
		{
			JDictItemGradeInfo jGrade;
			if (!m_dicItemGradeInfo.TryGetValue(byGrade, out jGrade))
				return fValue;

			return fValue * (1f + jGrade.m_fUpgRate * byUpgLv);
		}

		public int GetUseStoneCountByItemGrade(byte byGrade)
		{
			JDictItemGradeInfo jGrade;
			if (!m_dicItemGradeInfo.TryGetValue(byGrade, out jGrade))
				return 0;

			return jGrade.m_nStoneCount;
		}

		public bool IsSameGrade(short sItemID1, short sItemID2)
		{
			JDictItemInfo jInfo1 = GetItemInfo(sItemID1);
			JDictItemInfo jInfo2 = GetItemInfo(sItemID2);
			return jInfo1 != null && jInfo2 != null && jInfo1.m_byGrade == jInfo2.m_byGrade;
		}
	}
}
