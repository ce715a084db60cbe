/*
 * Handles the lobby scene's event keys. Awake registers each key with EventKey, OnDestroy
 * unregisters the same set, and Start begins the lobby music. Handlers cover mail (receive,
 * receive all, unit selection, list tabs and sorting), the option popup's tabs, notices and
 * banners, review prompts, home-page tooltips, scene changes, logout and unregister, and the
 * AndroidGooglePlus wrapper. Most read arguments from key.cmds or key.values and act through
 * shared objects in Info such as puOption, pgHome and puUnitSelector, and several skip their work
 * when those are null. Some flows are split across keys, as when try_logout or try_unregister
 * leads to confirm_logout or confirm_unregister through a message box.
 */
using UnityEngine;


using JDefine;

using ContainerSys;
using SceneSys;
using JNetSys;
using static JData;


namespace EventSys
{
	public class DispatcherHome : DispatcherPopup
	{
		public DispatcherHome() {}

		protected override void Awake()
		{
			base.Awake();
			_init();
		}

		// Use this for initialization
		protected override void Start ()
		{
			base.Start();
			MusicContainer.single.Play(MusicContainer.MusicName.Lobby);
		}

		private void _init()
		{
			EventKey.RegisterRunable("receive_post", EventReceivePost);
			EventKey.RegisterRunable("receive_post_all", EventReceiveAllPost);
			EventKey.RegisterRunable("post_unit_select", EventPostUnitSelect);
			EventKey.RegisterRunable("use_fragment_unit_select", EventFragmentUnitSelect);
			EventKey.RegisterRunable("select_post_tab", EventSelectPostTab);
			EventKey.RegisterRunable("sort_post", EventSortPost);
			EventKey.RegisterRunable("achieve_open", EventAchieveOpen);
			EventKey.RegisterRunable("achieve_next", EventNextAchieve);
			EventKey.RegisterRunable("change_option_tab", EventChangeOptionTab);
			EventKey.RegisterRunable("view_detail_notice", EventViewDetailNotice);
			EventKey.RegisterRunable("view_banner", EventViewBanner);
			EventKey.RegisterRunable("view_notice_list", EventViewNoticeList);
			EventKey.RegisterRunable("check_option", EventCheckOption);

			// review
			EventKey.RegisterRunable("write_review", EventWriteReview);
			EventKey.RegisterRunable("write_review_cancel", EventWriteReviewCancel);


			EventKey.RegisterRunable("fast_battle_remain_time", EventFaseBattleRemainTime);
			EventKey.RegisterRunable("guild_buff_remain_time", EventGuildBuffRemainTime);
			EventKey.RegisterRunable("add_reward_remain_time", EventAddRewardRemainTime);
			EventKey.RegisterRunable("show_coupon_web_view", EventCouponShowWebView);

			EventKey.RegisterRunable("page_open_guild_raid", EventPageOpenGuildRaid);
			EventKey.RegisterRunable("page_open_world_boss", EventPageOpenWorldBoss);

			EventKey.RegisterRunable("try_logout", EventTryLogOut);
			EventKey.RegisterRunable("try_unregister", EventTryUnRegister);
			EventKey.RegisterRunable("confirm_logout", EventConfirmLogOut);
			EventKey.RegisterRunable("confirm_unregister", EventConfirmUnRegister);

			EventKey.RegisterRunable("show_google_service", EventSHowGoogleService);
			EventKey.RegisterRunable("show_google_achieve", EventShowGoogleAchieve);
			EventKey.RegisterRunable("show_google_leaderboard", EventShowGoogleLeaderBoard);

			EventKey.RegisterRunable("show_qa_address", EventShowQAAddress);

			EventKey.RegisterRunable("option_popup_event", EventOptionPopupEvent);
			EventKey.RegisterRunable("option_popup_option", EventOptionPopupOption);

			EventKey.RegisterRunable("option_server_select", EventOptionServerSelect);

			EventKey.RegisterRunable("show_zq_more_apps", EventShowZQMoreApps);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("receive_post");
			EventKey.UnregisterRunable("receive_post_all");
			EventKey.UnregisterRunable("post_unit_select");
			EventKey.UnregisterRunable("use_fragment_unit_select");
			EventKey.UnregisterRunable("select_post_tab");
			EventKey.UnregisterRunable("sort_post");
			EventKey.UnregisterRunable("achieve_open");
			EventKey.UnregisterRunable("achieve_next");
			EventKey.UnregisterRunable("change_option_tab");
			EventKey.UnregisterRunable("view_detail_notice");
			EventKey.UnregisterRunable("view_banner");
			EventKey.UnregisterRunable("view_notice_list");
			EventKey.UnregisterRunable("check_option");

			EventKey.UnregisterRunable("write_review");
			EventKey.UnregisterRunable("write_review_cancel");

			EventKey.UnregisterRunable("fast_battle_remain_time");
			EventKey.UnregisterRunable("guild_buff_remain_time");
			EventKey.UnregisterRunable("add_reward_remain_time");
			EventKey.UnregisterRunable("show_coupon_web_view");

			EventKey.UnregisterRunable("page_open_guild_raid");
			EventKey.UnregisterRunable("page_open_world_boss");

			EventKey.UnregisterRunable("try_logout");
			EventKey.UnregisterRunable("try_unregister");
			EventKey.UnregisterRunable("confirm_logout");
			EventKey.UnregisterRunable("confirm_unregister");

			EventKey.UnregisterRunable("show_google_service");
			EventKey.UnregisterRunable("show_google_achieve");
			EventKey.UnregisterRunable("show_google_leaderboard");

			EventKey.UnregisterRunable("show_qa_address");

			EventKey.UnregisterRunable("option_popup_event");
			EventKey.UnregisterRunable("option_popup_option");

			EventKey.UnregisterRunable("option_server_select");

			EventKey.UnregisterRunable("show_zq_more_apps");
		}

