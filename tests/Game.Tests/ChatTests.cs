// Lines through JChatNetClient and the stand-in chat server (GameServer's ChatServer, started
// in this process on a free port). A second user ("Bob") is a raw socket speaking the same frames.
// The job itself: under the player, from Home, change channel and send a line from the chat box.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JClass;
using JEvtSys;
using JNetSys;
using UtilSys;
using Xunit;

public class ChatTests : IDisposable
{
	/// <summary>
	/// These are the account UIDs of the two users. BOB is also written into the header of every
	/// frame that Bob sends.
	/// </summary>
	const int ALICE = 1001, BOB = 2002;
	/// <summary>
	/// Tests replace the global account, so the one found at construction is put back in Dispose.
	/// </summary>
	readonly JAccountInfo m_oldAccount = Info.jAccountInfo;
	TcpClient m_tcpBob;
	NetworkStream m_bob;

	void LoginAliceAndBob()
	{
		// Binding port 0 lets the system pick a free port. The listener is stopped at once so that
		// the chat server can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// The server type is resolved by name from the GameServer assembly; the port is passed to
		// its constructor and then Start is invoked.
		object server = Activator.CreateInstance(Type.GetType("ChatServer, GameServer"), nPort);
		server.GetType().GetMethod("Start").Invoke(server, null);

		Info.jAccountInfo = new JAccountInfo { m_nAccountUID = ALICE, m_strNick = "Alice" };
		Info.listChatContent.Clear();
		JChatNetClient.Obj.SetServerIPPort("127.0.0.1", nPort);
		JChatNetClient.Obj.Login_REQ(ALICE);
		// The channel only changes once Dispatch runs the login reply, so the test waits here and
		// then expects Alice in channel 1 of 10.
		WaitFor(() => JChatNetClient.Obj.GetJoinChannel() == 1);
		Assert.Equal(1, Info.sCurChatChannel);
		Assert.Equal(10, Info.sMaxChatChannel);

		m_tcpBob = new TcpClient("127.0.0.1", nPort);
		m_bob = m_tcpBob.GetStream();
		m_bob.ReadTimeout = 10000;
		BobSend(EEventID.eCHS_Login_REQ, new JEventBuff().Put("Bob").Put(-1));
		JEventBuff jAck = BobRead(EEventID.eCHS_Login_ACK);
		short sChannel = 0;
		jAck.Get(ref sChannel);
		Assert.Equal(1, sChannel);
	}

	public void Dispose()
	{
		m_tcpBob?.Dispose();
		JChatNetClient.Obj.SocketClose();
		Info.jAccountInfo = m_oldAccount;
		Info.listChatContent.Clear();
	}

	/// <summary>
	/// This polls every 10 ms and calls Dispatch first, so that replies are handled on the test
	/// thread. It fails the test after 10 seconds.
	/// </summary>
	static void WaitFor(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (true)
		{
			JChatNetClient.Obj.Dispatch();
			if (done())
				return;
			Assert.True(sw.ElapsedMilliseconds < 10000, "timed out");
			Thread.Sleep(10);
		}
	}

	static bool HasLine(Info.ChatFrom eFrom, string strText)
	{
		return Info.listChatContent.Exists(c => c.from == eFrom && c.text == strText);
	}

	void BobSend(EEventID eID, JEventBuff jPayload)
	{
		// A frame holds the event id as a short, the sender UID, a zero short and the payload
		// bytes, all encrypted. The length prefix counts its own two bytes, so a 30-byte body is
		// sent with a prefix of 32.
		JEventBuff jBuff = new JEventBuff().Put((short)eID).Put(BOB).Put((short)0).Put(jPayload.m_listBuff);
		byte[] byBody = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
		m_bob.Write(BitConverter.GetBytes((short)(byBody.Length + 2)));
		m_bob.Write(byBody);
	}

