/*
 * Describes one dungeon: its ID, type, attribute, name, monster and boss patterns, boss ID and
 * monster group. Per-difficulty level data is kept in two maps, one keyed by normal difficulty and
 * one by challenge difficulty, plus a single elite record.
 */
using SCDef;
using System.Collections.Generic;

namespace JDict
{
	public class JDictDungeonInfo 
	{
		public short m_sDungeonID;
		public EDunType m_eDunType;
        public EUnitAttr eAttr;
        /// <summary>
        /// Unlike the other strings, the chapter is not set in the constructor, so it stays null
        /// until assigned.
        /// </summary>
        public string m_strChapter;
		public string m_strName;
		public List<string> m_listMonPat;
        public string m_strBosPat;
		public short m_sBossID;
		public string m_strMonGroup;
		public string m_strStoryExplain;
		
		public EDunLv m_eAppearDunDiff;
				
		public Dictionary<EDunLv, JDictDunLvInfo> m_dictDunLvInfo;


        public Dictionary<EDunChallengeLv, JDictDunLvInfo> m_dictDunChallLvInfo;
        public JDictDunLvInfo m_jDunEliteLvInfo;

		public JDictDungeonInfo()
		{
			// -1 and eMAX serve as unset markers for the ID, type and boss.
			m_sDungeonID	= -1;
			m_eDunType		= EDunType.eMAX;
            eAttr = EUnitAttr.eNONE;
            m_strName		= "";
			m_listMonPat	= new List<string>();
            m_strBosPat = "";
			m_sBossID		= -1;
			m_strMonGroup	= "";
			m_strStoryExplain = "";
			// The appear difficulty defaults to easy rather than to an unset value.
			m_eAppearDunDiff = EDunLv.eDUN_EASY;
			m_dictDunLvInfo		= new Dictionary<EDunLv, JDictDunLvInfo>();
            m_jDunEliteLvInfo = new JDictDunLvInfo();

            m_dictDunChallLvInfo    = new Dictionary<EDunChallengeLv, JDictDunLvInfo>();
		}
	}
}
