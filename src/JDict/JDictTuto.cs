/*
 * Loads the Tutorial sheet into tasks made of ordered steps and answers progress checks. Every row
 * is one step. The first row of a TaskID creates its JDictTutoInfo header, and each row then
 * appends a step of its TutoType. Task IDs are indexed by group and by check type, and button
 * names from eButtonClick tasks are collected. CheckFinishGroup and IsStartTask rely on each group
 * list being kept sorted, comparing against its last and first entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	// Tuto 대상 정보
	public class JDictTutoTaskInfo
	{
		/// <summary>
		/// Which fields matter depends on m_eType; the -1 and empty defaults mark fields that step
		/// type does not use.
		/// </summary>
		public short						m_sSortIdx				= -1;
		public ETutoType					m_eType					= ETutoType.eMAX;
		public string						m_strObjName			= string.Empty;
		public float						m_fClickX				= -1;
		public float						m_fClickY				= -1;
		public int							m_nFontSize				= 40;
		public string						m_strTalkerTexName 		= string.Empty;
		public string						m_strTalkBoxEff 		= string.Empty;
		public string						m_strTalkerNameID 		= string.Empty;
		public string						m_strTalkDescID 		= string.Empty;
		public short						m_sTipID				= -1;
		public string						m_strTipPrefab 			= string.Empty;
	}

	// xml에 들어있는 Tuto 정보
	public class JDictTutoInfo
	{
		/// <summary>
		/// Set to 2 to the power of the GroupID, so group 3 gives 8; every task in a group shares
		/// the same bit.
		/// </summary>
		public ulong						m_unHistoryID			= 0;
		/// <summary>
		/// 2 to the power of ReqTaskID, or 0 when ReqTaskID is 0, so ReqTaskID 2 gives 4.
		/// </summary>
		public ulong						m_unReqHistoryID 		= 0;
		public short						m_sTaskID				= -1;
		public short						m_sGroupID				= -1;
		public ETutoCheck					m_eCheckType			= ETutoCheck.eMAX;
		public string						m_strCheckVal			= string.Empty;
		public short						m_sReqLevel				= -1;
		public string						m_strSceneFilter		= string.Empty;
		public List<JDictTutoTaskInfo>		m_listTuto				= new List<JDictTutoTaskInfo>();

		/// <summary>
		/// Steps are appended in call order, which is sheet order; sSortIdx is stored but nothing
		/// here orders by it.
		/// </summary>
		public void AddGUITalk(short sSortIdx, int nFontSize, string strTalkerTexName, string strTalkBoxEff, string strTalkerName, string strTalkDesc)
		{
			JDictTutoTaskInfo info			= new JDictTutoTaskInfo();
			info.m_sSortIdx					= sSortIdx;
			info.m_eType					= ETutoType.eGUITalk;
			info.m_nFontSize				= nFontSize;
			info.m_strTalkerTexName			= strTalkerTexName;
			info.m_strTalkBoxEff			= strTalkBoxEff;
			info.m_strTalkerNameID			= strTalkerName;
			info.m_strTalkDescID			= strTalkDesc;

			m_listTuto.Add(info);
		}

		public void AddCurtainClick(short sSortIdx, string strObjName, float fX, float fY)
		{
			JDictTutoTaskInfo info			= new JDictTutoTaskInfo();
			info.m_sSortIdx					= sSortIdx;
			info.m_eType					= ETutoType.eCurtainClick;
			info.m_strObjName				= strObjName;
			info.m_fClickX					= fX;
			info.m_fClickY					= fY;

			m_listTuto.Add(info);
		}

		public void AddHelpInfo(short sSortIdx, short sTipID, string strTipPrefab)
		{
			JDictTutoTaskInfo info			= new JDictTutoTaskInfo();
			info.m_sSortIdx					= sSortIdx;
			info.m_eType					= ETutoType.eHelpInfo;
			info.m_sTipID					= sTipID;
			info.m_strTipPrefab				= strTipPrefab;
			
			m_listTuto.Add(info);
		}
	}

	public class JDictTuto
	{
		public Dictionary<short, JDictTutoInfo>							m_dicTutoList		= new Dictionary<short, JDictTutoInfo>();
		public Dictionary<ETutoCheck, List<short>>						m_dicTutoCheckType	= new Dictionary<ETutoCheck, List<short>>();
		public Dictionary<short, List<short>>							m_dicTutoGroup		= new Dictionary<short, List<short>>();

		/// <summary>
		/// Names from CheckVal on eButtonClick tasks, each kept once, used by isBtnCheck.
		/// </summary>
		private List<string>											m_listBtnClickCheckList = new List<string>();

		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> retList;
			List<string> xmlNodeList = new List<string>();
			xmlNodeList.Add("xls.Tutorial");

			if (JUtil.ReadTabTxt(path, xmlNodeList, out retList) == false)
			{
				return false;
			}

			foreach (Dictionary<string, string> data in retList[0])
			{
				short sGroupID = Convert.ToInt16(data["GroupID"]);
				short sTaskID = Convert.ToInt16(data["TaskID"]);

				List<short> listTaskIDList = new List<short>();
				// Each group list is created and given its first ID in the same row, so it is
				// never empty.
				if(!m_dicTutoGroup.TryGetValue(sGroupID, out listTaskIDList))
				{
					m_dicTutoGroup.Add(sGroupID, new List<short>());
					listTaskIDList = m_dicTutoGroup[sGroupID];
				}

				if (!listTaskIDList.Contains(sTaskID))
				{
					listTaskIDList.Add(sTaskID);
					// Re-sorted after each insert so index 0 is the lowest and the last index the
					// highest TaskID.
					listTaskIDList.Sort();
				}

				JDictTutoInfo jInfo = new JDictTutoInfo();
				// Only the first row of a TaskID sets the header fields; later rows of that task
				// contribute steps only.
				if (!m_dicTutoList.ContainsKey(sTaskID))
				{
					jInfo.m_sTaskID					= sTaskID;
					jInfo.m_sGroupID				= sGroupID;
					jInfo.m_unHistoryID				= (ulong)Math.Pow(2, sGroupID);
					jInfo.m_eCheckType				= (ETutoCheck)Convert.ToInt32(data["CheckType"]);
					jInfo.m_strCheckVal				= data["CheckVal"];
					// Parsed as float and cast after Math.Pow, so a fractional 1.5 gives 2.
					float fReqTaskID = Convert.ToSingle(data["ReqTaskID"], CultureInfo.InvariantCulture);
					jInfo.m_unReqHistoryID			= fReqTaskID == 0 ? 0 : (ulong)Math.Pow(2, fReqTaskID);
					jInfo.m_strSceneFilter			= data["SceneFilter"];
					// m_sReqLevel comes from the RegLevel column.
					jInfo.m_sReqLevel				= Convert.ToInt16(data["RegLevel"]);
					
					m_dicTutoList.Add(sTaskID, jInfo);

					if (jInfo.m_eCheckType == ETutoCheck.eButtonClick && !m_listBtnClickCheckList.Contains(jInfo.m_strCheckVal))
						m_listBtnClickCheckList.Add(jInfo.m_strCheckVal);
				}

				// Re-fetched so the step below goes to the stored task whether it was just created
				// or already existed.
				jInfo = m_dicTutoList[sTaskID];


				short sSortIdx = Convert.ToInt16(data["SortIdx"]);
				byte byTypeKey = Convert.ToByte(data["TutoType"]);

				// A TutoType outside these three adds no step, but the row still updates the
				// check-type index below.
				switch((ETutoType)byTypeKey)
				{
				case ETutoType.eCurtainClick:
					jInfo.AddCurtainClick(sSortIdx, data["ObjectName"], Convert.ToSingle(data["ClickX"], CultureInfo.InvariantCulture), Convert.ToSingle(data["ClickY"], CultureInfo.InvariantCulture));
					break;
				case ETutoType.eHelpInfo:
					jInfo.AddHelpInfo(sSortIdx, Convert.ToInt16(data["HelpTipID"]), data["HelpTextureName"]);
					break;
				case ETutoType.eGUITalk:
					jInfo.AddGUITalk(sSortIdx, Convert.ToInt32(data["FontSize"]), data["TalkerTextrueName"], data["TalkBoxEff"], data["TalkerName"], data["Talk"]);
					break;
				}

				List<short> listTaskList = new List<short>();
				if (!m_dicTutoCheckType.TryGetValue(jInfo.m_eCheckType, out listTaskList))
				{
					m_dicTutoCheckType.Add(jInfo.m_eCheckType, new List<short>());
					listTaskList = m_dicTutoCheckType[jInfo.m_eCheckType];
				}

				// Several rows share a task, so Contains keeps each TaskID once per check type.
				if (!listTaskList.Contains(jInfo.m_sTaskID))
				{
					listTaskList.Add(jInfo.m_sTaskID);
				}
			}

			return true;
		}

		public string ShowDataCount()
		{
			return  "m_dicTutoList: " + m_dicTutoList.Count + "\n" +
					"m_dicTutoGroup: " + m_dicTutoGroup.Count + "\n" +
					"m_dicTutoCheckType: " + m_dicTutoCheckType.Count;
		}

		public bool isBtnCheck(string strBtnName)
		{
			// Matches button names exactly, case included.
			return m_listBtnClickCheckList.Contains(strBtnName);
		}

		public JDictTutoInfo GetTutoTask(short sGroupID)
		{
			// The argument is matched against m_dicTutoList, whose keys are TaskIDs; null when
			// absent.
			JDictTutoInfo jInfo = new JDictTutoInfo();
			if (!m_dicTutoList.TryGetValue(sGroupID, out jInfo))
				return null;

			return jInfo;
		}

		public List<short> GetTutoListByCheckType(ETutoCheck eCheckType)
		{
			// Never null: an unknown type gets a fresh empty list, a known one gets the stored
			// list itself.
			List<short> listOut = new List<short>();
			if(!m_dicTutoCheckType.TryGetValue(eCheckType, out listOut))
			{
				return new List<short>();
			}
			return listOut;
		}

		/// <summary>
		/// True for a negative task, an unknown group, or a task at or past the highest TaskID in
		/// the group. For a group {3,5,9}, task 9 or 12 gives true and 5 gives false.
		/// </summary>
		public bool CheckFinishGroup(short sGroupID, short sTaskID)
		{
			if (sTaskID < 0)
				return true;

			List<short> listOut;
			if(!m_dicTutoGroup.TryGetValue(sGroupID, out listOut))
			{
				return true;
			}

			if (sTaskID >= listOut[listOut.Count - 1])
				return true;

			return false;
		}

		/// <summary>
		/// 기존 데이터와 taskID가 같은지 비교하는 함수
		/// </summary>
		public bool IsStartTask(short sGroupID, short sTaskID)
		{
			if (sTaskID < 0)
				return false;

			List<short> listOut;
			if (!m_dicTutoGroup.TryGetValue(sGroupID, out listOut))
				return false;

			if (listOut.Count > 0 && sTaskID == listOut[0])
				return true;


			return false;
		}

	}
}
