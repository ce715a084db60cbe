// Guild, guild member and guild raid ranking data as the server sends them.
using System.Collections.Generic;

namespace JClass
{
	//내 길드 정보(계정에 붙어 있음), m_nGuildUID -1 은 길드 없음
	public class JGuildDynamicInfo
	{
		public int		m_nGuildUID				= CDefine.__INVALID_UID;
		public byte		m_byGuildGrade			= 0;
		public string	m_strGuildBuffID		= string.Empty;
		public short	m_sGuildBuffRemainTime	= 0;		// minutes
	}

	public class JGuildInfo
	{
		public int		m_nGuildUID				= CDefine.__INVALID_UID;
		public string	m_strGuildName			= string.Empty;
		public byte		m_byGuildGrade			= 0;
		public string	m_strGuildIntro			= string.Empty;
		public List<JGuildUserListInfo>	m_listGuildUserList	= new List<JGuildUserListInfo>();
		public int		m_nGuildPoint			= 0;		// donated points not yet spent on guild buffs
	}

	//길드 목록(추천, 가입 요청)
	public class JGuildListInfo
	{
		public int		m_nGuildUID				= CDefine.__INVALID_UID;
		public string	m_strGuildName			= string.Empty;
		public byte		m_byGuildGrade			= 0;
		public string	m_strMasterNick			= string.Empty;
		public byte		m_byUserCount			= 0;
		public string	m_strGuildIntro			= string.Empty;
	}

	//길드원, 가입 요청 유저
	public class JGuildUserListInfo
	{
		public int		m_nAccountUID			= CDefine.__INVALID_UID;
		public string	m_strNick				= string.Empty;
		public byte		m_byUserGrade			= 0;		// JDict.eGuildUserGrade, 0 is the master
		public int		m_nAccountExp			= 0;
		public short	m_sUnitID				= CDefine.__INVALID_ID;
		public short	m_sLastConnectTime		= 0;
		public int		m_nWeekDonatePoint		= 0;		// points the member donated this week
		public int		m_nTotalDonatePoint		= 0;
	}

	//섬멸전 길드 순위
	public class JGuildRaidRankInfo
	{
		public int		m_nRank					= 0;
		public int		m_nGuildUID				= CDefine.__INVALID_UID;
		public string	m_strGuildName			= string.Empty;
		public byte		m_byGuildGrade			= 0;
		public int		m_nTotalDamage			= 0;
	}

	//섬멸전 길드원 순위
	public class JGuildRaidUserRankInfo
	{
		public int		m_nRank					= 0;
		public int		m_nAccountUID			= CDefine.__INVALID_UID;
		public string	m_strNick				= string.Empty;
		public byte		m_byPlayCount			= 0;
		public int		m_nTotalDamage			= 0;
	}
}
