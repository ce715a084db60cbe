// Stand-in for the game's servers: starts the game server, the chat server and the web files on
// 127.0.0.1. Ports: --game/--chat/--http <port> on the command line, else env GAME_SERVER_PORT,
// GAME_CHAT_PORT, GAME_HTTP_PORT, else 9000, 9001, 8080. Game tables come from the game's
// src/Resources/Dict (env GAME_RESOURCES, as for the engine stand-in).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

static class Program
{
	static readonly object s_lockLog = new object();

	static int Main(string[] args)
	{
		int nGamePort = Setting(args, "--game", "GAME_SERVER_PORT", 9000);
		int nChatPort = Setting(args, "--chat", "GAME_CHAT_PORT", 9001);
		int nHttpPort = Setting(args, "--http", "GAME_HTTP_PORT", 8080);

		ChatServer chat = new ChatServer(nChatPort);
		GameServer game = new GameServer(nGamePort);
		WebServer web = new WebServer(nHttpPort, nGamePort, nChatPort);
		chat.Start();
		game.Start();
		web.Start();
		Log("stand-in servers up: game 127.0.0.1:" + nGamePort + ", chat 127.0.0.1:" + nChatPort + ", http 127.0.0.1:" + nHttpPort);
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	static int Setting(string[] args, string strOption, string strEnv, int nDefault)
	{
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == strOption)
			{
				return int.Parse(args[i + 1]);
			}
		}
		string strValue = Environment.GetEnvironmentVariable(strEnv);
		return string.IsNullOrEmpty(strValue) ? nDefault : int.Parse(strValue);
	}

	public static void Listen(int nPort, Action<TcpClient> serve)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, nPort);
		listener.Start();
		Thread th = new Thread(() =>
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				ThreadPool.QueueUserWorkItem(_ => serve(client));
			}
		});
		th.IsBackground = true;
		th.Start();
	}

	public static void Log(string strText)
	{
		lock (s_lockLog)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + strText);
		}
	}
}