		#region [ ...Handlers.... ]
		private void EventCheckOption(Transform transUnit, EventKey key)
		{
			// values[0] is cast to int and handed to the option popup's CheckOption.
			Info.puOption.CheckOption((int)key.values[0]);
		}

		private void EventReceivePost(Transform transUnit, EventKey key)
		{
			// cmds[0] is the post uid and cmds[1] the post kind. Item and coupon posts are
			// requested at once, and the stored uid is reset to -1 afterwards.
			if ( key.cmds.Length > 0 ) {
				Info.m_nCurrentPostUID = long.Parse( key.cmds[0] );
			}

			if ( key.cmds[1] == "item" ) {
				JNetClient.Obj.PostListReceipt_REQ( Info.m_nCurrentPostUID );
				Info.m_nCurrentPostUID = -1;
			}
			else
			if ( key.cmds[1] == "coupon" ) {
				JNetClient.Obj.PostCouponPay_REQ( Info.m_nCurrentPostUID );
				Info.m_nCurrentPostUID = -1;
			}
			else
			if ( key.cmds[1] == "unitselect" ) {
				JPage.obj.OpenPopup("PopupUnitSelector");
				if (Info.puUnitSelector)
					Info.puUnitSelector.isPostReceive = true;
			}
		}

		private void EventReceiveAllPost(Transform transUnit, EventKey key)
		{
			JNetClient.Obj.PostListReceiptAll_REQ();
		}

		private void EventPostUnitSelect(Transform transUnit, EventKey key)
		{
			// Uses the uid left by receive_post's unitselect branch together with the unit id
			// stored in Info.fragmentSelectUnitID.
			JNetClient.Obj.PostListSelectUnit( Info.m_nCurrentPostUID, Info.fragmentSelectUnitID );
		}

		private void EventFragmentUnitSelect(Transform transUnit, EventKey key)
		{
			JNetClient.Obj.FragmentUnitCall_REQ( Info.fragmentSelectUnitID );
		}

		private void EventSelectPostTab(Transform transUnit, EventKey key)
		{
			PopupPostList		puPostList = JPage.obj.GetPageComponent<PopupPostList>();
			if ( puPostList != null ) {
				PopupPostList.EListType	eType = PopupPostList.EListType.eMax;
				// An unknown cmd leaves eMax, and a list type that is already active is ignored.
				switch ( key.cmds[0] ) {
				case "item" :		eType = PopupPostList.EListType.eItem;		break;
				case "coupon" :		eType = PopupPostList.EListType.eCoupon;	break;
				}
				if ( puPostList.GetCurListType() == eType ) return;
				puPostList.SetListType( eType );
			}
		}

