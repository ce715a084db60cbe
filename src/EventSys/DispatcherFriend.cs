/*
 * Friend-screen popup dispatcher. On Awake it binds string event names to handler methods through
 * EventKey, and on OnDestroy it removes the same names. Handlers read positional string arguments
 * from key.cmds, and sometimes numbers from key.values. They check local state such as the current
 * tab or the friend-point cap, then update the PageFriendList found on the default page, open a
 * message box through SceneSys.JPage, or send a request through JNetClient. Confirmation runs in
 * two steps: confirm_msgbox opens a yes/no box that carries the original cmds and a follow-up
 * event name matching one of the handlers registered here.
 */
using UnityEngine;

namespace EventSys
{
    public class DispatcherFriend : DispatcherPopup
    {
        #region  variable
        /// <summary>
        /// Cached in _init from the default page and may be null if that page has no
        /// PageFriendList, which is why the tab, sort and send-all handlers return early on null.
        /// </summary>
        private PageFriendList pageFriend;
        #endregion
        #region  override
        /// <summary>
        /// base.Awake runs first so the inherited setup, including m_defaultPage that _init reads,
        /// is in place before the page lookup and registration.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _init();
        }
        #endregion
        #region private
        /// <summary>
        /// Reads the page component first, then registers each handler by name; every name here has
        /// a matching UnregisterRunable in OnDestroy, and an added event needs an entry in both
        /// lists.
        /// </summary>
        private void _init()
        {
            pageFriend = m_defaultPage.GetComponent<PageFriendList>();

            EventKey.RegisterRunable("select_friend_tab", EventSelectFriendTab);
            EventKey.RegisterRunable("select_game_invite_inside_tab", EventSelectGameInviteInsideTab);

            EventKey.RegisterRunable("sort_list", EventSortList);

            EventKey.RegisterRunable("send_point", EventSendPoint);
            EventKey.RegisterRunable("send_point_all", EventSendPointAll);

            EventKey.RegisterRunable("visit_friend", EventVisitFriend);

            EventKey.RegisterRunable("delete_friend", EventDeleteFriend);

            EventKey.RegisterRunable("request_friend", EventRequestFriend);

            EventKey.RegisterRunable("request_accept_friend", EventRequestAcceptFriend);
            EventKey.RegisterRunable("request_reject_friend", EventRequestRejectFriend);
            EventKey.RegisterRunable("request_cancel_friend", EventRequestCancelFriend);

            EventKey.RegisterRunable("refresh_recommend", EventRefreshRecommend);

            EventKey.RegisterRunable("confirm_msgbox", EventConfirmMsgBox);

            EventKey.RegisterRunable("input_recommender", EventInputRecommender);

            EventKey.RegisterRunable("facebook_login", EventFacebookLogin);
            EventKey.RegisterRunable("facebook_logout", EventFacebookLogout);
        }
        protected override void Start()
        {
            base.Start();

            // Starts the lobby music track once the popup's Start runs, after the base Start.
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
        }
        /// <summary>
        /// Mirrors _init name for name, after the base teardown, so none of these event names still
        /// points at this instance's methods.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("select_friend_tab");
            EventKey.UnregisterRunable("select_game_invite_inside_tab");

            EventKey.UnregisterRunable("sort_list");

            EventKey.UnregisterRunable("send_point");
            EventKey.UnregisterRunable("send_point_all");

            EventKey.UnregisterRunable("visit_friend");

            EventKey.UnregisterRunable("delete_friend");

            EventKey.UnregisterRunable("request_friend");

            EventKey.UnregisterRunable("request_accept_friend");
            EventKey.UnregisterRunable("request_reject_friend");
            EventKey.UnregisterRunable("request_cancel_friend");

            EventKey.UnregisterRunable("refresh_recommend");

            EventKey.UnregisterRunable("confirm_msgbox");

            EventKey.UnregisterRunable("input_recommender");

