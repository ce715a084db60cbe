/*
 * Holds one monster's table data in public fields, with defaults for anything left unfilled;
 * GroupWorldBoss reads m_strIcon as a texture key and m_strName as the shown name.
 */
using System.Collections.Generic;

namespace JDict
{
	// One row of xls.Monster, filled by JDictMonster.LoadInfo.
	public class JDictMonsterInfo
	{
		/// <summary>
		/// -1 marks an instance whose ID was never set.
		/// </summary>
		public short		m_sMonID		= -1;
		public string		m_strResource	= string.Empty;
		public string		m_strResInitial	= string.Empty;
		public string		m_strIcon		= string.Empty;
		public byte			m_byGrade;
		public char			m_cMonType;
		public string		m_strName		= string.Empty;
		public int			m_nMaxHP;
		public float		m_fAtkPow;
		/// <summary>
		/// Attack speed and critical power start from the same defaults as JDictUnitInfo.
		/// </summary>
		public float		m_fAtkSpeed		= 60f;
		public float		m_fCriRate;
		public float		m_fCriPower		= 1f;
		public string		m_strAttribute	= string.Empty;
		public EUnitAttr	m_eMonAttribute	= EUnitAttr.eNONE;
		public string		m_strBoneType	= string.Empty;
		public string		m_strEffect		= string.Empty;
		public int			fillWidth		= 1;
		public int			fillVertical	= 1;
		public float		m_fScale		= 1f;
		public float		m_fHeight;
		public List<string>	listSkillID		= new List<string>();
	}
}
