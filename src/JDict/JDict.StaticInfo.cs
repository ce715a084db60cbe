using JClass;
using UtilSys;

namespace JDict
{	
	//def 변수 구조체 : 기본 고정 변수들
	public class JDictLevelInfo
	{
		public int			m_nLevel;
		public int			m_nRequireExp;
		
		public JDictLevelInfo()
		{
			m_nLevel			= 0;
			m_nRequireExp		= 0;
		}
	}
	
    //유닛 레벨 업 테이블 구조체
    public class JDictUnitLevelInfo
    {
		public int			m_nLevel;
		public int			m_nRequireExp;//EXP
		public int			m_nComposeReqGold;//합성할떄 소모하는 Gold
		
        public JDictUnitLevelInfo()
        {
            m_nLevel			= 0;
            m_nRequireExp		= 0;
			m_nComposeReqGold	= 0;
        }
    }

    public class JDictAttrBonus
    {
        public EUnitAttr m_eAttr = EUnitAttr.eNONE;
		/// <summary>
		/// One row per attribute except eMax itself, with six columns each.
		/// </summary>
		public JFloat[,]	m_fBonusRate = new JFloat[(int)EUnitAttr.eMax-1, 6];
	}

	//정적인 상수들
	public class JDictStaticInfo
	{
		//게임에 사용되는 전역변수
		public short				m_sDefaultUnitID1;			//대장유닛
		public short				m_sDefaultUnitID2;
		public short				m_sDefaultUnitID3;
		public short				m_sDefaultUnitID4;
		public short				m_sDefaultUnitID5;

		public short				m_sAdvCompassMax;			//나침반 최대값
		public short				m_sAdvCompassRecTime;		//나침반 충전에 걸리는 시간
		public short				m_sBossCompassMax;			//나침반 최대값
		public short				m_sBossCompassRecTime;		//나침반 충전에 걸리는 시간

		public short				m_sDimCompassMax;			//나침반 최대값 : 차원
		public short				m_sDimCompassRecTime;		//나침반 충전에 걸리는 시간 : 차원
		public short				m_sDimCompassConsume;		//차원 해소시 나침반 소모량 : 차원

		public short				m_sBossSummonTime;			//보스가 등장되기 전까지 남은 시간
		public short				m_sBossRenewTime;			//보스가 등장한 후 갱신타임
		public short				m_sBossExistTime;			//보스가 등장후 몇 초간 존재할지
		public int					m_nBossRenewGold;			//전투 시작 보스가 실패 했을경우 다시 시작하기 비용
		public short				m_sBossKillLimitTime;		//보스 캐릭터에서 몇 초이상 경과할경우 페널티 발생 초;

		public short				m_sLvUp_Adv_Compass_RecValue;
		
		public short				m_sPVPInitPoint;			//PVP 시작 포인트;
		public short				m_sPVPCompassMax;			//PVP COMPASS MAX
		public short				m_sPVPCompassRecTime;		//PVP COMPASS 최초 환급시간
		public short				m_sPVPCompassConsume;		//공격 1회당 증감 소모;	

		public byte					m_byUnitLimitCount;			//유닛 최대 보유수
		public byte					m_byItemLimitCount;			//아이템 최대 보유수

		public byte					m_byFriendMaxCount;			//친구 최대 수
		public byte					m_byFriendReqMaxCount;		//친구 추가 요청허용 최대수
		public byte					m_byFriendDayDelCount;		//하루 최대 친구 삭제 수

		public int					m_nGuildCreateGold;			//길드 생성 비용
		public int					m_nGuildAllMessageGold;		//길드 전체 메시지 전송 비용

		public byte					m_byGuildJoinReqMaxCount;	//길드 가입 요청 최대 수
		public byte					m_byGuildListMaxCount;		//길드 리스트 최대 수

