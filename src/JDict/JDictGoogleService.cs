/*
 * Loads achievement definitions and a leaderboard ID from two tab-text tables, and maps a reached
 * value to the best matching achievement. Each achievement row keeps up to two goal values, and
 * only the first is used when matching.
 */
using System;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	public class JDictGoogleAchieveInfo
	{
		public EGoogleAchieve m_eType;
		public EGoogleAchieveList m_eListType;
		public string m_strID;
		/// <summary>
		/// Filled from GoalVal_1 and GoalVal_2, stopping at the first -1, so it can be empty.
		/// </summary>
		public List<int> m_listGoalVal;

		public JDictGoogleAchieveInfo()
		{
			m_eType = EGoogleAchieve.eMAX;
			m_eListType = EGoogleAchieveList.eMax;
			m_strID = string.Empty;
			m_listGoalVal = new List<int>();
		}
	}
	public class JDictGoogleService
	{
		public Dictionary<EGoogleAchieve, JDictGoogleAchieveInfo> m_dictGSInfo;
		/// <summary>
		/// Holds the LeaderBoardID of the last row read.
		/// </summary>
		public string m_strLeaderBoardID = string.Empty;

		public JDictGoogleService()
		{
			m_dictGSInfo = new Dictionary<EGoogleAchieve, JDictGoogleAchieveInfo>();
		}

		public string ShowDataCount()
		{
			return "m_dictGSInfo: " + m_dictGSInfo.Count.ToString();
		}

		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> lstData;
			List<string> lstTemp = new List<string>();
			lstTemp.Add("xls.GoogleAchieve");
			lstTemp.Add("xls.GoogleLeaderBoard");

			if (!UtilSys.JUtil.ReadTabTxt(path, lstTemp, out lstData))
			{
				return false;
			}

			// 기본 정보 읽다
			foreach (Dictionary<string, string> line in lstData[0])
			{
				JDictGoogleAchieveInfo jGSInfo = new JDictGoogleAchieveInfo();
				jGSInfo.m_eType = (EGoogleAchieve)(Convert.ToByte(line["AchieveType"]));
				jGSInfo.m_eListType = (EGoogleAchieveList)(Convert.ToByte(line["AchieveListType"]));
				jGSInfo.m_strID = line["AchieveID"];

				int nVal = -1;
				for (byte i = 1; i <= 2; ++i)
				{
					nVal = Convert.ToInt32(line["GoalVal_" + i.ToString()]);
					if (nVal == -1) break;

					jGSInfo.m_listGoalVal.Add(nVal);
				}

				// A repeated AchieveType throws, since Add rejects duplicate keys.
				m_dictGSInfo.Add(jGSInfo.m_eType, jGSInfo);
			}

			// 리더 보드 정보 읽다
			foreach (Dictionary<string, string> line in lstData[1])
			{
				m_strLeaderBoardID = line["LeaderBoardID"];
			}

			return true;
		}

		/// <summary>
		/// Among achievements of eListType, returns the one with the highest first goal that nVal
		/// reaches. Goals of 0 or less never match because the best starts at 0. Example: goals 10,
		/// 50 and 100 with nVal 60 give the 50 one. Returns eMAX if none qualify.
		/// </summary>
		public EGoogleAchieve GetAchieveType(EGoogleAchieveList eListType, int nVal)
		{
			EGoogleAchieve eType = EGoogleAchieve.eMAX;
			int nBestGoalVal = 0;
			foreach (KeyValuePair<EGoogleAchieve, JDictGoogleAchieveInfo> pair in m_dictGSInfo)
			{
				if (pair.Value.m_eListType != eListType) continue;
				if (pair.Value.m_listGoalVal.Count == 0) continue;

				if (nVal >= pair.Value.m_listGoalVal[0] && pair.Value.m_listGoalVal[0] > nBestGoalVal)
				{
					eType = pair.Key;
					nBestGoalVal = pair.Value.m_listGoalVal[0];
				}
			}

			return eType;
		}
	}
}
