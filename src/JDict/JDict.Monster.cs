/*
 * Loads monster stats and monster groups from two tab-separated sheets into ID-keyed tables, then
 * answers lookups and random picks against them. LoadInfo must run first, because every other
 * method only reads m_dictMonInfo or m_dictMonGroupList. GetMonsterRanSelectFive fills a
 * dictionary the caller owns and leaves both tables unchanged. The IDs in a group list are not
 * checked against m_dictMonInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JClass;

namespace JDict
{
	public class JDictMonster
	{
		/// <summary>
		/// Keyed by MonsterID; a repeated ID in the sheet makes Add throw during LoadInfo.
		/// </summary>
		public Dictionary<short, JDictMonsterInfo> m_dictMonInfo = new Dictionary<short, JDictMonsterInfo>();		
		/// <summary>
		/// Maps a group ID to the ordered monster IDs read from its Mon columns, cut off at the
		/// first -1.
		/// </summary>
		public Dictionary<string, List<short>> m_dictMonGroupList = new Dictionary<string, List<short>>();

		static Dictionary<string, int> dj 	= null;

		public string ShowDataCount()
		{
			string str = "m_dictMonInfo: " + m_dictMonInfo.Count.ToString();
			return str;
		}

		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> listDict;
			List<string> userlistString = new List<string>();
			userlistString.Add("xls.Monster");
			userlistString.Add("xls.MonsterGroup");
			// Sheets are read in the order named here, so listDict[0] is the monster sheet and
			// listDict[1] the group sheet.
			if (UtilSys.JUtil.ReadTabTxt(path, userlistString, out listDict) == false)
				return false;

			var dictMonster = listDict[0];
			int count = 0;
			for (int i = 0; i < dictMonster.Count; ++i)
			{
				JDictMonsterInfo monsterInfo = new JDictMonsterInfo();
				// Each Convert or Parse call throws on a missing column or unparsable text. Float
				// columns use the invariant culture, so a decimal point parses the same on every
				// locale.
				monsterInfo.m_sMonID		= Convert.ToInt16(dictMonster[i]["MonsterID"]);
				monsterInfo.m_strResource	= dictMonster[i]["Resource"].ToLower();
				monsterInfo.m_strResInitial	= dictMonster[i]["ResInitial"].ToLower();
				monsterInfo.m_strIcon		= dictMonster[i]["Icon"].ToLower();
				monsterInfo.m_byGrade		= Convert.ToByte(dictMonster[i]["Grade"]);
				monsterInfo.m_cMonType		= Convert.ToChar(dictMonster[i]["MonType"]);
				monsterInfo.m_strName		= Strings.GetSTR(dictMonster[i]["Name"]);
				monsterInfo.m_nMaxHP		= Convert.ToInt32(dictMonster[i]["HP"]);
				monsterInfo.m_fAtkPow		= Convert.ToSingle(dictMonster[i]["Atk"], CultureInfo.InvariantCulture);
				monsterInfo.m_fAtkSpeed		= Convert.ToSingle(dictMonster[i]["AtkSpeed"], CultureInfo.InvariantCulture);
				monsterInfo.m_fCriRate		= Convert.ToSingle(dictMonster[i]["CritRate"], CultureInfo.InvariantCulture);
				monsterInfo.m_fCriPower		= Convert.ToSingle(dictMonster[i]["CritPow"], CultureInfo.InvariantCulture);
				monsterInfo.m_strAttribute	= dictMonster[i]["Attribute"];
				monsterInfo.m_strBoneType	= dictMonster[i]["BoneType"];
				monsterInfo.m_strEffect		= dictMonster[i]["Effect"];
				monsterInfo.fillWidth		= Int32.Parse(dictMonster[i]["Horizon"]);
				monsterInfo.fillVertical	= Int32.Parse(dictMonster[i]["Vertical"]);
				monsterInfo.m_fScale		= float.Parse(dictMonster[i]["Scale"], CultureInfo.InvariantCulture);
				monsterInfo.m_fHeight 		= Convert.ToSingle(dictMonster[i]["Height"], CultureInfo.InvariantCulture);
				
				// Skill columns run from SkillID0 to SkillID(NumSkill-1). A "-1" entry logs an
				// error and drops that skill and every later one, but the monster still loads.
				int nCount = int.Parse(dictMonster[i]["NumSkill"]);
				for(int j = 0; j < nCount; ++j)
				{
					string strSkillID = dictMonster[i]["SkillID" + j.ToString()];
					if(strSkillID == "-1" )
					{
						UnityEngine.Debug.LogError(monsterInfo.m_strResource + " Use Invalide skill id(-1)");
						break;
					}

					monsterInfo.listSkillID.Add( strSkillID );
				}

				// An attribute outside the six names aborts the whole load with false. Monsters
				// added before it stay in m_dictMonInfo, and no groups are read.
				switch(monsterInfo.m_strAttribute)
				{
				case "RED"		:monsterInfo.m_eMonAttribute = EUnitAttr.eRED;  break;
				case "BLUE"		:monsterInfo.m_eMonAttribute = EUnitAttr.eBLUE;  break;
				case "GREEN"	:monsterInfo.m_eMonAttribute = EUnitAttr.eGREEN;  break;
				case "WHITE"	:monsterInfo.m_eMonAttribute = EUnitAttr.eWHITE;  break;
				case "BLACK"	:monsterInfo.m_eMonAttribute = EUnitAttr.eBLACK;  break;
				case "NONE"		:monsterInfo.m_eMonAttribute = EUnitAttr.eNONE;  break;
				default:
					UnityEngine.Debug.LogError("failed to load monster attribute! : " + monsterInfo.m_strAttribute.ToString());
					return false;
				}
				
				++count;
				m_dictMonInfo.Add(monsterInfo.m_sMonID, monsterInfo);
			}

			var dictMonGroup = listDict[1];
			for (int i = 0; i < dictMonGroup.Count; ++i)
			{
				string GroupID			= dictMonGroup[i]["GroupID"];
				// j runs from 1 to 15, so columns Mon1 through Mon15 are read. A -1 ends the list
				// early, so a group whose Mon1 is -1 stores an empty list.
				int nCount = 15;//MonGroup.xls일뿐인 Default Count
				
				List<short> listMonID = new List<short>();
				for(int j = 1; j < nCount+1; ++j)
				{
					string strMon = "Mon" + j;
					short MonID = short.Parse(dictMonGroup[i][strMon]);
					if (MonID == -1) break;

					listMonID.Add(MonID);
				}
				// A repeated GroupID makes Add throw.
				m_dictMonGroupList.Add(GroupID, listMonID);
			}



			return true;
		}

		/// <summary>
		/// Returns -1 when the ID is unknown, otherwise the MaxHP loaded from the sheet.
		/// </summary>
		public int GetMonsterMaxHP(short sBossMonID)
		{
			JDictMonsterInfo jMonInfo;
			if(m_dictMonInfo.TryGetValue(sBossMonID, out jMonInfo) == false) 
			{
				return -1;
			}

			return jMonInfo.m_nMaxHP;
		}

		public bool GetMonsterAttribute(short sBossMonID, ref byte byAttribute)
		{
			JDictMonsterInfo jMonInfo;
			if(m_dictMonInfo.TryGetValue(sBossMonID, out jMonInfo) == false) 
			{
				return false;
			}

			byAttribute = (byte)jMonInfo.m_eMonAttribute;
			// byAttribute has already been written when this range check fails, so callers must
			// check the return value before using it.
			if(byAttribute < (byte)JDict.EUnitAttr.eRED || byAttribute >= (byte)JDict.EUnitAttr.eMax)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns -1 for an unknown or empty group.
		/// </summary>
		public short GetRndMonster(int rand, string strMonGroupID)
		{
			List<short> listMonID;
			if(m_dictMonGroupList.TryGetValue(strMonGroupID, out listMonID) == false)
			{
				return -1;
			}

			//Rand가 이전의 전투보다 클 경우 (몬스터 그룹의 몬스터 수가 더 작을 경우)
			if (listMonID.Count == 0)
			{
				return -1;
			}
			// Wraps any int into a valid index. C# % keeps the sign of rand, so rand = -3 with 5
			// entries gives -3 and then 2, and rand = 7 gives 2.
			rand %= listMonID.Count;
			if (rand < 0)
			{
				rand += listMonID.Count;
			}

			return listMonID[rand];
		}
		
		/// <summary>
		/// Fills dictSelMonInfo up to eSLOT_MAX distinct monster IDs drawn at random from the group
		/// and keeps the entries it already holds. Returns false before touching it when the group
		/// is unknown or shorter than eSLOT_MAX. It also returns false when the group's IDs not yet
		/// present plus the current entries cannot reach eSLOT_MAX.
		/// </summary>
		public bool GetMonsterRanSelectFive(string strMonGroupID, ref Dictionary<short, JDictMonsterInfo> dictSelMonInfo)
		{
			List<short> listMonID = new List<short>();
			if(m_dictMonGroupList.TryGetValue(strMonGroupID, out listMonID) == false)
			{
				return false;
			}
			if (listMonID.Count < (int)JClass.EDunBattle.eSLOT_MAX)
			{
				return false;
			}


			// Counts the distinct group IDs that are not already selected. This check guarantees
			// the loop below can finish, because each draw of a free ID grows the dictionary by
			// one.
			HashSet<short> setFreeID = new HashSet<short>(listMonID);
			setFreeID.ExceptWith(dictSelMonInfo.Keys);
			if (dictSelMonInfo.Count + setFreeID.Count < (int)JClass.EDunBattle.eSLOT_MAX)
			{
				return false;
			}

			// A new generator is created on each call, seeded by the default constructor.
			System.Random ran = new System.Random();
			// The loop counts entries already in dictSelMonInfo, so those entries count toward the
			// slots. Groups with too few distinct IDs were turned away above.
			while (dictSelMonInfo.Count < (int)JClass.EDunBattle.eSLOT_MAX)
			{
				int randomPos = ran.Next(0, listMonID.Count);
				short monId = listMonID[randomPos];
				
				JDictMonsterInfo jInfo = new JDictMonsterInfo();
				// A drawn ID that is already present is skipped, so duplicates in the group only
				// raise that ID's odds of being drawn.
				if (dictSelMonInfo.TryGetValue(monId, out jInfo) == false)
				{
					dictSelMonInfo.Add(monId, jInfo);
				}
			}

			// This is false only when dictSelMonInfo held more than eSLOT_MAX entries on entry,
			// since the loop adds one entry at a time.
			if (dictSelMonInfo.Count != (int)JClass.EDunBattle.eSLOT_MAX)
			{
				return false;
			}


			return true;
		}

	}

}
