// Stand-in for the game server: an account it keeps in memory (the game's JAccountInfo plus what
// only the server knows: password, posts, guild, bosses, PVP record), and the money, unit, item and
// reward bookkeeping the replies need. Ids, prices and rewards come from the game tables.
using System;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// Keeps one account's state in public fields that the request handlers read and write directly.
/// NextUID gives units, items, posts and summoned bosses their ids from one counter, starting at
/// 1001. Every EMoneyType balance goes through Get and Set, so Add, Pay and Give handle them all
/// the same way. Give and RollBox turn coupons and boxes into NewUnit and NewItem entries and
/// record them in the drop the caller passes in.
/// </summary>
class Account
{
	public JAccountInfo m_jInfo = new JAccountInfo();
	public string m_strPassword = string.Empty;
	public string m_strLoginID = string.Empty;
	public byte m_byLoginType;

	long m_nNextUID = 1000;
	public List<JPostList> m_listPost = new List<JPostList>();
	public JGuildInfo m_jGuild;
	public int m_nGuildWeekPoint;
	public int m_nGuildTotalPoint;
	public Dictionary<long, JBossListInfo> m_dictBoss = new Dictionary<long, JBossListInfo>();
	public Dictionary<long, short> m_dictBossDun = new Dictionary<long, short>();
	public Dictionary<long, float> m_dictBossDamage = new Dictionary<long, float>();
	public Dictionary<long, DateTime> m_dictBossEnd = new Dictionary<long, DateTime>();
	public List<long> m_listBossReward = new List<long>();
	public int m_nBossRenewCount;
	public short m_sPVPPoint;
	public short m_sPVPWin;
	public short m_sPVPLose;
	public short m_sPVPLead;
	public int m_nRankingPoint;
	public Dictionary<int, int> m_dictGoalValue = new Dictionary<int, int>();
	public Dictionary<short, byte> m_dictAchieveRewardStep = new Dictionary<short, byte>();
	public HashSet<int> m_setEventReceipt = new HashSet<int>();
	public Dictionary<EMoneyType, int> m_dictSpent = new Dictionary<EMoneyType, int>();
	public short m_sPlayDunID = -1;
	public byte m_byPlayDunLv;
	public short m_sPlayFloor = -1;
	public Dictionary<long, JChallengeUnitInfo> m_dictChallUnit = new Dictionary<long, JChallengeUnitInfo>();
	public Dictionary<short, JChallengeMonInfo> m_dictChallMon = new Dictionary<short, JChallengeMonInfo>();
	public byte m_byRaidPlayCount;
	public int m_nRaidDamage;
	public byte m_byWorldBossPlayCount;
	public float m_fWorldBossPoint;
	public int m_nPayAuthNum;
	public string m_strPayProduct = string.Empty;
	public DateTime m_dtLastDailyCubic = DateTime.MinValue;
	public DateTime m_dtLastAttend = DateTime.MinValue;
	public DateTime m_dtLastLogin = DateTime.Now;
	public string m_strNoticeSeen = string.Empty;

