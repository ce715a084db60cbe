// Chat client: one TCP connection kept open from Login_REQ on (the chat server pushes the lines
// of the joined channel and guild), same frames as JNetClient: request = int16 length +
// EncryptData(event id int16, account uid int32, auth code int16, payload); reply/push = int16
// length + EncryptData(ack id int16, error int16, achievement dictionary, payload).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UtilSys;
using JEvtSys;

namespace JNetSys
{
	public class JChatNetClient : JEvtMapper
	{
		protected Thread m_thLoop;
		protected IPEndPoint m_ipEndPoint;
		protected Socket m_socClient = null;

		protected int m_nAccountUID = -1;
		protected short m_sJoinChannel = -1;

		protected Queue<JEvent> m_queWait = new Queue<JEvent>();
		protected object m_lockObject = new object();
		protected Queue<JEvent> m_queReceiveEvt = new Queue<JEvent>();

		private static JChatNetClient m_jInstance = null;

		public static JChatNetClient Obj
		{
			get
			{
				if (m_jInstance == null)
				{
					m_jInstance = new JChatNetClient();
				}
				return m_jInstance;
			}
		}

		private JChatNetClient()
		{
			m_thLoop = new Thread(new ThreadStart(Loop));
			m_thLoop.Name = "JChatNetClient";
			m_thLoop.IsBackground = true;
			m_thLoop.Start();
		}

		protected override void InitializeJEvtMapper()
		{
			m_jevtMapper.Add((Int16)EEventID.eCHS_Login_ACK, new JEvtMapper.EvtFun(OnLogin_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_ChangeChannel_ACK, new JEvtMapper.EvtFun(OnChangeChannel_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_Chat_ACK, new JEvtMapper.EvtFun(OnChat_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_Guild_Chat_ACK, new JEvtMapper.EvtFun(OnGuildChat_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_Guild_Chat_Join_ACK, new JEvtMapper.EvtFun(OnGuildChatJoin_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_Guild_Chat_Withdrawal_ACK, new JEvtMapper.EvtFun(OnGuildChatWithdrawal_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_Guild_Chat_Breakup_ACK, new JEvtMapper.EvtFun(OnGuildChatBreakup_ACK));
			m_jevtMapper.Add((Int16)EEventID.eCHS_Change_NICK_ACK, new JEvtMapper.EvtFun(OnChangeNick_ACK));
		}

		/// <summary>
		/// Set from Info._dictChatServers at account login; no connection is tried before.
		/// </summary>
		public void SetServerIPPort(string strIP, int nPort)
		{
			m_ipEndPoint = new IPEndPoint(IPAddress.Parse(strIP), nPort);
		}

		/// <summary>
		/// The channel the chat server put this client in, -1 while not logged in.
		/// </summary>
		public short GetJoinChannel()
		{
			return m_sJoinChannel;
		}

		protected int GetGuildUID()
		{
			return Info.jAccountInfo.m_jGuildInfo.m_nGuildUID;
		}

		/// <summary>
		/// (Re)connects and logs in: payload nick, guild UID. Reply: channel, channel count.
		/// </summary>
		public void Login_REQ(int nAccountUID)
		{
			m_nAccountUID = nAccountUID;
			JEvent jEvt = new JEvent(EEventID.eCHS_Login_REQ);
			jEvt.Write().Put(Info.jAccountInfo.m_strNick).Put(GetGuildUID());
			PushSendEvt(jEvt);
		}

		public void ChangeChannel_REQ(short sChannel)
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_ChangeChannel_REQ);
			jEvt.Write().Put(sChannel);
			PushSendEvt(jEvt);
		}

		/// <summary>
		/// Sends one line to the joined channel; it comes back (to everyone there) as eCHS_Chat_ACK.
		/// </summary>
		public void Chat_REQ(string strMsg)
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_Chat_REQ);
			jEvt.Write().Put(strMsg);
			PushSendEvt(jEvt);
		}

		public void Guild_Chat_REQ(string strMsg)
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_Guild_Chat_REQ);
			jEvt.Write().Put(strMsg).Put(GetGuildUID());
			PushSendEvt(jEvt);
		}

