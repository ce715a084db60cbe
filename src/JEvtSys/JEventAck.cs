/*
 * Maps each request event ID to the ID of its matching acknowledgement event. A static constructor
 * fills one shared dictionary with REQ to ACK pairs before the class is first used. GetAckID looks
 * a request up in that dictionary and returns eDefault when there is no pair. Only REQ IDs are
 * keys, so the lookup works one way: asking with an ACK ID also yields eDefault. Every REQ ID that
 * JEvent.popupWaiting lists has its pair here, but the two lists are kept separately.
 */
using System.Collections.Generic;

namespace JEvtSys {
    /// <summary>
    /// Request Event에 대한 ACK Event 페어링에 관한 함수
    /// </summary>
    public static class JEventAck {
        /// <summary>
        /// Public and static, so it is shared across the process, and other code can read it or add
        /// pairs after the constructor has run; GetAckID sees any such additions. Keys are REQ IDs
        /// and values are ACK IDs, and a Dictionary holds one value per key, so each request has at
        /// most one acknowledgement.
        /// </summary>
        public static Dictionary<EEventID, EEventID>	m_dicEventPair
														= new Dictionary<EEventID, EEventID> ();

		/// <summary>
		/// The runtime runs this once, before the first access to GetAckID or the field. Add throws
		/// ArgumentException when its key is already present, so listing the same REQ twice would
		/// make the constructor fail and every later use of JEventAck throw
		/// TypeInitializationException; a new pair needs a REQ ID not yet listed. The order of the
		/// Add calls does not affect lookups.
		/// </summary>
		static JEventAck() {
			// The pairs start here. ePVEFinish_REQ is one of the IDs for which JEvent.popupWaiting
			// returns false, while ePVEStart_REQ is paired here but gets true there.
			m_dicEventPair.Add ( EEventID.eAccountLogin_REQ,			EEventID.eAccountLogin_ACK			);
			m_dicEventPair.Add ( EEventID.ePVEStart_REQ,				EEventID.ePVEStart_ACK				);
			m_dicEventPair.Add ( EEventID.ePVEFinish_REQ,				EEventID.ePVEFinish_ACK				);
			// The eCHS_ entries are spread among other features instead of forming one block.
			// Lookups do not depend on where a pair appears, so the grouping only helps reading.
			m_dicEventPair.Add ( EEventID.eCHS_Login_REQ,				EEventID.eCHS_Login_ACK				);
			m_dicEventPair.Add ( EEventID.eCHS_Chat_REQ,				EEventID.eCHS_Chat_ACK				);
			m_dicEventPair.Add ( EEventID.eUnitDequeInsert_REQ,			EEventID.eUnitDequeInsert_ACK		);
			m_dicEventPair.Add ( EEventID.eUnitDequeDelete_REQ,			EEventID.eUnitDequeDelete_ACK		);
			m_dicEventPair.Add ( EEventID.eUnitAllDequeDelete_REQ,		EEventID.eUnitAllDequeDelete_ACK	);
			m_dicEventPair.Add ( EEventID.eUnitRandomBuy_REQ,			EEventID.eUnitRandomBuy_ACK			);
			m_dicEventPair.Add ( EEventID.eCHS_ChangeChannel_REQ,		EEventID.eCHS_ChangeChannel_ACK		);
			// eUnitGainExp_REQ through eUnitUpgrade_REQ, except eUnitRandomBuyTen_REQ, are IDs for
			// which JEvent.popupWaiting returns false; pairing them here does not change that.
			m_dicEventPair.Add ( EEventID.eUnitGainExp_REQ, 			EEventID.eUnitGainExp_ACK			);
			m_dicEventPair.Add ( EEventID.eUnitEvolution_REQ,			EEventID.eUnitEvolution_ACK			);
			m_dicEventPair.Add ( EEventID.eUnitOverLimit_REQ,			EEventID.eUnitOverLimit_ACK			);
			// Each distinct REQ ID is its own key, so GetAckID(eUnitRandomBuyTen_REQ) returns
			// eUnitRandomBuyTen_ACK and never eUnitRandomBuy_ACK. The same holds for
			// eUnitRandomBuyTuto_REQ near the end.
			m_dicEventPair.Add ( EEventID.eUnitRandomBuyTen_REQ,		EEventID.eUnitRandomBuyTen_ACK		);
			m_dicEventPair.Add ( EEventID.eUnitUpgrade_REQ,				EEventID.eUnitUpgrade_ACK			);
			m_dicEventPair.Add ( EEventID.eItemRandomBuy_REQ,			EEventID.eItemRandomBuy_ACK			);
			m_dicEventPair.Add ( EEventID.eItemRandomBuyTen_REQ,		EEventID.eItemRandomBuyTen_ACK		);
			// eItemUpgrade_REQ, eItemEvolution_REQ and eItemOverLimit_REQ mirror the unit pairs
			// above and are also in the false list of JEvent.popupWaiting.
			m_dicEventPair.Add ( EEventID.eItemUpgrade_REQ, 			EEventID.eItemUpgrade_ACK			);
	        m_dicEventPair.Add ( EEventID.eItemEvolution_REQ,			EEventID.eItemEvolution_ACK			);
			m_dicEventPair.Add ( EEventID.eItemOverLimit_REQ,			EEventID.eItemOverLimit_ACK			);
			m_dicEventPair.Add ( EEventID.eItemEquipInsert_REQ,			EEventID.eItemEquipInsert_ACK		);
			m_dicEventPair.Add ( EEventID.eItemEquipDelete_REQ,			EEventID.eItemEquipDelete_ACK		);
			m_dicEventPair.Add ( EEventID.eBossGetList_REQ,				EEventID.eBossGetList_ACK			);
			m_dicEventPair.Add ( EEventID.eBossSummon_REQ,				EEventID.eBossSummon_ACK			);
			m_dicEventPair.Add ( EEventID.eBossStart_REQ,				EEventID.eBossStart_ACK				);
			// eBossDamageUpdate_REQ is the only eBoss entry for which JEvent.popupWaiting returns
			// false; the other eBoss pairs around it get true there.
			m_dicEventPair.Add ( EEventID.eBossDamageUpdate_REQ,		EEventID.eBossDamageUpdate_ACK		);
			// Each friend request action has its own REQ key, so GetAckID(eFriendReqAccept_REQ)
			// yields eFriendReqAccept_ACK, not eFriendReq_ACK.
			m_dicEventPair.Add ( EEventID.eFriendList_REQ,				EEventID.eFriendList_ACK			);
			m_dicEventPair.Add ( EEventID.eFriendListRecommend_REQ,		EEventID.eFriendListRecommend_ACK	);
			m_dicEventPair.Add ( EEventID.eFriendListReqToMe_REQ,		EEventID.eFriendListReqToMe_ACK		);
			m_dicEventPair.Add ( EEventID.eFriendListReqByMe_REQ,		EEventID.eFriendListReqByMe_ACK		);
			m_dicEventPair.Add ( EEventID.eFriendNickSearch_REQ,		EEventID.eFriendNickSearch_ACK		);
			m_dicEventPair.Add ( EEventID.eFriendReq_REQ,				EEventID.eFriendReq_ACK				);
			m_dicEventPair.Add ( EEventID.eFriendReqAccept_REQ,			EEventID.eFriendReqAccept_ACK		);
			m_dicEventPair.Add ( EEventID.eFriendReqDel_REQ,			EEventID.eFriendReqDel_ACK			);
			m_dicEventPair.Add ( EEventID.eFriendReqReject_REQ,			EEventID.eFriendReqReject_ACK		);
			m_dicEventPair.Add ( EEventID.eFriendDel_REQ,				EEventID.eFriendDel_ACK				);
			m_dicEventPair.Add ( EEventID.eAchieveList_REQ,				EEventID.eAchieveList_ACK			);
			m_dicEventPair.Add ( EEventID.eAchieveGetReward_REQ,		EEventID.eAchieveGetReward_ACK		);
			m_dicEventPair.Add ( EEventID.eBossGetReward_REQ,			EEventID.eBossGetReward_ACK			);
			m_dicEventPair.Add ( EEventID.ePostList_REQ,				EEventID.ePostList_ACK				);
			// eHomeNewCheck_REQ sits between post entries, which has no effect on lookups. Like
			// eDynamicDataUpdate_REQ below, it is one of the IDs for which JEvent.popupWaiting
			// returns false.
			m_dicEventPair.Add ( EEventID.eHomeNewCheck_REQ,			EEventID.eHomeNewCheck_ACK			);
			m_dicEventPair.Add ( EEventID.ePostListReceipt_REQ,			EEventID.ePostListReceipt_ACK		);
			m_dicEventPair.Add ( EEventID.ePostListReceiptAll_REQ,		EEventID.ePostListReceiptAll_ACK	);
			m_dicEventPair.Add ( EEventID.eUnitDequeLeaderUpdate_REQ,	EEventID.eUnitDequeLeaderUpdate_ACK	);
			m_dicEventPair.Add ( EEventID.eUnitSell_REQ,				EEventID.eUnitSell_ACK				);
			m_dicEventPair.Add ( EEventID.eItemSell_REQ,				EEventID.eItemSell_ACK				);
			m_dicEventPair.Add ( EEventID.eFriendPointSendAll_REQ,		EEventID.eFriendPointSendAll_ACK	);
			m_dicEventPair.Add ( EEventID.eFriendPointSend_REQ,			EEventID.eFriendPointSend_ACK		);
			// None of the four PVP pairs is in the list in JEvent.popupWaiting, so these events
			// report true there even though each has its own ACK here.
			m_dicEventPair.Add ( EEventID.ePVPCheckLastPoint_REQ,		EEventID.ePVPCheckLastPoint_ACK		);
			m_dicEventPair.Add ( EEventID.ePVPReady_REQ,				EEventID.ePVPReady_ACK				);
			m_dicEventPair.Add ( EEventID.ePVPStart_REQ,				EEventID.ePVPStart_ACK				);
			m_dicEventPair.Add ( EEventID.ePVPFinish_REQ,				EEventID.ePVPFinish_ACK				);
			m_dicEventPair.Add ( EEventID.eDynamicDataUpdate_REQ,		EEventID.eDynamicDataUpdate_ACK		);
			m_dicEventPair.Add ( EEventID.eBossRank_REQ,				EEventID.eBossRank_ACK				);
			m_dicEventPair.Add ( EEventID.eBossListRenew_REQ,			EEventID.eBossListRenew_ACK			);
			m_dicEventPair.Add ( EEventID.eCubicChargeStart_REQ,		EEventID.eCubicChargeStart_ACK		);
			m_dicEventPair.Add ( EEventID.eCubicChargeFinish_REQ,		EEventID.eCubicChargeFinish_ACK		);
			m_dicEventPair.Add ( EEventID.eGoldCharge_REQ,				EEventID.eGoldCharge_ACK			);
			m_dicEventPair.Add ( EEventID.eCompassCharge_REQ,			EEventID.eCompassCharge_ACK			);
			m_dicEventPair.Add ( EEventID.eFastBattleCharge_REQ,		EEventID.eFastBattleCharge_ACK		);
			m_dicEventPair.Add ( EEventID.eVisit_REQ,					EEventID.eVisit_ACK					);
			m_dicEventPair.Add ( EEventID.ePostCouponPay_REQ,			EEventID.ePostCouponPay_ACK			);
			m_dicEventPair.Add ( EEventID.eAccountNickCreate_REQ,		EEventID.eAccountNickCreate_ACK		);
			m_dicEventPair.Add ( EEventID.eShopCostumeBuy_REQ,			EEventID.eShopCostumeBuy_ACK		);
			m_dicEventPair.Add ( EEventID.eCostumeChange_REQ,			EEventID.eCostumeChange_ACK			);
			// The guild pairs run through eGuildBreakup_REQ. Guild raid, buff and chat entries are
			// added further down as separate keys, each with its own ACK.
			m_dicEventPair.Add ( EEventID.eGuildCreate_REQ,				EEventID.eGuildCreate_ACK			);
			m_dicEventPair.Add ( EEventID.eGuildList_REQ,				EEventID.eGuildList_ACK				);
			m_dicEventPair.Add ( EEventID.eGuildJoinReq_REQ,			EEventID.eGuildJoinReq_ACK			);
			m_dicEventPair.Add ( EEventID.eGuildJoinReqCancel_REQ,		EEventID.eGuildJoinReqCancel_ACK	);
			m_dicEventPair.Add ( EEventID.eGuildReqAccept_REQ,			EEventID.eGuildReqAccept_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildReqReject_REQ,			EEventID.eGuildReqReject_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildUserKick_REQ,			EEventID.eGuildUserKick_ACK			);
			m_dicEventPair.Add ( EEventID.eGuildInfo_REQ,				EEventID.eGuildInfo_ACK				);
			m_dicEventPair.Add ( EEventID.eGuildIntroChange_REQ,		EEventID.eGuildIntroChange_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildSearch_REQ,				EEventID.eGuildSearch_ACK			);
			m_dicEventPair.Add ( EEventID.eGuildUserGradeChange_REQ,	EEventID.eGuildUserGradeChange_ACK	);
			m_dicEventPair.Add ( EEventID.eGuildAllMessage_REQ,			EEventID.eGuildAllMessage_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildWithdrawal_REQ,			EEventID.eGuildWithdrawal_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildBreakup_REQ,			EEventID.eGuildBreakup_ACK			);
			m_dicEventPair.Add ( EEventID.eColleagueList_REQ,			EEventID.eColleagueList_ACK			);
			m_dicEventPair.Add ( EEventID.eDIMList_REQ,					EEventID.eDIMList_ACK				);
			m_dicEventPair.Add ( EEventID.eDIMStart_REQ,				EEventID.eDIMStart_ACK				);
			m_dicEventPair.Add ( EEventID.eDIMFinish_REQ,				EEventID.eDIMFinish_ACK				);
			m_dicEventPair.Add ( EEventID.eCHS_CheckUserGetNotice_REQ,	EEventID.eCHS_CheckUserGetNotice_ACK);
			m_dicEventPair.Add ( EEventID.eGuildRaidGetList_REQ,		EEventID.eGuildRaidGetList_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildRaidStart_REQ,			EEventID.eGuildRaidStart_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildRaidFinish_REQ,			EEventID.eGuildRaidFinish_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildRaidRankGetAll_REQ,		EEventID.eGuildRaidRankGetAll_ACK	);
			m_dicEventPair.Add ( EEventID.eGuildRaidLastRankGetAll_REQ,	EEventID.eGuildRaidLastRankGetAll_ACK);
			m_dicEventPair.Add ( EEventID.eGuildRaidUserRankGetAll_REQ,	EEventID.eGuildRaidUserRankGetAll_ACK);
			m_dicEventPair.Add ( EEventID.eSpeakerItemBuy_REQ,			EEventID.eSpeakerItemBuy_ACK		);
			m_dicEventPair.Add ( EEventID.eSpeakerItemUse_REQ,			EEventID.eSpeakerItemUse_ACK		);
			// Changes in alignment here are cosmetic; each line is still a single Add. A REQ whose
			// pair is absent from the table gets eDefault from GetAckID.
			m_dicEventPair.Add ( EEventID.eCHS_CheckSpeackerItemNotice_REQ,	EEventID.eCHS_CheckSpeackerItemNotice_ACK);
			m_dicEventPair.Add ( EEventID.eWeldatoAccountCreate_REQ,			EEventID.eWeldatoAccountCreate_ACK		);
			m_dicEventPair.Add ( EEventID.eWeldatoPasswordFind_REQ,			EEventID.eWeldatoPasswordFind_ACK		);
			// eTutoUpdate_REQ, and eDeviceConfirm_REQ, eStoryUpdate_REQ and eTutoComplete_REQ
			// further down, are paired here and are also in the false list of JEvent.popupWaiting.
			m_dicEventPair.Add ( EEventID.eTutoUpdate_REQ,					EEventID.eTutoUpdate_ACK				);
			m_dicEventPair.Add ( EEventID.eCHS_Guild_Chat_REQ,				EEventID.eCHS_Guild_Chat_ACK			);
			m_dicEventPair.Add ( EEventID.eCHS_Guild_Chat_Join_REQ,			EEventID.eCHS_Guild_Chat_Join_ACK		);
			m_dicEventPair.Add ( EEventID.eCHS_Guild_Chat_Withdrawal_REQ,	EEventID.eCHS_Guild_Chat_Withdrawal_ACK	);
			m_dicEventPair.Add ( EEventID.eCHS_Guild_Chat_Breakup_REQ,		EEventID.eCHS_Guild_Chat_Breakup_ACK	);
			m_dicEventPair.Add ( EEventID.eRobotGuildRecommend_REQ,			EEventID.eRobotGuildRecommend_ACK		);
			m_dicEventPair.Add ( EEventID.eChangeUserOption_REQ,			EEventID.eChangeUserOption_ACK			);
			m_dicEventPair.Add ( EEventID.eReviewReward_REQ,				EEventID.eReviewReward_ACK				);
			m_dicEventPair.Add ( EEventID.eDeviceConfirm_REQ,				EEventID.eDeviceConfirm_ACK				);
			m_dicEventPair.Add ( EEventID.eStoryUpdate_REQ,					EEventID.eStoryUpdate_ACK				);
			m_dicEventPair.Add ( EEventID.eRecommendUser_REQ,				EEventID.eRecommendUser_ACK				);
			m_dicEventPair.Add ( EEventID.eRecommendUserList_REQ,			EEventID.eRecommendUserList_ACK			);
			m_dicEventPair.Add ( EEventID.eUnitSlotExtend_REQ,				EEventID.eUnitSlotExtend_ACK			);
			m_dicEventPair.Add ( EEventID.eItemSlotExtend_REQ,				EEventID.eItemSlotExtend_ACK			);
			m_dicEventPair.Add ( EEventID.eAccountUnregister_REQ,			EEventID.eAccountUnregister_ACK			);
			m_dicEventPair.Add ( EEventID.eCHS_Change_NICK_REQ,				EEventID.eCHS_Change_NICK_ACK			);
			// World boss entries are keys separate from the eBoss ones above, so each resolves to
			// its own eWorldBoss ACK.
			m_dicEventPair.Add ( EEventID.eWorldBossList_REQ,				EEventID.eWorldBossList_ACK				);
			m_dicEventPair.Add ( EEventID.eWorldBossRankList_REQ,			EEventID.eWorldBossRankList_ACK			);
			m_dicEventPair.Add ( EEventID.eWorldBossLastRankList_REQ,		EEventID.eWorldBossLastRankList_ACK		);
			m_dicEventPair.Add ( EEventID.eWorldBossStart_REQ,				EEventID.eWorldBossStart_ACK			);
			m_dicEventPair.Add ( EEventID.eWorldBossFinish_REQ,				EEventID.eWorldBossFinish_ACK			);
			m_dicEventPair.Add ( EEventID.eTowerStart_REQ,					EEventID.eTowerStart_ACK				);
			m_dicEventPair.Add ( EEventID.eTowerFinish_REQ,					EEventID.eTowerFinish_ACK				);
			m_dicEventPair.Add ( EEventID.eRepresentUnitUpdate_REQ,			EEventID.eRepresentUnitUpdate_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildDonatePointBuy_REQ,			EEventID.eGuildDonatePointBuy_ACK		);
			m_dicEventPair.Add ( EEventID.eGuildBuffBuy_REQ,				EEventID.eGuildBuffBuy_ACK				);
			m_dicEventPair.Add ( EEventID.eGuildBuffClear_REQ,				EEventID.eGuildBuffClear_ACK			);
			// Start and finish requests are paired separately: the Start REQ yields the Start ACK
			// and the Finish REQ yields the Finish ACK.
			m_dicEventPair.Add ( EEventID.eDailyCubicPackageBuyStart_REQ,	EEventID.eDailyCubicPackageBuyStart_ACK	);
			m_dicEventPair.Add ( EEventID.eDailyCubicPackageBuyFinish_REQ,	EEventID.eDailyCubicPackageBuyFinish_ACK);
			m_dicEventPair.Add ( EEventID.eDailyCubicReceipt_REQ,			EEventID.eDailyCubicReceipt_ACK			);
			m_dicEventPair.Add ( EEventID.eUnitSellByGrade_REQ,				EEventID.eUnitSellByGrade_ACK			);
			m_dicEventPair.Add ( EEventID.eItemSellByGrade_REQ,				EEventID.eItemSellByGrade_ACK			);
			m_dicEventPair.Add ( EEventID.eTutoComplete_REQ,				EEventID.eTutoComplete_ACK				);
			m_dicEventPair.Add ( EEventID.eUnitReincarnation_REQ,			EEventID.eUnitReincarnation_ACK			);
			// eUnitDecompose_REQ, eItemDecompose_REQ and eEventList_REQ, together with
			// eNewNoticeGet_REQ a few lines on, complete the set of popupWaiting false IDs.
			m_dicEventPair.Add ( EEventID.eUnitDecompose_REQ,				EEventID.eUnitDecompose_ACK				);
			m_dicEventPair.Add ( EEventID.eItemDecompose_REQ,				EEventID.eItemDecompose_ACK				);
			m_dicEventPair.Add ( EEventID.eEventList_REQ,					EEventID.eEventList_ACK					);
			m_dicEventPair.Add ( EEventID.eEventRewardReceipt_REQ,			EEventID.eEventRewardReceipt_ACK		);
			m_dicEventPair.Add ( EEventID.eKaKaoListGet_REQ,				EEventID.eKaKaoListGet_ACK				);
			m_dicEventPair.Add ( EEventID.eInviteKakao_REQ,					EEventID.eInviteKakao_ACK				);
			m_dicEventPair.Add ( EEventID.eInviteKakaoCount_REQ,			EEventID.eInviteKakaoCount_ACK			);
			m_dicEventPair.Add ( EEventID.eKakaoReceiveOptionChange_REQ,	EEventID.eKakaoReceiveOptionChange_ACK	);
			m_dicEventPair.Add ( EEventID.ePVEImmediateFinish_REQ,			EEventID.ePVEImmediateFinish_ACK		);
			m_dicEventPair.Add ( EEventID.eSweepItemBuy_REQ,				EEventID.eSweepItemBuy_ACK				);
			m_dicEventPair.Add ( EEventID.eFragmentUnitCall_REQ,			EEventID.eFragmentUnitCall_ACK			);
			m_dicEventPair.Add ( EEventID.eEliteDungeonBuy_REQ,				EEventID.eEliteDungeonBuy_ACK			);
			m_dicEventPair.Add ( EEventID.eNewNoticeGet_REQ,				EEventID.eNewNoticeGet_ACK				);
			m_dicEventPair.Add ( EEventID.eEliteStart_REQ,					EEventID.eEliteStart_ACK				);
			m_dicEventPair.Add ( EEventID.eEliteFinish_REQ,					EEventID.eEliteFinish_ACK				);
			m_dicEventPair.Add ( EEventID.eEliteImmediateFinish_REQ,		EEventID.eEliteImmediateFinish_ACK		);
			m_dicEventPair.Add ( EEventID.ePostUnitSelect_REQ,				EEventID.ePostUnitSelect_ACK			);
			// The eDunChallenge entries form five pairs, and each step's REQ answers with its own
			// ACK.
			m_dicEventPair.Add ( EEventID.eDunChallengeLvSelect_REQ,		EEventID.eDunChallengeLvSelect_ACK		);
			m_dicEventPair.Add ( EEventID.eDunChallengeList_REQ,			EEventID.eDunChallengeList_ACK			);
			m_dicEventPair.Add ( EEventID.eDunChallengeStart_REQ,			EEventID.eDunChallengeStart_ACK			);
			m_dicEventPair.Add ( EEventID.eDunChallengeFinish_REQ,			EEventID.eDunChallengeFinish_ACK		);
			m_dicEventPair.Add ( EEventID.eDunChallengeGetReward_REQ,		EEventID.eDunChallengeGetReward_ACK		);
			// ePreAccountLogin_REQ is paired separately from eAccountLogin_REQ at the top, so the
			// two requests get different ACK IDs.
			m_dicEventPair.Add ( EEventID.ePreAccountLogin_REQ,				EEventID.ePreAccountLogin_ACK			);
			m_dicEventPair.Add ( EEventID.eFacebookLikeReward_REQ,			EEventID.eFacebookLikeReward_ACK		);
			m_dicEventPair.Add ( EEventID.eFacebookConnect_REQ,				EEventID.eFacebookConnect_ACK			);
			m_dicEventPair.Add ( EEventID.eUnitRandomBuyTuto_REQ,			EEventID.eUnitRandomBuyTuto_ACK			);
			m_dicEventPair.Add ( EEventID.eFacebookFriendList_REQ,			EEventID.eFacebookFriendList_ACK		);
			m_dicEventPair.Add ( EEventID.eFacebookLogout_REQ,				EEventID.eFacebookLogout_ACK			);
		}
		
		/// <summary>
		/// Returns the paired ACK for a REQ ID, or eDefault when eEventID is not a key, which is
		/// the case for any ACK ID and for eDefault itself. For example, GetAckID(ePVEStart_REQ)
		/// gives ePVEStart_ACK, while GetAckID(ePVEStart_ACK) gives eDefault.
		/// </summary>
		public static EEventID GetAckID ( EEventID eEventID ) {
			// The ContainsKey check keeps the indexer from throwing KeyNotFoundException on an
			// unpaired ID and sends that case to the eDefault return below.
			if ( m_dicEventPair.ContainsKey ( eEventID ) == true ) {
				return m_dicEventPair [ eEventID ];
			}

			// eDefault is never a value in the table, so a result of eDefault always means that no
			// pair was found.
			return EEventID.eDefault;
		}


    }
}
