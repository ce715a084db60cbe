// Runs the game as start.sh does: the stand-in servers (GameServer) and the player (UnityPlayer), each in
// its own process, on free ports of 127.0.0.1 and with a data folder of its own. Play() runs the player
// over a list of commands and returns what it printed; one GameRun keeps its server (and account) and
// its data folder (PlayerPrefs) across several Play() calls, as a user's restarts would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

sealed class GameRun : IDisposable
{
	static readonly string s_binDir = AppContext.BaseDirectory;

	Process m_server;
	readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	int m_nGamePort, m_nChatPort, m_nHttpPort;
	public string serverLog = "";
	/// <summary>Settings of the players that Play() starts, e.g. "LC_ALL=de_DE.UTF-8" for a device's locale.</summary>
	public string[] playerSettings = new string[0];

	/// <summary>Player commands that take a NEW account from the title screen to Home with its page on top,
	/// as a user does: the login panel, join (ToHomeMail / ToHomePass), the newbie tutorial battle with its
	/// guided skill use, the nickname ToHomeNick, Home with its tutorial talk and tip, and the first notice.
	/// One use per GameRun (the mail and nick are then taken). The saved login then auto-logs in on a
	/// title touch in the next Play().</summary>
	public static readonly string[] ToHome =
	{
		"click LoginKAKAO/BtnLogin",
		"click LoginPanel/BtnJoin",
		"type PopupWeldatoJoin/Email " + ToHomeMail,
		"type PopupWeldatoJoin/Password " + ToHomePass,
		"type PopupWeldatoJoin/RePassword " + ToHomePass,
		"click PopupWeldatoJoin/BtnJoin",
		"wait 15",				// a skill charges: the tutorial's talk pauses the battle
		"escape",				// the talk gives way to the curtain over the charged skill
		"click hna1/skill1",	// the guided skill use
		"wait 60",				// the battle is won: the last talk of the newbie battle
		"escape",				// -> Intro
		"type PageIntro/NickPanel/UserID/Input " + ToHomeNick,
		"key create_nick",		// Home: the first Home tutorial's talk
		"escape",				// -> tip popup
		"escape",				// the tutorial ends; the first notice opens
		"escape",				// the notice closes
	};
	public const string ToHomeMail = "new@player.test", ToHomePass = "secret1", ToHomeNick = "Newbie";

	/// <summary>ToHome for another new account (a second user of the same server).</summary>
	public static string[] ToHomeAs(string strMail, string strNick)
	{
		return ToHome.Select(s => s.Replace(ToHomeMail, strMail).Replace(ToHomeNick, strNick)).ToArray();
	}

	/// <summary>Starts the servers; serverSettings ("GAME_SERVER_OFF=text", "GAME_APP_VER=120", "GAME_WORLDS=2")
	/// set what the stand-in's version file says.</summary>
	public GameRun(params string[] serverSettings)
	{
		Directory.CreateDirectory(m_dataDir);
		// Another socket may take a free port before the server binds it: the server then ends, and
		// starts again on new ports.
		do
		{
			m_nGamePort = FreePort();
			m_nChatPort = FreePort();
			m_nHttpPort = FreePort();
			m_server = Start("GameServer.dll", null, serverSettings);
			m_server.OutputDataReceived += (s, e) => { lock (this) serverLog += e.Data + "\n"; };
			m_server.BeginOutputReadLine();
		}
		while (!Listening());
	}

	bool Listening()
	{
		foreach (int nPort in new[] { m_nGamePort, m_nChatPort, m_nHttpPort })
			for (int i = 0; ; i++)
			{
				if (m_server.HasExited)
					return false;
				try { new TcpClient("127.0.0.1", nPort).Dispose(); break; }
				catch (SocketException) when (i < 600) { Thread.Sleep(100); }
			}
		return true;
	}

	public string Play(IEnumerable<string> commands)
	{
		return Play(commands.ToArray());
	}

	/// <summary>Starts the player, runs the commands (a "quit" is added) and returns its output.</summary>
	public string Play(params string[] commands)
	{
		string strFile = Path.Combine(m_dataDir, "commands.txt");
		File.WriteAllLines(strFile, commands);
		File.AppendAllText(strFile, "quit\n");
		Process player = Start("UnityPlayer.dll", strFile, playerSettings);
		string strOut = player.StandardOutput.ReadToEndAsync().Result;
		if (!player.WaitForExit(300000))
			player.Kill(true);
		return strOut;
	}

	Process Start(string strDll, string strArg, params string[] settings)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(s_binDir, strDll) + "\"" + (strArg == null ? "" : " \"" + strArg + "\""));
		info.RedirectStandardOutput = true;
		info.RedirectStandardInput = true;
		info.UseShellExecute = false;
		info.Environment["GAME_RESOURCES"] = ResourcesDir();
		info.Environment["GAME_DATA_DIR"] = m_dataDir;
		info.Environment["GAME_SERVER_PORT"] = m_nGamePort.ToString();
		info.Environment["GAME_CHAT_PORT"] = m_nChatPort.ToString();
		info.Environment["GAME_HTTP_PORT"] = m_nHttpPort.ToString();
		info.Environment["GAME_HOSTMAP"] = "203.0.113.10:80=127.0.0.1:" + m_nHttpPort;
		foreach (string strSetting in settings)
			info.Environment[strSetting.Substring(0, strSetting.IndexOf('='))] = strSetting.Substring(strSetting.IndexOf('=') + 1);
		return Process.Start(info);
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return nPort;
	}

	static string ResourcesDir([CallerFilePath] string strSource = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strSource), "..", "..", "src", "Resources"));
	}

	public void Dispose()
	{
		try { m_server.Kill(true); m_server.WaitForExit(5000); } catch (InvalidOperationException) { }
		try { Directory.Delete(m_dataDir, true); } catch (IOException) { }
	}
}
