// Load-test robot for RobotMgr: one guest account per robot ("robot<id>"), JNetClient's frames and one
// TCP connection per request; logs in, then (stress mode) repeats PVE start / finish. The static
// counters are what RobotMgr draws.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using JEvtSys;

namespace JNetSys
{
	public class HeavyPacket
	{
		public string name;
		public float time;
	}

	public class JNetRobot
	{
		/// <summary>
		/// numLoginned counts successful login replies. numBattle rises on each PVE start reply and
		/// falls on each finish reply, so it counts robots that are between start and finish.
		/// </summary>
		public static float numLoginned = 0;
		public static int numRecv = 0;
		public static float accRecvTime = 0;
		/// <summary>
		/// When set, the next reply to arrive zeroes accRecvTime and numRecv before adding its own
		/// time, so the average starts over; it is cleared under s_lockCount.
		/// </summary>
		public static bool invalideRecvTime = false;
		public static float numBattle = 0;
		/// <summary>
		/// AddHeavy replaces this list with a new one rather than editing it, so a reader holding
		/// the old reference keeps a complete list.
		/// </summary>
		public static List<HeavyPacket> heavy = new List<HeavyPacket>();
		public static int numSending = 0;

		/// <summary>
		/// InitGlobal must run before any robot is built, since the constructor reads s_fReliefTime
		/// and every request connects to s_ipEndPoint.
		/// </summary>
		protected static IPEndPoint s_ipEndPoint;
		protected static float s_fReliefTime;
		/// <summary>
		/// Locked by the constructor, since robots may be created from several threads and
		/// System.Random is not thread safe.
		/// </summary>
		protected static Random s_random = new Random();
		protected static object s_lockCount = new object();

		protected const int HEAVY_MAX = 7;
		/// <summary>
		/// Seconds a robot waits after the PVE start reply before sending finish.
		/// </summary>
		protected const float BATTLE_TIME = 5.0f;

		/// <summary>
		/// Update acts only in eWait, eReady and eBattle; eLogin, eStart and eFinish wait for a
		/// reply, and eDone stops the robot for good.
		/// </summary>
		protected enum EState { eWait, eLogin, eReady, eStart, eBattle, eFinish, eDone }

		public bool completeInjection = false;

		protected int m_nRobotID;
		/// <summary>
		/// Stays -1, with auth code 0, until the login reply fills both; the login request itself
		/// is framed with these values.
		/// </summary>
		protected int m_nAccountUID = -1;
		protected short m_sAuthCode = 0;
		protected short m_sDungeonID = -1;
		protected EState m_eState = EState.eWait;
		protected float m_fNextTime;
		protected bool m_bShutdown = false;
		/// <summary>
		/// Background request tasks enqueue replies and Update drains them; the queue itself serves
		/// as the lock.
		/// </summary>
		protected Queue<JEvent> m_queReceiveEvt = new Queue<JEvent>();

		public static void InitGlobal(string strServer, int nPort, float fReliefTime)
		{
			// IPAddress.Parse takes only a literal address and throws FormatException for a host
			// name.
			s_ipEndPoint = new IPEndPoint(IPAddress.Parse(strServer), nPort);
			s_fReliefTime = fReliefTime;
		}

		/// <summary>
		/// Robots start at a random moment within the relief time so the logins are spread out.
		/// </summary>
		public JNetRobot(int nRobotID)
		{
			m_nRobotID = nRobotID;
			lock (s_random)
			{
				// With a relief time of 10, the robot's first login lands anywhere from now to 10
				// s from now.
				m_fNextTime = UnityEngine.Time.realtimeSinceStartup + (float)s_random.NextDouble() * s_fReliefTime;
			}
		}

		public void Shutdown()
		{
			m_bShutdown = true;
		}

		public void Update()
		{
			if (m_bShutdown)
			{
				return;
			}
			// All pending replies are handled before the timer check, so a state change from a
			// reply is acted on in the same call.
			while (true)
			{
				JEvent jEvt;
				lock (m_queReceiveEvt)
				{
					if (m_queReceiveEvt.Count == 0)
					{
						break;
					}
					jEvt = m_queReceiveEvt.Dequeue();
				}
				OnReceive(jEvt);
			}

			float fNow = UnityEngine.Time.realtimeSinceStartup;
			// m_fNextTime moves only here in the constructor and on the start reply, so after a
			// finish reply the next start is sent on the very next Update.
			if (fNow < m_fNextTime)
			{
				return;
			}
			string strMail = "robot" + m_nRobotID;
			switch (m_eState)
			{
			case EState.eWait:
				// The state advances before the request goes out, so later Updates do not send it
				// again while the reply is pending.
				m_eState = EState.eLogin;
				Request(new JEvent(EEventID.eAccountLogin_REQ), jBuff => jBuff.Put(strMail).Put(strMail).Put(string.Empty).Put((byte)WeldatoLoginSystem.LOGIN_TYPE_GUEST)
					.Put(string.Empty).Put(strMail).Put(string.Empty).Put(string.Empty).Put(string.Empty));
				break;
			case EState.eReady:
				m_eState = EState.eStart;
				// Uses the dungeon progress read from the login reply.
				Request(new JEvent(EEventID.ePVEStart_REQ), jBuff => jBuff.Put(m_sDungeonID).Put((byte)0).Put(-1));
				break;
			case EState.eBattle:
				m_eState = EState.eFinish;
				Request(new JEvent(EEventID.ePVEFinish_REQ), jBuff => jBuff.Put(m_sDungeonID).Put(true).Put((byte)0).Put(false).Put(string.Empty));
				break;
			}
		}

