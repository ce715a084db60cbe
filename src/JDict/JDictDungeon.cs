/*
 * Loads dungeon, chapter, monster-pattern, boss-pattern, weekly, tower, challenge-extension and
 * tutorial tables from one tab-text source into lookup dictionaries, then answers game queries
 * against them. LoadInfo must run first on a fresh instance, because every getter only reads what
 * it fills. It uses Dictionary.Add throughout, so loading twice or meeting a repeated key throws.
 * Dungeon rows hold pattern names that resolve through the pattern dictionaries. Chapter rows
 * chain dungeon IDs into next/previous maps that drive the progression helpers. Getters report a
 * missing key with false, null, -1, "-1", 0 or eMAX.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	public class JDictDungeon
	{
		/// <summary>
		/// Keyed by dungeon ID and holds rows from both the Dungeon and DungeonExtend tables, so
		/// their IDs must not overlap or Add throws during load.
		/// </summary>
		public Dictionary<short, JDictDungeonInfo> m_dicDungeon;
		public Dictionary<EDunChapter, JDictDunChapterInfo> m_dictDunChapterInfo;
		/// <summary>
		/// Maps each dungeon ID listed in a chapter to that chapter's shared base record; a dungeon
		/// in no chapter has no entry, which GetNextDungeonInfo treats as failure.
		/// </summary>
		public Dictionary<short, JDictDunChapterBaseInfo> m_dictDunChapterBaseInfo;
		/// <summary>
		/// Built from chapter order across chapter boundaries, so the final dungeon of the last
		/// chapter has no entry here and the first dungeon of the first chapter has none in
		/// m_dictPrevDunID.
		/// </summary>
		public Dictionary<short, short> m_dictNextDunID;
		public Dictionary<short, short> m_dictPrevDunID;
		/// <summary>
		/// Pattern name to its Length value and the occupied slots among Idx0..Idx14.
		/// </summary>
		public Dictionary<string, KeyValuePair<byte/*Length*/, List<JDictMonRanPattern>>> m_dicMonPatternList;
		public Dictionary<string, List<JDictMonBossPattern>> m_dicBossPatternList;
		public List<JDictMonBossPattern> m_listTutoPatternList;
		/// <summary>
		/// Boss-type dungeon IDs grouped by their Background attribute; eNONE collects rows whose
		/// Background matched no known colour.
		/// </summary>
		public Dictionary<EUnitAttr, List<short>> m_dictBossDunInfo;
		public Dictionary<short, JDictWeeklyDungeonInfo> m_dictDimDungeinInfo;
		public Dictionary<short, JDictTowerDungeonInfo> m_dictTowerDungeonInfo;
		public List<short> m_listEliteDunList; // 수호석 모험 던전 리스트

		public short m_sLastAdvDungeon = -1;	// 수호석 모험 던전 마지막 던전 ID
		public short m_sLastChallDunID = -1;	// 일일 도전 던전 마지막 던전 ID

		public JDictDungeon()
		{
			m_dicDungeon = new Dictionary<short, JDictDungeonInfo>();
			m_dictDunChapterInfo = new Dictionary<EDunChapter, JDictDunChapterInfo>();
			m_dictDunChapterBaseInfo = new Dictionary<short, JDictDunChapterBaseInfo>();
			m_dictNextDunID = new Dictionary<short, short>();
			m_dictPrevDunID = new Dictionary<short, short>();
			m_dicMonPatternList = new Dictionary<string, KeyValuePair<byte, List<JDictMonRanPattern>>>();
			m_dicBossPatternList = new Dictionary<string, List<JDictMonBossPattern>>();
			m_listTutoPatternList = new List<JDictMonBossPattern>();
			m_dictBossDunInfo = new Dictionary<EUnitAttr, List<short>>();
			m_dictDimDungeinInfo = new Dictionary<short, JDictWeeklyDungeonInfo>();
			m_dictTowerDungeonInfo = new Dictionary<short, JDictTowerDungeonInfo>();
			m_listEliteDunList = new List<short>();
		}

		/// <summary>
		/// Builds a newline-separated count of each collection, for checking how much LoadInfo
		/// read.
		/// </summary>
		public string ShowDataCount()
		{
			return "m_dicDungeon: " + m_dicDungeon.Count.ToString() +
				"\nm_dictDunChapterBaseInfo: " + m_dictDunChapterBaseInfo.Count.ToString() +
				"\nm_dictDunChapterInfo:" + m_dictDunChapterInfo.Count.ToString() +
				"\nm_dictNextDunID:" + m_dictNextDunID.Count.ToString() +
				"\nm_dictPrevDunID:" + m_dictPrevDunID.Count.ToString() +
				"\nm_dicMonPatternList:" + m_dicMonPatternList.Count.ToString() +
				"\nm_dicBossPatternList:" + m_dicBossPatternList.Count.ToString() +
				"\nm_dictBossDunInfo:" + m_dictBossDunInfo.Count.ToString() +
				"\nm_dictDimDungeinInfo:" + m_dictDimDungeinInfo.Count.ToString() +
				"\nm_dictTowerDungeonInfo:" + m_dictTowerDungeonInfo.Count.ToString() +
				"\nm_listEliteDunList:" + m_listEliteDunList.Count.ToString();
		}

		/// <summary>
		/// Returns false only when the tab-text read itself fails; a missing column or unparsable
		/// cell throws from the indexer or Convert instead, possibly after earlier tables were
		/// partly stored.
		/// </summary>
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> lstData;
			// The blocks below read lstData by position, so the order of these table names must
			// match the order in which they are consumed.
			List<string> lstTemp = new List<string>();
			lstTemp.Add("xls.Dungeon");
			lstTemp.Add("xls.Chapter");
			lstTemp.Add("xls.MonsterPatt");
			lstTemp.Add("xls.MonsterBossPatt");
			lstTemp.Add("xls.WeeklyDungeon");
			lstTemp.Add("xls.TowerDungeon");
			lstTemp.Add("xls.DungeonExtend");
			lstTemp.Add("xls.TutorialPatt");

			if (!JUtil.ReadTabTxt(path, lstTemp, out lstData))
			{
				return false;
			}

			// 던전 정보 읽다.
			foreach (Dictionary<string, string> line in lstData[0])
			{
				JDictDungeonInfo jDictDungeonInfo = new JDictDungeonInfo();

				jDictDungeonInfo.m_sDungeonID = Convert.ToInt16(line["DungeonID"]);
				jDictDungeonInfo.m_eDunType = (EDunType)Convert.ToByte(line["DunType"]);
				jDictDungeonInfo.m_strChapter = line["Chapter"];
				jDictDungeonInfo.m_strName = Strings.GetSTR(line["Name"]);

				// Unrecognised Background text leaves eNONE, which also becomes the boss-grouping
				// key below.
				string strAttr = line["Background"];
				EUnitAttr eAttr = EUnitAttr.eNONE;
				if (strAttr == "RED") {
					eAttr = EUnitAttr.eRED;
				} else if (strAttr == "BLUE") {
					eAttr = EUnitAttr.eBLUE;
				} else if (strAttr == "GREEN") {
					eAttr = EUnitAttr.eGREEN;
				} else if (strAttr == "WHITE") {
					eAttr = EUnitAttr.eWHITE;
				} else if (strAttr == "BLACK") {
					eAttr = EUnitAttr.eBLACK;
				}
				jDictDungeonInfo.eAttr = eAttr;

				// Up to five pattern names; the first "-1" ends the list, so later columns are
				// ignored even if filled.
				for (int i = 1; i <= 5; ++i)
				{
					string pattern = line["MonPat" + i];
					if (pattern == "-1") break;

					jDictDungeonInfo.m_listMonPat.Add(pattern);
				}

				jDictDungeonInfo.m_strBosPat = line["BosPat"];
				jDictDungeonInfo.m_sBossID = short.Parse(line["BosID"]);

				jDictDungeonInfo.m_strMonGroup = line["MonGroup"];

				jDictDungeonInfo.m_strStoryExplain = Strings.GetSTR(line["StroyExplain"]);
				jDictDungeonInfo.m_eAppearDunDiff = (EDunLv)Convert.ToByte(line["AppearDunDiff"]);

				// 마지막 던전 ID 를 알아내다.
				if (jDictDungeonInfo.m_eDunType == EDunType.eDunNormal && jDictDungeonInfo.m_sDungeonID > m_sLastAdvDungeon)
				{
					m_sLastAdvDungeon = jDictDungeonInfo.m_sDungeonID;
				}

				// One level record per EDunLv value except eDUNME; column names carry the numeric
				// level, e.g. level 2 reads AtkRate_2, Gold_2 and RewardBoxID_20 to
				// RewardBoxID_22.
				for (byte eDunLv = 0; eDunLv < (byte)EDunLv.eMAX; ++eDunLv)
				{
					if (eDunLv == (byte)EDunLv.eDUNME) continue;

					JDictDunLvInfo jDunLvInfo = new JDictDunLvInfo();
					jDunLvInfo.m_eDunLv = (EDunLv)eDunLv;

					short sRewardBoxId = -1;
					for (byte j = 0; j < 3; ++j)
					{
						sRewardBoxId = Convert.ToInt16(line["RewardBoxID_" + eDunLv.ToString() + j.ToString()]);
						// A -1 box ends the list, so at most three boxes are kept and a gap hides
						// every later box.
						if (sRewardBoxId == -1) break;

						jDunLvInfo.m_listRewardBoxID.Add(sRewardBoxId);
					}

					// InvariantCulture keeps '.' as the decimal separator whatever the device
					// locale.
					jDunLvInfo.m_fAtkRate = Convert.ToSingle(line["AtkRate_" + eDunLv], CultureInfo.InvariantCulture);
					jDunLvInfo.m_fHPRate = Convert.ToSingle(line["HPRate_" + eDunLv], CultureInfo.InvariantCulture);

					jDunLvInfo.m_nGold = Convert.ToInt32(line["Gold_" + eDunLv]);
					jDunLvInfo.m_nExp = Convert.ToInt32(line["Exp_" + eDunLv]);
					jDunLvInfo.m_sCompassCost = Convert.ToInt16(line["Cost_" + eDunLv]);

					jDictDungeonInfo.m_dictDunLvInfo.Add(jDunLvInfo.m_eDunLv, jDunLvInfo);					
				}

				if (jDictDungeonInfo.m_eDunType == EDunType.eDunBoss)
				{
					List<short> listDunId = new List<short>();
					// The new list is stored only for the first boss dungeon of an attribute;
					// later ones append to that stored list.
					if (!m_dictBossDunInfo.ContainsKey(eAttr))
					{
						listDunId.Add(jDictDungeonInfo.m_sDungeonID);
						m_dictBossDunInfo.Add(eAttr, listDunId);						
					}
					else
					{
						m_dictBossDunInfo[eAttr].Add(jDictDungeonInfo.m_sDungeonID);
					}
				}

				// Only normal dungeons from this table enter the elite list; normal rows in
				// DungeonExtend do not.
				if (jDictDungeonInfo.m_eDunType == EDunType.eDunNormal)
				{
					m_listEliteDunList.Add(jDictDungeonInfo.m_sDungeonID);	
				}

				m_dicDungeon.Add(jDictDungeonInfo.m_sDungeonID, jDictDungeonInfo);
			}

			// Chapter 정보 읽다.
			short sBeforeDunID = -1;
			// sBeforeDunID lives outside the row loop, so the last dungeon of one chapter links to
			// the first of the next, e.g. chapter 1 ending at 20 and chapter 2 starting at 21
			// gives next[20]=21 and prev[21]=20.
			foreach (Dictionary<string, string> line in lstData[1])
			{
				JDictDunChapterInfo jDictDunChapterInfo = new JDictDunChapterInfo();

				jDictDunChapterInfo.m_jDictChapterBase.m_eChapter = (EDunChapter)(Convert.ToByte(line["Num"]));
				jDictDunChapterInfo.m_jDictChapterBase.m_strName = Strings.GetSTR(line["Name"]);

				// Reads DunID_1 to DunID_40 until the first -1.
				for (byte i = 1, j = 40; i <= j; ++i)
				{
					short sDunID = Convert.ToInt16(line["DunID_" + i]);
					if (sDunID == -1) break;

					if (sBeforeDunID >= 0)
					{
						m_dictNextDunID.Add(sBeforeDunID, sDunID);
						m_dictPrevDunID.Add(sDunID, sBeforeDunID);
					}

					sBeforeDunID = sDunID;
					jDictDunChapterInfo.m_listDunID.Add(sDunID);
					// Every dungeon in the chapter shares the same base object; a dungeon listed
					// twice, in any chapter, throws here.
					m_dictDunChapterBaseInfo.Add(sDunID, jDictDunChapterInfo.m_jDictChapterBase);
				}

				m_dictDunChapterInfo.Add(jDictDunChapterInfo.m_jDictChapterBase.m_eChapter, jDictDunChapterInfo);
			}

			// Pattern 정보 읽다.
			foreach (Dictionary<string, string> line in lstData[2])
			{
				string pattern = line["DunPattID"];
				byte length = byte.Parse(line["Length"]);

				List<JDictMonRanPattern> list = new List<JDictMonRanPattern>();

				// Each of the 15 slots Idx0..Idx14 with a type of 0 or more becomes an entry
				// carrying its slot index; -1 marks an empty slot, and unlike the dungeon lists an
				// empty slot does not stop the scan.
				int range = 15;
				for (byte i = 0; i < range; ++i)
				{
					int type = int.Parse(line["Idx" + i]);
					if (type > -1)
					{
						list.Add(new JDictMonRanPattern(i, (EMonPattType)type));
					}
				}

				// Length is stored beside the list, but GetJacoPattern returns only the list.
				m_dicMonPatternList.Add(pattern, new KeyValuePair<byte, List<JDictMonRanPattern>>(length, list));
			}

			// Boss Pattern 정보 읽다.
			foreach (Dictionary<string, string> line in lstData[3])
			{
				string pattern = line["DunPattID"];
				List<JDictMonBossPattern> list = new List<JDictMonBossPattern>();
				// Same 15-slot layout as MonsterPatt, but each occupied slot holds a monster ID.
				int iMonsterCntInPattern = 15;

				for (byte i = 0; i < iMonsterCntInPattern; ++i)
				{
					short sMonsterID = short.Parse(line["Idx" + i]);
					if (sMonsterID > -1)
					{
						list.Add(new JDictMonBossPattern(i, sMonsterID));
					}
				}

				m_dicBossPatternList.Add(pattern, list);
			}

			// Weekly Dungeon 정보 읽다
			foreach (Dictionary<string, string> line in lstData[4])
			{
				short sWeekly = Convert.ToInt16(line["Weekly"]);
				string strTitle = Strings.GetSTR(line["Title"]);

				// Several rows may share a Weekly key: the first row creates the entry and sets
				// its title, and later rows only add their open dungeon IDs.
				if (!m_dictDimDungeinInfo.ContainsKey(sWeekly))
				{
					JDictWeeklyDungeonInfo jWeeklyDunInfo = new JDictWeeklyDungeonInfo();
					jWeeklyDunInfo.m_strTitle = strTitle;

					m_dictDimDungeinInfo.Add(sWeekly, jWeeklyDunInfo);
				}

				for (byte i = 1; i <= 5; i++)
				{
					// Up to five open dungeon IDs per row; negative values are skipped rather than
					// ending the scan.
					short sOpenDunID = short.Parse(line["OpenDunID" + i]);
					if (sOpenDunID > -1)
					{
						m_dictDimDungeinInfo[sWeekly].m_listOpenDunID.Add(sOpenDunID);
					}
				}
			}

			// Tower Dungeon Info
			foreach (Dictionary<string, string> line in lstData[5])
			{
				// Tower entries are keyed by Floor, which is the ID the tower getters take.
				JDictTowerDungeonInfo jInfo = new JDictTowerDungeonInfo();

				jInfo.m_sFloor = Convert.ToInt16(line["Floor"]);
				jInfo.m_eAttr = (EDungeonAttr)(Convert.ToInt32(line["Attr"]));

				string strAttr = line["BgAttr"];
				if (strAttr == "RED") {
					jInfo.m_eBgAttr = EDungeonAttr.eRED;
				}
				else if (strAttr == "BLUE") {
					jInfo.m_eBgAttr = EDungeonAttr.eBLUE;
				}
				else if (strAttr == "GREEN") {
					jInfo.m_eBgAttr = EDungeonAttr.eGREEN;
				}
				else if (strAttr == "WHITE") {
					jInfo.m_eBgAttr = EDungeonAttr.eWHITE;
				}
				else if (strAttr == "BLACK") {
					jInfo.m_eBgAttr = EDungeonAttr.eBLACK;
				}
				else {
					jInfo.m_eBgAttr = EDungeonAttr.eNONE;
				}

				for (int i = 1; i <= 3; ++i)
				{
					string pattern = line["MonPatt" + i];
					if (pattern == "-1") break;

					jInfo.m_listMonPat.Add(pattern);
				}

				jInfo.m_strBosPat = line["BossPatt"];
				jInfo.m_sBossID = short.Parse(line["BossID"]);

				jInfo.m_strMonGroup = line["MonGroup"];

				jInfo.m_fAtkRate = Convert.ToSingle(line["AtkRate"], CultureInfo.InvariantCulture);
				jInfo.m_fHPRate = Convert.ToSingle(line["HPRate"], CultureInfo.InvariantCulture);

				// The main reward is stored under true and the sub reward under false, matching
				// the bFirst flag of GetTowerReward.
				JDictTowerRewardInfo jRewardInfo = new JDictTowerRewardInfo();
				jRewardInfo.m_strRewardName = line["RewardName"];
				jRewardInfo.m_eRewardType = (JClass.EMoneyType)Convert.ToInt32(line["RewardType"]);
				jRewardInfo.m_strRewardVal = line["RewardVal"];
				jInfo.m_dictTowerRewardInfo.Add(true, jRewardInfo);

				JDictTowerRewardInfo jSubRewardInfo = new JDictTowerRewardInfo();
				jSubRewardInfo.m_strRewardName = line["SubRewardName"];
				jSubRewardInfo.m_eRewardType = (JClass.EMoneyType)Convert.ToInt32(line["SubRewardType"]);
				jSubRewardInfo.m_strRewardVal = line["SubRewardVal"];
				jInfo.m_dictTowerRewardInfo.Add(false, jSubRewardInfo);
				
				m_dictTowerDungeonInfo.Add(jInfo.m_sFloor, jInfo);
			}

			// 일일 도전 던전 DungeonExtend 정보 읽다.
			foreach (Dictionary<string, string> line in lstData[6])
			{
				// Challenge rows go into the same m_dicDungeon but fill m_dictDunChallLvInfo
				// instead of m_dictDunLvInfo, one record per EDunChallengeLv with no level
				// skipped.
				JDictDungeonInfo jDictDungeonInfo = new JDictDungeonInfo();
				jDictDungeonInfo.m_sDungeonID = Convert.ToInt16(line["DungeonID"]);
				jDictDungeonInfo.m_eDunType = (EDunType)Convert.ToByte(line["DunType"]);
				jDictDungeonInfo.m_strChapter = line["Chapter"];
				jDictDungeonInfo.m_strName = Strings.GetSTR(line["Name"]);

				string strAttr = line["Background"];
				EUnitAttr eAttr = EUnitAttr.eNONE;
				if(strAttr == "RED")
				{
					eAttr = EUnitAttr.eRED;
				}
				else if(strAttr == "BLUE")
				{
					eAttr = EUnitAttr.eBLUE;
				}
				else if(strAttr == "GREEN")
				{
					eAttr = EUnitAttr.eGREEN;
				}
				else if(strAttr == "WHITE")
				{
					eAttr = EUnitAttr.eWHITE;
				}
				else if(strAttr == "BLACK")
				{
					eAttr = EUnitAttr.eBLACK;
				}

				jDictDungeonInfo.eAttr = eAttr;

				for (int i = 1; i <= 5; ++i)
				{
					string pattern = line["MonPat" + i];
					if (pattern == "-1") break;

					jDictDungeonInfo.m_listMonPat.Add(pattern);
				}

				jDictDungeonInfo.m_strBosPat = line["BosPat"];
				jDictDungeonInfo.m_sBossID = short.Parse(line["BosID"]);

				jDictDungeonInfo.m_strMonGroup = line["MonGroup"];

				jDictDungeonInfo.m_strStoryExplain = Strings.GetSTR(line["StroyExplain"]);
				jDictDungeonInfo.m_eAppearDunDiff = (EDunLv)Convert.ToByte(line["AppearDunDiff"]);

				// 마지막 던전 ID 를 알아내다.
				if (jDictDungeonInfo.m_eDunType == EDunType.eDunNormal && jDictDungeonInfo.m_sDungeonID > m_sLastAdvDungeon)
				{
					m_sLastAdvDungeon = jDictDungeonInfo.m_sDungeonID;
				}

				for (byte eDunChallLv = 0; eDunChallLv < (byte)EDunChallengeLv.eMAX; ++eDunChallLv)
				{
					JDictDunLvInfo jDunLvInfo = new JDictDunLvInfo();
					jDunLvInfo.m_eDunChallLv = (EDunChallengeLv)eDunChallLv;

					short sRewardBoxId = -1;
					for (byte j = 0; j < 3; ++j)
					{
						sRewardBoxId = Convert.ToInt16(line["RewardBoxID_" + eDunChallLv.ToString() + j.ToString()]);
						if (sRewardBoxId == -1) break;

						jDunLvInfo.m_listRewardBoxID.Add(sRewardBoxId);
					}

					jDunLvInfo.m_fAtkRate = Convert.ToSingle(line["AtkRate_" + eDunChallLv], CultureInfo.InvariantCulture);
					jDunLvInfo.m_fHPRate = Convert.ToSingle(line["HPRate_" + eDunChallLv], CultureInfo.InvariantCulture);

					jDunLvInfo.m_nGold = Convert.ToInt32(line["Gold_" + eDunChallLv]);
					jDunLvInfo.m_nExp = Convert.ToInt32(line["Exp_" + eDunChallLv]);
					jDunLvInfo.m_sCompassCost = Convert.ToInt16(line["Cost_" + eDunChallLv]);

					jDictDungeonInfo.m_dictDunChallLvInfo.Add(jDunLvInfo.m_eDunChallLv, jDunLvInfo);
				}				

				// Set on every row, so this ends as the ID of the last row in table order, not the
				// largest ID.
				m_sLastChallDunID = jDictDungeonInfo.m_sDungeonID;
				m_dicDungeon.Add(jDictDungeonInfo.m_sDungeonID, jDictDungeonInfo);
			}

			// Tutorial Pattern 정보 읽다.
			foreach (Dictionary<string, string> line in lstData[7])
			{
				// All tutorial rows append to one list; each of the 35 slots holding a monster ID
				// of 0 or more is added.
				int range = 35;
				for (byte i = 0; i < range; ++i)
				{
					short sMonId = short.Parse(line["Idx" + i]);
					if (sMonId > -1)
					{
						m_listTutoPatternList.Add(new JDictMonBossPattern(i, sMonId));
					}
				}
			}

			// Orders the combined tutorial entries ascending by x, then by z; entries equal on
			// both have no guaranteed order because List.Sort is unstable.
			m_listTutoPatternList.Sort((JDictMonBossPattern p1, JDictMonBossPattern p2) =>
			{
				if (p1.x < p2.x)
				{
					return -1;
				}
				else if (p1.x > p2.x)
				{
					return 1;
				}
				else
				{
					if (p1.z < p2.z)
					{
						return -1;
					}
					else if (p1.z > p2.z)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});

			return true;
		}

		// Methods

		public bool GetDungeon(short sDungeonID, out JDictDungeonInfo jDict)
		{
			return m_dicDungeon.TryGetValue(sDungeonID, out jDict);
		}

		public bool GetTowerDungeon(short sFloorID, out JDictTowerDungeonInfo jDict)
		{
			return m_dictTowerDungeonInfo.TryGetValue(sFloorID, out jDict);
		}

		/// <summary>
		/// Returns 0 both for an unknown dungeon or level and for a real zero cost; challenge
		/// levels are not consulted.
		/// </summary>
		public short GetUseCompass(short sDungeonID, EDunLv eDunLv)
		{
			JDictDungeonInfo jDungeonInfo;
			if (!this.m_dicDungeon.TryGetValue(sDungeonID, out jDungeonInfo)) return 0;

			JDictDunLvInfo jDunLvInfo;
			if (!jDungeonInfo.m_dictDunLvInfo.TryGetValue(eDunLv, out jDunLvInfo)) return 0;

			return jDunLvInfo.m_sCompassCost;
		}
		/// <summary>
		/// Returns null when either the dungeon or that level is missing; eDUNME never has a
		/// record.
		/// </summary>
		public JDictDunLvInfo GetDunLvInfo(short sDungeonID, EDunLv eDunLv)
		{
			JDictDungeonInfo jDungeonInfo;
			if(!this.m_dicDungeon.TryGetValue(sDungeonID, out jDungeonInfo)) return null;

			JDictDunLvInfo jDunLvInfo;
			if (!jDungeonInfo.m_dictDunLvInfo.TryGetValue(eDunLv, out jDunLvInfo)) return null;

			return jDunLvInfo;
		}
		/// <summary>
		/// Only dungeons from DungeonExtend have challenge-level records; others yield null.
		/// </summary>
		public JDictDunLvInfo GetDunChallLvInfo(short sDungeonID, EDunChallengeLv eDunChallLv)
		{
			JDictDungeonInfo jDungeonInfo;
			if(!this.m_dicDungeon.TryGetValue(sDungeonID, out jDungeonInfo)) return null;

			JDictDunLvInfo jDunChallLvInfo;
			if (!jDungeonInfo.m_dictDunChallLvInfo.TryGetValue(eDunChallLv, out jDunChallLvInfo)) return null;

			return jDunChallLvInfo;
		}

		/// <summary>
		/// Computes what follows clearing sDunID at eDunLv. Levels at or above eDUNME, other than
		/// eDUN_ELITE, go straight to eDUN_MASTER with ID 0. Otherwise the chapter chain gives the
		/// next dungeon on the same level. When there is none, or the next one appears only at
		/// eDUN_DIFFICULT while eDunLv is below eDUN_HARD, the ID becomes 0 and the level steps up
		/// by one. Returns false if sDunID is in no chapter or the next ID has no dungeon row.
		/// </summary>
		public bool GetNextDungeonInfo(EDunLv eDunLv, short sDunID, ref EDunLv eNextDunLv, ref short sNextDunID)
		{
			if(eDunLv >= EDunLv.eDUNME && eDunLv != EDunLv.eDUN_ELITE)
			{
				eNextDunLv = EDunLv.eDUN_MASTER;
				sNextDunID = 0;

				return true;
			}

			if (!m_dictDunChapterBaseInfo.ContainsKey(sDunID)) return false;

			if (!m_dictNextDunID.TryGetValue(sDunID, out sNextDunID)){
				sNextDunID = 0;
			}
			else {
				JDictDungeonInfo jDict;
				if (!m_dicDungeon.TryGetValue(sNextDunID, out jDict)) return false;

				if (eDunLv < EDunLv.eDUN_HARD && jDict.m_eAppearDunDiff == EDunLv.eDUN_DIFFICULT)
				{
					sNextDunID = 0;
				}
			}
			
			// ID 0 stands for the start of the following level, e.g. no successor at some level L
			// gives level L+1 with ID 0.
			if (sNextDunID == 0) {
				eNextDunLv = eDunLv + 1;
			}
			else {
				eNextDunLv = eDunLv;
			}
			
			return true;
		}

		/// <summary>
		/// Compares the level first and the ID second against current progress. With current level
		/// L and ID 10, ID 12 at L fails, ID 8 at L passes, and any ID at a lower level passes.
		/// Levels at or above eDUNME always pass.
		/// </summary>
		public bool CheckDuneonProgress(EDunLv eDunLv, short sDungeonID, EDunLv eCurDunLv, short sCurDungeonID)
		{
			if (eDunLv >= EDunLv.eDUNME) return true;
			if (eDunLv > eCurDunLv) return false;
			if (eDunLv == eCurDunLv && sDungeonID > sCurDungeonID) return false;

			return true;
		}

		// 해당 던전의 몬스터 그룹 ID를 반환한다.
		public string GetMonsterGroupID(EDunType eType, short sDungeonID)
		{
			// Tower lookups treat sDungeonID as a floor number.
			if (eType == EDunType.eDunTower)
			{
				JDictTowerDungeonInfo jDict;
				if (!m_dictTowerDungeonInfo.TryGetValue(sDungeonID, out jDict)) return "-1";

				return jDict.m_strMonGroup;
			}
			else
			{
				JDictDungeonInfo jDict = new JDictDungeonInfo();
				if (!m_dicDungeon.TryGetValue(sDungeonID, out jDict)) return "-1";

				return jDict.m_strMonGroup;
			}
		}

		/// <summary>
		/// Picks one of the dungeon's or floor's pattern names by patternRand modulo the name
		/// count, e.g. three names and patternRand 7 pick index 1, then resolves it in
		/// m_dicMonPatternList. Only normal, dim and tower types are accepted; any other type
		/// returns false with an empty list.
		/// </summary>
		public bool GetJacoPattern(EDunType eType, int patternRand, short sDungeonID, out List<JDictMonRanPattern> listPattern)
		{
			listPattern = new List<JDictMonRanPattern>();
			if (eType != EDunType.eDunNormal && eType != EDunType.eDunDim && eType != EDunType.eDunTower) return false;

			KeyValuePair<byte, List<JDictMonRanPattern>> jKVPattern = new KeyValuePair<byte, List<JDictMonRanPattern>>();

			// 해당 던전 패턴을 읽어 온다.
			if (eType == EDunType.eDunNormal || eType == EDunType.eDunDim)
			{
				JDictDungeonInfo dict = new JDictDungeonInfo();
				if (!m_dicDungeon.TryGetValue(sDungeonID, out dict) || dict.m_listMonPat.Count == 0) return false;

				int nIdx = patternRand % dict.m_listMonPat.Count;
				if (!m_dicMonPatternList.TryGetValue(dict.m_listMonPat[nIdx], out jKVPattern)) return false;
			}
			else if (eType == EDunType.eDunTower)
			{
				JDictTowerDungeonInfo dict = new JDictTowerDungeonInfo();
				if (!m_dictTowerDungeonInfo.TryGetValue(sDungeonID, out dict) || dict.m_listMonPat.Count == 0) return false;

				int nIdx = patternRand % dict.m_listMonPat.Count;
				if (!m_dicMonPatternList.TryGetValue(dict.m_listMonPat[nIdx], out jKVPattern)) return false;
			}

			// The caller receives the list object stored in m_dicMonPatternList, so changing it
			// alters the loaded data for later calls.
			listPattern = jKVPattern.Value;
			return true;
		}

		/// <summary>
		/// Any non-tower type is looked up in m_dicDungeon. When the boss pattern name is missing,
		/// the failed TryGetValue leaves listPattern null rather than the empty list created first.
		/// </summary>
		public bool GetBossPattern(EDunType eType, short sDungeonID, out List<JDictMonBossPattern> listPattern)
		{
			listPattern = new List<JDictMonBossPattern>();

			if (eType == EDunType.eDunTower)
			{
				JDictTowerDungeonInfo jDict = new JDictTowerDungeonInfo();
				if (!m_dictTowerDungeonInfo.TryGetValue(sDungeonID, out jDict)) return false;

				if (!m_dicBossPatternList.TryGetValue(jDict.m_strBosPat, out listPattern)) return false;
			}
			else
			{
				JDictDungeonInfo jDict = new JDictDungeonInfo();
				if (!m_dicDungeon.TryGetValue(sDungeonID, out jDict)) return false;

				if (!m_dicBossPatternList.TryGetValue(jDict.m_strBosPat, out listPattern)) return false;
			}

			return true;
		}

		/// <summary>
		/// Two hops: dungeon ID to the chapter base record, then its chapter number to the full
		/// chapter info; jChapInfo stays null on a miss.
		/// </summary>
		public bool GetChapterInfo(short sDunID, out JDictDunChapterInfo jChapInfo)
		{
			jChapInfo = null;

			JDictDunChapterBaseInfo jChapterBase = new JDictDunChapterBaseInfo();
			if (!m_dictDunChapterBaseInfo.TryGetValue(sDunID, out jChapterBase)) return false;

			if (!m_dictDunChapterInfo.TryGetValue(jChapterBase.m_eChapter, out jChapInfo)) return false;

			return true;
		}

		public EDunChapter GetChapterID(short sDunID)
		{
			JDictDunChapterBaseInfo jChapterBase = new JDictDunChapterBaseInfo();
			if (m_dictDunChapterBaseInfo.TryGetValue(sDunID, out jChapterBase)) {
				return jChapterBase.m_eChapter;
			}

			// eMAX stands for a dungeon that belongs to no chapter.
			return EDunChapter.eMAX;
		}

		// 주어진 던전ID에 대항하는 BossID를 검색하여 반환한다. 
		public short GetBossID(short sDunID)
		{
			JDictDungeonInfo jInfo = new JDictDungeonInfo();
			if (!m_dicDungeon.TryGetValue(sDunID, out jInfo)) return -1;

			return jInfo.m_sBossID;
		}

		public short GetTowerBossID(short sTowerFloor)
		{
			JDictTowerDungeonInfo jDict = new JDictTowerDungeonInfo();
			if (!m_dictTowerDungeonInfo.TryGetValue(sTowerFloor, out jDict)) return -1;

			return jDict.m_sBossID;
		}

		/// <summary>
		/// Picks uniformly among boss dungeons of that background attribute; Random.Next excludes
		/// the upper bound, so the index stays inside the list. Returns -1 when the attribute has
		/// no boss dungeon.
		/// </summary>
		public short GetBossDunID(System.Random Ran, EUnitAttr eAttri)
		{
			List<short> listDunID;
			if (!m_dictBossDunInfo.TryGetValue(eAttri, out listDunID)) return -1;

			int nRandom = Convert.ToInt32(Ran.Next(0, listDunID.Count));
			return listDunID[nRandom];
		}

		// 선택된 Difficult 값과 던전ID로 이전 던전과 그 난이도를 반환한다.
		public void GetBeforeDungeon(EDunLv eDunLv, short sCurDunID, ref EDunLv eBeforeDunLv, ref short sBeforeDunID)
		{
			// For a non-elite level with ID 0 above eDUN_EASY, scans chapter 3 from its last
			// dungeon backwards and returns the first one whose appear difficulty is not above
			// eDunLv, with the level lowered by one. Otherwise it returns the previous dungeon in
			// the chain on the same level, or the inputs unchanged when there is none.
			if(eDunLv != EDunLv.eDUN_ELITE && sCurDunID == 0)
			{
				if(eDunLv > EDunLv.eDUN_EASY)
				{
					JDictDunChapterInfo jChapInfo;
					// If chapter 3 is not loaded, the method returns with both refs untouched.
					if (!m_dictDunChapterInfo.TryGetValue(EDunChapter.eDUN_CHAP3, out jChapInfo)) return;

					for(int i = (jChapInfo.m_listDunID.Count - 1); i >= 0; --i)
					{
						JDictDungeonInfo jDunInfo;
						if (!GetDungeon(jChapInfo.m_listDunID[i], out jDunInfo)) continue;

						if(eDunLv >= jDunInfo.m_eAppearDunDiff)
						{
							eBeforeDunLv = eDunLv - 1;
							sBeforeDunID = jDunInfo.m_sDungeonID;
							return;
						}
					}
				}

				// Reached for eDUN_EASY, or when no chapter-3 dungeon qualifies: the inputs are
				// returned unchanged.
				eBeforeDunLv = eDunLv;
				sBeforeDunID = sCurDunID;
				return;
			}

			short sBefore = -1;
			if (!m_dictPrevDunID.TryGetValue(sCurDunID, out sBefore))
			{
				eBeforeDunLv = eDunLv;
				sBeforeDunID = sCurDunID;
			}
			else
			{
				eBeforeDunLv = eDunLv;
				sBeforeDunID = sBefore;
			}
		}

		// 던전 타입을 입력받아 해당 타입의 던전ID를 반환한다.
		public short GetDunID(EDunType eType)
		{
			// Returns the ID of the last matching dungeon met while enumerating the dictionary, or
			// -1 if none has that type.
			short retVal = -1;
			foreach (KeyValuePair<short, JDictDungeonInfo> pair in m_dicDungeon){
				if(pair.Value.m_eDunType == eType){
					retVal = pair.Value.m_sDungeonID;
				}
			}

			return retVal;
		}

		/// <summary>
		/// bFirst selects the main reward (true) or the sub reward (false). RewardVal is stored as
		/// text and converted here, so a non-numeric value throws FormatException.
		/// </summary>
		public bool GetTowerReward(short sFloorID, bool bFirst, out JClass.EMoneyType eRewardType, out int nRewardVal)
		{
			eRewardType = JClass.EMoneyType.eMax;
			nRewardVal = -1;

			JDictTowerDungeonInfo jTowerDunInfo;
			if (!GetTowerDungeon(sFloorID, out jTowerDunInfo)) return false;

			JDictTowerRewardInfo jTowerRewardInfo;
			if (!jTowerDunInfo.m_dictTowerRewardInfo.TryGetValue(bFirst, out jTowerRewardInfo)) return false;

			eRewardType = jTowerRewardInfo.m_eRewardType;
			nRewardVal = Convert.ToInt32(jTowerRewardInfo.m_strRewardVal);

			return true;
		}

		public short GetLastChallengeDunID()
		{
			return m_sLastChallDunID;
		}
	}
}
