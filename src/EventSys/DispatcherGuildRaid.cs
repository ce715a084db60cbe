/*
 * Routes the guild raid scene's UI event keys to handlers. Awake looks up the PageGuildRaid on the
 * default page and registers each key with EventKey, and OnDestroy unregisters the same nine keys.
 * Handlers read command strings or values from the EventKey and consult shared state in Info and
 * Settings. They then update the raid page, open popups, show message boxes or send network
 * requests through JNetClient. The start path runs in order: ready_guild_raid checks the play
 * count and opens PopupPVEStart, party and friend choices are made inside that popup, and
 * start_guild_raid checks the party and play count again before sending the start request.
 */
using ContainerSys;
using JClass;
using static JData;
using JDefine;
using JNetSys;
using SceneSys;
using UnityEngine;

namespace EventSys {
public class DispatcherGuildRaid : DispatcherPopup {
	/// <summary>
	/// Taken from the default page in _init, so handlers that use it depend on Awake having already
	/// run.
	/// </summary>
	private PageGuildRaid	pageGuildRaid = null;


	public DispatcherGuildRaid() { }

	protected override void Awake()
	{
		base.Awake();
		_init();
	}

	private void _init()
	{
		pageGuildRaid = m_defaultPage.GetComponent<PageGuildRaid>();

		EventKey.RegisterRunable("select_guild_raid_tab", EventSelGuildRaidTab);

		EventKey.RegisterRunable("visit_user", EventVisitUser);
		EventKey.RegisterRunable("visit_guild", EventVisitGuild);

		EventKey.RegisterRunable("friend_select", EventFriendSelect);

		EventKey.RegisterRunable("view_boss_info", EventViewBossInfo);
		EventKey.RegisterRunable("view_reward_info", EventViewRewardInfo);

		EventKey.RegisterRunable("ready_guild_raid", EventReadyGuildRaid);
		EventKey.RegisterRunable("start_guild_raid", EventStartGuildRaid);

		// from popup pve start
		EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		MusicContainer.single.Play(MusicContainer.MusicName.Serious);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventKey.UnregisterRunable("select_guild_raid_tab");
		EventKey.UnregisterRunable("visit_user");
		EventKey.UnregisterRunable("visit_guild");
		EventKey.UnregisterRunable("friend_select");
		EventKey.UnregisterRunable("view_boss_info");
		EventKey.UnregisterRunable("view_reward_info");
		EventKey.UnregisterRunable("ready_guild_raid");
		EventKey.UnregisterRunable("start_guild_raid");

		EventKey.UnregisterRunable("change_party_idx");
	}



	#region [ ...Handlers.... ]
	private void EventSelGuildRaidTab(Transform transUnit, EventKey key)
	{
		PageGuildRaid.ERaidListType		eRtype = PageGuildRaid.ERaidListType.eMax;

		// cmds[0] names the tab. An unrecognized name leaves eMax, which is still passed to
		// ChangeGuildRaidTab unless eMax is already the current tab, and choosing the open tab
		// again does nothing.
		switch( key.cmds[0] )
		{
		case "user" :		eRtype = PageGuildRaid.ERaidListType.eUser;				break;
		case "cur_guild" :	eRtype = PageGuildRaid.ERaidListType.eCurGuildRank;		break;
		case "prev_guild" :	eRtype = PageGuildRaid.ERaidListType.ePrevGuildRank;	break;
		}

		if ( pageGuildRaid.GetCurGuildRaidTab() == eRtype )		return;
		pageGuildRaid.ChangeGuildRaidTab( eRtype );
	}

	private void EventVisitUser(Transform transUnit, EventKey key)
	{
		// cmds[0] is the user id and cmds[1] the nickname. The nickname is stored in Info before
		// the visit request is sent, and int.Parse throws if the id isn't numeric.
		Info.m_strVisitNick = key.cmds[1];
		JNetClient.Obj.Visit_REQ( int.Parse(key.cmds[0]) );
	}

	private void EventVisitGuild(Transform transUnit, EventKey key)
	{
		JNetClient.Obj.GuildInfo_REQ( int.Parse(key.cmds[0]) );
	}

