// Stand-in for the game server: posts, friends, visits, recommendations, Facebook friends
// (friends: GameServer.Friend.cs; the guild and the guild raid: GameServer.Guild.cs).
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	void RegisterSocial()
	{
		On(EEventID.ePostList_REQ, (req, ack) => { ack.Put(m_acc.m_listPost); return JError.eFRET_OK; });
		On(EEventID.ePostListReceipt_REQ, PostListReceipt);
		On(EEventID.ePostListReceiptAll_REQ, PostListReceiptAll);
		On(EEventID.ePostCouponPay_REQ, PostCouponPay);
		On(EEventID.ePostUnitSelect_REQ, PostUnitSelect);

		RegisterFriend();
		On(EEventID.eFacebookFriendList_REQ, (req, ack) => { req.Get<List<string>>(); ack.Put(new List<JFriendInfo>()); return JError.eFRET_OK; });
		On(EEventID.eVisit_REQ, Visit);
		On(EEventID.eInviteKakaoCount_REQ, (req, ack) => { ack.Put((byte)0); return JError.eFRET_OK; });

		RegisterGuild();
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

	/// <summary>Any account can be visited: its units, party 0, costumes and level.</summary>
	JError Visit(NetFrame req, JEventBuff ack)
	{
		Account acc = AccountOf(req.Get<int>());
		Dictionary<long, JUnitDequeInfo> dictParty;
		if (acc == null)
		{
			return Fail("no such player");
		}
		acc.m_jInfo.m_dictDequeUnit.TryGetValue(0, out dictParty);
		ack.Put(new List<JUnitInfo>(acc.m_jInfo.m_dictUnit.Values)).Put(new List<JUnitDequeInfo>((dictParty ?? new Dictionary<long, JUnitDequeInfo>()).Values))
			.Put(acc.m_jInfo.m_dicCostumeEquip).Put((byte)acc.AccountLevel());
		return JError.eFRET_OK;
	}
}
