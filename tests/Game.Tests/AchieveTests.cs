using System.Linq;
using Xunit;

public class AchieveTests
{
	/// <summary>
	/// Ten sweeps of the first dungeon earn 1000 adventure gold: Home shows the first step of "Gold
	/// Digger" done (PopupAchieveResult); on the Achieve page the row's button receives its reward once
	/// (500 gold, the row moves on to step 2) and a second receipt is refused. The tabs list their rows:
	/// Daily, then Normal again.
	/// </summary>
	[Fact]
	public void RewardOnceThroughButton()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key shop_open | 4", "key shop_buy_product_final Sweep_1",
				"key page_open PVEList", "key pve_immediate_finish 1 | 10", "key page_close", "key page_close",
				"escape", "click BtnPost", "escape", "screen",	// level 2: the shop tutorial's talk and curtain end on another button
				"key achieve_next", "click BtnAchieve", "screen", "click {index:0}/BtnGetReward", "screen", "key get_achieve_reward 1", "screen",
				"escape", "click ModeDaily", "screen", "click ModeNormal", "screen" }));
			string[] screens = strOut.Split("> screen");
			Assert.True(screens.Length == 7, strOut);
			Assert.Contains("PopupAchieveResult  [page *]\n        Title  \"Gold Digger(1/2)\"\n        Desc  \"Earn 1000 gold in adventures.\"", screens[1]);
			Assert.Contains("Title  \"Gold Digger(1/2)\"", screens[2]);
			Assert.Contains("Msg  \"1000 / 1000\"", screens[2]);
			Assert.Contains("PopupMultipleReward  [page *]\n        Product\n          desc  \"Gold 500\"", screens[3]);
			Assert.Contains("Title  \"Gold Digger(2/2)\"", screens[3]);
			Assert.Contains("label  \"The request failed.\"", screens[4]);
			Assert.Contains("refused: achievement 1 step 2 not reached", run.serverLog);
			Assert.Contains("Title  \"Daily Gift(1/1)\"", screens[5]);
			Assert.DoesNotContain("Gold Digger", screens[5]);
			Assert.Contains("Title  \"Sharpen Up(1/2)\"", screens[6]);
			Assert.Contains("Title  \"Gold Digger(2/2)\"", screens[6]);
			Assert.DoesNotContain("Daily Gift", screens[6]);
		}
	}
}
