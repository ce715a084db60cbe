/*
 * Drives the login screen: it registers named event handlers for login, account join, password
 * recovery and server selection, and removes the same set when destroyed. Update enables the title
 * button only once loading has completed, and switches to server selection when
 * Info.isServerSelect is set; both stop once m_touched is set. Choosing a server group picks a
 * random address from it and then opens the total login flow. That flow either blocks virtual
 * devices or runs open_login_panel, which tries a stored auto login before falling back to an
 * AndroidGooglePlus login.
 */
using UnityEngine;

using EventSys;

namespace EventSys
{
	// 로그인 패널 핸들러
	public class DispatcherLogin:DispatcherPopup
	{
		/// <summary>
		/// Bound by EventKAKAOLogin; EventLogin reads these, so that handler must have run first.
		/// </summary>
		private UIInput	uiUserID;
		private UIInput	uiPassword;

		public bool		m_deleteLoginInfo = false;
		/// <summary>
		/// Once true, Update returns early and no longer drives the title button or the server
		/// selection switch.
		/// </summary>
		private bool	m_touched;
		/// <summary>
		/// True only while the device confirmation still has to be sent; Update clears it after one
		/// send.
		/// </summary>
		private bool	m_mustSendDeviceID;

		private GameObject	objTouch;
		private GameObject	objLoginPanel;

		// Awake is called when the script instance is being loaded
		protected override void Awake ()
		{
			base.Awake();

			// Handlers must be registered here, before any event key can be run against them.
			_init ();

			Transform	trans	= GUIMgr.single.GetPanelChild("UserGrade15");
			if (trans)
			{
				trans.gameObject.SetActive(true);
				trans.GetComponent<UITexture>().enabled = false;

				// Copyright.
				UILabel uiLabel = Any.GetChild<UILabel>(trans, "Copyright");
				if (uiLabel)
				{
					// Appends the version string and the store short name to the fixed notice.
					uiLabel.text = "Copyright 2015 SoltaTo Inc & PELVINO Inc., All rights reserved  " + Info.GetVersionString() + BundleHelper.GetStoreShortName();
				}
			}

			ExternalFBMgr.obj.FacebookActivateApp();
		}

		// Event handler 등록.
		private void _init()
		{
			EventKey.RegisterRunable("open_login_panel",		EventOpenLoginPanel);
			EventKey.RegisterRunable("open_total_login_panel",	EventOpenTotalLoginPanel);

			EventKey.RegisterRunable("server_select",			EventServerSelect);

			EventKey.RegisterRunable("retry_total_login_panel",	EventRetryTotalLoginPanel);
			EventKey.RegisterRunable("login",					EventLogin);
			EventKey.RegisterRunable("join",					EventPopupWeldatoJoin);
			EventKey.RegisterRunable("weldato_join",				EventWeldatoJoin);
			EventKey.RegisterRunable("weldato_join_cancel",		EventWeldatoJoinCancel);
			EventKey.RegisterRunable("popup_find_password",		EventPopupFindPassword);
			EventKey.RegisterRunable("find_password_cancel",	EventFindPasswordCancel);

			EventKey.RegisterRunable("kakao_login",				EventKAKAOLogin);
			EventKey.RegisterRunable("facebook_login",			EventFacebookLogin);
			EventKey.RegisterRunable("guest_login",				EventGuestLogin);
			EventKey.RegisterRunable("check_access_terms_agree",	EventCheckAccessTermsAgree);

			WeldatoLoginSystem.Obj.WeldatoAnalyStart(Info.GetVersionString());

			WeldatoLoginSystem.Obj.BannerShowPrimary();
		}

