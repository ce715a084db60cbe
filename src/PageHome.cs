/*
 * Drives the lobby page: Awake caches the widgets of the four menu corners and registers the page
 * in Info.pgHome, and Update then runs each frame. Update sends the first server checks once,
 * counts down the guild buff and event bonus timers, and, only while this page is current, opens
 * at most one of the guild message box, the attendance calendar or the achievement popup. The
 * timers turn server minute counts into expiry times on Time.timeSinceLevelLoad, and the GetRemain
 * methods read those same expiry times to build tooltip text. The coupon web view is created on
 * first use, subscribed on show and unsubscribed on hide, and it is closed and reopened around an
 * application pause.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using JDefine;
using SceneSys;

// 로비
public class PageHome : GUIPage
{
	/// <summary>
	/// Selects which New badge ActiveNewIcon toggles; each value up to eNotice maps to one cached
	/// badge transform.
	/// </summary>
	public enum NewIconType
	{
		ePost = 0,
		eFriend,
		eAchieve,
		eNotice,
		eMax,
	}

	public WorldHome world;
	/// <summary>
	/// Static, so the attendance calendar opens once per run even if the page object is rebuilt;
	/// Update sets it right after opening PopupCalendar.
	/// </summary>
	public static bool showAttend = false;
	/// <summary>
	/// Review prompt state read by CheckReview: 1 keeps asking with a yes/no box, 2 waits 1.5 s
	/// past timeToReview and then claims the reward, and 0 does nothing.
	/// </summary>
	public int Check_review = 0;
	/// <summary>
	/// Time.timeSinceLevelLoad reference used by state 2 of Check_review.
	/// </summary>
	public float timeToReview;

	// Top Left	
	private UILabel m_uiNick;
	private UILabel m_uiLevel;
	private UILabel m_uiExpRate;
	private UISprite m_uiExpGauge;
	private UISprite m_uiExpGaugeTail;
	private UISprite m_uiAccountBack;
	private FBProfileTex m_uiFBFace;
	// Top Right
	private Transform m_transPostNewIcon;
	private Transform m_transFriendNewIcon;
	private Transform m_transAchieveNewIcon;
	private Transform m_transNoticeNewIcon;
	private Transform m_transEvent2X;
	private Transform m_transDailyCubic;
	private Transform m_transSpeedBattle;
	private Transform m_transGuildBuff;
	private Transform m_transEventIcon;
	private Transform m_transEventAddReward;
	//
	private Transform m_transAccountInfo;
	private GameObject m_objWebViewBack;
	private GameObject m_objBtnGuildRaid;
	private GameObject m_objBtnWorldBoss;
	/// <summary>
	/// Layout position of the world boss button, captured once in Awake; ShowWorldBossBtn always
	/// offsets from it.
	/// </summary>
	private Vector3 m_vecWorldBossPos;
	private GameObject m_objGoogleService;
	private GameObject m_objGoogleServiceToggle;
	private UILabel m_uiSpeedBattle;
	private TweenAlpha m_twSpeedBattleAlpha;
	private TweenAlpha m_twGuildBuffAlpha;
	private TweenAlpha m_twEventAddRewardAlpha;
	//
	private UniWebView m_uiWebView;
	private UILabel m_uiDailyCubic;
	//
	private bool m_bFirstCall;
	private bool m_bInitIconPos = false;	// true면 한번은 체크한적있음.
	//
	private float m_fFastBattleExpire = -1;	//	위치 이중으로 계산되지 않도록 처리...
	private float m_fGuildBuffExpire = -1;
	//
	private bool m_bShowWebView = false;
	private bool m_bPrevShowWebView = false;
	//
	float fEventListCheckTime = 0f;
	//
	private int m_nFastBattleRemainMin;
	/// <summary>
	/// Last server guild buff minutes seen; a change restarts m_fGuildBuffExpire. It starts at 0,
	/// so a server value of 0 never sets an expiry and the buff stays hidden.
	/// </summary>
	private int m_nGuildBuffRemainMin;
	/// <summary>
	/// Parallel to m_listSetEventAddRewardRemainTime: the last seen minutes and the local expiry
	/// time for each bonus, reallocated to the list's length by the property setter.
	/// </summary>
	private int[] m_listEventAddRewardRemainMin;
	private float[] m_listEventAddRewardExpire;
	/// <summary>
	/// Event bonuses with a remaining time; a non-empty list enables the timer in Update and
	/// reserves a slot in RefreshIconPos.
	/// </summary>
	private List<JEventBonusInfo> m_listSetEventAddRewardRemainTime = new List<JEventBonusInfo>();
	
	public void Awake()
	{
		// Registering first lets CheckNotice and other pages reach this page through Info.pgHome.
		Info.pgHome = this;

		keyEscape = "try_app_quit";

		///[ Set Top Left ]#############################################
		Transform topLeft = transform.FindChild("MenuTopLeft");

		Transform accountInfo = topLeft.FindChild("AccountInfo");
		m_transAccountInfo = accountInfo.FindChild("Info");
		m_uiNick = Any.GetChild<UILabel>(m_transAccountInfo, "Nickname");
		m_uiLevel = Any.GetChild<UILabel>(m_transAccountInfo, "level");	
		m_uiExpGauge = Any.GetChild<UISprite>(m_transAccountInfo, "expgaugebar1");
		m_uiExpGaugeTail = Any.GetChild<UISprite>(m_transAccountInfo, "expgaugebar2");
		m_uiExpRate = Any.GetChild<UILabel>(m_transAccountInfo, "exprate");
		m_uiAccountBack = Any.GetChild<UISprite>(m_transAccountInfo, "bg");
		m_uiFBFace = Any.GetChild<FBProfileTex>(accountInfo, "facebookface");

		world = WorldHome.single;

		///[ Set Top Right ]#############################################
		Transform topRight = transform.FindChild("MenuTopRight");
		if ( topRight )
		{
			Transform post = topRight.FindChild("BtnPost");
			if ( post ) {
				m_transPostNewIcon = post.FindChild("New");
			}

			Transform notice = topRight.FindChild("BtnOption");
			if ( notice ) {
				m_transNoticeNewIcon = notice.FindChild("New");
			}

			m_transSpeedBattle = topRight.FindChild("SpeedBattleGroup");
			Transform speedBattle = m_transSpeedBattle.FindChild("SpeedBattle");
			m_uiSpeedBattle = Any.GetChild<UILabel>(speedBattle, "Label");
			m_twSpeedBattleAlpha = speedBattle.GetComponent<TweenAlpha>();
			
			m_transGuildBuff = topRight.FindChild("GuildBuffGroup");
			m_twGuildBuffAlpha = Any.GetChild<TweenAlpha>(m_transGuildBuff, "GuildBuff");

			m_objGoogleService = topRight.FindChild("BtnGoogle").gameObject;
			m_objGoogleServiceToggle = m_objGoogleService.transform.FindChild("child").gameObject;
		
			m_transDailyCubic = topRight.FindChild("DailyCubicGroup");
			Transform dailyCubic = m_transDailyCubic.FindChild("DailyCubic");
			m_uiDailyCubic = Any.GetChild<UILabel>(dailyCubic, "RemainDay");

			m_transEventIcon = topRight.FindChild("EventGroup");

			m_transEventAddReward = topRight.FindChild("EventAddRewardGroup");
			m_twEventAddRewardAlpha = Any.GetChild<TweenAlpha>(m_transEventAddReward, "AddReward");
		}

		///[ Set Bottom Left ]#############################################
		Transform bottomLeft = transform.FindChild("MenuBottomLeft");
		if ( bottomLeft )
		{
			Transform friend = bottomLeft.FindChild("BtnFriend");
			if ( friend ) {
				m_transFriendNewIcon = friend.FindChild("New");
			}

			Transform achieve = bottomLeft.FindChild("BtnAchieve");
			if ( achieve ) {
				m_transAchieveNewIcon = achieve.FindChild("New");
			}

			m_objBtnGuildRaid = bottomLeft.FindChild("BtnGuildRaid").gameObject;
			m_objBtnWorldBoss = bottomLeft.FindChild("BtnWorldBoss").gameObject;
			m_vecWorldBossPos = m_objBtnWorldBoss.transform.localPosition;
		}

		///[ Set Top ]#############################################
		Transform top = transform.FindChild("MenuTopLeft");
		if ( top ) {
			Transform frame = top.FindChild("FrameCubic");
			if ( frame ) {
				m_transEvent2X = frame.FindChild("Event2X");
			}
		}

		// The review prompt is armed only for a saved pref of 1 and an account below level 9;
		// otherwise Check_review stays 0.
		int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
		if( PlayerPrefs.HasKey("check_review") ) {
			if (nLv < 9) {
				if (PlayerPrefs.GetInt("check_review") == 1) {
					Check_review = 1;
				}
			}
		}

		m_objWebViewBack = transform.FindChild("WebViewBack").gameObject;

		// Runs after m_transEvent2X is looked up, since ActiveEvent2X returns early while it is
		// null.
		ActiveEvent2X();

		// chartboost 후원 진행시 툰유저에서 창 닫지 못하는 이슈 해결하기 위함.
		if( ! Info.first_chartboost && ! Info.jAccountInfo.m_bFirstCash)
		{
			//로비 들어왔을때 한번 보여주기
			Info.first_chartboost = true;
			// Info.first_chartboost limits this to one interstitial per run, and only while the
			// account's m_bFirstCash flag is still false.
			WeldatoLoginSystem.Obj.Chartboost_ShowInterstitial( "Main Menu" );
		}
	}
	
	void Update() 
	{
		// 첫프레임에 처리하던 것이 PageMain으로 이전되면서 1155945 처리 불가
		// 이유는 로그인/자동로그인시 매끄럽게 넘어가지 않기때문
		if( !m_bFirstCall && Time.timeSinceLevelLoad > 0.1f)
		{	
			// Both requests go out once; EventList_REQ is then repeated every three minutes
			// further down while the home page is current.
			JNetSys.JNetClient.Obj.HomeNewCheck_REQ();			
			JNetSys.JNetClient.Obj.EventList_REQ();			

			m_bFirstCall = true;
		}

		// The timers run before the pageEnable check, so expiry and blink state keep advancing
		// while another page or popup holds input.
		CheckRemainFastBattle();
		CheckRemainGuildBuff();
		CheckRemainEventAddReward();
		
		if( ! JPage.obj.pageEnable)
			return;
		
		// CheckNotice opens PopupOption at most once per run, guarded by Info._bShowNotice.
		CheckNotice();

		GUIPage page = JPage.obj.GetCurPage();
		
		if( page == null)
			return;
		
		// The event icon follows Info.m_listEventGoalInfo; SetActive is called only when the state
		// has to change.
		if( Info.m_listEventGoalInfo.Count > 0 
			&& ! m_transEventIcon.gameObject.activeSelf)
		{
			m_transEventIcon.gameObject.SetActive(true);
		}
		else if( Info.m_listEventGoalInfo.Count <= 0
			&& m_transEventIcon.gameObject.activeSelf)
		{
			m_transEventIcon.gameObject.SetActive(false);
		}
		
		// Layout runs once, on the first frame with an enabled current page; later changes in
		// which icons are shown move nothing unless RefreshIconPos is called again.
		if( ! m_bInitIconPos)
		{
			RefreshIconPos();
			m_bInitIconPos = true;
		}
		
		// Everything below requires the lobby itself to be the current page, so these popups never
		// open over other pages.
		if( page.GetType() != typeof(PageHome))
			return;

		CheckReview();
		
		// fEventListCheckTime starts at 0, so the first repeat fires once real time since startup
		// passes 180 s, and then every 180 s after that.
		if( (Time.realtimeSinceStartup - fEventListCheckTime) > (60*3) )
		{
			fEventListCheckTime = Time.realtimeSinceStartup;
			JNetSys.JNetClient.Obj.EventList_REQ();	
		}
		
		// 문구는 본래 서버에서 가져오는데.. 가이드가 없어서 금일 처리 안됨..
		if( Info.strGuildEventMsg.Length != 0)
		{
			// 길드 공격/방어에서 길드 레이드 티켓 획득
			JPage.obj.MsgBoxConfirm(Info.strGuildEventMsg);
			// Clearing the message right after showing it keeps the box from reopening on the next
			// frame.
			Info.strGuildEventMsg = string.Empty;

			if(Info.bJoinGuild)
			{
				// The guild achievement is reported only when the player has joined a guild.
				JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eGUILD_CREATE, true);
			}
		}
		else if(Info.jAccountInfo.m_bAttendView && showAttend == false)
		{
			// Only one branch runs per frame, so achievements wait until no guild message or
			// unseen calendar is pending.
			JPage.obj.OpenPopup("PopupCalendar");
			showAttend = true;
		}
		else
		{
			CheckAchieve();
		}
	}

	/// <summary>
	/// 업적 보여줌
	/// </summary>
	private void CheckAchieve()
	{
		// An empty list opens no popup.
		if( Info.m_listAchComList.Count == 0)
			return;

		// During a tutorial the list is left intact, so the popup opens on a later frame once the
		// tutorial ends.
		if( SceneSys.JTuto.obj.onTutorial) return;
		
		// Copies every pending key/value pair into the popup, then clears the shared list so each
		// achievement is shown once.
		PopupAchieveResult popup = (PopupAchieveResult)JPage.obj.OpenPopup("PopupAchieveResult");
		popup.listElt.Clear();
		
		foreach( var item in Info.m_listAchComList)
		{
			popup.listElt.Add(new PopupAchieveResult.AchieveElt(item.Key, item.Value));
		}
		
		Info.m_listAchComList.Clear();
		popup.ShowNext();
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// The Google button shows only when AndroidGooglePlus reports a valid session; the
		// achievement table check runs under the same condition.
		bool bGooglePlus = false;
		
		if( AndroidGooglePlus.Obj.IsValid())
		{
			bGooglePlus = true;
			
			// 구글 플러스 테이블 체크
			JData.CheckGoogleAchieve();
		}

		if(m_objGoogleService)
		    m_objGoogleService.gameObject.SetActive(bGooglePlus);
	}

	public override void OnFocus()
	{
		base.OnFocus();
		
		// Refreshed on each focus, so level, experience and the cubic day count reflect changes
		// made on other pages.
		RefreshAccountInfo();
		RefreshDailyCubicDay();

		if( world != null &&  ! world.gameObject.activeSelf)
		{
			world.gameObject.SetActive(true);			
		}
		// The home world is reactivated if something hid it, and it is reloaded on every focus.
		world.ReLoad();
	}

	public override void OnHide()
	{
		base.OnHide();

		if( world != null)
		{
			// Forwards the hide to the world object when one is set.
			world.OnHide();
		}
	}
	
	/// <summary>
	/// 아이콘들의 위치 초기화
	/// </summary>		
	public void RefreshIconPos()
	{
		// Fixed top-to-bottom order of the right-side icon column: daily cubic, guild buff, event
		// bonus, event goal.
		Transform[] lineIcon = new Transform[4];
		lineIcon[0] = m_transDailyCubic;
		lineIcon[1] = m_transGuildBuff;
		lineIcon[2] = m_transEventAddReward;
		lineIcon[3] = m_transEventIcon;

		float fIconDis = 140;
		// Slots start at the first icon's current position and step down 140 units per active
		// icon, while inactive icons keep their position. Example: with daily cubic hidden and
		// guild buff and event goal shown, guild buff moves to the daily cubic's position y0 and
		// event goal to y0 - 140.
		Vector3 vecPrevPos = lineIcon[0].localPosition;
		
		for( int i = 0; i < lineIcon.Length; i ++)
		{
			Vector3 vecPos = lineIcon[i].localPosition;

			bool bActive = false;
			
			switch( i)
			{
				case 0 :
					if( m_transDailyCubic.gameObject.activeSelf)
						bActive = true;
					break;
					
				case 1 :
					// Guild buff activity comes from the server remaining time, not from the
					// object state set by CheckRemainGuildBuff.
					if( Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime > 0)
						bActive = true;
					break;
		
				case 2 :
					if( m_listSetEventAddRewardRemainTime.Count > 0)
						bActive = true;
					break;
		
				case 3 :
					if( Info.m_listEventGoalInfo.Count > 0)
						bActive = true;
					break;
			}

			if( bActive == true)
			{
				lineIcon[i].localPosition = vecPrevPos;
				
				// The next slot keeps this icon's x and z but takes a y 140 below the slot just
				// used.
				vecPos.y = vecPrevPos.y - fIconDis;
				vecPrevPos = vecPos;
			}
		}
	}

	/// <summary>
	/// AccountInfo 정보 보여줌
	/// </summary>
	public void RefreshAccountInfo()
	{
		// Progress within the current level is the experience above the previous level's maximum
		// over the span up to this level's maximum. Example: previous max 1000, current max 1500
		// and m_nExp 1250 give 250 / 500 = 0.5, a fill of 0.18 + 0.82 * 0.5 = 0.59, a tail x of
		// -85 + 84.5 = -0.5 and the label 50%.
		int accountLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
		int prevExp = JData.Settings.GetAccountMaxExp(accountLv - 1);
		int interval = JData.Settings.GetAccountMaxExp(accountLv) - prevExp;
		int exp = Info.jAccountInfo.m_nExp - prevExp;
		
		m_uiNick.text = Info.jAccountInfo.m_strNick;
		m_uiLevel.text = accountLv.ToString("00");

		float fRate = (float)exp / interval;
		// Clamped, so experience outside the level span still draws within the bar.
		fRate = Mathf.Clamp( fRate, 0.0f, 1.0f );
		// The fill runs from 0.18 at 0% to 1.0 at 100%.
		m_uiExpGauge.fillAmount = 0.18f + 0.82f * fRate;
		m_uiExpGaugeTail.transform.localPosition = new Vector3(-85.0f + 169.0f * fRate, 23, 0);
		
		// The cast truncates, so a rate of 0.999 shows 99%.
		m_uiExpRate.text = ((int)(fRate * 100)).ToString() +"%";
		m_uiExpRate.transform.localPosition = new Vector3(-80.0f + fRate * 90, 22.0f, 0);

		// 페북 프로필 아이콘
		bool bResize = false;
		// The face is fetched and enabled only once; the inactive-state check also keeps the
		// widening below from repeating on later focuses.
		if( FB.IsLoggedIn && ! m_uiFBFace.gameObject.activeSelf)
		{
			m_uiFBFace .ReplaceProfileTex(FB.UserId);
			m_uiFBFace.gameObject.SetActive(true);
			bResize = true;
		}

		// 페북 프로필이 추가되어 넓이가 커졌으니 앵커 변경
		if( bResize)
		{
			// Shifts the info block right by the icon width and widens the background by the same
			// amount.
			int nIconWidth = 110;

			// 유저명위치
			Vector3 vec = new Vector3(m_transAccountInfo.transform.localPosition.x, m_transAccountInfo.transform.localPosition.y,
										m_transAccountInfo.transform.localPosition.z);
			vec.x += nIconWidth;
			m_transAccountInfo.transform.localPosition = vec;
			
			// 프로필 검은배경 크기
			m_uiAccountBack.width += nIconWidth;
		}
	}

	public void ActiveNewIcon(NewIconType eType, bool bActive)
	{
		// Returns without change when either the post badge or the friend badge was not found in
		// Awake.
		if (m_transPostNewIcon == null || m_transFriendNewIcon == null)
		{
			return;
		}

		switch (eType)
		{
		case NewIconType.ePost:
			m_transPostNewIcon.gameObject.SetActive(bActive);
			break;

		case NewIconType.eFriend:
			m_transFriendNewIcon.gameObject.SetActive(bActive);
			break;

		case NewIconType.eAchieve:
			m_transAchieveNewIcon.gameObject.SetActive(bActive);
			break;
		case NewIconType.eNotice:
			m_transNoticeNewIcon.gameObject.SetActive(bActive);
			break;
		}
	}

	public void ActiveEvent2X()
	{
		if(m_transEvent2X == null)
		{
			return;
		}

		// Read on each call, so calling this again after a purchase hides the badge.
		bool bEvent2X = Info.jAccountInfo.m_bFirstBuyCubic;
		
		// 첫 오블 구매시 2배 이벤트 끄기
		m_transEvent2X.gameObject.SetActive(!bEvent2X);
	}

	void CheckNotice()
	{
		// Runs once per run: after the checks below pass, Info._bShowNotice stays true.
		if( Info._bShowNotice)
			return;

		if( SceneSys.JTuto.obj.onTutorial)
			return;
		
		// 첫 실행시에 체크
		if( ! Info.jAccountInfo.m_bFirstCash)
		{
			// Until the account's m_bFirstCash is set, the notice waits 0.3 s after load; then the
			// flag is set, an interstitial is shown, and the notice opens on the same frame.
			if( Time.timeSinceLevelLoad > 0.3f)
			{
				// 100만 달성전에 PopupOption 에서 (공지 또는 안내 보여주기 하기 전에)
				// Chartboost 권유하면서 광고 보여주기함.
				Info.jAccountInfo.m_bFirstCash = true;
				WeldatoLoginSystem.Obj.Chartboost_ShowInterstitial( "Main Menu" );
			}
			else
			{
				return;
			}
		}

		Info._bShowNotice = true;

		// 공지 Hash 값이 다르면 팝업된 Notice 가 읽지않은 것이므로 Icon 을 보여준다.
		if( Info.GetNoticeHash() != PlayerPrefs.GetInt("notice_hash", -1) )
		{
			// A missing notice_hash pref reads as -1, so the badge shows unless a stored hash
			// matches the current one.
			if( Info.pgHome != null)
				Info.pgHome.ActiveNewIcon( NewIconType.eNotice, true);
		}
		
		// Flags the notice request and opens PopupOption on its notice tab.
		Info.newNoticeSendREQ = true;
		Info.eCurOptionTabType = Info.EOptionTabType.eNotice;
		JPage.obj.OpenPopup("PopupOption");
	}

	void CheckReview()
	{
		if( SceneSys.JTuto.obj.onTutorial)
			return;
		
		// Skipped entirely while Info.overVersion is set.
		if( Info.overVersion) return;
		
		if( Check_review == 1)
		{
			// Called on each home-page frame while Check_review stays 1; write_review and
			// write_review_cancel name the box's two responses.
			JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0645"),
									"write_review", "write_review_cancel");
		}	// 100레벨 달성시 
		else if( Check_review == 2)
		{
			// Waits until 1.5 s after timeToReview before claiming.
			if( timeToReview + 1.5f > Time.timeSinceLevelLoad)
			{
				return;
			}
			Check_review = 0;
			// Storing 3 keeps Awake from re-arming the prompt, since Awake reacts only to a stored
			// 1.
			PlayerPrefs.SetInt("check_review", 3);
			JNetSys.JNetClient.Obj.ReviewReward_REQ();
		}	
		// 메시지 박스뜨는 createSTR 획득으로
	}

	public void RefreshDailyCubicDay()
	{
		if( m_uiDailyCubic != null)
		{
			string strDay = "0";
			
			// A remaining day count of 0 still shows as 0/30.
			if( Info.jAccountInfo.m_byRemainDay > 0)
			{
				strDay = Info.jAccountInfo.m_byRemainDay.ToString();
			}
			
			m_uiDailyCubic.text = strDay + "/30";
		}
	}

	private void CheckRemainFastBattle()
	{
	}
	
	public string GetRemainFastBattle()
	{
		return string.Empty;
	}
	
	void CheckRemainGuildBuff()
	{
		// Server minutes become a local expiry: 5 minutes at 100 s since load gives 400. It is
		// recomputed only when the minute value changes, so repeated equal values do not push the
		// expiry forward.
		if( m_nGuildBuffRemainMin != Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime)
		{
			m_nGuildBuffRemainMin = Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime;
			m_fGuildBuffExpire = Time.timeSinceLevelLoad + (m_nGuildBuffRemainMin * 60);
		}
		
		// Shown while the expiry lies ahead; the alpha tween stays off with 180 s or more left and
		// runs during the last 180 s.
		if( m_fGuildBuffExpire > 0 && ( m_fGuildBuffExpire > Time.timeSinceLevelLoad))
		{
			m_transGuildBuff.gameObject.SetActive( true);
			if( m_fGuildBuffExpire - Time.timeSinceLevelLoad >= 180)
			{
				if( m_twGuildBuffAlpha != null && m_twGuildBuffAlpha.enabled == true)
				{
					m_twGuildBuffAlpha.enabled = false;
				}
			}
			else if( m_twGuildBuffAlpha.enabled == false)
			{
				m_twGuildBuffAlpha.enabled = true;
			}
		}
		else
		{
			m_transGuildBuff.gameObject.SetActive( false);
		}
	}

	public string GetRemainGuildBuff()
	{
		// An empty buff ID yields an empty tooltip.
		string strBuffID = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;
		if(strBuffID.Length == 0)
			return string.Empty;

		float fPer = 0;
		
		JDict.JDictBuffEffectInfo info = JData.GetEffectInfo(strBuffID);
		if( info != null)
		{
			// The first effect value is shown as a percentage, so 0.1 becomes 10.
			fPer = (float)info.listEffectiveness[0].m_fValue * 100;
		}
		
		// [ff6600]공격력∙체력 10%[-] 증가
		// 강화∙무장 시간이 1분 감소 받습니다.\n
		// 남은시간\n5일 3시간 20분			
		string strGuildBuffName = Strings.GetSTR( JData.Guild.GetGuildBuffName(strBuffID));
		string strBuff = Strings.GetSTR("UI0769", fPer.ToString());

		// Name, highlighted effect line, blank line and remaining-time label; the time part is
		// appended below only while the buff has not expired.
		string strTotal = strGuildBuffName + " "
						+ "[ff6600]" + strBuff + "[-]" + "\n\n"
						+ Strings.GetSTR("UI0571") + "\n";	// 남은시간
		
		if( m_fGuildBuffExpire > 0 && ( m_fGuildBuffExpire > Time.timeSinceLevelLoad))
		{
			int nSec = (int)(m_fGuildBuffExpire - Time.timeSinceLevelLoad);
			
			// From 180 s up, the time is split into its two largest units and zero units are left
			// out: 93784 s gives 1 day 2 hours, 3700 s gives 1 hour 1 minute, 2000 s gives 33
			// minutes 20 seconds, and 7200 s gives 2 hours followed by a trailing space.
			if( nSec >= 180)
			{
				int day = 24*60*60;
				int hour = 60*60;
				int min = 60;
				
				// 하루이상 남았을 때
				if( (nSec / 60 / 60) >= 24)
				{
					int nRemainDay		= nSec / day;
					int nRemainHour			= (nSec % day) / hour;
				
					strTotal = strTotal + (nRemainDay > 0 ? nRemainDay.ToString() + Strings.GetSTR("UI0647") : string.Empty) + " " +
									(nRemainHour > 0 ? nRemainHour.ToString() + Strings.GetSTR("UI0648") : string.Empty);
				}
				// 1시간 이상
				else if( (nSec/60) >= 60)
				{
					int nRemainHour			= nSec / hour;
					int nRemainMin			= (nSec % hour) / min;
				
					strTotal = strTotal + (nRemainHour > 0 ? nRemainHour.ToString() + Strings.GetSTR("UI0648") : string.Empty) + " " +
									(nRemainMin > 0 ? nRemainMin.ToString() + Strings.GetSTR("UI0649") : string.Empty);
				}
				// 1시간 이하
				else
				{
					int nRemainMin			= nSec / min;
					int nRemainSec				= nSec % min;

					strTotal = strTotal + (nRemainMin > 0 ? nRemainMin.ToString() + Strings.GetSTR("UI0649") : string.Empty) + " " +
									(nRemainSec > 0 ? nRemainSec.ToString() + Strings.GetSTR("UI0650") : string.Empty);
				}
			}
			else
			{	
				// Under 180 s the countdown is replaced by a fixed string with the argument 3, and
				// the blink tween is forced on.
				strTotal += Strings.GetSTR("UI0639", "3");
				
				if( m_twGuildBuffAlpha.enabled == false)
				{
					m_twGuildBuffAlpha.enabled = true;
				}
			}
		}
		
		return strTotal;
	}

	public List<JEventBonusInfo> listSetEventAddRewardRemainTime {
		set {
			m_listSetEventAddRewardRemainTime = value;
			// Both arrays start zeroed at the new length, so the next CheckRemainEventAddReward
			// sees each nonzero remaining time as changed and sets its expiry.
			m_listEventAddRewardRemainMin = new int[m_listSetEventAddRewardRemainTime.Count];
			m_listEventAddRewardExpire = new float[m_listSetEventAddRewardRemainTime.Count];
		}
	}

	void CheckRemainEventAddReward()
	{
		if(  m_listSetEventAddRewardRemainTime.Count == 0)
			return;

		if( m_listEventAddRewardRemainMin == null || m_listEventAddRewardExpire == null)
			return;
		
		// bActive means any bonus is still running; bUpdate means any bonus has 180 s or more
		// left, which keeps the blink tween off.
		bool bActive = false;
		bool bUpdate = false;

		for( int i = 0; i< m_listSetEventAddRewardRemainTime.Count; ++i)
		{
			// Same minute-to-expiry conversion as the guild buff, done per entry; an entry with 0
			// minutes keeps expiry 0 and counts as expired.
			if( m_listEventAddRewardRemainMin[i] != m_listSetEventAddRewardRemainTime[i].m_nRemainTime)
			{
				m_listEventAddRewardRemainMin[i] = m_listSetEventAddRewardRemainTime[i].m_nRemainTime;
				m_listEventAddRewardExpire[i] = Time.timeSinceLevelLoad + (m_listEventAddRewardRemainMin[i] * 60);
			}
			if( m_listEventAddRewardExpire[i] > 0 && ( m_listEventAddRewardExpire[i] > Time.timeSinceLevelLoad))
			{
				bActive = true;
			}
			if( m_listEventAddRewardExpire[i] - Time.timeSinceLevelLoad >= 180)
			{
				bUpdate = true;
			}
		}
		
		if( bActive)
		{
			m_transEventAddReward.gameObject.SetActive( true);
			if( bUpdate)
			{
				if( m_twEventAddRewardAlpha != null && m_twEventAddRewardAlpha.enabled == true)
				{
					m_twEventAddRewardAlpha.enabled = false;
				}
			}
			else if( m_twEventAddRewardAlpha.enabled == false)
			{
				m_twEventAddRewardAlpha.enabled = true;
			}
		}
		else
		{
			// 프리팹에 들어가는것을 제대로 예상못함.
			m_transEventAddReward.gameObject.SetActive( false);
		}
	}

	public string GetRemainAddReward()
	{
		string strTotal = string.Empty;

		for(int i = 0; i < m_listSetEventAddRewardRemainTime.Count; ++i)
		{
			// Gold bonuses use one label and every other type uses another; the rate is shown
			// times 100, so 0.5 reads 50.
			EEventBonusType type = (EEventBonusType)m_listSetEventAddRewardRemainTime[i].m_byType;
			float fRate = m_listSetEventAddRewardRemainTime[i].m_fRate;

			bool bGold = (EEventBonusType.eEventBonusGold == type);
			string strBonus = (bGold) ? Strings.GetSTR("UI0083") : Strings.GetSTR("UI0082");
			string strValue = (fRate *100).ToString();
			string strTemp = Strings.GetSTR("UI0976", strBonus, strValue);

			strTotal += strTemp + "\n" + Strings.GetSTR("UI0571") + " ";	// 남은시간

			// Expired entries end after the remaining-time label; running ones get the same
			// two-unit format as GetRemainGuildBuff, or the fixed under-180 s text, which also
			// turns the blink tween on.
			if( m_listEventAddRewardExpire[i] > 0 && ( m_listEventAddRewardExpire[i] > Time.timeSinceLevelLoad))
			{
				int nSec = (int)(m_listEventAddRewardExpire[i] - Time.timeSinceLevelLoad);
				
				if( nSec >= 180)
				{
					int day = 24*60*60;
					int hour = 60*60;
					int min = 60;
					
					// 하루이상 남았을 때
					if( (nSec / 60 / 60) >= 24)
					{
						int nRemainDay		= nSec / day;
						int nRemainHour			= (nSec % day) / hour;
					
						strTotal = strTotal + (nRemainDay > 0 ? nRemainDay.ToString() + Strings.GetSTR("UI0647") : string.Empty) + " " +
										(nRemainHour > 0 ? nRemainHour.ToString() + Strings.GetSTR("UI0648") : string.Empty);
					}
					// 1시간 이상
					else if( (nSec/60) >= 60)
					{
						int nRemainHour			= nSec / hour;
						int nRemainMin			= (nSec % hour) / min;
					
						strTotal = strTotal + (nRemainHour > 0 ? nRemainHour.ToString() + Strings.GetSTR("UI0648") : string.Empty) + " " +
										(nRemainMin > 0 ? nRemainMin.ToString() + Strings.GetSTR("UI0649") : string.Empty);
					}
					// 1시간 이하
					else
					{
						int nRemainMin			= nSec / min;
						int nRemainSec				= nSec % min;
	
						strTotal = strTotal + (nRemainMin > 0 ? nRemainMin.ToString() + Strings.GetSTR("UI0649") : string.Empty) + " " +
										(nRemainSec > 0 ? nRemainSec.ToString() + Strings.GetSTR("UI0650") : string.Empty);
					}
				}
				else
				{	
					strTotal += Strings.GetSTR("UI0639", "3");
					
					if( m_twEventAddRewardAlpha.enabled == false)
					{
						m_twEventAddRewardAlpha.enabled = true;
					}
				}
			}

			// A blank line separates entries, with none after the last.
			if( i < m_listSetEventAddRewardRemainTime.Count -1)
			{
				strTotal += "\n\n";
			}
		}

		return strTotal;
	}

	/// <summary>
	/// Call this before ShowWorldBossBtn so the world boss offset sees the raid button's current
	/// state.
	/// </summary>
	public void ShowGuildRaidBtn(bool bShow)
	{
	    if (m_objBtnGuildRaid)
            m_objBtnGuildRaid.SetActive(bShow);
	}

	public void ShowWorldBossBtn(bool bShow)
	{
		if (m_objBtnWorldBoss)
            m_objBtnWorldBoss.SetActive(bShow);

		// The position is computed from the original one, so repeated calls do not accumulate.
		if( m_objBtnWorldBoss)
		{
			// 길드 레이드가 현재 열렸다면 월드 보스 버튼을 위로 이동
			Vector3 targetPos = m_vecWorldBossPos;
			// With the raid button active, the world boss button sits 190 units above its original
			// spot.
			if( m_objBtnGuildRaid && m_objBtnGuildRaid.activeSelf)
				targetPos.y += 190;

			m_objBtnWorldBoss.transform.localPosition = targetPos;
		}
	}

	public void ShowWebViewCoupon(bool bShow)
	{
		ShowWebViewCoupon(bShow, null);
	}

	public void ShowWebViewCoupon(bool bShow, UniWebView webView)
	{
		if( m_objWebViewBack == null)
			return;

		if( m_uiWebView == null)
		{
			// The web view component is added on first use and reused afterwards.
			m_uiWebView = gameObject.AddComponent<UniWebView>();
			
			if( m_uiWebView == null)
				return;
		}
		
		if( bShow)
		{
			// Each show adds one handler subscription and each hide removes one.
			SetWebViewDelegate(true, null);
			 
			// Insets come from the original screen size: 12% at the top and 1% at the bottom and
			// each side, so a 720-high screen gives a top inset of 86 and a bottom inset of 7.
			int nTop	= (int)(GUIMgr.origin_heightScreen * 0.12);
			int nBottom	= (int)(GUIMgr.origin_heightScreen * 0.01);
			int nSide = (int)(GUIMgr.origin_widthScreen * 0.01);
				
			m_uiWebView.insets = new UniWebViewEdgeInsets( nTop, nSide, nBottom, nSide);
			m_uiWebView.url = MakeWebViewUrl();
			// The view is not shown here; OnLoadComplete shows it on success or hides it on
			// failure.
			m_uiWebView.Load();
		}
		else
		{
			m_uiWebView.Hide();
			SetWebViewDelegate(false, webView);
		}
		
		m_objWebViewBack.SetActive(bShow);
		// m_bShowWebView records the state that OnApplicationPause reads.
		m_bShowWebView = bShow;
	}

	private void SetWebViewDelegate(bool bSet, UniWebView webView)
	{
		if( bSet)
		{
			m_uiWebView.OnLoadComplete  += OnLoadComplete;
			m_uiWebView.OnWebViewShouldClose  += OnWebViewShouldClose;
		}
		else
		{
			m_uiWebView.OnLoadComplete  -= OnLoadComplete;
			m_uiWebView.OnWebViewShouldClose -= OnWebViewShouldClose;

			// The passed view is unsubscribed too, covering the view that raised the callback.
			if( webView != null)
			{
				webView.OnLoadComplete  -= OnLoadComplete;
				webView.OnWebViewShouldClose -= OnWebViewShouldClose;
			}
		}
	}
	
	private string MakeWebViewUrl()
	{
		// 테스트, 실서버 주소 알아서 처리함
		string strURL = BundleHelper.GetCouponPath();

		string strPlatform = "p=" + BundleHelper.GetPlatformID() + "&";
		string strCountry = "w=1&";	// WWW기준 통합어 유니코드
		string strLanguage = "L=0&";
		
		string strUID = "c=" + Info.jAccountInfo.m_nAccountUID.ToString();
		
		// Parameters are appended straight onto the coupon path; with account UID 12345 the tail
		// reads p=<platform>&w=1&L=0&c=12345.
		strURL += strPlatform + strCountry + strLanguage + strUID;
		
		return strURL;
	}
	
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) 
	{
		// 성공했다면 보여줌
		if(success == true) 
		{
			webView.Show();
		}
		else
		{
			// A failed load takes the full hide path, including unsubscribing from the reporting
			// view.
			ShowWebViewCoupon(false, webView);
		}
	}
	
	private bool OnWebViewShouldClose( UniWebView webView) 
	{
		// 웹뷰의 닫기버튼을 눌렀다면 Hide 처리함
		if( m_uiWebView == webView)
		{
			ShowWebViewCoupon(false, webView);
			// Returns true only for this page's own view; any other view gets false.
			return true;
		}
		return false;
	}

	void OnApplicationPause(bool paused)
	{
		// paused : true일경우, 홈버튼을 누르기 직전, 게임이 끝나기 직전과 같이 paused된다.
		// paused : false일경우, 홈버튼을 복귀했을경우 ex)안드로이드 게임복귀
		if(paused)
		{
			// Remembers whether the coupon was open and closes it before the app pauses.
			m_bPrevShowWebView = m_bShowWebView;
			if( m_bPrevShowWebView)
			{
				ShowWebViewCoupon(false);	// 쿠폰 닫아줌
			}
		}
		else
		{
			if( m_bPrevShowWebView)
			{
				// On resume the flag is cleared and the coupon reopens, which reloads its URL.
				m_bPrevShowWebView = false;
				ShowWebViewCoupon(true);
				
			}
		}
	}

	public void ShowGoogleService()
	{
		if( AndroidGooglePlus.Obj.IsValid()
			&& m_objGoogleServiceToggle)
		{
			// Flips the toggle child only when the Google service is valid and the child was
			// found.
			m_objGoogleServiceToggle.SetActive(! m_objGoogleServiceToggle.activeSelf);
		}
	}
}