	public static Account Create(string strLoginID, string strPassword, byte byLoginType)
	{
		Account acc = new Account();
		acc.m_strLoginID = strLoginID;
		acc.m_strPassword = strPassword;
		acc.m_byLoginType = byLoginType;
		JAccountInfo j = acc.m_jInfo;
		j.m_nAccountUID = 1 + Tables.Rand(1000000);
		j.m_strMail = strLoginID;
		j.m_nGold = 10000;
		j.m_nCubic = 300;
		j.m_sFriendPoint = 0;
		j.m_sAdvCompass = (short)Tables.Static("Adv_Compass_Max");
		j.m_sBossCompass = (short)Tables.Static("Boss_Compass_Max");
		j.m_sDIMCompass = (short)Tables.Static("Dim_Compass_Max");
		j.m_sPVPCompass = (short)Tables.Static("PVP_Compass_Max");
		j.m_byUnitLimitCount = (byte)Tables.Static("UnitLimitCount");
		j.m_byItemLimitCount = (byte)Tables.Static("ItemLimitCount");
		j.m_sTowerCount = (short)Tables.Static("DayTowerCount");
		j.m_sTowerFloor = 1;
		j.m_sDunProgressID = (short)Tables.Int(Tables.Sheet("Chapter")[0], "DunID_1");
		j.m_sDunEliteProgressID = j.m_sDunProgressID;
		j.m_byEliteDunClearCount = 0;
		j.m_dicFragmentCount[(byte)EMoneyType.eUnknownFragment] = 0;
		for (EUnitAttr eAttr = EUnitAttr.eRED; eAttr <= EUnitAttr.eBLACK; eAttr++)
		{
			j.m_dictEvlStone[eAttr] = 30;
		}
		acc.m_sPVPPoint = (short)Tables.Static("PVP_InitPoint");

		byte[] arPos = new byte[] { 2, 5, 8, 1, 7 };
		for (byte byParty = 0; byParty < CDefine.__MAX_LINEUP_CNT; byParty++)
		{
			j.m_dictDequeUnit[byParty] = new Dictionary<long, JUnitDequeInfo>();
		}
		for (int i = 0; i < 5; i++)
		{
			JUnitInfo jUnit = acc.NewUnit((short)Tables.Static("DefaultUnitID_" + (i + 1)));
			JUnitDequeInfo jDeque = new JUnitDequeInfo();
			jDeque.m_nUnitUID = jUnit.m_nUnitUID;
			jDeque.m_byUnitPosition = arPos[i];
			jDeque.m_bLeader = i == 0;
			j.m_dictDequeUnit[0][jUnit.m_nUnitUID] = jDeque;
		}
		j.m_nRepresentUnitUID = acc.Leader(0);
		// GAME_START_UNITS: more units for a new account, outside the parties ("unitID[:exp[:upgLv[:overLimit]]],...").
		foreach (string strUnit in (Environment.GetEnvironmentVariable("GAME_START_UNITS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int[] arValue = Array.ConvertAll((strUnit + ":0:0:0").Split(':'), int.Parse);
			JUnitInfo jUnit = acc.NewUnit((short)arValue[0]);
			jUnit.m_nUnitExp = arValue[1];
			jUnit.m_byUpgLv = arValue[2];
			jUnit.m_byOverLimit = arValue[3];
		}
		// GAME_START_ITEMS: items for a new account, in the same form ("itemID[:upgLv],...").
		foreach (string strItem in (Environment.GetEnvironmentVariable("GAME_START_ITEMS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int[] arValue = Array.ConvertAll((strItem + ":0").Split(':'), int.Parse);
			acc.NewItem((short)arValue[0]).m_byUpgLv = arValue[1];
		}
		return acc;
	}

	public long NextUID()
	{
		return ++m_nNextUID;
	}

	public static Dictionary<string, string> UnitRow(short sUnitID)
	{
		return Tables.Row("Unit", "UnitID", sUnitID);
	}

	public static Dictionary<string, string> ItemRow(short sItemID)
	{
		return Tables.Row("Item", "ItemID", sItemID);
	}

	public static EUnitAttr Attr(Dictionary<string, string> row)
	{
		EUnitAttr eAttr;
		return Enum.TryParse("e" + Tables.Str(row, "Attribute"), out eAttr) ? eAttr : EUnitAttr.eNONE;
	}

	public JUnitInfo NewUnit(short sUnitID)
	{
		JUnitInfo jUnit = new JUnitInfo();
		jUnit.m_nUnitUID = NextUID();
		jUnit.m_sUnitID = sUnitID;
		Dictionary<string, string> rowSkill = Tables.Pick(Tables.Sheet("LeaderSkill"));
		jUnit.m_sLeaderSkillID = (short)(rowSkill == null ? CDefine.__INVALID_ID : Tables.Int(rowSkill, "LeaderSkillID"));
		m_jInfo.m_dictUnit[jUnit.m_nUnitUID] = jUnit;
		if (!m_jInfo.m_dictUnitBook.ContainsKey(sUnitID))
		{
			m_jInfo.m_dictUnitBook[sUnitID] = false;
		}
		return jUnit;
	}

	public JItemInfo NewItem(short sItemID)
	{
		Dictionary<string, string> row = ItemRow(sItemID);
		JItemInfo jItem = new JItemInfo();
		jItem.m_nItemUID = NextUID();
		jItem.m_sItemID = sItemID;
		jItem.m_fValue1 = Tables.Float(row, "EffValue1");
		jItem.m_fValue2 = Tables.Float(row, "EffValue2");
		m_jInfo.m_dictItem[jItem.m_nItemUID] = jItem;
		return jItem;
	}

	/// <summary>A unit of the table, by attribute (eNONE: any) and grade (0: any); 0 when none fits.</summary>
	public static short PickUnitID(EUnitAttr eAttr, int nGradeMin, int nGradeMax)
	{
		List<short> listID = new List<short>();
		foreach (Dictionary<string, string> row in Tables.Sheet("Unit"))
		{
			int nGrade = Tables.Int(row, "Grade");
			if (Tables.Str(row, "Public") == "O" && Tables.Str(row, "OnlyExp") != "O" && Tables.Str(row, "OnlyUpg") != "O"
				&& (eAttr == EUnitAttr.eNONE || Attr(row) == eAttr) && (nGradeMin == 0 || (nGrade >= nGradeMin && nGrade <= nGradeMax)))
			{
				listID.Add((short)Tables.Int(row, "UnitID"));
			}
		}
		if (listID.Count == 0 && eAttr != EUnitAttr.eNONE)
		{
			return PickUnitID(EUnitAttr.eNONE, nGradeMin, nGradeMax);
		}
		return listID.Count == 0 ? (short)0 : Tables.Pick(listID);
	}

	/// <summary>An item of the table by type (-1: any) and grade range (0: any); 0 when none fits.</summary>
	public static short PickItemID(int nType, int nGradeMin, int nGradeMax)
	{
		List<short> listID = new List<short>();
		foreach (Dictionary<string, string> row in Tables.Sheet("Item"))
		{
			int nGrade = Tables.Int(row, "Grade");
			if (Tables.Str(row, "OnlyUpg") != "O" && (nType < 0 || Tables.Int(row, "Type") == nType)
				&& (nGradeMin == 0 || (nGrade >= nGradeMin && nGrade <= nGradeMax)))
			{
				listID.Add((short)Tables.Int(row, "ItemID"));
			}
		}
		if (listID.Count == 0 && nGradeMin != 0)
		{
			return PickItemID(nType, 0, 0);
		}
		return listID.Count == 0 ? (short)0 : Tables.Pick(listID);
	}

	public int Get(EMoneyType eType)
	{
		JAccountInfo j = m_jInfo;
		switch (eType)
		{
		case EMoneyType.eGold: return j.m_nGold;
		case EMoneyType.eCubic: return j.m_nCubic;
		case EMoneyType.eAdvCompass: return j.m_sAdvCompass;
		case EMoneyType.eBossCompass: return j.m_sBossCompass;
		case EMoneyType.eDimCompass: return j.m_sDIMCompass;
		case EMoneyType.ePvpCompass: return j.m_sPVPCompass;
		case EMoneyType.eFriendPoint: return j.m_sFriendPoint;
		case EMoneyType.eSpeakerItem: return j.m_sSpeakerItemNum;
		case EMoneyType.eSweep: return j.m_sSweep;
		case EMoneyType.eUnknownFragment:
			short sCount;
			return j.m_dicFragmentCount.TryGetValue((byte)eType, out sCount) ? sCount : 0;
		}
		if (eType >= EMoneyType.eRedStone && eType <= EMoneyType.eBlackStone)
		{
			short sStone;
			return j.m_dictEvlStone.TryGetValue((EUnitAttr)(eType - EMoneyType.eRedStone), out sStone) ? sStone : 0;
		}
		return 0;
	}

	public void Set(EMoneyType eType, int nValue)
	{
		JAccountInfo j = m_jInfo;
		switch (eType)
		{
		case EMoneyType.eGold: j.m_nGold = nValue; return;
		case EMoneyType.eCubic: j.m_nCubic = nValue; return;
		case EMoneyType.eAdvCompass: j.m_sAdvCompass = (short)nValue; return;
		case EMoneyType.eBossCompass: j.m_sBossCompass = (short)nValue; return;
		case EMoneyType.eDimCompass: j.m_sDIMCompass = (short)nValue; return;
		case EMoneyType.ePvpCompass: j.m_sPVPCompass = (short)nValue; return;
		case EMoneyType.eFriendPoint: j.m_sFriendPoint = Math.Min(nValue, Tables.Static("FriendPointMax")); return;
		case EMoneyType.eSpeakerItem: j.m_sSpeakerItemNum = (short)nValue; return;
		case EMoneyType.eSweep: j.m_sSweep = (short)nValue; return;
		case EMoneyType.eUnknownFragment: j.m_dicFragmentCount[(byte)eType] = (short)nValue; return;
		}
		if (eType >= EMoneyType.eRedStone && eType <= EMoneyType.eBlackStone)
		{
			j.m_dictEvlStone[(EUnitAttr)(eType - EMoneyType.eRedStone)] = (short)nValue;
		}
	}

	public int Add(EMoneyType eType, int nValue)
	{
		Set(eType, Get(eType) + nValue);
		return Get(eType);
	}

	/// <summary>Takes the price; false (nothing taken) when the account has less.</summary>
	public bool Pay(EMoneyType eType, int nPrice)
	{
		if (Get(eType) < nPrice)
		{
			return false;
		}
		Add(eType, -nPrice);
		int nSpent;
		m_dictSpent.TryGetValue(eType, out nSpent);
		m_dictSpent[eType] = nSpent + nPrice;
		return true;
	}

	/// <summary>
	/// Gives a reward of the tables (EMoneyType and value): balances grow, coupons and random boxes
	/// become units and items (put into drop), costumes are owned. Returns the balance afterwards.
	/// </summary>
	public int Give(EMoneyType eType, int nValue, JIntergrateDropInfo drop)
	{
		int nType = (int)eType;
		if (eType == EMoneyType.eUnitCoupon || (eType >= EMoneyType.eUnitCounpon_1 && eType <= EMoneyType.eUnitCounpon_4_6))
		{
			int[] arGrade = CouponGrades(eType, EMoneyType.eUnitCoupon, EMoneyType.eUnitCounpon_1);
			for (int i = 0; i < nValue; i++)
			{
				short sID = PickUnitID(EUnitAttr.eNONE, arGrade[0], arGrade[1]);
				if (sID != 0)
				{
					drop.m_listUnitInfo.Add(NewUnit(sID));
				}
			}
			return 0;
		}
		if (eType == EMoneyType.eItemCoupon || (eType >= EMoneyType.eItemCounpon_1 && eType <= EMoneyType.eItemCounpon_4_6))
		{
			int[] arGrade = CouponGrades(eType, EMoneyType.eItemCoupon, EMoneyType.eItemCounpon_1);
			for (int i = 0; i < nValue; i++)
			{
				short sID = PickItemID(-1, arGrade[0], arGrade[1]);
				if (sID != 0)
				{
					drop.m_listItemInfo.Add(NewItem(sID));
				}
			}
			return 0;
		}
		if (eType == EMoneyType.eRandomBox)
		{
			RollBox(nValue, drop);
			return 0;
		}
		if (eType == EMoneyType.eCostume)
		{
			if (!m_jInfo.m_listCostume.Contains((short)nValue))
			{
				m_jInfo.m_listCostume.Add((short)nValue);
			}
			return nValue;
		}
		if (eType >= EMoneyType.eRedStone && eType <= EMoneyType.eBlackStone)
		{
			JRewardEvlStone jStone = new JRewardEvlStone();
			jStone.m_eAttr = (EUnitAttr)(nType - (int)EMoneyType.eRedStone);
			jStone.m_sGetValue = (short)nValue;
			jStone.m_sCurValue = (short)Add(eType, nValue);
			drop.m_listEvlStone.Add(jStone);
			return jStone.m_sCurValue;
		}
		int nCur = Add(eType, nValue);
		JDropMoneyInfo jMoney = new JDropMoneyInfo();
		jMoney.m_byMoneyID = (byte)eType;
		jMoney.m_nGetValue = nValue;
		jMoney.m_nCurValue = nCur;
		drop.m_listDropMoney.Add(jMoney);
		return nCur;
	}

	static int[] CouponGrades(EMoneyType eType, EMoneyType eAny, EMoneyType eFirst)
	{
		if (eType == eAny)
		{
			return new int[] { 0, 0 };
		}
		int nIdx = eType - eFirst;
		if (nIdx < 6)
		{
			return new int[] { nIdx + 1, nIdx + 1 };
		}
		int[][] arRange = { new[] { 1, 3 }, new[] { 2, 4 }, new[] { 2, 5 }, new[] { 4, 6 } };
		return arRange[nIdx - 6];
	}

	/// <summary>
	/// One pick from xls.RandomBox by the rates; the reward numbers are JDict.EReward: units by
	/// attribute and grade, weapons and accessories by grade, evolution stones by attribute.
	/// </summary>
	public void RollBox(int nBoxID, JIntergrateDropInfo drop)
	{
		Dictionary<string, string> row = Tables.Row("RandomBox", "RandoxBoxID", nBoxID);
		if (row == null)
		{
			return;
		}
		float fRoll = Tables.RandF();
		int nReward = -1;
		for (int i = 1; i <= 25 && Tables.Int(row, "RewardType_" + i, -1) != -1; i++)
		{
			nReward = Tables.Int(row, "RewardType_" + i);
			fRoll -= Tables.Float(row, "RewardRate_" + i);
			if (fRoll < 0)
			{
				break;
			}
		}
		if (nReward < 0)
		{
			return;
		}
		if (nReward < (int)EReward.eWEAPON_1)
		{
			short sID = PickUnitID((EUnitAttr)(nReward / 6), nReward % 6 + 1, nReward % 6 + 1);
			if (sID != 0)
			{
				drop.m_listUnitInfo.Add(NewUnit(sID));
			}
		}
		else if (nReward < (int)EReward.eRED_EVOLUTION_STONE)
		{
			int nGrade = (nReward - (int)EReward.eWEAPON_1) % 6 + 1;
			short sID = PickItemID(nReward < (int)EReward.eACCESSORY_1 ? 0 : 1, nGrade, nGrade);
			if (sID != 0)
			{
				drop.m_listItemInfo.Add(NewItem(sID));
			}
		}
		else if (nReward <= (int)EReward.eRED_EVOLUTION_STONE + (int)EUnitAttr.eBLACK)
		{
			Give(EMoneyType.eRedStone + (nReward - (int)EReward.eRED_EVOLUTION_STONE), 1, drop);
		}
	}

	public static int Level(string strSheet, string strLevelCol, int nExp, int nMaxLevel)
	{
		int nLevel = 1;
		foreach (Dictionary<string, string> row in Tables.Sheet(strSheet))
		{
			int nNeed = Tables.Int(row, "RequireExp", -1);
			if (nNeed >= 0 && nExp >= nNeed && Tables.Int(row, strLevelCol) >= nLevel)
			{
				nLevel = Tables.Int(row, strLevelCol) + 1;
			}
		}
		return nMaxLevel > 0 ? Math.Min(nLevel, nMaxLevel) : nLevel;
	}

	public int AccountLevel()
	{
		return Level("AccountLevel", "Level", m_jInfo.m_nExp, Tables.Sheet("AccountLevel").Count);
	}

	/// <summary>Adds account exp; on a level up the adventure compass is refilled and the level reward posted.</summary>
	public bool AddExp(int nExp)
	{
		int nLevel = AccountLevel();
		m_jInfo.m_nExp += nExp;
		int nNewLevel = AccountLevel();
		for (int nLv = nLevel + 1; nLv <= nNewLevel; nLv++)
		{
			m_jInfo.m_sAdvCompass += (short)Tables.Static("LvUp_Adv_Compass_RecValue");
			m_jInfo.m_sSpeakerItemNum++;
			Dictionary<string, string> row = Tables.Row("RewardLvUp", "Level", nLv);
			if (row != null)
			{
				AddPost(EPostType.eLevelUp, string.Empty, (EMoneyType)Tables.Int(row, "Reward"), Tables.Int(row, "Value"));
			}
		}
		return nNewLevel > nLevel;
	}

	public void AddPost(EPostType ePost, string strSender, EMoneyType eReward, int nValue)
	{
		JPostList jPost = new JPostList();
		jPost.m_nPostUID = NextUID();
		jPost.m_byPostType = (byte)ePost;
		jPost.m_strSenderNick = strSender;
		jPost.m_byRewardType = (byte)eReward;
		jPost.m_nValue = nValue;
		jPost.m_nRemainTime = 24 * 7;
		m_listPost.Add(jPost);
	}

	public void AddGoal(int nGoalType, int nValue)
	{
		int nCur;
		m_dictGoalValue.TryGetValue(nGoalType, out nCur);
		m_dictGoalValue[nGoalType] = nCur + nValue;
	}

	/// <summary>Per achievement of xls.Achieve, the last step whose goal the account's count has reached (none: absent).</summary>
	public Dictionary<short, byte> AchieveSteps()
	{
		Dictionary<short, byte> dictStep = new Dictionary<short, byte>();
		foreach (Dictionary<string, string> row in Tables.Sheet("Achieve"))
		{
			int nValue;
			byte byStep;
			short sID = (short)Tables.Int(row, "AchieveID");
			if (m_dictGoalValue.TryGetValue(Tables.Int(row, "GoalType"), out nValue) && nValue >= Tables.Int(row, "GoalValue")
				&& (!dictStep.TryGetValue(sID, out byStep) || byStep < Tables.Int(row, "Step")))
			{
				dictStep[sID] = (byte)Tables.Int(row, "Step");
			}
		}
		return dictStep;
	}

	public long Leader(byte byParty)
	{
		Dictionary<long, JUnitDequeInfo> dictDeque;
		if (m_jInfo.m_dictDequeUnit.TryGetValue(byParty, out dictDeque))
		{
			foreach (JUnitDequeInfo jDeque in dictDeque.Values)
			{
				if (jDeque.m_bLeader)
				{
					return jDeque.m_nUnitUID;
				}
			}
		}
		return CDefine.__INVALID_UID;
	}

	public bool InParty(long nUnitUID)
	{
		foreach (Dictionary<long, JUnitDequeInfo> dictDeque in m_jInfo.m_dictDequeUnit.Values)
		{
			if (dictDeque.ContainsKey(nUnitUID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Removes a unit with its party places, equipment and costume.</summary>
	public void RemoveUnit(long nUnitUID)
	{
		m_jInfo.m_dictUnit.Remove(nUnitUID);
		foreach (Dictionary<long, JUnitDequeInfo> dictDeque in m_jInfo.m_dictDequeUnit.Values)
		{
			dictDeque.Remove(nUnitUID);
		}
		foreach (JItemInfo jItem in m_jInfo.m_dictItem.Values)
		{
			if (jItem.m_nEquipUnitUID == nUnitUID)
			{
				jItem.m_nEquipUnitUID = CDefine.__INVALID_UID;
			}
		}
		m_jInfo.m_dictItemEquip.Remove(nUnitUID);
		m_jInfo.m_dicCostumeEquip.Remove(nUnitUID);
	}

	public void RemoveItem(long nItemUID)
	{
		JItemInfo jItem;
		if (m_jInfo.m_dictItem.TryGetValue(nItemUID, out jItem) && jItem.m_nEquipUnitUID != CDefine.__INVALID_UID)
		{
			Unequip(jItem);
		}
		m_jInfo.m_dictItem.Remove(nItemUID);
	}

	public void Unequip(JItemInfo jItem)
	{
		JItemEquipUID jEquip;
		if (m_jInfo.m_dictItemEquip.TryGetValue(jItem.m_nEquipUnitUID, out jEquip))
		{
			if (jEquip.m_nWeaponUID == jItem.m_nItemUID)
			{
				jEquip.m_nWeaponUID = CDefine.__INVALID_UID;
			}
			if (jEquip.m_nAccessoryUID == jItem.m_nItemUID)
			{
				jEquip.m_nAccessoryUID = CDefine.__INVALID_UID;
			}
			if (jEquip.m_nWeaponUID == CDefine.__INVALID_UID && jEquip.m_nAccessoryUID == CDefine.__INVALID_UID)
			{
				m_jInfo.m_dictItemEquip.Remove(jItem.m_nEquipUnitUID);
			}
		}
		jItem.m_nEquipUnitUID = CDefine.__INVALID_UID;
	}

	public int Grade(JUnitInfo jUnit)
	{
		return Tables.Int(UnitRow(jUnit.m_sUnitID), "Grade", 1);
	}

	public int Grade(JItemInfo jItem)
	{
		return Tables.Int(ItemRow(jItem.m_sItemID), "Grade", 1);
	}
}
