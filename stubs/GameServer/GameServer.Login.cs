// Stand-in for the game server: login and account requests (id/password and SDK logins, account
// creation, nickname, options, tutorial and story marks), dynamic data, home checks, notices,
// achievements and events.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

partial class GameServer
{
	const byte WORLD_UID = 1;
	static readonly HashSet<string> s_setNick = new HashSet<string>();
	static readonly DateTime s_dtStart = DateTime.Now;
	readonly string m_strNotice = "NumNotice<1>Filter<" + BundleHelper.GetStoreFullName() + ">Category<0>Date<" + DateTime.Now.ToString("yyyy.MM.dd")
		+ ">Title<Stand-in server>Contents<Stand-in game server started " + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + ".>NumBanner<1>Filter<"
		+ BundleHelper.GetStoreFullName() + ">Img<" + new Uri(new Uri(BundleHelper.GetCorePath()), "/banner/1.png") + ">Link<Gold spender event>Contents<Spend 1000 gold, get 10 cubic.>";

	void RegisterLogin()
	{
		On(EEventID.ePreAccountLogin_REQ, PreAccountLogin);
		On(EEventID.eAccountLogin_REQ, AccountLogin);
		On(EEventID.eWeldatoAccountCreate_REQ, WeldatoAccountCreate);
		On(EEventID.eWeldatoPasswordFind_REQ, WeldatoPasswordFind);
		On(EEventID.eDeviceConfirm_REQ, (req, ack) => JError.eFRET_OK);
		m_setNoLogin.UnionWith(new[] { EEventID.ePreAccountLogin_REQ, EEventID.eAccountLogin_REQ, EEventID.eWeldatoAccountCreate_REQ,
			EEventID.eWeldatoPasswordFind_REQ, EEventID.eDeviceConfirm_REQ });

		On(EEventID.eAccountNickCreate_REQ, AccountNickCreate);
		On(EEventID.eAccountUnregister_REQ, (req, ack) => { m_dictAcc.Remove(m_acc.m_strLoginID); m_acc = null; return JError.eFRET_OK; });
		On(EEventID.eTutoUpdate_REQ, (req, ack) => { m_acc.m_jInfo.m_nTutoHistory = req.Get<long>(); return JError.eFRET_OK; });
		On(EEventID.eTutoComplete_REQ, TutoComplete);
		On(EEventID.eStoryUpdate_REQ, (req, ack) => { ack.Put(m_acc.m_jInfo.m_nStoryHistory = req.Get<int>()); return JError.eFRET_OK; });
		On(EEventID.eChangeUserOption_REQ, (req, ack) => { ack.Put(m_acc.m_jInfo.m_bPushMsg = req.Get<bool>()); return JError.eFRET_OK; });
		On(EEventID.eKakaoReceiveOptionChange_REQ, (req, ack) => { ack.Put(m_acc.m_jInfo.m_bKakaoReceive = req.Get<bool>()); return JError.eFRET_OK; });
		On(EEventID.eReviewReward_REQ, ReviewReward);
		On(EEventID.eFacebookConnect_REQ, FacebookConnect);
		On(EEventID.eFacebookLogout_REQ, (req, ack) => { m_acc.m_jInfo.m_strFacebookID = string.Empty; return JError.eFRET_OK; });
		On(EEventID.eFacebookLikeReward_REQ, FacebookLikeReward);
		On(EEventID.eDynamicDataUpdate_REQ, DynamicDataUpdate);
		On(EEventID.eHomeNewCheck_REQ, HomeNewCheck);
		On(EEventID.eNewNoticeGet_REQ, (req, ack) => { ack.Put(m_acc.m_strNoticeSeen = m_strNotice); return JError.eFRET_OK; });
		On(EEventID.eAchieveList_REQ, AchieveList);
		On(EEventID.eAchieveGetReward_REQ, AchieveGetReward);
		On(EEventID.eEventList_REQ, (req, ack) => { ack.Put(Events()); return JError.eFRET_OK; });
		On(EEventID.eEventRewardReceipt_REQ, EventRewardReceipt);
	}

