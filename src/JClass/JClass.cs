/*
 * Two plain data holders with public fields and no behavior: one records a dungeon ID and level,
 * five fixed slots of monster ID, position and current HP, and two flags; the other holds a bonus
 * type, rate and remaining time.
 */
using UnityEngine;

namespace JClass
{
	//===================================================================================================================
	public class JChallengeMonInfo
	{
		public short			m_sDunID				= -1;
		public byte				m_byDunLv				= 0;
										
		/// <summary>
		/// Slots 1 through 5 repeat the same ID, position and HP triple as separate fields rather
		/// than an array, so any code reading them must name each slot directly.
		/// </summary>
		public short			m_sMonID1				= -1;
		public byte				m_byMonPos1				= 0;		
		public int				m_nMonCurHP1			= 0;
		
		public short			m_sMonID2				= -1;
		public byte				m_byMonPos2				= 0;
		public int				m_nMonCurHP2			= 0;	
		
		public short			m_sMonID3				= -1;
		public byte				m_byMonPos3				= 0;		
		public int				m_nMonCurHP3			= 0;	
		
		public short			m_sMonID4				= -1;
		public byte				m_byMonPos4				= 0;
		public int				m_nMonCurHP4			= 0;	
		
		public short			m_sMonID5				= -1;
		public byte				m_byMonPos5				= 0;
		public int				m_nMonCurHP5			= 0;	

		public bool				m_bFinish				= false;
		public bool				m_bReward				= false;

		/// <summary>
		/// Reassigns the same defaults as the field initializers: every ID to -1 and every other
		/// field to zero or false.
		/// </summary>
		public JChallengeMonInfo()
		{
			m_sDunID			= -1;
			m_byDunLv			= 0;
										
			m_sMonID1			= -1;				
			m_byMonPos1			= 0;	
			m_nMonCurHP1		= 0;
			
			m_sMonID2			= -1;				
			m_byMonPos2			= 0;	
			m_nMonCurHP2		= 0;
			
			m_sMonID3			= -1;				
			m_byMonPos3			= 0;
			m_nMonCurHP3		= 0;
			
			m_sMonID4			= -1;				
			m_byMonPos4			= 0;	
			m_nMonCurHP4		= 0;
			
			m_sMonID5			= -1;				
			m_byMonPos5			= 0;	
			m_nMonCurHP5        = 0;

			m_bFinish			= false;
			m_bReward			= false;
		}
	};
	

	
	//===================================================================================================================
	public class JEventBonusInfo
	{
		public byte				m_byType		= 0;
		public float			m_fRate			= 0.0f;
		public int				m_nRemainTime	= 0;

		/// <summary>
		/// Repeats the initializer values, as the other constructor does.
		/// </summary>
		public JEventBonusInfo()
		{
			m_byType		= 0;
			m_fRate			= 0.0f;
			m_nRemainTime	= 0;	
		}
	}
}
