// The tutorial groups a new account goes through (guided skill use in the newbie battle, the
// talk after it, the town welcome), each task reported to the stand-in; a returning account skips them;
// a story line shows before the dungeon it belongs to, once.
using System.Linq;
using System.Text.RegularExpressions;
using JDict;
using SceneSys;
using Xunit;

/// <summary>
/// The first two tests play a new account through a GameRun process and count lines in its server
/// log. The third drives JTuto.obj and JStory.obj directly in the shared in-process Item scene that
/// PageStackTests.StartGame sets up.
/// </summary>
public class TutorialTests
{
	// A new account to Home through the tutorial (the commands GameRun.ToHome needs).
	static readonly string[] s_toHome =
	{
		"click LoginKAKAO/BtnLogin",
		"click LoginPanel/BtnJoin",
		"type PopupWeldatoJoin/Email " + GameRun.ToHomeMail,
		"type PopupWeldatoJoin/Password " + GameRun.ToHomePass,
		"type PopupWeldatoJoin/RePassword " + GameRun.ToHomePass,
		"click PopupWeldatoJoin/BtnJoin",
		"wait 15", "screen", "escape", "screen", "click hna1/skill1",
		"wait 60", "screen", "escape",
		"type PageIntro/NickPanel/UserID/Input " + GameRun.ToHomeNick,
		"key create_nick", "screen", "escape", "screen", "escape", "escape", "screen",
	};

	/// <summary>
	/// The pattern is a regex and is not escaped, so "\\d+" in the callers matches any uid. An
	/// exact string with brackets or dots would need escaping first.
	/// </summary>
	static int Count(string strText, string strPattern)
	{
		return Regex.Matches(strText, strPattern).Count;
	}

	[Fact]
	public void New_account_plays_each_group_once_reported_to_the_server_and_a_returning_one_skips_them()
	{
		using (GameRun run = new GameRun())
		{
			// on a device whose locale writes decimals with a comma: the data's decimal points still read as such
			run.playerSettings = new[] { "LC_ALL=de_DE.UTF-8" };
			string strOut = run.Play(s_toHome);
			Assert.Contains("desc  \"A skill is charged! Tap it to use it.\"", strOut);
			Assert.Contains("PopupClickCurtain  [page *]", strOut);
			Assert.Contains("Finish Tutorial - Group2 ( 21 )", strOut);
			Assert.Contains("desc  \"Well fought! Now let us head to town.\"", strOut);
			Assert.Contains("Finish Tutorial - Group46 ( 461 )", strOut);
			Assert.Contains("desc  \"This is your town. Adventures start from here.\"", strOut);
			Assert.Contains("TipsText  \"Units of a stronger attribute deal more damage.\"", strOut);
			Assert.Contains("Finish Tutorial - Group7 ( 71 )", strOut);
			Assert.Equal("== screen: Home (top: PageHome)", strOut.Split('\n').Last(s => s.StartsWith("== screen")));
			// One successful eTutoUpdate per group reported above: Group2, Group46 and Group7 make
			// 3.
			Assert.Equal(3, Count(run.serverLog, "eTutoUpdate_REQ uid \\d+ -> eTutoUpdate_ACK eFRET_SUCCESS"));

			// Back to the title and in again: the same account now returns. The unchanged total of
			// 3 requests shows that no group was reported a second time.
			strOut = run.Play("click BtnTitle", "escape", "screen");
			Assert.DoesNotContain("Start Tutorial", strOut);
			Assert.Contains("== screen: Home (top: PageHome)", strOut);
			Assert.Equal(3, Count(run.serverLog, "eTutoUpdate_REQ"));
		}
	}

