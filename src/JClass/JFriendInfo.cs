/*
 * Carries one friend entry as public fields. The constructor sets -1 for the account UID and
 * m_sUnitID, empty strings for text, zero for counters, and true for m_bKakaoReceive.
 */
using UnityEngine;
using JEnum;

namespace JClass
{
  //친구 정보
  public class JFriendInfo
  {
    public int            m_nAccountUID;
    public int            m_nAccountExp;
    public string         m_strNick;
    public short          m_sUnitID;
    public short          m_sLastConnectTime;  //최종 접속접
    /// <summary>
    /// Holds a span in seconds, so a 60-hour span is stored as 60 × 3600 = 216000.
    /// </summary>
    public int            m_nGiftRemainSec;    //친구 선물 준 기간이 60시간이면 초로 변환해서 넣어줌 
    public byte           m_byFriendCount;
    public string         m_strGuildName;
    public bool           m_bKakaoReceive;
    public string         m_strFacebookID;

    public JFriendInfo()
    {
      m_nAccountUID       = -1;
      m_nAccountExp       = 0;
      m_strNick           = string.Empty;
      m_sUnitID           = -1;
      m_sLastConnectTime  = 0;
      m_nGiftRemainSec    = 0;
      m_byFriendCount     = 0;
      m_strGuildName      = string.Empty;
      m_bKakaoReceive     = true;
      m_strFacebookID     = string.Empty;
    }
  }
}
