/*
 * Runs a friend-list page that shows one tab group at a time under the "FriendList" child and
 * starts loading that group's data. Awake caches each group's transform and component and
 * registers the page in Info.pgFriendList. OnOpen then selects the game tab. m_eCurTabType is the
 * shared state: SetFriendTabType sets it, and the refresh, remove and send-point methods act only
 * on the group that matches it. A Facebook logout is polled in a coroutine, and once the SDK
 * reports logged out the Facebook tab is reloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JDefine;
using JClass;
using JWalk;
using JStruct;


public class PageFriendList : GUIPage{
	/// <summary>
	/// eMax is a sentinel, not a real tab; m_eCurTabType starts on it, and no switch in this class
	/// has a case for it.
	/// </summary>
	public enum FriendTabType	{ eGame, eGameInvite, eRecommend, eRecommender, eKakao, eFacebook, eMax }
	private		Transform			transGame;
	private		GroupFriendGameList	grpGame;
	private		Transform			transGameInvite;
	private		Transform			transNewIconInvite;
	private		Transform			transNewIconWaitAccept;
	private		GroupFriendGameInviteList	grpGameInvite;
	private		Transform			transRecommend;
	private		GroupFriendRecommendList	grpRecommend;
	private		Transform			transRecommender;
	private		GroupFriendRecommenderList	grpRecommender;
	private		Transform			transKakao;
	private		Transform			transKakaoTab;
	private		GroupFriendKakaoList		grpKakao;
	private		Transform			transFB;
	private		Transform			transFBTab;
	private		GroupFriendFacebookList		grpFacebook;

	/// <summary>
	/// Until the first SetFriendTabType call, this sentinel makes every routing method fall through
	/// without touching a group.
	/// </summary>
	private		FriendTabType		m_eCurTabType	= FriendTabType.eMax;
	private		bool				initKakaoFriends		= false;		// Kakao 계정 선택까지 했는지 여부

	/// <summary>
	/// Replaced wholesale by SetKakaoGameFriendList and only handed back by GetKakaoGameFriendList;
	/// nothing here reads its contents.
	/// </summary>
	private List<JFriendInfo> listKakaoGameFriend = new List<JFriendInfo>();

	private string m_idToInviteKAKAO = string.Empty;	public string idToInviteKAKAO	{	get{ return m_idToInviteKAKAO;}		set{ m_idToInviteKAKAO = value;}		}
	private string m_kakao_sendPointMsgEnable = string.Empty;	public string kakao_sendPointMsgEnable	{	get{ return m_kakao_sendPointMsgEnable;}		set{ m_kakao_sendPointMsgEnable = value;}		}
	private string m_kakao_userID = string.Empty;	public string kakao_userID	{	get{ return m_kakao_userID;}		set{ m_kakao_userID = value;}		}


	/// <summary>
	/// Every lookup is by child name. If "FriendList" is missing the method returns early and all
	/// groups stay null, so the null-guarded methods below quietly do nothing.
	/// </summary>
	private void	Awake(){
		Info.pgFriendList	= this;

		Transform		transList	= transform.FindChild("FriendList");
		if( transList == null)	return;

		transGame		= transList.FindChild("GroupGame");
		if( transGame)			grpGame			= transGame.GetComponent<GroupFriendGameList>();
		transGameInvite	= transList.FindChild("GroupGameInvite");
		if( transGameInvite)	grpGameInvite	= transGameInvite.GetComponent<GroupFriendGameInviteList>();
		// The wait-accept badge sits inside the invite group, while the invite badge sits on the
		// "ModeGameInvite" tab control.
		Transform		tNWA	= transGameInvite.FindChild("ModeWaitAccept");
		if( tNWA)	transNewIconWaitAccept	= tNWA.FindChild("Icon");
		Transform		tNI	= transList.FindChild("ModeGameInvite");
		if(tNI)	transNewIconInvite		= tNI.FindChild("Icon");
		transRecommend	= transList.FindChild("GroupRecommend");
		if( transRecommend)		grpRecommend	= transRecommend.GetComponent<GroupFriendRecommendList>();
		transRecommender = transList.FindChild("GroupRecommender");
		if( transRecommender)	grpRecommender	= transRecommender.GetComponent<GroupFriendRecommenderList>();

		// The Mode* transforms are tab buttons, shown or hidden in OnOpen; the Group* transforms
		// are tab contents, switched in CallFriendList.
		transKakaoTab	= transList.FindChild("ModeKakao");
		transKakao		= transList.FindChild("GroupKakao");
		if( transKakao)			grpKakao		= transKakao.GetComponent<GroupFriendKakaoList>();
		transFBTab	= transList.FindChild("ModeFacebook");
		transFB		= transList.FindChild("GroupFacebook");
		if( transFB)			grpFacebook		= transFB.GetComponent<GroupFriendFacebookList>();
	}
	public override	void	OnOpen(){
		base.OnOpen();

		// Both flags are fixed here: bKakao stays false and bFB becomes true. Every open therefore
		// starts on the game tab, hides the Kakao tab and shows the Facebook tab.
		bool bKakao = false;
		bool bFB = false;

		bFB = true;

		if(bKakao == false){
			// 초기는 커뮤니티는 게임친구로 시작
			SetFriendTabType(FriendTabType.eGame);
		}
		// 21.07.16 Notice: 카카오는 메세지 요청 API가 허용되지 않아서 사용 하지 않기로 함.
		transKakaoTab.gameObject.SetActive( bKakao);
		transFBTab.gameObject.SetActive( bFB);
	}
	/// <summary>
	/// The tab must be stored before CallFriendList runs, because that method reads m_eCurTabType
	/// to choose both the visible group and the load call. The new badges are refreshed from
	/// Info.newReqFriend on every switch.
	/// </summary>
	public	void			SetFriendTabType( FriendTabType eType){

		m_eCurTabType	= eType;

		ActiveNewIcon( Info.newReqFriend);
		CallFriendList();
	}
	/// <summary>
	/// The four game groups are shown only when their tab matches. The Kakao group is always hidden
	/// because bKakao is never set true, but the eKakao case below still runs.
	/// </summary>
	void		CallFriendList(){
		transGame.gameObject.SetActive(		m_eCurTabType == FriendTabType.eGame);
		transGameInvite.gameObject.SetActive(m_eCurTabType == FriendTabType.eGameInvite);
		transRecommend.gameObject.SetActive( m_eCurTabType == FriendTabType.eRecommend);
		transRecommender.gameObject.SetActive( m_eCurTabType == FriendTabType.eRecommender);

		bool bKakao = false;
		bool bFB = false;
		bFB = m_eCurTabType == FriendTabType.eFacebook;
		transKakao.gameObject.SetActive(bKakao);
		transFB.gameObject.SetActive(bFB);
		switch (m_eCurTabType)
		{
		case FriendTabType.eGame:
			{
				JNetSys.JNetClient.Obj.FriendList_REQ();
				break;
			}
		// Keeps the invite group's inner tab across visits. On the first visit GetCurInsideTabType
		// reports eMax, which becomes eAccept; if the user later left it on another inner tab,
		// that tab is re-applied.
		case FriendTabType.eGameInvite:
			{
				if(grpGameInvite == null)	break;

				GroupFriendGameInviteList.InviteInsideTabType  eType = GroupFriendGameInviteList.InviteInsideTabType.eMax;

				if(grpGameInvite.GetCurInsideTabType() == GroupFriendGameInviteList.InviteInsideTabType.eMax)
					eType		= GroupFriendGameInviteList.InviteInsideTabType.eAccept;
				else
					eType		= grpGameInvite.GetCurInsideTabType();

				grpGameInvite.SetInsideTabType( eType);
				break;
			}
		case FriendTabType.eRecommend:
			{
				JNetSys.JNetClient.Obj.FriendListRecommend_REQ();
				break;
			}
		case FriendTabType.eRecommender:
			{
				JNetSys.JNetClient.Obj.RecommendUserList_REQ();
				break;
			}
		case FriendTabType.eKakao:
			{
				if (grpKakao == null) 
					return;

				grpKakao.SetKakaoInsideTabType( GroupFriendKakaoList.KakaoInsideTabType.eFriend);
				break;
			}
		case FriendTabType.eFacebook:
			{
				// Loading on the Facebook tab is left to the group, which checks the current
				// Facebook state itself.
				if( grpFacebook == null)
					return;
				grpFacebook.CheckFacebookState();
				break;
			}
		}
	}
	public	FriendTabType	GetCurType(){	return m_eCurTabType;}
	/// <summary>
	/// Hands a received list to the group of the current tab. It returns without routing if any of
	/// the game, invite, recommend, recommender or Kakao groups is missing, even when the current
	/// tab's own group exists.
	/// </summary>
	public	void			RefreshGameFriendList( List<JFriendInfo> listInfo){

		if( grpGame == null || grpGameInvite == null || grpRecommend == null || grpRecommender == null || grpKakao == null)	return;

		switch(m_eCurTabType){
		case FriendTabType.eGame:		grpGame.RefreshGameFriendList( listInfo);					break;
		case FriendTabType.eGameInvite:	grpGameInvite.RefreshGameFriendInviteList( listInfo);		break;
		case FriendTabType.eRecommend:	grpRecommend.RefreshRecommendFriendList( listInfo);			break;
		case FriendTabType.eRecommender :	grpRecommender.RefreshRecommenderList(listInfo);	break;
		case FriendTabType.eKakao:		grpKakao.RefreshKakaoList( listInfo);						break;
		case FriendTabType.eFacebook:	grpFacebook.RefreshFacebookList( listInfo);					break;
		}
	}
	/// <summary>
	/// Only the game, invite and recommend tabs remove items; on any other tab the call is ignored.
	/// </summary>
	public	void			RemoveItemList( int nFriendUID){

		if( grpGame == null || grpGameInvite == null || grpRecommend == null)	return;

		switch(m_eCurTabType){
		case FriendTabType.eGame:		grpGame.RemoveGameListItem( nFriendUID);		break;
		case FriendTabType.eGameInvite:	grpGameInvite.RemoveInviteListItem( nFriendUID);break;
		case FriendTabType.eRecommend:	grpRecommend.RemoveItem( nFriendUID);			break;
		}
	}

	public	void			SortGameList( GroupFriendGameList.FriendSortType eSortType){

		if( grpGame != null){
			grpGame.SortGameList( eSortType);
		}
	}
	/// <summary>
	/// Reports eName when there is no game group, so callers always get a valid sort type.
	/// </summary>
	public	GroupFriendGameList.FriendSortType	GetCurSortType(){

		if( grpGame != null){
			return grpGame.GetCurSortType();
		}

		return GroupFriendGameList.FriendSortType.eName;
	}
	/// <summary>
	/// Only the game and Kakao tabs have per-friend send-point buttons; on any other tab the update
	/// is dropped.
	/// </summary>
	public	void			RefreshSendPointBtn(int nFriendUID, int nRemainTime){

		if( m_eCurTabType == FriendTabType.eGame){
			if(grpGame != null){
				grpGame.RefreshSendPointBtn( nFriendUID, nRemainTime);
			}
		}
		else if( m_eCurTabType == FriendTabType.eKakao){
			if( grpKakao != null){
				grpKakao.RefreshSendPointBtn( nFriendUID, nRemainTime);
			}
		}
	}
	public	void			RefreshSendPointAllBtn(){
		if( grpGame != null){		
			if( m_eCurTabType == FriendTabType.eGame){
				grpGame.RefreshSendPointAllBtn();
			}
		}
	}
	public	int				GetGameFriendCount(){
		if( grpGame == null)	return 0;
		return grpGame.GetGameFriendCount();
	}
	public	void		SetInsideTabType( GroupFriendGameInviteList.InviteInsideTabType eInsideTabType){
		if( grpGameInvite != null){
			grpGameInvite.SetInsideTabType( eInsideTabType);
		}
	}
	/// <summary>
	/// Falls back to eAccept without a group, which matches the default CallFriendList picks on a
	/// first visit.
	/// </summary>
	public	GroupFriendGameInviteList.InviteInsideTabType	GetCurInsideTabType(){
		if( grpGameInvite != null){
			return 	grpGameInvite.GetCurInsideTabType();
		}
		return GroupFriendGameInviteList.InviteInsideTabType.eAccept;
	}
	/// <summary>
	/// Both new badges follow the same flag, so pending requests light the tab badge and the
	/// wait-accept badge together.
	/// </summary>
	public	void		ActiveNewIcon( bool bActive){
		if( transNewIconInvite == null)	return;
		transNewIconInvite.gameObject.SetActive( bActive);
		transNewIconWaitAccept.gameObject.SetActive( bActive);
	}
	public	void		ActiveEmptySearchDesc( bool bActive){
		if( grpRecommend != null){
			grpRecommend.ActiveEmptySearchDesc( bActive);
		}
	}
	public	void				RefreshKakaoInviteList( byte byCnt){

		if( grpKakao != null){
			grpKakao.RefreshKakaoInviteList( byCnt);
		}
	}
	public void AddKakaoInviteCnt()
	{
		if (grpKakao != null)
		{
			grpKakao.AddInviteCnt();
		}
	}
	public	void				SetKakaoDictInfo( Dictionary<int, string> dictFriends){
		if( grpKakao != null){
			grpKakao.SetKakaoDictInfo( dictFriends);
		}
	}
	public	void				SetKakaoInsideTab( GroupFriendKakaoList.KakaoInsideTabType eType){
		if( grpKakao != null){
			grpKakao.SetKakaoInsideTabType( eType);
		}
	}
	public	Dictionary<int, string>	GetKakaoFriends(){
		if( grpKakao != null){
			return grpKakao.GetKakaoFriends();
		}
		return null;
	}
	public	GroupFriendKakaoList.KakaoInsideTabType	GetCurKakaoInsideTab(){
		if( grpKakao != null){
			return grpKakao.GetCurInsideTabType();
		}
		return GroupFriendKakaoList.KakaoInsideTabType.eFriend;
	}
	/// <summary>
	/// Storing the list switches to the game tab, and that switch issues a fresh FriendList_REQ.
	/// </summary>
	public	void						SetKakaoGameFriendList( List<JFriendInfo> listInfo){
		listKakaoGameFriend		= listInfo;

		SetFriendTabType( FriendTabType.eGame);
	}
	public	List<JFriendInfo>			GetKakaoGameFriendList(){
		return listKakaoGameFriend;
	}

	/// <summary>
	/// Does nothing when the SDK already reports logged out. Otherwise a wait popup stays up until
	/// the coroutine closes it.
	/// </summary>
	public void OnFacebookLogout()
	{

		if (FB.IsLoggedIn)
		{
			SceneSys.JPage.obj.PopupWait();
			StartCoroutine("CheckFacebookLogout");
		}
	}

	/// <summary>
	/// Polls every 0.1 s on real time, so pausing via timeScale does not stall it. If started at
	/// 10.0 s and still logged in after 13.0 s, it closes the wait popup, shows the UI1022 message
	/// with "page_close" and stops. In that case the block below is skipped because the SDK still
	/// reports logged in.
	/// </summary>
	IEnumerator CheckFacebookLogout()
	{
		float checkTime = Time.realtimeSinceStartup;

		while (FB.IsLoggedIn)
		{
			if (Time.realtimeSinceStartup > checkTime + 3.0f)
			{
				SceneSys.JPage.obj.CloseWait();
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI1022"), "page_close");
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		// Reloading the Facebook tab makes the group re-check its state now that the SDK reports
		// logged out.
		if (FB.IsLoggedIn == false)
		{
			SceneSys.JPage.obj.CloseWait();
			SetFriendTabType(FriendTabType.eFacebook);
		}

	}
}
