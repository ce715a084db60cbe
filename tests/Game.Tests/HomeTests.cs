using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class HomeTests
{
	static string Gold(string strScreen)
	{
		MatchCollection gold = Regex.Matches(strScreen, "Gold  \\[key shop_open \\| 2\\]\\n *Label  \"(\\d+)\"");
		return gold.Count == 0 ? null : gold[gold.Count - 1].Groups[1].Value;
	}

	/// <summary>
	/// The day's attendance post (1000 gold) is received from the post list: the gold on Home rises and
	/// a second receipt of the same post is refused; the music option turned off in Home's options
	/// stays off after a restart (no music plays).
	/// </summary>
	[Fact]
	public void PostReceiptAndOptionPersist()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "click BtnOption", "click GrpNormal/OptMusic", "key check_option | 0",
				"escape", "click BtnPost", "screen" }));
			Match post = Regex.Match(strOut, "PostDesc  \"Attendance\\\\nReward: 1000 Gold\"\\n.*\\n *BtnGetReward  \\[key receive_post (\\d+) item\\]");
			Assert.True(post.Success, strOut);
			Assert.Contains("[Music] stop", strOut);
			Assert.Equal("10000", Gold(strOut));

			strOut = run.Play("click BtnTitle", "escape", "click BtnPost", "click BtnGetReward", "escape", "screen",
				"key receive_post " + post.Groups[1].Value + " item", "screen");
			Assert.DoesNotContain("[Music]", strOut);
			int nScreen = strOut.IndexOf("> screen");
			Assert.Equal("11000", Gold(strOut.Substring(nScreen)));
			Assert.Contains("Count  \"0 / 100\"", strOut.Substring(nScreen));
			Assert.Contains("label  \"The request failed.\"", strOut.Substring(strOut.LastIndexOf("> screen")));
			Assert.Equal("11000", Gold(strOut.Substring(strOut.LastIndexOf("> screen"))));

			// a logout from a login other than Naver's says so, then restarts the app at the title, which no longer logs in by itself
			strOut = run.Play("click BtnTitle", "escape", "key try_logout", "screen", "click btnClose", "click BtnTitle", "screen");
			Assert.Contains("label  \"You were signed out.\"\n        btnClose  [key confirm_logout]", strOut);
			Assert.Contains("== app restart", strOut);
			Assert.StartsWith("== screen: Login", strOut.Substring(strOut.LastIndexOf("== screen")));
			Assert.Single(strOut.Split("[SEND]eAccountLogin_REQ").Skip(1));
		}
	}

	/// <summary>
	/// Ten sweeps reach level 2, whose post is a grade-4 unit selector (coupon tab): receiving it opens
	/// the selector, whose choose button is off until a unit is chosen; the blue tab lists the one blue
	/// grade-4 unit, the confirmation shows it, and it joins the units while the post is gone.
	/// </summary>
	[Fact]
	public void UnitSelectorPostGivesTheChosenUnit()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key shop_open | 4", "key shop_buy_product_final Sweep_1", "key page_open PVEList",
				"key pve_immediate_finish 1 | 10", "key page_close", "key page_close", "escape", "click BtnPost", "key select_post_tab coupon", "screen",
				"click BtnGetReward", "click btnSelect", "click attr/blue", "click PopupUnitSelector/DraggablePanel/UIDraggablePanel/{index:0}",
				"click btnSelect", "screen", "click btnYES", "screen", "escape", "escape", "key page_open UnitList", "screen" }));
			string[] screens = strOut.Split("== screen: ");
			Assert.True(screens.Length == 5, strOut);
			Assert.Matches("PostDesc  \"Level up\\\\nReward: Grade 4 Unit selector x 1 pcs\"\\n.*\\n *BtnGetReward  \\[key receive_post \\d+ unitselect\\]", screens[1]);
			Assert.Contains("> click btnSelect\n! cannot click btnSelect: inactive or its collider is off", strOut);
			Assert.Contains("PopupUnitSelector  [page]\n        label\n          btnSelect  [key popup_open PopupUnitSelectorConfirm]\n        DraggablePanel\n"
				+ "          UIDraggablePanel\n            {index:0}\n              name  \"Bram\"\n      PopupUnitSelectorConfirm  [page *]", screens[2]);
			Assert.Contains("unitName  \"Bram\"", screens[2]);
			Assert.Contains("Name  \"Bram joined you!\"", screens[3]);
			Assert.Contains("PopupPostList  [page]\n        Count  \"1 / 100\"", screens[3]);
			Assert.Contains("name  \"Bram\"", screens[4]);
		}
	}

	[Fact]
	public void LevelThreeFragmentsCallAUnit()
	{
		// Twenty sweeps reach level 3, whose post gives five unknown fragments; Use stays off below five.
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "click BtnFragment", "click btnUse", "escape", "key shop_open | 4",
				"key shop_buy_product_final Sweep_1", "key shop_buy_product_final Sweep_1", "key page_open PVEList",
				"key pve_immediate_finish 1 | 10", "key pve_immediate_finish 1 | 10", "key page_close", "key page_close", "escape",
				"click BtnPost", "screen", "click {index:1}/BtnGetReward", "escape", "click BtnFragment", "screen", "click btnUse",
				"click attr/blue", "click PopupUnitSelector/DraggablePanel/UIDraggablePanel/{index:0}", "click btnSelect", "click btnYES", "screen" }));
			string[] screens = strOut.Split("== screen: ");
			Assert.Single(strOut.Split("! cannot click btnUse").Skip(1));
			Assert.Contains("PostDesc  \"Level up\\nReward: Unknown fragment 5 pcs\"", screens[1]);
			Assert.Contains("Count  \"Fragments: 5\"", screens[2]);
			Assert.Contains("[SEND]eFragmentUnitCall_REQ", strOut);
			Assert.Contains("Count  \"Fragments: 0\"", screens[3]);
			Assert.Contains("Name  \"Bram joined you!\"", screens[3]);
		}
	}
}
