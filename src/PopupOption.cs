/*
 * Options popup with four tabs (option, notice, community, event), each a toggle plus a child
 * group; ChangeTab stores the tab in Info and shows only that tab's group. Awake wires up the UI,
 * registers the page in Info.puOption and loads stored option states into the toggles. OnOpen
 * picks the starting tab, may send a notice request, then starts NoticeInfo. NoticeInfo waits up
 * to 8 seconds, builds the notice rows, downloads up to two missing banner images and builds the
 * banners. CheckOption writes a toggle back into Any.options and applies its side effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using JNetSys;
using JClass;

public class PopupOption : GUIPage
{
	/// <summary>
	/// Set by OnOpen when a notice request is sent; NoticeInfo polls it every frame and clears it
	/// once it stops waiting.
	/// </summary>
	public bool newNoticeWaiting = false;

	private GameObject m_objContent;
	private GameObject m_objContentTitle;
	private GameObject m_objReturn;
	private GameObject m_objDetailNotice;
	
	/// <summary>
	/// True while the notice list is shown, false while a single notice's detail view is open.
	/// </summary>
	public bool showlist = true;

	private UILabel m_uiServerInfo;
	private Transform m_trServerChange;
	private Transform m_trPrivacyPolicy;
	private UILabel m_uiTitle;
	private UILabel m_uiDetailNotice;
	private UIScrollView m_uiScrollView;

	private UIToggle[] m_uiToggle;
	/// <summary>
	/// Indexed by (int)Any.OptName; Awake fills only the options that have an "Opt&lt;name&gt;"
	/// child, so the other slots stay null.
	/// </summary>
	private UIToggle[] m_uiOptToggle = new UIToggle[12];
	private Transform[] m_transGroup;
	/// <summary>
	/// Notice and banner row buttons created by InitNotice and InitBanner; ViewDetail hides them
	/// and ViewList shows them again.
	/// </summary>
	private List<UIButtonMessage> m_listObj = new List<UIButtonMessage>();

	private UILabel m_uiLoginInfoDesc;
	private UILabel m_uiLoginInfo;
	private GameObject m_objLogOut;
	private GameObject m_objLogOutKAKAO;
	private GameObject m_objUnRegister;

    private GroupEventInfo m_groupEventInfo;
	
	void Awake()
	{
		Info.puOption = this;

		// One slot per tab type; ActiveGroup walks the indices from eOption up to 3 in both
		// arrays.
		m_uiToggle = new UIToggle[4];
		m_transGroup = new Transform[4];

		m_uiToggle[(int)Info.EOptionTabType.eOption] = Any.GetChild<UIToggle>(transform, "ModeOption");
		m_uiToggle[(int)Info.EOptionTabType.eNotice] = Any.GetChild<UIToggle>(transform, "ModeNotice");
		m_uiToggle[(int)Info.EOptionTabType.eComm] = Any.GetChild<UIToggle>(transform, "ModeComm");
		m_uiToggle[(int)Info.EOptionTabType.eEvent] = Any.GetChild<UIToggle>(transform, "ModeEvent");

		// Has to run after the toggles are looked up, because it hides and moves them.
		_init_tab_visible();
		
		m_transGroup[(int)Info.EOptionTabType.eOption] = transform.FindChild("GrpOption");
		Transform trNormal = m_transGroup[(int)Info.EOptionTabType.eOption].FindChild("GrpNormal");
		m_uiServerInfo = Any.GetChild<UILabel>(trNormal, "ServerInfo");
		m_trServerChange = m_uiServerInfo.transform.FindChild("BtnChangeServer");
		
		m_trPrivacyPolicy = trNormal.FindChild("USA_PrivacyPolicy");
		m_trPrivacyPolicy.gameObject.SetActive(true);

		Transform trLoginInfo = m_transGroup[(int)Info.EOptionTabType.eOption].FindChild("GrpLoginInfo");
		if (trLoginInfo)
		{
			m_uiLoginInfoDesc = Any.GetChild<UILabel>(trLoginInfo, "InfoDesc");
			m_uiLoginInfo = Any.GetChild<UILabel>(trLoginInfo, "Info");

			m_objLogOut = trLoginInfo.FindChild("BtnLogOut").gameObject;
			m_objLogOutKAKAO = trLoginInfo.FindChild("BtnLogOutKAKAO").gameObject;
			
			m_objUnRegister = trLoginInfo.FindChild("BtnUnRegister").gameObject;
			if( m_objUnRegister )
			{
				UILabel text = Any.GetChild<UILabel>( m_objUnRegister.transform, "Label" );
				text.text = Strings.GetSTR("UI0702");
			}
		}

		// Each option's stored state seeds its toggle; options without a matching child are logged
		// and skipped.
		foreach (Any.Option o in Any.options)
		{
			Transform opt = trNormal.FindChild("Opt" + o.name.ToString());
			if(opt == null)
			{
				Debug.Log("Can not found Option "+ o.name);
				continue;
			}

			m_uiOptToggle[(int)o.name] = opt.GetComponent<UIToggle>();
			m_uiOptToggle[(int)o.name].value = o.on;
		}
		
		m_transGroup[(int)Info.EOptionTabType.eNotice] = transform.FindChild("GrpNotice");
		if (m_transGroup[(int)Info.EOptionTabType.eNotice])
		{
			m_objContent = m_transGroup[(int)Info.EOptionTabType.eNotice].FindChild("DraggablePanel").gameObject;
			m_objContentTitle = m_transGroup[(int)Info.EOptionTabType.eNotice].FindChild("ContentTitle").gameObject;
			m_objReturn = m_transGroup[(int)Info.EOptionTabType.eNotice].FindChild("BtnReturn").gameObject;
			m_uiTitle = Any.GetChild<UILabel>(m_objContentTitle.transform, "Text");
			m_uiScrollView = Any.GetChild<UIScrollView>(m_objContent.transform, "UIDraggablePanel");
			m_uiDetailNotice = Any.GetChild<UILabel>(m_uiScrollView.transform, "Text");
			// The detail view starts hidden so the notice tab opens on the list.
			m_objContent.SetActive(false);
			m_objReturn.SetActive(false);
		}
		
		m_transGroup[(int)Info.EOptionTabType.eComm] = transform.FindChild("GrpComm");

		string[] strLinkKinds = {"Facebook_Na", "ZQGame" , "ZQTwitter"};
		foreach (string strLink in strLinkKinds)
		{
			Transform linkItem = m_transGroup[(int)Info.EOptionTabType.eComm].FindChild("Link"+strLink);
			if (linkItem)
				linkItem.gameObject.SetActive(true);
		}
		
		m_transGroup[(int)Info.EOptionTabType.eEvent] = transform.FindChild("GrpEvent");
		m_groupEventInfo = m_transGroup[(int)Info.EOptionTabType.eEvent].GetComponent<GroupEventInfo>();
		m_groupEventInfo.Init();
        
		PlayerPrefs.SetInt( "notice_hash",Info.GetNoticeHash() );
		
	}
	
	void _init_tab_visible()
	{
		// When first_open_app is 1, the notice tab is hidden and the community and event tabs
		// shift 240 units to the left.
		if (PlayerPrefs.GetInt("first_open_app") == 1)
		{
			m_uiToggle[(int)Info.EOptionTabType.eNotice].gameObject.SetActive(false);
			
			Vector3 vPos = m_uiToggle[(int)Info.EOptionTabType.eComm].transform.localPosition;
			vPos.x -= 240f;
			m_uiToggle[(int)Info.EOptionTabType.eComm].transform.localPosition = vPos;
			
			vPos = m_uiToggle[(int)Info.EOptionTabType.eEvent].transform.localPosition;
			vPos.x -= 240f;
			m_uiToggle[(int)Info.EOptionTabType.eEvent].transform.localPosition = vPos;
		}
	}
	
	void Start()
	{		
		// 로그인 정보판 초기화
		InitLoginInfo();
	}
	
	System.Collections.IEnumerator NoticeInfo()
	{
		float timeToStart = Time.realtimeSinceStartup;
		
		// Waits one frame at a time while newNoticeWaiting is set, giving up 8 real-time seconds
		// after the start. Either way, the button lock set in OnOpen is released afterwards.
		while (newNoticeWaiting)
		{
			const float TIMEOUT = 8f;
			
			if (!(timeToStart + TIMEOUT > Time.realtimeSinceStartup))
			{
				break;
			}
						
			yield return null;
		}
		
		newNoticeWaiting = false;
		Info.lockAllBtn = false;
		
		InitNotice();
		
		// Only the first two banners are fetched, and only those still without an image; a banner
		// whose download fails or is unfinished keeps no image.
		for (int index = 0; index < Info._listBanner.Count; index++)
		{
			if (index >= 2) break;
			
			if (Info._listBanner[index].img != null)
			continue;
			
			string url = Info._listBanner[index].addrImg;
			
			WWW www = new WWW(url);
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
				continue;
			
			if (!www.isDone) // WWW 쓰레드 처리가 완료되었냐
				continue;
						
			Info.Banner bnr;
			bnr = new Info.Banner();
			bnr = Info._listBanner[index];
			
			bnr.img = www.texture;
			
			// The updated banner replaces the entry at the same index, so the list order is kept.
			Info._listBanner.RemoveAt(index);
			Info._listBanner.Insert(index, bnr);
		}
		
		// Banners are built only after the downloads finish, so InitBanner sees the fetched
		// images.
		InitBanner();
	}
	
	public override void OnOpen()
	{
		base.OnOpen();
		
		UIPanel pagePanel = transform.GetComponent<UIPanel>();
		// The scroll view's panel is placed one depth above the page panel so the detail text
		// draws over it.
		m_uiScrollView.gameObject.GetComponent<UIPanel>().depth = pagePanel.depth + 1;

		// Default is the last tab used. The notice tab is chosen on the first open or when a new
		// notice is flagged. The option tab is chosen whenever first_open_app is 1, which
		// overrides both.
		Info.EOptionTabType tabType = Info.eCurOptionTabType;	
		
		// first open
		if (!Info.bFirstOpenOption || Info.newNotice)
		{
			tabType = Info.EOptionTabType.eNotice;
		}
				
		if (PlayerPrefs.GetInt("first_open_app") == 1)
		{
			tabType = Info.EOptionTabType.eOption;
		}
		
		ChangeTab(tabType);
			
		// The first open is marked done only after the tab is chosen, so the notice tab is forced
		// once unless new notices are flagged.
		if (!Info.bFirstOpenOption)
			Info.bFirstOpenOption = true;

		// Buttons stay locked until NoticeInfo stops waiting.
		if (Info.newNoticeSendREQ)
		{
			Info.lockAllBtn = true;
			
			newNoticeWaiting = true;
			
			JNetClient.Obj.NewNoticeGet_REQ();
		}
		
		m_uiServerInfo.text = Strings.GetSTR("UI0952", Strings.GetSTR("UI0956") + Info.DBUID);
		
		StartCoroutine(NoticeInfo());
	}
	public override void OnFocus()
	{
		base.OnFocus();
		
		// 그룹3번 옵션 이벤트 탭을 클릭했다면 
		if( (Info.EOptionTabType.eEvent == Info.eCurOptionTabType) && ( null != m_groupEventInfo) ) 
		    m_groupEventInfo.RefreshList();

		// The server change button appears only when more than one server is known.
		if (Info._dictServers.Count > 1)
		{
			m_trServerChange.gameObject.SetActive(true);
		}
		else
		{
			m_trServerChange.gameObject.SetActive(false);
		}
	}
	
	public override void OnClose()
	{
		base.OnClose();
		
		// Closing clears the new-notice flag and turns off the home page's notice icon.
		Info.newNotice = false;		
		
		//! 홈 화면 위 버튼들 최신화
		if (Info.pgHome != null)
		{
			Info.pgHome.ActiveNewIcon(PageHome.NewIconType.eNotice, false);
		}
	}

	public override void SetPanelDepth(int nCurDepth)
	{
		base.SetPanelDepth(nCurDepth);
		
		// Sets the event list's scroll panel one depth above this page's panel; a UnityException
		// from these lookups is logged instead of passed on.
		if (null != m_transGroup[(int)Info.EOptionTabType.eEvent] )
		{
			try
			{
				Transform eventList = m_transGroup[(int)Info.EOptionTabType.eEvent].FindChild("EventList");
				Transform draggablePanel = eventList.FindChild("DraggablePanel");
				UIPanel panel = Any.GetChild<UIPanel>(draggablePanel, "UIDraggablePanel");
				panel.depth = GetComponent<UIPanel>().depth + 1;
			}
			catch (UnityException)
			{
				Debug.LogError("Cannot Found object" );
			}
		}
	}
	
	public void ChangeTab(Info.EOptionTabType eTabType)
	{
		Info.eCurOptionTabType = eTabType;
        
		ActiveGroup(eTabType);
	}

	void ActiveGroup(Info.EOptionTabType eTabType)
	{
		// Shows only the chosen tab's group and sets each toggle to match, so exactly one toggle
		// is on.
		for (Info.EOptionTabType index = Info.EOptionTabType.eOption; (int)index < 4; index++)
		{
			m_transGroup[(int)index].gameObject.SetActive(eTabType == index);
			m_uiToggle[(int)index].value = eTabType == index;
		}

		// Opening the notice tab while a detail is shown returns to the list.
		if (eTabType == Info.EOptionTabType.eNotice && !showlist)
		{
			ViewList();
		}
		
		
		// The event list refreshes whenever its group is the active one.
		if( m_transGroup[(int)Info.EOptionTabType.eEvent].gameObject.activeSelf )
		    m_groupEventInfo.RefreshList();
	}

	void InitNotice()
	{
		// Shows up to four notices, stopping at the first one that can't be read, placed from y =
		// 280 downward in steps of 80: 280, 200, 120, 40.
		float height = 280f;

		for (int index = 0; ; index++)
		{
			if (index >= 4)
				break;

			Info.Notice notice;
			if (!Info.ReadNotice(index, out notice))
				break;
				
			GameObject objNotice = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameNotice"));
			objNotice.name = "Notice." + index;
			objNotice.transform.parent = m_transGroup[(int)Info.EOptionTabType.eNotice];
			objNotice.transform.localPosition = new Vector3(0f, height, 0f);

			height -= 80f;

			UIButtonMessage msg = objNotice.GetComponent<UIButtonMessage>();
			// The row index is passed as the event argument so the click can identify its notice.
			msg.SetEventKey("view_detail_notice", new string[]{index.ToString()} );
			
			m_listObj.Add(msg);

			UILabel uiText = Any.GetChild<UILabel>(objNotice.transform, "Category");
			uiText.text = notice.category;

			uiText = Any.GetChild<UILabel>(objNotice.transform, "Title");
			uiText.text = notice.title;

			uiText = Any.GetChild<UILabel>(objNotice.transform, "Date");
			uiText.text = notice.date;
		}
	}

	void InitBanner()
	{
		// Banners have no count limit; each sits 220 units above the previous one, starting at
		// -335: -335, -115, 105.
		float height = -335;

		for (int index = 0; ; index++)
		{
			Info.Banner banner;
			if (!Info.ReadBanner(index, out banner))
				break;

			GameObject objNotice = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameBanner"));
			objNotice.name = "Banner." + index;
			objNotice.transform.parent = m_transGroup[(int)Info.EOptionTabType.eNotice];
			objNotice.transform.localPosition = new Vector3(0f, height, 0f);
			
			height += 220f;

			UIButtonMessage msg = objNotice.GetComponent<UIButtonMessage>();
			msg.SetEventKey("view_banner", new string[]{index.ToString()} );
			
			m_listObj.Add(msg);

			UITexture uiTexture = objNotice.GetComponent<UITexture>();
			// Each banner gets its own material holding the downloaded image, which is null if
			// that download did not succeed.
			uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));			
			uiTexture.material.mainTexture = banner.img;
			uiTexture.mainTexture = banner.img;
		}
	}

	void InitLoginInfo()
	{
		string loginType = WeldatoLoginSystem.Obj.GetLoginTypeName();
		string mail = Info.jAccountInfo.m_strMail;

		m_uiLoginInfoDesc.text = Strings.GetSTR("UI0700", loginType);

		m_uiLoginInfo.text = mail;	
        				
		// The logout and unregister buttons are shown only for Naver logins with a valid Naver
		// session or for Kakao logins; for other logins they keep their scene state.
		if (WeldatoLoginSystem.Obj.m_nLastLoginType == (int)JAccountInfo.LOGIN_TYPE.NAVER_LOGIN)
		{
			if (AndroidNaver.GetInstance().IsValid())
			{
				if (m_objLogOut) m_objLogOut.SetActive(true);
				if (m_objUnRegister) m_objUnRegister.SetActive(true);
			}
		}
		else if (WeldatoLoginSystem.Obj.m_nLastLoginType == (int)JAccountInfo.LOGIN_TYPE.KAKAO_LOGIN)
		{
			if (m_objLogOutKAKAO) m_objLogOutKAKAO.SetActive(true);
			if (m_objUnRegister) m_objUnRegister.SetActive(true);
		}
	}

	public void ViewDetail(string title, string content)
	{
		showlist = false;
		
		// The scroll is reset to its reset position before the new content appears.
		m_uiScrollView.SetDragAmount(m_uiScrollView.relativePositionOnReset.x, m_uiScrollView.relativePositionOnReset.y, false);

		for (int index = 0; index < m_listObj.Count; index++)
		{
			m_listObj[index].gameObject.SetActive(false);
		}

		m_objContent.SetActive(true);
		m_objContentTitle.SetActive(true);
		m_objReturn.SetActive(true);

		m_uiTitle.text = title;
		m_uiDetailNotice.text = content;
	}

	public void ViewList()
	{
		showlist = true;
		
		for (int index = 0; index < m_listObj.Count; index++)
		{
			m_listObj[index].gameObject.SetActive(true);
		}

		m_objContent.SetActive(false);
		m_objContentTitle.SetActive(false);
		m_objReturn.SetActive(false);
	}
	
	//Option
	public void ToggleOption(int idx, bool on)
	{
		// Out-of-range indices are ignored.
		if(idx < 0 || idx > m_uiOptToggle.Length - 1)
		{
			return;
		}
		
		m_uiOptToggle[idx].value = on;
	}
	
	public void CheckOption(int idx)
	{
		if(idx < 0 || idx > m_uiOptToggle.Length - 1)
		{
			return;
		}
		
		// The toggle's current value is saved to the option before its effect is applied.
		bool on = m_uiOptToggle[idx].value;
		Any.options[idx].SetState(on);

		switch((Any.OptName)idx)
		{
		case Any.OptName.Music:
			if(on)
			{
				ContainerSys.MusicContainer.single.Recover();
			}
			else
			{
				ContainerSys.MusicContainer.single.Stop();
			}
			break;
		case Any.OptName.LowBattery:
			// Low battery caps the frame rate at 40; turning it off restores 60.
			if(on)
			{
				Application.targetFrameRate = 40;
			}
			else
			{
				Application.targetFrameRate = 60;	
			}
			break;
		case Any.OptName.Alarm:
			//! 푸시 알림 설정에 관련된 패킷을 보낸다
			JNetClient.Obj.ChangeUserOption_REQ(on);
			break;	
		case Any.OptName.KakaoMsg:
			// When Kakao messages are blocked, a message box is shown, the toggle and the stored
			// option are forced back off, and no request is sent.
			if(KakaoLocalUser.Instance.messageBlocked == true)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0877"));
				
				m_uiOptToggle[idx].value = false;
		        Any.options[idx].SetState(false);
			}
			else
			{
				JNetClient.Obj.KakaoReceiveOptionChange_REQ(on);
			}
			break;
		}
	}
}
