// Stand-in for the game server: friends between the accounts it keeps. Requests, accepts, rejects,
// cancels and deletes (StaticInfo FriendListMaxCount, FriendReqMaxCount, DayFriendDelCount), friend
// points sent once a day to each friend (xls.RewardFixed: eGiftSend to the sender, an eGift post to
// the friend), nick search, recommendations (accounts that are neither friends nor asked) and the
// recommender a player names once (StaticInfo RecommendCubic to the player).
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	class FriendState
	{
		public readonly HashSet<int> m_setFriend = new HashSet<int>();
		public readonly HashSet<int> m_setAsked = new HashSet<int>();
		public readonly Dictionary<int, DateTime> m_dictPointSent = new Dictionary<int, DateTime>();
		public DateTime m_dtDelDay;
		public int m_nDelCount;
		public int m_nRecommenderUID = -1;
	}

	readonly Dictionary<int, FriendState> m_dictFriendState = new Dictionary<int, FriendState>();

	void RegisterFriend()
	{
		On(EEventID.eFriendList_REQ, (req, ack) => Put(ack, Infos(Friends(m_acc).m_setFriend)));
		On(EEventID.eFriendListReqByMe_REQ, (req, ack) => Put(ack, Infos(Friends(m_acc).m_setAsked)));
		On(EEventID.eFriendListReqToMe_REQ, (req, ack) => Put(ack, Infos(Others(acc => Friends(acc).m_setAsked.Contains(Uid(m_acc))))));
		On(EEventID.eFriendListRecommend_REQ, (req, ack) => Put(ack, Infos(Others(acc => acc.m_jInfo.m_strNick.Length > 0 && !Related(acc)))));
		On(EEventID.eRecommendUserList_REQ, (req, ack) => Put(ack, Infos(Others(acc => Friends(acc).m_nRecommenderUID == Uid(m_acc)))));
		On(EEventID.eFriendNickSearch_REQ, FriendNickSearch);
		On(EEventID.eFriendReq_REQ, FriendReq);
		On(EEventID.eFriendReqAccept_REQ, (req, ack) => Answered(req, ack, true));
		On(EEventID.eFriendReqReject_REQ, (req, ack) => Answered(req, ack, false));
		On(EEventID.eFriendReqDel_REQ, FriendReqDel);
		On(EEventID.eFriendDel_REQ, FriendDel);
		On(EEventID.eFriendPointSend_REQ, FriendPointSend);
		On(EEventID.eFriendPointSendAll_REQ, FriendPointSendAll);
		On(EEventID.eRecommendUser_REQ, RecommendUser);
	}

	static int Uid(Account acc)
	{
		return acc.m_jInfo.m_nAccountUID;
	}

	FriendState Friends(Account acc)
	{
		FriendState state;
		if (!m_dictFriendState.TryGetValue(Uid(acc), out state))
		{
			m_dictFriendState[Uid(acc)] = state = new FriendState();
		}
		return state;
	}

	/// <summary>The other accounts that match, in uid order.</summary>
	List<int> Others(Predicate<Account> match)
	{
		List<int> listUID = new List<int>();
		foreach (Account acc in m_dictAcc.Values)
		{
			if (acc != m_acc && match(acc))
			{
				listUID.Add(Uid(acc));
			}
		}
		listUID.Sort();
		return listUID;
	}

	/// <summary>Friends, or a request either way.</summary>
	bool Related(Account acc)
	{
		return Friends(m_acc).m_setFriend.Contains(Uid(acc)) || Friends(m_acc).m_setAsked.Contains(Uid(acc)) || Friends(acc).m_setAsked.Contains(Uid(m_acc));
	}

	List<JFriendInfo> Infos(IEnumerable<int> uids)
	{
		List<JFriendInfo> list = new List<JFriendInfo>();
		foreach (int nUID in uids)
		{
			Account acc = AccountOf(nUID);
			if (acc == null)
			{
				continue;
			}
			JAccountInfo j = acc.m_jInfo;
			JUnitInfo jUnit;
			JFriendInfo jFriend = new JFriendInfo();
			jFriend.m_nAccountUID = nUID;
			jFriend.m_nAccountExp = j.m_nExp;
			jFriend.m_strNick = j.m_strNick;
			jFriend.m_sUnitID = j.m_dictUnit.TryGetValue(j.m_nRepresentUnitUID, out jUnit) ? (short)jUnit.m_sUnitID : CDefine.__INVALID_ID;
			jFriend.m_sLastConnectTime = (short)Math.Min((DateTime.Now - acc.m_dtLastLogin).TotalHours, short.MaxValue);
			jFriend.m_nGiftRemainSec = GiftRemainSec(nUID);
			jFriend.m_byFriendCount = (byte)Friends(acc).m_setFriend.Count;
			jFriend.m_strGuildName = acc.m_jGuild == null ? string.Empty : acc.m_jGuild.m_strGuildName;
			jFriend.m_bKakaoReceive = j.m_bKakaoReceive;
			jFriend.m_strFacebookID = j.m_strFacebookID;
			list.Add(jFriend);
		}
		return list;
	}

	/// <summary>Seconds until points can go to that friend again: to midnight when sent today, else 0.</summary>
	int GiftRemainSec(int nFriendUID)
	{
		DateTime dtSent;
		if (!Friends(m_acc).m_dictPointSent.TryGetValue(nFriendUID, out dtSent) || dtSent.Date != DateTime.Today)
		{
			return 0;
		}
		return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
	}

	JError FriendNickSearch(NetFrame req, JEventBuff ack)
	{
		string strNick = req.Get<string>();
		ack.Put(Infos(Others(acc => acc.m_jInfo.m_strNick.Length > 0 && acc.m_jInfo.m_strNick.IndexOf(strNick, StringComparison.OrdinalIgnoreCase) >= 0)));
		return JError.eFRET_OK;
	}

	JError FriendReq(NetFrame req, JEventBuff ack)
	{
		int nUID = req.Get<int>();
		Account acc = AccountOf(nUID);
		if (acc == null || acc == m_acc || Related(acc))
		{
			return Fail("no player " + nUID + " to ask, or already friends or asked");
		}
		if (Friends(m_acc).m_setFriend.Count >= Tables.Static("FriendListMaxCount") || Friends(m_acc).m_setAsked.Count >= Tables.Static("FriendReqMaxCount"))
		{
			return Fail("friend list or requests full");
		}
		Friends(m_acc).m_setAsked.Add(nUID);
		ack.Put(nUID);
		return JError.eFRET_OK;
	}

	/// <summary>Accept or reject a request the other player sent.</summary>
	JError Answered(NetFrame req, JEventBuff ack, bool bAccept)
	{
		int nUID = req.Get<int>();
		Account acc = AccountOf(nUID);
		if (acc == null || !Friends(acc).m_setAsked.Contains(Uid(m_acc)))
		{
			return Fail("no request from " + nUID);
		}
		if (bAccept && (Friends(m_acc).m_setFriend.Count >= Tables.Static("FriendListMaxCount") || Friends(acc).m_setFriend.Count >= Tables.Static("FriendListMaxCount")))
		{
			return Fail("friend list full");
		}
		Friends(acc).m_setAsked.Remove(Uid(m_acc));
		Friends(m_acc).m_setAsked.Remove(nUID);
		if (bAccept)
		{
			Friends(acc).m_setFriend.Add(Uid(m_acc));
			Friends(m_acc).m_setFriend.Add(nUID);
		}
		ack.Put(nUID);
		return JError.eFRET_OK;
	}

	JError FriendReqDel(NetFrame req, JEventBuff ack)
	{
		int nUID = req.Get<int>();
		if (!Friends(m_acc).m_setAsked.Remove(nUID))
		{
			return Fail("no request to " + nUID);
		}
		ack.Put(nUID);
		return JError.eFRET_OK;
	}

	JError FriendDel(NetFrame req, JEventBuff ack)
	{
		int nUID = req.Get<int>();
		FriendState state = Friends(m_acc);
		Account acc = AccountOf(nUID);
		if (acc == null || !state.m_setFriend.Contains(nUID))
		{
			return Fail("not a friend: " + nUID);
		}
		if (state.m_dtDelDay != DateTime.Today)
		{
			state.m_dtDelDay = DateTime.Today;
			state.m_nDelCount = 0;
		}
		if (state.m_nDelCount >= Tables.Static("DayFriendDelCount"))
		{
			Program.Log("[game]   refused: no friend deletes left today");
			return JError.eFRET_FRIEND_DAY_DEL_MAX;
		}
		state.m_nDelCount++;
		state.m_setFriend.Remove(nUID);
		Friends(acc).m_setFriend.Remove(Uid(m_acc));
		ack.Put(nUID);
		return JError.eFRET_OK;
	}

	/// <summary>Sends the day's points to a friend not yet given any today; false when it is not possible.</summary>
	bool SendPoint(int nFriendUID)
	{
		Account acc = AccountOf(nFriendUID);
		if (acc == null || !Friends(m_acc).m_setFriend.Contains(nFriendUID) || GiftRemainSec(nFriendUID) > 0)
		{
			return false;
		}
		Friends(m_acc).m_dictPointSent[nFriendUID] = DateTime.Now;
		Dictionary<string, string> rowSend = Tables.Row("RewardFixed", "PostType", (int)EPostType.eGiftSend);
		Dictionary<string, string> rowGift = Tables.Row("RewardFixed", "PostType", (int)EPostType.eGift);
		m_acc.Add((EMoneyType)Tables.Int(rowSend, "Reward"), Tables.Int(rowSend, "Value"));
		acc.AddPost(EPostType.eGift, m_acc.m_jInfo.m_strNick, (EMoneyType)Tables.Int(rowGift, "Reward"), Tables.Int(rowGift, "Value"));
		return true;
	}

	JError FriendPointSend(NetFrame req, JEventBuff ack)
	{
		int nUID = req.Get<int>();
		req.Get<bool>();
		if (!SendPoint(nUID))
		{
			return Fail("points already sent today to " + nUID + ", or not a friend");
		}
		ack.Put(m_acc.m_jInfo.m_sFriendPoint).Put(nUID).Put(GiftRemainSec(nUID));
		return JError.eFRET_OK;
	}

	JError FriendPointSendAll(NetFrame req, JEventBuff ack)
	{
		Dictionary<int, int> dictSent = new Dictionary<int, int>();
		foreach (int nUID in new List<int>(Friends(m_acc).m_setFriend))
		{
			if (SendPoint(nUID))
			{
				dictSent[nUID] = GiftRemainSec(nUID);
			}
		}
		if (dictSent.Count == 0)
		{
			return Fail("no friend left to send points to today");
		}
		ack.Put(m_acc.m_jInfo.m_sFriendPoint).Put(dictSent);
		return JError.eFRET_OK;
	}

	JError RecommendUser(NetFrame req, JEventBuff ack)
	{
		string strNick = req.Get<string>();
		List<int> listUID = Others(acc => acc.m_jInfo.m_strNick == strNick);
		FriendState state = Friends(m_acc);
		if (listUID.Count == 0 || state.m_nRecommenderUID != -1 || Others(acc => Friends(acc).m_nRecommenderUID == listUID[0]).Count >= Tables.Static("RecommendMaxCount"))
		{
			return Fail("no recommender " + strNick + ", one already named, or theirs full");
		}
		state.m_nRecommenderUID = listUID[0];
		ack.Put(m_acc.Add(EMoneyType.eCubic, Tables.Static("RecommendCubic")));
		return JError.eFRET_OK;
	}
}
