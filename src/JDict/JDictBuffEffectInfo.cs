using System.Collections.Generic;

namespace JDict
{
	// One effect of a buff, a skill bonus or an item: a Stat.eBuff type and its value.
	public class JDictEffective
	{
		public int		m_nType		= -1;
		public float	m_fValue;
	}

	// One row of xls.BuffEffect, filled by JDictBuffEffect.LoadInfo.
	public class JDictBuffEffectInfo
	{
		public string					m_strID				= string.Empty;
		public float					m_fTimeLength;
		public string					m_strEffectName		= string.Empty;
		public List<JDictEffective>		listEffectiveness	= new List<JDictEffective>();
	}
}