            EventKey.UnregisterRunable("facebook_login");
            EventKey.UnregisterRunable("facebook_logout");
        }

        /// <summary>
        /// Picks a prompt for the action named in cmds[2] and opens a yes/no box whose follow-up
        /// event is that same action name. The full cmds array is passed along unchanged, so the
        /// follow-up handler reads its target id from cmds[0]. cmds[1] is used as the format
        /// argument of the string-table prompt.
        /// </summary>
        private void EventConfirmMsgBox(Transform transUnit, EventKey key)
        {
            string szSTR_ID = string.Empty;
            string szEvent = string.Empty;
            string szMessageText = string.Empty;

            // An unmatched action, or the case that only breaks, leaves both strings empty, so the
            // last branch below opens a box with empty text and an empty event name.
            switch (key.cmds[2])
            {
                case "send_point":
                    {
                        szEvent = "send_point";

                        // send_point may carry its own message text in cmds[3]. When cmds[3] is
                        // non-empty, no string id is set and the flow goes to the else branch
                        // below; when it is empty, the table id is used instead.
                        if (key.cmds[3].Length > 0)
                        {
                            szMessageText = key.cmds[3];
                        }
                        else
                        {
                            szSTR_ID = "UI0337";
                        }
                        break;
                    }
                case "delete_friend":
                    {
                        szSTR_ID = "UI0332";
                        szEvent = "delete_friend";
                        break;
                    }
                case "request_friend":
                    {
                        szSTR_ID = "UI0336";
                        szEvent = "request_friend";
                        break;
                    }
                case "request_accept_friend":
                    {
                        szSTR_ID = "UI0333";
                        szEvent = "request_accept_friend";
                        break;
                    }
                case "request_reject_friend":
                    {
                        szSTR_ID = "UI0334";
                        szEvent = "request_reject_friend";
                        break;
                    }
                case "request_cancel_friend":
                    {
                        szSTR_ID = "UI0335";
                        szEvent = "request_cancel_friend";
                        break;
                    }
                case "kakao_invite":
                    {
                        break;
                    }
            }

            // A non-empty id means the prompt text comes from Strings.GetSTR, formatted with
            // cmds[1].
            if (szSTR_ID.Length > 0)
            {
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR(szSTR_ID, key.cmds[1]), szEvent, key.cmds, null);
            }
            else
            {
                // Only the custom-text send_point path gets here with text, and this overload also
                // passes values[0] cast to int; without values it falls back to the plain
                // overload.
                if (null != key.values && szMessageText.Length > 0)
                {
                    SceneSys.JPage.obj.MsgBoxYesorNo(szMessageText, szEvent, (int)key.values[0], key.cmds, null);
                }
                else
                {
                    SceneSys.JPage.obj.MsgBoxYesorNo(szMessageText, szEvent, key.cmds, null);
                }
            }
        }
        /// <summary>
        /// Maps cmds[0] to a friend tab; an unrecognised name leaves eMax. Nothing happens when the
        /// mapped tab is already current, so repeated clicks on the same tab do not reset the page.
        /// </summary>
        private void EventSelectFriendTab(Transform transUnit, EventKey key)
        {
            if (null == pageFriend)
            {
                return;
            }

            PageFriendList.FriendTabType eType = PageFriendList.FriendTabType.eMax;
            switch (key.cmds[0])
            {
                case "game":
                    {
                        eType = PageFriendList.FriendTabType.eGame;
                        break;
                    }
                case "game_invite":
                    {
                        eType = PageFriendList.FriendTabType.eGameInvite;
                        break;
                    }
                case "recommend":
                    {
                        eType = PageFriendList.FriendTabType.eRecommend;
                        break;
                    }
                case "recommender":
                    {
                        eType = PageFriendList.FriendTabType.eRecommender;
                        break;
                    }
                case "kakao":
                    {
                        eType = PageFriendList.FriendTabType.eKakao;
                        break;
                    }
                case "facebook":
                    {
                        eType = PageFriendList.FriendTabType.eFacebook;
                        break;
                    }
            }

            if (pageFriend.GetCurType() == eType)
            {
                return;
            }

            pageFriend.SetFriendTabType(eType);

        }
        /// <summary>
        /// Same pattern as the friend tab, for the accept and request sub-tabs of the game-invite
        /// list; unrecognised input maps to eMax.
        /// </summary>
        private void EventSelectGameInviteInsideTab(Transform transUnit, EventKey key)
        {
            if (null == pageFriend)
            {
                return;
            }

            GroupFriendGameInviteList.InviteInsideTabType eType = GroupFriendGameInviteList.InviteInsideTabType.eMax;
            switch (key.cmds[0])
            {
                case "accept":
                    {
                        eType = GroupFriendGameInviteList.InviteInsideTabType.eAccept;
                        break;
                    }
                case "request":
                    {
                        eType = GroupFriendGameInviteList.InviteInsideTabType.eRequest;
                        break;
                    }
            }

            if (pageFriend.GetCurInsideTabType() == eType)
            {
                return;
            }

            pageFriend.SetInsideTabType(eType);
        }
        /// <summary>
        /// The name sort is skipped when it is already active. connect_time toggles: if the current
        /// sort is ascending it switches to descending, otherwise, whether descending or by name,
        /// it picks ascending. For example, three clicks on connect_time starting from a name sort
        /// give Ascend, then Descend, then Ascend. Unrecognised cmds[0] passes eMax to
        /// SortGameList.
        /// </summary>
        private void EventSortList(Transform transUnit, EventKey key)
        {
            if (null == pageFriend)
            {
                return;
            }

            GroupFriendGameList.FriendSortType eType = GroupFriendGameList.FriendSortType.eMax;
            switch (key.cmds[0])
            {
                case "name":
                    {
                        eType = GroupFriendGameList.FriendSortType.eName;

                        if (pageFriend.GetCurSortType() == eType)
                        {
                            return;
                        }
                        break;
                    }
                case "connect_time":
                    {
                        eType = GroupFriendGameList.FriendSortType.eConnectTime_Ascend;

                        if (pageFriend.GetCurSortType() == GroupFriendGameList.FriendSortType.eConnectTime_Ascend)
                        {
                            eType = GroupFriendGameList.FriendSortType.eConnectTime_Descend;
                        }
                        break;
                    }
            }

            pageFriend.SortGameList(eType);
        }

        /// <summary>
        /// Refuses when current friend points plus the fixed gift-send value would go over the
        /// maximum. With 95 points, a value of 10 and a max of 100, 105 &gt; 100 shows the cap
        /// message and sends nothing; landing exactly on 100 still sends.
        /// </summary>
        private void EventSendPoint(Transform transUnit, EventKey key)
        {
            if (Info.jAccountInfo.m_sFriendPoint + JData.Reward.GeteFixedValueByPostType(JDict.EPostType.eGiftSend) > JData.Statics.m_sFriendPointMax)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_PAY_FRIEND_POINT_MAX"));
                return;
            }

            bool bFriendBox = false;
            // A non-empty cmds[5] marks the send as coming from the friend box. cmds[0] must parse
            // as an int id, or int.Parse throws before any request.
            if (!string.IsNullOrEmpty(key.cmds[5]))
            {
                bFriendBox = true;
            }
            JNetSys.JNetClient.Obj.FriendPointSend_REQ(int.Parse(key.cmds[0]), bFriendBox);
        }
        /// <summary>
        /// Uses the same cap as a single send, but multiplies the per-send value by the number of
        /// game friends on the page. For example, 12 friends at 10 each adds 120 to the current
        /// points before the comparison. The request itself carries no count.
        /// </summary>
        private void EventSendPointAll(Transform transUnit, EventKey key)
        {
            if (null == pageFriend)
            {
                return;
            }

            int iFriendCount = pageFriend.GetGameFriendCount();
            int iSendPoint = iFriendCount * JData.Reward.GeteFixedValueByPostType(JDict.EPostType.eGiftSend);
            if (Info.jAccountInfo.m_sFriendPoint + iSendPoint > JData.Statics.m_sFriendPointMax)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_PAY_FRIEND_POINT_MAX"));
                return;
            }

            JNetSys.JNetClient.Obj.FriendPointSendAll_REQ();
        }
        
        /// <summary>
        /// Stores the nickname from cmds[1] in Info before the visit request for the id in cmds[0]
        /// is sent.
        /// </summary>
        private void EventVisitFriend(Transform transUnit, EventKey key)
        {
            Info.m_strVisitNick = key.cmds[1];
            JNetSys.JNetClient.Obj.Visit_REQ(int.Parse(key.cmds[0]));
        }

        /// <summary>
        /// This and the four request handlers below share their event names with the follow-ups set
        /// in EventConfirmMsgBox; each parses cmds[0] as an int id and sends one request.
        /// </summary>
        private void EventDeleteFriend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.FriendDel_REQ(int.Parse(key.cmds[0]));
        }

        private void EventRequestFriend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.FriendReq_REQ(int.Parse(key.cmds[0]));
        }

        private void EventRequestAcceptFriend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.FriendReqAccept_REQ(int.Parse(key.cmds[0]));
        }
        private void EventRequestRejectFriend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.FriendReqReject_REQ(int.Parse(key.cmds[0]));
        }
        private void EventRequestCancelFriend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.FriendReqDel_REQ(int.Parse(key.cmds[0]));
        }

        /// <summary>
        /// Only asks the server for a new recommend list; the page itself is not touched here.
        /// </summary>
        private void EventRefreshRecommend(Transform transUnit, EventKey key)
        {
            JNetSys.JNetClient.Obj.FriendListRecommend_REQ();
        }

        /// <summary>
        /// Closes the popup first, then reads the nickname from Info.puRecommendUser. If that is
        /// null, the name stays empty and the length check below rejects it. Names of 1 to 12
        /// characters are sent; an empty or 13-character name shows the error box instead.
        /// </summary>
        private void EventInputRecommender(Transform transUnit, EventKey key)
        {
            SceneSys.JPage.obj.ClosePopup();

            string szRecommender = string.Empty;
            if (null != Info.puRecommendUser)
            {
                szRecommender = Info.puRecommendUser.recommenderNick;
            }
            else
            {
                Debug.LogError("Invalid page. Cannot found RecommendUser UI!");
            }

            int iMaxLength = 8;
            //NF_201507027 - 추천인 닉네임 12자 까지 가능하도록 변경
            iMaxLength = 12;

            if (szRecommender.Length == 0 || szRecommender.Length > iMaxLength)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0394"));
                return;
            }

            JNetSys.JNetClient.Obj.RecommendUser_REQ(szRecommender);
        }

        /// <summary>
        /// Login is handed to ExternalFBMgr; no server request is sent from this handler.
        /// </summary>
        private void EventFacebookLogin(Transform transUnit, EventKey key)
        {
            ExternalFBMgr.obj.FacebookLogin();
        }
        /// <summary>
        /// The logout request is sent only while the Facebook SDK reports a logged-in session;
        /// otherwise the event does nothing.
        /// </summary>
        private void EventFacebookLogout(Transform transUnit, EventKey key)
        {
            if (FB.IsLoggedIn)
            {
                JNetSys.JNetClient.Obj.FacebookLogout_REQ();
            }
        }
        #endregion
    }
}
