/*
 * Routes the PVP list screen's named UI events to handlers that switch the page's mode, run the
 * matching flow and refresh the party view; Awake registers the keys and OnDestroy unregisters the
 * same set. Matching goes EventReady, then an optional yes/no warning, then EventReadyConfirm and
 * PVPReady_REQ, while EventStart sends PVPStart_REQ once the selected lineup is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;
namespace EventSys {
	public class DispatcherPVPList : DispatcherPopup {
		#region standard methods
		public DispatcherPVPList()
			: base() {

		}

		protected override void Awake() {
			base.Awake();
			_init();
		}

		private void _init() {
			EventKey.RegisterRunable("select_mode", EventSelectMode);
			EventKey.RegisterRunable("pvp_ready", EventReady);
			EventKey.RegisterRunable("pvp_ready_confirm", EventReadyConfirm);
			EventKey.RegisterRunable("pvp_show_result", EventShowResult);
			EventKey.RegisterRunable("show_grade_reward", EventShowGradeReward);
			EventKey.RegisterRunable("show_grade_info", EventShowGradeInfo);
			EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
			EventKey.RegisterRunable("pvp_start", EventStart);
			EventKey.RegisterRunable("cancel_matching", EventCancelMatching);
			EventKey.RegisterRunable("back_to_main_tab", EventBacktoMainTab);
		}

		protected override void Start() {
			base.Start();
			ContainerSys.MusicContainer.single.Play( ContainerSys.MusicContainer.MusicName.Serious);
			
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			EventKey.UnregisterRunable("select_mode");
			EventKey.UnregisterRunable("pvp_ready");
			EventKey.UnregisterRunable("pvp_ready_confirm");
			EventKey.UnregisterRunable("pvp_show_result");
			EventKey.UnregisterRunable("show_grade_reward");
			EventKey.UnregisterRunable("show_grade_info");
			EventKey.UnregisterRunable("change_party_idx");
			EventKey.UnregisterRunable("pvp_start");
			EventKey.UnregisterRunable("cancel_matching");
			EventKey.UnregisterRunable("back_to_main_tab");
		}
		#endregion

		/// <summary>
		/// Closing the popup is all it does; no request is sent from here.
		/// </summary>
		void EventCancelMatching(Transform transUnit, EventKey key) {
			SceneSys.JPage.obj.ClosePopup();
		}

		void EventBacktoMainTab(Transform transUnit, EventKey key) {
			if (Info.pgPVPList) {
				Info.pgPVPList.state = PagePVPList.EState.eDefault;
			}
		}


		/// <summary>
		/// values[0] is cast straight to PagePVPList.EState, so the sender's number must match the
		/// enum's numeric values; the mode applies only if Info.pgPVPList exists.
		/// </summary>
		void EventSelectMode(Transform transUnit, EventKey key) {
			if (key.values.Length < 1) {
				Debug.LogError("Invalid Key cmds");
				return;
			}

			PagePVPList.EState eType = (PagePVPList.EState)((int)key.values[0]);

			if (Info.pgPVPList) {
				Info.pgPVPList.state = eType;
			}
		}

		/// <summary>
		/// The warning is shown for the first 8 requests, counted in PlayerPrefs so the count
		/// persists between runs; after that EventReadyConfirm runs directly with null arguments,
		/// which it never reads.
		/// </summary>
		void EventReady(Transform transUnit, EventKey key) {
			int cntWarn = PlayerPrefs.GetInt("cnt_warn_pvp_matching", 0);
			if (cntWarn < 8) {
				PlayerPrefs.SetInt("cnt_warn_pvp_matching", cntWarn + 1);
				SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0479"), "pvp_ready_confirm");
			} else {
				EventReadyConfirm(null, null);
			}
		}

		void EventReadyConfirm(Transform transUnit, EventKey key) {
			// At least one PVP compass is needed before the ready request is sent.
			if (Info.jAccountInfo.m_sPVPCompass <= 0) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0414") + " " + Strings.GetSTR("UI0380"));
				return;
			}
			JNetSys.JNetClient.Obj.PVPReady_REQ();
		}

		/// <summary>
		/// A missing lineup and an empty lineup both show UI0241.
		/// </summary>
		void EventStart(Transform transUnit, EventKey key) {
			Dictionary<long, JClass.JUnitDequeInfo> dictDequeInfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDequeInfo)) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			if (dictDequeInfo.Count <= 0) {
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}

			JNetSys.JNetClient.Obj.PVPStart_REQ();
		}

		private void EventShowResult(Transform transUnit, EventKey key) {
			if (Info.puPVPHistory != null) Info.puPVPHistory.ShowResult();
		}

		private void EventShowGradeReward(Transform transUnit, EventKey key) {
			if (Info.pgPVPList != null) Info.pgPVPList.ShowGradeReward();

		}

		private void EventShowGradeInfo(Transform transUnit, EventKey key) {
			if (Info.pgPVPList != null) Info.pgPVPList.ShowGradeInfo();
		}

		/// <summary>
		/// "right" wraps to 0 at byMaxLineupCount; "left" from 0 wraps the byte to 255, which is
		/// mapped to byMaxLineupCount - 1. The ready UI is then refreshed if present.
		/// </summary>
		private void EventChangePartyIdx(Transform transUnit, EventKey key) {
			if (key.cmds[0] == "right") {
                Info.m_byteSelectedParty++;
				if (Info.m_byteSelectedParty >= Info.byMaxLineupCount) Info.m_byteSelectedParty = 0;
			} else if (key.cmds[0] == "left") {
                Info.m_byteSelectedParty--;
				if (Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == byte.MaxValue) Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);
			}

			if (Info.puPVPReadyUI != null) Info.puPVPReadyUI.RefreshPartyInfo();
		}
    }
}
