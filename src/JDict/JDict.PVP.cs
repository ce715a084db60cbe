/*
 * Holds the PVP grade table read from one sheet and maps point totals to grades. LoadInfo fills
 * m_dictPVP keyed by grade. GetPVPGrade walks that table to pick a grade from a point total, and
 * GetPVPGradeInfo and RemainToNextGrade look up a row by grade.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JClass;

namespace JDict
{
	public class JDictPVPGradeInfo
	{
		public byte				m_byGrade;
		public string			m_strGradeName;
		public short			m_sMinPoint;
		public float			m_fWinGoldRate;
		public float			m_fLoseGoldRate;
		public short			m_sWinPoint;
		public short			m_sLosePoint;
		public short			m_sAIWinPoint;
		public short			m_sAILosePoint;
		public byte				m_byMoneyType;
		public int				m_nMoneyValue;
		
		/// <summary>
		/// These defaults hold until LoadInfo overwrites each field from its column.
		/// </summary>
		public JDictPVPGradeInfo()
		{
			m_byGrade			= 0;
			m_strGradeName		= "-";
			m_sMinPoint			= 0;
			m_fWinGoldRate		= 0;
			m_fLoseGoldRate		= 0;
			m_sWinPoint			= 0;
			m_sLosePoint		= 0;
			m_sAIWinPoint		= 0;
			m_sAILosePoint		= 0;
			m_byMoneyType		= 0;
			m_nMoneyValue		= 0;
		}
	}

	public class JDictPVP
	{
		public Dictionary<byte, JDictPVPGradeInfo>	m_dictPVP	= new Dictionary<byte, JDictPVPGradeInfo>();
		

		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> listDict;
			List<string> userlistString = new List<string>();
			userlistString.Add("xls.PVP");
			if (UtilSys.JUtil.ReadTabTxt(path, userlistString, out listDict) == false)
				return false;

			var dictPVP = listDict[0];
			foreach (Dictionary<string, string> dict in dictPVP)
			{
				JDictPVPGradeInfo info = new JDictPVPGradeInfo();
				info.m_byGrade			= Convert.ToByte(dict["Grade"]);
				info.m_strGradeName		= Strings.GetSTR(dict["GradeName"]);
				info.m_sMinPoint		= Convert.ToInt16(dict["MinPoint"]);
				info.m_fWinGoldRate		= Convert.ToSingle(dict["WinGoldRate"], CultureInfo.InvariantCulture);
				info.m_fLoseGoldRate	= Convert.ToSingle(dict["LoseGoldRate"], CultureInfo.InvariantCulture);
				info.m_sWinPoint		= Convert.ToInt16(dict["WinPoint"]);
				info.m_sLosePoint		= Convert.ToInt16(dict["LosePoint"]);
				info.m_sAIWinPoint		= Convert.ToInt16(dict["AIWinPoint"]);
				info.m_sAILosePoint		= Convert.ToInt16(dict["AILosePoint"]);
				info.m_byMoneyType		= Convert.ToByte(dict["MoneyType"]);
				info.m_nMoneyValue		= Convert.ToInt32(dict["MoneyValue"]);

				// A repeated Grade makes Add throw, and Convert.ToByte throws for a Grade outside
				// 0 to 255.
				m_dictPVP.Add(info.m_byGrade, info);
			}
			
			return true;
		}
		
		public string ShowDataCount()
		{
			string str = "m_dicPVP: " + m_dictPVP.Count.ToString();
			return str;
		}

		/// <summary>
		/// Visits rows in the dictionary's enumeration order and keeps the last grade whose
		/// MinPoint is at most sPoint, stopping at the first row above it. This gives the highest
		/// reached grade only when rows come in rising MinPoint order. With MinPoints 0, 100 and
		/// 300 for grades 1 to 3, sPoint 150 gives 2, and a point below every MinPoint gives 0.
		/// </summary>
		public byte GetPVPGrade(short sPoint)
		{
			byte byGrade = 0;
			foreach (KeyValuePair<byte, JDictPVPGradeInfo> kvPair in m_dictPVP)
			{
				if(sPoint < kvPair.Value.m_sMinPoint)
				{
					break;
				}
				byGrade = kvPair.Value.m_byGrade;
			}
			return byGrade;
		}

		public JDictPVPGradeInfo GetPVPGradeInfo(byte byGrade)
		{
			JDictPVPGradeInfo jPVPGradeInfo = new JDictPVPGradeInfo();
			// On a miss, TryGetValue overwrites the fresh instance and null is returned.
			if(m_dictPVP.TryGetValue(byGrade, out jPVPGradeInfo) == false)
			{
				return null;
			}

			return jPVPGradeInfo;
		}

		/// <summary>
		/// Returns the next grade's MinPoint, the total needed to enter it, or 0 when no such grade
		/// exists. A byGrade of 255 wraps to 0 in the byte cast.
		/// </summary>
		public short RemainToNextGrade(byte byGrade)
		{
			JDictPVPGradeInfo jPVPGradeInfo = GetPVPGradeInfo((byte)(byGrade+1));
			if(jPVPGradeInfo == null)
			{
				return 0;
			}

			return jPVPGradeInfo.m_sMinPoint;
		}
	}

}
