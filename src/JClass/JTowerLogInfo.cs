/*
 * Two small records. One holds a unit's long UID, current HP and two byte skill charges. The other
 * holds a monster's ID, byte position and HP. IDs start at -1 and everything else at 0.
 */
using UnityEngine;
using JDefine;

namespace JClass
{
  //타워 내 하나의 유닛에 대한 정보
  public class JChallengeUnitInfo
  {
    public long     m_nUnitUID;
    public int      m_nCurHP;
    public byte     m_bySkillCharge1;
    public byte     m_bySkillCharge2;

    public JChallengeUnitInfo()
    {
      m_nUnitUID       = -1;
      m_nCurHP         = 0;
      m_bySkillCharge1 = 0;
      m_bySkillCharge2 = 0;
    }
  }

  //몬스터에 대한 정보
  public class JChallengeMonMinInfo
  {
    public short    m_sMonID;
    public byte     m_byMonPos;
    public int      m_nMonCurHP;

    public JChallengeMonMinInfo()
    {
      m_sMonID     = -1;
      m_byMonPos   = 0;
      m_nMonCurHP  = 0;
    }
  }
}