		private void EventSortPost(Transform transUnit, EventKey key)
		{
			PopupPostList		puPostList = JPage.obj.GetPageComponent<PopupPostList>();
			if ( puPostList != null ) {
				PopupPostList.ESortType		eType = PopupPostList.ESortType.eMax;
				// reward is ignored while the current sort is eItem. time toggles: a press with
				// eTime active gives eReverseTime, and a press from eReverseTime returns to eTime.
				// Any other cmd sorts by eMax.
				switch ( key.cmds[0] ) {
				case "reward" :
					if ( puPostList.GetCurSortType() == PopupPostList.ESortType.eItem ) {
						return;
					}
					eType = PopupPostList.ESortType.eReward;
					break;
				case "time" :
					eType = PopupPostList.ESortType.eTime;
					if ( puPostList.GetCurSortType() == PopupPostList.ESortType.eTime ) {
						eType = PopupPostList.ESortType.eReverseTime;
					}
					break;
				}
				puPostList.SortList( eType );
			}
		}

		private void EventAchieveOpen(Transform transUnit, EventKey key)
		{
			SceneMgr.single.OpenScene("Achieve");
		}

		private void EventNextAchieve(Transform transUnit, EventKey key)
		{
			GUIPage		curPage = JPage.obj.GetCurPage();

			// The runtime type must be exactly PopupAchieveResult; a derived page type would not
			// pass this check.
			if ( curPage.GetType() != typeof(PopupAchieveResult) )
				return;

			((PopupAchieveResult)curPage).ShowNext();
		}

		private void EventChangeOptionTab(Transform transUnit, EventKey key)
		{
			if ( Info.puOption != null ) {

				Info.EOptionTabType		eType = Info.EOptionTabType.eMax;
				// The current tab is read from Info.eCurOptionTabType, not from the popup, so
				// choosing the tab that Info records does nothing.
				switch ( key.cmds[0] ) {
				case "option" :		eType = Info.EOptionTabType.eOption;	break;
				case "notice" :		eType = Info.EOptionTabType.eNotice;	break;
				case "comm" :		eType = Info.EOptionTabType.eComm;		break;
				case "event" :		eType = Info.EOptionTabType.eEvent;		break;
				}
				if ( Info.eCurOptionTabType == eType ) return;
				Info.puOption.ChangeTab( eType );
			}
		}

		private void EventViewDetailNotice(Transform transUnit, EventKey key)
		{
			if ( Info.puOption == null ) {
				return;
			}
			
			// Details open only while the popup shows its list. cmds[0] is the notice index, and
			// if ReadNotice fails the view stays unchanged.
			if ( Info.puOption.showlist == false ) {
				return;
			}
			
			int			index = int.Parse( key.cmds[0] );
			Info.Notice	result;
			if ( Info.ReadNotice( index, out result ) == false ) {
				return;
			}
			
			Info.puOption.ViewDetail( result.title, result.contents );
		}

		private void EventViewBanner(Transform transUnit, EventKey key)
		{
			if ( Info.puOption == null ) {
				return;
			}
			
			if ( Info.puOption.showlist == false ) {
				return;
			}
			
			int			index = int.Parse( key.cmds[0] );
			Info.Banner	result;
			if ( Info.ReadBanner( index, out result ) == false ) {
				return;
			}

			// The link is lowercased only for this test, so an http or https scheme anywhere in
			// it, in any case, opens it externally. Otherwise the link text becomes the detail
			// title beside the banner contents.
			if ( result.link.ToLower().IndexOf("http://") > -1 || result.link.ToLower().IndexOf("https://") > -1 ) {
				Application.OpenURL( result.link );
				return;
			}
			
			Info.puOption.ViewDetail( result.link, result.contents );
		}

		private void EventViewNoticeList(Transform transUnit, EventKey key)
		{
			if ( Info.puOption == null ) return;

			Info.puOption.ViewList();
		}

		private void EventWriteReview(Transform transUnit, EventKey key)
		{
			if ( Info.pgHome != null )
			{
				// Before the review URL opens, the home page records the time since level load and
				// gets Check_review set to 2.
				Info.pgHome.timeToReview = Time.timeSinceLevelLoad;
				Info.pgHome.Check_review = 2;
			}

			Application.OpenURL( BundleHelper.GetReviewPath() );
		}

