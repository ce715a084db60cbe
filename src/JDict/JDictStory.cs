/*
 * Loads story dialogue from the Story sheet. Each row is one talk line. Rows sharing a StoryID are
 * merged into one JDictStoryInfo whose header fields come from the first such row. Story IDs are
 * also indexed by check type, and each list is sorted ascending after loading. Both getters return
 * null for an unknown key.
 */
using System;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	public class JDictStoryTalk
	{
		public int		m_nFontSize;
		public bool		m_bUseNick;
		public string	m_strTalkerTexName 	= string.Empty;
		public string	m_strTalkBoxEff 	= string.Empty;
		public string	m_strTalkerNameID	= string.Empty;
		public string	m_strTalkDescID		= string.Empty;
	}

	public class JDictStoryInfo
	{
		public int							m_nStoryID;
		public int							m_nPrevStoryID;
		public short						m_sDunID;
		public EDunLv						m_eDunLv;
		public ETutoCheck					m_eCheckType;
		public List<JDictStoryTalk>			m_listTalk	= new List<JDictStoryTalk>();
	}

	public class JDictStory
	{
		public Dictionary<int, JDictStoryInfo>							m_dicStoryList		= new Dictionary<int, JDictStoryInfo>();
		public Dictionary<ETutoCheck, List<int>>						m_dicSortByTutoCheckType= new Dictionary<ETutoCheck, List<int>>();
		
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> retList;
			List<string> xmlNodeList = new List<string>();
			xmlNodeList.Add("xls.Story");
 			if (JUtil.ReadTabTxt(path, xmlNodeList, out retList) == false)
			{
				return false;
			}
			
			foreach (Dictionary<string, string> data in retList[0])
			{
				int nStoryID = Convert.ToInt32(data["StoryID"]);
				JDictStoryTalk jTalk = new JDictStoryTalk();
				jTalk.m_nFontSize 			= Convert.ToInt32(data["FontSize"]);
				// Any UseNick value above 0 counts as true.
				jTalk.m_bUseNick			= Convert.ToInt32(data["UseNick"]) > 0 ? true : false;
				jTalk.m_strTalkerTexName 	= data["TalkerTextrueName"];
				jTalk.m_strTalkBoxEff 		= data["TalkBoxEff"];
				jTalk.m_strTalkerNameID 	= data["TalkerName"];
				jTalk.m_strTalkDescID 		= data["Talk"];
				
				JDictStoryInfo jInfo;
				// PrevStoryID, DunID, DunLv and CheckType on later rows of the same story are
				// ignored. Those rows only append their talk line, in sheet order.
				if(!m_dicStoryList.TryGetValue(nStoryID,out jInfo))
				{
					jInfo = new JDictStoryInfo();
					jInfo.m_nStoryID			= nStoryID;
					jInfo.m_nPrevStoryID		= Convert.ToInt32(data["PrevStoryID"]);
					jInfo.m_sDunID				= Convert.ToInt16(data["DunID"]);
					jInfo.m_eDunLv				= (EDunLv)Convert.ToInt32(data["DunLv"]);
					jInfo.m_eCheckType			= (ETutoCheck)Convert.ToInt32(data["CheckType"]);;
					jInfo.m_listTalk.Add(jTalk);
					m_dicStoryList.Add(nStoryID,jInfo);
					
					List<int> listInt;
					// An ID enters its check-type list only when its story is first created, so no
					// list holds duplicates.
					if(!m_dicSortByTutoCheckType.TryGetValue(jInfo.m_eCheckType,out listInt))
					{
						listInt = new List<int>();
						listInt.Add(jInfo.m_nStoryID);
						m_dicSortByTutoCheckType.Add(jInfo.m_eCheckType,listInt);
					}
					else
					{
						listInt.Add(jInfo.m_nStoryID);
					}
				}
				else
				{
					jInfo.m_listTalk.Add(jTalk);
				}
			}
			
			// Sorted ascending once all rows are in, so GetStoryIDList returns IDs in numeric
			// order whatever the sheet order.
			foreach(var list in m_dicSortByTutoCheckType)
			{
				list.Value.Sort( (int x, int y)=>
				{
					if( x < y ) return -1;
					if( x > y ) return 1;
					return 0;
				}
				);
			}
			return true;
		}

		public string ShowDataCount()
		{
			return "m_dicStoryList: " + m_dicStoryList.Count;
		}

		public JDictStoryInfo GetStoryInfo(int nStoryID)
		{
			JDictStoryInfo jInfoOut;
			
			if(!m_dicStoryList.TryGetValue(nStoryID,out jInfoOut))
			{
				return null;
			}
			
			return jInfoOut;
		}

		/// <summary>
		/// Returns the stored list itself, so a caller's changes alter this index.
		/// </summary>
		public List<int> GetStoryIDList(ETutoCheck eCheckType)
		{
			List<int> retList;
			if(!m_dicSortByTutoCheckType.TryGetValue(eCheckType,out retList))
			{
				return null;
			}
			return retList;
		}
	}
}
