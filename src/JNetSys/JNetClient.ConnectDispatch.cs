/*
 * Handles the connection and incoming-event side of the network client. OnConnectResult finishes
 * an asynchronous connect, records whether it worked in m_bConnect and then signals m_evtConnect.
 * Dispatch takes at most one queued event per call and does one of two things with it. If the
 * event carries an error code, it shows an error message or passes the text to a waiting form.
 * Otherwise it calls the handler registered for that event id. SetRandomServerSelect picks a
 * random server from Info._dictServers and stores its endpoint in m_ipEndPoint.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

using JEvtSys;
using SceneSys;
using UtilSys;

namespace JNetSys
{
	/** 
	 * @brief JNetClient class use JNetSys
	 */
	internal partial class JNetClient : JEvtMapper 
	{
		protected void OnConnectResult(IAsyncResult result)
		{
			// The socket comes back through AsyncState. If that state is null, the method returns
			// before m_evtConnect is set, so nothing waiting on that event is released here.
			Socket client = (Socket)result.AsyncState;
			if(client == null) return;
			
			// Only a callback for the current socket updates m_bConnect. A callback for any other
			// socket is only logged, but m_evtConnect is still set below.
			if(m_socClient != null && client == m_socClient) 
			{
				bool bConnect = true;
				try 
				{
					client.EndConnect(result);
				}
				catch(System.Exception e) 
				{
					// The field is cleared before the socket is closed, so later code sees no
					// socket rather than a closed one.
					if(client == m_socClient) m_socClient = null;
					client.Close();
					bConnect = false;
					UnityEngine.Debug.LogError ("OnConnectResult Exception : " + e.ToString());
				}
				m_bConnect = bConnect;
			}
			else
			{
				UnityEngine.Debug.LogError ("OnConnectResult Error");
			}
			
			// This runs on both branches, so a stale callback also wakes whatever is waiting on
			// m_evtConnect.
			m_evtConnect.Set();
		}
		public void Dispatch()
		{
			// Count is read outside the lock as a cheap early exit, and only Dequeue is locked.
			// Each call handles at most one event, so the caller has to keep calling Dispatch to
			// drain the queue.
			if(m_queReceiveEvt.Count == 0) {
				return;
			}
			JEvent evt;
			lock(m_queReceiveEvt) {
				evt = m_queReceiveEvt.Dequeue();
			}


			if(m_bShowEvtLog) {
				UnityEngine.Debug.Log("[RECV] " + evt.m_eEventID.ToString());
			}


			if(evt.popupWaiting) {
				JPage.obj.CloseWait();
			}

			// A non-success code takes the error path, and the registered handler is never called
			// for that event.
			if(evt.m_eRetValue != JError.eFRET_SUCCESS) 
			{
				// This return skips the message box, the tutorial break and the frmWaitAbtUp
				// reset.
				if(evt.m_eRetValue == JError.eFRET_HACK_DETECTED) {
					JPage.obj.PopupShutdown(Strings.GetSTR("UI0641", "0"));
					return;
				}
				if(evt.m_eEventID == EEventID.eUnitRandomBuy_ACK) {
					Info.bOnTutorialUnitBuyReq = false;
				}

				string sCommand = string.Empty;
				string sTxt = "Received '" + evt.m_eRetValue.ToString() + "' from '" + evt.m_eEventID.ToString() + "'";

				// The switch chooses the text and an optional command. For example,
				// eFRET_GUILD_RAID_NOT_GENERATE while the scene is Battle gives "page_close"; in
				// any other scene sCommand stays empty and a plain confirm box is shown.
				switch(evt.m_eRetValue) {
				case JError.eFRET_FRIEND_DAY_DEL_MAX:
					// This case is the only one that passes an argument, the friend-delete count,
					// into the localized string.
					sTxt = Strings.GetSTR(evt.m_eRetValue.ToString(), JData.Statics.m_byFriendDayDelCount.ToString());
					break;
				case JError.eFRET_WRONG_AUTH_CODE:
					sTxt = Strings.GetSTR(evt.m_eRetValue.ToString());
					sCommand = "app_quit";
					break;
				case JError.eFRET_GUILD_RAID_JOIN_NOT:
					sTxt = Strings.GetSTR(evt.m_eRetValue.ToString());
					if(SceneMgr.single.GetState() == SceneMgr.EState.GuildRaid) {
						// guild raid 전투중 생존(입장) 여부에 따른 에러일 경우
						Info.m_ePVPState = PagePVPList.EState.eDefault;
						sCommand = "page_close";
					}
					break;
				case JError.eFRET_GUILD_RAID_NOT_GENERATE:
					sTxt = Strings.GetSTR(evt.m_eRetValue.ToString());
					if(SceneMgr.single.GetState() == SceneMgr.EState.Battle) {
						// guild raid 전투중 생성여부에 따른 에러일 경우
						sCommand = "page_close";
					}
					break;
				case JError.eFRET_WORLD_BOSS_NOT_GENERATE:
					sTxt = Strings.GetSTR(evt.m_eRetValue.ToString());
					if(SceneMgr.single.GetState() == SceneMgr.EState.Battle) {
						// world boss 전투중 생성여부에 따른 에러일 경우
						sCommand = "page_close";
					}
					break;
				default:
					sTxt = Strings.GetSTR(evt.m_eRetValue.ToString());	
					break;
				}
				UnityEngine.Debug.LogError("Dispatch Error: " + evt.m_eRetValue.ToString() + " " + evt.m_eEventID.ToString());

				JPage.obj.CloseWait();

				// A waiting form takes priority: it receives the error text and no message box
				// opens.
				if(Info.frmWaitAbtUp != null) {
					Info.frmWaitAbtUp.error = sTxt;
				} else if(sCommand.Length > 0) {
					JPage.obj.MsgBoxConfirm(sTxt, sCommand);
				} else {
					JPage.obj.MsgBoxConfirm(sTxt);
				}
				if(evt.m_eEventID == EEventID.eAccountLogin_ACK) {
					WeldatoLoginSystem.Obj.SetWeldatoLoginConfirm(false);
				}

				// The tutorial is broken only when m_nAccountUID is not -1.
				if(m_nAccountUID != -1 && JTuto.obj.onTutorial) {
					JTuto.obj.TutoBreak();
				}

				// The error path returns before the reset at the end of the method, so
				// frmWaitAbtUp stays set after an error.
				return;
			}
			
			// Handlers are looked up by the event id cast to int; an id with no handler is only
			// logged.
			EvtFun evtHolder = GetEvtHandler((int)evt.m_eEventID);
			if(evtHolder != null) {
				evtHolder(evt);
			} else {
				UnityEngine.Debug.LogError("DispatchEvent Error : " + evt.m_eEventID.ToString());
			}
			
			// This reset runs after every successful event, even when no handler was found.
			Info.frmWaitAbtUp = null;
		}
		public bool showEvtLog
		{
			set { m_bShowEvtLog = value; UnityEngine.Debug.LogWarning("Show Network Event Log " + (value ? "On" : "Off"));}
		}

		/// <summary>
		/// 서버 랜덤 접속 (등록된 서버만 해당).
		/// </summary>
		protected void SetRandomServerSelect()
		{
			// The group keys are copied into a list so that one can be picked by random index.
			List<byte> listGroups = new List<byte>();
			foreach (KeyValuePair<byte, List<Info.ServerInfo>> kv in Info._dictServers)
				listGroups.Add(kv.Key);

			System.Random r = new System.Random();
			// Next(count) returns a value from 0 to count-1; for example, 3 groups give 0, 1 or 2.
			// The range check falls back to 0.
			int nGroupIdx = r.Next(listGroups.Count);
			if (nGroupIdx < 0 || nGroupIdx >= listGroups.Count)	nGroupIdx = 0;

			int nServerIdx = r.Next(Info._dictServers[listGroups[nGroupIdx]].Count);
			if(nServerIdx < 0 || nServerIdx >= Info._dictServers[listGroups[nGroupIdx]].Count)	nServerIdx = 0;

			Info.ServerInfo data = Info._dictServers[listGroups[nGroupIdx]][nServerIdx];
			UnityEngine.Debug.Log ("Connect with Bundlehelper settings. " + data.ip + ":" + data.port);
			
			// data.ip must be a literal address, because IPAddress.Parse does not resolve host
			// names.
			IPAddress ipad = IPAddress.Parse(data.ip);
			m_ipEndPoint = new IPEndPoint(ipad, data.port);
		}
	}	
}