		private void EventWriteReviewCancel(Transform transUnit, EventKey key)
		{
			if ( Info.pgHome != null )
				Info.pgHome.Check_review = 0;

			// Cancelling clears the home page's review state and stores 2 under check_review in
			// PlayerPrefs, the key that logout and unregister delete.
			PlayerPrefs.SetInt( "check_review", 2 );

		}

		private void EventFaseBattleRemainTime(Transform transUnit, EventKey key)
		{
		}

		private void EventGuildBuffRemainTime(Transform transUnit, EventKey key)
		{
			if ( Info.pgHome != null ) {
				// The tooltip is parented to the clicked element's parent, placed at its local
				// origin and given a pos of (0, -90). Its text comes from the home page's
				// remaining guild buff.
				GameObject	goSkillTooltip = GUIMgr.single.Create( GUIContainer.single.GetGUI("skilltooltip") );
				if ( goSkillTooltip ) {
					FrameSkillTooltip	tip = goSkillTooltip.GetComponent<FrameSkillTooltip>();
					tip.timer = 0.8f;
					tip.pos = new Vector2( 0f, -90f );
					tip.transform.parent = transUnit.parent;
					tip.transform.localPosition = Vector3.zero;
					tip.transform.localScale = Vector3.one;
					tip.desc = Info.pgHome.GetRemainGuildBuff();
				}
			}
		}

		private void EventAddRewardRemainTime(Transform transUnit, EventKey key)
		{
			if ( Info.pgHome != null ) {
				// Same tooltip setup as the guild buff handler, but with a pos of (0, 70) and the
				// remaining add-reward text.
				GameObject	goSkillTooltip = GUIMgr.single.Create( GUIContainer.single.GetGUI("skilltooltip") );
				if ( goSkillTooltip ) {
					FrameSkillTooltip	tip = goSkillTooltip.GetComponent<FrameSkillTooltip>();
					tip.timer = 0.8f;
					tip.pos = new Vector2( 0f, 70f );
					tip.transform.parent = transUnit.parent;
					tip.transform.localPosition = Vector3.zero;
					tip.transform.localScale = Vector3.one;
					tip.desc = Info.pgHome.GetRemainAddReward();
				}
			}
		}

		private void EventCouponShowWebView(Transform transUnit, EventKey key)
		{
			if ( Info.pgHome == null )		return;

			bool	bClose = false;
			// When cmds[0] is the string true, the current popup is closed first and
			// ShowWebViewCoupon is told so through bClose.
			if ( key.cmds[0] == "true" ) {
				bClose = true;
				JPage.obj.ClosePopup();
			}
			Info.pgHome.ShowWebViewCoupon( bClose );
		}

		private void EventPageOpenGuildRaid(Transform transUnit, EventKey key)
		{
			// Guild raid opens only when Info.bJoinGuild is set; otherwise a message box shows
			// instead of the scene change.
			if ( Info.bJoinGuild == false ) {
				JPage.obj.MsgBoxConfirm( Strings.GetSTR("eFRET_GUILD_RAID_JOIN_NOT") );
				return;
			}

			SceneMgr.single.OpenScene("GuildRaid");
		}

		private void EventPageOpenWorldBoss(Transform transUnit, EventKey key)
		{
			// The dungeon type is stored in Info before the PVEList scene is opened.
			Info.m_eCurDunType = JDict.EDunType.eDunWorldBoss;
			SceneMgr.single.OpenScene("PVEList");
		}

		private void EventOptionPopupEvent(Transform transUnit, EventKey key)
		{
			// The tab is set first. Then a built EventKey for popup_open with PopupOption is run,
			// so whichever handler is registered for popup_open opens the popup on that tab.
			Info.eCurOptionTabType = Info.EOptionTabType.eEvent;

			EventKey	useKey = new EventKey();
			useKey.key = "popup_open";
			useKey.cmds = new string[] { "PopupOption" };
			useKey.Run( transUnit );
		}
		