		// OnDestroy is called when the MonoBehaviour will be destroyed
		protected override void OnDestroy ()
		{
			// Removes every key registered in _init, so no handler is left pointing at a destroyed
			// instance.
			base.OnDestroy ();

			// Event handler 제거.
			EventKey.UnregisterRunable("open_login_panel");
			EventKey.UnregisterRunable("open_total_login_panel");

			EventKey.UnregisterRunable("server_select");

			EventKey.UnregisterRunable("retry_total_login_panel");
			EventKey.UnregisterRunable("login");
			EventKey.UnregisterRunable("join");
			EventKey.UnregisterRunable("weldato_join");
			EventKey.UnregisterRunable("weldato_join_cancel");
			EventKey.UnregisterRunable("popup_find_password");
			EventKey.UnregisterRunable("find_password_cancel");

			EventKey.UnregisterRunable("kakao_login");
			EventKey.UnregisterRunable("facebook_login");
			EventKey.UnregisterRunable("guest_login");
			EventKey.UnregisterRunable("check_access_terms_agree");
		}

		// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time
		protected override void Start ()
		{
			base.Start();
			// The request is sent only when the preference key is absent; a stored key suppresses
			// it on later starts.
			m_mustSendDeviceID = !PlayerPrefs.HasKey("reported_device_id");
		}

		// Update is called every frame, if the MonoBehaviour is enabled
		protected override void Update ()
		{
			base.Update();
			if (m_mustSendDeviceID)
			{
				JNetSys.JNetClient.Obj.DeviceConfirm_REQ();
				// Cleared right after sending, so the request goes out once per instance.
				m_mustSendDeviceID	= false;
			}

			if (m_touched)
			{
				return;
			}

			if (Info.isServerSelect)
			{
				// Resets the account UID to -1 and closes the chat socket before the list opens.
				// OpenServerSelectPanel sets m_touched, so this branch runs once.
				Info.jAccountInfo.m_nAccountUID = -1;
				JNetSys.JChatNetClient.Obj.SocketClose();
				OpenServerSelectPanel();
				return;
			}

			bool	isLoaded	= LoadingState.single.completed;

			if (objTouch == null)
			{
				objTouch = GUIMgr.single.GetPanelChild("BtnTitle").gameObject;
			}

			// Writes only when the state differs, so the message frame is toggled once per change
			// and not every frame.
			if (objTouch.collider.enabled != isLoaded)
			{
				objTouch.collider.enabled = isLoaded;

				GameObject	objMsgFrame	= GUIMgr.single.GetPanelChild("MsgFrame").gameObject;
				objMsgFrame.SetActive(isLoaded);
			}
		}

		#region Event Handler

