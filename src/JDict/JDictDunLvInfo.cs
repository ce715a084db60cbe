/*
 * Plain data record for one dungeon difficulty level, with attack and HP rates, gold, experience,
 * compass cost and reward box IDs.
 */
using System.Collections.Generic;

namespace JDict
{
    public class JDictDunLvInfo
    {
        public EDunLv m_eDunLv;
        public List<short> m_listRewardBoxID;
        public float m_fAtkRate;
        public float m_fHPRate;
        
        public int m_nGold;
        public int m_nExp;
        public short m_sCompassCost;

        //? 도젼일때 난이도
        public EDunChallengeLv m_eDunChallLv;
        public JDictDunLvInfo()
        {
            // eMAX marks an unset level, and the rates start at 0, unlike the 1.0 defaults in the
            // tower record.
            m_eDunLv         = EDunLv.eMAX;
            m_listRewardBoxID = new List<short>();
            m_fAtkRate        = 0.0f;
            m_fHPRate         = 0.0f;
            m_nGold           = 0;
            m_nExp            = 0;
            m_sCompassCost    = 0;
            // eMAX likewise marks that no challenge difficulty is set.
            m_eDunChallLv     = EDunChallengeLv.eMAX;
        }
    }
}