	/// <summary>
	/// The goal events the server runs (the stand-in runs one, for 30 days from its start): spend gold
	/// for a cubic reward; progress is the gold the account has paid.
	/// </summary>
	List<JEventGoalInfo> Events()
	{
		JEventGoalInfo jEvent = new JEventGoalInfo();
		jEvent.m_nEventUID = 1;
		jEvent.m_byGoalType = (byte)EEventGoalType.eEventAccrueConsumeGold;
		jEvent.m_fGoalValue = 1000;
		jEvent.m_strTitle = "Gold spender";
		jEvent.m_dtStart = s_dtStart.Date;
		jEvent.m_dtFinish = jEvent.m_dtStart.AddDays(30);
		jEvent.m_byRewardType1 = (byte)EMoneyType.eCubic;
		jEvent.m_nRewardValue1 = 10;
		jEvent.m_byRewardType2 = jEvent.m_byRewardType3 = 100;
		int nSpent;
		m_acc.m_dictSpent.TryGetValue(EMoneyType.eGold, out nSpent);
		jEvent.m_fMyGoalValue = nSpent;
		jEvent.m_bReward = m_acc.m_setEventReceipt.Contains(jEvent.m_nEventUID);
		return new List<JEventGoalInfo> { jEvent };
	}

	JError EventRewardReceipt(NetFrame req, JEventBuff ack)
	{
		int nEventUID = req.Get<int>();
		JEventGoalInfo jEvent = Events().Find(e => e.m_nEventUID == nEventUID);
		if (jEvent == null || jEvent.m_bReward || jEvent.m_fMyGoalValue < jEvent.m_fGoalValue)
		{
			return Fail("event " + nEventUID + " unknown, not reached or already received");
		}
		m_acc.m_setEventReceipt.Add(nEventUID);
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		m_acc.Give((EMoneyType)jEvent.m_byRewardType1, jEvent.m_nRewardValue1, drop);
		ack.Put(nEventUID).Put(drop.m_listDropMoney);
		return JError.eFRET_OK;
	}

	static bool IsIdLogin(byte byLoginType)
	{
		return byLoginType == WeldatoLoginSystem.LOGIN_TYPE_NONE || byLoginType == WeldatoLoginSystem.LOGIN_TYPE_WELDATO;
	}

