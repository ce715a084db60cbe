using UnityEngine;
using System;
using JDefine;

namespace JClass
{
  //특정 기간 증 이벤트 - 목표 이벤트, 특정 목표를 달성하면 보상이 주어짐
  public class JEventGoalInfo
  {
    public int      m_nEventUID;
    public byte     m_byGoalType;    //이벤트 타입 
    public float    m_fGoalValue;    //이벤트 값
    public string   m_strTitle;      //이벤트 명
    public DateTime m_dtStart;       //이벤트 시작 시간 
    public DateTime m_dtFinish;      //이벤트 종료 시간
    public byte     m_byRewardType1; //보상 타입 
    public int      m_nRewardValue1; //보상 수량
    public byte     m_byRewardType2; //보상 타입 
    public int      m_nRewardValue2; //보상 수량
    public byte     m_byRewardType3; //보상 타입 
    public int      m_nRewardValue3; //보상 수량
    public float    m_fMyGoalValue;  //내 목표 값
    public bool     m_bReward; //이벤트 보상을 이미받았는지 받지 않았는지 상태

    public JEventGoalInfo()
    {
      m_nEventUID     = -1;
      m_byGoalType    = 0;
      m_fGoalValue    = 0;
      m_strTitle      = string.Empty;
      // new DateTime() is DateTime.MinValue, so an event that was never filled shows year 1 in
      // strDueDate.
      m_dtStart       = new DateTime();
      m_dtFinish      = new DateTime();
      m_byRewardType1 = 0;
      m_nRewardValue1 = 0;
      m_byRewardType2 = 0;
      m_nRewardValue2 = 0;
      m_byRewardType3 = 0;
      m_nRewardValue3 = 0;
      m_fMyGoalValue  = 0;
      m_bReward       = false;
    }

    /// <summary>
    /// Parts are not zero-padded, so 9 hours 5 minutes prints as "9:5" and month 3 as "3". The
    /// bracketed hex tag before each time and the closing "[-]" are written into the string as-is.
    /// </summary>
    public string strDueDate
    {
      get
      {
        //이벤트 시간을 년 월 일 시 분으로 표시합니다.
        return m_dtStart.Year.ToString() + "." + m_dtStart.Month.ToString() + "." + m_dtStart.Day.ToString() + " [99aa00]" + m_dtStart.Hour.ToString() + ":" + m_dtStart.Minute.ToString() + " ~ [-]"
          + m_dtFinish.Year.ToString() + "." + m_dtFinish.Month.ToString() + "." + m_dtFinish.Day.ToString() + " [99aa00]" + m_dtFinish.Hour.ToString() + ":" + m_dtFinish.Minute.ToString() + "[-]";
      }
    }
  }

  //판매 이벤트 
  public class JEventSaleInfo
  {
    public int        m_nEventUID;
    public byte       m_bySaleType;      //JDefine 이벤트 참고
    public int        m_nSaleValue; //이벤트 할인 값
    /// <summary>
    /// The sale period is held as separate year, month and day fields instead of a DateTime.
    /// Nothing here checks that they form a valid date.
    /// </summary>
    public short      m_sStartYear;
    public byte       m_byStartMonth;
    public byte       m_byStartDay;
    public short      m_sFinishYear;
    public byte       m_byFinishMonth;
    public byte       m_byFinishDay;
    public int        m_nRemainSec;
    
    public JEventSaleInfo()
    {
      m_nEventUID    = -1;
      m_bySaleType   = 0;
      m_nSaleValue   = 0;
      m_sStartYear   = 0;
      m_byStartMonth = 0;
      m_byStartDay   = 0;
      m_sFinishYear  = 0;
      m_byFinishMonth= 0;
      m_byFinishDay  = 0;
      m_nRemainSec   = 0;
    }

    /// <summary>
    /// Ends with a trailing period. With the default all-zero fields this reads "0.0.0.".
    /// </summary>
    public string strFinish
    {
      get
      {
        return m_sFinishYear.ToString() + "." + m_byFinishMonth.ToString() + "." + m_byFinishDay.ToString() + ".";
      }
    }
  }

  //이벤트 진척 로그
  public class JEventGoalLog
  {
    public int    m_nEventUID;
    public float  m_fCurValue;
    public float  m_fGoalValue;

    public JEventGoalLog()
    {
      m_nEventUID   = -1;
      m_fCurValue   = 0;
      m_fGoalValue  = 0;
    }
  }
}
