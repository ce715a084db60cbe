// PVP from the PVP page: grade and points, ready shows the opponent, the battle, the result's
// points, the history of the fights since the last look; with no PVP compass the ready is refused.
// The grade of a point total at the edges of xls.PVP through JDictPVP.
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using JDict;
using UnityEngine;
using Xunit;

public class PvpTests
{
	[Fact]
	public void Pvp_win_and_loss_move_the_points_the_history_lists_them_and_no_compass_refuses()
	{
		using (GameRun run = new GameRun())
		{
			string[] fight = { "key pvp_ready", "click btnYES", "key pvp_start" };
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open PVPList", "key select_mode | 0", "screen",
					"key pvp_ready", "click btnYES", "screen", "key pvp_start", "wait 90", "screen", "key page_close", "key pvp_show_result", "screen", "escape" })
				// giving up (the yes of the battle menu's box) loses
				.Concat(fight).Concat(new[] { "key show_pvp_result", "wait 10", "screen", "key page_close", "key pvp_show_result", "screen", "escape" })
				.Concat(Enumerable.Repeat(new[] { "key pvp_ready", "click btnYES", "key cancel_matching" }, 3).SelectMany(a => a))
				.Concat(new[] { "key pvp_ready", "click btnYES", "screen", "escape", "key page_close", "screen" }));
			string[] screens = strOut.Split("== screen: ");
			Assert.Contains("ArenaGradeLabel  \"Bronze\"", screens[1]);
			Assert.Contains("pointCur  \"0\"", screens[1]);
			Assert.Contains("info  \"vs " + GameRun.ToHomeNick + "\"", screens[2]);
			Assert.StartsWith("Battle (top: PopupPVPResult)", screens[3]);
			Assert.Contains("PointChange  \"+20\"", screens[3]);
			Assert.Contains("Title  \"Victory!\"", screens[3]);
			Assert.Contains("winCount  \"1\"", screens[4]);
			Assert.Contains("point  \"+20\"", screens[4]);
			Assert.Contains("pointCur  \"20\"", screens[4]);
			Assert.Contains("pointRemain  \"20/100\"", screens[4]);
			Assert.Contains("Title  \"Defeat\"", screens[5]);
			Assert.Contains("PointChange  \"-10\"", screens[5]);
			Assert.Contains("loseCount  \"1\"", screens[6]);
			Assert.Contains("point  \"-10\"", screens[6]);
			Assert.Contains("pointCur  \"10\"", screens[6]);
			Assert.Contains("label  \"Not enough arena tickets. Buy more in the shop?\"", screens[7]);
			Assert.Equal(5, strOut.Split("[SEND]ePVPReady_REQ").Length - 1);
			// the fights' arena tickets leave Home's adventure keys as they were
			Assert.Matches("KeyAdv  .*\n *count  \"30 / 30\"", screens[8]);
			Assert.Matches("KeyPVP\n *count  \"0 / 5\"", screens[8]);
		}
	}

	[Fact]
	public void Grade_from_points_at_the_edges_of_the_table()
	{
		PlayerLoop.Init(ResDir());
		JDictPVP pvp = new JDictPVP();
		Assert.True(pvp.LoadInfo(DictSys.DictUnity.PATH));
		JDictPVPGradeInfo[] grades = pvp.m_dictPVP.Values.ToArray();
		Assert.Equal(0, grades[0].m_sMinPoint);
		Assert.Equal(0, pvp.GetPVPGrade(-1));
		for (int i = 0; i < grades.Length; i++)
		{
			Assert.Equal(grades[i].m_byGrade, pvp.GetPVPGrade(grades[i].m_sMinPoint));
			if (i > 0)
				Assert.Equal(grades[i - 1].m_byGrade, pvp.GetPVPGrade((short)(grades[i].m_sMinPoint - 1)));
			Assert.Equal(i + 1 < grades.Length ? grades[i + 1].m_sMinPoint : 0, pvp.RemainToNextGrade(grades[i].m_byGrade));
		}
		Assert.Equal(grades[grades.Length - 1].m_byGrade, pvp.GetPVPGrade(short.MaxValue));
	}

	static string ResDir([CallerFilePath] string strFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(strFile), "..", "..", "src", "Resources"));
	}
}