		private void EventLogin(Transform transUnit, EventKey key)
		{
			// An empty ID shows a message and sends nothing; the password is not checked locally.
			if (uiUserID.value.Length == 0)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0037"));
			}
			else
			{
				SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK, true, true);
				JNetSys.JNetClient.Obj.PreAccountLogin_REQ(uiUserID.value, uiPassword.value, string.Empty, 0);
			}
		}

		private void EventKAKAOLogin(Transform transUnit, EventKey key)
		{
			GameObject	objLoginKAKAO	= GUIMgr.single.GetPanelChild("LoginKAKAO").gameObject;
			objLoginKAKAO.SetActive(false);

			objLoginPanel					= GUIMgr.single.GetPanelChild("LoginPanel").gameObject;
			objLoginPanel.SetActive(true);

			// Both inputs are looked up under the panel's UserID and Password sprites each time
			// this runs.
			uiUserID	= Any.GetChild<UISprite>(objLoginPanel.transform, "UserID").GetComponentInChildren<UIInput>();
			uiPassword	= Any.GetChild<UISprite>(objLoginPanel.transform, "Password").GetComponentInChildren<UIInput>();
		}

		private void EventFacebookLogin(Transform transUnit, EventKey key)
		{
		}

		private void EventGuestLogin(Transform transUnit, EventKey key)
		{
		}

		private void EventPopupWeldatoJoin(Transform transUnit, EventKey key)
		{
			// Hides the manual panel, then marks the popup's escape so EventOpenLoginPanel can
			// recognise and close it.
			objLoginPanel.SetActive(false);

			SceneSys.JPage.obj.OpenPopup("PopupWeldatoJoin");
			GUIPage		curPage	= SceneSys.JPage.obj.GetCurPage();
			if (curPage)
			{
				curPage.keyEscape	= "open_login_panel";
			}
		}

		private void EventWeldatoJoin(Transform transUnit, EventKey key)
		{
			string		id		= string.Empty;
			string		pass	= string.Empty;
			string		repass	= string.Empty;

			PopupWeldatoJoin		popup	= SceneSys.JPage.obj.GetPageComponent<PopupWeldatoJoin>();
			if (popup == null)
			{
				return;
			}

			id		= popup.GetEmail();
			pass	= popup.GetPass();
			repass	= popup.GetReInputPass();

			// An address is accepted when it is non-empty and contains "@"; only the email field
			// is cleared on failure.
			if (id.Length == 0 || id.IndexOf("@") < 0)
			{
				popup.SetEmail(string.Empty);
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0037"));//이메일 형식이 올바르지 않습니다!
				return;
			}
			// Length must be 6 to 8 inclusive: 5 or 9 characters are rejected, 6 and 8 pass.
			if (pass.Length < 6 || pass.Length > 8)
			{
				popup.SetPass(string.Empty);
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0532"));//"패스워드는 6~8자까지 입력해주세요!"
				return;
			}
			if (pass != repass)
			{
				popup.SetPass(string.Empty);
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0534"));//비밀번호가 일치하지 않습니다!
				return;
			}

			// Sent only after all three checks pass.
			JNetSys.JNetClient.Obj.WeldatoAccountCreate_REQ(id, pass);
		}

		private void EventWeldatoJoinCancel(Transform transUnit, EventKey key)
		{
			// Goes through the event system, so the registered open_login_panel handler runs and
			// closes this popup by its escape key.
			EventKey ek	= new EventKey();
			ek.key	= "open_login_panel";
			ek.Run(null);
		}

		private void EventPopupFindPassword(Transform transUnit, EventKey key)
		{
			objLoginPanel.SetActive(false);

			SceneSys.JPage.obj.OpenPopup("PopupWeldatoFindPassword");
			GUIPage		curPage	= SceneSys.JPage.obj.GetCurPage();
			if (curPage)
			{
				curPage.keyEscape	= "open_login_panel";
			}
		}

		private void EventFindPasswordCancel(Transform transUnit, EventKey key)
		{
			EventKey ek	= new EventKey();
			ek.key	= "open_login_panel";
			ek.Run(null);
		}

		private bool CheckAutoLogin()
		{
			// The type is stored as a string with "0" as default; a non-numeric value makes
			// Convert.ToInt32 throw.
			int nLastLoginType	= System.Convert.ToInt32(PlayerPrefs.GetString("LastLoginType", "0"));
			// The login's reply saves the type again, so an auto login keeps it for the next start.
			WeldatoLoginSystem.Obj.m_nLastLoginType = nLastLoginType;
			
			if (nLastLoginType == 1)	// weldato
			{
				string	id	= PlayerPrefs.GetString("LastLoginMail", string.Empty);
				string	pw	= PlayerPrefs.GetString("LastLoginPass", string.Empty);

				// Type 1 logs in only when both stored values are non-empty; they are decrypted
				// before being sent.
				if (id.Length > 0 && pw.Length > 0)
				{
					SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK, true, false);

					JNetSys.JNetClient.Obj.PreAccountLogin_REQ(UtilSys.JUtil.DecryptString(id), UtilSys.JUtil.DecryptString(pw), string.Empty, 0);

					return true;
				}
			}
			else if (nLastLoginType == 5)	// kakao
			{
				// Type 5 runs kakao_login, which only shows the manual login panel.
				EventKey	ek		= new EventKey();
				ek.key		= "kakao_login";
				ek.Run(null);
				return true;
			}

			// Any other type, or type 1 with missing data, returns false and the caller starts the
			// fallback login.
			return false;
		}

		private void EventOpenLoginPanel(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.CloseWait();

			GUIPage		curPage	= SceneSys.JPage.obj.GetCurPage();
			if (curPage)
			{
				// The join and password popups set this escape key, so a popup opened from the
				// login panel is closed here.
				if (curPage.keyEscape == "open_login_panel")
				{
					SceneSys.JPage.obj.ClosePopup();
				}
				
				// From now on escape leads back to the total login flow.
				curPage.keyEscape	= "open_total_login_panel";
			}

			if (CheckAutoLogin())
			{
				return;
			}

			// Try google plus login()
			SceneSys.JPage.obj.PopupWait();
			AndroidGooglePlus.Obj.Login();
		}

		private void EventRetryTotalLoginPanel(Transform transUnit, EventKey key)
		{
			// For types 2 and 3 this method only logs out a valid session and does not reopen the
			// panel itself.
			if (WeldatoLoginSystem.Obj.m_nLastLoginType == 2)		// FB
			{
				if (WeldatoAndroidFacebook.Obj.IsValid())
				{
					WeldatoAndroidFacebook.Obj.Logout();
				}
			}
			else if (WeldatoLoginSystem.Obj.m_nLastLoginType == 3)	// GooglePlus
			{
				if (AndroidGooglePlus.Obj.IsValid())
				{
					AndroidGooglePlus.Obj.Logout();
				}
			}
			else
			{
				EventOpenTotalLoginPanel(transUnit, key);
			}
		}

		private void EventOpenTotalLoginPanel(Transform transUnit, EventKey key)
		{
			GameObject	objBtnTitle	= GUIMgr.single.GetPanelChild("BtnTitle").gameObject;
			// Disabling the button and setting m_touched keeps Update from turning the button back
			// on.
			objBtnTitle.collider.enabled = false;

			GameObject	objMsgFrame	= GUIMgr.single.GetPanelChild("MsgFrame").gameObject;
			objMsgFrame.SetActive(false);

			m_touched = true;

			// A virtual device gets a message whose confirm and escape both run app_quit, and no
			// login starts.
			if (Info.CheckVirtualDevice())
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0610"), "app_quit");
				GUIPage	curPage		= SceneSys.JPage.obj.GetCurPage();
				if (curPage)
				{
					curPage.keyEscape	= "app_quit";
				}
			}
			else
			{
				GUIPage		curPage	= SceneSys.JPage.obj.GetCurPage();
				if (curPage)
				{
					// Escape is disabled while the login runs.
					curPage.keyEscape	= "nothing";
				}

				EventKey	ek		= new EventKey();
				ek.key		= "open_login_panel";
				ek.Run(null);
			}
		}

		private void OpenServerSelectPanel()
		{
			GUIPage		curPage	= SceneSys.JPage.obj.GetCurPage();
			if (curPage)
			{
				curPage.keyEscape	= "nothing";
			}

			m_touched									= true;
			((PageLogin)m_defaultPage).panelServerSelect	= true;

			if (Info.puServerSelect != null)
			{
				// An already-existing server list popup is refreshed rather than recreated.
				Info.puServerSelect.RefreshList();
			}
		}

		private void EventServerSelect(Transform transUnit, EventKey key)
		{
			// The first event value is the server group UID, narrowed to a byte.
			byte					userDBUID	= (byte)key.values[0];

			System.Collections.Generic.List<Info.ServerInfo>	listServerInfo;
			if (!Info._dictServers.TryGetValue(userDBUID, out listServerInfo))
			{
				Debug.LogError("Cannot found server-group UID : " + userDBUID);
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0957"));
			}
			else
			{
				// Chat history is cleared only when the group changes, so reselecting the same
				// group keeps it.
				if (Info.DBUID != userDBUID)
				{
					Info.listChatContent.Clear();
					Info.listGuildChatContent.Clear();
				}

				Info.DBUID				= userDBUID;

				// Range excludes the upper bound: with 3 servers index is 0 to 2. With an empty
				// list Range(0,0) returns 0, the bounds check fails, and a message is shown.
				int			index	= UnityEngine.Random.Range(0, listServerInfo.Count);
				if (index >= 0 && index < listServerInfo.Count)
				{
					JNetSys.JNetClient.Obj.SetServerIPPort(listServerInfo[index].ip, listServerInfo[index].port);
					// The address is set before the total login panel opens, so the following
					// login uses the chosen server.
					EventOpenTotalLoginPanel(transUnit, key);
				}
				else
				{
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0957"));
				}
			}
		}

		private void EventCheckAccessTermsAgree(Transform transUnit, EventKey key)
		{
		}

		#endregion
	}
}