		public void Change_Nick_REQ(int nAccountUID)
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_Change_NICK_REQ);
			jEvt.Write().Put(Info.jAccountInfo.m_strNick);
			PushSendEvt(jEvt);
		}

		public void Guild_Chat_Join_REQ()
		{
			Guild_Chat_Accept_Join_NOT(m_nAccountUID);
		}

		/// <summary>
		/// Tells the chat server that an account joined this guild (its guild chat now reaches it).
		/// </summary>
		public void Guild_Chat_Accept_Join_NOT(int nAccountUID)
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_Guild_Chat_Join_REQ);
			jEvt.Write().Put(nAccountUID).Put(GetGuildUID());
			PushSendEvt(jEvt);
		}

		public void Guild_Chat_Withdrawal_REQ()
		{
			Guild_Chat_Kick_Withdrawal_NOT(m_nAccountUID);
		}

		/// <summary>
		/// Tells the chat server that an account left this guild (kicked or withdrawn).
		/// </summary>
		public void Guild_Chat_Kick_Withdrawal_NOT(int nAccountUID)
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_Guild_Chat_Withdrawal_REQ);
			jEvt.Write().Put(nAccountUID).Put(GetGuildUID());
			PushSendEvt(jEvt);
		}

		public void Guild_Chat_Breakup_REQ()
		{
			JEvent jEvt = new JEvent(EEventID.eCHS_Guild_Chat_Breakup_REQ);
			jEvt.Write().Put(GetGuildUID());
			PushSendEvt(jEvt);
		}

		public void PushSendEvt(JEvent jEvt)
		{
			lock (m_lockObject)
			{
				m_queWait.Enqueue(jEvt);
			}
		}

		/// <summary>
		/// Handles every reply and pushed line received since the last call.
		/// </summary>
		public void Dispatch()
		{
			while (true)
			{
				JEvent evt;
				lock (m_queReceiveEvt)
				{
					if (m_queReceiveEvt.Count == 0)
					{
						return;
					}
					evt = m_queReceiveEvt.Dequeue();
				}

				if (evt.m_eRetValue != JError.eFRET_SUCCESS)
				{
					Debug.LogError("Chat Dispatch Error: " + evt.m_eRetValue.ToString() + " " + evt.m_eEventID.ToString());
					continue;
				}
				EvtFun evtHolder = GetEvtHandler((int)evt.m_eEventID);
				if (evtHolder != null)
				{
					evtHolder(evt);
				}
				else
				{
					Debug.LogError("Chat DispatchEvent Error : " + evt.m_eEventID.ToString());
				}
			}
		}

		protected JError OnLogin_ACK(JEvent jEvt)
		{
			short sChannel = -1;
			short sMaxChannel = 0;
			jEvt.Read().Get(ref sChannel).Get(ref sMaxChannel);

			m_sJoinChannel = sChannel;
			Info.sCurChatChannel = sChannel;
			Info.sMaxChatChannel = sMaxChannel;
			RefreshChatBox(true);
			return JError.eFRET_OK;
		}

		protected JError OnChangeChannel_ACK(JEvent jEvt)
		{
			short sChannel = -1;
			jEvt.Read().Get(ref sChannel);

			m_sJoinChannel = sChannel;
			Info.sCurChatChannel = sChannel;
			Info.listChatContent.Clear();
			RefreshChatBox(true);
			return JError.eFRET_OK;
		}

		protected JError OnChat_ACK(JEvent jEvt)
		{
			AddLine(jEvt, Info.listChatContent, Info.ChatFrom.Others);
			return JError.eFRET_OK;
		}

		protected JError OnGuildChat_ACK(JEvent jEvt)
		{
			AddLine(jEvt, Info.listGuildChatContent, Info.ChatFrom.OthersGuild);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Line payload: sender account UID, sender nick, text. The own lines come back as Echo.
		/// </summary>
		protected void AddLine(JEvent jEvt, List<Info.ChatContent> listContent, Info.ChatFrom eFromOthers)
		{
			int nAccountUID = -1;
			string strNick = string.Empty;
			string strMsg = string.Empty;
			jEvt.Read().Get(ref nAccountUID).Get(ref strNick).Get(ref strMsg);

			Info.ChatFrom eFrom = nAccountUID == m_nAccountUID ? Info.ChatFrom.Echo : eFromOthers;
			listContent.Add(new Info.ChatContent(eFrom, strNick + " : " + strMsg));
			while (listContent.Count > Info.sMaxChatContent)
			{
				listContent.RemoveAt(0);
			}
			RefreshChatBox(false);
		}

		protected JError OnGuildChatJoin_ACK(JEvent jEvt)
		{
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Sent to the guild's members when one leaves; for the account itself (kicked) the guild
		/// is gone.
		/// </summary>
		protected JError OnGuildChatWithdrawal_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;
			jEvt.Read().Get(ref nAccountUID);
			if (nAccountUID == m_nAccountUID)
			{
				LeaveGuild();
			}
			return JError.eFRET_OK;
		}

		protected JError OnGuildChatBreakup_ACK(JEvent jEvt)
		{
			LeaveGuild();
			return JError.eFRET_OK;
		}

		protected JError OnChangeNick_ACK(JEvent jEvt)
		{
			return JError.eFRET_OK;
		}

		protected void LeaveGuild()
		{
			Info.bJoinGuild = false;
			Info.jAccountInfo.m_jGuildInfo.m_nGuildUID = -1;
			Info.listGuildChatContent.Clear();
			RefreshChatBox(false);
		}

		protected void RefreshChatBox(bool bChannel)
		{
			if (Info.puChatLargeBox)
			{
				if (bChannel)
				{
					Info.puChatLargeBox.RefreshChatChannel();
				}
				Info.puChatLargeBox.RefreshChatBox();
			}
		}

		/// <summary>
		/// Worker thread: a login event opens a new connection; queued requests are written on the
		/// open connection; frames the server pushes are read as they arrive.
		/// </summary>
		protected void Loop()
		{
			while (true)
			{
				Thread.Sleep(20);
				try
				{
					Queue<JEvent> queSend;
					lock (m_lockObject)
					{
						queSend = m_queWait;
						m_queWait = new Queue<JEvent>();
					}
					foreach (JEvent jEvt in queSend)
					{
						if (jEvt.m_eEventID == EEventID.eCHS_Login_REQ && Connect() == false)
						{
							continue;
						}
						if (m_socClient == null)
						{
							Debug.LogWarning("Chat not connected, dropped " + jEvt.m_eEventID.ToString());
							continue;
						}
						Send(jEvt);
					}

					while (m_socClient != null && m_socClient.Poll(0, SelectMode.SelectRead))
					{
						if (Receive() == false)
						{
							SocketClose();
						}
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("JChatNetClient Loop Exception : " + e.ToString());
					SocketClose();
				}
			}
		}

		protected bool Connect()
		{
			SocketClose();
			if (m_ipEndPoint == null)
			{
				Debug.LogError("Chat server address not set");
				return false;
			}
			try
			{
				Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				IAsyncResult ar = socket.BeginConnect(m_ipEndPoint, null, null);
				if (!ar.AsyncWaitHandle.WaitOne(4000, true))
				{
					socket.Close();
					Debug.LogError("Chat Connect Time out");
					return false;
				}
				socket.EndConnect(ar);
				socket.ReceiveTimeout = 30000;
				socket.SendTimeout = 30000;
				m_socClient = socket;
				return true;
			}
			catch (System.Exception e)
			{
				Debug.LogError("Chat Connect Exception : " + e.Message);
				return false;
			}
		}

		public void SocketClose()
		{
			Socket socket = m_socClient;
			m_socClient = null;
			m_sJoinChannel = -1;
			Info.sCurChatChannel = -1;
			if (socket != null)
			{
				try
				{
					if (socket.Connected)
					{
						socket.Shutdown(SocketShutdown.Both);
					}
				}
				catch (System.Exception)
				{
				}
				socket.Close();
			}
		}

		protected void Send(JEvent evtSend)
		{
			byte[] bySend = MakeFrame(evtSend, m_nAccountUID, JNetClient.Obj.GetAuthCode());
			int nSend = 0;
			while (nSend < bySend.Length)
			{
				nSend += m_socClient.Send(bySend, nSend, bySend.Length - nSend, SocketFlags.None);
			}
		}

		/// <summary>
		/// Request frame, also sent by JNetRobot.
		/// </summary>
		internal static byte[] MakeFrame(JEvent evtSend, int nAccountUID, short sAuthCode)
		{
			JEventBuff jBuff = new JEventBuff();
			jBuff.Put((short)evtSend.m_eEventID).Put(nAccountUID).Put(sAuthCode).Put(evtSend.m_jBuff.m_listBuff);
			byte[] bySendByte = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
			List<byte> sendList = new List<byte>(BitConverter.GetBytes((short)(bySendByte.Length + 2)));
			sendList.AddRange(bySendByte);
			return sendList.ToArray();
		}

		/// <summary>
		/// Reads one whole frame; false when the server closed the connection.
		/// </summary>
		protected bool Receive()
		{
			JEvent jEvt = ReadFrame(m_socClient);
			if (jEvt == null)
			{
				return false;
			}
			lock (m_queReceiveEvt)
			{
				m_queReceiveEvt.Enqueue(jEvt);
			}
			return true;
		}

		/// <summary>
		/// Reads one whole reply frame (also for JNetRobot); null when the server closed the connection.
		/// </summary>
		internal static JEvent ReadFrame(Socket socket)
		{
			byte[] byLength = new byte[2];
			if (ReceiveAll(socket, byLength) == false)
			{
				return null;
			}
			byte[] byBody = new byte[BitConverter.ToInt16(byLength, 0) - 2];
			if (ReceiveAll(socket, byBody) == false)
			{
				return null;
			}

			byte[] buffDecrypt;
			JUtil.DecryptData(byBody, out buffDecrypt);
			short sAckID = -1;
			short sError = -1;
			Dictionary<short, byte> dictAchComList = new Dictionary<short, byte>();
			JEventBuff jBuffParse = new JEventBuff(buffDecrypt);
			jBuffParse.Get(ref sAckID).Get(ref sError).Get(ref dictAchComList);

			JEvent jEvt = new JEvent((EEventID)sAckID);
			jEvt.m_eRetValue = (JError)sError;
			jBuffParse.Get(ref jEvt.m_jBuff.m_listBuff);
			return jEvt;
		}

		protected static bool ReceiveAll(Socket socket, byte[] byBuff)
		{
			int nRecv = 0;
			while (nRecv < byBuff.Length)
			{
				int nByte = socket.Receive(byBuff, nRecv, byBuff.Length - nRecv, SocketFlags.None);
				if (nByte == 0)
				{
					return false;
				}
				nRecv += nByte;
			}
			return true;
		}
	}
}
