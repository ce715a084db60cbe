/*
 * Handles server replies and sends client requests for shop purchases, unit and item changes,
 * dungeons, the challenge mode, login, Facebook features and friends. Each _ACK handler reads its
 * payload with Get in the order the server wrote it. It then updates the shared account state in
 * Info, the player prefs and any page or popup that is open, checking each page reference for null
 * first. Each _REQ method builds a JEvent with its ID, Puts its fields in a fixed order and hands
 * it to PushSendEvt. Several handlers chain into further requests or open scenes.
 */
using UnityEngine;
using System.Collections.Generic;

using JEvtSys;
using JClass;

namespace JNetSys
{
	internal partial class JNetClient : UtilSys.JEvtMapper
	{
		protected JEvtSys.JError OnSweepItemBuy_ACK(JEvtSys.JEvent jEvt)
		{
			int nCost = 0;
			short sRefreshSweepCount = 0;
			// Payload: an int, then a short, read in that order.
			jEvt.Read().Get(ref nCost).Get(ref sRefreshSweepCount);
			if (AndroidGooglePlus.Obj.IsValid())
			{ //google+
				// Spend tracking: the held m_nCubic minus the received value, floored at 0, is
				// added to a running total kept in PlayerPrefs. For example, 500 held and 350
				// received adds 150. This runs before RefreshCubic is called.
				int nDiffCubic = (int)Info.jAccountInfo.m_nCubic - nCost;
				if (nDiffCubic < 0) nDiffCubic = 0;
				int nAccCubic = PlayerPrefs.GetInt("google_ach_spend_cubic", 0) + nDiffCubic;

				PlayerPrefs.SetInt("google_ach_spend_cubic", nAccCubic);
				
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, nAccCubic);
			}
            GUIMgr.single.RefreshCubic(nCost);
            
			// The sweep count is replaced by the server's value, not incremented.
			Info.jAccountInfo.m_sSweep = sRefreshSweepCount;
			// The product name held in Info.shop_buying goes into the message and is then cleared.
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
            Info.shop_buying = string.Empty;
            return JEvtSys.JError.eFRET_OK;
		}

