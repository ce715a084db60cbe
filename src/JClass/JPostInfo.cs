// Post box entries and achievement progress as the server sends them.
namespace JClass
{
	//우편함 목록
	public class JPostList
	{
		public long		m_nPostUID			= CDefine.__INVALID_UID;
		public byte		m_byPostType		= (byte)JDict.EPostType.eMax;
		public string	m_strPostType		= string.Empty;		// event title, shown instead of the type name when set
		public string	m_strSenderNick		= string.Empty;
		public byte		m_byRewardType		= (byte)EMoneyType.eMax;
		public int		m_nValue			= 0;
		public int		m_nRemainTime		= 0;		// hours
	}

	//우편 보상 요약(보상 테이블에서 채움)
	public class JPostListMinInfo
	{
		public JDict.EPostType	m_ePostType	= JDict.EPostType.eMax;
		public string	m_strPostType		= string.Empty;
		public EMoneyType	m_eMoneyType	= EMoneyType.eMax;
		public int		m_nValue			= 0;
	}

	//우편 수령 결과
	public class JPostListReceipt
	{
		public long		m_nPostUID			= CDefine.__INVALID_UID;
		public byte		m_byRewardType		= (byte)EMoneyType.eMax;
		public int		m_nGetValue			= 0;
		public int		m_nCurValue			= 0;		// the account's amount after receipt
	}

	//업적 진행: ACHIEVE_LIST[achieveID]
	public class JAchieveInfo
	{
		public byte		m_byStep			= 0;
		public int		m_nCurValue			= 0;
		public byte		m_byRewardStep		= 0;		// last step whose reward was taken
	}
}