		public byte					m_byGuildRaidGenerateHour;	//길드 토벌보스 발생 시간
		public short				m_sGuildRaidMaintainTime;	//길드 토벌보스 유지 시간
		public short				m_sGuildRaidNextGeneratetime;//길드 토벌보스 발생 간격
		public byte					m_byMaxJoinCount;			//길드 파티원 수
		public short				m_sFriendPointMax;			//우정포인트 최대량
		public short				m_sGuildRaidJoinLimitTime;	//길드 가입 시간 제한 시간
		public byte					m_byGuildRaidJoinMaxUser;	//길드 토벌보스 요청 최대수
		public short				m_sGuildRaidBossAtkUpTimeSection;//길드 토벌보스 데미지 상승 구간
		public float				m_fGuildRaidBossAtkUpRate;	//데미지 상승구간 당 데미지 상승 비율
		
		public byte					m_byRecommendMaxCount;		//횟수
		public int					m_nRecommendCubic;			//추천받은 유저로 10회째 게임 시작시 주는 큐빅

		public int					m_nUnitLimitExtendCubic;	//유닛 보유 한계치 확장될때 지불하는 금액
		public int					m_nItemLimitExtendCubic;	//아이템 보유 한계치 확장될때 지불하는 금액
		public byte					m_byUnitMaxExtendSlot;		//유닛 최대 확장 슬롯
		public byte					m_byItemMaxExtendSlot;		//아이템 최대 확장

		public byte					m_byWorldBossGenerateHour;	//월드 보스 발생 시간
		public short				m_sWorldBossMaintainTime;	//월드 보스 유지 시간
		public short				m_sWorldBossNextGeneratetime;//월드 보스 발생 간격
		public byte					m_byWorldBossMaxJoinCount;	//파티원 수
		public byte					m_byWorldBossJoinMaxUser;	//월드 보스 요청 최대수
		public short				m_sWorldBossAtkUpTimeSection;//월드 보스 데미지 상승 구간
		public float				m_fWorldBossAtkUpRate;		//데미지 상승구간 당 데미지 상승 비율

		public int					m_nDailyCubicCharge;		//일일 큐빅 충전량
		public short				m_sFirstUnitTenBuyRandomBoxID;//처음 시작시 유닛 뽑기 테이블	
		public byte					m_byDayMaxInviteCount;		//캐시샵. 하루 초대 가능 회수
		public byte					m_byMaxInviteCount;			//캐시샵. 최대 초대 가능 회수

		public byte					m_byDayCompReceiptTime;		//광고 후 보상 획득 가능 횟수
		public byte					m_byDayTowerCount;			//타워 최대 플레이 가능 횟수
		public byte					m_byTowerCoolTime;			//타워 플레이 간격 (분)
		public byte					m_byPvpCoolTime;			//PVP 플레이 간격

		public byte					m_byDayAdvCompMaxBuy;		//하루에 ADV NPC에게 구매해서 얻을 수 있는 최대 치
		public byte					m_byDayDimCompMaxBuy;		//하루에 Dim NPC에게 구매해서 얻을 수 있는 최대 치
		public byte					m_byDayBossCompMaxBuy;		//하루에 Boss NPC에게 구매해서 얻을 수 있는 최대 치
		public byte					m_byDayPvpCompMaxBuy;		//하루에 PVP NPC에게 구매해서 얻을 수 있는 최대 치

		public byte					m_byDayEliteDunMaxClear;	//하루에 Elite 던전을 클리어 할 수 있는 최대 횟수
		public byte					m_byDayEliteDunMaxBuy;		//하루에 Elite 던전을 구매 할 수 있는 최대 횟수

