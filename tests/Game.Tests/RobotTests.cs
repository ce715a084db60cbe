// Load-test robots: the Robot scene's RobotMgr reads setting/setting.txt and drives JNetSys.JNetRobot
// clients against the stand-in server (a GameRun process); each robot has its own account and battles.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using JNetSys;
using UnityEngine;
using Xunit;

public class RobotTests
{
	static string Res([CallerFilePath] string strFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strFile), "../../src/Resources"));
	}

	[Fact]
	public void Robots_log_in_to_their_own_accounts_and_finish_battles()
	{
		using (GameRun run = new GameRun())
		{
			int nPort = (int)typeof(GameRun).GetField("m_nGamePort", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(run);
			string strDir = Path.Combine(Path.GetTempPath(), "robot-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(strDir, "setting"));
			File.WriteAllText(Path.Combine(strDir, "setting", "setting.txt"), "Server<127.0.0.1>\nPort<" + nPort + ">\nMode<stress>\nStartID<7>\nNumRobot<3>\n");
			string strCwd = Environment.CurrentDirectory;
			Environment.CurrentDirectory = strDir;
			try
			{
				PlayerLoop.Init(Res());
				PlayerLoop.LoadFirstScene("Robot");
				PlayerLoop.Frame();
			}
			finally
			{
				Environment.CurrentDirectory = strCwd;
				Directory.Delete(strDir, true);
			}
			RobotMgr mgr = UnityEngine.Object.FindObjectOfType<RobotMgr>();
			float fMaxBattle = 0;
			// 13 s of game time (login, two battles of 5 s); the clock waits for the robots' replies, as the player's wait does.
			for (int i = 0; i < 390; i++)
			{
				PlayerLoop.Frame();
				fMaxBattle = Math.Max(fMaxBattle, JNetRobot.numBattle);
				for (int n = 0; n < 2000 && JNetRobot.numSending > 0; n++)
					Thread.Sleep(5);
			}
			Assert.Equal("Connected <i> 3</i>", mgr.transform.Find("NumRobot").GetComponent<UILabel>().text);
			Assert.StartsWith("Racing <i> ", mgr.transform.Find("Racing").GetComponent<UILabel>().text);
			Assert.Matches("^eP\\w+_REQ ", mgr.transform.Find("HeavyACK0").GetComponent<UILabel>().text);
			Assert.Equal(3, fMaxBattle);
			UnityEngine.Object.Destroy(mgr.gameObject);
			PlayerLoop.Frame();

			// Each robot signed in to an account of its own and finished a battle with it.
			string strLog = "";
			for (int i = 0; i < 50 && Regex.Matches(strLog, "ePVEFinish_REQ uid").Count < 3; i++, Thread.Sleep(100))
				lock (run) strLog = run.serverLog;
			Assert.Equal(new[] { "robot7", "robot8", "robot9" }, Regex.Matches(strLog, "new account \\d+ for (\\S+)").Select(m => m.Groups[1].Value).OrderBy(s => s));
			Assert.Equal(3, Regex.Matches(strLog, "ePVEFinish_REQ uid (\\d+) -> ePVEFinish_ACK eFRET_SUCCESS").Select(m => m.Groups[1].Value).Distinct().Count());
			Assert.DoesNotContain("refused", strLog);
			Assert.DoesNotContain("AUTH", strLog);
		}
	}
}
