// Challenge mode from the PVP page: the level (grade) popup, the stage list, a party of grade 4+
// units, start, the result, the next stage opened and the stage's reward taken once; a unit left with
// no HP after a lost try keeps it and may not start again.
using System.Linq;
using Xunit;

public class ChallengeTests
{
	[Fact]
	public void Challenge_start_finish_reward_once_and_a_dead_unit_may_not_start_again()
	{
		// only grade 4+ units may enter: the new account has one (Bram, 111) besides its five grade 1 units
		using (GameRun run = new GameRun("GAME_START_UNITS=111"))
		{
			string[] start = { "key start_challenge", "click btnYES", "click btnAutoOn", "wait 90", "screen", "key page_close" };
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open PVPList", "key select_mode | 3", "screen",
					"click btnChange", "key show_unit_inven true", "key inven_slot_clicked | 0", "key unit_change_party in",
					"key lineup_slot_clicked | 4", "click btnClose", "key show_unit_inven false", "screen" })
				.Concat(start).Concat(new[] { "screen", "key get_reward | 0", "wait 5", "screen", "escape", "key get_reward | 0", "screen", "escape",
					"key change_grade | 6" })
				.Concat(start).Concat(new[] { "key start_challenge", "screen" }));
			string[] screens = strOut.Split("== screen: ");
			Assert.StartsWith("Challenge (top: PopupChallengeGrade)", screens[1]);
			Assert.Contains("btnChange  [key change_grade | 0]", screens[1]);
			Assert.Contains("Stage  \"1 / 2\"", screens[2]);
			Assert.Contains("DunName  \"Trial of Light\"", screens[2]);
			Assert.Matches("slot4  .*\n(.*\n)? +name  \"Bram\"", screens[2]);
			Assert.StartsWith("Battle (top: PopupChallengeResult)", screens[3]);
			Assert.Contains("Stage  \"Stage 1\"", screens[3]);
			Assert.Contains("Title  \"Victory!\"", screens[3]);
			Assert.Contains("Stage  \"2 / 2\"", screens[4]);
			Assert.Contains("BtnReward  [key get_reward | 0]", screens[4]);
			Assert.Contains("GoldVal  \"100\"", screens[5]);
			Assert.Contains("label  \"You already took this reward.\"", screens[6]);
			Assert.Single(strOut.Split("[SEND]eDunChallengeGetReward_REQ").Skip(1));
			Assert.Contains("Title  \"Failed\"", screens[7]);
			Assert.Contains("label  \"That unit has no HP left.\"", screens[8]);
			Assert.Equal(2, strOut.Split("[SEND]eDunChallengeStart_REQ").Length - 1);
		}
	}
}