		private void EventOptionPopupOption(Transform transUnit, EventKey key)
		{
			Info.eCurOptionTabType = Info.EOptionTabType.eOption;
			
			EventKey	useKey = new EventKey();
			useKey.key = "popup_open";
			useKey.cmds = new string[] { "PopupOption" };
			useKey.Run( transUnit );
		}

		private void EventOptionServerSelect(Transform transUnit, EventKey key)
		{
			// Before returning to the Login scene, the loading state singleton is deleted,
			// pass_loading_onetime is set and Info.ServerSelect runs.
			LoadingState.DeleteSingle();
			Info.pass_loading_onetime = true;
			Info.ServerSelect();
			SceneMgr.single.OpenScene( "Login" );
		}

		private bool IsNaverLogin()
		{
			// Counts as that login only when the last login type equals 4 and the AndroidNaver
			// instance reports IsValid.
			if ( WeldatoLoginSystem.Obj.m_nLastLoginType != 4 )
				return false;

			return AndroidNaver.GetInstance().IsValid();
		}

		private void EventTryLogOut(Transform transUnit, EventKey key)
		{
			// Logout clears saved login data and the Naver session; the app restart happens on
			// confirm_logout, which Naver's logout callback raises and any other login raises here.
			PlayerPrefs.DeleteKey("LastLoginType");
			PlayerPrefs.DeleteKey("check_review");
			if ( IsNaverLogin() )
				AndroidNaver.GetInstance().Logout();
			else
				JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0710"), "confirm_logout");

		}

		private void EventTryUnRegister(Transform transUnit, EventKey key)
		{
			// Unregistering is offered only for that login type. For any other login this key does
			// nothing.
			bool		bNaverLogin = IsNaverLogin();
			if ( bNaverLogin )
			{
				JPage.obj.MsgBoxYesorNo(
					Strings.GetSTR("UI0711"),
					"confirm_unregister"
					);
			}
		}

		private void EventConfirmLogOut(Transform transUnit, EventKey key)
		{
			WeldatoLoginSystem.Obj.AppRestart();
		}

		private void EventConfirmUnRegister(Transform transUnit, EventKey key)
		{
			// The saved login type and review state are cleared first. Only that login type then
			// sends the unregister request.
			PlayerPrefs.DeleteKey("LastLoginType");
			PlayerPrefs.DeleteKey("check_review");
			if ( IsNaverLogin() )
				JNetClient.Obj.AccountUnregister_REQ();
		}

		private void EventSHowGoogleService(Transform transUnit, EventKey key)
		{
			// Each Google handler first checks the AndroidGooglePlus wrapper and shows the same
			// message when it is not valid.
			if ( AndroidGooglePlus.Obj.IsValid() == false ) {
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0658") );
				return;
			}


			if ( Info.pgHome != null ) {
				Info.pgHome.ShowGoogleService();
			}
		}

		private void EventShowGoogleAchieve(Transform transUnit, EventKey key)
		{
			if ( AndroidGooglePlus.Obj.IsValid() == false ) {
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0658") );
				return;
			}

			AndroidGooglePlus.Obj.DisplayAchievement();
		}

		private void EventShowGoogleLeaderBoard(Transform transUnit, EventKey key)
		{
			if ( AndroidGooglePlus.Obj.IsValid() == false ) {
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0658") );
				return;
			}

			AndroidGooglePlus.Obj.DisplayLeaderboard( JData.GoogleService.m_strLeaderBoardID );
		}

		private void EventShowQAAddress(Transform transUnit, EventKey key)
		{
			// The mailto link is passed as the tag of a yes/no box, so choosing yes raises
			// try_web_link with it.
			string	work = "mailto:";
			work += "support@mail.example";

			string[]		strLinkTag = new string[] { work };
			SceneSys.JPage.obj.MsgBoxYesorNo( Strings.GetSTR("UI0615"), "try_web_link", strLinkTag );
		}

		private void EventShowZQMoreApps(Transform transUnit, EventKey key)
		{
			// Logs the key, opens the more-apps view through WeldatoLoginSystem, then sets
			// Info.lockAllBtn.
			Debug.Log("ChartBoost :" + key.ToString());
			WeldatoLoginSystem.Obj.Chartboost_MoreApps();
			Info.lockAllBtn = true;
		}

		#endregion [ ...Handlers... ]
	}
}
