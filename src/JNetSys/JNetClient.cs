/*
 * Client-side network handling for a game server connection: the private constructor picks the
 * server endpoint and starts a background thread running Loop, while InitializeJEvtMapper binds
 * each Int16 request code to the handler that processes its acknowledgement. The handlers unpack
 * the packet's fields in a fixed sequence and write the results into the shared static Info, JTuto
 * and account state. Each handler then drives the UI by opening scenes or popups. The login
 * handler also connects the chat client and hands the account to the analytics and ad SDKs. The
 * PVE and elite finish handlers share OnPVESuccess, which records sweep state, advances dungeon
 * progress and shows the result popup.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UtilSys;
using JEvtSys;
using UnityEngine;
using JEntitySys;
using System.Collections;
using SceneSys;
using EventSys;
using WorldSys;

namespace JNetSys
{
	partial class JNetClient : JEvtMapper
	{
		/// <summary>
		/// Background worker created and started in the constructor; its name makes it easy to pick
		/// out in a debugger's thread list.
		/// </summary>
		protected Thread m_thLoop;
		/// <summary>
		/// Target endpoint: chosen at random from Info._dictServers when that has entries,
		/// otherwise built from m_strIP and m_nPort.
		/// </summary>
		protected IPEndPoint m_ipEndPoint;
		protected Socket m_socClient = null;
		
		/// <summary>
		/// Connection flag, false until a connection is made.
		/// </summary>
		protected bool m_bConnect = false;		
		/// <summary>
		/// Filled from the login acknowledgement's m_sAuthCode; it stays 0 until then.
		/// </summary>
		protected short m_sAuthCode = 0;		

		/// <summary>
		/// Stays -1 until OnAccountLogin_ACK copies the logged-in account's UID here, so -1 means
		/// no login has been acknowledged yet.
		/// </summary>
		public int m_nAccountUID = -1;

        /// <summary>
        /// Paired with m_queProcess and guarded by m_lockObject, for events handed between threads.
        /// </summary>
        protected Queue<JEvent> m_queWait = new Queue<JEvent>();
        protected Queue<JEvent> m_queProcess = new Queue<JEvent>();
        /// <summary>
        /// Lock object guarding the two queues above.
        /// </summary>
        protected object m_lockObject = new object();

		protected Queue<JEvent> m_queReceiveEvt = new Queue<JEvent>();
		/// <summary>
		/// Initialised to true for the Loop thread.
		/// </summary>
		protected bool m_bLoopRun = true;

        /// <summary>
        /// Fallback host, used only when Info._dictServers is empty at construction.
        /// </summary>
        protected string m_strIP = "203.0.113.10";

        /// <summary>
        /// Fallback port that pairs with m_strIP.
        /// </summary>
        protected int m_nPort = 9995;

		/// <summary>
		/// Starts non-signalled; as an AutoResetEvent, each Set releases exactly one waiting thread
		/// and then resets by itself.
		/// </summary>
		protected System.Threading.AutoResetEvent m_evtConnect = new AutoResetEvent(false);

		/// <summary>
		/// Map from a short key to a byte value.
		/// </summary>
		protected Dictionary<Int16, Byte> m_dictAchComList = new Dictionary<short, byte>();

		/// <summary>
		/// Defaults to true.
		/// </summary>
		protected bool m_bShowEvtLog = true;
	

        /// <summary>
        /// Single shared instance; the constructor is private, so instances can only be made from
        /// inside the class.
        /// </summary>
        private static JNetClient m_jInstance = null;
        /// <summary>
        /// Fixes the endpoint before starting the thread, so Loop never starts without a chosen
        /// endpoint.
        /// </summary>
        private JNetClient()
        {
            // When a server list exists, one entry is picked at random; m_strIP and m_nPort are
            // not used on this path.
            if(Info._dictServers.Count > 0)
            {
                SetRandomServerSelect();
            }
            else
            {
                // IPAddress.Parse throws FormatException when the string is not a valid address.
                IPAddress ip = IPAddress.Parse(m_strIP);
                m_ipEndPoint = new IPEndPoint(ip, m_nPort);
            }
 
            m_thLoop = new Thread(new ThreadStart(Loop));
            m_thLoop.Name = "JNetClient";
            // As a background thread it does not keep the process alive when the foreground
            // threads exit.
            m_thLoop.IsBackground = true;
            // The thread starts as soon as construction finishes.
            m_thLoop.Start();

		}

		/// <summary>
		/// Maps each EReq code, cast to Int16, to the handler for its acknowledgement; every
		/// handler takes a JEvent and returns a JError.
		/// </summary>
		protected override void InitializeJEvtMapper()
		{
		    // <!-- Account
			m_jevtMapper.Add((Int16)EReq.ACCOUNT_LOGIN, new JEvtMapper.EvtFun(OnAccountLogin_ACK));
			
			// <!-- PVE
			m_jevtMapper.Add((Int16)EReq.PVE_START, new JEvtMapper.EvtFun(OnPVEStart_ACK));

			m_jevtMapper.Add((Int16)EReq.PVE_FINISH, new JEvtMapper.EvtFun(OnPVEFinish_ACK));

			// Elite dungeon start uses the same handler as normal PVE start, because both
			// acknowledgements carry the same fields.
			m_jevtMapper.Add((Int16)EReq.DUN_ELITE_START, new JEvtMapper.EvtFun(OnPVEStart_ACK));

			m_jevtMapper.Add((Int16)EReq.DUN_ELITE_FINISH, new JEvtMapper.EvtFun(OnEliteFinish_ACK));

			// <!-- unit queue
			m_jevtMapper.Add((Int16)EReq.UNIT_QUEUE_INSERT, new JEvtMapper.EvtFun(OnUnitDequeInsert_ACK));

			m_jevtMapper.Add((Int16)EReq.UNIT_QUEUE_DELETE, new JEvtMapper.EvtFun(OnUnitDequeDelete_ACK));
			
			m_jevtMapper.Add((Int16)EReq.UNIT_QUEUE_DELETE_ALL, new JEvtMapper.EvtFun(OnUnitAllDequeDelete_ACK));
			
			m_jevtMapper.Add((Int16)EReq.UNIT_RANDOM_BUY, new JEvtMapper.EvtFun(OnUnitRandomBuy_ACK));

            m_jevtMapper.Add((Int16)EReq.UNIT_RANDOM_BUY_TUTO, new JEvtMapper.EvtFun(OnUnitRandomBuyTuto_ACK));

			m_jevtMapper.Add((Int16)EReq.UNIT_RANDOM_BUY_TEN, new JEvtMapper.EvtFun(OnUnitRandomBuyTen_ACK));

			m_jevtMapper.Add((Int16)EReq.UNIT_GAIN_EXP, new JEvtMapper.EvtFun(OnUnitGainExp_ACK));

			m_jevtMapper.Add((Int16)EReq.UNIT_EVOLUTION, new JEvtMapper.EvtFun(OnUnitEvolution_ACK));

			m_jevtMapper.Add((Int16)EReq.UNIT_OVER_LIMIT, new JEvtMapper.EvtFun(OnUnitOverLimit_ACK));

            m_jevtMapper.Add((Int16)EReq.UNIT_UPGRADE, new JEvtMapper.EvtFun(OnUnitUpgrade_ACK));

			// <!-- item 
			m_jevtMapper.Add((Int16)EReq.ITEM_RANDOM_BUY, new JEvtMapper.EvtFun(OnItemRandomBuy_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_RANDOM_BUY_TEN, new JEvtMapper.EvtFun(OnItemRandomBuyTen_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_UPGRADE, new JEvtMapper.EvtFun(OnItemUpgrade_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_OVER_LIMIT, new JEvtMapper.EvtFun(OnItemOverLimit_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_EVOLUTION, new JEvtMapper.EvtFun(OnItemEvolution_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_EQUIP_INSERT, new JEvtMapper.EvtFun(OnItemEquipInsert_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_EQUIP_DELETE, new JEvtMapper.EvtFun(OnItemEquipDelete_ACK));

			// <!--Boss
			m_jevtMapper.Add((Int16)EReq.BOSS_GET_LIST, new JEvtMapper.EvtFun(OnBossGetList_ACK));

			m_jevtMapper.Add((Int16)EReq.BOSS_SUMMON, new JEvtMapper.EvtFun(OnBossSummon_ACK));

			m_jevtMapper.Add((Int16)EReq.BOSS_START, new JEvtMapper.EvtFun(OnBossStart_ACK));

			m_jevtMapper.Add((Int16)EReq.BOSS_UPDATE_DAMAGE, new JEvtMapper.EvtFun(OnBossDamageUpdate_ACK));

			m_jevtMapper.Add((Int16)EReq.BOSS_GET_RANK, new JEvtMapper.EvtFun(OnBossRank_ACK));

			m_jevtMapper.Add((Int16)EReq.BOSS_GET_LIST_RENEW, new JEvtMapper.EvtFun(OnBossListRenew_ACK));
			
			m_jevtMapper.Add((Int16)EReq.BOSS_RECEIPT_REWARD, new JEvtMapper.EvtFun(OnBossGetReward_ACK));

			// <!-- Unit
			m_jevtMapper.Add((Int16)EReq.UNIT_QUEUE_UPDATE_LEADER, new JEvtMapper.EvtFun(OnUnitDequeLeaderUpdate_ACK));
		
			m_jevtMapper.Add((Int16)EReq.UNIT_SELL, new JEvtMapper.EvtFun(OnUnitSell_ACK));

			m_jevtMapper.Add((Int16)EReq.ITEM_SELL, new JEvtMapper.EvtFun(OnItemSell_ACK));

			// <!-- Achieve
			m_jevtMapper.Add((Int16)EReq.ACHIEVE_LIST, new JEvtMapper.EvtFun(OnAchieveList_ACK));

			m_jevtMapper.Add((Int16)EReq.ACHIEVE_RECEIVE_REWARD, new JEvtMapper.EvtFun(OnAchieveGetReward_ACK));

			// <!-- PVP
			m_jevtMapper.Add((Int16)EReq.PVP_CHECK_LAST_POINT, new JEvtMapper.EvtFun(OnPVPCheckLastPoint_ACK));

			m_jevtMapper.Add((Int16)EReq.PVP_READY, new JEvtMapper.EvtFun(OnPVPReady_ACK));

			m_jevtMapper.Add((Int16)EReq.PVP_START, new JEvtMapper.EvtFun(OnPVPStart_ACK));
			 										  
			m_jevtMapper.Add((Int16)EReq.PVP_FINISH, new JEvtMapper.EvtFun(OnPVPFinish_ACK));

			// Dynamic 
			m_jevtMapper.Add((Int16)EReq.DYNAMIC_DATA, new JEvtMapper.EvtFun(OnDynamicDataUpdate_ACK));

			// charge
			m_jevtMapper.Add((Int16)EReq.QUEST_CUBIC_START, new JEvtMapper.EvtFun(OnCubicChargeStart_ACK));
	
			m_jevtMapper.Add((Int16)EReq.QUEST_CUBIC_FINISH, new JEvtMapper.EvtFun(OnCubicChargeFinish_ACK));

			m_jevtMapper.Add((Int16)EReq.QUEST_GOLD, new JEvtMapper.EvtFun(OnGoldCharge_ACK));

			m_jevtMapper.Add((Int16)EReq.QUEST_COMPASS, new JEvtMapper.EvtFun(OnCompassCharge_ACK));
			m_jevtMapper.Add((Int16)EReq.QUEST_FASTBATTLE, new JEvtMapper.EvtFun(OnFastBattleCharge_ACK));

			// <!-- FRIEND ----->
			m_jevtMapper.Add((Int16)EReq.FRIEND_LIST, new JEvtMapper.EvtFun(OnFriendList_ACK));
	
			m_jevtMapper.Add((Int16)EReq.FRIEND_LIST_RECOMMEND, new JEvtMapper.EvtFun(OnFriendListRecommend_ACK));
		
			m_jevtMapper.Add((Int16)EReq.FRIEND_LIST_REQ_TO_ME, new JEvtMapper.EvtFun(OnFriendListReqToMe_ACK));
			
			m_jevtMapper.Add((Int16)EReq.FRIEND_LIST_REQ_BY_ME, new JEvtMapper.EvtFun(OnFriendListReqByMe_ACK));
			
			m_jevtMapper.Add((Int16)EReq.FRIEND_NICK_SEARCH, new JEvtMapper.EvtFun(OnFriendNickSearch_ACK));
	
			m_jevtMapper.Add((Int16)EReq.FRIEND_REQ, new JEvtMapper.EvtFun(OnFriendReq_ACK));
			
			m_jevtMapper.Add((Int16)EReq.FRIEND_REQ_ACCEPT, new JEvtMapper.EvtFun(OnFriendReqAccept_ACK));
			
			m_jevtMapper.Add((Int16)EReq.FRIEND_REQ_DEL, new JEvtMapper.EvtFun(OnFriendReqDel_ACK));

			m_jevtMapper.Add((Int16)EReq.FRIEND_REQ_REJECT, new JEvtMapper.EvtFun(OnFriendReqReject_ACK));
		
			m_jevtMapper.Add((Int16)EReq.FRIEND_DEL, new JEvtMapper.EvtFun(OnFriendDel_ACK));			

			m_jevtMapper.Add((Int16)EReq.FRIEND_POINT_SEND, new JEvtMapper.EvtFun(OnFriendPointSend_ACK));

			m_jevtMapper.Add((Int16)EReq.FRIEND_POINT_SEND_ALL, new JEvtMapper.EvtFun(OnFriendPointSendAll_ACK));
		

			// <!-- Visit ----->
			m_jevtMapper.Add((Int16)EReq.VISIT, new JEvtMapper.EvtFun(OnVisit_ACK));

			// <!-- POST ----->
			m_jevtMapper.Add((Int16)EReq.POST_LIST, new JEvtMapper.EvtFun(OnPostList_ACK));
			
			m_jevtMapper.Add((Int16)EReq.POST_LIST_RECEIPT, new JEvtMapper.EvtFun(OnPostListReceipt_ACK));
			
			m_jevtMapper.Add((Int16)EReq.POST_LIST_RECEIPT_ALL, new JEvtMapper.EvtFun(OnPostListReceiptAll_ACK));
			
			// The new-post check acknowledgement is handled by OnHomeNewCheck_ACK.
			m_jevtMapper.Add((Int16)EReq.POST_NEW_CHECK, new JEvtMapper.EvtFun(OnHomeNewCheck_ACK));

			m_jevtMapper.Add((Int16)EReq.POST_COUPON_PAY, new JEvtMapper.EvtFun(OnPostCouponPay_ACK));

			// <!-- Account -->
			m_jevtMapper.Add((Int16)EReq.ACCOUNT_NICK_CREATE, new JEvtMapper.EvtFun(OnAccountNickCreate_ACK));

			// costume
			m_jevtMapper.Add((Int16)EReq.SHOP_COSTUME_BUY, new JEvtMapper.EvtFun(OnShopCostumeBuy_ACK));

			m_jevtMapper.Add((Int16)EReq.COSTUME_CHANGE, new JEvtMapper.EvtFun(OnCostumeChange_ACK));

			// <!--- DIM ------
			m_jevtMapper.Add((Int16)EReq.DUN_INFINITE_LIST, new JEvtMapper.EvtFun(OnDIMList_ACK));

			m_jevtMapper.Add((Int16)EReq.DUN_INFINITE_START, new JEvtMapper.EvtFun(OnDIMStart_ACK));

			m_jevtMapper.Add((Int16)EReq.DUN_INFINITE_FINISH, new JEvtMapper.EvtFun(OnDIMFinish_ACK));

			// <!--- GUILD ------
			m_jevtMapper.Add((Int16)EReq.GUILD_CREATE, new JEvtMapper.EvtFun(OnGuildCreate_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_LIST, new JEvtMapper.EvtFun(OnGuildList_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_JOIN_REQ, new JEvtMapper.EvtFun(OnGuildJoinReq_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_JOIN_REQ_CANCEL, new JEvtMapper.EvtFun(OnGuildJoinReqCancel_ACK));

			m_jevtMapper.Add((Int16)EReq.GUILD_JOIN_REQ_ACCEPT, new JEvtMapper.EvtFun(OnGuildReqAccept_ACK));

			m_jevtMapper.Add((Int16)EReq.GUILD_JOIN_REQ_REJECT, new JEvtMapper.EvtFun(OnGuildReqReject_ACK));

			m_jevtMapper.Add((Int16)EReq.GUILD_USER_KICK, new JEvtMapper.EvtFun(OnGuildUserKick_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_INFO, new JEvtMapper.EvtFun(OnGuildInfo_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_INTRO_CHANGE, new JEvtMapper.EvtFun(OnGuildIntroChange_ACK));

			m_jevtMapper.Add((Int16)EReq.GUILD_SEARCH, new JEvtMapper.EvtFun(OnGuildSearch_ACK));

			m_jevtMapper.Add((Int16)EReq.GUILD_USER_GRADE_CHANGE, new JEvtMapper.EvtFun(OnGuildUserGradeChange_ACK));

			m_jevtMapper.Add((Int16)EReq.GUILD_ALL_MESSAGE, new JEvtMapper.EvtFun(OnGuildAllMessage_ACK));
		
			m_jevtMapper.Add((Int16)EReq.GUILD_WITHDRAWAL, new JEvtMapper.EvtFun(OnGuildWithdrawal_ACK));

			// guild raid
			m_jevtMapper.Add((Int16)EReq.GUILD_BREAKUP, new JEvtMapper.EvtFun(OnGuildBreakup_ACK));
			
			m_jevtMapper.Add((Int16)EReq.COLLEAGUE_LIST, new JEvtMapper.EvtFun(OnColleagueList_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_RAID_GET_LIST, new JEvtMapper.EvtFun(OnGuildRaidGetList_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_RAID_START, new JEvtMapper.EvtFun(OnGuildRaidStart_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_RAID_FINISH, new JEvtMapper.EvtFun(OnGuildRaidFinish_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_RAID_GET_RANK_ALL, new JEvtMapper.EvtFun(OnGuildRaidRankGetAll_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_RAID_GET_LAST_RANK_ALL, new JEvtMapper.EvtFun(OnGuildRaidLastRankGetAll_ACK));
			
			m_jevtMapper.Add((Int16)EReq.GUILD_RAID_GET_USER_RANK_ALL, new JEvtMapper.EvtFun(OnGuildRaidUserRankGetAll_ACK));
			
			// <!--- Item----->
			m_jevtMapper.Add((Int16)EReq.ITEM_SPEAKER_BUY, new JEvtMapper.EvtFun(OnSpeakerItemBuy_ACK));
			
			m_jevtMapper.Add((Int16)EReq.ITEM_SPEAKER_USE, new JEvtMapper.EvtFun(OnSpeakerItemUse_ACK));

			// <!--- account ------
			m_jevtMapper.Add((Int16)EReq.WELDATO_ACCOUNT_CREATE, new JEvtMapper.EvtFun(OnWeldatoAccountCreate_ACK));
			
			m_jevtMapper.Add((Int16)EReq.WELDATO_PASSWORD_FIND, new JEvtMapper.EvtFun(OnWeldatoPasswordFind_ACK));

			m_jevtMapper.Add((Int16)EReq.TUTO_UPDATE, new JEvtMapper.EvtFun(OnTutoUpdate_ACK));

			m_jevtMapper.Add((Int16)EReq.USER_OPTION, new JEvtMapper.EvtFun(OnChangeUserOption_ACK));

			m_jevtMapper.Add((Int16)EReq.REVIEW_REWARD, new JEvtMapper.EvtFun(OnReviewReward_ACK));

			m_jevtMapper.Add((Int16)EReq.DEVICE_CONFIRM, new JEvtMapper.EvtFun(OnDeviceConfirm_ACK));
			
			m_jevtMapper.Add((Int16)EReq.ADV_STT, new JEvtMapper.EvtFun(OnStoryUpdate_ACK));
			m_jevtMapper.Add((Int16)EReq.RECOMMENDED_USER, new JEvtMapper.EvtFun(OnRecommendUser_ACK));
			m_jevtMapper.Add((Int16)EReq.RECOMMENDED_USER_LIST, new JEvtMapper.EvtFun(OnRecommendUserList_ACK));
			m_jevtMapper.Add((Int16)EReq.UNIT_QUEUE_EXTEND, new JEvtMapper.EvtFun(OnUnitSlotExtend_ACK));
			m_jevtMapper.Add((Int16)EReq.ITEM_STORAGE_EXTEND, new JEvtMapper.EvtFun(OnItemSlotExtend_ACK));

			m_jevtMapper.Add((Int16)EReq.ACCOUNT_UNREGISTER, new JEvtMapper.EvtFun(OnAccountUnregister_ACK));

			//World Boss
			m_jevtMapper.Add((Int16)EReq.WORLD_BOSS_LIST, new JEvtMapper.EvtFun(OnWorldBossList_ACK));
			m_jevtMapper.Add((Int16)EReq.WORLD_BOSS_RANK_LIST, new JEvtMapper.EvtFun(OnWorldBossRankList_ACK));
			m_jevtMapper.Add((Int16)EReq.WORLD_BOSS_LAST_RANK_LIST, new JEvtMapper.EvtFun(OnWorldBossLastRankList_ACK));
			m_jevtMapper.Add((Int16)EReq.WORLD_BOSS_START, new JEvtMapper.EvtFun(OnWorldBossStart_ACK));
			m_jevtMapper.Add((Int16)EReq.WORLD_BOSS_FINISH, new JEvtMapper.EvtFun(OnWorldBossFinish_ACK));

			//Tower
			m_jevtMapper.Add((Int16)EReq.TOWER_START, new JEvtMapper.EvtFun(OnTowerStart_ACK));
			m_jevtMapper.Add((Int16)EReq.TOWER_FINISH, new JEvtMapper.EvtFun(OnTowerFinish_ACK));

            //Leader Unit Change
            m_jevtMapper.Add((Int16)EReq.REPRESENT_UNIT, new JEvtMapper.EvtFun(OnRepresentUnitUpdate_ACK));

            //Guild buff
            m_jevtMapper.Add((Int16)EReq.GUILD_DONATE_POINT_BUY, new JEvtMapper.EvtFun(OnGuildDonatePointBuy_ACK));
            m_jevtMapper.Add((Int16)EReq.GUILD_BUFF_BUY, new JEvtMapper.EvtFun(OnGuildBuffBuy_ACK));
            m_jevtMapper.Add((Int16)EReq.GUILD_BUFF_CLEAR, new JEvtMapper.EvtFun(OnGuildBuffClear_ACK));

			//daily packagebuy 

			m_jevtMapper.Add((Int16)EReq.DAILYCUBIC_BUY_START, new JEvtMapper.EvtFun(OnDailyCubicPackageBuyStart_ACK));
			m_jevtMapper.Add((Int16)EReq.DAILYCUBIC_BUY_FINISH, new JEvtMapper.EvtFun(OnDailyCubicPackageBuyFinish_ACK));
			m_jevtMapper.Add((Int16)EReq.DAILYCUBIC_RECEIPT, new JEvtMapper.EvtFun(OnDailyCubicReceipt_ACK));

			//2.3
			m_jevtMapper.Add((Int16)EReq.UNIT_SELL_GRADE, new JEvtMapper.EvtFun(OnUnitSellByGrade_ACK));		// 유닛 등급별 판매
			m_jevtMapper.Add((Int16)EReq.ITEM_SELL_GRADE, new JEvtMapper.EvtFun(OnItemSellByGrade_ACK));		// 아이템 등급별 판매
			m_jevtMapper.Add((Int16)EReq.TUTO_COMPLETE, new JEvtMapper.EvtFun(OnTutoComplete_ACK));				// 튜토리얼 모두 끝
			
			//2.4
			m_jevtMapper.Add((Int16)EReq.UNIT_REINCARNATION, new JEvtMapper.EvtFun(OnUnitReincarnation_ACK));	// 유닛 환생
			m_jevtMapper.Add((Int16)EReq.UNIT_DECOMPOSE, new JEvtMapper.EvtFun(OnUnitDecompose_ACK));				// 유닛 분해
			m_jevtMapper.Add((Int16)EReq.ITEM_DECOMPOSE, new JEvtMapper.EvtFun(OnItemDecompose_ACK));				// 아이템 분해

            // 2.5
            m_jevtMapper.Add((Int16)EReq.EVENT_LIST, new JEvtMapper.EvtFun(OnEventList_ACK));
            m_jevtMapper.Add((Int16)EReq.EVENT_REWARD_RECEIPT, new JEvtMapper.EvtFun(OnEventRewardReceipt_ACK));
			m_jevtMapper.Add((Int16)EReq.KAKAO_LIST_GET, new JEvtMapper.EvtFun(OnKaKaoListGet_ACK));
			m_jevtMapper.Add((Int16)EReq.INVITE_KAKAO, new JEvtMapper.EvtFun(OnInviteKakao_ACK));
			m_jevtMapper.Add((Int16)EReq.INVITE_KAKAO_COUNT, new JEvtMapper.EvtFun(OnInviteKakaoCount_ACK));
			m_jevtMapper.Add((Int16)EReq.KAKAO_RECEIVE_OPTION_CHANGE, new JEvtMapper.EvtFun(OnKakaoReceiveOptionChange_ACK));
            m_jevtMapper.Add((Int16)EReq.PVE_IMMEDIATE_FINISH, new JEvtMapper.EvtFun(OnPVEImmediateFinish_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_ELITE_IMMEDIATE_FINISH, new JEvtMapper.EvtFun(OnEliteImmediateFinish_ACK));
            m_jevtMapper.Add((Int16)EReq.SWEEP_ITEM_BUY, new JEvtMapper.EvtFun(OnSweepItemBuy_ACK));
            m_jevtMapper.Add((Int16)EReq.UNIT_FRAGMENT_CALL, new JEvtMapper.EvtFun(OnFragmentUnitCall_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_ELITE_EXTEND, new JEvtMapper.EvtFun(OnEliteDungeonBuy_ACK));
            m_jevtMapper.Add((Int16)EReq.Notice, new JEvtMapper.EvtFun(OnNewNoticeGet_ACK));
            // 2.6
            m_jevtMapper.Add((Int16)EReq.POST_UNIT_SELECT, new JEvtMapper.EvtFun(OnPostUnitSelect_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_CH_DIFF_CHANGE, new JEvtMapper.EvtFun(OnDunChallengeLvSelect_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_CH_LIST_CHANGE, new JEvtMapper.EvtFun(OnDunChallengeList_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_CH_START, new JEvtMapper.EvtFun(OnDunChallengeStart_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_CH_FINISH, new JEvtMapper.EvtFun(OnDunChallengeFinish_ACK));
            m_jevtMapper.Add((Int16)EReq.DUN_CH_GET_REWARD, new JEvtMapper.EvtFun(OnDunChallengeGetReward_ACK));
			
            // 2.7
            m_jevtMapper.Add((Int16)EReq.PRE_USER, new JEvtMapper.EvtFun(OnPreAccountLogin_ACK));

            // fb like
            m_jevtMapper.Add((Int16)EReq.FB_LIKE_REWARD, new JEvtMapper.EvtFun(OnFacebookLikeReward_ACK));
			
            // 2.7 - FB18
            m_jevtMapper.Add((Int16)EReq.FB_CONNECT, new JEvtMapper.EvtFun(OnFacebookConnect_ACK));
            m_jevtMapper.Add((Int16)EReq.FB_FRIEND_LIST, new JEvtMapper.EvtFun(OnFacebookFriendList_ACK));
            m_jevtMapper.Add((Int16)EReq.FB_LOGOUT, new JEvtMapper.EvtFun(OnFacebookLogout_ACK));
        }

        /// <summary>
        /// Login acknowledgement, which does three jobs in order. It stores the account in shared
        /// state and restores the saved preferences. It then picks the next scene from the first
        /// flag and the tutorial state. Last, it logs into the chat server and sets the analytics
        /// user fields.
        /// </summary>
        protected JError OnAccountLogin_ACK(JEvent jEvt)
        {
			// Filled from the packet by the Get calls below.
			JClass.JAccountInfo jAccount = new JClass.JAccountInfo();
			bool bFirst = false;
			// The Get calls take the values in order: the account first, then the flag. Their
			// order must match the payload.
			jEvt.Read()
				.Get(ref jAccount)
				.Get(ref bFirst);

			// Sets the UID field that the class and its callers rely on; -1 is replaced only here.
			m_nAccountUID = jAccount.m_nAccountUID;			
			Info.jAccountInfo = jAccount;
            // Copies the account's remaining times into the Info seconds fields.
            Info.m_nAdvRemainSec = Info.jAccountInfo.m_nAdvRemainTime;
            Info.m_nBossRemainSec = Info.jAccountInfo.m_nBossRemainTime;
            Info.m_nDimRemainSec = Info.jAccountInfo.m_nDimRemainTime;
            Info.m_nPVPRemainSec = Info.jAccountInfo.m_nPVPRemainTime;

            // Options slot 2 takes the account's push-message setting.
            Any.options[2].SetState(jAccount.m_bPushMsg);

			Info.ServerSelectLogin();
 			
			byte[] byteTemp = new byte[64];
			// GetBytes gives a new array, so the 64-byte array allocated above is replaced at
			// once. ToUInt64 at offset 0 reads the first eight bytes of m_nTutoHistory's binary
			// form. This keeps the bit pattern as the unsigned tutorial history; the numeric value
			// is not converted.
			byteTemp = BitConverter.GetBytes(jAccount.m_nTutoHistory);
			JTuto.obj.m_unTutoHistory = BitConverter.ToUInt64(byteTemp, 0);
			// Stored as a short for later use by the client.
			m_sAuthCode = (short)jAccount.m_sAuthCode;
			// A guild UID of -1 means no guild. This branch only ever sets bJoinGuild to true and
			// never clears it.
			if(jAccount.m_jGuildInfo.m_nGuildUID != -1)
			{
				Info.bJoinGuild = true;
			}

			// Confirms the login. The last login type, mail and password are then saved to
			// PlayerPrefs so the next session can reuse them.
			WeldatoLoginSystem.Obj.SetWeldatoLoginConfirm(true);
			PlayerPrefs.SetString("LastLoginType", WeldatoLoginSystem.Obj.m_nLastLoginType.ToString());
			WeldatoLoginSystem.Obj.WeldatoAnalyLogin(Info.GetVersionString(), jAccount.m_nAccountUID.ToString(), jAccount.m_strNick);
			PlayerPrefs.SetString("LastLoginMail", Info.g_strTempMail);
			PlayerPrefs.SetString("LastLoginPass", Info.g_strTempPass);
			// Any stored non-zero BattleBoost value counts as on; a missing key reads as 0, which
			// counts as off.
			Info.saved_BattleBoost = PlayerPrefs.GetInt("BattleBoost", 0) != 0;


			// With the flag true, Home opens straight away. Otherwise the tutorial state chooses
			// between Battle and Intro.
			if(bFirst == true)
			{
				int nFirstOpenApp = PlayerPrefs.GetInt("first_open_app", 0);
				// Values 0 and 1 are both moved to 2, and any other value is left alone. So 0
				// becomes 2, 1 becomes 2, and 2 stays 2.
				if(nFirstOpenApp == 0 || nFirstOpenApp == 1)
				{
					PlayerPrefs.SetInt("first_open_app", 2);	//not first open
				}
				SceneMgr.single.OpenScene("Home");
			}
			else
			{
				// A newbee goes straight into Battle with battle boost and auto skill both turned
				// off.
				if(JTuto.obj.isNewbee)
				{
					Info.SetNewbee ();
					Info.saved_BattleBoost = false;
					Info.autoSkill = false;
					// Writes 1 here, while the flag-true path writes 2.
					PlayerPrefs.SetInt("first_open_app", 1);	//first open

                    SceneSys.SceneMgr.single.OpenScene("Battle");           
                }
				else
				{
					// Accounts with the flag false that are not newbees go to the Intro scene.
					SceneMgr.single.OpenScene("Intro");		// 인트로로 바꿈
				}
			}


			//Chat Server Connect
			DispatcherCommon.ResetCheckChatConnect();
			// Looks up the chat server by the account's DBUID.
			Info.ServerInfo jServer;
			// On a miss, the endpoint is not changed and only a log line is written. Login_REQ
			// below still runs against whatever endpoint the chat client already holds.
			if(Info._dictChatServers.TryGetValue(Info.DBUID, out jServer))
			{
				JChatNetClient.Obj.SetServerIPPort(jServer.ip, jServer.port);
			}
			else
			{
				Debug.Log("can't find _dictChatServers : " + Info.DBUID + "|" + Info._dictChatServers.Count);
			}
			// Sent whether or not the lookup succeeded.
			JChatNetClient.Obj.Login_REQ(Info.jAccountInfo.m_nAccountUID);


			MATSDK.MATBinding.SetUserEmail(Info.jAccountInfo.m_strMail);
			// A nickname longer than one character becomes the analytics user name; otherwise the
			// mail is used. For example, nick "A" falls back to the mail, while "AB" is used as
			// is.
			if (Info.jAccountInfo.m_strNick.Length > 1) {
				MATSDK.MATBinding.SetUserName(Info.jAccountInfo.m_strNick);
			}
			else {
				MATSDK.MATBinding.SetUserName(Info.jAccountInfo.m_strMail);
			}
			// Mail is used as both the generic user ID and the Google user ID for MATSDK.
			MATSDK.MATBinding.SetUserId(Info.jAccountInfo.m_strMail);

			MATSDK.MATBinding.SetGoogleUserId(Info.jAccountInfo.m_strMail);


			// The two ad SDK user-ID setters get the numeric account UID as a string.
			WeldatoLoginSystem.Obj.Tapjoy_SetUserID(jAccount.m_nAccountUID.ToString());
			WeldatoLoginSystem.Obj.Applovin_SetUserID(jAccount.m_nAccountUID.ToString());
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Shared by normal and elite PVE start. It stores the stage key, the colleague unit and
        /// the remaining time, then loads the Battle scene.
        /// </summary>
        protected JError OnPVEStart_ACK(JEvent jEvt)
        {
			Int16 nStageKey = 0;
			JClass.JCollegueUnitInfo jCollege = new JClass.JCollegueUnitInfo();
			int nAdvRemainTime = 0;
			// Read order is stage key, colleague unit, then remaining time.
			jEvt.Read()
				.Get(ref nStageKey)
				.Get(ref jCollege)
				.Get(ref nAdvRemainTime);

            // Updates the remaining seconds, then refreshes the adventure key display using the
            // stage key.
            Info.m_nAdvRemainSec = nAdvRemainTime;
            GUIMgr.single.RefreshKeyAdv(nStageKey);
			// Marks the coming battle as PVE, not PVP.
			Info.is_pvp = false;
			Info.m_jCollegeUnit = jCollege;
			// The start popup may not be registered, so its button is disabled only when it
			// exists, before Battle opens.
			if(Info.puPVEStart != null)
			{
				Info.puPVEStart.SetButtonEnable(false);
			}
			SceneMgr.single.OpenScene("Battle");

            return JError.eFRET_OK;
        }

		/// <summary>
		/// Normal PVE finish. On success, it adds the dropped units to the account and hands off to
		/// OnPVESuccess; on failure, it shows the fail popup.
		/// </summary>
		protected JError OnPVEFinish_ACK(JEvent jEvt)
		{
			bool bFinishComplete = false;
			Int16 sCurDungeonID = -1;

			// The completion flag and dungeon ID come first. The success fields are read only when
			// the flag is true.
			jEvt.Read()
				.Get(ref bFinishComplete)
				.Get(ref sCurDungeonID);


            // The chat box is closed for both success and failure.
            SceneSys.JPage.obj.CloseChatBox();

			if(bFinishComplete == true)
			{
				// Locals for the success payload, read in the order gold, exp, dungeon level,
				// level-up, compass, sweep, drop info, event bonus, unit list.
				int nCurGold = 0, nCurExp = 0;
				Byte byDunLv = 0;
                bool bLevelUp = false;
                Int16 sCurAdvCompass = 0;
				bool bSweep = false;
				JClass.JIntergrateDropInfo jIntergrateDrop = new JClass.JIntergrateDropInfo();
				bool bEventBonus = false;
				List<JClass.JUnitInfo> listFromDrop = new List<JClass.JUnitInfo>();
				jEvt.Read()
					.Get(ref nCurGold)
					.Get(ref nCurExp)
					.Get(ref byDunLv)
                    .Get(ref bLevelUp)
					.Get(ref sCurAdvCompass)
					.Get(ref bSweep)
					.Get(ref jIntergrateDrop)
					.Get(ref bEventBonus)
					.Get(ref listFromDrop);


				// Cleared before the loop, so the queue holds only this run's drops.
				Info.m_qUnitShowMsgBox.Clear();
				// Each dropped unit is added to the account's unit map and queued for display.
				foreach (JClass.JUnitInfo item in listFromDrop)
				{
					Info.jAccountInfo.m_dictUnit.Add(item.m_nUnitUID, item);
					Info.m_qUnitShowMsgBox.Enqueue(item);
					Int16 sUnitID = (Int16)(item.m_sUnitID);
					// Only a unit ID not yet in the book gets a new entry, set to false; entries
					// already there keep their current value.
					if(!Info.jAccountInfo.m_dictUnitBook.ContainsKey(sUnitID))
					{
						Info.jAccountInfo.m_dictUnitBook.Add(sUnitID, false);
					}
				}
				// Progress, sweep state and the result popup are then handled by OnPVESuccess.
				OnPVESuccess(sCurDungeonID, nCurGold, nCurExp, byDunLv, bLevelUp, sCurAdvCompass, bSweep, jIntergrateDrop, bEventBonus);

			}
			else
			{
				// The fail popup is stored on World.single and deactivated right away; its dungeon
				// name is set while it is inactive.
				PopupPVEResult tempPage = (PopupPVEResult)SceneSys.JPage.obj.OpenPopup("PopupPVEFail");
				World.single.resultPage = tempPage;
                tempPage.gameObject.SetActive(false);
				tempPage.SetDunName(sCurDungeonID);
				return JError.eFRET_OK;
			}
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Elite finish. It differs from OnPVEFinish_ACK in field order, has no dropped-unit list,
		/// and sends no event bonus.
		/// </summary>
		protected JError OnEliteFinish_ACK(JEvent jEvt)
		{
			bool bFinishComplete = false;
			Int16 sCurDungeonID = -1;

			// As in normal finish, the success fields follow only when the completion flag is
			// true.
			jEvt.Read()
				.Get(ref bFinishComplete)
				.Get(ref sCurDungeonID);


            // The chat box is closed on both branches.
            SceneSys.JPage.obj.CloseChatBox();

			if(bFinishComplete == true)
			{
				int nCurGold = 0, nCurExp = 0;
                bool bLevelUp = false;
                Int16 sCurAdvCompass = 0;
				bool bSweep = false;
				Byte byDunLv = 0;
				JClass.JIntergrateDropInfo jIntergrateDrop = new JClass.JIntergrateDropInfo();
				// Elite order differs from normal: level-up comes right after exp, and the dungeon
				// level comes after the sweep flag.
				jEvt.Read()
					.Get(ref nCurGold)
					.Get(ref nCurExp)
                    .Get(ref bLevelUp)
					.Get(ref sCurAdvCompass)
					.Get(ref bSweep)
					.Get(ref byDunLv)
					.Get(ref jIntergrateDrop);

				// The read level is kept as the current elite clear level.
				Info.eliteDunClearCurrent = byDunLv;


				// Passes a fixed level of 5 instead of byDunLv. OnPVESuccess treats 5 as the elite
				// track and advances m_sDunEliteProgressID. The event bonus is always false.
				OnPVESuccess(sCurDungeonID, nCurGold, nCurExp, 5, bLevelUp, sCurAdvCompass, bSweep, jIntergrateDrop, false);
			}
			else
			{
				// Fail popup handling is identical to the normal finish path.
				PopupPVEResult tempPage = (PopupPVEResult)SceneSys.JPage.obj.OpenPopup("PopupPVEFail");
				World.single.resultPage = tempPage;
                tempPage.gameObject.SetActive(false);
				tempPage.SetDunName(sCurDungeonID);
				return JError.eFRET_OK;
			}
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Shared success path for normal and elite finishes. It records a sweep, advances dungeon
		/// progress, and fires the one-time chapter analytics and achievements. Last, it opens the
		/// result popup hidden and fills it in.
		/// </summary>
		protected void OnPVESuccess(Int16 sCurDungeonID, int nCurGold
            , int nCurExp, Byte byDunLv, bool bLevelUp, Int16 sCurAdvCompass, bool bSweep, JClass.JIntergrateDropInfo jInterDrop, bool bEventBonus)
		{

            // The level-up flag and the compass key display are updated first.
            Info.bLvUpState = bLevelUp;
            GUIMgr.single.RefreshKeyAdv(sCurAdvCompass);

			// A sweep adds byDunLv to the dungeon's list of cleared levels, with no duplicates.
			if(bSweep == true)
			{

				List<byte> listTemp;
				// Example: if dungeon 3 holds [0,1], sweeping level 1 leaves it unchanged and
				// sweeping level 2 makes it [0,1,2]. An absent dungeon 4 gets a new list [2].
				if(Info.jAccountInfo.m_dictDunState.TryGetValue(sCurDungeonID, out listTemp) == true)
				{
					// Goes false if the level is already in the list.
					bool bFirst = true;
					foreach(var item in listTemp)
					{
						if(item == byDunLv)
						{
							bFirst = false;
						}
					}
					if(bFirst == true)
					{
						Info.jAccountInfo.m_dictDunState[sCurDungeonID].Add(byDunLv);
					}
				}
				else
				{
					// First entry for this dungeon: a new one-element list.
					List<byte> listNew = new List<byte>();
					listNew.Add(byDunLv);
					Info.jAccountInfo.m_dictDunState.Add(sCurDungeonID, listNew);
				}
			}
	
			// Defaults before lookup: ID -1 and level eDUN_EASY.
			Int16 nNextDunID = -1;
			JDict.EDunLv eNextDunLv = JDict.EDunLv.eDUN_EASY;
			// Computes the level and dungeon ID that follow the cleared one, through the two ref
			// parameters.
			JData.Dungeon.GetNextDungeonInfo((JDict.EDunLv)byDunLv, sCurDungeonID, ref eNextDunLv, ref nNextDunID);
            
			// Level 0 clears where the next level is not eDUN_NORMAL are checked for completion of
			// chapter 1.
			if(byDunLv == 0 && eNextDunLv != JDict.EDunLv.eDUN_NORMAL)
			{
				JDict.JDictDunChapterInfo jChapterInfo;
				// Does nothing if chapter 1 has no entry in the dictionary.
				if(JData.Dungeon.m_dictDunChapterInfo.TryGetValue(JDict.EDunChapter.eDUN_CHAP1, out jChapterInfo) == true)
				{
					int nDungeonCountOnChapter = jChapterInfo.m_listDunID.Count;
					// Fires only when the chapter's list is not empty and the cleared dungeon is
					// its last ID. The PlayerPrefs flag must also still be 0; the count check
					// keeps the index in range.
					if(nDungeonCountOnChapter > 0 && jChapterInfo.m_listDunID[nDungeonCountOnChapter - 1] == sCurDungeonID && PlayerPrefs.GetInt("first_easy_dunlv_chapter_1_clear", 0) == 0)
					{
						// Setting the flag first keeps the event from firing again while this
						// preference persists.
						PlayerPrefs.SetInt("first_easy_dunlv_chapter_1_clear", 1);

						Dictionary<string, object> parameters = new Dictionary<string, object>();
						parameters["Easy"] = "Chapter_1";
						// Logs COMPLETED_CHAPTER through the FB app-events API with the Easy
						// parameter, then measures the same milestone through MATSDK.
						FB.AppEvents.LogEvent("COMPLETED_CHAPTER", null, parameters);

						MATSDK.MATBinding.MeasureEvent("Chapter_1_Completion");
					}
				}
			}

			// Level 5 is the elite track. Only the elite progress ID moves, and only forward.
			if(byDunLv == 5)
			{
				// A lower next ID, or the -1 default, never replaces stored elite progress.
				if(nNextDunID > Info.jAccountInfo.m_sDunEliteProgressID)
				{
					Info.jAccountInfo.m_sDunEliteProgressID = nNextDunID;
				}
			}
			else
			{
				// Normal track. If the next level is past the stored progress level, both the
				// level and the ID are replaced. If it is the same level, the ID only moves
				// forward, and a lower level changes nothing.
				if(eNextDunLv > (JDict.EDunLv)Info.jAccountInfo.m_byDunProgressLv)
				{
					// Example: stored level eDUN_EASY with ID 20. A next result of eDUN_NORMAL
					// with ID 1 sets both fields and reports the easy-clear achievement.
					Info.jAccountInfo.m_byDunProgressLv = (byte)eNextDunLv;
					Info.jAccountInfo.m_sDunProgressID = nNextDunID;

					// The achievement reported is the one for the level just finished, which sits
					// one step below eNextDunLv.
					if(eNextDunLv == JDict.EDunLv.eDUN_NORMAL)
					{
						JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eADV_DUN_EASY_CLEAR);
					}
					else if(eNextDunLv == JDict.EDunLv.eDUN_HARD)
					{
						JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eADV_DUN_NORMAL_CLEAR);
					}
					else if(eNextDunLv == JDict.EDunLv.eDUN_VERYHARD)
					{
						JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eADV_DUN_HARD_CLEAR);
					}
					else if(eNextDunLv > JDict.EDunLv.eDUN_VERYHARD)
					{
						JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eADV_DUN_VERYHARD_CLEAR);
					}
				}
				else if(eNextDunLv == (JDict.EDunLv)Info.jAccountInfo.m_byDunProgressLv)
				{
					// Same level: for example, stored ID 20 becomes 21 when the next ID is 21, and
					// stays 20 when the next ID is 19.
					if(nNextDunID > Info.jAccountInfo.m_sDunProgressID)
					{
						Info.jAccountInfo.m_sDunProgressID = nNextDunID;
					}
				}
			}

			// The result popup is stored on World.single and deactivated before it is filled in.
			PopupPVEResult tempPage = (PopupPVEResult)SceneSys.JPage.obj.OpenPopup("PopupPVEResult");
			World.single.resultPage = tempPage;
            tempPage.gameObject.SetActive(false);
			tempPage.SetDunName(sCurDungeonID);
            // Passes the possibly fixed level (5 for elite) and the event bonus to the popup.
            tempPage.SetInfo(nCurGold, nCurExp, jInterDrop, sCurDungeonID, byDunLv, bEventBonus);
		}
    }
}
