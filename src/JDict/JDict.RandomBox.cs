/*
 * Loads random boxes, each a set of reward types with probability weights. Verify checks that each
 * box's weights sum to 1, and GetEReward draws a reward by walking the cumulative weights.
 * LoadInfo must fill m_dicRandomBox before Verify or GetEReward reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JClass;

namespace JDict
{
	//랜덤 박스 구조체
	public class JDictRandomBoxInfo
	{
		public short					m_sRandomBoxID;//랜덤박스 아이디
		public Dictionary<EReward, float>		m_dictReward;
		public JDictRandomBoxInfo()
		{
			m_sRandomBoxID		= -1;
			m_dictReward		= new Dictionary<EReward, float>();
		}
	}
	
	public class JDictRandomBox
	{
		public Dictionary<short, JDictRandomBoxInfo>	m_dicRandomBox	= new Dictionary<short, JDictRandomBoxInfo>();

		public string ShowDataCount()
		{
			string str = "m_dicRandomBox: " + m_dicRandomBox.Count.ToString();
			return str;
		}
		
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> listDict;
			List<string> userlistString = new List<string>();
			userlistString.Add("xls.RandomBox");
			if (UtilSys.JUtil.ReadTabTxt(path, userlistString, out listDict) == false)
				return false;

			var dictService = listDict[0];
			int count = 0;
			for (int i = 0; i < dictService.Count; ++i)
			{
				JDictRandomBoxInfo jInfo = new JDictRandomBoxInfo();
				jInfo.m_sRandomBoxID= Convert.ToInt16(dictService[i]["RandoxBoxID"]);

				EReward eReward = EReward.eNONE;
				short sRewardType = -1;
				float fRewardRate = 0.0f;
				// Reads up to 25 RewardType_n/RewardRate_n pairs, with n starting at 1. The rate
				// is parsed before the -1 check, so the terminating pair still needs a numeric
				// rate.
				int nCount = 25;
				for (int j = 1; j < nCount+1; ++j)
				{
					sRewardType = Convert.ToInt16(dictService[i]["RewardType_" + j]);
					fRewardRate	= Convert.ToSingle(dictService[i]["RewardRate_" + j], CultureInfo.InvariantCulture);
					
					if(sRewardType == -1)
						break;
					
					eReward = (EReward)sRewardType;
					// A reward type listed twice in one box makes Add throw.
					jInfo.m_dictReward.Add(eReward, fRewardRate);
				}
				
				++count;
				m_dicRandomBox.Add(jInfo.m_sRandomBoxID, jInfo);
			}
			return true;
		}
		
		public bool Verify(ref short sRandomBoxID)
		{
			//총 랜덤 BOX의 합을 검수 해본다;
			foreach (KeyValuePair<short, JDictRandomBoxInfo> kvPairBox in m_dicRandomBox)
			{
				float nTotalRate = 0;
				foreach (KeyValuePair<EReward, float> kvPairReward in kvPairBox.Value.m_dictReward)
				{
					float fTempRate = nTotalRate + kvPairReward.Value;
					// Rounding to 5 decimals after each addition absorbs float drift, so 0.1 + 0.2
					// + 0.7 compares equal to 1. A box with no rewards sums to 0 and fails.
					nTotalRate	= (float)System.Math.Round(fTempRate, 5);
				}

				if (nTotalRate != 1.0f)//5자리에서 반올림 한값
				{
					// Reports the first failing box through sRandomBoxID; later boxes are not
					// checked.
					sRandomBoxID = kvPairBox.Key;
					return false;
				}
			}

			return true;
		}

		public EReward GetEReward(Random Ran, short sRandomBoxID)
		{
			// NextDouble gives a value in [0, 1). The draw is taken before the box lookup, so Ran
			// advances even for an unknown box.
			Single percentage = Convert.ToSingle(Ran.NextDouble());
			float percentage_up		= 0.0f;

			JDictRandomBoxInfo jInfo;
			if(m_dicRandomBox.TryGetValue(sRandomBoxID, out jInfo) == false)
			{
				return EReward.eNONE;
			}

			EReward eReward = EReward.eNONE;
			// Picks the first reward whose running sum reaches the draw, in the dictionary's
			// enumeration order. With A at 0.2 and B at 0.8, a draw of 0.5 passes A (0.2) and
			// selects B (1.0). If the weights total less than the draw, eNONE is returned.
			foreach (KeyValuePair<EReward, float> kvPair in jInfo.m_dictReward)
			{
				percentage_up += kvPair.Value;
				
				if(percentage_up >= percentage)
				{
					eReward = kvPair.Key;
					break;
				}
			}
			
			return eReward;
		}
	}
}
