// JNetClient's request frame read by a listener on 127.0.0.1, its reply read back by the
// client's Receive (whole, split, cut short) and dispatched; JEventBuff and JUtil round trips.
// JNetClient is internal and the Game build emits no InternalsVisibleTo, so it is reached by reflection.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using JClass;
using JEvtSys;
using UtilSys;
using Xunit;

public class ProtocolTests : IDisposable
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
	/// <summary>
	/// Looked up by name in the assembly that defines Info.
	/// </summary>
	static readonly Type s_tClient = typeof(Info).Assembly.GetType("JNetSys.JNetClient");
	/// <summary>
	/// Shared empty achievement dictionary for replies that add no achievements.
	/// </summary>
	static readonly Dictionary<short, byte> s_noAch = new Dictionary<short, byte>();
	// A client of its own, so requests that earlier in-process tests queued on JNetClient.Obj stay there.
	readonly object m_client = Activator.CreateInstance(s_tClient, true);
	/// <summary>
	/// Port 0 lets the system pick a free port, read back from LocalEndpoint after Start.
	/// </summary>
	readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// Kept for Dispose, since the constructor replaces Info.jAccountInfo.
	/// </summary>
	readonly JAccountInfo m_oldAccount = Info.jAccountInfo;

	public ProtocolTests()
	{
		m_listener.Start();
		Call("SetServerIPPort", "127.0.0.1", ((IPEndPoint)m_listener.LocalEndpoint).Port);
		// The account uid and auth code that each request frame must carry, checked in the first
		// test.
		Set("m_nAccountUID", 1234);
		Set("m_sAuthCode", (short)77);
		// Queue and achievement list start empty, so counts and Single checks see only this test's
		// replies.
		Queued().Clear();
		Info.m_listAchComList.Clear();
		Info.jAccountInfo = new JAccountInfo();
	}

	public void Dispose()
	{
		// The client shuts down before the listener stops.
		Call("Shutdown");
		m_listener.Stop();
		Info.jAccountInfo = m_oldAccount;
		Info.m_listAchComList.Clear();
	}

	void Set(string strField, object value)
	{
		s_tClient.GetField(strField, All).SetValue(m_client, value);
	}

	void Call(string strMethod, params object[] args)
	{
		// The overload is chosen from the arguments' runtime types: Call("StoryUpdate_REQ", 7)
		// looks for an Int32 parameter, while a (short) argument would look for Int16.
		s_tClient.GetMethod(strMethod, args.Select(a => a.GetType()).ToArray()).Invoke(m_client, args);
	}

	Queue<JEvent> Queued()
	{
		// The queue that replies are added to and that Dispatch drains.
		return (Queue<JEvent>)s_tClient.GetField("m_queReceiveEvt", All).GetValue(m_client);
	}

	// Takes the client's next connection and reads its request frame (decrypted body).
	(TcpClient, NetworkStream, JEventBuff) Accept()
	{
		Task<TcpClient> task = m_listener.AcceptTcpClientAsync();
		// Fails after 10 seconds instead of blocking if the request never comes.
		Assert.True(task.Wait(10000), "the client did not connect");
		TcpClient tcp = task.Result;
		tcp.NoDelay = true;
		NetworkStream stream = tcp.GetStream();
		stream.ReadTimeout = 10000;
		byte[] byLen = new byte[2];
		stream.ReadExactly(byLen);
		// The length prefix counts its own two bytes: a prefix of 50 means 48 body bytes follow.
		byte[] byBody = new byte[BitConverter.ToInt16(byLen) - 2];
		stream.ReadExactly(byBody);
		JUtil.DecryptData(byBody, out byte[] byPlain);
		return (tcp, stream, new JEventBuff(byPlain));
	}

	// A reply frame as the client expects it: int16 length counting itself, then the encrypted
	// ack id, error, achievement dictionary and payload.
	static byte[] Reply(EEventID eAck, JError eErr, Dictionary<short, byte> dictAch, JEventBuff jPayload)
	{
		// Field order: ack id, error, achievement dictionary, then the payload's raw bytes.
		JEventBuff jBuff = new JEventBuff().Put((short)eAck).Put((short)eErr).Put(dictAch).Put(jPayload.m_listBuff);
		byte[] byEnc = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
		// Prefix = encrypted length + 2, written with BitConverter's byte order, the same that
		// Accept reads with.
		return BitConverter.GetBytes((short)(byEnc.Length + 2)).Concat(byEnc).ToArray();
	}

	JEvent WaitQueued()
	{
		Stopwatch sw = Stopwatch.StartNew();
		// Polls every 10 ms for up to 10 seconds.
		while (Queued().Count == 0 && sw.ElapsedMilliseconds < 10000)
			Thread.Sleep(10);
		// Peek leaves the event queued, so Dispatch can still handle it; null means nothing
		// arrived in time.
		lock (Queued())
			return Queued().Count == 0 ? null : Queued().Peek();
	}

	[Fact]
	public void Request_frame_reaches_the_server_and_its_reply_is_queued_whole()
	{
		Call("StoryUpdate_REQ", 7);
		var (tcp, stream, jReq) = Accept();
		short sEvt = 0, sAuth = 0;
		int nUID = 0, nStory = 0;
		List<byte> listPayload = null;
		// Request body order: event id, account uid, auth code, then the payload bytes.
		jReq.Get(ref sEvt).Get(ref nUID).Get(ref sAuth).Get(ref listPayload);
		new JEventBuff(listPayload.ToArray()).Get(ref nStory);
		Assert.Equal((EEventID.eStoryUpdate_REQ, 1234, (short)77, 7), ((EEventID)sEvt, nUID, sAuth, nStory));

		// A FAILED reply still carries achievement 5 = 2, which must reach Info.m_listAchComList.
		stream.Write(Reply(EEventID.eStoryUpdate_ACK, JError.eFRET_FAILED, new Dictionary<short, byte> { { 5, 2 } }, new JEventBuff().Put(9)));
		JEvent jAck = WaitQueued();
		Assert.NotNull(jAck);
		int nValue = 0;
		jAck.Read().Get(ref nValue);
		Assert.Equal((EEventID.eStoryUpdate_ACK, JError.eFRET_FAILED, 9), (jAck.m_eEventID, jAck.m_eRetValue, nValue));
		Assert.Equal(new KeyValuePair<short, byte>(5, 2), Assert.Single(Info.m_listAchComList));
		tcp.Close();
	}

	[Fact]
	public void Reply_split_over_several_writes_is_read_whole_and_dispatched_to_its_handler()
	{
		Call("StoryUpdate_REQ", 3);
		var (tcp, stream, _) = Accept();
		// Longer than one 2048-byte read; the first write holds half the length prefix.
		byte[] byFrame = Reply(EEventID.eStoryUpdate_ACK, JError.eFRET_OK, s_noAch, new JEventBuff().Put(11).Put(new byte[3000]));
		// (offset, count) pairs: byte 0 alone, the next 1500 bytes, then the rest, together
		// covering the whole frame.
		foreach (int[] part in new[] { new[] { 0, 1 }, new[] { 1, 1500 }, new[] { 1501, byFrame.Length - 1501 } })
		{
			stream.Write(byFrame, part[0], part[1]);
			// The pauses make the parts arrive as separate reads.
			Thread.Sleep(20);
		}
		Assert.NotNull(WaitQueued());
		// Dispatch runs the handler, which stores the payload's 11 as the story history and
		// empties the queue.
		Call("Dispatch");
		Assert.Equal(11, Info.jAccountInfo.m_nStoryHistory);
		Assert.Empty(Queued());
		tcp.Close();
	}

	[Fact]
	public void Server_closing_early_queues_no_reply_and_the_client_keeps_serving()
	{
		// Cut 0 closes without a byte; cut 5 sends the two-byte prefix and three body bytes, then
		// closes.
		foreach (int nCut in new[] { 0, 5 })
		{
			Call("StoryUpdate_REQ", nCut);
			var (tcpCut, streamCut, _) = Accept();
			streamCut.Write(Reply(EEventID.eStoryUpdate_ACK, JError.eFRET_OK, s_noAch, new JEventBuff().Put(nCut)), 0, nCut);
			tcpCut.Close();
		}
		Call("StoryUpdate_REQ", 2);
		var (tcp, stream, _) = Accept();
		stream.Write(Reply(EEventID.eStoryUpdate_ACK, JError.eFRET_OK, s_noAch, new JEventBuff().Put(2)));
		int nValue = 0;
		WaitQueued().Read().Get(ref nValue);
		// Neither cut-short reply left an entry; only the full reply is queued.
		Assert.Single(Queued());
		Assert.Equal(2, nValue);
		tcp.Close();
	}

	[Fact]
	public void JEventBuff_round_trips_the_kinds_handlers_read()
	{
		JAccountInfo jAcc = new JAccountInfo { m_nAccountUID = 42, m_strNick = "Nick ü", m_nGold = 900 };
		jAcc.m_dictUnit.Add(7, new JUnitInfo { m_nUnitUID = 7, m_sUnitID = 101, m_fUpgFailBonus = 0.25f });
		jAcc.m_dictEvlStone.Add(JDict.EUnitAttr.eBLUE, 3);
		jAcc.m_dictDunState.Add(2, new List<byte> { 0, 1 });
		jAcc.m_jGuildInfo.m_nGuildUID = 5;
		List<JPVPUnitInfo> listPvp = new List<JPVPUnitInfo> { new JPVPUnitInfo { m_nUnitUID = 9, m_bLeader = true } };
		JEvent jEvt = new JEvent(EEventID.eAccountLogin_ACK);
		// Reads must come back in the write order: account, PVP list, error, string.
		jEvt.Write().Put(jAcc).Put(listPvp).Put(JError.eFRET_HACK_DETECTED).Put("end");

		JAccountInfo jOut = new JAccountInfo();
		List<JPVPUnitInfo> listOut = null;
		JError eErr = JError.eFRET_OK;
		string strEnd = null;
		jEvt.Read().Get(ref jOut).Get(ref listOut).Get(ref eErr).Get(ref strEnd);
		Assert.Equal((42, "Nick ü", 900, 5), (jOut.m_nAccountUID, jOut.m_strNick, (int)jOut.m_nGold, jOut.m_jGuildInfo.m_nGuildUID));
		Assert.Equal((101, 0.25f), ((int)jOut.m_dictUnit[7].m_sUnitID, jOut.m_dictUnit[7].m_fUpgFailBonus));
		Assert.Equal((short)3, jOut.m_dictEvlStone[JDict.EUnitAttr.eBLUE]);
		Assert.Equal(new byte[] { 0, 1 }, jOut.m_dictDunState[2]);
		Assert.Equal((9L, true), (Assert.Single(listOut).m_nUnitUID, listOut[0].m_bLeader));
		Assert.Equal((JError.eFRET_HACK_DETECTED, "end"), (eErr, strEnd));

		// Reading past the payload fails rather than making values up; Read(true) starts again.
		Assert.Throws<InvalidOperationException>(() => jEvt.Read().Get(ref strEnd));
		int nUID = 0;
		// The serialized account starts with its uid, so the restarted read gets 42.
		jEvt.Read(true).Get(ref nUID);
		Assert.Equal(42, nUID);
	}

	[Fact]
	public void EncryptString_round_trips_through_DecryptString()
	{
		foreach (string str in new[] { "player@example.com", "pässwörd 123", "" })
		{
			string strEnc = JUtil.EncryptString(str);
			// Non-empty text must change when encrypted; the empty string is exempt.
			Assert.True(str.Length == 0 || strEnc != str);
			Assert.Equal(str, JUtil.DecryptString(strEnc));
		}
		// Text that is not valid base64 decrypts to the empty string instead of throwing.
		Assert.Equal(string.Empty, JUtil.DecryptString("not base64!"));
	}
}
