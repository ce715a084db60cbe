// Units as the server sends them: owned units, party slots, PVP enemies and helpers.
using UtilSys;

namespace JClass
{
	//보유 유닛 정보
	public class JUnitInfo
	{
		public long		m_nUnitUID			= CDefine.__INVALID_UID;
		public JShort	m_sUnitID			= CDefine.__INVALID_ID;
		public JInt		m_nUnitExp			= 0;
		public JByte	m_byUpgLv			= 0;
		public JByte	m_byOverLimit		= 0;
		public float	m_fUpgFailBonus		= 0.0f;		// success rate carried over from failed upgrades
		public short	m_sLeaderSkillID	= CDefine.__INVALID_ID;
		public bool		m_bFirstMaxLv		= false;
	}

	//파티(덱)에 편성된 유닛: m_dictDequeUnit[party][unitUID]
	public class JUnitDequeInfo
	{
		public long		m_nUnitUID			= CDefine.__INVALID_UID;
		public byte		m_byUnitPosition	= 0;		// board position, see JConstant
		public bool		m_bLeader			= false;
	}

	//PVP 상대 유닛
	public class JPVPUnitInfo : JUnitInfo
	{
		public byte		m_byUnitPosition	= 0;
		public bool		m_bLeader			= false;
	}

	//도우미로 고를 수 있는 유저(친구, 길드원)
	public class JCollegueInfo
	{
		public int		m_nAccountUID		= CDefine.__INVALID_UID;		// 0 is the built-in default helper
		public string	m_strNick			= string.Empty;
		public short	m_sLeaderUnitID		= CDefine.__INVALID_ID;
		public int		m_nUnitExp			= 0;
		public byte		m_byUnitUpgLv		= 0;
		public short	m_sLeaderSkillID	= CDefine.__INVALID_ID;
	}

	//전투에 함께 나오는 도우미 유닛
	public class JCollegueUnitInfo : JUnitInfo
	{
		public int		m_nAccountUID		= CDefine.__INVALID_UID;
	}
}
