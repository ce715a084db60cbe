/*
 * Guild-screen popup dispatcher. Awake caches the PageGuild from the default page and binds each
 * guild event name to a handler, and OnDestroy removes the same names. Handlers take ids and
 * options from key.cmds or key.values, and check gold, selection or guild points held in Info and
 * JData. They then open a popup or message box through SceneSys.JPage, update the PageGuild, or
 * send a JNetClient request. Destructive or paid actions go through two events: the first shows a
 * yes/no box naming a follow-up event, and the follow-up handler sends the request. The donate and
 * buff popups are reached through Info fields rather than through this class.
 */
using UnityEngine;

using JPacket;

namespace EventSys
{
    public class DispatcherGuild : DispatcherPopup
    {
        #region  variable

        /// <summary>
        /// Cached in _init. Unlike in the friend dispatcher, the tab, sort and grade-list handlers
        /// call it directly, so they need the default page to carry a PageGuild.
        /// </summary>
        private PageGuild pageGuild;

        #endregion
        #region  override
        protected override void Awake()
        {
            base.Awake();

            _init();
        }
        #endregion
        #region private
        /// <summary>
        /// Registers every guild event. refresh_recommend and confirm_msgbox are also names that
        /// DispatcherFriend registers with its own handlers. Each name here has a matching removal
        /// in OnDestroy.
        /// </summary>
        private void _init()
        {
            pageGuild = m_defaultPage.GetComponent<PageGuild>();

            EventKey.RegisterRunable("join_guild", EventJoinGuild);
            EventKey.RegisterRunable("cancel_guild", EventCancelGuild);

            EventKey.RegisterRunable("visit_guild", EventVisitGuild);

            EventKey.RegisterRunable("create_guild", EventCreateGuild);

            EventKey.RegisterRunable("withdrawal_guild", EventWithdrawalGuild);

            EventKey.RegisterRunable("breakup_guild", EventBreakUpGuild);

            EventKey.RegisterRunable("select_guild_info_tab", EventSelectGuildInfoTab);

            EventKey.RegisterRunable("select_guild_user_list_tab", EventSelectGuildUserListTab);
            EventKey.RegisterRunable("visit_user", EventVisitUser);
            EventKey.RegisterRunable("kick_user", EventKickUser);
            EventKey.RegisterRunable("accept_user", EventAcceptUser);
            EventKey.RegisterRunable("reject_user", EventRejectUser);
            EventKey.RegisterRunable("change_grade_user", EventChangeGradeUser);

            EventKey.RegisterRunable("sort_time_req_user_list", EventSortTimeReqUserList);

            EventKey.RegisterRunable("change_grade_user_list", EventChangeGradeUserList);

            EventKey.RegisterRunable("send_all_msg_popup", EventSendAllMsgPopup);

            EventKey.RegisterRunable("change_intro", EventChangeIntro);

            EventKey.RegisterRunable("create_guild_popup", EventCreateGuildPopup);

            EventKey.RegisterRunable("refresh_recommend", EventRefreshRecommend);

            EventKey.RegisterRunable("confirm_msgbox", EventConfirmMsgBox);

            EventKey.RegisterRunable("show_popup_donate_gold", EventShowPopupDonateGold);

            EventKey.RegisterRunable("select_donate_gold", EventSelectDonateGold);

            EventKey.RegisterRunable("donate_gold", EventDonateGold);

            EventKey.RegisterRunable("select_guild_buff", EventSelectGuildBuff);
            EventKey.RegisterRunable("buy_guild_buff", EventBuyGuildBuff);
            EventKey.RegisterRunable("confirm_buy_guild_buff", EventConfirmBuyGuildBuff);
            EventKey.RegisterRunable("clear_guild_buff", EventClearGuildBuff);
            EventKey.RegisterRunable("confirm_clear_guild_buff", EventConfirmClearGuildBuff);
            EventKey.RegisterRunable("start_guild_raid", EventStartGuildRaid);
        }
        protected override void Start()
        {
            base.Start();

            // Plays the Serious track for this screen, where the friend dispatcher plays the lobby
            // track.
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Serious);
        }
        /// <summary>
        /// Mirrors _init name for name; keep both lists in step when adding or renaming an event.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("join_guild");
            EventKey.UnregisterRunable("cancel_guild");

            EventKey.UnregisterRunable("visit_guild");

            EventKey.UnregisterRunable("create_guild");

            EventKey.UnregisterRunable("withdrawal_guild");

