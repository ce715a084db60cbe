/*
 * Handles the intro scene's keys for nickname creation and for skipping the intro. Awake registers
 * four keys, Start stops the music, and OnDestroy unregisters keys by name. Nickname creation
 * checks length and banned words before sending the request. Skipping goes through a yes/no box
 * whose answers toggle Info.lockAllBtn and, on confirm, load the InputNick scene.
 */
using UnityEngine;

using ContainerSys;
using SceneSys;
using JNetSys;

namespace EventSys
{
	public class DispatcherIntro : DispatcherPopup
	{
		public DispatcherIntro() {}

		protected override void Awake()
		{
			base.Awake();
			_init();
		}

		private void _init()
		{
			EventKey.RegisterRunable("create_nick", EventCreateNick);
			EventKey.RegisterRunable("skip_intro", EventSkipIntro);
			EventKey.RegisterRunable("skip_intro_cancel", EventSkipIntroCancel);
			EventKey.RegisterRunable("skip_intro_confirm", EventSkipIntroConfirm);
		}

		// Use this for initialization
		protected override void Start ()
		{
			base.Start();
			MusicContainer.single.Stop();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			EventKey.UnregisterRunable("open_login_panel");
			EventKey.UnregisterRunable("open_total_login_panel");
			EventKey.UnregisterRunable("login");
			EventKey.UnregisterRunable("skip_intro");
			EventKey.UnregisterRunable("skip_intro_cancel");
			EventKey.UnregisterRunable("skip_intro_confirm");
		}

		#region [ ...Handlers.... ]
		private void EventCreateNick(Transform transUnit, EventKey key)
		{
			if ( Info.pgIntro == null ) {
				Debug.LogError( "Intro page is not initialized!" );
				return;
			}

			// The limit ends up as 12, so a nick of 1 to 12 UTF-16 characters passes. An empty
			// value or a 13-character value shows the length message.
			int			nCutLen = 8;

			// For Mult-byte
			nCutLen = 12;

			if ( Info.pgIntro.m_uiNick.value.Length == 0
				 || Info.pgIntro.m_uiNick.value.Length > nCutLen ) {
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0394") );
				return;
			}

			if ( Strings.IsBanWord( Info.pgIntro.m_uiNick.value ) == true ) {
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0682") );
				return;
			}

			JNetClient.Obj.AccountNickCreate_REQ( Info.pgIntro.m_uiNick.value );
		}

		private void EventSkipIntro(Transform transUnit, EventKey key)
		{
			// Buttons are unlocked while the yes/no box is up; cancel locks them again, and
			// confirm leaves them unlocked.
			Info.lockAllBtn = false;
			JPage.obj.MsgBoxYesorNo( Strings.GetSTR("UI1021"), "skip_intro_confirm", "skip_intro_cancel" );
		}

		private void EventSkipIntroCancel(Transform transUnit, EventKey key)
		{
			Info.lockAllBtn = true;
		}

		private void EventSkipIntroConfirm(Transform transUnit, EventKey key)
		{
			// The current page's escape key is cleared before InputNick is loaded by name.
			JPage.obj.GetCurPage().keyEscape = string.Empty;
			Info.lockAllBtn = false;
			Application.LoadLevel("InputNick");
		}
		#endregion [ ...Handlers... ]
	}
}
