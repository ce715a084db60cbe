/*
 * Holds one dungeon chapter: base data whose chapter enum and name start as eMAX and empty, plus
 * the chapter's dungeon IDs in a list that starts empty so callers can add to it directly.
 */
using System.Collections.Generic;
using SCDef;
namespace JDict
{
	public class JDictDunChapterBaseInfo
	{
		public EDunChapter	m_eChapter;
		public string	m_strName;

		public JDictDunChapterBaseInfo()
		{
			m_eChapter	= EDunChapter.eMAX;
			m_strName	= "";
		}
	}
	public class JDictDunChapterInfo 
	{
		public JDictDunChapterBaseInfo m_jDictChapterBase;
		public List<short>		m_listDunID;

		public JDictDunChapterInfo()
		{
			m_jDictChapterBase		= new JDictDunChapterBaseInfo();
			m_listDunID				= new List<short>();
		}
	}
}