            EventKey.UnregisterRunable("breakup_guild");

            EventKey.UnregisterRunable("select_guild_info_tab");

            EventKey.UnregisterRunable("select_guild_user_list_tab");
            EventKey.UnregisterRunable("visit_user");
            EventKey.UnregisterRunable("kick_user");
            EventKey.UnregisterRunable("accept_user");
            EventKey.UnregisterRunable("reject_user");
            EventKey.UnregisterRunable("change_grade_user");

            EventKey.UnregisterRunable("sort_time_req_user_list");

            EventKey.UnregisterRunable("change_grade_user_list");

            EventKey.UnregisterRunable("send_all_msg_popup");

            EventKey.UnregisterRunable("change_intro");

            EventKey.UnregisterRunable("create_guild_popup");

            EventKey.UnregisterRunable("refresh_recommend");

            EventKey.UnregisterRunable("confirm_msgbox");

            EventKey.UnregisterRunable("show_popup_donate_gold");
            EventKey.UnregisterRunable("select_donate_gold");
            EventKey.UnregisterRunable("donate_gold");

            EventKey.UnregisterRunable("select_guild_buff");
            EventKey.UnregisterRunable("buy_guild_buff");
            EventKey.UnregisterRunable("confirm_buy_guild_buff");
            EventKey.UnregisterRunable("clear_guild_buff");
            EventKey.UnregisterRunable("confirm_clear_guild_buff");
            EventKey.UnregisterRunable("start_guild_raid");
        }
       
        #region  guild base

        /// <summary>
        /// Join and cancel are follow-up events of the confirm box and read the guild id from
        /// cmds[0] as an int.
        /// </summary>
        private void EventJoinGuild(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildJoinReq_REQ(int.Parse(key.cmds[0]));
        }
        private void EventCancelGuild(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildJoinReqCancel_REQ(int.Parse(key.cmds[0]));
        }
        /// <summary>
        /// Requests guild info for cmds[0] and records whether the visit came from the join-request
        /// list. The flag is reset to false first, so a previous visit cannot leave it set, and
        /// becomes true only when cmds[1] parses to 0. A cmds[1] that is not a byte throws after
        /// the request has already been sent.
        /// </summary>
        private void EventVisitGuild(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildInfo_REQ(int.Parse(key.cmds[0]));

            Info.bClickVisitGuildByJoinReqList = false;
            if (byte.Parse(key.cmds[1]) == (byte)0)
            {
                Info.bClickVisitGuildByJoinReqList = true;
            }
        }

        /// <summary>
        /// Checks run in order: enough gold for the creation cost, otherwise the shop-linked yes/no
        /// box; then the create popup being present; then a name and intro read from it. Any
        /// failure stops before the request. With a cost of 1000, 999 gold shows the shop prompt
        /// and 1000 continues.
        /// </summary>
        private void EventCreateGuild(Transform transUnit, EventKey key)
        {
            int iCreateGuildGold = JData.Settings.GetCreateGuildGold();
            if (Info.jAccountInfo.m_nGold < iCreateGuildGold)
            {
                SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);
                return;
            }

            PopupCreateGuild puCreateGuild = SceneSys.JPage.obj.GetPageComponent<PopupCreateGuild>();
            if (null == puCreateGuild)
            {
                return;
            }

            string szGuildName = string.Empty;
            // A false result from either getter ends the handler with no request sent.
            if (false == puCreateGuild.GetGuildName(out szGuildName))
            {
                return;
            }

            string szGuildIntro = string.Empty;
            if (false == puCreateGuild.GetGuildIntro(out szGuildIntro))
            {
                return;
            }
            
            JNetSys.JNetClient.Obj.GuildCreate_REQ(szGuildName, szGuildIntro);
        }

        /// <summary>
        /// Withdrawal and breakup parse cmds[0] as a long, unlike the int ids used by the other
        /// guild handlers.
        /// </summary>
        private void EventWithdrawalGuild(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildWithdrawal_REQ(long.Parse(key.cmds[0]));
        }

        private void EventBreakUpGuild(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildBreakup_REQ(long.Parse(key.cmds[0]));
        }

        /// <summary>
        /// Switches between the guild info and guild list tabs. Unrecognised input maps to eMax,
        /// and selecting the tab that is already current does nothing.
        /// </summary>
        private void EventSelectGuildInfoTab(Transform transUnit, EventKey key)
        {
            PageGuild.EInfoTabType eType = PageGuild.EInfoTabType.eMax;
            switch (key.cmds[0])
            {
                case "info":
                    {
                        eType = PageGuild.EInfoTabType.eGuildInfo;
                        break;
                    }
                case "list":
                    {
                        eType = PageGuild.EInfoTabType.eGuildList;
                        break;
                    }
            }

            if (pageGuild.GetCurGuildInfoTabType() == eType)
            {
                return;
            }

            pageGuild.ChangeGuildInfoTabType(eType);
        }
        #endregion

        #region  user list
        /// <summary>
        /// Same pattern for the member and join-request tabs of the user list.
        /// </summary>
        private void EventSelectGuildUserListTab(Transform transUnit, EventKey key)
        {
            PageGuild.EUserListTabType eType = PageGuild.EUserListTabType.eMax;
            switch (key.cmds[0])
            {
                case "user":
                    {
                        eType = PageGuild.EUserListTabType.eUser;
                        break;
                    }
                case "requser":
                    {
                        eType = PageGuild.EUserListTabType.eReqUser;
                        break;
                    }
            }

            if (pageGuild.GetCurGuildUserListTabType() == eType)
            {
                return;
            }

            pageGuild.ChangeGuildUserListTabType(eType);
        }

        /// <summary>
        /// Same flow as the friend visit: the nickname from cmds[1] is stored in Info before the
        /// visit request for the id in cmds[0].
        /// </summary>
        private void EventVisitUser(Transform transUnit, EventKey key)
        {
            Info.m_strVisitNick = key.cmds[1];

            JNetSys.JNetClient.Obj.Visit_REQ(int.Parse(key.cmds[0]));
        }
        /// <summary>
        /// Kick, accept, reject and grade change are follow-up events of the confirm box and reuse
        /// its cmds. The id is in cmds[0], and for a grade change the target grade is in cmds[3],
        /// parsed as a byte.
        /// </summary>
        private void EventKickUser(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.OnGuildUserKick_REQ(int.Parse(key.cmds[0]));
        }
        private void EventAcceptUser(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.OnGuildReqAccept_REQ(int.Parse(key.cmds[0]));
        }
        private void EventRejectUser(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildReqReject_REQ(int.Parse(key.cmds[0]));
        }
        private void EventChangeGradeUser(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildUserGradeChange_REQ(int.Parse(key.cmds[0]), byte.Parse(key.cmds[3]));
        }

        /// <summary>
        /// This handler and the next only forward to PageGuild, which does the sorting and the
        /// grade-list switch itself.
        /// </summary>
        private void EventSortTimeReqUserList(Transform transUnit, EventKey key)
        {
            pageGuild.SortConnectTime();
        }

        private void EventChangeGradeUserList(Transform transUnit, EventKey key)
        {
            pageGuild.ChangeGradeUserList();
        }
        #endregion

        #region  notice
        /// <summary>
        /// Only opens the message popup by name; nothing is sent from here.
        /// </summary>
        private void EventSendAllMsgPopup(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.OpenPopup("PopupGuildSendMsg");
        }
        /// <summary>
        /// cmds[0] is the new intro text and is sent as it is.
        /// </summary>
        private void EventChangeIntro(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildIntroChange_REQ(key.cmds[0]);
        }
        #endregion

        #region  create guild
        private void EventCreateGuildPopup(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.OpenPopup("PopupCreateGuild");
        }
        #endregion

        /// <summary>
        /// Under the shared refresh_recommend name, this dispatcher reloads the guild list.
        /// </summary>
        private void EventRefreshRecommend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildList_REQ();
        }

        /// <summary>
        /// Here the action name is in cmds[1] and the format argument in cmds[2], the reverse of
        /// the friend version. An unmatched action leaves both the string id and the event name
        /// empty, and they are passed on as they are.
        /// </summary>
        private void EventConfirmMsgBox(Transform transUnit, EventKey key)
        {
            string szSTR_ID = string.Empty;
            string szEvent = string.Empty;

            switch (key.cmds[1])
            {
                case "join_guild":
                    {
                        szSTR_ID = "UI0475";
                        szEvent = "join_guild";
                        break;
                    }
                case "cancel_guild":
                    {
                        szSTR_ID = "UI0474";
                        szEvent = "cancel_guild";
                        break;
                    }
                case "withdrawal_guild":
                    {
                        szSTR_ID = "UI0537";
                        szEvent = "withdrawal_guild";
                        break;
                    }
                case "breakup_guild":
                    {
                        szSTR_ID = "UI0504";
                        szEvent = "breakup_guild";
                        break;
                    }
                case "kick_user":
                    {
                        szSTR_ID = "UI0526";
                        szEvent = "kick_user";
                        break;
                    }
                case "accept_user":
                    {
                        szSTR_ID = "UI0527";
                        szEvent = "accept_user";
                        break;
                    }
                case "reject_user":
                    {
                        szSTR_ID = "UI0528";
                        szEvent = "reject_user";
                        break;
                    }
                case "change_grade_user":
                    {
                        szSTR_ID = "UI0529";
                        szEvent = "change_grade_user";
                        break;
                    }
            }

            // A grade change adds a second format argument: grade 1 and grade 2 each pick their
            // own string id, and any other value leaves it empty. For example, cmds of {id,
            // change_grade_user, name, 2} format UI0529 with the name and the UI0525 text.
            if (key.cmds[1] == "change_grade_user")
            {
                byte nChangeGrade = byte.Parse(key.cmds[3]);
                string szChangeGrade = string.Empty;
                if (nChangeGrade == (byte)1)
                {
                    szChangeGrade = Strings.GetSTR("UI0506");
                }
                else if (nChangeGrade == (byte)2)
                {
                    szChangeGrade = Strings.GetSTR("UI0525");
                }
                
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR(szSTR_ID, key.cmds[2], szChangeGrade), szEvent, key.cmds, null);
            }
            else
            {
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR(szSTR_ID, key.cmds[2]), szEvent, key.cmds, null);
            }
        }
        #endregion

        #region 기부금
        /// <summary>
        /// Opens the donate popup, then fills it only if Info.puDonateGold and Info.pgGuild are
        /// both set. It passes the player's current and maximum donate points, read from the guild
        /// page. The check comes after OpenPopup, so Info.puDonateGold is read once the popup has
        /// been opened.
        /// </summary>
        private void EventShowPopupDonateGold(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.OpenPopup("PopupDonateGold");
            
            if (null != Info.puDonateGold &&
                null != Info.pgGuild)
            {
                //X/Y 내 닉네임 보유기부포인트 표기
                int iMyDonateGold = 0;
                int iMyDonateGoldMax = 0;
                Info.pgGuild.GetMyDonatePoint(ref iMyDonateGold, ref iMyDonateGoldMax);
                
                Info.puDonateGold.SetInfo(iMyDonateGold, iMyDonateGoldMax);
            }
        }
        /// <summary>
        /// Stores the chosen option id from values[0], cast to a byte; EventDonateGold treats 0 as
        /// no selection.
        /// </summary>
        private void EventSelectDonateGold(Transform transUnit, EventKey key)
        {
            if (null != Info.puDonateGold)
            {
                Info.puDonateGold.SelectGold = (byte)key.values[0];
            }
        }
        /// <summary>
        /// Requires a non-zero selection and, when the option is in the donate table, enough gold
        /// to cover its cost. An option missing from the table skips the gold check and is sent as
        /// it is. A cost of 500 with 300 gold shows the shortage box; a cost of 500 with 500 gold
        /// sends.
        /// </summary>
        private void EventDonateGold(Transform transUnit, EventKey key)
        {
            if (null != Info.puDonateGold)
            {
                byte iSelectBuyItem = Info.puDonateGold.SelectGold;
                //선택이 없음
                if (iSelectBuyItem == (byte)0)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0760"));
                    return;
                }

                //소유 Gold가 부족함
                JDict.JDictDonateBuyInfo dictDonateBuyInfo = null;
                if (JData.Guild.m_dictDonateBuyInfo.TryGetValue(iSelectBuyItem, out dictDonateBuyInfo))
                {
                    int iUseDonateGold = dictDonateBuyInfo.m_nUseDonateGold;
                    if (iUseDonateGold > Info.jAccountInfo.m_nGold)
                    {
                        SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0195"));
                        return;
                    }
                }

                //기부금
                JNetSys.JNetClient.Obj.GuildDonatePointBuy_REQ(iSelectBuyItem);
            }
        }
        #endregion

        #region 길드버프
        /// <summary>
        /// values[0] becomes the selected buff id, cast to a byte, and values[1] is passed to
        /// RefreshNeedPoint on the popup.
        /// </summary>
        private void EventSelectGuildBuff(Transform transUnit, EventKey key)
        {
            if (null != Info.puBuyGuildBuff)
            {
                Info.puBuyGuildBuff.SelectBuff = (byte)key.values[0];
                Info.puBuyGuildBuff.RefreshNeedPoint(key.values[1]);
            }
        }
        /// <summary>
        /// Checks run in order and stop at the first failure: guild page present, no buff already
        /// held (a non-empty buff id means one is held), a non-zero selection, buy info found for
        /// it, and enough guild points. Passing all of them only opens a yes/no box with
        /// confirm_buy_guild_buff as its follow-up; the purchase request is sent there.
        /// </summary>
        private void EventBuyGuildBuff(Transform transUnit, EventKey key)
        {
            if (null == Info.pgGuild)
            {
                return;
            }

            //소유중
            if (Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length > 0)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0790"));
                return;
            }

            //선택이 없음
            byte iSelectBuyItem = Info.puBuyGuildBuff.SelectBuff;
            if (iSelectBuyItem == (byte)0)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0785"));
                return;
            }

            //소유 기부포인트가 부족함
            string szBuff = string.Empty;
            int nPoint = 0;
            if (false == JData.Guild.GetGuildBuffBuyInfo(iSelectBuyItem, ref szBuff, ref nPoint))
            {
                return;
            }
            // A cost of 300 against 250 guild points shows the shortage box; equal points pass.
            if (nPoint > Info.pgGuild.GetCurGuildPoint())
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0783"));
                return;
            }

            //효과
            float fEffectiveness = 0;
            // Only the first effect entry is shown, scaled to a percent, so 0.5 becomes 50. With
            // no effect info the text shows 0.
            JDict.JDictBuffEffectInfo dictBuffEffectInfo = JData.GetEffectInfo(szBuff);
            if (null != dictBuffEffectInfo)
            {
                fEffectiveness = dictBuffEffectInfo.listEffectiveness[0].m_fValue * 100;
            }

            //구매 확인
            string szBuffName = Strings.GetSTR(JData.Guild.GetGuildBuffName(szBuff));
            string szEffectiveness = Strings.GetSTR("UI0769", fEffectiveness.ToString());
            string szConfirm = Strings.GetSTR("UI0784", szBuffName, szEffectiveness);
            SceneSys.JPage.obj.MsgBoxYesorNo(szConfirm, "confirm_buy_guild_buff");
        }
        /// <summary>
        /// Follow-up of the buy confirm box; it reads the selection again from the popup rather
        /// than from the event.
        /// </summary>
        private void EventConfirmBuyGuildBuff(Transform transUnit, EventKey key)
        {
            if (null != Info.puBuyGuildBuff)
            {
                JNetSys.JNetClient.Obj.GuildBuffBuy_REQ(Info.puBuyGuildBuff.SelectBuff);
            }
        }

        /// <summary>
        /// Mirrors the buy flow for the buff already held: it refuses when none is held. Otherwise
        /// it builds the same name and percent text from the held buff id and asks with
        /// confirm_clear_guild_buff as the follow-up.
        /// </summary>
        private void EventClearGuildBuff(Transform transUnit, EventKey key)
        {
            //소유중이 아님
            if (Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID.Length == 0)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0791"));
                return;
            }
            
            //효과
            string szBuff = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;

            float fEffectiveness = 0;
            JDict.JDictBuffEffectInfo dictBuffEffectInfo = JData.GetEffectInfo(szBuff);
            if (null != dictBuffEffectInfo)
            {
                fEffectiveness = dictBuffEffectInfo.listEffectiveness[0].m_fValue * 100;
            }

            //해제 확인
            string szBuffName = Strings.GetSTR(JData.Guild.GetGuildBuffName(szBuff));
            string szEffectiveness = Strings.GetSTR("UI0769", fEffectiveness.ToString());
            string szConfirm = Strings.GetSTR("UI0787", szBuffName, szEffectiveness);
            SceneSys.JPage.obj.MsgBoxYesorNo(szConfirm, "confirm_clear_guild_buff");
        }
        /// <summary>
        /// Follow-up of the clear confirm box; the request carries no arguments.
        /// </summary>
        private void EventConfirmClearGuildBuff(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.GuildBuffClear_REQ();
        }
        #endregion

        #region  selection
        /// <summary>
        /// Leaves the popup flow and opens the GuildRaid scene through SceneMgr.
        /// </summary>
        private void EventStartGuildRaid(Transform transUnit, EventKey key)
        {
            SceneSys.SceneMgr.single.OpenScene("GuildRaid");                            
        }
        #endregion
    }
}
