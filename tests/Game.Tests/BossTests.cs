// Summoned bosses, played by the player against the stand-in server: summon, fight (the damage goes to the
// server), the damage ranking, the reward taken once; a boss whose time is over escapes.
using System.Linq;
using Xunit;

public class BossTests
{
	/// <summary>
	/// Both tests share this script. Its first "screen" dump is the fight result after auto battle
	/// has run for the wait, and its second is the boss list after confirming, which is why
	/// Screen(o, 0) and Screen(o, 1) are read as result and list.
	/// </summary>
	static readonly string[] Fight =
	{
		"key page_open PVEList",
		"key select_pve boss",
		"key boss_summon",
		"click GrpBoss/DraggablePanel/UIDraggablePanel/{index:0}/BtnStart",
		"key boss_start",
		"click grpAuto/btnAutoOn",
		"wait 320",
		"screen",
		"click Main/btnConfirm",
		"screen",
	};

	[Fact]
	public void BossIsSummonedFoughtRankedAndRewardedOnce()
	{
		using (GameRun run = new GameRun())
		{
			// The extra steps add screen 2 (the record list) and screen 3 (after the first reward
			// click). The second reward click must send nothing, which the single
			// eBossGetReward_REQ count checks.
			string o = run.Play(GameRun.ToHome.Concat(Fight).Concat(new[]
			{
				"click GrpBoss/DraggablePanel/UIDraggablePanel/{index:0}/BtnRecord",
				"screen",
				"escape",
				"click GrpBoss/DraggablePanel/UIDraggablePanel/{index:0}/BtnReward",
				"screen",
				"click GrpBoss/DraggablePanel/UIDraggablePanel/{index:0}/BtnReward",
			}));

			string result = PveTests.Screen(o, 0);
			Assert.Contains("Title  \"Damage ranking\"", result);
			// The damage must be a 3 followed by three digits, so any value from 3000 to 3999
			// passes.
			Assert.Matches("rankuser_1\\n\\s+rank  \"1\"\\n\\s+nick  \"Newbie\"\\n\\s+damage  \"3\\d\\d\\d\"", result);
			Assert.Contains("[SEND]eBossDamageUpdate_REQ", o);

			string list = PveTests.Screen(o, 1);
			Assert.Contains("BtnReward  [key boss_reward", list);
			Assert.DoesNotContain("BtnStart", list);
			Assert.Matches("RecordList  \"1\\. Newbie  3,\\d\\d\\d", PveTests.Screen(o, 2));

			string rewarded = PveTests.Screen(o, 3);
			Assert.Contains("(top: PopupMultipleReward)", rewarded);
			Assert.DoesNotContain("BtnReward", rewarded);
			Assert.Equal(1, PveTests.Count(o, "[SEND]eBossGetReward_REQ"));
		}
	}

	[Fact]
	public void BossWhoseTimeIsOverEscapes()
	{
		// With the boss time setting at zero, the same fight script must end on the escape title,
		// with no ranking rows, and the boss must offer neither a start nor a reward button.
		using (GameRun run = new GameRun("GAME_STATIC_Boss_Exist_Time=0"))
		{
			string o = run.Play(GameRun.ToHome.Concat(Fight));
			string result = PveTests.Screen(o, 0);
			Assert.Contains("Title  \"The boss has escaped.\"", result);
			Assert.DoesNotContain("rankuser", result);
			string list = PveTests.Screen(o, 1);
			Assert.DoesNotContain("BtnStart", list);
			Assert.DoesNotContain("BtnReward", list);
		}
	}
}
