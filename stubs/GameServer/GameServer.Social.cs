// Stand-in for the game server: posts, friends, visits, recommendations, Kakao/Facebook friends,
// the guild and the guild raid. The server knows no other player, so friend and guild lists hold
// only the account itself and requests aimed at another player are refused.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	byte m_byKakaoInvite;

	void RegisterSocial()
	{
		On(EEventID.ePostList_REQ, (req, ack) => { ack.Put(m_acc.m_listPost); return JError.eFRET_OK; });
		On(EEventID.ePostListReceipt_REQ, PostListReceipt);
		On(EEventID.ePostListReceiptAll_REQ, PostListReceiptAll);
		On(EEventID.ePostCouponPay_REQ, PostCouponPay);
		On(EEventID.ePostUnitSelect_REQ, PostUnitSelect);

		foreach (EEventID eList in new[] { EEventID.eFriendList_REQ, EEventID.eFriendListRecommend_REQ, EEventID.eFriendListReqToMe_REQ,
			EEventID.eFriendListReqByMe_REQ, EEventID.eRecommendUserList_REQ })
		{
			On(eList, (req, ack) => { ack.Put(new List<JFriendInfo>()); return JError.eFRET_OK; });
		}
		On(EEventID.eFriendNickSearch_REQ, (req, ack) => { req.Get<string>(); ack.Put(new List<JFriendInfo>()); return JError.eFRET_OK; });
		On(EEventID.eFacebookFriendList_REQ, (req, ack) => { req.Get<List<string>>(); ack.Put(new List<JFriendInfo>()); return JError.eFRET_OK; });
		On(EEventID.eKaKaoListGet_REQ, (req, ack) => { req.Get<List<string>>(); ack.Put(new List<JFriendInfo>()).Put(new Dictionary<int, string>()); return JError.eFRET_OK; });
		foreach (EEventID eOther in new[] { EEventID.eFriendReq_REQ, EEventID.eFriendReqAccept_REQ, EEventID.eFriendReqDel_REQ,
			EEventID.eFriendReqReject_REQ, EEventID.eFriendDel_REQ, EEventID.eFriendPointSend_REQ, EEventID.eGuildJoinReq_REQ,
			EEventID.eGuildJoinReqCancel_REQ, EEventID.eGuildReqAccept_REQ, EEventID.eGuildReqReject_REQ })
		{
			On(eOther, (req, ack) => Fail("no player or guild " + req.Get<int>()));
		}
		On(EEventID.eRecommendUser_REQ, (req, ack) => Fail("no player " + req.Get<string>()));
		On(EEventID.eFriendPointSendAll_REQ, (req, ack) => { ack.Put((short)m_acc.m_jInfo.m_sFriendPoint).Put(new Dictionary<int, int>()); return JError.eFRET_OK; });
		On(EEventID.eVisit_REQ, Visit);
		On(EEventID.eInviteKakao_REQ, (req, ack) => { req.Get<string>(); m_byKakaoInvite++; return JError.eFRET_OK; });
		On(EEventID.eInviteKakaoCount_REQ, (req, ack) => { ack.Put(m_byKakaoInvite); return JError.eFRET_OK; });

		On(EEventID.eGuildCreate_REQ, GuildCreate);
		On(EEventID.eGuildList_REQ, GuildList);
		On(EEventID.eGuildInfo_REQ, GuildInfo);
		On(EEventID.eGuildSearch_REQ, GuildSearch);
		On(EEventID.eGuildIntroChange_REQ, GuildIntroChange);
		On(EEventID.eGuildUserKick_REQ, GuildMember);
		On(EEventID.eGuildUserGradeChange_REQ, GuildMember);
		On(EEventID.eGuildAllMessage_REQ, GuildAllMessage);
		On(EEventID.eGuildWithdrawal_REQ, GuildLeave);
		On(EEventID.eGuildBreakup_REQ, GuildLeave);
		On(EEventID.eGuildDonatePointBuy_REQ, GuildDonatePointBuy);
		On(EEventID.eGuildBuffBuy_REQ, GuildBuffBuy);
		On(EEventID.eGuildBuffClear_REQ, GuildBuffClear);
		On(EEventID.eGuildRaidGetList_REQ, GuildRaidGetList);
		On(EEventID.eGuildRaidStart_REQ, GuildRaidStart);
		On(EEventID.eGuildRaidFinish_REQ, GuildRaidFinish);
		On(EEventID.eGuildRaidRankGetAll_REQ, GuildRaidRank);
		On(EEventID.eGuildRaidLastRankGetAll_REQ, GuildRaidRank);
		On(EEventID.eGuildRaidUserRankGetAll_REQ, (req, ack) => InGuild() ? Put(ack, RaidUsers()) : NoRaid());
	}

	static JError Put<T>(JEventBuff ack, T value)
	{
		ack.Put(value);
		return JError.eFRET_OK;
	}

	JPostList Post(long nPostUID)
	{
		return m_acc.m_listPost.Find(p => p.m_nPostUID == nPostUID);
	}

	static bool IsCoupon(JPostList jPost)
	{
		EMoneyType eType = (EMoneyType)jPost.m_byRewardType;
		return eType == EMoneyType.eUnitCoupon || eType == EMoneyType.eItemCoupon || eType == EMoneyType.eRandomBox || eType == EMoneyType.eUnitSelector_4
			|| (eType >= EMoneyType.eUnitCounpon_1 && eType <= EMoneyType.eItemCounpon_4_6);
	}

	JPostListReceipt Receive(JPostList jPost)
	{
		m_acc.m_listPost.Remove(jPost);
		JPostListReceipt jReceipt = new JPostListReceipt();
		jReceipt.m_nPostUID = jPost.m_nPostUID;
		jReceipt.m_byRewardType = jPost.m_byRewardType;
		jReceipt.m_nGetValue = jPost.m_nValue;
		jReceipt.m_nCurValue = m_acc.Give((EMoneyType)jPost.m_byRewardType, jPost.m_nValue, new JIntergrateDropInfo());
		return jReceipt;
	}

	JError PostListReceipt(NetFrame req, JEventBuff ack)
	{
		JPostList jPost = Post(req.Get<long>());
		if (jPost == null || IsCoupon(jPost))
		{
			return Fail("no such money post");
		}
		ack.Put(new List<JPostListReceipt> { Receive(jPost) });
		return JError.eFRET_OK;
	}

	JError PostListReceiptAll(NetFrame req, JEventBuff ack)
	{
		List<JPostListReceipt> listReceipt = new List<JPostListReceipt>();
		foreach (JPostList jPost in new List<JPostList>(m_acc.m_listPost))
		{
			if (!IsCoupon(jPost))
			{
				listReceipt.Add(Receive(jPost));
			}
		}
		ack.Put(listReceipt);
		return JError.eFRET_OK;
	}

	JError PostCouponPay(NetFrame req, JEventBuff ack)
	{
		JPostList jPost = Post(req.Get<long>());
		if (jPost == null || !IsCoupon(jPost) || jPost.m_byRewardType == (byte)EMoneyType.eUnitSelector_4)
		{
			return Fail("no such coupon post");
		}
		m_acc.m_listPost.Remove(jPost);
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		m_acc.Give((EMoneyType)jPost.m_byRewardType, jPost.m_nValue, drop);
		ack.Put(jPost.m_nPostUID).Put(drop.m_listUnitInfo).Put(drop.m_listItemInfo);
		return JError.eFRET_OK;
	}

	/// <summary>A unit selector post gives the chosen unit of its grade (4).</summary>
	JError PostUnitSelect(NetFrame req, JEventBuff ack)
	{
		JPostList jPost = Post(req.Get<long>());
		short sUnitID = req.Get<short>();
		if (jPost == null || jPost.m_byRewardType != (byte)EMoneyType.eUnitSelector_4 || Tables.Int(Account.UnitRow(sUnitID), "Grade") != 4)
		{
			return Fail("no such selector post or unit");
		}
		m_acc.m_listPost.Remove(jPost);
		ack.Put(jPost.m_nPostUID).Put(m_acc.NewUnit(sUnitID));
		return JError.eFRET_OK;
	}

	/// <summary>Only the account itself can be visited: its units and party 0.</summary>
	JError Visit(NetFrame req, JEventBuff ack)
	{
		if (req.Get<int>() != m_acc.m_jInfo.m_nAccountUID)
		{
			return Fail("no such player");
		}
		ack.Put(new List<JUnitInfo>(m_acc.m_jInfo.m_dictUnit.Values)).Put(new List<JUnitDequeInfo>(Party(0).Values))
			.Put(m_acc.m_jInfo.m_dicCostumeEquip).Put((byte)m_acc.AccountLevel());
		return JError.eFRET_OK;
	}

	bool InGuild()
	{
		return m_acc.m_jGuild != null;
	}

	JGuildUserListInfo Member()
	{
		JGuildUserListInfo jUser = new JGuildUserListInfo();
		jUser.m_nAccountUID = m_acc.m_jInfo.m_nAccountUID;
		jUser.m_strNick = m_acc.m_jInfo.m_strNick;
		jUser.m_byUserGrade = (byte)eGuildUserGrade.eGuildMaster;
		jUser.m_nAccountExp = m_acc.m_jInfo.m_nExp;
		JUnitInfo jLeader = Unit(m_acc.Leader(0));
		jUser.m_sUnitID = jLeader == null ? CDefine.__INVALID_ID : (short)jLeader.m_sUnitID;
		return jUser;
	}

	JGuildListInfo GuildListInfo()
	{
		JGuildListInfo jList = new JGuildListInfo();
		jList.m_nGuildUID = m_acc.m_jGuild.m_nGuildUID;
		jList.m_strGuildName = m_acc.m_jGuild.m_strGuildName;
		jList.m_byGuildGrade = m_acc.m_jGuild.m_byGuildGrade;
		jList.m_strMasterNick = m_acc.m_jInfo.m_strNick;
		jList.m_byUserCount = 1;
		jList.m_strGuildIntro = m_acc.m_jGuild.m_strGuildIntro;
		return jList;
	}

	JGuildInfo Guild()
	{
		m_acc.m_jGuild.m_listGuildUserList = new List<JGuildUserListInfo> { Member() };
		return m_acc.m_jGuild;
	}

	JError GuildCreate(NetFrame req, JEventBuff ack)
	{
		string strName = req.Get<string>().Trim();
		string strIntro = req.Get<string>();
		if (InGuild() || strName.Length == 0)
		{
			return Fail("already in a guild or no name");
		}
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Static("GuildCreateGold")))
		{
			return Fail("not enough gold");
		}
		m_acc.m_jGuild = new JGuildInfo();
		m_acc.m_jGuild.m_nGuildUID = 1 + Tables.Rand(1000000);
		m_acc.m_jGuild.m_strGuildName = strName;
		List<Dictionary<string, string>> listGrade = Tables.Sheet("GuildGrade");
		m_acc.m_jGuild.m_byGuildGrade = (byte)(listGrade.Count == 0 ? 0 : Tables.Int(listGrade[listGrade.Count - 1], "Grade"));
		m_acc.m_jGuild.m_strGuildIntro = strIntro;
		JGuildDynamicInfo jDynamic = m_acc.m_jInfo.m_jGuildInfo;
		jDynamic.m_nGuildUID = m_acc.m_jGuild.m_nGuildUID;
		jDynamic.m_byGuildGrade = m_acc.m_jGuild.m_byGuildGrade;
		ack.Put(Guild()).Put(Gold);
		return JError.eFRET_OK;
	}

	JError GuildList(NetFrame req, JEventBuff ack)
	{
		ack.Put(new List<JGuildListInfo>()).Put(new List<JGuildListInfo>());
		if (InGuild())
		{
			ack.Put(Guild()).Put(Guild().m_listGuildUserList);
		}
		else
		{
			ack.Put(new JGuildInfo()).Put(new List<JGuildUserListInfo>());
		}
		return JError.eFRET_OK;
	}

	JError GuildInfo(NetFrame req, JEventBuff ack)
	{
		int nGuildUID = req.Get<int>();
		if (!InGuild() || nGuildUID != m_acc.m_jGuild.m_nGuildUID)
		{
			return Fail("no guild " + nGuildUID);
		}
		ack.Put(Guild());
		return JError.eFRET_OK;
	}

	JError GuildSearch(NetFrame req, JEventBuff ack)
	{
		string strName = req.Get<string>();
		List<JGuildListInfo> listFound = new List<JGuildListInfo>();
		if (InGuild() && m_acc.m_jGuild.m_strGuildName.IndexOf(strName, StringComparison.OrdinalIgnoreCase) >= 0)
		{
			listFound.Add(GuildListInfo());
		}
		ack.Put(listFound);
		return JError.eFRET_OK;
	}

	JError GuildIntroChange(NetFrame req, JEventBuff ack)
	{
		string strIntro = req.Get<string>();
		if (!InGuild())
		{
			return Fail("not in a guild");
		}
		ack.Put(m_acc.m_jGuild.m_strGuildIntro = strIntro);
		return JError.eFRET_OK;
	}

	/// <summary>Kick and grade change aim at another member; the guild has none.</summary>
	JError GuildMember(NetFrame req, JEventBuff ack)
	{
		return Fail("no guild member " + req.Get<int>());
	}

	/// <summary>The guild message reaches the members' post boxes (here the account's own).</summary>
	JError GuildAllMessage(NetFrame req, JEventBuff ack)
	{
		string strMessage = req.Get<string>();
		if (!InGuild())
		{
			return Fail("not in a guild");
		}
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Static("GuildAllMessageGold")))
		{
			return Fail("not enough gold");
		}
		m_acc.AddPost(EPostType.eGuildMessage, m_acc.m_jInfo.m_strNick, EMoneyType.eGuildMessage, 0);
		m_acc.m_listPost[m_acc.m_listPost.Count - 1].m_strPostType = strMessage;
		ack.Put(Gold);
		return JError.eFRET_OK;
	}

	JError GuildLeave(NetFrame req, JEventBuff ack)
	{
		if (!InGuild())
		{
			return Fail("not in a guild");
		}
		m_acc.m_jGuild = null;
		m_acc.m_jInfo.m_jGuildInfo = new JGuildDynamicInfo();
		return JError.eFRET_OK;
	}

	JError GuildDonatePointBuy(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("GuildDonate", "DonateBuyID", req.Get<byte>());
		if (!InGuild() || row == null)
		{
			return Fail("not in a guild or no such donation");
		}
		if (!m_acc.Pay(EMoneyType.eGold, Tables.Int(row, "UseGold")))
		{
			return Fail("not enough gold");
		}
		m_acc.m_nGuildWeekPoint += Tables.Int(row, "GetPoint");
		m_acc.m_nGuildTotalPoint += Tables.Int(row, "GetPoint");
		ack.Put(Gold).Put(m_acc.m_nGuildWeekPoint).Put(m_acc.m_nGuildTotalPoint);
		return JError.eFRET_OK;
	}

	/// <summary>Guild buffs cost guild points (xls.GuildBuff UsePoint) and last their xls.BuffEffect Time.</summary>
	JError GuildBuffBuy(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("GuildBuff", "GuildBuffBuyID", req.Get<byte>());
		if (!InGuild() || row == null || m_acc.m_nGuildTotalPoint < Tables.Int(row, "UsePoint"))
		{
			return Fail("not in a guild, no such buff or not enough guild points");
		}
		m_acc.m_nGuildTotalPoint -= Tables.Int(row, "UsePoint");
		JGuildDynamicInfo jDynamic = m_acc.m_jInfo.m_jGuildInfo;
		jDynamic.m_strGuildBuffID = Tables.Str(row, "BuffID");
		jDynamic.m_sGuildBuffRemainTime = (short)(Tables.Int(Tables.Row("BuffEffect", "ID", jDynamic.m_strGuildBuffID), "Time") / 60);
		ack.Put(jDynamic.m_strGuildBuffID).Put(jDynamic.m_sGuildBuffRemainTime);
		return JError.eFRET_OK;
	}

	JError GuildBuffClear(NetFrame req, JEventBuff ack)
	{
		m_acc.m_jInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
		m_acc.m_jInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;
		return JError.eFRET_OK;
	}

	static JError NoRaid()
	{
		Program.Log("[game]   no guild, no raid");
		return JError.eFRET_GUILD_RAID_NOT_GENERATE;
	}

	List<JGuildRaidUserRankInfo> RaidUsers()
	{
		JGuildRaidUserRankInfo jUser = new JGuildRaidUserRankInfo();
		jUser.m_nRank = 1;
		jUser.m_nAccountUID = m_acc.m_jInfo.m_nAccountUID;
		jUser.m_strNick = m_acc.m_jInfo.m_strNick;
		jUser.m_byPlayCount = m_acc.m_byRaidPlayCount;
		jUser.m_nTotalDamage = m_acc.m_nRaidDamage;
		return new List<JGuildRaidUserRankInfo> { jUser };
	}

	/// <summary>A guild's raid is always up; its boss is the strongest boss of xls.Monster.</summary>
	JError GuildRaidGetList(NetFrame req, JEventBuff ack)
	{
		if (!InGuild())
		{
			return NoRaid();
		}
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
		bool bCanPlay = m_acc.m_byRaidPlayCount < Tables.Static("GuildRaidMaxJoinCount");
		ack.Put(RaidUsers()).Put(sMonID).Put(RaidStar()).Put(m_acc.m_nRaidDamage).Put(1)
			.Put((short)(Tables.Static("GuildRaidMaintainTime") * 60)).Put(bCanPlay);
		return JError.eFRET_OK;
	}

	byte RaidStar()
	{
		return (byte)(m_acc.m_nRaidDamage > 0 ? 1 : 0);
	}

	JError GuildRaidStart(NetFrame req, JEventBuff ack)
	{
		req.Get<List<int>>();
		if (!InGuild())
		{
			return NoRaid();
		}
		if (m_acc.m_byRaidPlayCount >= Tables.Static("GuildRaidMaxJoinCount"))
		{
			Program.Log("[game]   no raid tries left");
			return JError.eFRET_GUILD_RAID_JOIN_NOT;
		}
		m_acc.m_byRaidPlayCount++;
		ack.Put(new List<JCollegueUnitInfo>());
		return JError.eFRET_OK;
	}

	JError GuildRaidFinish(NetFrame req, JEventBuff ack)
	{
		float fPoint = req.Get<float>();
		if (!InGuild())
		{
			return NoRaid();
		}
		m_acc.m_nRaidDamage += (int)fPoint;
		ack.Put(RaidStar()).Put(fPoint);
		return JError.eFRET_OK;
	}

	JError GuildRaidRank(NetFrame req, JEventBuff ack)
	{
		if (!InGuild())
		{
			return NoRaid();
		}
		JGuildRaidRankInfo jRank = new JGuildRaidRankInfo();
		jRank.m_nRank = 1;
		jRank.m_nGuildUID = m_acc.m_jGuild.m_nGuildUID;
		jRank.m_strGuildName = m_acc.m_jGuild.m_strGuildName;
		jRank.m_byGuildGrade = m_acc.m_jGuild.m_byGuildGrade;
		jRank.m_nTotalDamage = m_acc.m_nRaidDamage;
		ack.Put(new List<JGuildRaidRankInfo> { jRank }).Put(m_acc.m_nRaidDamage);
		return JError.eFRET_OK;
	}
}
