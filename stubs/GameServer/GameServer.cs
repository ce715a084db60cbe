// Stand-in for the game server: one TCP connection per request, the client's own frames (int16
// length + JUtil.EncryptData(event id int16, account uid int32, auth code int16, payload)), one reply
// per request (int16 length + encrypted(ack id int16, error int16, achievement dictionary, payload)).
// Each request id has a handler (GameServer.*.cs, by topic) that reads the request payload and writes
// the reply payload the client's ACK handler reads, from the request and the sender's account (accounts
// are kept by login id, a request's account is found by its uid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using JEvtSys;
using UtilSys;

/// <summary>A decoded frame of the client: header and payload.</summary>
class NetFrame
{
	public EEventID m_eID;
	public int m_nAccountUID;
	public short m_sAuthCode;
	public JEventBuff m_jBuff;

	public T Get<T>()
	{
		T value = default(T);
		m_jBuff.Get(ref value);
		return value;
	}

	/// <summary>Reads one request frame; null when the peer closed the connection.</summary>
	public static NetFrame Read(Stream stream)
	{
		byte[] byLength = ReadAll(stream, 2);
		if (byLength == null)
		{
			return null;
		}
		byte[] byBody = ReadAll(stream, BitConverter.ToInt16(byLength, 0) - 2);
		if (byBody == null)
		{
			return null;
		}
		byte[] byPlain;
		JUtil.DecryptData(byBody, out byPlain);
		JEventBuff jBuff = new JEventBuff(byPlain);
		short sID = 0;
		NetFrame frame = new NetFrame();
		List<byte> listPayload = new List<byte>();
		jBuff.Get(ref sID).Get(ref frame.m_nAccountUID).Get(ref frame.m_sAuthCode).Get(ref listPayload);
		frame.m_eID = (EEventID)sID;
		frame.m_jBuff = new JEventBuff(listPayload.ToArray());
		return frame;
	}

	static byte[] ReadAll(Stream stream, int nLength)
	{
		byte[] byBuff = new byte[Math.Max(nLength, 0)];
		int nRead = 0;
		while (nRead < byBuff.Length)
		{
			int n = stream.Read(byBuff, nRead, byBuff.Length - nRead);
			if (n <= 0)
			{
				return null;
			}
			nRead += n;
		}
		return byBuff;
	}

	public static void WriteReply(Stream stream, EEventID eAckID, JError eError, JEventBuff jPayload, Dictionary<short, byte> dictAchCom = null)
	{
		JEventBuff jBuff = new JEventBuff();
		jBuff.Put((short)eAckID).Put((short)eError).Put(dictAchCom ?? new Dictionary<short, byte>()).Put(jPayload.m_listBuff);
		byte[] byBody = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
		if (byBody.Length + 2 > short.MaxValue)
		{
			throw new InvalidOperationException("reply too long for the int16 frame length: " + byBody.Length);
		}
		List<byte> listFrame = new List<byte>(BitConverter.GetBytes((short)(byBody.Length + 2)));
		listFrame.AddRange(byBody);
		stream.Write(listFrame.ToArray(), 0, listFrame.Count);
		stream.Flush();
	}
}

partial class GameServer
{
	delegate JError Handler(NetFrame req, JEventBuff ack);

	readonly int m_nPort;
	readonly Dictionary<EEventID, Handler> m_dictHandler = new Dictionary<EEventID, Handler>();
	readonly HashSet<EEventID> m_setNoLogin = new HashSet<EEventID>();
	readonly object m_lockAccount = new object();
	readonly Dictionary<string, Account> m_dictAcc = new Dictionary<string, Account>();
	Account m_acc;

	public GameServer(int nPort)
	{
		m_nPort = nPort;
		RegisterLogin();
		RegisterUnit();
		RegisterDungeon();
		RegisterShop();
		RegisterSocial();
	}

	void On(EEventID eReqID, Handler handler)
	{
		m_dictHandler.Add(eReqID, handler);
	}

	public void Start()
	{
		Program.Listen(m_nPort, Serve);
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				NetFrame req = NetFrame.Read(stream);
				if (req == null)
				{
					return;
				}
				EEventID eAckID = JEventAck.GetAckID(req.m_eID);
				JEventBuff ack = new JEventBuff();
				Dictionary<short, byte> dictAchCom = new Dictionary<short, byte>();
				JError eError = Answer(req, ack, dictAchCom);
				if (eAckID == EEventID.eDefault)
				{
					Program.Log("[game] " + req.m_eID + " uid " + req.m_nAccountUID + ": no reply id, not answered");
					return;
				}
				if (eError != JError.eFRET_SUCCESS)
				{
					ack = new JEventBuff();
				}
				NetFrame.WriteReply(stream, eAckID, eError, ack, dictAchCom);
				Program.Log("[game] " + req.m_eID + " uid " + req.m_nAccountUID + " -> " + eAckID + " " + eError + " (" + ack.m_listBuff.Count + " bytes)");
			}
			catch (Exception e)
			{
				Program.Log("[game] connection failed: " + e.Message);
			}
		}
	}

	/// <summary>Runs the request's handler; dictAchCom gets the achievement steps (id, step) that the request completed.</summary>
	JError Answer(NetFrame req, JEventBuff ack, Dictionary<short, byte> dictAchCom)
	{
		Handler handler;
		if (!m_dictHandler.TryGetValue(req.m_eID, out handler))
		{
			Program.Log("[game] " + req.m_eID + " has no handler");
			return JError.eFRET_FAILED;
		}
		lock (m_lockAccount)
		{
			if (!m_setNoLogin.Contains(req.m_eID)
				&& ((m_acc = AccountOf(req.m_nAccountUID)) == null || req.m_sAuthCode != (short)m_acc.m_jInfo.m_sAuthCode))
			{
				return JError.eFRET_WRONG_AUTH_CODE;
			}
			try
			{
				Dictionary<short, byte> dictBefore = m_setNoLogin.Contains(req.m_eID) ? null : m_acc.AchieveSteps();
				JError eError = handler(req, ack);
				if (dictBefore != null && m_acc != null && eError == JError.eFRET_OK)
				{
					foreach (KeyValuePair<short, byte> pair in m_acc.AchieveSteps())
					{
						byte byBefore;
						if (!dictBefore.TryGetValue(pair.Key, out byBefore) || byBefore < pair.Value)
						{
							dictAchCom[pair.Key] = pair.Value;
						}
					}
				}
				return eError;
			}
			catch (Exception e)
			{
				Program.Log("[game] " + req.m_eID + " failed: " + e);
				return JError.eFRET_FAILED;
			}
		}
	}

	Account AccountOf(int nAccountUID)
	{
		foreach (Account acc in m_dictAcc.Values)
		{
			if (acc.m_jInfo.m_nAccountUID == nAccountUID)
			{
				return acc;
			}
		}
		return null;
	}

	static JError Fail(string strWhy)
	{
		Program.Log("[game]   refused: " + strWhy);
		return JError.eFRET_FAILED;
	}
}
