/*
 * Holds a weekly entry: a title and the IDs of the dungeons it opens, both starting empty.
 */
using System.Collections.Generic;



namespace JDict
{
	public class JDictWeeklyDungeonInfo
	{
		public string	m_strTitle;
		public List<short>	m_listOpenDunID;

		public JDictWeeklyDungeonInfo()
		{
			m_strTitle			= "";
			m_listOpenDunID		= new List<short>();
		}
	}
}