        /// <summary>
        /// 유닛 조각 합성 응답 처리
        /// </summary>
        protected JEvtSys.JError OnFragmentUnitCall_ACK (JEvtSys.JEvent jEvt)
        {
            byte fragmentID = 41;                       // 99%는 이 조각만 이기 때문에 이것만 해주자!

            short fragmentCount = 0;
            // Filled in place by Get through its public fields.
            JUnitInfo resultUnit = new JUnitInfo();

            jEvt.Read().Get ( ref fragmentCount )
                       .Get ( ref resultUnit );

            UnityEngine.Debug.Log ("CurFragmentCnt: " + fragmentCount + ", ResultUnit: " + resultUnit.m_sUnitID );

            // 유저 정보 갱신
            if ( Info.jAccountInfo.m_dicFragmentCount.ContainsKey(fragmentID) )
                Info.jAccountInfo.m_dicFragmentCount[fragmentID]  = fragmentCount;
            
            // 보유 조각 갱신
            if ( Info.puFragmentInfo != null )
                Info.puFragmentInfo.RefreshFragmentCount();
            
            // Dictionary.Add throws if the account already holds this unit UID, which stops the
            // handler before the popup opens.
            Info.jAccountInfo.m_dictUnit.Add(resultUnit.m_nUnitUID, resultUnit);
            // Cleared first so the queue holds only this unit when PopupBuyUnit opens.
            Info.m_qUnitShowMsgBox.Clear();
            Info.m_qUnitShowMsgBox.Enqueue(resultUnit);

            SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");
            short unitID = (short)resultUnit.m_sUnitID;
            // A first-time unit gets a book entry of false; existing entries keep their value.
            if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitID))
            {
                Info.jAccountInfo.m_dictUnitBook.Add(unitID, false);
            }

            // An open selector is only flagged here, not closed.
            if (Info.puUnitSelector)
                Info.puUnitSelector.reserveClose = true;

            return JError.eFRET_OK;
        }

        protected JEvtSys.JError OnPostUnitSelect_ACK(JEvtSys.JEvent jEvt)
        {
            long nPostUID = -1;
            JUnitInfo jUnitInfo = new JUnitInfo();
            // Payload: the post UID, then the unit.
            jEvt.Read().Get(ref nPostUID)
            .Get(ref jUnitInfo);
            
            // The post leaves an open list by its UID before the unit is added to the account.
            if (Info.puPostList)
                Info.puPostList.RemoveItem(nPostUID);
            
            Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
			Info.m_qUnitShowMsgBox.Clear();
			Info.m_qUnitShowMsgBox.Enqueue(jUnitInfo);
			
			SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");
			short unitID = (short)jUnitInfo.m_sUnitID;
			if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitID))
			{
				Info.jAccountInfo.m_dictUnitBook.Add(unitID, false);
			}
			if (Info.puUnitSelector)
			{
				// An open selector has both flags set: post receiving off, close reserved.
				Info.puUnitSelector.isPostReceive = false;
				Info.puUnitSelector.reserveClose = true;
			}
            return JEvtSys.JError.eFRET_OK;
        }
		
		protected JEvtSys.JError OnEliteDungeonBuy_ACK(JEvtSys.JEvent jEvt)
		{
			JClass.EMoneyType buyMoneyType = JClass.EMoneyType.eMax;
			int nRefreshMoney = 0;
			// The day's maximum is only a starting value; Get overwrites it, since every field is
			// read from the payload.
			byte byRefreshBuyCount = JData.Settings.m_jDictStaticInfo.m_byDayEliteDunMaxBuy;
			jEvt.Read().Get(ref buyMoneyType)
			.Get(ref nRefreshMoney)
			.Get(ref byRefreshBuyCount);
			
			Debug.Log("Current Elite DungeonBuy Count: " + byRefreshBuyCount);
			
			// The buy count comes from the server, and the day's clear count restarts at 0.
			Info.jAccountInfo.m_byEliteBuyCount = byRefreshBuyCount;
			Info.jAccountInfo.m_byEliteDunClearCount = 0;
			
			if (buyMoneyType == JClass.EMoneyType.eCubic)
			{ // Google+
				// Same spend tracking as the sweep purchase, but only for cubic payments, and
				// computed before SetMoney is called.
				int nDiffCubic = (int)Info.jAccountInfo.m_nCubic - nRefreshMoney;
				if (nDiffCubic < 0) nDiffCubic = 0;
				int nAccCubic = PlayerPrefs.GetInt("google_ach_spend_cubic", 0) + nDiffCubic;

				PlayerPrefs.SetInt("google_ach_spend_cubic", nAccCubic);
				
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, nAccCubic);
			}
            
            Info.SetMoney(buyMoneyType, nRefreshMoney);
            
            // Open pages redraw from the updated account fields.
            if (Info.pgPVEList != null)
				Info.pgPVEList.RefreshEliteClearCount();
			
			if (Info.pgShop != null)
				Info.pgShop.RefreshBuyInfo();
				
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnNewNoticeGet_ACK(JEvtSys.JEvent jEvt)
		{
			string m_strNotice = string.Empty;
			jEvt.Read().Get(ref m_strNotice);
			Info.InitNotice(m_strNotice);
			
			// Both the option popup's waiting flag and the global sent flag are cleared once the
			// notice arrives.
			if (Info.puOption != null)
				Info.puOption.newNoticeWaiting = false;
			
			Info.newNoticeSendREQ = false;
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnDunChallengeLvSelect_ACK(JEvtSys.JEvent jEvt)
		{
			byte byChallengeDunLv = 0;
			jEvt.Read().Get(ref byChallengeDunLv);
			
			// The chosen level is stored and marked as selected, the popup closes, and the
			// challenge list is requested at once.
			Info.jAccountInfo.m_byDunChallLv = byChallengeDunLv;
			Info.jAccountInfo.m_bDunChallSelect = true;
			
            SceneSys.JPage.obj.ClosePopup();
            
            Obj.DunChallengeList_REQ();
			
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnDunChallengeList_ACK(JEvtSys.JEvent jEvt)
		{
			Dictionary<long, JClass.JChallengeUnitInfo> dictUnitInfo = new Dictionary<long, JClass.JChallengeUnitInfo>();
			Dictionary<short, JClass.JChallengeMonInfo> dictMonInfo = new Dictionary<short, JClass.JChallengeMonInfo>();
			// Both dictionaries are read from the payload; with no open challenge page the data is
			// dropped.
			jEvt.Read().Get(ref dictUnitInfo)
			.Get(ref dictMonInfo);
			
			if (Info.pgChallenge != null)
				Info.pgChallenge.SetChallengeInfo(dictUnitInfo, dictMonInfo);
			
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnDunChallengeStart_ACK(JEvtSys.JEvent jEvt)
		{
            JClass.JChallengeMonInfo jMonInfo = new JClass.JChallengeMonInfo();
            jEvt.Read().Get(ref jMonInfo);
            
			// Marks the coming battle as not PvP and stores its monster before the Battle scene
			// opens; an open page's start button is disabled first.
			Info.is_pvp = false;
            Info.m_jChallengeMonInfo = jMonInfo;
			if (Info.pgChallenge != null)
				Info.pgChallenge.SetStartBtnEnable(false);

            SceneSys.SceneMgr.single.OpenScene("Battle");

            return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnDunChallengeFinish_ACK(JEvtSys.JEvent jEvt)
		{
			Dictionary<long, JClass.JChallengeUnitInfo> dictTopInfo = new Dictionary<long, JClass.JChallengeUnitInfo>();
			JClass.JChallengeMonInfo jMonInfo = new JClass.JChallengeMonInfo();
			jEvt.Read().Get(ref dictTopInfo)
			.Get(ref jMonInfo);
			
            SceneSys.JPage.obj.CloseChatBox();
			
			// The result popup is created now, handed to World as resultPage and hidden, so it
			// already exists when it is needed.
			PopupChallengeResult popupResult = (PopupChallengeResult)SceneSys.JPage.obj.OpenPopup("PopupChallengeResult");
			popupResult.SetInfo(dictTopInfo, jMonInfo);
			WorldSys.World.single.resultPage = popupResult;
			popupResult.gameObject.SetActive(false);
			
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnDunChallengeGetReward_ACK(JEvtSys.JEvent jEvt)
		{
			short sChallengeMonID = -1;
			int nGetCubic = 0;
			JClass.JIntergrateDropInfo jDropInfo = new JIntergrateDropInfo();
			jEvt.Read().Get(ref sChallengeMonID)
			.Get(ref nGetCubic)
			.Get(ref jDropInfo);
			
			// An open page marks this monster's reward as taken before the reward popup opens with
			// the cubic amount and drops.
			if (Info.pgChallenge != null)
				Info.pgChallenge.ChangeGetReward(sChallengeMonID);
			
			PopupChallengeReward popupReward = (PopupChallengeReward)SceneSys.JPage.obj.OpenPopup("PopupChallengeReward");
			popupReward.SetInfo(nGetCubic, sChallengeMonID, jDropInfo);
			
			return JEvtSys.JError.eFRET_OK;
		}

		protected JEvtSys.JError OnPreAccountLogin_ACK(JEvtSys.JEvent jEvt)
		{
			byte byEnableForceUpdate = 0;
			string strMail = string.Empty;
			string strPassword = string.Empty;
			string strFacebookID = string.Empty;
			byte byServerUID = 0;
			bool bGoFacebook = false;
			// Read order: server group UID, mail, password, Facebook ID, login type byte, then the
			// Facebook flag.
			jEvt.Read().Get(ref byServerUID)
			.Get(ref strMail)
			.Get(ref strPassword)
			.Get(ref strFacebookID)
			.Get(ref byEnableForceUpdate)
			.Get(ref bGoFacebook);

			// select server
			if (byServerUID == 0) byServerUID = Info._byRecommendServerUID;
			// A group UID of 0 was replaced by the recommended group on the line above. A UID with
			// no group falls back to SetRandomServerSelect; otherwise one server of the group is
			// picked at random.
			List<Info.ServerInfo> listServer;
			if (!Info._dictServers.TryGetValue(byServerUID, out listServer))
			{
				Debug.LogError("Cannot found byServerUID server-group UID : " + Info._byRecommendServerUID + "|" + byServerUID + "|" +Info._dictServers.Count);
				SetRandomServerSelect();
			}
			else
			{
				System.Random rand = new System.Random();
				int nRandomServerPick = rand.Next(listServer.Count);
				if (nRandomServerPick < 0 || nRandomServerPick >= listServer.Count) nRandomServerPick = 0;
				SetServerIPPort(listServer[nRandomServerPick].ip, listServer[nRandomServerPick].port);
			}
            
			// Becomes false only when a Facebook login must finish first; in that case this
			// handler sends no login request.
			bool login_req = true;
			
			Info.change_scene_usa = false;

			// For login type 6, the received mail and password are stored in PlayerPrefs under the
			// guest login keys.
			if (byEnableForceUpdate == 6)
			{
				PlayerPrefs.SetString("GuestLoginMail", strMail);
				PlayerPrefs.SetString("GuestLoginPass", strPassword);
			}

			// If Facebook is wanted, an existing session supplies the user ID with last login type
			// 2; without a session, the Facebook login starts and this request is skipped. If it
			// is not wanted, an open Facebook session is logged out.
			if (bGoFacebook)
			{
				if (FB.IsLoggedIn)
				{
					WeldatoLoginSystem.Obj.m_nLastLoginType = 2;
					strFacebookID = FB.UserId;
				}
				else
				{
					login_req = false;
					ExternalFBMgr.obj.game_login = true;
					ExternalFBMgr.obj.FacebookLogin();
				}
			}
			else if (FB.IsLoggedIn)
			{
				FB.Logout();
			}
			
			// The chosen group UID is stored even when the login request is deferred.
			Info.DBUID = byServerUID;
			// The received type byte is passed on as the login type.
			if (login_req) AccountLogin_REQ(strMail, strPassword, strFacebookID, byEnableForceUpdate);
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnFacebookLikeReward_ACK(JEvtSys.JEvent jEvt)
		{
			JClass.JUnitInfo jUnitInfo = new JClass.JUnitInfo();
			jEvt.Read().Get(ref jUnitInfo);
			
			// The reward flag is set before the unit is added, so it stays set even if Add throws
			// on a repeated unit UID.
			Info.jAccountInfo.m_bFBReward = true;
			
			Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
			
			if (Info.pgShop != null)
				Info.pgShop.Refresh();
			
			Info.m_qUnitShowMsgBox.Clear();
			Info.m_qUnitShowMsgBox.Enqueue(jUnitInfo);
			
			SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");
			short unitID = (short)jUnitInfo.m_sUnitID;
			if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitID))
			{
				Info.jAccountInfo.m_dictUnitBook.Add(unitID, false);
			}
			
			MATSDK.MATBinding.MeasureEvent("Like_Facebook_Page");

			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnFacebookConnect_ACK(JEvtSys.JEvent jEvt)
		{
			string strFacebookID = string.Empty;
			bool bChange = false;
			// Payload: the account's Facebook ID, then whether the account changed.
			jEvt.Read().Get(ref strFacebookID).Get(ref bChange);
			Info.jAccountInfo.m_strFacebookID = strFacebookID;
			// A changed account restarts through logout on the AndroidGooglePlus path, or straight
			// into the Login scene otherwise. An unchanged account runs the pending Facebook
			// action for the current scene.
			if(bChange)
			{
				SceneSys.JPage.obj.PopupWait();
				if (AndroidGooglePlus.Obj.IsValid())
				{ //google+
					Info.google_logout = true;
					Info.change_scene_usa = true;
					AndroidGooglePlus.Obj.Logout();
				}
				else
				{
					// The loading state is deleted and one loading pass is skipped before the
					// Login scene opens.
					LoadingState.DeleteSingle();
					Info.pass_loading_onetime = true;
					SceneSys.SceneMgr.single.OpenScene("Login");
				}
			}
			else
			{
				// In the shop the like runs only if one was asked for; in the friend scene the
				// friend list is fetched. Other scenes do nothing.
				if (SceneSys.SceneMgr.single.GetState() == SceneSys.SceneMgr.EState.Shop)
				{
					if (ExternalFBMgr.obj.call_like)
						ExternalFBMgr.obj.FacebookLike();
				}
				else if (SceneSys.SceneMgr.single.GetState() == SceneSys.SceneMgr.EState.Friend)
				{
					ExternalFBMgr.obj.FacebookFriendList();
				}
			}
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnFacebookFriendList_ACK(JEvtSys.JEvent jEvt)
		{
            List<JClass.JFriendInfo> listFriend = new List<JFriendInfo>();
			jEvt.Read().Get(ref listFriend);
			
			// The list reaches the page only if the page is open.
			if (Info.pgFriendList != null)
				Info.pgFriendList.RefreshGameFriendList(listFriend);
			
			return JEvtSys.JError.eFRET_OK;
		}
		
		protected JEvtSys.JError OnFacebookLogout_ACK(JEvtSys.JEvent jEvt)
		{
			FB.Logout();
			if (Info.pgFriendList != null)
				Info.pgFriendList.OnFacebookLogout();
			return JEvtSys.JError.eFRET_OK;
		}

		/// <summary>
		/// Sweep (immediate finish) of a normal dungeon: dungeon, new gold and exp totals, level,
		/// level-up flag, adventure compass, sweep tickets left, one drop per run, event bonus.
		/// </summary>
		protected JEvtSys.JError OnPVEImmediateFinish_ACK(JEvtSys.JEvent jEvt)
		{
			short sDunID = -1;
			int nCurGold = 0, nCurExp = 0;
			byte byDunLv = 0;
			bool bLevelUp = false;
			short sCurAdvCompass = 0;
			short sSweep = 0;
			List<JIntergrateDropInfo> listDrop = new List<JIntergrateDropInfo>();
			bool bEventBonus = false;
			// The order differs from the elite reply: the level byte sits after the exp, and an
			// event-bonus flag ends the payload.
			jEvt.Read().Get(ref sDunID)
			.Get(ref nCurGold)
			.Get(ref nCurExp)
			.Get(ref byDunLv)
			.Get(ref bLevelUp)
			.Get(ref sCurAdvCompass)
			.Get(ref sSweep)
			.Get(ref listDrop)
			.Get(ref bEventBonus);

			OnSweepResult(sDunID, nCurGold, nCurExp, byDunLv, bLevelUp, sCurAdvCompass, sSweep, listDrop, bEventBonus);
			return JEvtSys.JError.eFRET_OK;
		}

		/// <summary>
		/// Elite sweep: as the normal one without the level byte, plus the elite clears of the day.
		/// </summary>
		protected JEvtSys.JError OnEliteImmediateFinish_ACK(JEvtSys.JEvent jEvt)
		{
			short sDunID = -1;
			int nCurGold = 0, nCurExp = 0;
			bool bLevelUp = false;
			short sCurAdvCompass = 0;
			short sSweep = 0;
			List<JIntergrateDropInfo> listDrop = new List<JIntergrateDropInfo>();
			byte byEliteDunClearCount = 0;
			jEvt.Read().Get(ref sDunID)
			.Get(ref nCurGold)
			.Get(ref nCurExp)
			.Get(ref bLevelUp)
			.Get(ref sCurAdvCompass)
			.Get(ref sSweep)
			.Get(ref listDrop)
			.Get(ref byEliteDunClearCount);

			// The day's elite clears are stored and shown before the shared result path runs.
			Info.jAccountInfo.m_byEliteDunClearCount = byEliteDunClearCount;
			if (Info.pgPVEList != null)
				Info.pgPVEList.RefreshEliteClearCount();

			// Level 5 marks elite, as in PVEStart_REQ and PVEFinish_REQ; elite sweeps never carry
			// the event bonus.
			OnSweepResult(sDunID, nCurGold, nCurExp, 5, bLevelUp, sCurAdvCompass, sSweep, listDrop, false);
			return JEvtSys.JError.eFRET_OK;
		}

		protected void OnSweepResult(short sDunID, int nCurGold, int nCurExp, byte byDunLv, bool bLevelUp,
			short sCurAdvCompass, short sSweep, List<JIntergrateDropInfo> listDrop, bool bEventBonus)
		{
			// Level-up state, compass count and sweep tickets are set before the popup opens.
			Info.bLvUpState = bLevelUp;
			GUIMgr.single.RefreshKeyAdv(sCurAdvCompass);
			Info.jAccountInfo.m_sSweep = sSweep;

			// PopupSeveralSweep shows one row per run and adds each run's drops to the account.
			PopupSeveralSweep popupSweep = (PopupSeveralSweep)SceneSys.JPage.obj.OpenPopup("PopupSeveralSweep");
			popupSweep.SetInfo(nCurGold, nCurExp, sDunID, byDunLv, listDrop, bEventBonus);
		}

		public void AccountLogin_REQ(string strMail, string strPassword, string strFacebookID, byte byLoginType)
		{
			string strPushID = Info.GetMyPushID();
			string strDeviceID = Info.GetDeviceID();
			string strCountryCode = Info.GetCountryCode();
			string strPlatformID = JBillingMgr.Obj.m_strPlatformID;
			string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();

			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eAccountLogin_REQ);
			// This field order is the login payload layout. The push ID, device ID, platform ID,
			// country code and cookie are gathered just above.
			jEvt.Write().Put(strMail).Put(strPassword).Put(strFacebookID).Put(byLoginType)
                                      .Put(strPushID).Put(strDeviceID).Put(strPlatformID).Put(strCountryCode).Put(strXigncode);
			
			PushSendEvt(jEvt);

			// Mail and password are kept in Info, in the form UtilSys.JUtil.EncryptString returns,
			// only after the event is queued.
			Info.g_strTempMail = UtilSys.JUtil.EncryptString(strMail);
			Info.g_strTempPass = UtilSys.JUtil.EncryptString(strPassword);
			ContainerSys.SoundContainer.single.Play("clickstart");
		}
		
		public void PVEStart_REQ(short sDungeonID, byte byDunLv, int nTargetAccountUID)
		{
			// Elite runs use their own event and send no level byte.
			if (byDunLv == 5) // elite
			{
				JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eEliteStart_REQ);
				jEvt.Write().Put(sDungeonID).Put(nTargetAccountUID);
				PushSendEvt(jEvt);
			}
			else
			{
				JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePVEStart_REQ);
				jEvt.Write().Put(sDungeonID).Put(byDunLv).Put(nTargetAccountUID);
				PushSendEvt(jEvt);
			}
		}
		
		public void PVEFinish_REQ(short sDungeonID, bool bSuccess, byte byDunLv, bool bSweep)
		{
			string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();

			// The elite finish leaves out the level byte; both events send the success flag, the
			// sweep flag and the cookie string, in that order.
			if (byDunLv == 5) // elite
			{
				JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eEliteFinish_REQ);
				jEvt.Write().Put(sDungeonID).Put(bSuccess).Put(bSweep).Put(strXigncode);
				PushSendEvt(jEvt);
			}
			else
			{
				JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePVEFinish_REQ);
				jEvt.Write().Put(sDungeonID).Put(bSuccess).Put(byDunLv).Put(bSweep).Put(strXigncode);
				PushSendEvt(jEvt);
			}
		}

        public void UnitDequeInsert_REQ(long nUnitUID, byte byPartyIdx, byte byDequePosition)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitDequeInsert_REQ);
            // Payload: unit UID, party index, slot, written as long, byte, byte.
            jEvt.Write().Put(nUnitUID).Put(byPartyIdx).Put(byDequePosition);

			PushSendEvt(jEvt);
		}

        public void UnitDequeDelete_REQ(long nUnitUID, byte byPartyIdx)
        {
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitDequeDelete_REQ);
            jEvt.Write().Put(nUnitUID).Put(byPartyIdx);

            PushSendEvt (jEvt);
        }

        public void UnitAllDequeDelete_REQ(long nUnitUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitAllDequeDelete_REQ);
            jEvt.Write().Put(nUnitUID);

            PushSendEvt (jEvt);
        }

		/// <summary>
		/// These three unit-buy senders differ only in event ID; each carries the product ID
		/// string.
		/// </summary>
		public void UnitRandomBuy_REQ(string strProductID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitRandomBuy_REQ);
			jEvt.Write().Put(strProductID);

			PushSendEvt (jEvt);
		}
        
        public void UnitRandomBuyTuto_REQ(string strProductID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitRandomBuyTuto_REQ);
            jEvt.Write().Put(strProductID);

            PushSendEvt (jEvt);
        }
        
        public void UnitRandomBuyTen_REQ (string strProductID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitRandomBuyTen_REQ);
            jEvt.Write().Put(strProductID);

            PushSendEvt(jEvt);
        }

		public void ItemRandomBuy_REQ(string strProductID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemRandomBuy_REQ);
			jEvt.Write().Put(strProductID);

			PushSendEvt(jEvt);
		}

        public void ItemRandomBuyTen_REQ(string strProductID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemRandomBuyTen_REQ);
            jEvt.Write().Put(strProductID);

            PushSendEvt(jEvt);
        }

        public void UnitGainExp_REQ(long nBaseUnitUID, List<long> listMatUnitUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitGainExp_REQ);
            // The material UIDs go out as an int16 count followed by one long each.
            jEvt.Write().Put(nBaseUnitUID).Put(listMatUnitUID);

            PushSendEvt(jEvt);
        }
				
		public void UnitEvolution_REQ(long nMatUnitUID1, long nMatUnitUID2)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitEvolution_REQ);
            jEvt.Write().Put(nMatUnitUID1).Put(nMatUnitUID2);

            PushSendEvt(jEvt);
        }

        public void ItemEvolution_REQ(long nMatItemUID1, long nMatItemUID2, byte byStoneType)
        {
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemEvolution_REQ);
            jEvt.Write().Put(nMatItemUID1).Put(nMatItemUID2).Put(byStoneType);

            PushSendEvt(jEvt);
        }

        public void UnitOverLimit_REQ(long nBaseUnitUID, long nMatUnitUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitOverLimit_REQ);
            jEvt.Write().Put(nBaseUnitUID).Put(nMatUnitUID);

            PushSendEvt(jEvt);
        }

        public void ItemOverLimit_REQ(long nBaseItemUID, long nMatItemUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemOverLimit_REQ);
            jEvt.Write().Put(nBaseItemUID).Put(nMatItemUID);

            PushSendEvt(jEvt);
        }

        public void UnitUpgrade_REQ(long nBaseUnitUID, long nMatUnitUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitUpgrade_REQ);
            jEvt.Write().Put(nBaseUnitUID).Put(nMatUnitUID);

            PushSendEvt(jEvt);
        }

        public void ItemUpgrade_REQ(long nBaseItemUID, long nMatItemUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemUpgrade_REQ);
            jEvt.Write().Put(nBaseItemUID).Put(nMatItemUID);

            PushSendEvt(jEvt);
        }

        public void ItemEquipInsert_REQ(long nUnitUID, long nEquipItemUID, byte byEquipIdx)
        {
			Debug.Log ("ItemEquipInsert_REQ" + "\n" + "nUnitUID : " + nUnitUID + "\n" + "EquipItemUID : " + nEquipItemUID + "\n" + "byEquipIdx : " + byEquipIdx);

			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemEquipInsert_REQ);
            jEvt.Write().Put(nUnitUID).Put(nEquipItemUID).Put(byEquipIdx);

            PushSendEvt(jEvt);
        }

        public void ItemEquipDelete_REQ(long nEquipDelItemUID)
        {
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemEquipDelete_REQ);
            jEvt.Write().Put(nEquipDelItemUID);

            PushSendEvt(jEvt);
        }

        public void UnitSell_REQ(long nUnitUID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitSell_REQ);
            jEvt.Write().Put(nUnitUID);

            PushSendEvt(jEvt);
        }

		public void UnitSellByGrade_REQ(byte bySellGrade)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eUnitSellByGrade_REQ);
			jEvt.Write().Put(bySellGrade);

			PushSendEvt(jEvt);
		}

		public void ItemSell_REQ(long nItemUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemSell_REQ);
            jEvt.Write().Put(nItemUID);

			PushSendEvt(jEvt);
		}

		public void ItemSellByGrade_REQ(byte bySellGrade)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eItemSellByGrade_REQ);
			jEvt.Write().Put(bySellGrade);

			PushSendEvt(jEvt);
		}
		
		public void BossGetList_REQ()
		{
			// Requests with no fields send only the event ID.
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossGetList_REQ);
			PushSendEvt(jEvt);
		}
		
		public void BossSummon_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossSummon_REQ);
			PushSendEvt(jEvt);
		}
		
		public void BossStart_REQ(long nBossUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossStart_REQ);
			jEvt.Write().Put(nBossUID);
			PushSendEvt(jEvt);
		}
		
		public void BossDamageUpdate_REQ(long nBossUID, float fDamage, JDict.EBossPlay eBossPlay)
		{
            string strXignCode = WeldatoLoginSystem.Obj.GetXigncodeCookie();

            // Cast to byte so exactly one byte is written for the play state.
            byte byBossPlay = (byte)eBossPlay;
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossDamageUpdate_REQ);
            jEvt.Write().Put(nBossUID).Put(fDamage).Put(byBossPlay).Put(strXignCode);
            PushSendEvt(jEvt);
		}
		
		public void BossRank_REQ(long nBossUID)
		{
			// The focused boss UID is recorded before the request goes out.
			Info.m_uidBossFocus = nBossUID;
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossRank_REQ);
			jEvt.Write().Put(nBossUID);
			PushSendEvt(jEvt);
		}

		public void BossListRenew_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossListRenew_REQ);
			PushSendEvt(jEvt);
		}
		
		public void BossGetReward_REQ(long nBossUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eBossGetReward_REQ);
			jEvt.Write().Put(nBossUID);
			PushSendEvt(jEvt);
		}

        public void UnitDequeLeaderUpdate_REQ(long nUnitUID, byte byPartyIdx)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent (JEvtSys.EEventID.eUnitDequeLeaderUpdate_REQ);
            jEvt.Write().Put(nUnitUID).Put(byPartyIdx);

            PushSendEvt (jEvt);
        }
        
        public void AchieveList_REQ()
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent (JEvtSys.EEventID.eAchieveList_REQ);
            PushSendEvt (jEvt);
        }
        
        public void AchieveGetReward_REQ (short sAchieveID)
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent (JEvtSys.EEventID.eAchieveGetReward_REQ);
            jEvt.Write().Put (sAchieveID);
            PushSendEvt (jEvt);
        }
        
        public void PVPCheckLastPoint_REQ()
        {
            JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePVPCheckLastPoint_REQ);
            PushSendEvt(jEvt);
        }
			
		public void PVPReady_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePVPReady_REQ);
			PushSendEvt(jEvt);
		}
			
		public void PVPStart_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePVPStart_REQ);
			PushSendEvt(jEvt);
		}
		
		public void PVPFinish_REQ(bool bWin)
		{
            string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();

			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePVPFinish_REQ);
			jEvt.Write().Put(bWin).Put(strXigncode);
			PushSendEvt(jEvt);
		}
		
		public void DynamicDataUpdate_REQ()
		{
            string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();

			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eDynamicDataUpdate_REQ);
			jEvt.Write().Put(strXigncode);
			PushSendEvt(jEvt);
		}
		
		public void CubicChargeStart_REQ(string strProductID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eCubicChargeStart_REQ);
			// Both charge requests carry the billing platform ID from JBillingMgr; the finish
			// request puts it third, after the auth number.
			jEvt.Write().Put(strProductID).Put(JBillingMgr.Obj.m_strPlatformID);
			PushSendEvt(jEvt);
		}
		
		public void CubicChargeFinish_REQ(string strProductID, int nAuthNum, string strOrderID, string strReceipt, string strSign, string strPlay_PurchaseTime, string strPlay_PurchaseState, string strAppID) 
		{
			Debug.Log("CubicChargeFinish_REQ");
			
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eCubicChargeFinish_REQ);
			jEvt.Write().Put(strProductID).Put(nAuthNum).Put(JBillingMgr.Obj.m_strPlatformID).Put(strOrderID).Put(strReceipt).Put(strSign).Put(strPlay_PurchaseTime).Put(strPlay_PurchaseState).Put(strAppID);
			PushSendEvt(jEvt);
		}
		
		public void GoldCharge_REQ(string strProductID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eGoldCharge_REQ);
			jEvt.Write().Put(strProductID);
			PushSendEvt(jEvt);
		}
		
		public void CompassCharge_REQ(string strProductID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eCompassCharge_REQ);
			jEvt.Write().Put(strProductID);
			PushSendEvt(jEvt);
		}
		
		public void FastBattleCharge_REQ(string strProductID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFastBattleCharge_REQ);
			jEvt.Write().Put(strProductID);
			PushSendEvt(jEvt);
		}
		
		public void FriendList_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendList_REQ);
			PushSendEvt(jEvt);
		}
		
		public void FriendListRecommend_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendListRecommend_REQ);
			PushSendEvt(jEvt);
		}
		
		public void FriendListReqToMe_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendListReqToMe_REQ);
			PushSendEvt(jEvt);
		}
		
		public void FriendListReqByMe_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendListReqByMe_REQ);
			PushSendEvt(jEvt);
		}
		
		public void FriendNickSearch_REQ(string strNick)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendNickSearch_REQ);
			jEvt.Write().Put(strNick);
			PushSendEvt(jEvt);
		}
		
		public void FriendReq_REQ(int nReqAccountUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendReq_REQ);
			jEvt.Write().Put(nReqAccountUID);
			PushSendEvt(jEvt);
		}
		
		public void FriendReqAccept_REQ(int nAcceptAccountUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendReqAccept_REQ);
			jEvt.Write().Put(nAcceptAccountUID);
			PushSendEvt(jEvt);
		}
		
		public void FriendReqDel_REQ(int nReqDelAccountUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendReqDel_REQ);
			jEvt.Write().Put(nReqDelAccountUID);
			PushSendEvt(jEvt);
		}
		
		public void FriendReqReject_REQ(int nReqRejectAccountUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendReqReject_REQ);
			jEvt.Write().Put(nReqRejectAccountUID);
			PushSendEvt(jEvt);
		}
		
		public void FriendDel_REQ(int nDelAccountUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendDel_REQ);
			jEvt.Write().Put(nDelAccountUID);
			PushSendEvt(jEvt);
		}
		
		public void FriendPointSend_REQ(int nFriendUID, bool bKakao)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendPointSend_REQ);
			// Payload: the friend UID, then the flag as one byte.
			jEvt.Write().Put(nFriendUID).Put(bKakao);
			PushSendEvt(jEvt);
		}
		
		public void FriendPointSendAll_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eFriendPointSendAll_REQ);
			PushSendEvt(jEvt);
		}
		
		public void Visit_REQ(int nVisitAccountUID)
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eVisit_REQ);
			jEvt.Write().Put(nVisitAccountUID);
			PushSendEvt(jEvt);
		}
		
		public void PostList_REQ()
		{
			JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.ePostList_REQ);
			PushSendEvt(jEvt);
		}
	}
}
