// Items, equip slots and evolution stone rewards as the server sends them.
using UtilSys;

namespace JClass
{
	//보유 아이템 정보
	public class JItemInfo
	{
		public long		m_nItemUID			= CDefine.__INVALID_UID;
		public JShort	m_sItemID			= CDefine.__INVALID_ID;
		public JByte	m_byUpgLv			= 0;
		public JByte	m_byOverLimit		= 0;
		public JFloat	m_fValue1			= 0.0f;		// rolled values of the two item effects
		public JFloat	m_fValue2			= 0.0f;
		public float	m_fUpgFailBonus		= 0.0f;
		public long		m_nEquipUnitUID		= CDefine.__INVALID_UID;
	}

	//다른 유저 유닛이 장착한 아이템
	public class JItemMinInfo
	{
		public long		m_nEquipUnitUID		= CDefine.__INVALID_UID;
		public byte		m_byEquipIdx		= 0;		// JDict.EEquipType
		public JShort	m_sItemID			= CDefine.__INVALID_ID;
		public JByte	m_byUpgLv			= 0;
		public JFloat	m_fValue1			= 0.0f;
		public JFloat	m_fValue2			= 0.0f;
	}

	//유닛 장착 아이템: m_dictItemEquip[unitUID]
	public class JItemEquipUID
	{
		public long		m_nWeaponUID		= CDefine.__INVALID_UID;
		public long		m_nAccessoryUID		= CDefine.__INVALID_UID;
	}

	//진화석 보상
	public class JRewardEvlStone
	{
		public JDict.EUnitAttr	m_eAttr		= JDict.EUnitAttr.eRED;
		public JShort	m_sGetValue			= 0;
		public JShort	m_sCurValue			= 0;		// the account's count after the reward
	}
}
