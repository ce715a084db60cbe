/*
 * Builds outgoing request events for many game features and moves them through a background send
 * loop to a TCP server. Each request method packs its arguments into a JEvent and passes it to
 * PushSendEvt, which queues it in m_queWait under m_lockObject. Loop, running on m_thLoop, swaps
 * that queue with m_queProcess every 50 ms and hands each event to SendEvt. SendEvt opens a new
 * connection with Connect, writes one length-prefixed encrypted packet with Send, reads one reply
 * into m_queReceiveEvt with Receive, then closes the socket. SetServerIPPort must set m_ipEndPoint
 * before any connection attempt, and Shutdown stops the loop by clearing m_bLoopRun.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Threading;

using UtilSys;
using JEvtSys;
using JClass;

namespace JNetSys
{
	partial class JNetClient : JEvtMapper
	{
		/// <summary>
		/// Every request method below follows one pattern: create a JEvent for its EEventID, append
		/// the arguments with chained Put calls, and hand the event to PushSendEvt. The Put order
		/// is the order of the fields in the body, so reordering the calls changes the message
		/// layout the server reads.
		/// </summary>
		public void PostListReceipt_REQ(long nPostUID)
		{
			JEvent jEvent = new JEvent(EEventID.ePostListReceipt_REQ);
			jEvent.Write().Put(nPostUID);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// No arguments are written, but the header that Send adds still carries the event ID,
		/// account UID and auth code.
		/// </summary>
		public void PostListReceiptAll_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.ePostListReceiptAll_REQ);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The post UID (long) comes before the unit ID (short) in the body.
		/// </summary>
		public void PostListSelectUnit(long nPostUID, short sUnitID)
		{
			JEvent jEvent = new JEvent(EEventID.ePostUnitSelect_REQ);
			jEvent.Write().
				Put(nPostUID).
				Put(sUnitID);
			PushSendEvt(jEvent);
		}

		public void HomeNewCheck_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eHomeNewCheck_REQ);
			PushSendEvt(jEvent);
		}

		public void PostCouponPay_REQ(long nPostUID)
		{
			JEvent jEvent = new JEvent(EEventID.ePostCouponPay_REQ);
			jEvent.Write().Put(nPostUID);
			PushSendEvt(jEvent);
		}

		public void AccountNickCreate_REQ(string strNick)
		{
			JEvent jEvent = new JEvent(EEventID.eAccountNickCreate_REQ);
			jEvent.Write().
				Put(strNick);
			PushSendEvt(jEvent);
		}

		public void ShopCostumeBuy_REQ(string strProductID)
		{
			JEvent jEvent = new JEvent(EEventID.eShopCostumeBuy_REQ);
			jEvent.Write().Put(strProductID);
			PushSendEvt(jEvent);

		}
		public void CostumeChange_REQ(long nUnitUID, short sCostumeID)
		{
			JEvent jEvent = new JEvent(EEventID.eCostumeChange_REQ);
			jEvent.Write().Put(nUnitUID).Put(sCostumeID);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// Write is called but nothing is put, so the body gets no fields.
		/// </summary>
		public void DIMList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eDIMList_REQ);
			jEvent.Write();
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The body holds three fields in order: dungeon ID, level byte, target account UID.
		/// </summary>
		public void DIMStart_REQ(short sDungeonID, byte byDunLv, int nTargetAccountUID)
		{
			JEvent jEvent = new JEvent(EEventID.eDIMStart_REQ);
			jEvent.Write().Put(sDungeonID).Put(byDunLv).Put(nTargetAccountUID);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The cookie string is fetched before the event is built and is written last, after the
		/// dungeon ID, success flag and level.
		/// </summary>
		public void DIMFinish_REQ(short sDungeonID, bool bSuccess, byte byDunLv)
		{
			string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();
			JEvent jEvent = new JEvent(EEventID.eDIMFinish_REQ);
			jEvent.Write().Put(sDungeonID).Put(bSuccess).Put(byDunLv).Put(strXigncode);
			PushSendEvt(jEvent);
		}

		public void GuildCreate_REQ(string strGuildName, string strGuildIntro)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildCreate_REQ);
			jEvent.Write().Put(strGuildName).Put(strGuildIntro);
			PushSendEvt(jEvent);
		}

		public void GuildList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eGuildList_REQ);
			PushSendEvt(jEvent);
		}	

		public void GuildJoinReq_REQ(int nGuildUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildJoinReq_REQ);
			jEvent.Write().Put(nGuildUID);
			PushSendEvt(jEvent);
		}

		public void GuildJoinReqCancel_REQ(int nGuildUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildJoinReqCancel_REQ);
			jEvent.Write().Put(nGuildUID);
			PushSendEvt(jEvent);
		}

		public void OnGuildReqAccept_REQ(int nReqAccountUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildReqAccept_REQ);
			jEvent.Write().Put(nReqAccountUID);
			PushSendEvt(jEvent);
		}
		
		public void GuildReqReject_REQ(int nReqAccountUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildReqReject_REQ);
			jEvent.Write().Put(nReqAccountUID);
			PushSendEvt(jEvent);
		}

		public void OnGuildUserKick_REQ(int nKickAccountUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildUserKick_REQ);
			jEvent.Write().Put(nKickAccountUID);
			PushSendEvt(jEvent);
		}


		public void GuildInfo_REQ(int nGuildUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildInfo_REQ);
			jEvent.Write().Put(nGuildUID);
			PushSendEvt(jEvent);
		}

		public void GuildIntroChange_REQ(string strGuildIntro)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildIntroChange_REQ);
			jEvent.Write().Put(strGuildIntro);
			PushSendEvt(jEvent);
		}

		public void GuildSearch_REQ(string strGuildName)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildSearch_REQ);
			jEvent.Write().Put(strGuildName);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The new grade is sent as a single byte after the target's account UID.
		/// </summary>
		public void GuildUserGradeChange_REQ(int nTargetAccountUID, byte byChangeGrade)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildUserGradeChange_REQ);
			jEvent.Write().Put(nTargetAccountUID).Put(byChangeGrade);
			PushSendEvt(jEvent);
		}

		public void GuildAllMessage_REQ(string strMessage)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildAllMessage_REQ);
			jEvent.Write().Put(strMessage);
			PushSendEvt(jEvent);
		}

		public void GuildWithdrawal_REQ(long nPostUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildWithdrawal_REQ);
			PushSendEvt(jEvent);
		}

		public void GuildBreakup_REQ(long nPostUID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildBreakup_REQ);
			PushSendEvt(jEvent);
		}

		public void ColleagueList_REQ(byte byDunCollType)
		{
			JEvent jEvent = new JEvent(EEventID.eColleagueList_REQ);
			jEvent.Write().Put(byDunCollType);
			PushSendEvt(jEvent);
		}
		public void GuildRaidGetList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eGuildRaidGetList_REQ);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The whole list goes to one Put call, so the collection is serialized as a single field.
		/// </summary>
		public void GuildRaidStart_REQ(List<int> listColleagueAccountUID)
		{

			JEvent jEvent = new JEvent(EEventID.eGuildRaidStart_REQ);
			jEvent.Write().Put(listColleagueAccountUID);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The raid point goes first and the login system's cookie string second. DIMFinish_REQ and
		/// WorldBossFinish_REQ use the same trailing-cookie layout.
		/// </summary>
		public void GuildRaidFinish_REQ(float fGuildRaidPoint)
		{
			string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();
			JEvent jEvent = new JEvent(EEventID.eGuildRaidFinish_REQ);
			jEvent.Write().Put(fGuildRaidPoint).Put(strXigncode);
			PushSendEvt(jEvent);
		}

		public void GuildRaidRankGetAll_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eGuildRaidRankGetAll_REQ);
			PushSendEvt(jEvent);
		}

		public void GuildRaidLastRankGetAll_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eGuildRaidLastRankGetAll_REQ);
			PushSendEvt(jEvent);
		}

		public void GuildRaidUserRankGetAll_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eGuildRaidUserRankGetAll_REQ);
			PushSendEvt(jEvent);
		}
		public void SpeakerItemBuy_REQ(string strProductID)
		{
			JEvent jEvent = new JEvent(EEventID.eSpeakerItemBuy_REQ);
			jEvent.Write().Put(strProductID);
			PushSendEvt(jEvent);

		}

		public void SpeakerItemUse_REQ(string strMessage)
		{
			JEvent jEvent = new JEvent(EEventID.eSpeakerItemUse_REQ);
			jEvent.Write().Put(strMessage);
			PushSendEvt(jEvent);
		}

		public void WeldatoAccountCreate_REQ(string strMail, string strPass)
		{
			JEvent jEvent = new JEvent(EEventID.eWeldatoAccountCreate_REQ);
			jEvent.Write().Put(strMail).Put(strPass);
			PushSendEvt(jEvent);
		}

		public void WeldatoPasswordFind_REQ(string strMail)
		{
			JEvent jEvent = new JEvent(EEventID.eWeldatoPasswordFind_REQ);
			jEvent.Write().Put(strMail);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// Reinterprets the unsigned tutorial bit history as a signed 64-bit value so it can be
		/// written with the Int64 Put overload.
		/// </summary>
		public void TutoUpdate_REQ(ulong unTutoHistory)
		{
			byte[] byteUnTutoHistory = new byte[64];
			// GetBytes and ToInt64 use the same machine byte order, so all 64 bits pass through
			// unchanged and only their signed reading differs. For example, ulong.MaxValue becomes
			// -1, 2^63 becomes long.MinValue, and values below 2^63 keep their number.
			byteUnTutoHistory = BitConverter.GetBytes(unTutoHistory);
			Int64 nTutoHistory = BitConverter.ToInt64(byteUnTutoHistory, 0);

			JEvent jEvent = new JEvent(EEventID.eTutoUpdate_REQ);
			jEvent.Write().Put(nTutoHistory);
			PushSendEvt(jEvent);
		}
		
		public void ChangeUserOption_REQ(bool bPushMsg)
		{
			JEvent jEvent = new JEvent(EEventID.eChangeUserOption_REQ);
			jEvent.Write().Put(bPushMsg);
			PushSendEvt(jEvent);
		}

		public void ReviewReward_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eReviewReward_REQ);
			PushSendEvt(jEvent);
		}


	   
		/// <summary>
		/// Gathers four strings from Info and the billing manager and writes them in this order:
		/// device ID, platform ID, version, country code.
		/// </summary>
		public void DeviceConfirm_REQ()
		{
			string strDeveiceID = Info.GetDeviceID();
			string strPlatformID = JBillingMgr.Obj.m_strPlatformID;
			string strVersion = Info.GetVersionString();
			string strCountryCode = Info.GetCountryCode();

			JEvent jEvent = new JEvent(EEventID.eDeviceConfirm_REQ);
			jEvent.Write().Put(strDeveiceID).Put(strPlatformID).Put(strVersion).Put(strCountryCode);
			PushSendEvt(jEvent);
		}

		public void StoryUpdate_REQ(int nStory)
		{
			JEvent jEvent = new JEvent(EEventID.eStoryUpdate_REQ);
			jEvent.Write().Put(nStory);
			PushSendEvt(jEvent);
		}

		public void RecommendUser_REQ(string strNick)
		{
			JEvent jEvent = new JEvent(EEventID.eRecommendUser_REQ);
			jEvent.Write().Put(strNick);
			PushSendEvt(jEvent);
		}

		public void RecommendUserList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eRecommendUserList_REQ);
			PushSendEvt(jEvent);
		}

		public void UnitSlotExtend_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eUnitSlotExtend_REQ);
			PushSendEvt(jEvent);
		}

		public void ItemSlotExtend_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eItemSlotExtend_REQ);
			PushSendEvt(jEvent);
		}

		public void AccountUnregister_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eAccountUnregister_REQ);
			PushSendEvt(jEvent);
		}


		public void WorldBossList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eWorldBossList_REQ);
			PushSendEvt(jEvent);
		}

		public void WorldBossRankList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eWorldBossRankList_REQ);
			PushSendEvt(jEvent);
		}

		public void WorldBossLastRankList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eWorldBossLastRankList_REQ);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// Same body shape as GuildRaidStart_REQ: the colleague account UIDs form a single list
		/// field.
		/// </summary>
		public void WorldBossStart_REQ(List<int> listColleagueAccountUID)
		{
			JEvent jEvent = new JEvent(EEventID.eWorldBossStart_REQ);
			jEvent.Write().Put(listColleagueAccountUID);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The point float is followed by the login system's cookie string, matching the other
		/// finish requests.
		/// </summary>
		public void WorldBossFinish_REQ(float fPoint)
		{
			string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();
			JEvent jEvent = new JEvent(EEventID.eWorldBossFinish_REQ);
			jEvent.Write().Put(fPoint).Put(strXigncode);
			PushSendEvt(jEvent);
		}

		public void TowerStart_REQ(short sFloorID)
		{
			JEvent jEvent = new JEvent(EEventID.eTowerStart_REQ);
			jEvent.Write().Put(sFloorID);
			PushSendEvt(jEvent);
		}

		public void TowerFinish_REQ(bool bSuccess, short sFloorID)
		{
			JEvent jEvent = new JEvent(EEventID.eTowerFinish_REQ);
			jEvent.Write().Put(bSuccess).Put(sFloorID);
			PushSendEvt(jEvent);
		}

		public void RepresentUnitUpdate_REQ(long nUnitUID)
		{
			JEvent jEvent = new JEvent(EEventID.eRepresentUnitUpdate_REQ);
			jEvent.Write().Put(nUnitUID);
			PushSendEvt(jEvent);
		}

		public void GuildDonatePointBuy_REQ(byte byDonateBuyID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildDonatePointBuy_REQ);
			jEvent.Write().Put(byDonateBuyID);
			PushSendEvt(jEvent);
		}
		public void GuildBuffBuy_REQ(byte byGuildBuffBuyID)
		{
			JEvent jEvent = new JEvent(EEventID.eGuildBuffBuy_REQ);
			jEvent.Write().Put(byGuildBuffBuyID);
			PushSendEvt(jEvent);
		}

		public void GuildBuffClear_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eGuildBuffClear_REQ);
			PushSendEvt(jEvent);
		}	


		public void DailyCubicPackageBuyStart_REQ(string strProductID)
		{
			JEvent jEvent = new JEvent(EEventID.eDailyCubicPackageBuyStart_REQ);
			jEvent.Write().Put(strProductID);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// Writes eight fields in parameter order: product ID, auth number, then six purchase
		/// strings. The start request above carries only the product ID.
		/// </summary>
		public void DailyCubicPackageBuyFinish_REQ(string strProductID, int nAuthNum,
			string strOrderID, string strReceipt, string strSign, string strPlay_PurchaseTime, 
			string strPlay_PurchaseState, string strAppID)
		{
			JEvent jEvent = new JEvent(EEventID.eDailyCubicPackageBuyFinish_REQ);
			jEvent.Write().Put(strProductID).Put(nAuthNum).Put(strOrderID).
				Put(strReceipt).Put(strSign).Put(strPlay_PurchaseTime).
				Put(strPlay_PurchaseState).Put(strAppID);
			PushSendEvt(jEvent);
		}

		public void DailyCubicReceipt_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eDailyCubicReceipt_REQ);
			PushSendEvt(jEvent);
		}
	
		public void TutoComplete_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eTutoComplete_REQ);
			PushSendEvt(jEvent);
		}

		public void UnitReincarnation_REQ(long nUnitUID)
		{
			JEvent jEvent = new JEvent(EEventID.eUnitReincarnation_REQ);
			jEvent.Write().Put(nUnitUID);
			PushSendEvt(jEvent);
		}
		public void UnitDecompose_REQ(long nUnitUID)
		{
			JEvent jEvent = new JEvent(EEventID.eUnitDecompose_REQ);
			jEvent.Write().Put(nUnitUID);
			PushSendEvt(jEvent);
		}
	
		
		public void ItemDecompose_REQ(long nItemUID)
		{
			JEvent jEvent = new JEvent(EEventID.eItemDecompose_REQ);
			jEvent.Write().Put(nItemUID);
			PushSendEvt(jEvent);
		}


		public void EventList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eEventList_REQ);
			PushSendEvt(jEvent);
		}

		public void EventRewardReceipt_REQ(int nEventUID)
		{
			JEvent jEvent = new JEvent(EEventID.eEventRewardReceipt_REQ);
			jEvent.Write().Put(nEventUID);
			PushSendEvt(jEvent);
		}

		public void KaKaoListGet_REQ(List<string> listKakaoID)
		{
			JEvent jEvent = new JEvent(EEventID.eKaKaoListGet_REQ);
			jEvent.Write().Put(listKakaoID);
			PushSendEvt(jEvent);
		}

		public void InviteKakao_REQ(string strTargetKakaoID)
		{
			JEvent jEvent = new JEvent(EEventID.eInviteKakao_REQ);
			jEvent.Write().Put(strTargetKakaoID);
			PushSendEvt(jEvent);
		}

		public void InviteKakaoCount_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eInviteKakaoCount_REQ);
			PushSendEvt(jEvent);
		}

		public void KakaoReceiveOptionChange_REQ(bool bKakaoReceive)
		{
			JEvent jEvent = new JEvent(EEventID.eKakaoReceiveOptionChange_REQ);
			jEvent.Write().Put(bKakaoReceive);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The cookie is read once and appended last in whichever event is built.
		/// </summary>
		public void PVEImmediateFinish_REQ(short sDunID, byte byDunLv, short sUseCount)
		{
			string strXigncode = WeldatoLoginSystem.Obj.GetXigncodeCookie();
			// The hard level is sent as a separate elite event whose body has no level byte. With
			// byDunLv equal to eHard the body is dungeon ID, use count, cookie; with any other
			// level it is dungeon ID, level, use count, cookie.
			if (byDunLv == (byte)EDunLevel.eHard)
			{
				JEvent jEvent = new JEvent(EEventID.eEliteImmediateFinish_REQ);
				jEvent.Write().Put(sDunID).Put(sUseCount).Put(strXigncode);
				PushSendEvt(jEvent);
			}
			else
			{
				JEvent jEvent = new JEvent(EEventID.ePVEImmediateFinish_REQ);
				jEvent.Write().Put(sDunID).Put(byDunLv).Put(sUseCount).Put(strXigncode);
				PushSendEvt(jEvent);
			}
		}

		public void SweepItemBuy_REQ(string strProductID)
		{
			JEvent jEvent = new JEvent(EEventID.eSweepItemBuy_REQ);
			jEvent.Write().Put(strProductID);
			PushSendEvt(jEvent);
		}

		public void FragmentUnitCall_REQ(short sSelectUnidID)
		{
			JEvent jEvent = new JEvent(EEventID.eFragmentUnitCall_REQ);
			jEvent.Write().Put(sSelectUnidID);
			PushSendEvt(jEvent);
		}

		public void EliteDungeonBuy_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eEliteDungeonBuy_REQ);
			PushSendEvt(jEvent);
		}

		public void NewNoticeGet_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eNewNoticeGet_REQ);
			PushSendEvt(jEvent);
		}

		public void DunChallengeLvSelect_REQ(byte byDunChallengeLv)
		{
			JEvent jEvent = new JEvent(EEventID.eDunChallengeLvSelect_REQ);
			jEvent.Write().Put(byDunChallengeLv);
			PushSendEvt(jEvent);
		}

		public void DunChallengeList_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eDunChallengeList_REQ);
			PushSendEvt(jEvent);
		}

		public void DunChallengeStart_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eDunChallengeStart_REQ);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// The body holds the unit dictionary followed by the monster info.
		/// </summary>
		public void DunChallengeFinish_REQ( Dictionary<long, JChallengeUnitInfo> dictChallUnitInfo, short sDunID, JChallengeMonInfo jChallMonInfo )
		{
			JEvent jEvent = new JEvent(EEventID.eDunChallengeFinish_REQ);
			jEvent.Write().Put(dictChallUnitInfo).Put(jChallMonInfo);
			PushSendEvt(jEvent);
		}

		public void DunChallengeGetReward_REQ(short sDunID)
		{
			JEvent jEvent = new JEvent(EEventID.eDunChallengeGetReward_REQ);
			jEvent.Write().Put(sDunID);
			PushSendEvt(jEvent);
		}

		public void PreAccountLogin_REQ(string strMail, string strPassword, 
			string strFacebookID, byte byLoginType)
		{
			// Reads m_ipEndPoint, so SetServerIPPort must have run before this call.
			Debug.Log("Address:" + m_ipEndPoint.Address.ToString() + ", port: " + m_ipEndPoint.Port);
			// When server selection is on, the pre-login event is skipped and AccountLogin_REQ
			// gets the same four arguments.
			if (Info.isServerSelect)
			{
				AccountLogin_REQ(strMail, strPassword, strFacebookID, byLoginType);
			}
			else
			{

				JEvent jEvent = new JEvent(EEventID.ePreAccountLogin_REQ);
				jEvent.Write().
					Put(strMail).
					Put(strPassword).
					Put(strFacebookID).
					Put(byLoginType);
				PushSendEvt(jEvent);
			}
		}

		public void FacebookLikeReward_REQ(string strProductID)
		{
			JEvent jEvent = new JEvent(EEventID.eFacebookLikeReward_REQ);
			jEvent.Write().Put(strProductID);
			PushSendEvt(jEvent);
		}

		public void FacebookConnect_REQ(string strFacebookID)
		{
			JEvent jEvent = new JEvent(EEventID.eFacebookConnect_REQ);
			jEvent.Write().
				Put(strFacebookID);
			PushSendEvt(jEvent);
		}

		public void FacebookFriendList_REQ(List<string> listFacebookID)
		{
			JEvent jEvent = new JEvent(EEventID.eFacebookFriendList_REQ);
			jEvent.Write().Put(listFacebookID);
			PushSendEvt(jEvent);
		}

		public void FacebookLogout_REQ()
		{
			JEvent jEvent = new JEvent(EEventID.eFacebookLogout_REQ);
			PushSendEvt(jEvent);
		}

		/// <summary>
		/// Creates the single instance on first access and returns that same instance on every
		/// later access.
		/// </summary>
		public static JNetClient Obj
		{
			get
			{
				if (m_jInstance == null)
				{
					m_jInstance = new JNetClient();
				}
				return m_jInstance;
			}
		}

		/// <summary>
		/// Stops the send thread and closes the socket when the instance is finalized.
		/// </summary>
		~JNetClient()
		{
			Shutdown();
		}
		
		/// <summary>
		/// Clearing m_bLoopRun ends Loop after its current pass and makes Connect refuse new
		/// attempts.
		/// </summary>
		public void Shutdown()
		{
			m_bLoopRun = false;
			// Gives the thread up to 5 seconds to leave on its own. If it does not, the thread is
			// aborted and given another second to finish.
			if (m_thLoop.Join(5000) == false)
			{
				m_thLoop.Abort();
				m_thLoop.Join(1000);
			}

			// Runs after the thread has stopped or been aborted, so it does not close the socket
			// under an active send.
			SocketClose();
		}

		/// <summary>
		/// Returns the code that Send writes into every outgoing header.
		/// </summary>
		public short GetAuthCode()
		{
			return m_sAuthCode;
		}

		/// <summary>
		/// Both the raw values and the parsed endpoint are stored; Connect and PreAccountLogin_REQ
		/// read the endpoint.
		/// </summary>
		public void SetServerIPPort(string strIP, int nPort)
		{
			m_strIP = strIP;
			m_nPort = nPort;

			// IPAddress.Parse accepts only a literal address and throws FormatException for a host
			// name or malformed text.
			IPAddress	netAddress = IPAddress.Parse(m_strIP);
			m_ipEndPoint = new IPEndPoint(netAddress, m_nPort);
		}
		
		/// <summary>
		/// Callable from any thread. It only queues the event; the network work happens later on
		/// the loop thread.
		/// </summary>
		public void PushSendEvt(JEvent jEvt)
		{
			if (m_bShowEvtLog)
			{
				Debug.Log("[SEND]" + jEvt.m_eEventID.ToString());
			}

			// The wait popup is shown only after an account UID has been set (not -1) and only for
			// events flagged popupWaiting, lasting Any.timeWaitNetACK.
			if (m_nAccountUID != -1 && jEvt.popupWaiting)
			{
				SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK);
			}

			if (jEvt != null)
			{
				// The same lock guards the queue swap in Loop, so an event is never added while
				// the queues are being exchanged.
				lock (m_lockObject)
				{
					m_queWait.Enqueue(jEvt);
				}
			}
		}

		/// <summary>
		/// Body of the background send thread. It runs until m_bLoopRun is cleared or an exception
		/// escapes.
		/// </summary>
		protected void Loop()
		{
			Debug.Log("JNetClient thread is Started successfuly");

			try
			{
				while (m_bLoopRun)
				{
					// Events are picked up in 50 ms batches, so a queued request can wait up to
					// about that long before sending starts.
					Thread.Sleep(50);

					// Double buffering: the drained process queue becomes the new wait queue
					// inside the lock. This thread then drains the filled one without holding the
					// lock, so PushSendEvt callers never block on network I/O.
					Queue<JEvent>		queAlloc = m_queProcess;
					lock (m_lockObject)
					{
						m_queProcess = m_queWait;
						m_queWait = queAlloc;
					}

					// Events are sent one at a time, each over its own connection, in the order
					// they were queued.
					while (true)
					{
						if (m_queProcess.Count == 0)
						{
							break;
						}

						JEvent		jEvt = m_queProcess.Dequeue();
						// A failed send is only logged. The event is dropped and the loop moves on
						// to the next one.
						bool bParse = SendEvt(jEvt);
						if (bParse == false)
						{
							Debug.LogError("JNetClient SendEvt Error : " + jEvt.m_eEventID.ToString());
						}
					}
				}
			}
			catch (System.Exception e)
			{
				// The catch sits outside the while loop, so any exception ends the thread and no
				// further queued events are sent.
				Debug.LogError ("JTCPServer Loop Exception : " + e.ToString());
			}
		}
		
		protected bool SendEvt(JEvent jEvt)
		{
			// send
			if(Connect() == false)
			{
				return false;
			}

            // Timeouts are set on each fresh socket, because Connect replaces m_socClient for
            // every event. A blocked send or receive gives up after 30 seconds.
            m_socClient.ReceiveTimeout = 30000;
            m_socClient.SendTimeout = 30000;

            // Send and Receive run on the same connection, so each request is paired with the
            // reply read right after it.
            if (Send(jEvt) == false)
			{
				return false;
			}
			
			// receive
			if(Receive() == false)
			{
				return false;
			}
			
			// The socket is closed here only after a full round trip. On the early failure returns
			// it stays open until the next Connect closes it first.
			SocketClose();

			return true;
		}

		/// <summary>
		/// Closes and forgets the current socket. It always clears m_bConnect, even when closing
		/// throws.
		/// </summary>
		protected void SocketClose()
		{
			try{
                if (m_socClient != null)
				{
                    // Shutdown is called only on a connected socket, because Socket.Shutdown
                    // throws on one that is not connected.
                    if (m_socClient.Connected)
					{
                        m_socClient.Shutdown(SocketShutdown.Both);
					}
                    m_socClient.Close();
                    m_socClient = null;
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError ("JTCPServer SocketClose Exception : " + e.ToString());
                // The reference is dropped even after a failed close, so a later Connect starts
                // from a new socket.
                m_socClient = null;
            }
			
			m_bConnect = false;
		}

		/// <summary>
		/// Collects one reply packet in 2048-byte reads, strips its length prefix, decrypts it, and
		/// queues the parsed event on m_queReceiveEvt for another part of the program to consume.
		/// </summary>
		public bool Receive()
		{
			Byte[] byteRecv = new Byte[2048];
			List<byte> listRecvBuf = new List<byte>();

			int			nByteReceive = 0;
			int			nRecvBodyTotal = 0;
			int			nLenght = 0;
			bool		bRecvLoop = true;

			try
			{
                while (bRecvLoop)
                {
                    nByteReceive = m_socClient.Receive(byteRecv);
                    // A zero-byte read means the peer closed the connection; the loop ends without
                    // a complete packet.
                    if (nByteReceive == 0) break;

                    for (int i=0; i<nByteReceive; i++)
                    {
                        listRecvBuf.Add(byteRecv[i]);
                    }

                    nRecvBodyTotal += nByteReceive;

                    // The first two bytes, read once, give the packet length, and that length
                    // includes the prefix itself. If Send writes a prefix of 32 for a 30-byte
                    // encrypted body, this loop stops once 32 bytes in total have arrived.
                    if (nLenght == 0 && nRecvBodyTotal >= 2)
                    {
                        Byte[] byteLength = new Byte[2];
                        listRecvBuf.CopyTo(0, byteLength, 0, 2);
                        nLenght = BitConverter.ToInt16(byteLength, 0);
                    }
                    if (nLenght > 0 && nRecvBodyTotal >= nLenght)
                    {
                        bRecvLoop = false;
                    }
                }
				
				// A positive last read means the length was reached, so the collected bytes form a
				// packet.
				if (nByteReceive > 0)
				{
					// Removes the two-byte length prefix so only the encrypted body is decrypted.
					listRecvBuf.RemoveRange(0, 2);
					byte[] buffDecrypt;
					JUtil.DecryptData(listRecvBuf.ToArray(), out buffDecrypt);

					short		sAckID = -1;
					short		sError = -1;
					JEventBuff	jBuffParse = new JEventBuff(buffDecrypt);
					// The dictionary is cleared before parsing so entries from the previous reply
					// are not carried over.
					m_dictAchComList.Clear();
					// Reply layout: ack event ID (short), error code (short), the dictionary, then
					// the remaining body, which is copied into the new event's buffer.
					jBuffParse.Get(ref sAckID).Get(ref sError).Get(ref m_dictAchComList);

					JEvent jEvt			= new JEvent((EEventID)sAckID);
					jEvt.m_eRetValue	= (JError) sError; 
					// The ack ID selects the event type and the error code becomes m_eRetValue, so
					// consumers read results from the event, not from the return value.
					jBuffParse.Get(ref jEvt.m_jBuff.m_listBuff);

					if (m_dictAchComList.Count > 0)
					{
						foreach (KeyValuePair<short, byte> item in m_dictAchComList)
						{
							Info.m_listAchComList.Add(item);
						}
					}

					// The receive queue is locked on itself, separately from m_lockObject, because
					// another part of the program reads it.
					lock (m_queReceiveEvt)
					{
						m_queReceiveEvt.Enqueue(jEvt);
					}
					
					return true;
				}
				else if (nByteReceive == 0)
				{
					// Reached when the last read returned zero bytes. No reply event is queued in
					// that case.
					Debug.Log("?�버가 ?�속 종료");
				}
			}
			catch(System.Exception e)
			{
				Debug.LogError ("Receive Ex : " + e.ToString());			
			}

			// Both the peer-closed path and a caught exception end here without queuing a reply
			// event.
			return true;
		}
		
		/// <summary>
		/// Frames one event as header plus body, encrypts it, prefixes the length, and writes it to
		/// the connected socket. Returns false on any exception.
		/// </summary>
		protected bool Send( JEvent evtSend )
		{
			try
			{	
				JEventBuff jBuff = new JEventBuff();
				// Header order: event ID as short, account UID, auth code, then the event's own
				// body bytes.
				jBuff.Put((short)evtSend.m_eEventID).Put(m_nAccountUID).Put(m_sAuthCode).Put(evtSend.m_jBuff.m_listBuff);
				
				byte[] bySendByte = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
				List<byte> sendList = new List<byte>();
				// The prefix counts its own two bytes: a 30-byte encrypted body gets a prefix of
				// 32. The short cast caps the total at 32767.
				sendList.InsertRange(0, BitConverter.GetBytes((short)(bySendByte.Length + 2)));
				sendList.InsertRange(2, bySendByte);
				int nMaxSend = sendList.Count;
				int nSend = 0;
				// Socket.Send may accept only part of the buffer. The sent bytes are removed so
				// each pass offers only the remainder, until the running count reaches the packet
				// size.
				while (nMaxSend > nSend)
				{
					int nSent = m_socClient.Send(sendList.ToArray());
					nSend += nSent;
					sendList.RemoveRange(0, nSent);
					Thread.Sleep(1);
					if (nMaxSend < nSend) Debug.LogError("DIVIDE SEND :" + nMaxSend + " " + nSend);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError ("Send Ex ("+m_nAccountUID +")  : " + e.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Opens a fresh TCP connection to m_ipEndPoint, making up to three attempts, and returns
		/// whether m_bConnect ended up set.
		/// </summary>
		protected bool Connect()
		{
			// Any leftover socket, for example from a failed earlier round trip, is closed before
			// a new one is created.
			if(m_socClient != null)
			{
				SocketClose();
			}

			int		nTryCount = 0;
			while (nTryCount < 3)
			{
				try
				{
					// Checked on every attempt so that Shutdown can cut the retries short.
					if (m_bLoopRun == false)
					{
						return false;
					}
					// Reset before each attempt so a signal left over from an earlier attempt
					// cannot count for this one.
					m_evtConnect.Reset();
					m_socClient = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

					// timeout.
					IAsyncResult ar = m_socClient.BeginConnect(m_ipEndPoint, new AsyncCallback(OnConnectResult), 
					                               m_socClient);
					// Waits up to 4 seconds for the asynchronous connect. On timeout the socket is
					// closed and dropped, and m_bConnect is cleared.
					if (ar != null && !ar.AsyncWaitHandle.WaitOne(4000, true)) {
						Debug.LogError ("Connect Time out ");
						Socket sock = m_socClient;
						m_socClient = null;
						sock.Close();
						m_bConnect = false;
					}

					// A further 500 ms wait on m_evtConnect. If it is not signaled, the attempt
					// counts as failed and the next one starts.
					if (!m_evtConnect.WaitOne( 500, true )){
                        Debug.LogError("m_evtConnect WaitOne Error");
                        nTryCount++;
						continue;
					}
					// A set m_bConnect ends the retries early; otherwise the attempt counter moves
					// on.
					if(m_bConnect) 
					{
                        break;
					}
					
					nTryCount++;	// retry
				}
				catch(System.Exception e)
				{
					Debug.LogError ("Connect Exception : " + e.ToString());
                    nTryCount++;    // retry
				}
			}

			// After three failed attempts this is still false, and SendEvt returns without
			// sending.
			return m_bConnect;
		}
	}
}
