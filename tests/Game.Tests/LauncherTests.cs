// The launcher against the stand-in's version file (maintenance and update stop it before
// Login), and Info.InitCore's branches.
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class LauncherTests
{
	[Fact]
	public void Maintenance_and_a_newer_version_stop_the_launcher_before_Login()
	{
		// A touch after the message quits; after the update message it opens the store link first.
		using (GameRun run = new GameRun("GAME_SERVER_OFF=Back at 12:00."))
		{
			string strOut = run.Play("screen", "click BundleHelper/msg");
			Assert.Contains("msg  \"Back at 12:00.\"", strOut);
			Assert.Contains("== screen: Launcher", strOut);
			Assert.Contains("Application.Quit", strOut);
			Assert.DoesNotContain("Application.OpenURL", strOut);
		}
		using (GameRun run = new GameRun("GAME_APP_VER=" + (Info.APPLICATION_VERSION + 1)))
		{
			string strOut = run.Play("screen", "click BundleHelper/msg");
			Assert.Contains("msg  \"A new version is out.", strOut);
			Assert.Contains("== screen: Launcher", strOut);
			Assert.Contains("Application.OpenURL: " + BundleHelper.GetReviewPath() + "\nApplication.Quit", strOut);
		}
	}

	static string Core(string strAppVer, string strServerOff, string strServers)
	{
		return "AppVer<" + strAppVer + ">Link_playstore<market://details?id=x>PackVolume<3>PackPath<http://127.0.0.1/pack/>ServerOff<"
			+ strServerOff + ">" + strServers;
	}

	static bool InitCore(string str, out string strDescription)
	{
		Info._bRepairServer = false;
		Info._strLinkweb = string.Empty;
		Info._dictChatServers.Clear();
		return Info.InitCore(str, out strDescription);
	}

	[Fact]
	public void InitCore_reads_maintenance_update_worlds_and_a_bare_host()
	{
		PlayerLoop.Init(ResDir());
		BundleHelperStr.m_strData = new StringsMono();
		BundleHelperStr.m_strData.Init();
		string strVer = Info.APPLICATION_VERSION.ToString();
		string strTwo = "NumServer<2>RecommendServer<2>Server<1:127.0.0.1:9000>Server<2:127.0.0.2:9002>NumChatServer<2>ChatServer<1:127.0.0.1:9001>ChatServer<2:127.0.0.2:9003>";
		string strDesc;

		// Maintenance text wins over the update link and is the message.
		Assert.False(InitCore(Core((Info.APPLICATION_VERSION + 1).ToString(), "Closed", strTwo), out strDesc));
		Assert.True(Info._bRepairServer);
		Assert.Equal("Closed", strDesc);
		Assert.Equal(string.Empty, Info._strLinkweb);

		// An older app gets the store link and no server list.
		Assert.False(InitCore(Core((Info.APPLICATION_VERSION + 1).ToString(), "", strTwo), out strDesc));
		Assert.False(Info._bRepairServer);
		Assert.Equal("market://details?id=x", Info._strLinkweb);

		// Several worlds, each with its game and chat server.
		Assert.True(InitCore(Core(strVer, "", strTwo), out strDesc));
		Assert.Equal(3, Info._nVolPack);
		Assert.Equal("http://127.0.0.1/pack/", Info._strPathPack);
		Assert.Equal(2, Info._byRecommendServerUID);
		Assert.Equal(new byte[] { 1, 2 }, Info._dictServers.Keys);
		Assert.Equal("127.0.0.2", Info._dictServers[2][0].ip);
		Assert.Equal(9002, Info._dictServers[2][0].port);
		Assert.Equal(9003, Info._dictChatServers[2].port);

		// An app newer than the server's reads the QA keys in place of PackVolume, Server and ChatServer.
		string strOne = "NumServer<1>RecommendServer<1>Server<1:127.0.0.1:9000>QArver<1:127.0.0.3:9004>NumChatServer<1>ChatServer<1:127.0.0.1:9001>QAatServer<1:127.0.0.3:9005>";
		Assert.True(InitCore(Core((Info.APPLICATION_VERSION - 1).ToString(), "", strOne).Replace("PackPath<", "QAckVolume<4>PackPath<"), out strDesc));
		Assert.Equal(4, Info._nVolPack);
		Assert.Equal(9004, Info._dictServers[1][0].port);
		Assert.Equal(9005, Info._dictChatServers[1].port);

		// A bare host is world 1 on port 9995 when it is the only server, and refused among several.
		Assert.True(InitCore(Core(strVer, "", "NumServer<1>RecommendServer<1>Server<10.0.0.5>NumChatServer<1>ChatServer<1:10.0.0.5:9001>"), out strDesc));
		Assert.Equal(new byte[] { 1 }, Info._dictServers.Keys);
		Assert.Equal("10.0.0.5", Info._dictServers[1][0].ip);
		Assert.Equal(9995, Info._dictServers[1][0].port);
		Assert.False(InitCore(Core(strVer, "", strTwo.Replace("Server<2:127.0.0.2:9002>", "Server<host2>")), out strDesc));
		Assert.Equal(BundleHelperStr.GetSTR("UI0406"), strDesc);
	}

	static string ResDir([CallerFilePath] string strFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strFile), "..", "..", "src", "Resources"));
	}
}