	// Reads Bob's next frame, which must be eAck with success; returns its payload.
	JEventBuff BobRead(EEventID eAck)
	{
		byte[] byLen = new byte[2];
		m_bob.ReadExactly(byLen);
		// The two prefix bytes are subtracted to get the size of the encrypted body that follows.
		byte[] byBody = new byte[BitConverter.ToInt16(byLen) - 2];
		m_bob.ReadExactly(byBody);
		JUtil.DecryptData(byBody, out byte[] byPlain);
		short sID = 0, sError = -1;
		Dictionary<short, byte> dictAch = new Dictionary<short, byte>();
		List<byte> listPayload = new List<byte>();
		// A reply holds the id, the error code, a short-to-byte dictionary and the payload, read
		// in that order.
		new JEventBuff(byPlain).Get(ref sID).Get(ref sError).Get(ref dictAch).Get(ref listPayload);
		Assert.Equal(eAck, (EEventID)sID);
		Assert.Equal(JError.eFRET_OK, (JError)sError);
		return new JEventBuff(listPayload.ToArray());
	}

	[Fact]
	public void A_line_is_relayed_to_the_channel_and_comes_back_into_the_chat_list()
	{
		LoginAliceAndBob();
		JChatNetClient.Obj.Chat_REQ("hello");
		WaitFor(() => HasLine(Info.ChatFrom.Echo, "Alice : hello"));
		int nUID = 0;
		string strNick = null, strText = null;
		BobRead(EEventID.eCHS_Chat_ACK).Get(ref nUID).Get(ref strNick).Get(ref strText);
		// Bob receives Alice's line with her UID and nick, which shows that the server relays the
		// line to everyone in the channel.
		Assert.Equal((ALICE, "Alice", "hello"), (nUID, strNick, strText));

		BobSend(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("hi"));
		WaitFor(() => HasLine(Info.ChatFrom.Others, "Bob : hi"));
		// The list holds Alice's own echo and Bob's line, and nothing else.
		Assert.Equal(2, Info.listChatContent.Count);
	}

	[Fact]
	public void After_a_channel_change_lines_of_the_old_channel_no_longer_arrive()
	{
		LoginAliceAndBob();
		BobSend(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("before"));
		WaitFor(() => HasLine(Info.ChatFrom.Others, "Bob : before"));

		JChatNetClient.Obj.ChangeChannel_REQ(2);
		WaitFor(() => JChatNetClient.Obj.GetJoinChannel() == 2);
		Assert.Equal(2, Info.sCurChatChannel);
		// Joining the new channel empties the chat list.
		Assert.Empty(Info.listChatContent);

		// Bob's first line goes out while he is still in channel 1. Only the line sent after his
		// own change reaches Alice, which is why exactly one entry is expected.
		BobSend(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("old channel"));
		BobSend(EEventID.eCHS_ChangeChannel_REQ, new JEventBuff().Put((short)2));
		BobSend(EEventID.eCHS_Chat_REQ, new JEventBuff().Put("new channel"));
		WaitFor(() => HasLine(Info.ChatFrom.Others, "Bob : new channel"));
		Assert.Single(Info.listChatContent);

		// A refused change (channel 0, which the popup's check lets through) keeps the channel.
		JChatNetClient.Obj.ChangeChannel_REQ(0);
		// The test waits for the echo of a later line before checking the channel, which gives the
		// reply to the refused change time to be handled first.
		JChatNetClient.Obj.Chat_REQ("still here");
		WaitFor(() => HasLine(Info.ChatFrom.Echo, "Alice : still here"));
		Assert.Equal(2, JChatNetClient.Obj.GetJoinChannel());
		Assert.Equal(2, Info.sCurChatChannel);
	}

	[Fact]
	public void Under_the_player_a_line_sent_after_a_channel_change_shows_in_the_chat_box()
	{
		using (GameRun run = new GameRun())
		{
			// The player opens the chat box and the channel popup, enters channel 3, applies it,
			// then types and sends a line before dumping the screen.
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key popup_open PopupChatLargeBox",
				"key popup_open PopupChangeChatChannel", "type PopupChangeChatChannel/ChatInput/Input 3",
				"key change_chat_channel", "type PopupChatLargeBox/ChatInput/Input hello all",
				"click PopupChatLargeBox/ChatInput/BtnSend", "screen" }).ToArray());
			Assert.Contains("== screen: Home (top: PopupChatLargeBox)", strOut);
			Assert.Contains("Channel  \"3\"", strOut);
			// A chat line is shown as an [hh:mm] timestamp, the nick, then the text, ending in a
			// literal \n inside the label text.
			Assert.Matches(@"ChatList  ""\[\d\d:\d\d\] " + GameRun.ToHomeNick + @" : hello all\\n""", strOut);
		}
	}
}
