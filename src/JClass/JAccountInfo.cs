/*
 * Holds one account's state as a container of public fields. Its only method is a constructor that
 * gives every field a starting value. Other code reads and writes the fields directly, so nothing
 * checks what is stored and no call order is needed. Counters start at zero and flags at false,
 * except m_bKakaoReceive, which starts true. Several IDs start at -1 as a not-set marker. Every
 * dictionary and list, and the guild object, starts as a new empty instance rather than null, so
 * callers can add entries or read them without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using StrTable;
using UtilSys;

namespace JClass
{
  //유저 계정 정보 입니다.
  //서버에서 구조를 받아오고 이걸 돌려 쓰는 개념
  public class JAccountInfo
  {
    /// <summary>
    /// Each member takes its value from a constant on WeldatoLoginSystem, so those constants must
    /// be compile-time values, and changing one changes the number this enum holds.
    /// </summary>
    public enum LOGIN_TYPE
    {
      NAVER_LOGIN = WeldatoLoginSystem.LOGIN_TYPE_NAVER,
      KAKAO_LOGIN = WeldatoLoginSystem.LOGIN_TYPE_KAKAO,
    }
    /// <summary>
    /// Starts at -1 in the constructor, which lets code tell an account that has not been filled
    /// from one that has.
    /// </summary>
    public int                                                                              m_nAccountUID;
    public string                                                                           m_strMail;
    public string                                                                           m_strNick;
    public int                                                                              m_nExp;
    public short                                                                            m_sAdvCompass;
    public short                                                                            m_sBossCompass;
    public short                                                                            m_sPVPCompass;
    public short                                                                            m_sDIMCompass;
    /// <summary>
    /// The constructor assigns the literal 0 here and to m_nCubic, so JInt must have an implicit
    /// conversion from int.
    /// </summary>
    public JInt                                                                             m_nGold;
    public JInt                                                                             m_nCubic;
    /// <summary>
    /// Also assigned the literal 0 in the constructor, as m_sAuthCode is, so JShort must likewise
    /// convert implicitly from an int constant.
    /// </summary>
    public JShort                                                                           m_sFriendPoint;
    /// <summary>
    /// The map has two levels: a byte key outside and a long key inside. The constructor creates
    /// only the outer dictionary, so each inner dictionary must be created before the first entry
    /// is added under its byte key.
    /// </summary>
    public Dictionary<byte, Dictionary<long, JUnitDequeInfo>>                               m_dictDequeUnit; //덱으로 등록된 유닛
    public Dictionary<long, JUnitInfo>                                                      m_dictUnit;      
    public Dictionary<long, JItemInfo>                                                      m_dictItem;
    public Dictionary<long, JItemEquipUID>                                                  m_dictItemEquip; //착용 아이템 정보 <UnitUID, 착용 아이템 정보>
    public Dictionary<short, bool>                                                          m_dictUnitBook;
    /// <summary>
    /// Keyed by the JDict.EUnitAttr enum and empty at start. An attribute that was never stored is
    /// simply missing, and reading it with the indexer throws KeyNotFoundException, so use
    /// TryGetValue when a missing key should count as zero.
    /// </summary>
    public Dictionary<JDict.EUnitAttr, short>                                               m_dictEvlStone;
    public List<short>                                                                      m_listCostume;
    public Dictionary<long, short>                                                          m_dicCostumeEquip;
    public short                                                                            m_sUnitInvenExtend;  
    public short                                                                            m_sItemInvenExtend;
    public byte                                                                             m_byDunProgressLv;   //챕터 난이도별 ID
    /// <summary>
    /// Starts at -1 rather than 0, and so does m_sDunEliteProgressID, so an ID of 0 is never
    /// confused with the starting value.
    /// </summary>
    public short                                                                            m_sDunProgressID;    //스테이지 진행 최고 ID
    public short                                                                            m_sDunEliteProgressID;
    public byte                                                                             m_byAttendDay;       //출석 일수 : 주기적으로 이벤트 처리하고 싶으면 더 추가하는 식으로 한다. 
    public bool                                                                             m_bAttendView;
    public int                                                                              m_nFastBattleRemainTime;  //utc 알림 시간이 들어 있음.
    public bool                                                                             m_bFirstBuyCubic;
    public short                                                                            m_sSpeakerItemNum;   //출전 가능한 메가폰 수, 레벨업마다 1개
    public JShort                                                                           m_sAuthCode;         //결제 인증번호, 하루에 1개
    public long                                                                             m_nTutoHistory;      //튜토리얼 히스
    /// <summary>
    /// Created in the constructor, so guild fields can be read before any guild data has been
    /// copied in.
    /// </summary>
    public JGuildDynamicInfo                                                                m_jGuildInfo;
    public bool                                                                             m_bPushMsg;
    public int                                                                              m_nAdvRemainTime;
    public int                                                                              m_nBossRemainTime;
    public int                                                                              m_nDimRemainTime;
    public int                                                                              m_nPVPRemainTime;
    /// <summary>
    /// The value -1 has all 32 bits set in two's complement, so code that tests single bits must
    /// check for -1 first, or every story bit will read as set.
    /// </summary>
    public int                                                                              m_nStoryHistory;     //-1 초기화 vs 0~31 비트단위 스토리
    public byte                                                                             m_byItemLimitCount;
    public byte                                                                             m_byUnitLimitCount;
    public short                                                                            m_sTowerFloor;
    /// <summary>
    /// Starts at -1, the same not-set marker as m_nAccountUID. The unit dictionaries use long keys,
    /// so this value can be looked up in them directly once it is set.
    /// </summary>
    public long                                                                             m_nRepresentUnitUID;
    public byte                                                                             m_byRemainDay;
    public bool                                                                             m_bDailyCubicReceipt;
    public bool                                                                             m_bFirstUnitTenBuy;
    /// <summary>
    /// Holds JEventSaleInfo entries, each with its own start and finish date fields and remaining
    /// seconds. The list starts empty.
    /// </summary>
    public List<JEventSaleInfo>                                                             m_listSaleInfo;
    /// <summary>
    /// The only bool in this class that starts true. Every other flag starts false.
    /// </summary>
    public bool                                                                             m_bKakaoReceive;
    public short                                                                            m_sSweep;
    public short                                                                            m_sTowerCount;       //타워 남은 횟수, 매일 5회 충전
    /// <summary>
    /// This field and the three buy counts below it are bytes, so they hold 0 to 255, and an
    /// unchecked increment past 255 wraps to 0.
    /// </summary>
    public byte                                                                             m_byAdvCompBuyCount;
    public byte                                                                             m_byBossCompBuyCount;
    public byte                                                                             m_byDimCompBuyCount;
    public byte                                                                             m_byPvpCompBuyCount;
    /// <summary>
    /// Also a byte, so it has the same 0 to 255 range and the same wrap as the buy counts above.
    /// </summary>
    public byte m_byEliteBuyCount;  
    public byte m_byEliteDunClearCount;  //최대 클리어 횟수 

    /// <summary>
    /// Each short stage ID maps to a list of bytes. Only the outer dictionary is created here, so
    /// the list for a stage must be created when that stage is first stored.
    /// </summary>
    public Dictionary<short, List<byte>>                                                    m_dictDunState;       //특정 스테이지( 일반 스테이지 ) 에 대한 진행 정보, 참고: JHelperFunc.GetDunStarCount, 

    /// <summary>
    /// Empty at start. A byte key that was never stored is absent rather than zero, so reads should
    /// use TryGetValue.
    /// </summary>
    public Dictionary<byte, short>                                                          m_dicFragmentCount;
    public byte                                                                             m_byDunChallLv;
    public bool                                                                             m_bDunChallSelect;
    public bool                                                                             m_bFBReward;
    public string                                                                           m_strFacebookID;
    public bool                                                                             m_bFirstCash;

    /// <summary>
    /// Each instance gets its own new collections, so two JAccountInfo objects share no dictionary
    /// or list unless one is assigned into the other.
    /// </summary>
    public JAccountInfo()
    {
      m_nAccountUID             = -1;
      m_strMail                 = string.Empty;
      m_strNick                 = string.Empty;
      m_nExp                    = 0;
      m_sAdvCompass             = 0;
      m_sBossCompass            = 0;
      m_sPVPCompass             = 0;
      m_sDIMCompass             = 0;
      m_nGold                   = 0;
      m_nCubic                  = 0;
      m_sFriendPoint            = 0;
      m_dictDequeUnit           = new Dictionary<byte,Dictionary<long,JUnitDequeInfo>>();
      m_dictUnit                = new Dictionary<long, JUnitInfo>();
      m_dictItem                = new Dictionary<long, JItemInfo>();
      m_dictItemEquip           = new Dictionary<long, JItemEquipUID>();
      m_dictUnitBook            = new Dictionary<short, bool>();
      m_dictEvlStone            = new Dictionary<JDict.EUnitAttr,short>();
      m_listCostume             = new List<short>();
      m_dicCostumeEquip         = new Dictionary<long, short>();
      m_sUnitInvenExtend        = 0;
      m_sItemInvenExtend        = 0;
      m_byDunProgressLv         = 0;
      m_sDunProgressID          = -1;
      m_sDunEliteProgressID     = -1;
      m_byAttendDay             = 0;
      m_bAttendView             = false;
      m_nFastBattleRemainTime   = 0;
      m_bFirstBuyCubic          = false;
      m_sSpeakerItemNum         = 0;
      m_sAuthCode               = 0;
      m_nTutoHistory            = 0;
      m_jGuildInfo              = new JGuildDynamicInfo();
      m_bPushMsg                = false;
      m_nAdvRemainTime          = 0;
      m_nBossRemainTime         = 0;
      m_nDimRemainTime          = 0;
      m_nPVPRemainTime          = 0;
      m_nStoryHistory           = -1;
      m_byItemLimitCount        = 0;
      m_byUnitLimitCount        = 0;
      m_sTowerFloor             = 0;
      m_nRepresentUnitUID       = -1;
      m_byRemainDay             = 0;
      m_bDailyCubicReceipt      = false;
      m_bFirstUnitTenBuy        = false;
      m_listSaleInfo            = new List<JEventSaleInfo>();
      m_bKakaoReceive           = true;
      m_sSweep                  = 0;
      m_sTowerCount             = 0;
      m_byAdvCompBuyCount       = 0;
      m_byBossCompBuyCount      = 0;
      m_byDimCompBuyCount       = 0;
      m_byPvpCompBuyCount       = 0;
      m_byEliteBuyCount         = 0;
      m_byEliteDunClearCount    = 0;
      m_dictDunState            = new Dictionary<short, List<byte>>( );
      m_dicFragmentCount        = new Dictionary<byte, short>( );
      m_byDunChallLv            = 0;
      m_bDunChallSelect         = false;
      m_bFBReward               = false;
      m_strFacebookID           = string.Empty;
      m_bFirstCash              = false;
    }
  }
}