		protected void OnReceive(JEvent jEvt)
		{
			// Any failed reply ends the robot in eDone; nothing is retried.
			if (jEvt.m_eRetValue != JError.eFRET_SUCCESS)
			{
				UnityEngine.Debug.LogError("Robot " + m_nRobotID + " " + jEvt.m_eEventID.ToString() + " : " + jEvt.m_eRetValue.ToString());
				m_eState = EState.eDone;
				return;
			}
			switch (jEvt.m_eEventID)
			{
			case EEventID.eAccountLogin_ACK:
				JClass.JAccountInfo jAccount = new JClass.JAccountInfo();
				jEvt.Read().Get(ref jAccount);
				m_nAccountUID = jAccount.m_nAccountUID;
				m_sAuthCode = (short)jAccount.m_sAuthCode;
				m_sDungeonID = jAccount.m_sDunProgressID;
				numLoginned++;
				// In injection mode the robot only logs in and then stops.
				if (RobotMgr.modeInjection)
				{
					completeInjection = true;
					m_eState = EState.eDone;
				}
				else
				{
					m_eState = EState.eReady;
				}
				break;
			case EEventID.ePVEStart_ACK:
				numBattle++;
				m_eState = EState.eBattle;
				m_fNextTime = UnityEngine.Time.realtimeSinceStartup + BATTLE_TIME;
				break;
			case EEventID.ePVEFinish_ACK:
				numBattle--;
				m_eState = EState.eReady;
				break;
			}
		}

		/// <summary>
		/// Sends one request on its own connection in the background and queues the reply for
		/// Update; the time from connect to reply feeds the receive counters. numSending counts the
		/// requests whose reply is not queued yet.
		/// </summary>
		protected void Request(JEvent jEvt, Action<JEventBuff> fnWrite)
		{
			// The payload, account UID and auth code are fixed now, so the background task sends
			// exactly what this robot held when it called Request.
			fnWrite(jEvt.Write());
			int nAccountUID = m_nAccountUID;
			short sAuthCode = m_sAuthCode;
			// Counted before Task.Run, so requests still waiting for a thread are included.
			Interlocked.Increment(ref numSending);
			Task.Run(() =>
			{
				Stopwatch watch = Stopwatch.StartNew();
				JEvent jReply = SendAndReceive(jEvt, nAccountUID, sAuthCode);
				// Measures connect, send and read together; a reply after 1.2 s adds 1.2 to
				// accRecvTime.
				float fTime = (float)watch.Elapsed.TotalSeconds;
				if (jReply == null)
				{
					UnityEngine.Debug.LogError("Robot " + m_nRobotID + " no reply to " + jEvt.m_eEventID.ToString());
					m_eState = EState.eDone;
					Interlocked.Decrement(ref numSending);
					return;
				}
				// s_lockCount guards accRecvTime, numRecv, invalideRecvTime and heavy together.
				lock (s_lockCount)
				{
					if (invalideRecvTime)
					{
						invalideRecvTime = false;
						accRecvTime = 0;
						numRecv = 0;
					}
					accRecvTime += fTime;
					numRecv++;
					AddHeavy(jEvt.m_eEventID.ToString(), fTime);
				}
				lock (m_queReceiveEvt)
				{
					m_queReceiveEvt.Enqueue(jReply);
				}
				Interlocked.Decrement(ref numSending);
			});
		}

		/// <summary>
		/// Keeps the slowest requests, slowest first.
		/// </summary>
		protected static void AddHeavy(string strName, float fTime)
		{
			// Copies, adds, sorts slowest first and cuts to HEAVY_MAX. With seven entries whose
			// fastest is 0.3 s, a new 0.5 s entry pushes out the 0.3 s one, while a new 0.1 s
			// entry sorts last and is dropped at once.
			List<HeavyPacket> listHeavy = new List<HeavyPacket>(heavy);
			HeavyPacket packet = new HeavyPacket();
			packet.name = strName;
			packet.time = fTime;
			listHeavy.Add(packet);
			listHeavy.Sort((a, b) => b.time.CompareTo(a.time));
			if (listHeavy.Count > HEAVY_MAX)
			{
				listHeavy.RemoveRange(HEAVY_MAX, listHeavy.Count - HEAVY_MAX);
			}
			heavy = listHeavy;
		}

		protected static JEvent SendAndReceive(JEvent jEvt, int nAccountUID, short sAuthCode)
		{
			try
			{
				// One connection per request; using closes it once the reply frame is read or an
				// error is thrown.
				using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
				{
					// 30 s limits on send and receive; a timeout throws, is caught below and
					// yields null, which ends the robot.
					socket.ReceiveTimeout = 30000;
					socket.SendTimeout = 30000;
					socket.Connect(s_ipEndPoint);
					socket.Send(JChatNetClient.MakeFrame(jEvt, nAccountUID, sAuthCode));
					return JChatNetClient.ReadFrame(socket);
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("Robot request " + jEvt.m_eEventID.ToString() + " : " + e.Message);
				return null;
			}
		}
	}
}
