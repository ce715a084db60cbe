/*
 * Groups what a battle hands out. JPVEDropLogInfo holds one JIntergrateDropInfo plus current gold,
 * exp, compass and sweep values. JIntergrateDropInfo bundles four lists: units, items,
 * JRewardEvlStone entries and money drops. Each constructor allocates its nested object and lists,
 * so a new log can be filled without null checks.
 */
using UnityEngine;
using System.Collections.Generic;
using JDefine;

namespace JClass
{
  //돈이나 경험치 드랍정보
  public class JDropMoneyInfo
  {
    public byte m_byMoneyID;
    /// <summary>
    /// The gained amount is kept apart from m_nCurValue, so one drop records both what was added
    /// and a current figure.
    /// </summary>
    public int  m_nGetValue;
    public int  m_nCurValue;

    public JDropMoneyInfo()
    {
      m_byMoneyID = 0;
      m_nGetValue = 0;
      m_nCurValue = 0;
    }
  }

  //사람, 장비, 디엘 드랍 정보
  public class JIntergrateDropInfo
  {
    public List<JUnitInfo>          m_listUnitInfo;
    public List<JItemInfo>          m_listItemInfo;
    public List<JRewardEvlStone>    m_listEvlStone;
    public List<JDropMoneyInfo>     m_listDropMoney;

    public JIntergrateDropInfo()
    {
      m_listUnitInfo    = new List<JUnitInfo>();
      m_listItemInfo    = new List<JItemInfo>();
      m_listEvlStone    = new List<JRewardEvlStone>();
      m_listDropMoney   = new List<JDropMoneyInfo>();
    }
  }

  //전투 이후 보상 / 인터페이스 이름과 맞아떨어짐
  public class JPVEDropLogInfo
  {
    public JIntergrateDropInfo    m_jInterDrop;
    public int                    m_nCurGold;
    public int                    m_nCurExp;
    public short                  m_sCurAdvCompass;
    public short                  m_sCurSweep;

    public JPVEDropLogInfo()
    {
      m_jInterDrop     = new JIntergrateDropInfo();
      m_nCurGold       = 0;
      m_nCurExp        = 0;
      m_sCurAdvCompass = 0;
      m_sCurSweep      = 0;
    }
  }
}
