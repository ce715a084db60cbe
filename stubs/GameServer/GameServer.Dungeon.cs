// Stand-in for the game server: battles. Adventure and elite dungeons (start, finish, sweep), weekly
// dungeons, tower, challenge dungeons, summoned bosses, world boss and PVP. Costs, gold, exp and
// reward boxes come from xls.Dungeon, DungeonExtend, WeeklyDungeon, TowerDungeon, Chapter,
// MonsterGroup, Monster, PVP and StaticInfo. Helpers are the built-in guide (uid 0) and the account's
// friends; the PVP opponent is the account's own party.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	/// <summary>
	/// RegisterDungeon maps each request id to its handler. The start handlers pay the cost and
	/// record on the account the dungeon, floor or boss being played. The finish handlers refuse
	/// unless that record matches the request, then clear it and pay out through ClearReward,
	/// RollDrops or Account.Give.
	/// </summary>
	const byte ELITE_LV = (byte)EDunLv.eDUN_ELITE;

	void RegisterDungeon()
	{
		On(EEventID.ePVEStart_REQ, (req, ack) => PVEStart(req, ack, false));
		On(EEventID.eEliteStart_REQ, (req, ack) => PVEStart(req, ack, true));
		On(EEventID.ePVEFinish_REQ, (req, ack) => PVEFinish(req, ack, false));
		On(EEventID.eEliteFinish_REQ, (req, ack) => PVEFinish(req, ack, true));
		On(EEventID.ePVEImmediateFinish_REQ, (req, ack) => PVEImmediateFinish(req, ack, false));
		On(EEventID.eEliteImmediateFinish_REQ, (req, ack) => PVEImmediateFinish(req, ack, true));
		On(EEventID.eColleagueList_REQ, ColleagueList);
		On(EEventID.eDIMList_REQ, DIMList);
		On(EEventID.eDIMStart_REQ, DIMStart);
		On(EEventID.eDIMFinish_REQ, DIMFinish);
		On(EEventID.eTowerStart_REQ, TowerStart);
		On(EEventID.eTowerFinish_REQ, TowerFinish);
		On(EEventID.eDunChallengeLvSelect_REQ, DunChallengeLvSelect);
		On(EEventID.eDunChallengeList_REQ, (req, ack) => { ack.Put(m_acc.m_dictChallUnit).Put(m_acc.m_dictChallMon); return JError.eFRET_OK; });
		On(EEventID.eDunChallengeStart_REQ, DunChallengeStart);
		On(EEventID.eDunChallengeFinish_REQ, DunChallengeFinish);
		On(EEventID.eDunChallengeGetReward_REQ, DunChallengeGetReward);
		On(EEventID.eBossGetList_REQ, BossGetList);
		On(EEventID.eBossSummon_REQ, BossSummon);
		On(EEventID.eBossStart_REQ, BossStart);
		On(EEventID.eBossDamageUpdate_REQ, BossDamageUpdate);
		On(EEventID.eBossRank_REQ, (req, ack) => { ack.Put(BossDamage(req.Get<long>())); return JError.eFRET_OK; });
		On(EEventID.eBossListRenew_REQ, BossListRenew);
		On(EEventID.eBossGetReward_REQ, BossGetReward);
		On(EEventID.eWorldBossList_REQ, WorldBossList);
		On(EEventID.eWorldBossRankList_REQ, (req, ack) => { ack.Put(WorldBossRank()); return JError.eFRET_OK; });
		On(EEventID.eWorldBossStart_REQ, WorldBossStart);
		On(EEventID.eWorldBossFinish_REQ, WorldBossFinish);
		On(EEventID.ePVPCheckLastPoint_REQ, PVPCheckLastPoint);
		On(EEventID.ePVPReady_REQ, PVPReady);
		On(EEventID.ePVPStart_REQ, PVPStart);
		On(EEventID.ePVPFinish_REQ, PVPFinish);
	}

	static Dictionary<string, string> Dungeon(short sDunID)
	{
		return Tables.Row("Dungeon", "DungeonID", sDunID) ?? Tables.Row("DungeonExtend", "DungeonID", sDunID);
	}

	/// <summary>Rolls the dungeon level's reward boxes (RewardBoxID_{lv}{0..2}).</summary>
	JIntergrateDropInfo RollDrops(Dictionary<string, string> rowDun, byte byLv)
	{
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		for (int i = 0; i < 3; i++)
		{
			int nBox = Tables.Int(rowDun, "RewardBoxID_" + byLv + i, -1);
			if (nBox > 0)
			{
				m_acc.RollBox(nBox, drop);
			}
		}
		return drop;
	}

	/// <summary>Gold, exp and boxes of one clear; true on an account level up.</summary>
	bool ClearReward(Dictionary<string, string> rowDun, byte byLv, out JIntergrateDropInfo drop)
	{
		int nGold = Tables.Int(rowDun, "Gold_" + byLv);
		m_acc.Add(EMoneyType.eGold, nGold);
		m_acc.AddGoal(0, nGold);
		drop = RollDrops(rowDun, byLv);
		return m_acc.AddExp(Tables.Int(rowDun, "Exp_" + byLv));
	}

	/// <summary>The next dungeon after a clear, as the client works it out: chapter order, else the next level.</summary>
	void Progress(short sDunID, byte byLv)
	{
		List<short> listOrder = new List<short>();
		foreach (Dictionary<string, string> row in Tables.Sheet("Chapter"))
		{
			for (int i = 1; Tables.Int(row, "DunID_" + i, -1) > 0; i++)
			{
				listOrder.Add((short)Tables.Int(row, "DunID_" + i));
			}
		}
		int nIdx = listOrder.IndexOf(sDunID);
		short sNext = nIdx >= 0 && nIdx + 1 < listOrder.Count ? listOrder[nIdx + 1] : (short)0;
		byte byNextLv = sNext == 0 ? (byte)(byLv + 1) : byLv;
		JAccountInfo j = m_acc.m_jInfo;
		if (byLv == ELITE_LV)
		{
			j.m_sDunEliteProgressID = Math.Max(j.m_sDunEliteProgressID, sNext);
		}
		else if (byNextLv > j.m_byDunProgressLv)
		{
			j.m_byDunProgressLv = byNextLv;
			j.m_sDunProgressID = sNext;
		}
		else if (byNextLv == j.m_byDunProgressLv && sNext > j.m_sDunProgressID)
		{
			j.m_sDunProgressID = sNext;
		}
	}

	/// <summary>The unit's fields into a helper's or an enemy's unit.</summary>
	static void CopyUnit(JUnitInfo jFrom, JUnitInfo jTo)
	{
		foreach (System.Reflection.FieldInfo field in typeof(JUnitInfo).GetFields())
		{
			field.SetValue(jTo, field.GetValue(jFrom));
		}
	}

	/// <summary>The unit a helper brings: the built-in guide's (uid 0) is the first default unit, a friend's is their leader.</summary>
	JCollegueUnitInfo Helper(int nUID)
	{
		JCollegueUnitInfo jHelper = new JCollegueUnitInfo();
		jHelper.m_nAccountUID = nUID;
		JUnitInfo jUnit = null;
		Account acc = AccountOf(nUID);
		if (nUID == 0)
		{
			jUnit = new JUnitInfo();
			jUnit.m_sUnitID = (short)Tables.Static("DefaultUnitID_1");
		}
		else if (acc != null && Friends(m_acc).m_setFriend.Contains(nUID))
		{
			acc.m_jInfo.m_dictUnit.TryGetValue(acc.Leader(0), out jUnit);
		}
		if (jUnit != null)
		{
			CopyUnit(jUnit, jHelper);
		}
		return jHelper;
	}

	/// <summary>Helpers to pick: the guide and the friends.</summary>
	JError ColleagueList(NetFrame req, JEventBuff ack)
	{
		req.Get<byte>();
		List<int> listUID = Others(acc => Friends(m_acc).m_setFriend.Contains(Uid(acc)));
		listUID.Insert(0, 0);
		List<JCollegueInfo> listColleague = new List<JCollegueInfo>();
		foreach (int nUID in listUID)
		{
			JCollegueUnitInfo jHelper = Helper(nUID);
			JCollegueInfo jColleague = new JCollegueInfo();
			jColleague.m_nAccountUID = nUID;
			jColleague.m_strNick = nUID == 0 ? string.Empty : AccountOf(nUID).m_jInfo.m_strNick;
			jColleague.m_sLeaderUnitID = (short)jHelper.m_sUnitID;
			jColleague.m_nUnitExp = jHelper.m_nUnitExp;
			jColleague.m_byUnitUpgLv = jHelper.m_byUpgLv;
			jColleague.m_sLeaderSkillID = jHelper.m_sLeaderSkillID;
			listColleague.Add(jColleague);
		}
		ack.Put(listColleague);
		return JError.eFRET_OK;
	}

	JError PVEStart(NetFrame req, JEventBuff ack, bool bElite)
	{
		short sDunID = req.Get<short>();
		byte byLv = bElite ? ELITE_LV : req.Get<byte>();
		int nTarget = req.Get<int>();
		Dictionary<string, string> row = Dungeon(sDunID);
		if (row == null || (bElite && m_acc.m_jInfo.m_byEliteDunClearCount >= Tables.Static("DayEliteDunMaxClear")))
		{
			return Fail("dungeon " + sDunID + " not open");
		}
		if (!m_acc.Pay(EMoneyType.eAdvCompass, Tables.Int(row, "Cost_" + byLv)))
		{
			return Fail("not enough adventure compass");
		}
		m_acc.m_sPlayDunID = sDunID;
		m_acc.m_byPlayDunLv = byLv;
		ack.Put((short)m_acc.m_jInfo.m_sAdvCompass).Put(Helper(nTarget)).Put(m_acc.m_jInfo.m_nAdvRemainTime);
		return JError.eFRET_OK;
	}

	JError PVEFinish(NetFrame req, JEventBuff ack, bool bElite)
	{
		short sDunID = req.Get<short>();
		bool bSuccess = req.Get<bool>();
		byte byLv = bElite ? ELITE_LV : req.Get<byte>();
		req.Get<bool>();
		if (m_acc.m_sPlayDunID != sDunID || m_acc.m_byPlayDunLv != byLv)
		{
			return Fail("dungeon " + sDunID + " was not started");
		}
		m_acc.m_sPlayDunID = -1;
		ack.Put(bSuccess).Put(sDunID);
		if (!bSuccess)
		{
			return JError.eFRET_OK;
		}
		JIntergrateDropInfo drop;
		bool bLevelUp = ClearReward(Dungeon(sDunID), byLv, out drop);
		Progress(sDunID, byLv);
		JAccountInfo j = m_acc.m_jInfo;
		// a cleared dungeon level can be swept from then on
		List<byte> listLv;
		if (!j.m_dictDunState.TryGetValue(sDunID, out listLv))
		{
			j.m_dictDunState[sDunID] = listLv = new List<byte>();
		}
		if (!listLv.Contains(byLv))
		{
			listLv.Add(byLv);
		}
		if (bElite)
		{
			j.m_byEliteDunClearCount++;
			ack.Put(Gold).Put(j.m_nExp).Put(bLevelUp).Put((short)j.m_sAdvCompass).Put(true).Put(j.m_byEliteDunClearCount).Put(drop);
		}
		else
		{
			ack.Put(Gold).Put(j.m_nExp).Put(byLv).Put(bLevelUp).Put((short)j.m_sAdvCompass).Put(true).Put(drop).Put(false).Put(new List<JUnitInfo>());
		}
		return JError.eFRET_OK;
	}

	/// <summary>Sweep: each run takes a sweep ticket and the level's compass cost, and gives a clear's rewards.</summary>
	JError PVEImmediateFinish(NetFrame req, JEventBuff ack, bool bElite)
	{
		short sDunID = req.Get<short>();
		byte byLv = bElite ? ELITE_LV : req.Get<byte>();
		short sCount = req.Get<short>();
		Dictionary<string, string> row = Dungeon(sDunID);
		JAccountInfo j = m_acc.m_jInfo;
		int nCost = Tables.Int(row, "Cost_" + byLv) * sCount;
		if (row == null || sCount <= 0 || (bElite && j.m_byEliteDunClearCount + sCount > Tables.Static("DayEliteDunMaxClear")))
		{
			return Fail("dungeon " + sDunID + " cannot be swept");
		}
		if (j.m_sSweep < sCount || j.m_sAdvCompass < nCost)
		{
			return Fail("not enough sweep tickets or compass");
		}
		m_acc.Pay(EMoneyType.eSweep, sCount);
		m_acc.Pay(EMoneyType.eAdvCompass, nCost);
		List<JIntergrateDropInfo> listDrop = new List<JIntergrateDropInfo>();
		bool bLevelUp = false;
		for (int i = 0; i < sCount; i++)
		{
			JIntergrateDropInfo drop;
			bLevelUp |= ClearReward(row, byLv, out drop);
			listDrop.Add(drop);
		}
		ack.Put(sDunID).Put(Gold).Put(j.m_nExp);
		if (bElite)
		{
			j.m_byEliteDunClearCount += (byte)sCount;
			ack.Put(bLevelUp).Put((short)j.m_sAdvCompass).Put((short)j.m_sSweep).Put(listDrop).Put(j.m_byEliteDunClearCount);
		}
		else
		{
			ack.Put(byLv).Put(bLevelUp).Put((short)j.m_sAdvCompass).Put((short)j.m_sSweep).Put(listDrop).Put(false);
		}
		return JError.eFRET_OK;
	}

	JError DIMList(NetFrame req, JEventBuff ack)
	{
		short sDay = (short)DateTime.Now.DayOfWeek;
		Dictionary<string, string> row = Tables.Row("WeeklyDungeon", "Weekly", sDay);
		List<short> listOpen = new List<short>();
		for (int i = 1; i <= 5; i++)
		{
			if (Tables.Int(row, "OpenDunID" + i, -1) > 0)
			{
				listOpen.Add((short)Tables.Int(row, "OpenDunID" + i));
			}
		}
		ack.Put(listOpen).Put(sDay);
		return JError.eFRET_OK;
	}

	JError DIMStart(NetFrame req, JEventBuff ack)
	{
		short sDunID = req.Get<short>();
		byte byLv = req.Get<byte>();
		int nTarget = req.Get<int>();
		if (Dungeon(sDunID) == null)
		{
			return Fail("no weekly dungeon " + sDunID);
		}
		if (!m_acc.Pay(EMoneyType.eDimCompass, Tables.Static("Dim_Compass_Consume")))
		{
			return Fail("not enough weekly compass");
		}
		m_acc.m_sPlayDunID = sDunID;
		m_acc.m_byPlayDunLv = byLv;
		ack.Put((short)m_acc.m_jInfo.m_sDIMCompass).Put(Helper(nTarget));
		return JError.eFRET_OK;
	}

	/// <summary>A won weekly battle gives the level's exp and boxes; the reply carries the new exp total.</summary>
	JError DIMFinish(NetFrame req, JEventBuff ack)
	{
		short sDunID = req.Get<short>();
		bool bSuccess = req.Get<bool>();
		byte byLv = req.Get<byte>();
		if (m_acc.m_sPlayDunID != sDunID)
		{
			return Fail("weekly dungeon " + sDunID + " was not started");
		}
		m_acc.m_sPlayDunID = -1;
		ack.Put(bSuccess).Put(sDunID);
		if (bSuccess)
		{
			Dictionary<string, string> row = Dungeon(sDunID);
			JIntergrateDropInfo drop = RollDrops(row, byLv);
			bool bLevelUp = m_acc.AddExp(Tables.Int(row, "Exp_" + byLv));
			ack.Put(drop.m_listUnitInfo).Put(drop.m_listItemInfo).Put(drop.m_listEvlStone).Put(m_acc.m_jInfo.m_nExp).Put(bLevelUp)
				.Put((short)m_acc.m_jInfo.m_sAdvCompass);
		}
		return JError.eFRET_OK;
	}

	JError TowerStart(NetFrame req, JEventBuff ack)
	{
		short sFloor = req.Get<short>();
		JAccountInfo j = m_acc.m_jInfo;
		if (Tables.Row("TowerDungeon", "Floor", sFloor) == null || sFloor > j.m_sTowerFloor)
		{
			return Fail("tower floor " + sFloor + " not open");
		}
		if (j.m_sTowerCount <= 0)
		{
			return Fail("no tower tries left today");
		}
		j.m_sTowerCount--;
		m_acc.m_sPlayFloor = sFloor;
		ack.Put(sFloor).Put(j.m_sTowerCount);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// A floor cleared for the first time gives its RewardType/RewardVal and opens the next floor
	/// (past the last one the climb is over); a floor cleared again gives its SubRewardType/SubRewardVal.
	/// </summary>
	JError TowerFinish(NetFrame req, JEventBuff ack)
	{
		bool bSuccess = req.Get<bool>();
		short sFloor = req.Get<short>();
		if (m_acc.m_sPlayFloor != sFloor)
		{
			return Fail("tower floor " + sFloor + " was not started");
		}
		m_acc.m_sPlayFloor = -1;
		JAccountInfo j = m_acc.m_jInfo;
		Dictionary<string, string> row = Tables.Row("TowerDungeon", "Floor", sFloor);
		EMoneyType eType = EMoneyType.eMax;
		int nValue = 0;
		int nCur = 0;
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		if (bSuccess)
		{
			string strReward = sFloor < j.m_sTowerFloor ? "SubReward" : "Reward";
			eType = (EMoneyType)Tables.Int(row, strReward + "Type");
			nValue = Tables.Int(row, strReward + "Val");
			nCur = m_acc.Give(eType, nValue, drop);
			if (sFloor == j.m_sTowerFloor)
			{
				j.m_sTowerFloor++;
			}
		}
		ack.Put(bSuccess).Put(sFloor).Put(j.m_sTowerFloor).Put(eType).Put(nValue).Put(nCur)
			.Put(drop.m_listUnitInfo).Put(drop.m_listItemInfo).Put(drop.m_listEvlStone);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Choosing a challenge level starts the challenge over at the first DungeonExtend dungeon; no
	/// unit is hurt yet.
	/// </summary>
	JError DunChallengeLvSelect(NetFrame req, JEventBuff ack)
	{
		byte byLv = req.Get<byte>();
		List<Dictionary<string, string>> listDun = Tables.Sheet("DungeonExtend");
		if (listDun.Count == 0 || !listDun[0].ContainsKey("Gold_" + byLv))
		{
			return Fail("no challenge level " + byLv);
		}
		m_acc.m_jInfo.m_byDunChallLv = byLv;
		m_acc.m_jInfo.m_bDunChallSelect = true;
		m_acc.m_dictChallUnit.Clear();
		m_acc.m_dictChallMon.Clear();
		AddChallenge(listDun[0], byLv);
		ack.Put(byLv);
		return JError.eFRET_OK;
	}

	/// <summary>Opens a challenge dungeon: its monster group (up to five, HP from xls.Monster times HPRate of the level).</summary>
	void AddChallenge(Dictionary<string, string> rowDun, byte byLv)
	{
		JChallengeMonInfo jMon = new JChallengeMonInfo();
		jMon.m_sDunID = (short)Tables.Int(rowDun, "DungeonID");
		jMon.m_byDunLv = byLv;
		Dictionary<string, string> rowGroup = Tables.Row("MonsterGroup", "GroupID", Tables.Str(rowDun, "MonGroup"));
		for (int i = 1; i <= (int)EDunBattle.eSLOT_MAX; i++)
		{
			short sMonID = (short)Tables.Int(rowGroup, "Mon" + i, -1);
			int nHP = (int)(Tables.Int(Tables.Row("Monster", "MonsterID", sMonID), "HP") * Tables.Float(rowDun, "HPRate_" + byLv, 1));
			typeof(JChallengeMonInfo).GetField("m_sMonID" + i).SetValue(jMon, sMonID);
			typeof(JChallengeMonInfo).GetField("m_byMonPos" + i).SetValue(jMon, (byte)(i - 1));
			typeof(JChallengeMonInfo).GetField("m_nMonCurHP" + i).SetValue(jMon, sMonID > 0 ? nHP : 0);
		}
		m_acc.m_dictChallMon[jMon.m_sDunID] = jMon;
	}

	JChallengeMonInfo CurrentChallenge()
	{
		foreach (JChallengeMonInfo jMon in m_acc.m_dictChallMon.Values)
		{
			if (!jMon.m_bFinish)
			{
				return jMon;
			}
		}
		return null;
	}

	JError DunChallengeStart(NetFrame req, JEventBuff ack)
	{
		JChallengeMonInfo jMon = CurrentChallenge();
		if (jMon == null)
		{
			return Fail("no challenge dungeon left");
		}
		ack.Put(jMon);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Keeps the units' and monsters' state the client reports; the dungeon is done when no monster
	/// has HP left, and then the next DungeonExtend dungeon opens.
	/// </summary>
	JError DunChallengeFinish(NetFrame req, JEventBuff ack)
	{
		Dictionary<long, JChallengeUnitInfo> dictUnit = req.Get<Dictionary<long, JChallengeUnitInfo>>();
		JChallengeMonInfo jMon = req.Get<JChallengeMonInfo>();
		JChallengeMonInfo jCur = CurrentChallenge();
		if (jCur == null || jCur.m_sDunID != jMon.m_sDunID)
		{
			return Fail("challenge dungeon " + jMon.m_sDunID + " is not the current one");
		}
		foreach (KeyValuePair<long, JChallengeUnitInfo> pair in dictUnit)
		{
			m_acc.m_dictChallUnit[pair.Key] = pair.Value;
		}
		jMon.m_byDunLv = jCur.m_byDunLv;
		jMon.m_bReward = false;
		jMon.m_bFinish = jMon.m_nMonCurHP1 <= 0 && jMon.m_nMonCurHP2 <= 0 && jMon.m_nMonCurHP3 <= 0 && jMon.m_nMonCurHP4 <= 0 && jMon.m_nMonCurHP5 <= 0;
		m_acc.m_dictChallMon[jMon.m_sDunID] = jMon;
		List<Dictionary<string, string>> listDun = Tables.Sheet("DungeonExtend");
		int nNext = listDun.IndexOf(Tables.Row("DungeonExtend", "DungeonID", jMon.m_sDunID)) + 1;
		if (jMon.m_bFinish && nNext < listDun.Count)
		{
			AddChallenge(listDun[nNext], jMon.m_byDunLv);
		}
		ack.Put(m_acc.m_dictChallUnit).Put(jMon);
		return JError.eFRET_OK;
	}

	JError DunChallengeGetReward(NetFrame req, JEventBuff ack)
	{
		short sDunID = req.Get<short>();
		JChallengeMonInfo jMon;
		if (!m_acc.m_dictChallMon.TryGetValue(sDunID, out jMon) || !jMon.m_bFinish || jMon.m_bReward)
		{
			return Fail("no challenge reward for " + sDunID);
		}
		jMon.m_bReward = true;
		JIntergrateDropInfo drop;
		bool bLevelUp = ClearReward(Dungeon(sDunID), jMon.m_byDunLv, out drop);
		ack.Put(sDunID).Put(Gold).Put(drop);
		return JError.eFRET_OK;
	}

	Dictionary<byte, JBossDamageInfo> BossDamage(long nBossUID)
	{
		Dictionary<byte, JBossDamageInfo> dict = new Dictionary<byte, JBossDamageInfo>();
		float fDamage;
		if (m_acc.m_dictBossDamage.TryGetValue(nBossUID, out fDamage))
		{
			JBossDamageInfo jDamage = new JBossDamageInfo();
			jDamage.m_nAccountUID = m_acc.m_jInfo.m_nAccountUID;
			jDamage.m_strNick = m_acc.m_jInfo.m_strNick;
			jDamage.m_fDamage = fDamage;
			dict[1] = jDamage;
		}
		return dict;
	}

	/// <summary>The seconds a boss has left; a boss still up whose time is over has escaped.</summary>
	void BossTime(JBossListInfo jBoss)
	{
		DateTime dtEnd = m_acc.m_dictBossEnd[jBoss.m_nBossUID];
		jBoss.m_nRemainTime = Math.Max(0, (int)(dtEnd - DateTime.Now).TotalSeconds);
		if (jBoss.m_byState == (byte)EBossState.eBOSS_PLAY && DateTime.Now >= dtEnd)
		{
			jBoss.m_byState = (byte)EBossState.eBOSS_TIME_OUT;
		}
	}

	JError BossGetList(NetFrame req, JEventBuff ack)
	{
		foreach (JBossListInfo jBoss in m_acc.m_dictBoss.Values)
		{
			BossTime(jBoss);
		}
		ack.Put(m_acc.m_dictBoss).Put(m_acc.m_listBossReward).Put(m_acc.m_nBossRenewCount).Put(Tables.Static("Boss_Renew_Time"));
		return JError.eFRET_OK;
	}

	/// <summary>Summons the boss of a random boss dungeon (xls.Dungeon DunType 1, BosID).</summary>
	JError BossSummon(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Pick(Tables.Rows("Dungeon", "DunType", (int)EDunType.eDunBoss));
		if (row == null)
		{
			return Fail("no boss dungeon");
		}
		JBossListInfo jBoss = new JBossListInfo();
		jBoss.m_nBossUID = m_acc.NextUID();
		jBoss.m_sMonsterID = (short)Tables.Int(row, "BosID");
		jBoss.m_strCreatorNick = m_acc.m_jInfo.m_strNick;
		jBoss.m_byState = (byte)EBossState.eBOSS_PLAY;
		jBoss.m_nRemainTime = Tables.Static("Boss_Exist_Time");
		m_acc.m_dictBoss[jBoss.m_nBossUID] = jBoss;
		m_acc.m_dictBossDun[jBoss.m_nBossUID] = (short)Tables.Int(row, "DungeonID");
		m_acc.m_dictBossEnd[jBoss.m_nBossUID] = DateTime.Now.AddSeconds(jBoss.m_nRemainTime);
		ack.Put(jBoss).Put(m_acc.m_listBossReward);
		return JError.eFRET_OK;
	}

	JError BossStart(NetFrame req, JEventBuff ack)
	{
		long nBossUID = req.Get<long>();
		JBossListInfo jBoss;
		if (!m_acc.m_dictBoss.TryGetValue(nBossUID, out jBoss) || jBoss.m_byState != (byte)EBossState.eBOSS_PLAY)
		{
			return Fail("boss " + nBossUID + " cannot be fought");
		}
		if (!m_acc.Pay(EMoneyType.eBossCompass, 1))
		{
			return Fail("not enough boss compass");
		}
		ack.Put(nBossUID).Put((short)m_acc.m_jInfo.m_sBossCompass).Put(m_acc.m_dictBossDun[nBossUID]).Put(BossDamage(nBossUID));
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Adds the reported damage; the boss dies at its monster HP times HPRate_0 of its dungeon. Once its
	/// time is over the boss has escaped and damage no longer counts.
	/// </summary>
	JError BossDamageUpdate(NetFrame req, JEventBuff ack)
	{
		long nBossUID = req.Get<long>();
		float fDamage = req.Get<float>();
		req.Get<byte>();
		JBossListInfo jBoss;
		if (!m_acc.m_dictBoss.TryGetValue(nBossUID, out jBoss) || jBoss.m_byState != (byte)EBossState.eBOSS_PLAY)
		{
			return Fail("boss " + nBossUID + " is not fought");
		}
		bool bExpire = DateTime.Now >= m_acc.m_dictBossEnd[nBossUID];
		float fTotal;
		m_acc.m_dictBossDamage.TryGetValue(nBossUID, out fTotal);
		if (!bExpire)
		{
			m_acc.m_dictBossDamage[nBossUID] = fTotal += fDamage;
		}
		float fHP = Tables.Int(Tables.Row("Monster", "MonsterID", (short)jBoss.m_sMonsterID), "HP")
			* Tables.Float(Dungeon(m_acc.m_dictBossDun[nBossUID]), "HPRate_0", 1);
		bool bDie = !bExpire && fTotal >= fHP;
		if (bDie)
		{
			jBoss.m_byState = (byte)EBossState.eBOSS_FINISH;
			m_acc.m_listBossReward.Add(nBossUID);
		}
		else if (bExpire)
		{
			jBoss.m_byState = (byte)EBossState.eBOSS_TIME_OUT;
		}
		ack.Put(BossDamage(nBossUID)).Put(bDie).Put(bExpire);
		return JError.eFRET_OK;
	}

	JError BossListRenew(NetFrame req, JEventBuff ack)
	{
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Static("Boss_Renew_Gold")))
		{
			return Fail("not enough gold");
		}
		m_acc.m_nBossRenewCount++;
		foreach (long nBossUID in new List<long>(m_acc.m_dictBoss.Keys))
		{
			BossTime(m_acc.m_dictBoss[nBossUID]);
			if (m_acc.m_dictBoss[nBossUID].m_byState == (byte)EBossState.eBOSS_TIME_OUT)
			{
				m_acc.m_dictBoss.Remove(nBossUID);
			}
		}
		ack.Put(Gold);
		return JError.eFRET_OK;
	}

	JError BossGetReward(NetFrame req, JEventBuff ack)
	{
		long nBossUID = req.Get<long>();
		if (!m_acc.m_listBossReward.Remove(nBossUID))
		{
			return Fail("no reward for boss " + nBossUID);
		}
		JIntergrateDropInfo drop = RollDrops(Dungeon(m_acc.m_dictBossDun[nBossUID]), 0);
		m_acc.m_dictBoss.Remove(nBossUID);
		ack.Put(nBossUID).Put(drop.m_listUnitInfo).Put(drop.m_listItemInfo).Put(drop.m_listEvlStone);
		return JError.eFRET_OK;
	}

	/// <summary>The strongest boss of xls.Monster (the world boss, the guild raid's boss).</summary>
	static short StrongestBoss()
	{
		short sMonID = -1;
		int nGrade = -1;
		foreach (Dictionary<string, string> row in Tables.Rows("Monster", "MonType", "B"))
		{
			if (Tables.Int(row, "Grade") > nGrade)
			{
				nGrade = Tables.Int(row, "Grade");
				sMonID = (short)Tables.Int(row, "MonsterID");
			}
		}
		return sMonID;
	}

	/// <summary>The world boss is the strongest boss of xls.Monster; it is always up.</summary>
	JError WorldBossList(NetFrame req, JEventBuff ack)
	{
		List<JWorldBossRankInfo> listRank = WorldBossRank();
		JWorldBossRankInfo jMine = listRank.Find(r => r.m_nAccountUID == m_acc.m_jInfo.m_nAccountUID);
		ack.Put(true).Put(StrongestBoss()).Put((short)(Tables.Static("WorldBossMaintainTime") * 60)).Put(m_acc.m_byWorldBossPlayCount)
			.Put(jMine == null ? 0 : jMine.m_nRank).Put(listRank.Count).Put(m_acc.m_fWorldBossPoint);
		return JError.eFRET_OK;
	}

	/// <summary>The players who hit the world boss, by total damage.</summary>
	List<JWorldBossRankInfo> WorldBossRank()
	{
		List<Account> listAcc = new List<Account>(m_dictAcc.Values);
		listAcc.RemoveAll(acc => acc.m_fWorldBossPoint <= 0);
		listAcc.Sort((a, b) => b.m_fWorldBossPoint.CompareTo(a.m_fWorldBossPoint));
		List<JWorldBossRankInfo> listRank = new List<JWorldBossRankInfo>();
		foreach (Account acc in listAcc)
		{
			JWorldBossRankInfo jRank = new JWorldBossRankInfo();
			jRank.m_nRank = listRank.Count + 1;
			jRank.m_nAccountUID = acc.m_jInfo.m_nAccountUID;
			jRank.m_strNick = acc.m_jInfo.m_strNick;
			JUnitInfo jLeader;
			acc.m_jInfo.m_dictUnit.TryGetValue(acc.Leader(0), out jLeader);
			jRank.m_sLeaderUnitID = jLeader == null ? CDefine.__INVALID_ID : (short)jLeader.m_sUnitID;
			jRank.m_nTotalDamage = (int)acc.m_fWorldBossPoint;
			listRank.Add(jRank);
		}
		return listRank;
	}

	JError WorldBossStart(NetFrame req, JEventBuff ack)
	{
		List<int> listUID = req.Get<List<int>>();
		if (m_acc.m_byWorldBossPlayCount >= Tables.Static("WorldBossMaxJoinCount"))
		{
			return Fail("no world boss tries left");
		}
		m_acc.m_byWorldBossPlayCount++;
		ack.Put(listUID.ConvertAll(Helper));
		return JError.eFRET_OK;
	}

	JError WorldBossFinish(NetFrame req, JEventBuff ack)
	{
		m_acc.m_fWorldBossPoint += req.Get<float>();
		ack.Put(m_acc.m_byWorldBossPlayCount).Put((int)m_acc.m_fWorldBossPoint);
		return JError.eFRET_OK;
	}

	Dictionary<string, string> PVPGrade()
	{
		Dictionary<string, string> rowGrade = null;
		foreach (Dictionary<string, string> row in Tables.Sheet("PVP"))
		{
			if (m_acc.m_sPVPPoint >= Tables.Int(row, "MinPoint"))
			{
				rowGrade = row;
			}
		}
		return rowGrade;
	}

	/// <summary>Point and grade, and the wins, losses and point change since the last check.</summary>
	JError PVPCheckLastPoint(NetFrame req, JEventBuff ack)
	{
		ack.Put(m_acc.m_sPVPPoint).Put((byte)Tables.Int(PVPGrade(), "Grade", 1)).Put(m_acc.m_sPVPWin).Put(m_acc.m_sPVPLose).Put(m_acc.m_sPVPLead)
			.Put(m_acc.m_nRankingPoint);
		m_acc.m_sPVPWin = 0;
		m_acc.m_sPVPLose = 0;
		m_acc.m_sPVPLead = 0;
		return JError.eFRET_OK;
	}

	JError PVPReady(NetFrame req, JEventBuff ack)
	{
		JUnitInfo jLeader = Unit(m_acc.Leader(0));
		if (jLeader == null)
		{
			return Fail("party 0 has no leader");
		}
		if (!m_acc.Pay(EMoneyType.ePvpCompass, Tables.Static("PVP_Compass_Consume")))
		{
			return Fail("not enough PVP compass");
		}
		short sCostume;
		if (!m_acc.m_jInfo.m_dicCostumeEquip.TryGetValue(jLeader.m_nUnitUID, out sCostume))
		{
			sCostume = CDefine.__INVALID_ID;
		}
		ack.Put((short)m_acc.m_jInfo.m_sPVPCompass).Put(m_acc.m_jInfo.m_strNick).Put((int)(short)jLeader.m_sUnitID).Put(jLeader.m_nUnitUID)
			.Put(sCostume).Put(m_acc.m_sPVPPoint);
		return JError.eFRET_OK;
	}

	/// <summary>The opponent is the account's own party 0, with its equipment and costumes.</summary>
	JError PVPStart(NetFrame req, JEventBuff ack)
	{
		Dictionary<long, JPVPUnitInfo> dictEnemy = new Dictionary<long, JPVPUnitInfo>();
		List<JItemMinInfo> listItem = new List<JItemMinInfo>();
		Dictionary<long, short> dictCostume = new Dictionary<long, short>();
		foreach (JUnitDequeInfo jDeque in Party(0).Values)
		{
			JUnitInfo jUnit = Unit(jDeque.m_nUnitUID);
			JPVPUnitInfo jEnemy = new JPVPUnitInfo();
			CopyUnit(jUnit, jEnemy);
			jEnemy.m_byUnitPosition = jDeque.m_byUnitPosition;
			jEnemy.m_bLeader = jDeque.m_bLeader;
			dictEnemy[jUnit.m_nUnitUID] = jEnemy;
			short sCostume;
			if (m_acc.m_jInfo.m_dicCostumeEquip.TryGetValue(jUnit.m_nUnitUID, out sCostume))
			{
				dictCostume[jUnit.m_nUnitUID] = sCostume;
			}
		}
		foreach (JItemInfo jItem in m_acc.m_jInfo.m_dictItem.Values)
		{
			if (dictEnemy.ContainsKey(jItem.m_nEquipUnitUID))
			{
				JItemMinInfo jMin = new JItemMinInfo();
				jMin.m_nEquipUnitUID = jItem.m_nEquipUnitUID;
				jMin.m_byEquipIdx = (byte)Tables.Int(Account.ItemRow(jItem.m_sItemID), "Type");
				jMin.m_sItemID = jItem.m_sItemID;
				jMin.m_byUpgLv = jItem.m_byUpgLv;
				jMin.m_fValue1 = jItem.m_fValue1;
				jMin.m_fValue2 = jItem.m_fValue2;
				listItem.Add(jMin);
			}
		}
		ack.Put(dictEnemy).Put(listItem).Put(dictCostume);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Point change by the grade's WinPoint/LosePoint (xls.PVP), gold of the old points times
	/// WinGoldRate/LoseGoldRate, GetPVPExp account exp. The client hands the reply to
	/// PopupPVPResult.SetInfo(gold total, new points, points earned, exp total).
	/// </summary>
	JError PVPFinish(NetFrame req, JEventBuff ack)
	{
		bool bWin = req.Get<bool>();
		Dictionary<string, string> rowGrade = PVPGrade();
		int nEarned = Tables.Int(rowGrade, bWin ? "WinPoint" : "LosePoint");
		short sOld = m_acc.m_sPVPPoint;
		m_acc.Add(EMoneyType.eGold, (int)(sOld * Tables.Float(rowGrade, bWin ? "WinGoldRate" : "LoseGoldRate")));
		m_acc.m_sPVPPoint = (short)Math.Max(0, sOld + nEarned);
		m_acc.m_nRankingPoint += m_acc.m_sPVPPoint - sOld;
		m_acc.m_sPVPLead += (short)(m_acc.m_sPVPPoint - sOld);
		if (bWin)
		{
			m_acc.m_sPVPWin++;
		}
		else
		{
			m_acc.m_sPVPLose++;
		}
		m_acc.AddGoal(9, 1);
		bool bLevelUp = m_acc.AddExp(Tables.Static("GetPVPExp"));
		ack.Put(0).Put(Gold).Put((short)(m_acc.m_sPVPPoint - sOld)).Put(m_acc.m_sPVPPoint).Put(m_acc.m_jInfo.m_nExp).Put(bLevelUp)
			.Put((short)m_acc.m_jInfo.m_sPVPCompass);
		return JError.eFRET_OK;
	}
}