		public byte					m_byFragmentUsableCount;	//팅굴단 최대 보유 가능 개수
		public byte					m_byConsecutivelyUseSweepCnt;//일괄 소탕 최대 횟수
		public int					m_nGetPVPExp;				//PVP 획득 경험치
		public short				m_sFixUnitTenBuyRandomBoxID;//결제 10회 유닛 뽑기 테이블 (PC결제)
		public JDictStaticInfo()
		{
			// A unit ID of -1 means not set; a loader must replace it.
			m_sDefaultUnitID1			= -1;
			m_sDefaultUnitID2			= -1;
			m_sDefaultUnitID3			= -1;
			m_sDefaultUnitID4			= -1;
			m_sDefaultUnitID5			= -1;
			
			m_sAdvCompassMax			= 0;
			m_sAdvCompassRecTime		= 0;
			m_sBossCompassMax			= 0;
			m_sBossCompassRecTime		= 0;
			
			m_sDimCompassMax			= 0;
			m_sDimCompassRecTime		= 0;
			m_sDimCompassConsume		= 0;
			
			m_sBossSummonTime			= 0;
			m_sBossRenewTime			= 0;
			m_sBossExistTime			= 0;
			m_nBossRenewGold			= 0;
			m_sBossKillLimitTime		= 0;

			m_sLvUp_Adv_Compass_RecValue	= 0;
			
			m_sPVPInitPoint				= 0;
			m_sPVPCompassMax			= 0;
			m_sPVPCompassRecTime		= 0;
			m_sPVPCompassConsume		= 0;
			
			m_byUnitLimitCount			= 0;
			m_byItemLimitCount			= 0;
			
			m_byFriendMaxCount			= 0;
			m_byFriendReqMaxCount		= 0;
			m_byFriendDayDelCount		= 0;
			
			m_nGuildCreateGold			= 0;
			m_nGuildAllMessageGold		= 0;
			
			m_byGuildJoinReqMaxCount	= 0;
			m_byGuildListMaxCount		= 0;
			
			m_byGuildRaidGenerateHour	= 0;
			m_sGuildRaidMaintainTime	= 0;
			m_sGuildRaidNextGeneratetime= 0;
			m_byMaxJoinCount			= 0;
			m_sFriendPointMax			= 0;
			m_sGuildRaidJoinLimitTime	= 0;
			m_byGuildRaidJoinMaxUser	= 0;
			m_sGuildRaidBossAtkUpTimeSection = 0;
			m_fGuildRaidBossAtkUpRate	= 0.0f;
			m_byRecommendMaxCount 		= 0;
			m_nRecommendCubic 			= 0;
			m_nUnitLimitExtendCubic		= 0;
			m_nItemLimitExtendCubic		= 0;
			m_byUnitMaxExtendSlot		= 0;
			m_byItemMaxExtendSlot		= 0;
			
			m_byWorldBossGenerateHour	= 0;
			m_sWorldBossMaintainTime	= 0;
			m_sWorldBossNextGeneratetime= 0;
			m_byWorldBossMaxJoinCount	= 0;
			m_byWorldBossJoinMaxUser	= 0;
			m_sWorldBossAtkUpTimeSection= 0;
			m_fWorldBossAtkUpRate		= 0.0f;
			m_nDailyCubicCharge			= 0;
			// -1 marks no random box, matching the JDictRandomBoxInfo default.
			m_sFirstUnitTenBuyRandomBoxID= -1;

			m_byDayMaxInviteCount		= 0;
			m_byMaxInviteCount			= 0;

			m_byDayCompReceiptTime		= 0;
			m_byDayTowerCount			= 0;
			m_byTowerCoolTime			= 0;
			m_byPvpCoolTime				= 0;
			m_byDayAdvCompMaxBuy		= 0;
			m_byDayDimCompMaxBuy		= 0;
			m_byDayBossCompMaxBuy		= 0;
			m_byDayPvpCompMaxBuy		= 0;

			m_byDayEliteDunMaxClear		= 0;
			m_byDayEliteDunMaxBuy		= 0;

			m_byFragmentUsableCount		= 0;
			m_byConsecutivelyUseSweepCnt= 0;
			m_nGetPVPExp				= 0;
			m_sFixUnitTenBuyRandomBoxID= -1;
		}
	}
}
