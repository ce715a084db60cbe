/*
 * Server reply handlers for friends, mail, guilds, guild raids, the world boss, daily dungeons,
 * the tower, costumes, the shop and account options. Each handler takes a JEvent and pulls its
 * fields with one chained Read().Get(...) call, whose order must match the order the fields were
 * written. It copies the values into the shared Info state and refreshes whatever page or popup is
 * open. Pages are reached through the current JPage page or through references cached on Info, and
 * each is touched only when present, so a reply that arrives after its page closed still updates
 * the account data. Some replies also open a scene or a result popup, or send a follow-up request
 * to this client or the chat client.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UtilSys;
using JClass;
using JEvtSys;
using SceneSys;
using IFacebook;

namespace JNetSys
{
    partial class JNetClient : JEvtMapper
    {
        #region Message Processor
        #region Friend ACK
        /// <summary>
        /// Reply to accepting a friend request. The payload is a single account UID, and that
        /// request's row is removed from the friend list. GetComponent yields null when the current
        /// page has no PageFriendList, and the reply then changes nothing.
        /// </summary>
        protected JError OnFriendReqAccept_ACK(JEvent jEvt)
        {
            int AccountUID = -1;
            jEvt.Read().Get(ref AccountUID);

            PageFriendList pgFriendList = JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pgFriendList)
            {
                pgFriendList.RemoveItemList(AccountUID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Same single-UID payload and the same row removal as the accept reply above.
        /// </summary>
        protected JError OnFriendReqDel_ACK(JEvtSys.JEvent jEvt)
        {
            int AccountUID = -1;
            jEvt.Read().Get(ref AccountUID);

            PageFriendList pgFriendList = JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pgFriendList)
            {
                pgFriendList.RemoveItemList(AccountUID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// The rejected request's row leaves the list, read from the same single-UID payload.
        /// </summary>
        protected JError OnFriendReqReject_ACK(JEvtSys.JEvent jEvt)
        {
            int AccountUID = -1;
            jEvt.Read().Get(ref AccountUID);

            PageFriendList pgFriendList = JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pgFriendList)
            {
                pgFriendList.RemoveItemList(AccountUID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Removing a friend also removes the row by account UID. No account data on Info changes
        /// here, only the open page.
        /// </summary>
        protected JError OnFriendDel_ACK(JEvtSys.JEvent jEvt)
        {
            int AccountUID = -1;
            jEvt.Read().Get(ref AccountUID);

            PageFriendList pgFriendList = JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pgFriendList)
            {
                pgFriendList.RemoveItemList(AccountUID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Reply to sending friend points to one friend: the result value, the friend UID and the
        /// reward ID, in that order.
        /// </summary>
        protected JError OnFriendPointSend_ACK(JEvtSys.JEvent jEvt)
        {
            short _result = 0;
            int _friendAccountUID = -1;
            int _rewardID = 0;
            
            jEvt.Read().Get(ref _result).Get(ref _friendAccountUID).Get(ref _rewardID);

            // The friend-point display is refreshed from the result even when the friend list page
            // is not open.
            GUIMgr.single.RefreshFriendPoint(_result);

            PageFriendList pgFriendList = JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pgFriendList)
            {
                pgFriendList.RefreshSendPointBtn(_friendAccountUID, _rewardID);
                pgFriendList.RefreshSendPointAllBtn();
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Bulk version of the point send. The map has one entry per friend the points reached,
        /// passed as friend UID and reward ID in the same order the single-send reply uses. An
        /// empty map still refreshes the point display and the send-all button.
        /// </summary>
        protected JError OnFriendPointSendAll_ACK(JEvtSys.JEvent jEvt)
        {
            short _result = 0;
            Dictionary<int, int> _sendFriendList = new Dictionary<int, int>();
            jEvt.Read().Get(ref _result).Get(ref _sendFriendList);
            
            GUIMgr.single.RefreshFriendPoint(_result);

            PageFriendList pgFriendList = JPage.obj.GetCurPage().GetComponent<PageFriendList>();
            if (pgFriendList)
            {
                // 전송 완료된 친구들...
                foreach (KeyValuePair<int, int> sendFriend in _sendFriendList)
                {
                    pgFriendList.RefreshSendPointBtn(sendFriend.Key, sendFriend.Value);
                }
                // 전체 전송 갱신하고....
                pgFriendList.RefreshSendPointAllBtn();
            }
            return JError.eFRET_OK;
        }
        #endregion
        #region Account ACK
        /// <summary>
        /// Loads another player's home for viewing. Units, decks, the costume map and the level are
        /// read in that order and stored on Info. The level's start value of 1 is overwritten by
        /// the read.
        /// </summary>
        protected JError OnVisit_ACK(JEvent jEvt)
        {
            List<JUnitInfo> listVisitUnitInfo = new List<JUnitInfo>();
            List<JUnitDequeInfo> listVisitDeckInfo = new List<JUnitDequeInfo>();
            Dictionary<long, short> dicCostumeOther = new Dictionary<long, short>();
            byte visitLevel = 1;

            jEvt.Read().Get(ref listVisitUnitInfo).Get(ref listVisitDeckInfo).Get(ref dicCostumeOther).Get(ref visitLevel);
            Info.m_listVisitUnitInfo = listVisitUnitInfo;
            Info.m_listVisitUnitDequeInfo = listVisitDeckInfo;
            Info.m_byVisitLevel = visitLevel;
            // The previous costume map is emptied before its reference is replaced, so anything
            // still holding the old dictionary sees it empty.
            Info.m_dicCostumeOther.Clear();
            Info.m_dicCostumeOther = dicCostumeOther;
            // The scene opens only after all the visit data is stored on Info.
            SceneMgr.single.OpenScene("VisitHome");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// The whole post list goes to the post popup cached on Info, which splits it. Without that
        /// popup the list is dropped.
        /// </summary>
        protected JError OnPostList_ACK(JEvent jEvt)
        {
            List<JPostList> _listPost = new List<JPostList>();
            
            jEvt.Read().Get(ref _listPost);
            if (Info.puPostList)
            {
                Info.puPostList.DivideList(_listPost);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Reply to collecting posts. Each receipt carries the reward type, the amount received and
        /// the new balance for that money type.
        /// </summary>
        protected JError OnPostListReceipt_ACK(JEvent jEvt)
        {
            List<JPostListReceipt> _listPost = new List<JPostListReceipt>();

            jEvt.Read().Get(ref _listPost);
            
            PopupPostList pgPostList = SceneSys.JPage.obj.GetPageComponent<PopupPostList>();
            
            // The confirm box appears unless some receipt is a costume. Example: receipts for gold
            // and a costume give one gold line in msg but no box, while a gold-only receipt shows
            // the box with one line.
            bool bShowMsg = true;
            string msg = string.Empty;

            for (int i = 0; i < _listPost.Count; ++i)
            {
                // Balances are set to the server's value, not incremented, so applying the same
                // receipt twice leaves the same balance.
                Info.SetMoney((EMoneyType)_listPost[i].m_byRewardType, _listPost[i].m_nCurValue);
                if (pgPostList != null)
                {
                    // Row removal and message lines happen only while the post popup is open.
                    // Without it, msg stays empty.
                    pgPostList.RemoveItem(_listPost[i].m_nPostUID);

                    // Each collected post adds one UI0353 line, built from the reward type and
                    // amount and ended with a newline.
                    string strName = pgPostList.MakePostNameVal(_listPost[i].m_byRewardType, _listPost[i].m_nGetValue);
                    msg += Strings.GetSTR("UI0353", strName) + "\n";
                }

                if (_listPost[i].m_byRewardType == (byte)EMoneyType.eCostume) // 코스튬 기타 등등 별도 메세지 박스 들어가는..
                {
                    bShowMsg = false;
                }
            }
            if (bShowMsg)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(msg);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Collect-all reply. It clears the new-post flag and the popup's contents, then sets each
        /// balance from the receipts. Unlike the single receipt reply, it shows no message, and the
        /// balances update even without the popup.
        /// </summary>
        protected JError OnPostListReceiptAll_ACK(JEvent jEvt)
        {
            List<JPostListReceipt> _listPost = new List<JPostListReceipt>();
            
            jEvt.Read().Get(ref _listPost);

            Info.newPost = false;
            PopupPostList pgPostList = SceneSys.JPage.obj.GetPageComponent<PopupPostList>();
            if (pgPostList != null)
            { 
                pgPostList.ClearInfo(); 
            }

            for (int i = 0; i < _listPost.Count; ++i)
            {
                Info.SetMoney((EMoneyType)_listPost[i].m_byRewardType, _listPost[i].m_nCurValue);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Home badge check. Eight values arrive in order: new post, new friend request, new
        /// coupon, guild raid open, world boss open, remaining days for the daily cubic post,
        /// whether that daily reward was taken, and new notice.
        /// </summary>
        protected JError OnHomeNewCheck_ACK(JEvent jEvt)
        {            
            bool bNewPost = false;
            bool bNewReqFriend = false;
            bool bNewCoupon = false;
            bool bNewNotice = false;
            byte byCubicPostRemainDay = 0;
            bool bRewardGetCubicPost = false;

            // The two event flags are read straight into Info, so they update even when the home
            // page is not cached.
            jEvt.Read().Get(ref bNewPost).Get(ref bNewReqFriend).Get(ref bNewCoupon).Get(ref Info.bEnableGuildRaid).Get(ref Info.bEnableWorldBoss).Get(ref byCubicPostRemainDay).Get(ref bRewardGetCubicPost).Get(ref bNewNotice);
            Info.newPost            = bNewPost;
            Info.newCoupon          = bNewCoupon;
            Info.newReqFriend       = bNewReqFriend;
            Info.newNotice          = bNewNotice;
            Info.jAccountInfo.m_byRemainDay = byCubicPostRemainDay;
            Info.jAccountInfo.m_bDailyCubicReceipt = bRewardGetCubicPost;

            if (Info.pgHome != null)
            {
                // Post and coupon share one icon. Icons and the two event buttons are only
                // switched on here, never off, so a false value leaves whatever the page already
                // shows.
                if (bNewPost || bNewCoupon)
                {
                    Info.pgHome.ActiveNewIcon(PageHome.NewIconType.ePost, true);
                }
                if (bNewReqFriend)
                {
                    Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eFriend, true);
                }
                // The achieve icon uses flags already on Info; this reply carries no achievement
                // data.
                if (Info.newDailyAchieve || Info.newNormalAchieve)
                {
                    Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eAchieve, true);
                } 
                if (bNewNotice)
                {
                    Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eNotice, true);
                }

                // 섬멸전 이벤트 참가 가능 유무
                if (Info.bEnableGuildRaid)
                {
                    Info.pgHome.ShowGuildRaidBtn(Info.bEnableGuildRaid);
                }
                // 월드보스 이벤트 참가 가능 유무
                if (Info.bEnableWorldBoss)
                {
                    Info.pgHome.ShowWorldBossBtn(Info.bEnableWorldBoss);
                }

                // 큐빅 우편물 일일 남은일자 갱신.
                if (Info.jAccountInfo.m_byRemainDay != byCubicPostRemainDay)
                {
                    Info.jAccountInfo.m_byRemainDay = byCubicPostRemainDay;
                }
                // The daily cubic popup and the home page both redraw their remaining-day display
                // after the value is stored on the account info.
                if (Info.puDailyCubicInfo != null)
                {
                    Info.puDailyCubicInfo.RefreshRemainDay();
                }
                Info.pgHome.RefreshDailyCubicDay();
            }
			
			if (bNewNotice)
            {
                // Set outside the home check, so a new notice is flagged even when the home page
                // is not cached.
                Info.newNoticeSendREQ = true;
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Coupon payout from a post: the post UID, then granted units, then granted items. The
        /// post row leaves the popup first.
        /// </summary>
        protected JError OnPostCouponPay_ACK(JEvent jEvt)
        {
            long _nPostUID = -1;

            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();

            jEvt.Read().Get(ref _nPostUID).Get(ref listUnit).Get(ref listItem);

            PopupPostList _popup = SceneSys.JPage.obj.GetPageComponent<PopupPostList>();
            if (_popup)
            {
                _popup.RemoveItem(_nPostUID);
            }

            // Units take precedence. When the reply has any units, items in the same reply are not
            // added here.
            if (listUnit.Count > 0)
            {
                // Clearing first means the queue holds only this reply's units when PopupBuyUnit
                // opens.
                Info.m_qUnitShowMsgBox.Clear(); // 혹시 이전데이터 날라가라.. 걍.

                foreach (JUnitInfo _unit in listUnit)
                {
                    // Dictionary.Add throws on a key already present, so each granted unit UID
                    // must be new to the account.
                    Info.jAccountInfo.m_dictUnit.Add(_unit.m_nUnitUID, _unit);
                    Info.m_qUnitShowMsgBox.Enqueue(_unit);
                    short unitID = (short)_unit.m_sUnitID;
                    // A unit ID not yet in the unit book gets an entry set to false. Existing
                    // entries keep their value.
                    if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(unitID))
                    {
                        Info.jAccountInfo.m_dictUnitBook.Add(unitID, false);
                    }
                }

                SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");
            }
            else if (listItem.Count > 0)
            {
                // The reward popup is cleared before the item UIDs are added, then ShowNextProduct
                // starts stepping through them.
                PopupMultipleReward pu = (PopupMultipleReward)SceneSys.JPage.obj.OpenPopup(PopupMultipleReward.Name);
                pu.Clear();

                foreach (JItemInfo _item in listItem)
                {
                    // As with units, Add needs each item UID to be new to the account dictionary.
                    Info.jAccountInfo.m_dictItem.Add(_item.m_nItemUID, _item);

                    pu.listItem.Add(_item.m_nItemUID);
                }

                pu.ShowNextProduct();
            }

            return JError.eFRET_OK;
        }
        #endregion
        #region Etc ACK
        /// <summary>
        /// Nickname creation reply. It stores the confirmed nick, moves to Home and tells the chat
        /// server the nick changed. It then reports the registration to Facebook app events and to
        /// the tracking binding.
        /// </summary>
        protected JError OnAccountNickCreate_ACK(JEvent jEvt)
        {
            string strNick = string.Empty;
            jEvt.Read().Get(ref strNick);

            Info.jAccountInfo.m_strNick = strNick;

            SceneMgr.single.OpenScene("Home");
            JChatNetClient.Obj.Change_Nick_REQ(Info.jAccountInfo.m_nAccountUID);

            Dictionary<string, object> dicName = new Dictionary<string, object>();
            dicName["Nick"] = Info.jAccountInfo.m_strNick;
            FB.AppEvents.LogEvent("fb_mobile_complete_registration", null, dicName);

            // The account mail is passed as the email, the user ID and the Google user ID.
            MATSDK.MATBinding.SetUserName(strNick);
            MATSDK.MATBinding.SetUserEmail(Info.jAccountInfo.m_strMail);
            MATSDK.MATBinding.SetUserId(Info.jAccountInfo.m_strMail);
            MATSDK.MATBinding.SetGoogleUserId(Info.jAccountInfo.m_strMail);
            MATSDK.MATBinding.MeasureEvent("registration");

            return JError.eFRET_OK;
        }
        #endregion
        #region Shop ACK
        /// <summary>
        /// Costume purchase reply: the costume ID, the money type and the new balance for that
        /// type.
        /// </summary>
        protected JError OnShopCostumeBuy_ACK(JEvtSys.JEvent jEvt)
        {
            short costumeId = -1;
            byte  byMoneyType = 0;
            int nMoney = -1;

            jEvt.Read().Get(ref costumeId).Get(ref byMoneyType).Get(ref nMoney);

            Info.SetMoney((EMoneyType)byMoneyType, nMoney);
            // The owned list is kept free of duplicates; a repeated ID is only logged as an error.
            if (!Info.jAccountInfo.m_listCostume.Contains(costumeId))
            {
                Info.jAccountInfo.m_listCostume.Add(costumeId);
            }
            else
            {
                Debug.LogError("Request duplicated Costume inserted! " + costumeId);
            }

            if (Info.pgCostume != null)
            {
                Info.pgCostume.CostumeListRefresh(costumeId);
            }
                       
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0443", Info.shop_buying));
            Info.shop_buying = string.Empty;
            
            return JError.eFRET_OK;
        }
        #endregion
        #region Costume ACK
        /// <summary>
        /// Equip reply: a unit UID and a costume ID, where -1 means no costume. No entry with -1
        /// does nothing, and no entry with an ID adds it. An existing entry with an ID replaces it,
        /// and an existing entry with -1 removes it.
        /// </summary>
        protected JError OnCostumeChange_ACK(JEvtSys.JEvent jEvt)
        {
            long   unitUID    = -1;
            short  costumeID  = -1;

            jEvt.Read().Get(ref unitUID).Get(ref costumeID);

            short prevCostumeId = -1;
            if (Info.jAccountInfo.m_dicCostumeEquip.ContainsKey(unitUID) == false)
            {
                if (costumeID != -1)
                {
                    Info.jAccountInfo.m_dicCostumeEquip.Add(unitUID, costumeID);
                }
            }
            else
            {
                // The old costume is kept so its row can be redrawn too. It stays -1 if the unit
                // had none.
                prevCostumeId = Info.jAccountInfo.m_dicCostumeEquip[unitUID];
                if (costumeID != -1)
                {
                    Info.jAccountInfo.m_dicCostumeEquip[unitUID] = costumeID;
                }
                else
                {
                    Info.jAccountInfo.m_dicCostumeEquip.Remove(unitUID);
                }
            }

            if (Info.pgCostume != null)
            {
                // Redraw runs only while the costume page is cached. The preview and world costume
                // reload first, then the unit row, then both costume rows. Example: a unit moving
                // from costume 7 to costume 9 redraws rows 9 and 7.
                Info.PreviewCostume(costumeID);
                WorldCostume.single.ReLoad();

                Info.pgCostume.UnitListRefresh(unitUID);

                Info.pgCostume.CostumeListRefresh(costumeID);
                Info.pgCostume.CostumeListRefresh(prevCostumeId);
            }

            return JError.eFRET_OK;
        }
        #endregion
        #region PVE ACK
        /// <summary>
        /// Daily dungeon list: the open dungeon IDs, then the current day. The day is set on the
        /// PVE page before the list, and the list call also receives it.
        /// </summary>
        protected JError OnDIMList_ACK(JEvtSys.JEvent jEvt)
        {
            List<short> dungeonOpenList = new List<short>();
            short sDIMDay = 0;
            jEvt.Read().Get(ref dungeonOpenList).Get(ref sDIMDay);

            if (Info.pgPVEList != null)
            {
                Info.pgPVEList.SetCurDay(sDIMDay);
                Info.pgPVEList.SetCurList(dungeonOpenList, sDIMDay);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Daily dungeon start. The key count and the helper unit arrive, the key display updates,
        /// PvP is marked off, and the helper is stored on Info for the battle.
        /// </summary>
        protected JError OnDIMStart_ACK(JEvtSys.JEvent jEvt)
        {
            short sAdvKey = 0;
            JCollegueUnitInfo collegueUnitInfo = new JCollegueUnitInfo();
            jEvt.Read().Get(ref sAdvKey).Get(ref collegueUnitInfo);

            GUIMgr.single.RefreshKeyDim(sAdvKey);
            Info.is_pvp = false;
            Info.m_jCollegeUnit = collegueUnitInfo;

            if (Info.puPVEStart != null)
            {
                // The start button is turned off before the Battle scene opens.
                Info.puPVEStart.SetButtonEnable(false);
            }
            SceneSys.SceneMgr.single.OpenScene("Battle");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Daily dungeon result. The win flag and the dungeon ID are read first. The remaining
        /// reward fields are read only when the result popup opened and the battle was won.
        /// </summary>
        protected JError OnDIMFinish_ACK(JEvtSys.JEvent jEvt)
        {
            short sAdvID = -1;
            bool bIsWin = false;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            List<JRewardEvlStone> listEvl = new List<JRewardEvlStone>();
            int nGoldReward = 0;

            bool _bLvUp = false;
            short _sKeyAdv = 0;
            
            jEvt.Read().Get(ref bIsWin).Get(ref sAdvID);

            SceneSys.JPage.obj.CloseChatBox();
            // The popup becomes the world's result page.
            PopupWeeklyResult pu = (PopupWeeklyResult)SceneSys.JPage.obj.OpenPopup(PopupWeeklyResult.Name);
            if (pu)
            {
                WorldSys.World.single.resultPage = pu;

                pu.gameObject.SetActive(false); //ChangeResultInfo에서 켬
                
                pu.ChangeResultInfo(bIsWin);

                if (bIsWin)
                {
                    // Win order: units, items, evolution stones, gold reward, level-up flag,
                    // adventure key count. The level-up flag goes to Info and the key display
                    // refreshes before the popup gets the rewards.
                    jEvt.Read().Get(ref listUnit).Get(ref listItem).Get(ref listEvl).Get(ref nGoldReward).Get(ref _bLvUp).Get(ref _sKeyAdv);
                    Info.bLvUpState = _bLvUp;
                    GUIMgr.single.RefreshKeyAdv(_sKeyAdv);
                    pu.SetInfo(listUnit, listItem, listEvl, nGoldReward);
                }
            }
            // While AndroidGooglePlus reports valid, a local count of daily dungeon clears is
            // raised on every result, win or loss, then saved and sent to the achievement.
            // Example: a stored 4 becomes 5.
            if (AndroidGooglePlus.Obj.IsValid())
            {
                int nValue = PlayerPrefs.GetInt("google_ach_daily_dun_clear", 0) + 1;
                PlayerPrefs.SetInt("google_ach_daily_dun_clear", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eDAILY_DUN_CLEAR, nValue);
            }
            return JError.eFRET_OK;
        }
        #endregion
        #region Guild ACK
        /// <summary>
        /// Guild creation reply: the new guild's info and the gold left after paying for it.
        /// </summary>
        protected JError OnGuildCreate_ACK(JEvent jEvt)
        {
            JGuildInfo _guildInfo = new JGuildInfo();
            int         nCurGold = 0;

            jEvt.Read().Get(ref _guildInfo).Get(ref nCurGold);
            if (AndroidGooglePlus.Obj.IsValid())
            {
                // Gold spent is the stored balance minus the reply's balance, floored at zero, and
                // added to a running total in PlayerPrefs. Example: 5000 stored and 3000 received
                // adds 2000, so a total of 1000 becomes 3000. The stored balance is read before
                // RefreshGold runs.
                int nSpent = (int)Info.jAccountInfo.m_nGold - nCurGold;
                if (nSpent < 0)
                {
                    nSpent = 0;
                }
                int nValue = PlayerPrefs.GetInt("google_ach_spend_gold", 0) + nSpent;
                PlayerPrefs.SetInt("google_ach_spend_gold", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, nValue);
            }

            GUIMgr.single.RefreshGold(nCurGold);

            Info.bJoinGuild = true;
            // Only the guild UID is copied into the account's guild info. The chat log is cleared
            // and a creation message is set before going Home.
            Info.jAccountInfo.m_jGuildInfo.m_nGuildUID = _guildInfo.m_nGuildUID;
            Info.listGuildChatContent.Clear();
            Info.strGuildEventMsg = Strings.GetSTR("UI0542", _guildInfo.m_strGuildName);

            SceneSys.SceneMgr.single.OpenScene("Home");

            // The chat server is asked to join the guild channel after the scene change is
            // requested.
            JChatNetClient.Obj.Guild_Chat_Join_REQ();

            Dictionary<string, object> dicName = new Dictionary<string, object>();
            dicName["Name"] = _guildInfo.m_strGuildName;
            FB.AppEvents.LogEvent("ESTABLISHED_GUILD", null, dicName);

            MATSDK.MATBinding.MeasureEvent("Established_Guild");
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Guild page data. The read order is request list, recommended list, guild info, member
        /// list, but SetInfo takes the guild info last.
        /// </summary>
        protected JError OnGuildList_ACK(JEvent jEvt)
        {
            List<JGuildListInfo> _requestlist = new List<JGuildListInfo>();
            List<JGuildListInfo> _reclist = new List<JGuildListInfo>();
            List<JGuildUserListInfo> _guildUserList = new List<JGuildUserListInfo>();
            JGuildInfo _guildInfo = new JGuildInfo();

            jEvt.Read().Get(ref _requestlist).Get(ref _reclist).Get(ref _guildInfo).Get(ref _guildUserList);

            if (Info.pgGuild)
            {
                Info.pgGuild.SetInfo(_requestlist, _reclist, _guildUserList, _guildInfo);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Join request sent. The guild moves from the recommended list to the request list, and
        /// the guild info popup closes if it is the current page.
        /// </summary>
        protected JError OnGuildJoinReq_ACK(JEvent jEvt)
        {
            JGuildListInfo _guildInfo = new JGuildListInfo();

            jEvt.Read().Get(ref _guildInfo);

            if (Info.pgGuild != null)
            {
                Info.pgGuild.RemoveGuildListItem(_guildInfo.m_nGuildUID, PageGuild.EListType.eGuildRecommend);
                Info.pgGuild.RequestAddItem(_guildInfo);

                if (JPage.obj.GetCurPageName() == PopupGuildInfo.Name)
                {
                    JPage.obj.ClosePopup();
                }
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Join request cancelled. The received value is used as the key of the row removed from
        /// the request list.
        /// </summary>
        protected JError OnGuildJoinReqCancel_ACK(JEvent jEvt)
        {
            int _AccountUID = -1;

            jEvt.Read().Get(ref _AccountUID);

            if (Info.pgGuild)
            {
                Info.pgGuild.RemoveGuildListItem(_AccountUID, PageGuild.EListType.eGuildRequest);
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// A join request accepted by this player. The user leaves the pending list and joins the
        /// member list, and the chat server is told even when the guild page is not open.
        /// </summary>
        protected JError OnGuildReqAccept_ACK(JEvent jEvt)
        {
            JGuildUserListInfo _info = new JGuildUserListInfo();

            jEvt.Read().Get(ref _info);

            if (Info.pgGuild)
            {
                Info.pgGuild.RemoveGuildUserItem(_info.m_nAccountUID, PageGuild.EListType.eGuildReqUser);
                Info.pgGuild.UserAddItem(_info);
            }

            // 길드 길드원이 참석했다고 알려줌.
            JChatNetClient.Obj.Guild_Chat_Accept_Join_NOT(_info.m_nAccountUID);

            return JError.eFRET_OK;
        }

        protected JError OnGuildReqReject_ACK(JEvent jEvt)
        {
            int _AccountUID = -1;

            jEvt.Read().Get(ref _AccountUID);

            if (Info.pgGuild)
            {
                Info.pgGuild.RemoveGuildUserItem(_AccountUID, PageGuild.EListType.eGuildReqUser);
            }

            return JError.eFRET_OK;
        }
        
        /// <summary>
        /// Kick reply. It removes the member row, then tells the chat server by account UID whether
        /// or not the page is open.
        /// </summary>
        protected JError OnGuildUserKick_ACK(JEvent jEvt)
        {
            int _AccountUID = -1;

            jEvt.Read().Get(ref _AccountUID);

            if (Info.pgGuild)
            {
                Info.pgGuild.RemoveGuildUserItem(_AccountUID, PageGuild.EListType.eGuildUser);
            }

            JChatNetClient.Obj.Guild_Chat_Kick_Withdrawal_NOT(_AccountUID);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the guild info popup and fills it with the received guild.
        /// </summary>
        protected JError OnGuildInfo_ACK(JEvent jEvt)
        {
            JGuildInfo _info = new JGuildInfo();
            jEvt.Read().Get(ref _info);

            PopupGuildInfo _popup = (PopupGuildInfo)SceneSys.JPage.obj.OpenPopup(PopupGuildInfo.Name);
            if (_popup)
            {
                _popup.SetGuildInfo(_info);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Guild intro change. The page shows the confirmed text, and a confirm box appears whether
        /// or not the page is open.
        /// </summary>
        protected JError OnGuildIntroChange_ACK(JEvent jEvt)
        {
            string strIntro = string.Empty;

            jEvt.Read().Get(ref strIntro);

            if (Info.pgGuild != null)
            {
                Info.pgGuild.SetGuildIntro(strIntro);
            }

            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0538"));
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Search results replace the recommended list on the guild page.
        /// </summary>
        protected JError OnGuildSearch_ACK(JEvent jEvt)
        {
            List<JGuildListInfo> listGuildList = new List<JGuildListInfo>();
            
            jEvt.Read().Get(ref listGuildList);


            if (Info.pgGuild != null)
            {
                Info.pgGuild.RefreshGuildList(listGuildList, PageGuild.EListType.eGuildRecommend);

                // The empty description is only switched on here; this handler never switches it
                // off for a later non-empty result.
                if (listGuildList.Count == 0)  // 추천길드가 하나도 없을 시... 없다 하는 이미지 표시.
                {
                    Info.pgGuild.ActiveRecommendEmptyDesc(true);
                }
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Grade change for one member: the account UID and the new grade byte.
        /// </summary>
        protected JError OnGuildUserGradeChange_ACK(JEvent jEvt)
        {
            int _AccountUID = -1;
            byte _Grade = 0;
            jEvt.Read().Get(ref _AccountUID).Get(ref _Grade);

            if (Info.pgGuild)
            {
                Info.pgGuild.ChangeUserGrade(_AccountUID, _Grade);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// A guild-wide message costs gold, and the reply is the new balance. Spending is tracked
        /// as in guild creation, then the gold display updates and a confirm box appears.
        /// </summary>
        protected JError OnGuildAllMessage_ACK(JEvent jEvt)
        {
            int nCurGold = 0;
            jEvt.Read().Get(ref nCurGold);
            if (AndroidGooglePlus.Obj.IsValid())
            {
                int nSpent = (int)Info.jAccountInfo.m_nGold - nCurGold;
                if (nSpent < 0)
                {
                    nSpent = 0;
                }
                int nValue = PlayerPrefs.GetInt("google_ach_spend_gold", 0) + nSpent;
                PlayerPrefs.SetInt("google_ach_spend_gold", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_GOLD, nValue);
            }

            GUIMgr.single.RefreshGold(nCurGold);
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0547"));
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Leaving a guild resets the guild UID to -1 and clears the buff and the chat log. It sets
        /// a leave message before going Home, and the chat server is told last.
        /// </summary>
        protected JError OnGuildWithdrawal_ACK(JEvent jEvt)
        {
            Info.bJoinGuild = false;

            Info.jAccountInfo.m_jGuildInfo.m_nGuildUID = -1;
            Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
            Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;

            Info.listGuildChatContent.Clear();
            Info.strGuildEventMsg = Strings.GetSTR("UI0544");

            SceneSys.SceneMgr.single.OpenScene("Home");

            JChatNetClient.Obj.Guild_Chat_Withdrawal_REQ();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Disbanding resets the same guild state as leaving; only the message and the chat request
        /// differ.
        /// </summary>
        protected JError OnGuildBreakup_ACK(JEvent jEvt)
        {
            Info.bJoinGuild = false;

            Info.jAccountInfo.m_jGuildInfo.m_nGuildUID = -1;
            Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
            Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;

            Info.listGuildChatContent.Clear();
            Info.strGuildEventMsg = Strings.GetSTR("UI0543");

            SceneSys.SceneMgr.single.OpenScene("Home");

            JChatNetClient.Obj.Guild_Chat_Breakup_REQ();


            return JError.eFRET_OK;
        }
        #endregion
        #region Colleague ACK
        /// <summary>
        /// The helper list for daily dungeons replaces the one on Info, and the start popup redraws
        /// its friend list if it is open.
        /// </summary>
        protected JError OnColleagueList_ACK(JEvent jEvt)
        {
            List<JCollegueInfo> _listColleague = new List<JCollegueInfo>();

            jEvt.Read().Get(ref _listColleague);

            Info.m_listPVECollegueList = _listColleague;

            if (Info.puPVEStart)
            {
                Info.puPVEStart.RefreshFriendList();
            }
            return JError.eFRET_OK;
        }
        #endregion
        #region GuildRaid ACK
        /// <summary>
        /// Guild raid overview: member ranks, enemy key, star count, total damage, own rank,
        /// remaining time and a button flag. They are passed to the raid page in the same order.
        /// </summary>
        protected JError OnGuildRaidGetList_ACK(JEvent jEvt)
        {
            List<JGuildRaidUserRankInfo> _listUser = new List<JGuildRaidUserRankInfo>();
            short _sEnemyKey = -1;
            byte _byStar = 0;
            int _nTotalDamage = 0;
            int _nMyRank = 0;
            short _remainTime = 0;
            bool _bExistButton = false;

            jEvt.Read().Get(ref _listUser).Get(ref _sEnemyKey).Get(ref _byStar).Get(ref _nTotalDamage).Get(ref _nMyRank).Get(ref _remainTime).Get(ref _bExistButton);

            PageGuildRaid page = JPage.obj.GetCurPage().GetComponent<PageGuildRaid>();
            if (page)
            {
                page.SetGuildRaidInfo(_listUser, _sEnemyKey, _byStar, _nTotalDamage, _nMyRank, _remainTime, _bExistButton);
            }
            
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Raid start. The helper list replaces Info.m_listExternCollegeUnit, PvP is marked off and
        /// the Battle scene opens. The world boss start reply reuses this handler.
        /// </summary>
        protected JError OnGuildRaidStart_ACK(JEvent jEvt)
        {
            List<JCollegueUnitInfo> _listColleagueInfo = new List<JCollegueUnitInfo>();

            jEvt.Read().Get(ref _listColleagueInfo);

            Info.is_pvp = false;
            Info.m_listExternCollegeUnit = _listColleagueInfo;

            SceneSys.SceneMgr.single.OpenScene("Battle");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Raid result: the star count and the damage, which arrives as a float.
        /// </summary>
        protected JError OnGuildRaidFinish_ACK(JEvent jEvt)
        {
            byte byStar = 0;
            float dmg = 0;

            jEvt.Read().Get(ref byStar).Get(ref dmg); 

            SceneSys.JPage.obj.CloseChatBox();
            PopupGuildRaidResult _result = (PopupGuildRaidResult)SceneSys.JPage.obj.OpenPopup(PopupGuildRaidResult.Name);
            if (_result)
            {
                WorldSys.World.single.resultPage = _result;

                _result.gameObject.SetActive(false); //SetInfo 에서 켬.
 
                // The cast truncates toward zero, so 1234.9 damage is passed as 1234.
                _result.SetInfo(byStar, (int)dmg);
            }
             
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The current and previous guild ranking replies share one payload, a rank list plus the
        /// top damage. They differ only in the list type given to the page.
        /// </summary>
        protected JError OnGuildRaidRankGetAll_ACK(JEvent jEvt)
        {
            List<JGuildRaidRankInfo> _listRank = new List<JGuildRaidRankInfo>();
            int maxDmg = 0;
            jEvt.Read().Get(ref _listRank).Get(ref maxDmg);

            PageGuildRaid page = JPage.obj.GetCurPage().GetComponent<PageGuildRaid>();
            if (page)
            {
                page.RefreshGuildUserList(_listRank, PageGuildRaid.ERaidListType.eCurGuildRank, maxDmg);
            }

            return JError.eFRET_OK;
        }

        protected JError OnGuildRaidLastRankGetAll_ACK(JEvent jEvt)
        {
            List<JGuildRaidRankInfo> _listRank = new List<JGuildRaidRankInfo>();
            int maxDmg = 0;
            jEvt.Read().Get(ref _listRank).Get(ref maxDmg);

            PageGuildRaid page = JPage.obj.GetCurPage().GetComponent<PageGuildRaid>();
            if (page)
            {
                page.RefreshGuildUserList(_listRank, PageGuildRaid.ERaidListType.ePrevGuildRank, maxDmg);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Per-member ranking uses the overview's member row type and carries no maximum damage.
        /// </summary>
        protected JError OnGuildRaidUserRankGetAll_ACK(JEvent jEvt)
        {
            List<JGuildRaidUserRankInfo> _listRank = new List<JGuildRaidUserRankInfo>();
            
            jEvt.Read().Get(ref _listRank);

            PageGuildRaid page = JPage.obj.GetCurPage().GetComponent<PageGuildRaid>();
            if (page)
            {
                page.RefreshGuildUserList(_listRank, PageGuildRaid.ERaidListType.eUser);
            }

            return JError.eFRET_OK;
        }
        #endregion
        #region Item ACK
        /// <summary>
        /// Speaker purchase: the new cubic balance and the item count. Cubic spending is tracked
        /// like gold in the guild handlers, with the stored balance read before SetMoney replaces
        /// it.
        /// </summary>
        protected JError OnSpeakerItemBuy_ACK(JEvent jEvt)
        {
            int _nCubic = 0;
            short _sCurCount = 0;

            jEvt.Read().Get(ref _nCubic).Get(ref _sCurCount);
            if (AndroidGooglePlus.Obj.IsValid())
            {
                int nSpent = (int)Info.jAccountInfo.m_nCubic - _nCubic;
                if (nSpent < 0)
                {
                    nSpent = 0;
                }
                int nValue = PlayerPrefs.GetInt("google_ach_spend_cubic", 0) + nSpent;
                PlayerPrefs.SetInt("google_ach_spend_cubic", nValue);
                JData.UpdateGoogleAchieve(JDict.EGoogleAchieveList.eSPEND_CUBIC, nValue);
            }

            // Both values are absolute, so the count is replaced, not added to.
            Info.SetMoney(EMoneyType.eCubic, _nCubic);
            Info.jAccountInfo.m_sSpeakerItemNum = _sCurCount;

            return JError.eFRET_OK;
        }
        #endregion
        #region Account Etc ACK
        protected JError OnWeldatoAccountCreate_ACK(JEvent jEvt)
        {
            string strMail = string.Empty;
            string strPass = string.Empty;
            jEvt.Read().Get(ref strMail).Get(ref strPass);

            // The new account logs in at once, as a weldato login.
            JPage.obj.ClosePopup();
            WeldatoLoginSystem.Obj.m_nLastLoginType = 1;
            // The mail and password from the reply are used for the login request.
            PreAccountLogin_REQ(strMail, strPass, string.Empty, 0);

            return JError.eFRET_OK;
        }

        protected JError OnWeldatoPasswordFind_ACK(JEvent jEvt)
        {
            // The server mails the password; the popup goes back to the login as its cancel does.
            EventSys.EventKey ek = new EventSys.EventKey();
            ek.key = "find_password_cancel";
            ek.Run(null);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Tutorial progress and completion replies carry nothing the client uses; both only report
        /// success.
        /// </summary>
        protected JError OnTutoUpdate_ACK(JEvent jEvt)
        {
            return JError.eFRET_OK;
        }

        protected JError OnTutoComplete_ACK(JEvent jEvt)
        {
            return JError.eFRET_OK;
        }

        protected JError OnDeviceConfirm_ACK(JEvent jEvt)
        {
            // DispatcherLogin sends the device confirm only while this pref is missing.
            PlayerPrefs.SetString("reported_device_id", Info.GetDeviceID());
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The server's story progress value replaces the stored one.
        /// </summary>
        protected JError OnStoryUpdate_ACK(JEvent jEvt)
        {
            int nStoryHistory = -1;
            jEvt.Read().Get(ref nStoryHistory);

            Info.jAccountInfo.m_nStoryHistory = nStoryHistory;
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The push option from the server is stored as the current setting.
        /// </summary>
        protected JError OnChangeUserOption_ACK(JEvent jEvt)
        {
            bool bPushMsg = false;
            jEvt.Read().Get(ref bPushMsg);

            Info.jAccountInfo.m_bPushMsg = bPushMsg;
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The Kakao receive option is stored the same way as the push setting.
        /// </summary>
        protected JError OnKakaoReceiveOptionChange_ACK(JEvent jEvt)
        {
            bool bKakaoReceive = false;
            jEvt.Read().Get(ref bKakaoReceive);

            Info.jAccountInfo.m_bKakaoReceive = bKakaoReceive;
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The reward reply carries the new cubic balance, which goes straight to the display.
        /// </summary>
        protected JError OnReviewReward_ACK(JEvent jEvt)
        {
            int nCubic = 0;
            jEvt.Read().Get(ref nCubic);

            GUIMgr.single.RefreshCubic(nCubic);
            return JError.eFRET_OK;
        }

        protected JError OnAccountUnregister_ACK(JEvent jEvt)
        {
            // The account is gone; the app starts over at the login screen.
            WeldatoLoginSystem.Obj.AppRestart();
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The remaining speaker count from the server replaces the local one.
        /// </summary>
        protected JError OnSpeakerItemUse_ACK(JEvent jEvt)
        {
            short _sCurCount = 0;
            jEvt.Read().Get(ref _sCurCount);

            Info.jAccountInfo.m_sSpeakerItemNum = _sCurCount;
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Event goals replace the list on Info, and RefreshEventList runs after the swap.
        /// </summary>
        protected JError OnEventList_ACK(JEvent jEvt)
        {
            List<JEventGoalInfo> listEvent = new List<JEventGoalInfo>();
            jEvt.Read().Get(ref listEvent);

            Info.m_listEventGoalInfo = listEvent;
            Info.RefreshEventList();
            return JError.eFRET_OK;
        }

        protected JError OnEventRewardReceipt_ACK(JEvent jEvt)
        {
            int nEventUID = -1;
            List<JDropMoneyInfo> listReward = new List<JDropMoneyInfo>();
            jEvt.Read().Get(ref nEventUID).Get(ref listReward);

            // Each reward carries the account's new balance for its money type.
            foreach (JDropMoneyInfo jReward in listReward)
            {
                Info.SetMoney((EMoneyType)jReward.m_byMoneyID, jReward.m_nCurValue);
            }
            // The event is marked as received only after all its balances are set.
            Info.ReceiptEventReward(nEventUID);
            return JError.eFRET_OK;
        }
        #endregion
        #region Recommend Kakao ACK
        /// <summary>
        /// Recommender reward: the new cubic balance.
        /// </summary>
        protected JError OnRecommendUser_ACK(JEvent jEvt)
        {
            int nCubic = 0;
            jEvt.Read().Get(ref nCubic);

            GUIMgr.single.RefreshCubic(nCubic);
            // Closes PopupRecommendUser, where the recommender was entered.
            JPage.obj.ClosePopup();
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Recommended users fill the game friend list on the cached friend page.
        /// </summary>
        protected JError OnRecommendUserList_ACK(JEvent jEvt)
        {
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();
            jEvt.Read().Get(ref listFriendInfo);

            if (Info.pgFriendList != null)
            {
                Info.pgFriendList.RefreshGameFriendList(listFriendInfo);
            }
            return JError.eFRET_OK;
        }

        protected JError OnKaKaoListGet_ACK(JEvent jEvt)
        {
            List<JFriendInfo> listFriendInfo = new List<JFriendInfo>();
            Dictionary<int, string> dictKakaoFriend = new Dictionary<int, string>();
            jEvt.Read().Get(ref listFriendInfo).Get(ref dictKakaoFriend);

            // dictKakaoFriend maps a friend's account UID to the Kakao ID it was found by.
            if (Info.pgFriendList != null)
            {
                // The Kakao map is set before the list is rebuilt, so it is in place when
                // RefreshGameFriendList runs.
                Info.pgFriendList.SetKakaoDictInfo(dictKakaoFriend);
                Info.pgFriendList.RefreshGameFriendList(listFriendInfo);
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// No payload is read; the page's invite count goes up by one locally.
        /// </summary>
        protected JError OnInviteKakao_ACK(JEvent jEvt)
        {
            if (Info.pgFriendList != null)
            {
                Info.pgFriendList.AddKakaoInviteCnt();
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// The server's invite count is passed to the page's invite list refresh.
        /// </summary>
        protected JError OnInviteKakaoCount_ACK(JEvent jEvt)
        {
            byte byInviteCnt = 0;
            jEvt.Read().Get(ref byInviteCnt);

            if (Info.pgFriendList != null)
            {
                Info.pgFriendList.RefreshKakaoInviteList(byInviteCnt);
            }
            return JError.eFRET_OK;
        }
        #endregion
        #region Guild Buff ACK
        /// <summary>
        /// Gold donation: new gold, weekly points and total points. The gold display and the donate
        /// popup update, and if the guild page is cached, a new guild list request is sent.
        /// </summary>
        protected JError OnGuildDonatePointBuy_ACK(JEvent jEvt)
        {
            int nGold = 0;
            int nWeekPoint = 0;
            int nTotalPoint = 0;
            jEvt.Read().Get(ref nGold).Get(ref nWeekPoint).Get(ref nTotalPoint);

            GUIMgr.single.RefreshGold(nGold);
            if (Info.puDonateGold != null)
            {
                Info.puDonateGold.SetInfo(nWeekPoint, nTotalPoint);
            }
            // The guild page reloads to show the new guild points.
            if (Info.pgGuild != null)
            {
                GuildList_REQ();
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// A buff purchase stores the buff ID and remaining time on the account's guild info, then
        /// requests the guild list again if the page is cached.
        /// </summary>
        protected JError OnGuildBuffBuy_ACK(JEvent jEvt)
        {
            string strGuildBuffID = string.Empty;
            short sGuildBuffRemainTime = 0;
            jEvt.Read().Get(ref strGuildBuffID).Get(ref sGuildBuffRemainTime);

            Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = strGuildBuffID;
            Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = sGuildBuffRemainTime;
            if (Info.pgGuild != null)
            {
                GuildList_REQ();
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Clearing the buff resets both fields to the values used when leaving a guild.
        /// </summary>
        protected JError OnGuildBuffClear_ACK(JEvent jEvt)
        {
            Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
            Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;
            if (Info.pgGuild != null)
            {
                GuildList_REQ();
            }
            return JError.eFRET_OK;
        }
        #endregion
        #region WorldBoss ACK
        /// <summary>
        /// World boss status: spawned flag, monster ID, time left, play count, rank, total count
        /// and points. The spawned flag updates Info.bEnableWorldBoss even without the PVE page.
        /// </summary>
        protected JError OnWorldBossList_ACK(JEvent jEvt)
        {
            bool bGenerate = false;
            short sMonID = -1;
            short sRemainTime = 0;
            byte byPlayCount = 0;
            int nRank = 0;
            int nTotCount = 0;
            float fPoint = 0;
            jEvt.Read().Get(ref bGenerate).Get(ref sMonID).Get(ref sRemainTime).Get(ref byPlayCount).Get(ref nRank).Get(ref nTotCount).Get(ref fPoint);

            Info.bEnableWorldBoss = bGenerate;
            if (Info.pgPVEList != null)
            {
                Info.pgPVEList.SetWorldBossInfo(bGenerate, sMonID, sRemainTime, byPlayCount, nRank, nTotCount, fPoint);
            }
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Rank rows go to the PVE page if it is cached.
        /// </summary>
        protected JError OnWorldBossRankList_ACK(JEvent jEvt)
        {
            List<JWorldBossRankInfo> listRank = new List<JWorldBossRankInfo>();
            jEvt.Read().Get(ref listRank);

            if (Info.pgPVEList != null)
            {
                Info.pgPVEList.SetListRank(listRank);
            }
            return JError.eFRET_OK;
        }

        protected JError OnWorldBossLastRankList_ACK(JEvent jEvt)
        {
            // Last-round ranks share the payload and page call of the current ranks, so they
            // replace whatever rank list is shown.
            return OnWorldBossRankList_ACK(jEvt);
        }

        protected JError OnWorldBossStart_ACK(JEvent jEvt)
        {
            // World boss start shares the guild raid start payload and state changes.
            return OnGuildRaidStart_ACK(jEvt);
        }

        /// <summary>
        /// World boss result: the play count and the total damage. The popup becomes the world's
        /// result page and is hidden before SetInfo.
        /// </summary>
        protected JError OnWorldBossFinish_ACK(JEvent jEvt)
        {
            byte byPlayCnt = 0;
            int nTotalDmg = 0;

            jEvt.Read().Get(ref byPlayCnt).Get(ref nTotalDmg);

            SceneSys.JPage.obj.CloseChatBox();
            PopupWorldBossResult _result = (PopupWorldBossResult)SceneSys.JPage.obj.OpenPopup("PopupWorldBossResult");
            if (_result)
            {
                WorldSys.World.single.resultPage = _result;
                _result.gameObject.SetActive(false);
                _result.SetInfo(byPlayCnt, nTotalDmg);
            }

            return JError.eFRET_OK;
        }
        #endregion
        #region Tower ACK
        /// <summary>
        /// Tower start: the selected floor and the account's tower count, then the battle starts
        /// with PvP off.
        /// </summary>
        protected JError OnTowerStart_ACK(JEvent jEvt)
        {
            short sFloorID = 0;
            short sTowerCount = 0;
            jEvt.Read().Get(ref sFloorID).Get(ref sTowerCount);

            Info.m_sSelectTowerFloor = sFloorID;
            Info.jAccountInfo.m_sTowerCount = sTowerCount;
            Info.is_pvp = false;
            SceneSys.SceneMgr.single.OpenScene("Battle");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Reply: success, floor, the tower floor reached, then the reward (money type, amount,
        /// new balance, units, items, evolution stones). PopupTowerResult adds the rewards to the
        /// account while it shows them.
        /// </summary>
        protected JError OnTowerFinish_ACK(JEvent jEvt)
        {
            bool bSuccess = false;
            short sFloorID = 0;
            short sTowerFloor = 0;
            EMoneyType eMoneyType = EMoneyType.eMax;
            int nRewardVal = 0;
            int nCurValue = 0;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            List<JRewardEvlStone> listEvl = new List<JRewardEvlStone>();

            // The money type is read directly as EMoneyType; eMax is only its value before the
            // read.
            jEvt.Read().Get(ref bSuccess).Get(ref sFloorID).Get(ref sTowerFloor).Get(ref eMoneyType).Get(ref nRewardVal).Get(ref nCurValue).Get(ref listUnit).Get(ref listItem).Get(ref listEvl);

            // The reached floor is stored before the popup opens, so it is kept even if the popup
            // fails to open.
            Info.m_sCurTowerFloor = sTowerFloor;
            SceneSys.JPage.obj.CloseChatBox();
            PopupTowerResult _result = (PopupTowerResult)SceneSys.JPage.obj.OpenPopup("PopupTowerResult");
            if (_result)
            {
                _result.SetDunName(sFloorID);
                _result.SetSuccess(bSuccess);
                // The popup is set up in this order: floor name, success, reward data, then
                // StartShow.
                _result.SetRewardInfo(sFloorID, eMoneyType, nRewardVal, nCurValue, listUnit, listItem, listEvl);
                _result.StartShow();
            }

            return JError.eFRET_OK;
        }
        #endregion
        #endregion
    }
}
