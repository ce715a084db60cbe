using System;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	// One step of an achievement: the goal and up to two rewards. A second reward whose money
	// type is eNum or above is unused.
	public class JDictAchieveStepInfo
	{
		public int		m_nGoalValue;
		public byte		m_byMoneyType1;
		public int		m_nMoneyValue1;
		public string	m_strMoneyName1	= string.Empty;
		public byte		m_byMoneyType2	= (byte)JClass.EMoneyType.eNum;
		public int		m_nMoneyValue2;
		public string	m_strMoneyName2	= string.Empty;
	}

	// An achievement of xls.Achieve. m_byType 0 is a normal and 1 a daily achievement;
	// m_byGoalType is an EAchiGoalType value. Steps are keyed from 1.
	public class JDictAchieveInfo
	{
		public short								m_sAchieveID		= -1;
		public byte									m_byType;
		public byte									m_byGoalType;
		public string								m_strAchieveName	= string.Empty;
		public string								m_strAchieveDesc	= string.Empty;
		public string								m_strIconName		= string.Empty;
		public Dictionary<byte, JDictAchieveStepInfo>	m_dictStep		= new Dictionary<byte, JDictAchieveStepInfo>();
	}

	public class JDictAchieve
	{
		public Dictionary<short, JDictAchieveInfo>	m_dictAchieve	= new Dictionary<short, JDictAchieveInfo>();

		public string ShowDataCount()
		{
			return "m_dictAchieve: " + m_dictAchieve.Count;
		}

		/// <summary>
		/// One row per step; the first row of an AchieveID sets its name, type and icon. A step
		/// repeated for one achievement throws from Dictionary.Add.
		/// </summary>
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> lstData;
			List<string> lstSheet = new List<string>();
			lstSheet.Add("xls.Achieve");
			if (!JUtil.ReadTabTxt(path, lstSheet, out lstData))
				return false;

			foreach (Dictionary<string, string> line in lstData[0])
			{
				short sAchieveID = Convert.ToInt16(line["AchieveID"]);
				JDictAchieveInfo jInfo;
				if (!m_dictAchieve.TryGetValue(sAchieveID, out jInfo))
				{
					jInfo = new JDictAchieveInfo();
					jInfo.m_sAchieveID		= sAchieveID;
					jInfo.m_byType			= Convert.ToByte(line["Type"]);
					jInfo.m_byGoalType		= Convert.ToByte(line["GoalType"]);
					jInfo.m_strAchieveName	= Strings.GetSTR(line["Name"]);
					jInfo.m_strAchieveDesc	= Strings.GetSTR(line["Desc"]);
					jInfo.m_strIconName		= line["Icon"];
					m_dictAchieve.Add(sAchieveID, jInfo);
				}

				JDictAchieveStepInfo jStep = new JDictAchieveStepInfo();
				jStep.m_nGoalValue		= Convert.ToInt32(line["GoalValue"]);
				jStep.m_byMoneyType1	= Convert.ToByte(line["MoneyType1"]);
				jStep.m_nMoneyValue1	= Convert.ToInt32(line["MoneyValue1"]);
				jStep.m_strMoneyName1	= Strings.GetSTR(line["MoneyName1"]);
				jStep.m_byMoneyType2	= Convert.ToByte(line["MoneyType2"]);
				jStep.m_nMoneyValue2	= Convert.ToInt32(line["MoneyValue2"]);
				jStep.m_strMoneyName2	= Strings.GetSTR(line["MoneyName2"]);

				jInfo.m_dictStep.Add(Convert.ToByte(line["Step"]), jStep);
			}

			return true;
		}
	}
}
