// Stand-in for the game server: guilds of the accounts it keeps and their raid. Create (StaticInfo
// GuildCreateGold), list, search, join requests (GuildJoinReqMaxCount) that the master or an elder
// accepts or rejects (GuildListMaxCount members), kick, grade change, intro, a message to every
// member's post box (GuildAllMessageGold), leave and breakup; donations (xls.GuildDonate) give the
// donor and the guild points, guild points buy a buff for the whole guild (xls.GuildBuff, its
// xls.BuffEffect Time). The raid's boss is the strongest boss of xls.Monster; damage adds up per member.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	class GuildState
	{
		public readonly JGuildInfo m_jInfo = new JGuildInfo();
		public readonly Dictionary<int, byte> m_dictGrade = new Dictionary<int, byte>();
		public readonly List<int> m_listReq = new List<int>();
		public string m_strBuffID = string.Empty;
		public DateTime m_dtBuffEnd;
	}

	readonly List<GuildState> m_listGuild = new List<GuildState>();

	void RegisterGuild()
	{
		On(EEventID.eGuildCreate_REQ, GuildCreate);
		On(EEventID.eGuildList_REQ, GuildList);
		On(EEventID.eGuildInfo_REQ, GuildInfo);
		On(EEventID.eGuildSearch_REQ, GuildSearch);
		On(EEventID.eGuildJoinReq_REQ, GuildJoinReq);
		On(EEventID.eGuildJoinReqCancel_REQ, GuildJoinReqCancel);
		On(EEventID.eGuildReqAccept_REQ, (req, ack) => GuildReqAnswer(req, ack, true));
		On(EEventID.eGuildReqReject_REQ, (req, ack) => GuildReqAnswer(req, ack, false));
		On(EEventID.eGuildUserKick_REQ, GuildUserKick);
		On(EEventID.eGuildUserGradeChange_REQ, GuildUserGradeChange);
		On(EEventID.eGuildIntroChange_REQ, GuildIntroChange);
		On(EEventID.eGuildAllMessage_REQ, GuildAllMessage);
		On(EEventID.eGuildWithdrawal_REQ, (req, ack) => GuildLeave(req, ack, false));
		On(EEventID.eGuildBreakup_REQ, (req, ack) => GuildLeave(req, ack, true));
		On(EEventID.eGuildDonatePointBuy_REQ, GuildDonatePointBuy);
		On(EEventID.eGuildBuffBuy_REQ, GuildBuffBuy);
		On(EEventID.eGuildBuffClear_REQ, GuildBuffClear);
		On(EEventID.eGuildRaidGetList_REQ, GuildRaidGetList);
		On(EEventID.eGuildRaidStart_REQ, GuildRaidStart);
		On(EEventID.eGuildRaidFinish_REQ, GuildRaidFinish);
		On(EEventID.eGuildRaidRankGetAll_REQ, GuildRaidRank);
		On(EEventID.eGuildRaidLastRankGetAll_REQ, GuildRaidRank);
		On(EEventID.eGuildRaidUserRankGetAll_REQ, (req, ack) => MyGuild() != null ? Put(ack, RaidUsers(MyGuild())) : NoRaid());
	}

	GuildState GuildOf(int nGuildUID)
	{
		return m_listGuild.Find(g => g.m_jInfo.m_nGuildUID == nGuildUID);
	}

	GuildState MyGuild()
	{
		return m_acc.m_jGuild == null ? null : GuildOf(m_acc.m_jGuild.m_nGuildUID);
	}

	/// <summary>The player's guild when the player is its master (or, bElder, an elder).</summary>
	GuildState ManagedGuild(bool bElder)
	{
		GuildState guild = MyGuild();
		return guild != null && guild.m_dictGrade[m_acc.m_jInfo.m_nAccountUID] <= (byte)(bElder ? eGuildUserGrade.eGuildElder : eGuildUserGrade.eGuildMaster) ? guild : null;
	}

	/// <summary>The account's guild part of its dynamic data: guild, guild grade, buff and its minutes left.</summary>
	void GuildDynamic(Account acc)
	{
		GuildState guild = acc.m_jGuild == null ? null : GuildOf(acc.m_jGuild.m_nGuildUID);
		JGuildDynamicInfo jDynamic = acc.m_jInfo.m_jGuildInfo = new JGuildDynamicInfo();
		if (guild == null)
		{
			return;
		}
		jDynamic.m_nGuildUID = guild.m_jInfo.m_nGuildUID;
		jDynamic.m_byGuildGrade = guild.m_jInfo.m_byGuildGrade;
		int nMinutes = (int)Math.Ceiling((guild.m_dtBuffEnd - DateTime.Now).TotalMinutes);
		if (guild.m_strBuffID.Length > 0 && nMinutes > 0)
		{
			jDynamic.m_strGuildBuffID = guild.m_strBuffID;
			jDynamic.m_sGuildBuffRemainTime = (short)Math.Min(nMinutes, short.MaxValue);
		}
	}

	JGuildUserListInfo Member(Account acc, byte byGrade)
	{
		JAccountInfo j = acc.m_jInfo;
		JUnitInfo jUnit;
		JGuildUserListInfo jUser = new JGuildUserListInfo();
		jUser.m_nAccountUID = j.m_nAccountUID;
		jUser.m_strNick = j.m_strNick;
		jUser.m_byUserGrade = byGrade;
		jUser.m_nAccountExp = j.m_nExp;
		jUser.m_sUnitID = j.m_dictUnit.TryGetValue(acc.Leader(0), out jUnit) ? (short)jUnit.m_sUnitID : CDefine.__INVALID_ID;
		jUser.m_sLastConnectTime = (short)Math.Min((DateTime.Now - acc.m_dtLastLogin).TotalHours, short.MaxValue);
		jUser.m_nWeekDonatePoint = acc.m_nGuildWeekPoint;
		jUser.m_nTotalDonatePoint = acc.m_nGuildTotalPoint;
		return jUser;
	}

	List<Account> Members(GuildState guild)
	{
		List<Account> list = new List<Account>();
		foreach (int nUID in guild.m_dictGrade.Keys)
		{
			list.Add(AccountOf(nUID));
		}
		return list;
	}

	/// <summary>The guild with its members, the master first.</summary>
	JGuildInfo Guild(GuildState guild)
	{
		List<JGuildUserListInfo> list = new List<JGuildUserListInfo>();
		foreach (KeyValuePair<int, byte> pair in guild.m_dictGrade)
		{
			list.Add(Member(AccountOf(pair.Key), pair.Value));
		}
		list.Sort((x, y) => x.m_byUserGrade.CompareTo(y.m_byUserGrade));
		guild.m_jInfo.m_listGuildUserList = list;
		return guild.m_jInfo;
	}

	JGuildListInfo GuildListInfo(GuildState guild)
	{
		JGuildInfo jGuild = Guild(guild);
		JGuildListInfo jList = new JGuildListInfo();
		jList.m_nGuildUID = jGuild.m_nGuildUID;
		jList.m_strGuildName = jGuild.m_strGuildName;
		jList.m_byGuildGrade = jGuild.m_byGuildGrade;
		jList.m_strMasterNick = jGuild.m_listGuildUserList[0].m_strNick;
		jList.m_byUserCount = (byte)jGuild.m_listGuildUserList.Count;
		jList.m_strGuildIntro = jGuild.m_strGuildIntro;
		return jList;
	}

	List<JGuildListInfo> GuildListInfos(Predicate<GuildState> match)
	{
		List<JGuildListInfo> list = new List<JGuildListInfo>();
		foreach (GuildState guild in m_listGuild)
		{
			if (match(guild) && list.Count < Tables.Static("GuildListMaxCount"))
			{
				list.Add(GuildListInfo(guild));
			}
		}
		return list;
	}

	void Join(Account acc, GuildState guild, eGuildUserGrade eGrade)
	{
		foreach (GuildState other in m_listGuild)
		{
			other.m_listReq.Remove(acc.m_jInfo.m_nAccountUID);
		}
		guild.m_dictGrade[acc.m_jInfo.m_nAccountUID] = (byte)eGrade;
		acc.m_jGuild = guild.m_jInfo;
		acc.m_nGuildWeekPoint = acc.m_nGuildTotalPoint = 0;
		GuildDynamic(acc);
	}

	void Leave(Account acc, GuildState guild)
	{
		guild.m_dictGrade.Remove(acc.m_jInfo.m_nAccountUID);
		acc.m_jGuild = null;
		GuildDynamic(acc);
	}

	JError GuildCreate(NetFrame req, JEventBuff ack)
	{
		string strName = req.Get<string>().Trim();
		string strIntro = req.Get<string>();
		if (m_acc.m_jGuild != null || strName.Length == 0 || m_listGuild.Exists(g => g.m_jInfo.m_strGuildName == strName))
		{
			return Fail("already in a guild, no name or the name is taken");
		}
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Static("GuildCreateGold")))
		{
			return Fail("not enough gold");
		}
		GuildState guild = new GuildState();
		guild.m_jInfo.m_nGuildUID = 1 + Tables.Rand(1000000);
		guild.m_jInfo.m_strGuildName = strName;
		List<Dictionary<string, string>> listGrade = Tables.Sheet("GuildGrade");
		guild.m_jInfo.m_byGuildGrade = (byte)(listGrade.Count == 0 ? 0 : Tables.Int(listGrade[listGrade.Count - 1], "Grade"));
		guild.m_jInfo.m_strGuildIntro = strIntro;
		m_listGuild.Add(guild);
		Join(m_acc, guild, eGuildUserGrade.eGuildMaster);
		ack.Put(Guild(guild)).Put(Gold);
		return JError.eFRET_OK;
	}

	/// <summary>Guilds asked to join, recommended guilds (the others), the player's guild and the users asking to join it.</summary>
	JError GuildList(NetFrame req, JEventBuff ack)
	{
		GuildState mine = MyGuild();
		ack.Put(GuildListInfos(g => g.m_listReq.Contains(m_acc.m_jInfo.m_nAccountUID)))
			.Put(GuildListInfos(g => g != mine && !g.m_listReq.Contains(m_acc.m_jInfo.m_nAccountUID)));
		List<JGuildUserListInfo> listReqUser = new List<JGuildUserListInfo>();
		if (mine != null)
		{
			foreach (int nUID in mine.m_listReq)
			{
				listReqUser.Add(Member(AccountOf(nUID), (byte)eGuildUserGrade.eGuildReq));
			}
		}
		ack.Put(mine == null ? new JGuildInfo() : Guild(mine)).Put(listReqUser);
		return JError.eFRET_OK;
	}

	JError GuildInfo(NetFrame req, JEventBuff ack)
	{
		int nGuildUID = req.Get<int>();
		GuildState guild = GuildOf(nGuildUID);
		if (guild == null)
		{
			return Fail("no guild " + nGuildUID);
		}
		ack.Put(Guild(guild));
		return JError.eFRET_OK;
	}

	JError GuildSearch(NetFrame req, JEventBuff ack)
	{
		string strName = req.Get<string>();
		ack.Put(GuildListInfos(g => g.m_jInfo.m_strGuildName.IndexOf(strName, StringComparison.OrdinalIgnoreCase) >= 0));
		return JError.eFRET_OK;
	}

	JError GuildJoinReq(NetFrame req, JEventBuff ack)
	{
		GuildState guild = GuildOf(req.Get<int>());
		if (guild == null || m_acc.m_jGuild != null || guild.m_listReq.Contains(m_acc.m_jInfo.m_nAccountUID)
			|| m_listGuild.FindAll(g => g.m_listReq.Contains(m_acc.m_jInfo.m_nAccountUID)).Count >= Tables.Static("GuildJoinReqMaxCount"))
		{
			return Fail("no such guild, already in a guild or asked, or too many requests");
		}
		guild.m_listReq.Add(m_acc.m_jInfo.m_nAccountUID);
		ack.Put(GuildListInfo(guild));
		return JError.eFRET_OK;
	}

	JError GuildJoinReqCancel(NetFrame req, JEventBuff ack)
	{
		int nGuildUID = req.Get<int>();
		GuildState guild = GuildOf(nGuildUID);
		if (guild == null || !guild.m_listReq.Remove(m_acc.m_jInfo.m_nAccountUID))
		{
			return Fail("no request to guild " + nGuildUID);
		}
		ack.Put(nGuildUID);
		return JError.eFRET_OK;
	}

	/// <summary>The master or an elder answers a join request; an accepted user joins as a normal member.</summary>
	JError GuildReqAnswer(NetFrame req, JEventBuff ack, bool bAccept)
	{
		int nUID = req.Get<int>();
		GuildState guild = ManagedGuild(true);
		Account acc = AccountOf(nUID);
		if (guild == null || acc == null || !guild.m_listReq.Contains(nUID))
		{
			return Fail("not a guild manager or no request of " + nUID);
		}
		if (!bAccept)
		{
			guild.m_listReq.Remove(nUID);
			ack.Put(nUID);
			return JError.eFRET_OK;
		}
		if (acc.m_jGuild != null || guild.m_dictGrade.Count >= Tables.Static("GuildListMaxCount"))
		{
			return Fail("the user is in a guild or the guild is full");
		}
		Join(acc, guild, eGuildUserGrade.eGuildNormal);
		ack.Put(Member(acc, (byte)eGuildUserGrade.eGuildNormal));
		return JError.eFRET_OK;
	}

	JError GuildUserKick(NetFrame req, JEventBuff ack)
	{
		int nUID = req.Get<int>();
		GuildState guild = ManagedGuild(false);
		if (guild == null || nUID == m_acc.m_jInfo.m_nAccountUID || !guild.m_dictGrade.ContainsKey(nUID))
		{
			return Fail("not the master or no member " + nUID);
		}
		Leave(AccountOf(nUID), guild);
		ack.Put(nUID);
		return JError.eFRET_OK;
	}

	JError GuildUserGradeChange(NetFrame req, JEventBuff ack)
	{
		int nUID = req.Get<int>();
		byte byGrade = req.Get<byte>();
		GuildState guild = ManagedGuild(false);
		if (guild == null || nUID == m_acc.m_jInfo.m_nAccountUID || !guild.m_dictGrade.ContainsKey(nUID)
			|| (byGrade != (byte)eGuildUserGrade.eGuildElder && byGrade != (byte)eGuildUserGrade.eGuildNormal))
		{
			return Fail("not the master, no member " + nUID + " or no such grade");
		}
		guild.m_dictGrade[nUID] = byGrade;
		ack.Put(nUID).Put(byGrade);
		return JError.eFRET_OK;
	}

	JError GuildIntroChange(NetFrame req, JEventBuff ack)
	{
		string strIntro = req.Get<string>();
		GuildState guild = ManagedGuild(true);
		if (guild == null)
		{
			return Fail("not a guild manager");
		}
		ack.Put(guild.m_jInfo.m_strGuildIntro = strIntro);
		return JError.eFRET_OK;
	}

	/// <summary>The message reaches every member's post box.</summary>
	JError GuildAllMessage(NetFrame req, JEventBuff ack)
	{
		string strMessage = req.Get<string>();
		GuildState guild = MyGuild();
		if (guild == null)
		{
			return Fail("not in a guild");
		}
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Static("GuildAllMessageGold")))
		{
			return Fail("not enough gold");
		}
		foreach (Account acc in Members(guild))
		{
			acc.AddPost(EPostType.eGuildMessage, m_acc.m_jInfo.m_strNick, EMoneyType.eGuildMessage, 0);
			acc.m_listPost[acc.m_listPost.Count - 1].m_strPostType = strMessage;
		}
		ack.Put(Gold);
		return JError.eFRET_OK;
	}

	/// <summary>A member leaves; the master breaks the guild up (every member leaves).</summary>
	JError GuildLeave(NetFrame req, JEventBuff ack, bool bBreakup)
	{
		GuildState guild = MyGuild();
		if (guild == null || bBreakup != (ManagedGuild(false) != null))
		{
			return Fail(bBreakup ? "not a guild master" : "not in a guild, or the master (who breaks up)");
		}
		if (!bBreakup)
		{
			Leave(m_acc, guild);
			return JError.eFRET_OK;
		}
		foreach (Account acc in Members(guild))
		{
			Leave(acc, guild);
		}
		m_listGuild.Remove(guild);
		return JError.eFRET_OK;
	}

	JError GuildDonatePointBuy(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("GuildDonate", "DonateBuyID", req.Get<byte>());
		GuildState guild = MyGuild();
		if (guild == null || row == null)
		{
			return Fail("not in a guild or no such donation");
		}
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Int(row, "UseGold")))
		{
			return Fail("not enough gold");
		}
		int nPoint = Tables.Int(row, "GetPoint");
		m_acc.m_nGuildWeekPoint += nPoint;
		m_acc.m_nGuildTotalPoint += nPoint;
		guild.m_jInfo.m_nGuildPoint += nPoint;
		ack.Put(Gold).Put(m_acc.m_nGuildWeekPoint).Put(m_acc.m_nGuildTotalPoint);
		return JError.eFRET_OK;
	}

	/// <summary>A buff for the whole guild, paid with guild points, while the guild has none.</summary>
	JError GuildBuffBuy(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("GuildBuff", "GuildBuffBuyID", req.Get<byte>());
		GuildState guild = MyGuild();
		if (guild == null || row == null || (guild.m_strBuffID.Length > 0 && guild.m_dtBuffEnd > DateTime.Now))
		{
			return Fail("not in a guild, no such buff or a buff is on");
		}
		if (guild.m_jInfo.m_nGuildPoint < Tables.Int(row, "UsePoint"))
		{
			return Fail("not enough guild points");
		}
		guild.m_jInfo.m_nGuildPoint -= Tables.Int(row, "UsePoint");
		guild.m_strBuffID = Tables.Str(row, "BuffID");
		guild.m_dtBuffEnd = DateTime.Now.AddSeconds(Tables.Int(Tables.Row("BuffEffect", "ID", guild.m_strBuffID), "Time"));
		GuildDynamic(m_acc);
		ack.Put(m_acc.m_jInfo.m_jGuildInfo.m_strGuildBuffID).Put(m_acc.m_jInfo.m_jGuildInfo.m_sGuildBuffRemainTime);
		return JError.eFRET_OK;
	}

	JError GuildBuffClear(NetFrame req, JEventBuff ack)
	{
		GuildState guild = MyGuild();
		if (guild == null)
		{
			return Fail("not in a guild");
		}
		guild.m_strBuffID = string.Empty;
		GuildDynamic(m_acc);
		return JError.eFRET_OK;
	}

	static JError NoRaid()
	{
		Program.Log("[game]   no guild, no raid");
		return JError.eFRET_GUILD_RAID_NOT_GENERATE;
	}

	List<JGuildRaidUserRankInfo> RaidUsers(GuildState guild)
	{
		List<Account> listAcc = Members(guild);
		listAcc.Sort((x, y) => y.m_nRaidDamage.CompareTo(x.m_nRaidDamage));
		List<JGuildRaidUserRankInfo> list = new List<JGuildRaidUserRankInfo>();
		foreach (Account acc in listAcc)
		{
			JGuildRaidUserRankInfo jUser = new JGuildRaidUserRankInfo();
			jUser.m_nRank = list.Count + 1;
			jUser.m_nAccountUID = acc.m_jInfo.m_nAccountUID;
			jUser.m_strNick = acc.m_jInfo.m_strNick;
			jUser.m_byPlayCount = acc.m_byRaidPlayCount;
			jUser.m_nTotalDamage = acc.m_nRaidDamage;
			list.Add(jUser);
		}
		return list;
	}

	int RaidDamage(GuildState guild)
	{
		int nDamage = 0;
		Members(guild).ForEach(acc => nDamage += acc.m_nRaidDamage);
		return nDamage;
	}

	/// <summary>A guild's raid is always up: the boss, the guild's star and damage, its rank, the time left, whether the player may play.</summary>
	JError GuildRaidGetList(NetFrame req, JEventBuff ack)
	{
		GuildState guild = MyGuild();
		if (guild == null)
		{
			return NoRaid();
		}
		bool bCanPlay = m_acc.m_byRaidPlayCount < Tables.Static("GuildRaidMaxJoinCount");
		ack.Put(RaidUsers(guild)).Put(StrongestBoss()).Put(RaidStar(guild)).Put(RaidDamage(guild)).Put(RaidRanks().FindIndex(r => r.m_nGuildUID == guild.m_jInfo.m_nGuildUID) + 1)
			.Put((short)(Tables.Static("GuildRaidMaintainTime") * 60)).Put(bCanPlay);
		return JError.eFRET_OK;
	}

	byte RaidStar(GuildState guild)
	{
		return (byte)(RaidDamage(guild) > 0 ? 1 : 0);
	}

	/// <summary>Takes a try; the reply: the units of the chosen helpers (GameServer.Dungeon.cs Helper).</summary>
	JError GuildRaidStart(NetFrame req, JEventBuff ack)
	{
		List<int> listHelper = req.Get<List<int>>();
		if (MyGuild() == null)
		{
			return NoRaid();
		}
		if (m_acc.m_byRaidPlayCount >= Tables.Static("GuildRaidMaxJoinCount"))
		{
			Program.Log("[game]   no raid tries left");
			return JError.eFRET_GUILD_RAID_JOIN_NOT;
		}
		m_acc.m_byRaidPlayCount++;
		ack.Put(listHelper.ConvertAll(Helper));
		return JError.eFRET_OK;
	}

	/// <summary>The run's damage adds to the player's; the reply: the player's tries and total damage.</summary>
	JError GuildRaidFinish(NetFrame req, JEventBuff ack)
	{
		float fPoint = req.Get<float>();
		GuildState guild = MyGuild();
		if (guild == null)
		{
			return NoRaid();
		}
		m_acc.m_nRaidDamage += (int)fPoint;
		ack.Put(m_acc.m_byRaidPlayCount).Put((float)m_acc.m_nRaidDamage);
		return JError.eFRET_OK;
	}

	List<JGuildRaidRankInfo> RaidRanks()
	{
		List<JGuildRaidRankInfo> list = new List<JGuildRaidRankInfo>();
		foreach (GuildState guild in m_listGuild)
		{
			JGuildRaidRankInfo jRank = new JGuildRaidRankInfo();
			jRank.m_nGuildUID = guild.m_jInfo.m_nGuildUID;
			jRank.m_strGuildName = guild.m_jInfo.m_strGuildName;
			jRank.m_byGuildGrade = guild.m_jInfo.m_byGuildGrade;
			jRank.m_nTotalDamage = RaidDamage(guild);
			list.Add(jRank);
		}
		list.Sort((x, y) => y.m_nTotalDamage.CompareTo(x.m_nTotalDamage));
		for (int i = 0; i < list.Count; i++)
		{
			list[i].m_nRank = i + 1;
		}
		return list;
	}

	/// <summary>The guilds ranked by raid damage, and the top damage (last week's ranking is this week's: no weeks pass here).</summary>
	JError GuildRaidRank(NetFrame req, JEventBuff ack)
	{
		if (MyGuild() == null)
		{
			return NoRaid();
		}
		List<JGuildRaidRankInfo> list = RaidRanks();
		ack.Put(list).Put(list[0].m_nTotalDamage);
		return JError.eFRET_OK;
	}
}