	JError PreAccountLogin(NetFrame req, JEventBuff ack)
	{
		string strMail = req.Get<string>();
		string strPass = req.Get<string>();
		string strFacebookID = req.Get<string>();
		byte byLoginType = req.Get<byte>();
		ack.Put(WORLD_UID).Put(strMail).Put(strPass).Put(strFacebookID).Put(byLoginType).Put(false);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Id/password logins need the account made by WeldatoAccountCreate and its password; SDK
	/// logins (Facebook by its id, the others by the player id) sign in to the account of that id
	/// or make a new one, which replaces an account of that id made by another login type.
	/// </summary>
	JError AccountLogin(NetFrame req, JEventBuff ack)
	{
		string strMail = req.Get<string>();
		string strPass = req.Get<string>();
		string strFacebookID = req.Get<string>();
		byte byLoginType = req.Get<byte>();
		if (IsIdLogin(byLoginType))
		{
			if (!m_dictAcc.TryGetValue(strMail, out m_acc))
			{
				return Fail("no account " + strMail);
			}
			if (m_acc.m_strPassword != strPass)
			{
				return Fail("wrong password for " + strMail);
			}
		}
		else
		{
			string strID = byLoginType == WeldatoLoginSystem.LOGIN_TYPE_FACEBOOK ? strFacebookID : strMail;
			if (string.IsNullOrEmpty(strID))
			{
				return Fail("empty login id");
			}
			if (!m_dictAcc.TryGetValue(strID, out m_acc) || m_acc.m_byLoginType != byLoginType)
			{
				m_acc = m_dictAcc[strID] = Account.Create(strID, string.Empty, byLoginType);
				m_acc.m_jInfo.m_strFacebookID = strFacebookID;
				Program.Log("[game]   new account " + m_acc.m_jInfo.m_nAccountUID + " for " + strID);
			}
		}
		JAccountInfo j = m_acc.m_jInfo;
		j.m_sAuthCode = (short)(1 + Tables.Rand(short.MaxValue - 1));
		GuildDynamic(m_acc);
		Attend();
		m_acc.m_dtLastLogin = DateTime.Now;
		ack.Put(j).Put(j.m_strNick.Length > 0);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// The first login of a day counts an attendance day of the ten-day calendar and posts that day's
	/// xls.RewardAttend reward; the lobby shows the calendar for it unless the login goes to the intro
	/// (no nick yet).
	/// </summary>
	void Attend()
	{
		JAccountInfo j = m_acc.m_jInfo;
		j.m_bAttendView = false;
		if (m_acc.m_dtLastAttend == DateTime.Today)
		{
			return;
		}
		m_acc.m_dtLastAttend = DateTime.Today;
		j.m_byAttendDay = (byte)(j.m_byAttendDay % 10 + 1);
		j.m_bAttendView = j.m_strNick.Length > 0;
		Dictionary<string, string> row = Tables.Row("RewardAttend", "AttendDay", j.m_byAttendDay);
		if (row != null)
		{
			m_acc.AddPost(EPostType.eAttend, string.Empty, (EMoneyType)Tables.Int(row, "Reward"), Tables.Int(row, "Value"));
		}
	}

	JError WeldatoAccountCreate(NetFrame req, JEventBuff ack)
	{
		string strMail = req.Get<string>();
		string strPass = req.Get<string>();
		if (strMail.Length == 0 || strPass.Length == 0)
		{
			return Fail("empty id or password");
		}
		if (m_dictAcc.ContainsKey(strMail))
		{
			return Fail("id taken: " + strMail);
		}
		m_acc = m_dictAcc[strMail] = Account.Create(strMail, strPass, WeldatoLoginSystem.LOGIN_TYPE_WELDATO);
		Program.Log("[game]   new account " + m_acc.m_jInfo.m_nAccountUID + " for " + strMail);
		ack.Put(strMail).Put(strPass);
		return JError.eFRET_OK;
	}

	JError WeldatoPasswordFind(NetFrame req, JEventBuff ack)
	{
		string strMail = req.Get<string>();
		return m_dictAcc.ContainsKey(strMail) ? JError.eFRET_OK : Fail("no account " + strMail);
	}

	JError AccountNickCreate(NetFrame req, JEventBuff ack)
	{
		string strNick = req.Get<string>().Trim();
		if (strNick.Length == 0)
		{
			return Fail("empty nickname");
		}
		if (s_setNick.Contains(strNick))
		{
			return Fail("nickname taken: " + strNick);
		}
		s_setNick.Remove(m_acc.m_jInfo.m_strNick);
		s_setNick.Add(strNick);
		m_acc.m_jInfo.m_strNick = strNick;
		ack.Put(strNick);
		return JError.eFRET_OK;
	}

	JError TutoComplete(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("RewardFixed", "PostType", (int)EPostType.eTutoComplete);
		if (row != null)
		{
			m_acc.AddPost(EPostType.eTutoComplete, string.Empty, (EMoneyType)Tables.Int(row, "Reward"), Tables.Int(row, "Value"));
		}
		return JError.eFRET_OK;
	}

	JError ReviewReward(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("RewardFixed", "PostType", (int)EPostType.eReview);
		if (m_acc.m_dictGoalValue.ContainsKey(-1))
		{
			return Fail("review reward already given");
		}
		m_acc.m_dictGoalValue[-1] = 1;
		if (row != null)
		{
			m_acc.Give((EMoneyType)Tables.Int(row, "Reward"), Tables.Int(row, "Value"), new JIntergrateDropInfo());
		}
		ack.Put((int)m_acc.m_jInfo.m_nCubic);
		return JError.eFRET_OK;
	}

	JError FacebookConnect(NetFrame req, JEventBuff ack)
	{
		string strFacebookID = req.Get<string>();
		m_acc.m_jInfo.m_strFacebookID = strFacebookID;
		ack.Put(strFacebookID).Put(false);
		return JError.eFRET_OK;
	}

	JError FacebookLikeReward(NetFrame req, JEventBuff ack)
	{
		Dictionary<string, string> row = Tables.Row("Shop", "ProductID", req.Get<string>());
		if (m_acc.m_jInfo.m_bFBReward || row == null)
		{
			return Fail("no like reward");
		}
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		m_acc.Give((EMoneyType)Tables.Int(row, "ProductType"), Tables.Int(row, "ProductValue"), drop);
		if (drop.m_listUnitInfo.Count == 0)
		{
			return Fail("like reward is no unit");
		}
		m_acc.m_jInfo.m_bFBReward = true;
		ack.Put(drop.m_listUnitInfo[0]);
		return JError.eFRET_OK;
	}

	JError DynamicDataUpdate(NetFrame req, JEventBuff ack)
	{
		JAccountInfo j = m_acc.m_jInfo;
		GuildDynamic(m_acc);
		ack.Put((short)j.m_sAdvCompass).Put(j.m_nFastBattleRemainTime).Put(j.m_jGuildInfo).Put(j.m_nAdvRemainTime).Put(j.m_listSaleInfo);
		return JError.eFRET_OK;
	}

	JError HomeNewCheck(NetFrame req, JEventBuff ack)
	{
		JAccountInfo j = m_acc.m_jInfo;
		bool bDailyCubicToday = m_acc.m_dtLastDailyCubic.Date == DateTime.Today;
		bool bNewReqFriend = Others(acc => Friends(acc).m_setAsked.Contains(Uid(m_acc))).Count > 0;
		ack.Put(m_acc.m_listPost.Count > 0).Put(bNewReqFriend).Put(m_acc.m_listPost.Exists(IsCoupon)).Put(m_acc.m_jGuild != null).Put(true)
			.Put(j.m_byRemainDay).Put(bDailyCubicToday).Put(m_acc.m_strNoticeSeen != m_strNotice);
		return JError.eFRET_OK;
	}

	/// <summary>
	/// Achievement progress by goal type: the server counts adventure gold (0), unit upgrades (2) and
	/// PVP battles (9); steps already rewarded come from the account. The step is the one in progress
	/// (after the last reached or rewarded one, at most the last step).
	/// </summary>
	JError AchieveList(NetFrame req, JEventBuff ack)
	{
		Dictionary<short, JAchieveInfo> dictList = new Dictionary<short, JAchieveInfo>();
		Dictionary<short, byte> dictDone = m_acc.AchieveSteps();
		foreach (Dictionary<string, string> row in Tables.Sheet("Achieve"))
		{
			short sID = (short)Tables.Int(row, "AchieveID");
			if (dictList.ContainsKey(sID))
			{
				continue;
			}
			JAchieveInfo jInfo = new JAchieveInfo();
			byte byRewardStep;
			m_acc.m_dictAchieveRewardStep.TryGetValue(sID, out byRewardStep);
			m_acc.m_dictGoalValue.TryGetValue(Tables.Int(row, "GoalType"), out jInfo.m_nCurValue);
			jInfo.m_byRewardStep = byRewardStep;
			byte byDone;
			dictDone.TryGetValue(sID, out byDone);
			jInfo.m_byStep = (byte)Math.Min(Math.Max(byDone, byRewardStep) + 1, Tables.Rows("Achieve", "AchieveID", sID).Count);
			dictList[sID] = jInfo;
		}
		ack.Put(dictList);
		return JError.eFRET_OK;
	}

	JError AchieveGetReward(NetFrame req, JEventBuff ack)
	{
		short sID = req.Get<short>();
		byte byRewardStep;
		m_acc.m_dictAchieveRewardStep.TryGetValue(sID, out byRewardStep);
		Dictionary<string, string> row = null;
		foreach (Dictionary<string, string> rowStep in Tables.Rows("Achieve", "AchieveID", sID))
		{
			if (Tables.Int(rowStep, "Step") == byRewardStep + 1)
			{
				row = rowStep;
			}
		}
		int nValue;
		m_acc.m_dictGoalValue.TryGetValue(Tables.Int(row, "GoalType"), out nValue);
		if (row == null || nValue < Tables.Int(row, "GoalValue"))
		{
			return Fail("achievement " + sID + " step " + (byRewardStep + 1) + " not reached");
		}
		m_acc.m_dictAchieveRewardStep[sID] = (byte)(byRewardStep + 1);
		JIntergrateDropInfo drop = new JIntergrateDropInfo();
		EMoneyType eType1 = (EMoneyType)Tables.Int(row, "MoneyType1");
		EMoneyType eType2 = (EMoneyType)Tables.Int(row, "MoneyType2", (int)EMoneyType.eMax);
		int nValue1 = Tables.Int(row, "MoneyValue1");
		int nValue2 = Tables.Int(row, "MoneyValue2");
		int nCur1 = m_acc.Give(eType1, nValue1, drop);
		int nCur2 = nValue2 > 0 ? m_acc.Give(eType2, nValue2, drop) : 0;
		if (nValue2 <= 0)
		{
			eType2 = EMoneyType.eMax;
		}
		drop.m_listEvlStone.RemoveAll(s => EMoneyType.eRedStone + (int)s.m_eAttr == eType1 || EMoneyType.eRedStone + (int)s.m_eAttr == eType2);
		ack.Put(sID).Put((byte)(byRewardStep + 1)).Put(eType1).Put(nValue1).Put(nCur1).Put(eType2).Put(nValue2).Put(nCur2)
			.Put(drop.m_listUnitInfo).Put(drop.m_listItemInfo).Put(drop.m_listEvlStone);
		return JError.eFRET_OK;
	}
}