	private void EventFriendSelect(Transform transUnit, EventKey key)
	{
		// Acts only while a PopupPVEStart is found. values[0] is the chosen user handed to
		// SelectExternUser, which also reports back through bIsTry.
		PopupPVEStart		puPVEStart = JPage.obj.GetPageComponent<PopupPVEStart>();
		if ( puPVEStart != null )
		{
			bool bIsTry = true;
			bool bSelOK = puPVEStart.SelectExternUser( key.values[0], out bIsTry );
			if ( bSelOK )
			{
				// When the selection was a try and the party has no empty slot, the first message
				// is shown. Otherwise the second message shows only if the chosen friend's unit
				// passes IsBigFriendUnit.
				if ( bIsTry && Info.isPartyEmptySlot() == false )
				{
					JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0946") );
				}
				else
				{
					if ( Info.IsBigFriendUnit((long)key.values[0]) )																	// 한개라도 특공이면
						JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0947") );
				}
			}
		}
	}

	private void EventViewBossInfo(Transform transUnit, EventKey key)
	{
		// A negative boss id opens nothing.
		short		nBossID = Info.sExternBossID;
		if ( nBossID > -1 ) {
			pageGuildRaid.OpenBossPopup( nBossID );
		}
	}

	private void EventViewRewardInfo(Transform transUnit, EventKey key)
	{
		JPage.obj.OpenPopup( "PopupGuildRaidRewardInfo" );
	}

	private void EventReadyGuildRaid(Transform transUnit, EventKey key)
	{
		// Blocks when the play count equals the maximum join count from the static settings.
		// Otherwise the party setup popup opens.
		if ( pageGuildRaid.GetPlayCnt() == Settings.m_jDictStaticInfo.m_byMaxJoinCount ) {
			SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0595") );
			return;
		}

		JPage.obj.OpenPopup( "PopupPVEStart" );
    }

	private void EventStartGuildRaid(Transform transUnit, EventKey key)
	{
		{
			System.Collections.Generic.Dictionary<long, JUnitDequeInfo>	result = null;
			// The selected party index must have an entry in m_dictDequeUnit, and that entry must
			// hold at least one unit. A missing entry and an empty entry show different messages.
			if ( Info.jAccountInfo.m_dictDequeUnit.TryGetValue( Info.m_byteSelectedParty, out result ) == false ) {
				JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0241") );
				return;
			}
			
			if ( result.Count <= 0 ) {
				JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0242") );
				return;
			}
		}
		
		// The same play-count check as in EventReadyGuildRaid runs again before anything is sent.
		if ( pageGuildRaid.GetPlayCnt() == Settings.m_jDictStaticInfo.m_byMaxJoinCount ) {
			SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0595") );
			return;
		}

		// Sends Info.m_listSelExternUserUID as it stands at this point.
		JNetClient.Obj.GuildRaidStart_REQ( Info.m_listSelExternUserUID );
	}

	private void EventChangePartyIdx(Transform transUnit, EventKey key)
	{
		// right steps forward and wraps. With byMaxLineupCount 3, index 2 becomes 3 and is reset
		// to 0.
		if ( key.cmds[0] == "right" ) {
			Info.m_byteSelectedParty++;
			if ( Info.m_byteSelectedParty >= Info.byMaxLineupCount ) {
				Info.m_byteSelectedParty = 0;
			}
		}
		else if ( key.cmds[0] == "left" ) {
			// Decrementing the byte index from 0 wraps it to 255, which is caught and set to
			// byMaxLineupCount - 1. With a maximum of 3, index 0 becomes 2.
			Info.m_byteSelectedParty--;
			if ( Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255 ) {
				Info.m_byteSelectedParty = (byte)( Info.byMaxLineupCount - 1 );
			}
		}

		// After either change, the current page must carry PopupPVEStart so its lineup can be
		// redrawn; otherwise an error is logged.
		GUIPage		pagePopup = JPage.obj.GetCurPage();
			if ( pagePopup.GetComponent<PopupPVEStart>() != null ) {
				pagePopup.GetComponent<PopupPVEStart>().RefreshUnitLineup();
			}
			else {
				Debug.LogError( "Invalid page request! " );
			}
	}
	#endregion [ ...Handlers.... ]
}
}
