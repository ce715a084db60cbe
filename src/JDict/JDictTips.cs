/*
 * Loads loading-screen tips. Each tip is stored by TipID, and its ID is appended to its group's
 * list in sheet order. After all rows, m_groupID is rebuilt as an array of the group keys.
 */
using System;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	public class JDictTipInfo
	{
		public short	m_sTipID		= -1;
		public short	m_sGroupID		= -1;
		public string	m_strPrefabID;
		public string	m_strTipText;
	}


	public class JDictTips
	{
		/// <summary>
		/// TipGroupID List
		/// </summary>
		public short[]										m_groupID;
		public Dictionary<short, JDictTipInfo>				m_dicTipList	= new Dictionary<short, JDictTipInfo>();
		public Dictionary<short, List<short>>				m_dicTipGroup	= new Dictionary<short, List<short>>();

		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> retList;
			List<string> xmlNodeList	= new List<string>();
			xmlNodeList.Add("xls.LoadingTip");
			
			if (JUtil.ReadTabTxt(path, xmlNodeList, out retList) == false)
			{
				return false;
			}
			
			foreach (Dictionary<string, string> data in retList[0])
			{
				JDictTipInfo jInfo = new JDictTipInfo();
				jInfo.m_sTipID = Convert.ToInt16(data["TipID"]);
				jInfo.m_sGroupID = Convert.ToInt16(data["TipGroupID"]);
				jInfo.m_strPrefabID	= data["PrefabID"];
				jInfo.m_strTipText = data["TipText"];
				
				// A repeated TipID makes Add throw.
				m_dicTipList.Add(jInfo.m_sTipID, jInfo);
				List<short> listTipIDs = new List<short>();
				// The first tip of a group creates the group's list.
				if(!m_dicTipGroup.TryGetValue(jInfo.m_sGroupID,out listTipIDs))
				{
					m_dicTipGroup.Add(jInfo.m_sGroupID, new List<short>());
					listTipIDs = m_dicTipGroup[jInfo.m_sGroupID];
				}
				listTipIDs.Add(jInfo.m_sTipID);
			}
			
			// The array follows the dictionary's enumeration order and is not sorted.
			m_groupID = new short[m_dicTipGroup.Count];
			int index = 0;
			System.Collections.IDictionaryEnumerator e = m_dicTipGroup.GetEnumerator();
			while ( e.MoveNext() )
			{
				m_groupID[index] = (short)e.Key;
				++index;
			}
			return true;
		}

		public string ShowDataCount()
		{
			return "m_dicTipList" + m_dicTipList.Count + "\n"
				 + "m_dicTipGroup: " + m_dicTipGroup.Count;
		}
	}
}
