/*
 * Data records for a tower floor and its rewards. Each floor carries its name, attributes, boss
 * and monster patterns, rate multipliers and a reward map keyed by a bool, so a floor holds at
 * most two rewards.
 */
using System.Collections.Generic;
using SCDef;
using JClass;


namespace JDict
{
	public class JDictTowerRewardInfo
	{
		public string		m_strRewardName;
		public EMoneyType		m_eRewardType;
		public string			m_strRewardVal;

		public JDictTowerRewardInfo()
		{
			m_strRewardName		= "";
			// eMax marks that no reward type is set.
			m_eRewardType		= EMoneyType.eMax;
			m_strRewardVal		= "";
		}

	}

	public class JDictTowerDungeonInfo 
	{
		public short m_sFloor;
		public string	m_strName;
		public EDungeonAttr m_eAttr;
		public EDungeonAttr m_eBgAttr;
		public string		m_strBosPat;
		public short		m_sBossID;
		public string		m_strMonGroup;
		public List<string>		m_listMonPat;
		public float			m_fAtkRate;
		public float			m_fHPRate;
		public Dictionary<bool, JDictTowerRewardInfo>	m_dictTowerRewardInfo;

		public JDictTowerDungeonInfo()
		{
			m_listMonPat		= new List<string>();
			// Rates default to 1.0, while the floor, name, attributes and boss fields keep their
			// type defaults.
			m_fAtkRate			= 1.0f;
			m_fHPRate			= 1.0f;
			m_dictTowerRewardInfo	= new Dictionary<bool, JDictTowerRewardInfo>();
		}
	}

}
