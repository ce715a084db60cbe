/*
 * Loads the unit data tables from one tab-text file and answers lookups and stat math on them.
 * LoadInfo fills every dictionary in one pass over five sheets, and the getters read only those
 * dictionaries, so they return defaults (null, 0, 1 or false) until a load has run. Unit rows hold
 * per-unit values, and grade rows hold values shared by all units of a grade. CalcStat, the gold,
 * sell and probability getters find the grade row through the unit's m_byGrade. Resource names are
 * lower-cased on load, so lookups by initial must use lower case too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
	// One row of xls.Unit. Name and title are looked up in the string table on load; the story
	// stays a string key.
	public class JDictUnitInfo
	{
		public short		m_sUnitID		= -1;
		public bool			m_bPublic;
		public string		m_strName		= string.Empty;
		public string		m_strTitle		= string.Empty;
		public string		m_strStory		= string.Empty;
		public byte			m_byGrade;
		/// <summary>
		/// Stays eNONE only on an object not filled by LoadInfo; a loaded row always gets one of
		/// five attributes or the load stops.
		/// </summary>
		public EUnitAttr	m_eAttribute	= EUnitAttr.eNONE;
		public EUnitClass	m_eClass		= EUnitClass.eInit;
		public bool			m_bOnlyUpg;
		public bool			m_bOnlyExp;
		public string		m_strRes		= string.Empty;
		public string		m_strResInitial	= string.Empty;
		public string		m_strIcon		= string.Empty;
		public int			m_nHP;
		public int			m_nHPLv;
		public int			m_nAtk;
		public int			m_nAtkLv;
		public float		m_fAtkSpeed		= 60f;
		public float		m_fCriRate;
		public float		m_fCriPower		= 1f;
		public string		m_strBoneType	= string.Empty;
		public string		m_strEffect		= string.Empty;
		/// <summary>
		/// Filled from the Horizon and Vertical columns.
		/// </summary>
		public int			fillWidth		= 1;
		public int			fillVertical	= 1;
		public float		m_fHeight;
		public string		m_strAtkNorAni	= string.Empty;
		public string		m_strAtkNorEvent= string.Empty;
		public string		m_strSkillID1	= string.Empty;
		public string		m_strSkillID2	= string.Empty;
		/// <summary>
		/// Declared int but parsed with Convert.ToInt16, so the column must fit a short.
		/// </summary>
		public int			m_sGrowupUnitID	= -1;
		/// <summary>
		/// Read from the Exp column and summed by GetUnitGainExp when this unit is used as
		/// material.
		/// </summary>
		public int			m_nMaterialExp;
	}

	// One row of xls.UnitGrade: level cap, over-limit count and the costs of a grade.
	public class JDictUnitGradeInfo
	{
		public byte			m_byGrade;
		public byte			m_byMaxLv;
		public byte			m_byOverLimitCount;
		public int			m_nUpgGold;
		public float		m_fUpgRate;
		public int			m_nStoneCount;
		public int			m_nSellGold;
		// Upgrade success chance by the material's grade (index = grade - 1).
		public float[]		m_fUpgProb		= new float[6];
	}

	/// <summary>
	/// One row of xls.LeaderSkill: the Condition column as a raw byte and one effect, keyed by
	/// m_sLeaderSkillID.
	/// </summary>
	public class JDictUnitLeaderSkillInfo
	{
		public short			m_sLeaderSkillID	= -1;
		public byte				m_byteLeaderCondition;
		public JDictEffective	m_jEffective		= new JDictEffective();
	}

	/// <summary>
	/// One row of xls.Costume; both resource strings are lower-cased on load.
	/// </summary>
	public class JDictCostumeInfo
	{
		public short		m_sCostumeID	= -1;
		public string		m_strResInitial	= string.Empty;
		public string		m_strResourceID	= string.Empty;
	}

	// Unit tables: xls.Unit, xls.UnitGrade, xls.UpgradeLimit, xls.LeaderSkill, xls.Costume.
	public class JDictUnit
	{
		public Dictionary<short, JDictUnitInfo>				m_dicUnit				= new Dictionary<short, JDictUnitInfo>();
		public Dictionary<byte, JDictUnitGradeInfo>			m_dictUnitGrade			= new Dictionary<byte, JDictUnitGradeInfo>();
		/// <summary>
		/// Over-limit count -&gt; highest upgrade level allowed at that count, from
		/// xls.UpgradeLimit; read by GetCheckUpgrade.
		/// </summary>
		public Dictionary<byte, byte>						m_dictMaxUpgLv			= new Dictionary<byte, byte>();
		public Dictionary<short, JDictUnitLeaderSkillInfo>	m_dictUnitLeaderSkill	= new Dictionary<short, JDictUnitLeaderSkillInfo>();
		public Dictionary<short, JDictCostumeInfo>			m_dictCostume			= new Dictionary<short, JDictCostumeInfo>();
		// Lower-cased resource initial -> unit IDs / costume IDs of that character.
		public Dictionary<string, List<short>>				m_dicInitialUnit		= new Dictionary<string, List<short>>();
		public Dictionary<string, List<short>>				m_dicInitialCostume		= new Dictionary<string, List<short>>();

		public string ShowDataCount()
		{
			return "m_dicUnit: " + m_dicUnit.Count + "\nm_dictUnitGrade: " + m_dictUnitGrade.Count
				+ "\nm_dictUnitLeaderSkill: " + m_dictUnitLeaderSkill.Count + "\nm_dictCostume: " + m_dictCostume.Count;
		}

		/// <summary>
		/// Sheets are read by position. An unknown Attribute or Class fails the load; bad numbers
		/// throw from Convert, and a repeated ID throws from Dictionary.Add.
		/// </summary>
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> lstData;
			List<string> lstSheet = new List<string>();
			lstSheet.Add("xls.Unit");
			lstSheet.Add("xls.UnitGrade");
			lstSheet.Add("xls.UpgradeLimit");
			lstSheet.Add("xls.LeaderSkill");
			lstSheet.Add("xls.Costume");
			// When the file cannot be read, nothing is added and the method returns false.
			if (!JUtil.ReadTabTxt(path, lstSheet, out lstData))
				return false;

			foreach (Dictionary<string, string> line in lstData[0])
			{
				JDictUnitInfo jInfo = new JDictUnitInfo();
				jInfo.m_sUnitID			= Convert.ToInt16(line["UnitID"]);
				// Only this flag is upper-cased first, so "o" also counts; OnlyUpg and OnlyExp
				// need an exact "O".
				jInfo.m_bPublic			= line["Public"].ToUpper() == "O";
				jInfo.m_strName			= Strings.GetSTR(line["Name"]);
				// An empty Title cell skips the string lookup and leaves the title empty.
				if (line["Title"].Length > 0)
					jInfo.m_strTitle	= Strings.GetSTR(line["Title"]);
				jInfo.m_strStory		= line["Story"];
				jInfo.m_byGrade			= Convert.ToByte(line["Grade"]);
				jInfo.m_bOnlyUpg		= line["OnlyUpg"] == "O";
				jInfo.m_bOnlyExp		= line["OnlyExp"] == "O";
				jInfo.m_strRes			= line["Res"].ToLower();
				jInfo.m_strResInitial	= line["ResInitial"].ToLower();
				jInfo.m_strIcon			= line["Icon"].ToLower();
				jInfo.m_nHP				= Convert.ToInt32(line["HP"]);
				jInfo.m_nHPLv			= Convert.ToInt32(line["HPLv"]);
				jInfo.m_nAtk			= Convert.ToInt32(line["Atk"]);
				jInfo.m_nAtkLv			= Convert.ToInt32(line["AtkLv"]);
				jInfo.m_fAtkSpeed		= Convert.ToSingle(line["AtkSpeed"], CultureInfo.InvariantCulture);
				jInfo.m_fCriRate		= Convert.ToSingle(line["CritRate"], CultureInfo.InvariantCulture);
				jInfo.m_fCriPower		= Convert.ToSingle(line["CritPow"], CultureInfo.InvariantCulture);
				jInfo.m_strBoneType		= line["BoneType"];
				jInfo.m_strEffect		= line["Effect"];
				jInfo.fillWidth			= Convert.ToInt32(line["Horizon"]);
				jInfo.fillVertical		= Convert.ToInt32(line["Vertical"]);
				jInfo.m_fHeight			= Convert.ToSingle(line["Height"], CultureInfo.InvariantCulture);
				jInfo.m_strAtkNorAni	= line["AtkNorAni"].ToLower();
				jInfo.m_strAtkNorEvent	= line["AtkNorEvent"].ToLower();
				jInfo.m_strSkillID1		= line["SkillID1"];
				jInfo.m_strSkillID2		= line["SkillID2"];
				jInfo.m_sGrowupUnitID	= Convert.ToInt16(line["GrowupUnitID"]);
				jInfo.m_nMaterialExp	= Convert.ToInt32(line["Exp"]);

				// Both switches run after every other column is parsed; an unknown value returns
				// false before this row is added, while rows and tables read earlier keep their
				// entries.
				switch (line["Attribute"])
				{
				case "RED":		jInfo.m_eAttribute = EUnitAttr.eRED; break;
				case "BLUE":	jInfo.m_eAttribute = EUnitAttr.eBLUE; break;
				case "GREEN":	jInfo.m_eAttribute = EUnitAttr.eGREEN; break;
				case "WHITE":	jInfo.m_eAttribute = EUnitAttr.eWHITE; break;
				case "BLACK":	jInfo.m_eAttribute = EUnitAttr.eBLACK; break;
				default:
					UnityEngine.Debug.LogError("failed to load unit attribute! : " + line["Attribute"]);
					return false;
				}

				switch (line["Class"])
				{
				case "GN":	jInfo.m_eClass = EUnitClass.eGN; break;
				case "FT":	jInfo.m_eClass = EUnitClass.eFT; break;
				case "HN":	jInfo.m_eClass = EUnitClass.eHN; break;
				case "MG":	jInfo.m_eClass = EUnitClass.eMG; break;
				case "PR":	jInfo.m_eClass = EUnitClass.ePR; break;
				default:
					UnityEngine.Debug.LogError("failed to load unit class! : " + line["Class"]);
					return false;
				}

				// Added before the initial grouping, so a repeated UnitID throws here and is never
				// listed twice under its initial.
				m_dicUnit.Add(jInfo.m_sUnitID, jInfo);

				List<short> listUnitID;
				// Units sharing a lower-cased ResInitial are grouped in sheet order; the list is
				// created on the first unit of each initial.
				if (!m_dicInitialUnit.TryGetValue(jInfo.m_strResInitial, out listUnitID))
				{
					listUnitID = new List<short>();
					m_dicInitialUnit.Add(jInfo.m_strResInitial, listUnitID);
				}
				listUnitID.Add(jInfo.m_sUnitID);
			}

			foreach (Dictionary<string, string> line in lstData[1])
			{
				JDictUnitGradeInfo jInfo = new JDictUnitGradeInfo();
				jInfo.m_byGrade				= Convert.ToByte(line["Grade"]);
				jInfo.m_byMaxLv				= Convert.ToByte(line["MaxLv"]);
				jInfo.m_byOverLimitCount	= Convert.ToByte(line["OverLimitCount"]);
				jInfo.m_nUpgGold			= Convert.ToInt32(line["UpgGold"]);
				jInfo.m_fUpgRate			= Convert.ToSingle(line["UpgRate"], CultureInfo.InvariantCulture);
				jInfo.m_nStoneCount			= Convert.ToInt32(line["StoneCount"]);
				jInfo.m_nSellGold			= Convert.ToInt32(line["SellGold"]);
				// Columns Prob_1 to Prob_6 fill indexes 0 to 5, one per material grade.
				for (int i = 0; i < jInfo.m_fUpgProb.Length; ++i)
					jInfo.m_fUpgProb[i]		= Convert.ToSingle(line["Prob_" + (i + 1)], CultureInfo.InvariantCulture);

				m_dictUnitGrade.Add(jInfo.m_byGrade, jInfo);
			}

			foreach (Dictionary<string, string> line in lstData[2])
			{
				// A repeated OverLimit value throws from Dictionary.Add.
				m_dictMaxUpgLv.Add(Convert.ToByte(line["OverLimit"]), Convert.ToByte(line["MaxUpgLv"]));
			}

			foreach (Dictionary<string, string> line in lstData[3])
			{
				JDictUnitLeaderSkillInfo jInfo = new JDictUnitLeaderSkillInfo();
				jInfo.m_sLeaderSkillID			= Convert.ToInt16(line["LeaderSkillID"]);
				jInfo.m_byteLeaderCondition		= Convert.ToByte(line["Condition"]);
				jInfo.m_jEffective.m_nType		= Convert.ToInt32(line["Type"]);
				jInfo.m_jEffective.m_fValue		= Convert.ToSingle(line["Value"], CultureInfo.InvariantCulture);

				m_dictUnitLeaderSkill.Add(jInfo.m_sLeaderSkillID, jInfo);
			}

			foreach (Dictionary<string, string> line in lstData[4])
			{
				JDictCostumeInfo jInfo = new JDictCostumeInfo();
				jInfo.m_sCostumeID		= Convert.ToInt16(line["CostumeID"]);
				jInfo.m_strResInitial	= line["ResInitial"].ToLower();
				jInfo.m_strResourceID	= line["ResourceID"].ToLower();

				m_dictCostume.Add(jInfo.m_sCostumeID, jInfo);

				List<short> listCostumeID;
				// Same grouping as for units, so costumes and units of one character share the
				// same initial key.
				if (!m_dicInitialCostume.TryGetValue(jInfo.m_strResInitial, out listCostumeID))
				{
					listCostumeID = new List<short>();
					m_dicInitialCostume.Add(jInfo.m_strResInitial, listCostumeID);
				}
				listCostumeID.Add(jInfo.m_sCostumeID);
			}

			return true;
		}

		public JDictUnitInfo GetUnitInfo(short sUnitID)
		{
			JDictUnitInfo jInfo;
			// TryGetValue leaves jInfo null for an unknown ID, so callers get null rather than an
			// exception.
			m_dicUnit.TryGetValue(sUnitID, out jInfo);
			return jInfo;
		}

		public JDictCostumeInfo GetCostumeInfo(short sCostumeID)
		{
			JDictCostumeInfo jInfo;
			m_dictCostume.TryGetValue(sCostumeID, out jInfo);
			return jInfo;
		}

		// 0 for an unknown unit.
		public byte GetUnitGrade(short sUnitID)
		{
			JDictUnitInfo jInfo = GetUnitInfo(sUnitID);
			// Grade 0 stands for an unknown unit in GetUnitSellGold and GetUnitUpgradeProb.
			return jInfo == null ? (byte)0 : jInfo.m_byGrade;
		}

		// Level cap of a grade; 1 for a grade with no row.
		public byte GetMaxUnitLv(byte byGrade)
		{
			JDictUnitGradeInfo jGrade;
			if (!m_dictUnitGrade.TryGetValue(byGrade, out jGrade))
				return 1;

			return jGrade.m_byMaxLv;
		}

		// True while the next upgrade level is within the cap that the over-limit count allows.
		public bool GetCheckUpgrade(byte byUpgLv, byte byOverLimit)
		{
			byte byMaxUpgLv;
			// An over-limit count with no row blocks every upgrade. Example: a row 1 -> 5 allows
			// upgrade levels 0 to 4 and refuses 5.
			if (!m_dictMaxUpgLv.TryGetValue(byOverLimit, out byMaxUpgLv))
				return false;

			return byUpgLv < byMaxUpgLv;
		}

		// Base value plus growth per level above 1, raised by the grade's rate per upgrade level.
		// Example: HP 100, HPLv 10, level 3, rate 0.1, upgrade 2 gives 120 * 1.2 = 144.
		int CalcStat(short sUnitID, byte byUpgLv, byte byLevel, bool bAtk)
		{
			JDictUnitInfo jInfo = GetUnitInfo(sUnitID);
			if (jInfo == null)
				return 0;

			JDictUnitGradeInfo jGrade;
			// A grade with no row gives rate 0, so the stat is the level value with no upgrade
			// bonus.
			float fUpgRate = m_dictUnitGrade.TryGetValue(jInfo.m_byGrade, out jGrade) ? jGrade.m_fUpgRate : 0f;
			// Level 0 counts as level 1, so it adds no growth rather than subtracting one step.
			int nLvUp = Math.Max(0, byLevel - 1);
			int nBase = bAtk ? jInfo.m_nAtk + jInfo.m_nAtkLv * nLvUp : jInfo.m_nHP + jInfo.m_nHPLv * nLvUp;
			// The cast truncates toward zero: base 105 at rate 0.15 and upgrade 1 gives 120.75,
			// returned as 120.
			return (int)(nBase * (1f + fUpgRate * byUpgLv));
		}

		public int GetUnitAtkPow(short sUnitID, byte byUpgLv, byte byLevel)
		{
			return CalcStat(sUnitID, byUpgLv, byLevel, true);
		}

		public int GetUnitHP(short sUnitID, byte byUpgLv, byte byLevel)
		{
			return CalcStat(sUnitID, byUpgLv, byLevel, false);
		}

		// Sum of the material exp of the listed units; 0 when the target unit is unknown.
		public int GetUnitGainExp(short sTargetUnitID, List<short> listMaterialUnitID)
		{
			if (GetUnitInfo(sTargetUnitID) == null)
				return 0;

			int nExp = 0;
			// Unknown material IDs add nothing, and an ID listed twice is counted twice: two units
			// of Exp 50 give 100.
			foreach (short sUnitID in listMaterialUnitID)
			{
				JDictUnitInfo jInfo = GetUnitInfo(sUnitID);
				if (jInfo != null)
					nExp += jInfo.m_nMaterialExp;
			}
			return nExp;
		}

		// Sell price of the unit's grade; 0 for an unknown unit.
		public int GetUnitSellGold(short sUnitID)
		{
			JDictUnitGradeInfo jGrade;
			// The unit's grade comes from GetUnitGrade, which gives 0 for an unknown unit, so that
			// case reads the row for grade 0.
			if (!m_dictUnitGrade.TryGetValue(GetUnitGrade(sUnitID), out jGrade))
				return 0;

			return jGrade.m_nSellGold;
		}

		// The grade's gold per upgrade step times the step being bought: upgrade 0 -> 1 costs one
		// step, 2 -> 3 three steps.
		public int GetUnitUpgradeUseGold(byte byGrade, byte byUpgLv)
		{
			JDictUnitGradeInfo jGrade;
			if (!m_dictUnitGrade.TryGetValue(byGrade, out jGrade))
				return 0;

			// The product is computed in int, so a large per-step price times the step count can
			// overflow.
			return jGrade.m_nUpgGold * (byUpgLv + 1);
		}

		/// <summary>
		/// Chance from the target grade's row for the material's grade, plus the bonus kept from
		/// failed tries, at most 1. fProb stays unchanged when either unit is unknown.
		/// </summary>
		public void GetUnitUpgradeProb(short sTargetUnitID, short sMaterialUnitID, float fFailBonus, ref float fProb)
		{
			JDictUnitGradeInfo jGrade;
			byte byMatGrade = GetUnitGrade(sMaterialUnitID);
			// The material grade must be 1 to 6 to index m_fUpgProb; an unknown material has grade
			// 0 and fails this check. The target's grade picks the row.
			if (byMatGrade < 1 || byMatGrade > 6 || !m_dictUnitGrade.TryGetValue(GetUnitGrade(sTargetUnitID), out jGrade))
				return;

			// Example: table chance 0.3 with carried bonus 0.2 gives 0.5; with bonus 0.8 the sum
			// 1.1 is capped at 1.
			fProb = Math.Min(1f, jGrade.m_fUpgProb[byMatGrade - 1] + fFailBonus);
		}

		public int GetUseStoneCountByUnitGrade(byte byGrade)
		{
			JDictUnitGradeInfo jGrade;
			if (!m_dictUnitGrade.TryGetValue(byGrade, out jGrade))
				return 0;

			return jGrade.m_nStoneCount;
		}

		public bool IsSameAttribute(short sUnitID1, short sUnitID2)
		{
			JDictUnitInfo jInfo1 = GetUnitInfo(sUnitID1);
			JDictUnitInfo jInfo2 = GetUnitInfo(sUnitID2);
			// False when either ID is unknown, even when both IDs are the same unknown ID.
			return jInfo1 != null && jInfo2 != null && jInfo1.m_eAttribute == jInfo2.m_eAttribute;
		}

		public bool IsSameGrade(short sUnitID1, short sUnitID2)
		{
			JDictUnitInfo jInfo1 = GetUnitInfo(sUnitID1);
			JDictUnitInfo jInfo2 = GetUnitInfo(sUnitID2);
			return jInfo1 != null && jInfo2 != null && jInfo1.m_byGrade == jInfo2.m_byGrade;
		}
	}
}
