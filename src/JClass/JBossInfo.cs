// Boss list, boss damage and world boss ranking data as the server sends them.
namespace JClass
{
	//소환된 보스
	public class JBossListInfo
	{
		public long		m_nBossUID			= CDefine.__INVALID_UID;
		public JShort	m_sMonsterID		= CDefine.__INVALID_ID;
		public string	m_strCreatorNick	= string.Empty;
		public byte		m_byState			= 0;		// EBossState
		public int		m_nRemainTime		= 0;		// seconds
		public bool		m_bAwakening		= false;	// awakened bosses are fought at normal level
	}

	//보스에 준 유저별 피해
	public class JBossDamageInfo
	{
		public int		m_nAccountUID		= CDefine.__INVALID_UID;
		public string	m_strNick			= string.Empty;
		public JFloat	m_fDamage			= 0.0f;
	}

	//월드보스 순위
	public class JWorldBossRankInfo
	{
		public int		m_nRank				= 0;
		public int		m_nAccountUID		= CDefine.__INVALID_UID;
		public string	m_strNick			= string.Empty;
		public short	m_sLeaderUnitID		= CDefine.__INVALID_ID;
		public int		m_nTotalDamage		= 0;
	}
}