	[Fact]
	public void A_story_shows_before_its_dungeon_once()
	{
		string[] toDungeon = { "key page_open PVEList", "click BtnStart", "click PVEStart", "screen" };
		using (GameRun run = new GameRun())
		{
			// Each frame click advances the story talk; the screens after each click are dumped.
			string strOut = run.Play(s_toHome.Concat(toDungeon).Concat(new[] { "click PopupSceneGUITalk/frame", "screen", "click PopupSceneGUITalk/frame", "screen" }));
			Assert.Contains("== screen: Battle (top: PopupSceneGUITalk)", strOut);
			Assert.Contains("desc  \"Slimes have overrun the fields.", strOut);
			Assert.Contains("desc  \"I am " + GameRun.ToHomeNick + ". Leave it to me.\"", strOut);
			Assert.Equal(1, Count(run.serverLog, "eStoryUpdate_REQ uid \\d+ -> eStoryUpdate_ACK eFRET_SUCCESS"));
			Assert.StartsWith("== screen: Battle (top: PageBattle)", strOut.Split('\n').Last(s => s.StartsWith("== screen")));

			// The same path into the dungeon, now with the story already recorded: the battle page
			// comes up directly and no second eStoryUpdate is sent.
			strOut = run.Play(new[] { "click BtnTitle", "escape" }.Concat(toDungeon));
			Assert.Contains("== screen: Battle (top: PageBattle)", strOut);
			Assert.Equal(1, Count(run.serverLog, "eStoryUpdate_REQ"));
		}
	}

	[Fact]
	public void Tasks_and_stories_start_only_after_what_they_require_for_their_check_value_and_once()
	{
		// A fresh Item scene with no popup left by an earlier in-process test, so a task's step may run.
		PageStackTests.StartGame();
		UnityEngine.PlayerLoop.LoadFirstScene("Item");
		PageStackTests.Frames(2);
		// Closes at most ten popups so the loop ends even if the default page never comes back.
		for (int i = 0; i < 10 && !JPage.obj.CheckDefPage(); i++)
			JPage.obj.ClosePopup();
		Assert.True(JPage.obj.enableTutorial, "top page: " + JPage.obj.GetCurPageName());
		TutorialMgr tuto = JTuto.obj;
		try
		{
			// With no history bits set, the ePVEClear task does not start. With bit 7 set, the
			// check value "TypeBoss" does not match. "TypeAdv" starts it and marks eBattleAuto in
			// the history at once.
			tuto.m_unTutoHistory = 0;
			tuto.Check(ETutoCheck.ePVEClear, "TypeAdv");
			Assert.False(tuto.onTutorial);
			tuto.m_unTutoHistory = 1UL << 7;
			tuto.Check(ETutoCheck.ePVEClear, "TypeBoss");
			Assert.False(tuto.onTutorial);
			tuto.Check(ETutoCheck.ePVEClear, "TypeAdv");
			Assert.True(tuto.onTutorial);
			Assert.Equal((1UL << 7) | (ulong)ETutoHistory.eBattleAuto, tuto.m_unTutoHistory);
			Assert.True(JPage.obj.GetPageComponent<PopupSceneGUITalk>() != null, "top page: " + JPage.obj.GetCurPageName());
			tuto.Next();
			Assert.False(tuto.onTutorial);
			Assert.NotEqual("PopupSceneGUITalk", JPage.obj.GetCurPageName());
			// The eBattleAuto bit is now set, so the same check no longer starts the task.
			tuto.Check(ETutoCheck.ePVEClear, "TypeAdv");
			Assert.False(tuto.onTutorial);

			// Dungeon 2 is refused while dungeon 1 starts the story and stores 1 as the story
			// history. After two talks it ends, and dungeon 1 is then refused.
			Info.jAccountInfo.m_nStoryHistory = -1;
			JStory.obj.Check(ETutoCheck.ePVEBattle, 2, EDunLv.eDUN_EASY);
			Assert.False(JStory.obj.onStory);
			JStory.obj.Check(ETutoCheck.ePVEBattle, 1, EDunLv.eDUN_EASY);
			Assert.True(JStory.obj.onStory);
			Assert.Equal(1, Info.jAccountInfo.m_nStoryHistory);
			JStory.obj.NextTalk();
			JStory.obj.NextTalk();
			Assert.False(JStory.obj.onStory);
			JStory.obj.Check(ETutoCheck.ePVEBattle, 1, EDunLv.eDUN_EASY);
			Assert.False(JStory.obj.onStory);
		}
		finally
		{
			// Sets every history bit, so the tasks checked here do not start in later in-process
			// tests that reuse this TutorialMgr.
			tuto.m_unTutoHistory = ulong.MaxValue;
		}
	}
}
