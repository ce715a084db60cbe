// Stand-in for the game's web files, plain HTTP/1.1 GET on 127.0.0.1: the version file the launcher
// and CheckVersion read at BundleHelper.GetCorePath() (AppVer: env GAME_APP_VER, else
// Info.APPLICATION_VERSION; the store link; PackVolume, PackPath; ServerOff: env GAME_SERVER_OFF, else
// empty; env GAME_WORLDS worlds (1), each with a game and a chat server at 127.0.0.1; the QA keys that
// an app newer than AppVer reads in their place), the pack list
// Pack_<vol>/Android_CRC.txt ("name,crc" lines) and the placeholder packs it names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

class WebServer
{
	const int PACK_VOLUME = 1;
	static readonly string[] s_arPack = { "base" };

	readonly int m_nPort;
	readonly Dictionary<string, byte[]> m_dictFile = new Dictionary<string, byte[]>();

	public WebServer(int nPort, int nGamePort, int nChatPort)
	{
		m_nPort = nPort;
		string strPackPath = "/pack/";
		string strCore = new Uri(BundleHelper.GetCorePath()).AbsolutePath;
		string[] arDir = strCore.Trim('/').Split('/');
		string strVersionFile = strCore + arDir[arDir.Length - 1] + ".txt";
		string strAppVer = Environment.GetEnvironmentVariable("GAME_APP_VER");
		string strWorlds = Environment.GetEnvironmentVariable("GAME_WORLDS");
		int nWorlds = string.IsNullOrEmpty(strWorlds) ? 1 : int.Parse(strWorlds);
		StringBuilder sbServer = new StringBuilder();
		StringBuilder sbChat = new StringBuilder();
		// An app newer than AppVer reads the QA keys in place of Server and ChatServer: the same servers.
		foreach (string strKey in new[] { "Server", "QArver" })
			for (int i = 1; i <= nWorlds; i++)
				sbServer.Append(strKey + "<" + i + ":127.0.0.1:" + nGamePort + ">");
		foreach (string strKey in new[] { "ChatServer", "QAatServer" })
			for (int i = 1; i <= nWorlds; i++)
				sbChat.Append(strKey + "<" + i + ":127.0.0.1:" + nChatPort + ">");
		string strVersion = "AppVer<" + (string.IsNullOrEmpty(strAppVer) ? Info.APPLICATION_VERSION.ToString() : strAppVer)
			+ ">Link_" + BundleHelper.GetStoreFullName() + "<" + BundleHelper.GetReviewPath()
			+ ">PackVolume<" + PACK_VOLUME + ">QAckVolume<" + PACK_VOLUME + ">PackPath<http://127.0.0.1:" + nPort + strPackPath
			+ ">ServerOff<" + Environment.GetEnvironmentVariable("GAME_SERVER_OFF") + ">NumServer<" + nWorlds + ">RecommendServer<1>" + sbServer
			+ "NumChatServer<" + nWorlds + ">" + sbChat;
		m_dictFile[strVersionFile] = Encoding.UTF8.GetBytes(strVersion);

		string strPackDir = strPackPath + "Pack_" + PACK_VOLUME + "/";
		List<string> listCRC = new List<string>();
		foreach (string strPack in s_arPack)
		{
			byte[] byPack = Encoding.UTF8.GetBytes("placeholder pack " + strPack + " of the stand-in web server");
			m_dictFile[strPackDir + strPack] = byPack;
			listCRC.Add(strPack + "," + Crc32(byPack));
		}
		m_dictFile[strPackDir + "Android_CRC.txt"] = Encoding.UTF8.GetBytes(string.Join("\n", listCRC) + "\n");
	}

	static uint Crc32(byte[] byData)
	{
		uint uCrc = 0xFFFFFFFF;
		foreach (byte by in byData)
		{
			uCrc ^= by;
			for (int i = 0; i < 8; i++)
			{
				uCrc = (uCrc & 1) != 0 ? (uCrc >> 1) ^ 0xEDB88320 : uCrc >> 1;
			}
		}
		return ~uCrc;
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
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string strRequest = reader.ReadLine() ?? string.Empty;
				for (string strHeader = reader.ReadLine(); !string.IsNullOrEmpty(strHeader); strHeader = reader.ReadLine())
				{
				}
				string[] arPart = strRequest.Split(' ');
				string strPath = arPart.Length > 1 ? Uri.UnescapeDataString(arPart[1].Split('?')[0]) : string.Empty;
				byte[] byBody = null;
				bool bFound = arPart[0] == "GET" && m_dictFile.TryGetValue(strPath, out byBody);
				if (!bFound)
				{
					byBody = Encoding.UTF8.GetBytes("not found");
				}
				string strHead = "HTTP/1.1 " + (bFound ? "200 OK" : "404 Not Found") + "\r\nContent-Type: " + (strPath.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream")
					+ "\r\nContent-Length: " + byBody.Length + "\r\nConnection: close\r\n\r\n";
				byte[] byHead = Encoding.ASCII.GetBytes(strHead);
				stream.Write(byHead, 0, byHead.Length);
				stream.Write(byBody, 0, byBody.Length);
				Program.Log("[http] " + strRequest + " -> " + (bFound ? 200 : 404));
			}
			catch (Exception e)
			{
				Program.Log("[http] failed: " + e.Message);
			}
		}
	}
}
