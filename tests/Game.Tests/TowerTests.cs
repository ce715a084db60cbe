// The tower from the PVP page: floors with the current and cleared floor and the daily count,
// ready and battle on the current floor, the floor's reward, the next floor current; no tries left refuses.
using System.Linq;
using Xunit;

public class TowerTests
{
	[Fact]
	public void Clearing_the_current_floor_rewards_it_and_opens_the_next_and_no_tries_left_refuses()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open PVPList", "key select_mode | 2", "screen",
					"click {index:99}", "screen", "key tower_start", "click btnAutoOn", "wait 90", "screen", "key page_close", "screen" })
				.Concat(Enumerable.Repeat(new[] { "click {index:98}", "key tower_start", "key page_close" }, 4).SelectMany(a => a))
				.Concat(new[] { "click {index:98}", "screen" }));
			string[] screens = strOut.Split("== screen: ");
			Assert.Contains("{index:99}  [key tower_ready 1]", screens[1]);
			Assert.Contains("RewardLabel  \"Gold\"", screens[1]);
			Assert.Contains("FloorNow  \"1\"", screens[1]);
			Assert.Contains("ChallengeCnt  \"5 / 5\"", screens[1]);
			Assert.Contains("dungeon  \"Tower 1 floor\"", screens[2]);
			Assert.StartsWith("Battle (top: PopupTowerResult)", screens[3]);
			Assert.Contains("Title  \"Victory!\"", screens[3]);
			Assert.Contains("desc  \"Gold 500\"", screens[3]);
			Assert.Contains("FloorNow  \"2\"", screens[4]);
			Assert.Contains("FloorClear  \"1\"", screens[4]);
			Assert.Contains("ChallengeCnt  \"4 / 5\"", screens[4]);
			Assert.Contains("RewardLabel  \"Cubic\"", screens[4]);
			Assert.Contains("label  \"No tower tries left today.\"", screens[5]);
			Assert.Contains("ChallengeCnt  \"0 / 5\"", screens[5]);
			Assert.Equal(5, strOut.Split("[SEND]eTowerStart_REQ").Length - 1);
		}
	}
}
