// Stand-in for the chat server: each JChatNetClient keeps one TCP connection open, with the game's
// frames. A login puts the client in channel 1 of MAX_CHANNEL; every line is relayed to the clients
// of the sender's channel (guild lines to the clients of the guild) as eCHS_Chat_ACK / eCHS_Guild_Chat_ACK
// (sender uid, nick, text); guild joins, leaves and breakups reach the guild's clients.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JEvtSys;

/// <summary>
/// Start accepts loopback connections on a background thread and serves each connection on its own
/// thread. Every frame is handled under a lock on m_listClient, so logins, relays and removals
/// never overlap. Only a client that has logged in gets answers to other requests.
/// </summary>
class ChatServer
{
	const short MAX_CHANNEL = 10;

	class Client
	{
		public NetworkStream m_stream;
		public int m_nAccountUID = -1;
		public string m_strNick = string.Empty;
		public short m_sChannel = -1;
		public int m_nGuildUID = -1;
	}

	readonly int m_nPort;
	readonly List<Client> m_listClient = new List<Client>();

	public ChatServer(int nPort)
	{
		m_nPort = nPort;
	}

	public void Start()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, m_nPort);
		listener.Start();
		Thread th = new Thread(() =>
		{
			while (true)
			{
				TcpClient tcp = listener.AcceptTcpClient();
				Thread thClient = new Thread(() => Serve(tcp));
				thClient.IsBackground = true;
				thClient.Start();
			}
		});
		th.IsBackground = true;
		th.Start();
	}

	void Serve(TcpClient tcp)
	{
		Client client = new Client();
		client.m_stream = tcp.GetStream();
		try
		{
			NetFrame req;
			while ((req = NetFrame.Read(client.m_stream)) != null)
			{
				lock (m_listClient)
				{
					Handle(client, req);
				}
			}
		}
		catch (Exception e)
		{
			Program.Log("[chat] uid " + client.m_nAccountUID + " connection failed: " + e.Message);
		}
		lock (m_listClient)
		{
			m_listClient.Remove(client);
		}
		tcp.Close();
		Program.Log("[chat] uid " + client.m_nAccountUID + " left");
	}

	void Handle(Client client, NetFrame req)
	{
		JEventBuff ack = new JEventBuff();
		EEventID eAck = JEventAck.GetAckID(req.m_eID);
		Program.Log("[chat] " + req.m_eID + " uid " + req.m_nAccountUID);
		if (req.m_eID == EEventID.eCHS_Login_REQ)
		{
			if (req.m_nAccountUID < 0)
			{
				Send(client, eAck, JError.eFRET_FAILED, ack);
				return;
			}
			m_listClient.RemoveAll(c => c.m_nAccountUID == req.m_nAccountUID);
			m_listClient.Add(client);
			client.m_nAccountUID = req.m_nAccountUID;
			client.m_strNick = req.Get<string>();
			client.m_nGuildUID = req.Get<int>();
			client.m_sChannel = 1;
			Send(client, eAck, JError.eFRET_OK, ack.Put(client.m_sChannel).Put(MAX_CHANNEL));
			return;
		}
		if (!m_listClient.Contains(client))
		{
			Send(client, eAck, JError.eFRET_FAILED, ack);
			return;
		}
		switch (req.m_eID)
		{
		case EEventID.eCHS_ChangeChannel_REQ:
			short sChannel = req.Get<short>();
			if (sChannel < 1 || sChannel > MAX_CHANNEL)
			{
				Send(client, eAck, JError.eFRET_FAILED, ack);
				return;
			}
			client.m_sChannel = sChannel;
			Send(client, eAck, JError.eFRET_OK, ack.Put(sChannel));
			return;
		case EEventID.eCHS_Chat_REQ:
			Relay(c => c.m_sChannel == client.m_sChannel, eAck, Line(client.m_nAccountUID, client.m_strNick, req.Get<string>()));
			return;
		case EEventID.eCHS_Guild_Chat_REQ:
			string strLine = req.Get<string>();
			int nGuildUID = req.Get<int>();
			if (nGuildUID >= 0)
			{
				Relay(c => c.m_nGuildUID == nGuildUID, eAck, Line(client.m_nAccountUID, client.m_strNick, strLine));
			}
			return;
		case EEventID.eCHS_Change_NICK_REQ:
			client.m_strNick = req.Get<string>();
			Send(client, eAck, JError.eFRET_OK, ack);
			return;
		case EEventID.eCHS_Guild_Chat_Join_REQ:
			int nJoinUID = req.Get<int>();
			int nJoinGuild = req.Get<int>();
			m_listClient.FindAll(c => c.m_nAccountUID == nJoinUID).ForEach(c => c.m_nGuildUID = nJoinGuild);
			Send(client, eAck, JError.eFRET_OK, ack);
			return;
		case EEventID.eCHS_Guild_Chat_Withdrawal_REQ:
			int nLeaveUID = req.Get<int>();
			int nLeaveGuild = req.Get<int>();
			Relay(c => c.m_nGuildUID == nLeaveGuild || c.m_nAccountUID == nLeaveUID, eAck, new JEventBuff().Put(nLeaveUID));
			m_listClient.FindAll(c => c.m_nAccountUID == nLeaveUID).ForEach(c => c.m_nGuildUID = -1);
			return;
		case EEventID.eCHS_Guild_Chat_Breakup_REQ:
			int nBreakGuild = req.Get<int>();
			Relay(c => c.m_nGuildUID == nBreakGuild, eAck, new JEventBuff());
			m_listClient.FindAll(c => c.m_nGuildUID == nBreakGuild).ForEach(c => c.m_nGuildUID = -1);
			return;
		}
		Send(client, eAck, JError.eFRET_FAILED, ack);
	}

	static JEventBuff Line(int nAccountUID, string strNick, string strText)
	{
		return new JEventBuff().Put(nAccountUID).Put(strNick).Put(strText);
	}

	void Relay(Predicate<Client> match, EEventID eAck, JEventBuff payload)
	{
		foreach (Client c in m_listClient.FindAll(match))
		{
			Send(c, eAck, JError.eFRET_OK, payload);
		}
	}

	static void Send(Client client, EEventID eAck, JError eError, JEventBuff payload)
	{
		try
		{
			NetFrame.WriteReply(client.m_stream, eAck, eError, payload);
			Program.Log("[chat]   -> uid " + client.m_nAccountUID + " " + eAck + " " + eError);
		}
		catch (Exception e)
		{
			Program.Log("[chat]   -> uid " + client.m_nAccountUID + " " + eAck + " not sent: " + e.Message);
		}
	}
}
