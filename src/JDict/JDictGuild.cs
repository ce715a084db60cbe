/*
 * Plain data records for guild grades, raid monsters, raid reward rates by rank, donation
 * purchases and guild buff purchases. Each constructor sets zero, empty or sentinel defaults, and
 * nothing here loads or checks the values.
 */
using UtilSys;
using JClass;

namespace JDict
{
	public class JDictGuildInfo
	{
		public byte m_byGradeType;
		public string m_strGradeName;
		public byte m_byMinRank;
		public byte m_byMaxRank;
		public bool m_bPercent;
		public int m_nRewardCubic;
		public float m_fAdvGoldRate;

		public string m_strIconName;

		public JDictGuildInfo()
		{
			m_byGradeType = 0;
			m_strGradeName = string.Empty;
			m_byMinRank = 0;
			m_byMaxRank = 0;
			m_bPercent = false;
			m_nRewardCubic = 0;
			m_fAdvGoldRate = 0.0f;

			m_strIconName = string.Empty;
		}
	}

	public class JDictGuildRaidMonInfo
	{
		public byte m_byNum;
		public short m_sMonID;
		public EUnitAttr m_eAttr;

		public JDictGuildRaidMonInfo()
		{
			m_byNum = 0;
			// A -1 ID and the eMAX attribute are the unset defaults, distinct from any real
			// monster or attribute value.
			m_sMonID = -1;
			m_eAttr = EUnitAttr.eMAX;
		}
	}

	public class JDictGuildRaidRewardUserInfo
	{
		public int m_nRank;
		public float m_fRewardRate;

		public JDictGuildRaidRewardUserInfo()
		{
			m_nRank = 0;
			m_fRewardRate = 0.0f;
		}
	}

	public class JDictDonateBuyInfo
	{
		public byte m_byDonateBuyID;
		public int m_nUseDonateGold;
		public int m_nGetDonatePoint;

		public JDictDonateBuyInfo()
		{
			m_byDonateBuyID = 0;
			m_nUseDonateGold = 0;
			m_nGetDonatePoint = 0;
		}
	}

	public class JDictGuildBuffBuyInfo
	{
		public byte m_byGuildBuffBuyID;
		public string m_strBuffID;
		public int m_nUsePoint;

		public JDictGuildBuffBuyInfo()
		{
			m_byGuildBuffBuyID = 0;
			m_strBuffID = string.Empty;
			m_nUsePoint= 0;
		}
	}
}
