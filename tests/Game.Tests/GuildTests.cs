// The guild and the guild raid through DispatcherGuild's and DispatcherGuildRaid's keys as the
// guild screens' buttons send them, against the stand-in: create, donate, buff, join requests between
// two accounts, the guild raid, leave and breakup; the guild list's search.
using System.Linq;
using Xunit;

public class GuildTests
{
	/// <summary>
	/// Path of the first row in a draggable list, placed after the list's own name.
	/// </summary>
	const string Row = "DraggablePanel/UIDraggablePanel/{index:0}/";

	/// <summary>
	/// Login commands for an account that already exists; every account here shares ToHomePass.
	/// </summary>
	static string[] Login(string strMail)
	{
		return new[] { "click LoginKAKAO/BtnLogin", "type LoginPanel/UserID " + strMail, "type LoginPanel/Password " + GameRun.ToHomePass, "click LoginPanel/BtnLogin" };
	}

	static string[] Screens(string strOut)
	{
		return strOut.Split("== screen: ").Skip(1).ToArray();
	}

	/// <summary>StaticInfo GuildCreateGold 3000, GuildDonate 2: 5000 gold for 60 points, GuildBuff 1: 50 points.</summary>
	[Fact]
	public void Create_donate_and_buff_take_gold_and_points_and_a_create_without_gold_is_refused()
	{
		using (GameRun run = new GameRun())
		{
			// Screens in order: 0 create with no name, 1 created, 2 donate with no amount, 3 after
			// donating amount 2, 4 after the buff, 5 second buff, 6 page reopened, 7 after
			// leaving, 8 second create.
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open Guild", "key create_guild_popup",
				"click PopupCreateGuild/BtnCreate", "screen", "click btnClose",
				"type PopupCreateGuild/NameInput/Input Knights", "type PopupCreateGuild/IntroInput/Input Welcome", "click PopupCreateGuild/BtnCreate", "screen",
				"key page_open Guild", "key show_popup_donate_gold", "key donate_gold", "screen", "click btnClose",
				"key select_donate_gold | 2", "key donate_gold", "screen", "escape",
				"key popup_open PopupBuyGuildBuff", "click BuffPanel/Buff_1/Btn_1", "key buy_guild_buff", "click btnYES", "screen",
				"key buy_guild_buff", "screen", "click btnClose", "escape", "key page_close", "screen",
				"key page_open Guild", "click BtnLeave", "click btnYES", "screen",
				"key page_open Guild", "key create_guild_popup", "type PopupCreateGuild/NameInput/Input Again", "click PopupCreateGuild/BtnCreate", "screen" }));
			string[] screens = Screens(strOut);
			Assert.Contains("label  \"Nicknames are 1 to 12 characters.\"", screens[0]);
			Assert.Contains("label  \"You joined Knights.\"", screens[1]);
			// Gold 7000 after paying the 3000 GuildCreateGold; the 5000 donation then leaves 2000,
			// below 3000, which is why the last create is refused.
			Assert.Contains("Gold  [key shop_open | 2]\n          Label  \"7000\"", screens[1]);
			Assert.Contains("label  \"Please choose an amount.\"", screens[2]);
			// Donate amount 2 adds 60 points to weekly, total and guild points.
			Assert.Contains("WeekPoint  \"60 pt\"\n        TotalPoint  \"60 pt\"", screens[3]);
			Assert.Contains("GuildPoint  \"60 pt\"", screens[3]);
			Assert.Contains("[RECV] eGuildBuffBuy_ACK", strOut);
			// Buff 1 costs 50 of the 60 points: 60 - 50 = 10.
			Assert.Contains("GuildPoint  \"10 pt\"", screens[4]);
			Assert.Contains("label  \"The guild already has a buff.\"", screens[5]);
			Assert.Contains("GuildBuffGroup\n            GuildBuff  [key guild_buff_remain_time]", screens[6]);
			// The only member leaving disbands the guild, and its buff display goes with it.
			Assert.Contains("label  \"The guild was disbanded.\"", screens[7]);
			Assert.DoesNotContain("GuildBuffGroup", screens[7]);
			Assert.Contains("label  \"Not enough gold. Go to the shop?\"", screens[8]);
			// Only one create request is sent: the no-name and no-gold attempts are stopped before
			// reaching the server.
			Assert.Equal(1, strOut.Split("[SEND]eGuildCreate_REQ").Length - 1);
		}
	}

	[Fact]
	public void A_search_lists_the_matching_guild_and_a_name_that_matches_none_shows_the_empty_note()
	{
		using (GameRun run = new GameRun())
		{
			// The ToHome account founds Knights, so the second account's search has a guild to
			// find.
			run.Play(GameRun.ToHome.Concat(new[] { "key page_open Guild", "key create_guild_popup",
				"type PopupCreateGuild/NameInput/Input Knights", "click PopupCreateGuild/BtnCreate" }));
			// zzz matches nothing; nig is a substring of Knights, so the search matches on part of
			// the name.
			string[] screens = Screens(run.Play(GameRun.ToHomeAs("squire@player.test", "Squire").Concat(new[] { "key page_open Guild",
				"type GuildList/Info/ChatInput/Input zzz", "click GuildList/Info/BtnSearch", "screen",
				"type GuildList/Info/ChatInput/Input nig", "click GuildList/Info/BtnSearch", "screen" })));
			Assert.Contains("RecommendEmpty  \"No guild found.\"", screens[0]);
			Assert.DoesNotContain("Knights", screens[0]);
			Assert.Contains("Name  \"Knights\"", screens[1]);
			Assert.DoesNotContain("RecommendEmpty", screens[1]);
		}
	}

	[Fact]
	public void A_join_request_accepted_by_the_master_makes_a_member_who_raids_and_leaves()
	{
		using (GameRun run = new GameRun())
		{
			// The ToHome account becomes master of Knights.
			run.Play(GameRun.ToHome.Concat(new[] { "key page_open Guild", "key create_guild_popup",
				"type PopupCreateGuild/NameInput/Input Knights", "click PopupCreateGuild/BtnCreate" }));
			// Squire asks to join from the first recommended row; screens[1] shows the pending
			// request.
			string strOut = run.Play(GameRun.ToHomeAs("squire@player.test", "Squire").Concat(new[] { "key page_open Guild", "screen",
				"click GuildList/RecommendList/" + Row + "BtnOK", "click btnYES", "screen" }));
			string[] screens = Screens(strOut);
			Assert.Contains("Name  \"Knights\"\n                  Sub  \"Newbie\"\n                  Value  \"1 / 30\"", screens[0]);
			Assert.Contains("RequestList\n            DraggablePanel\n              UIDraggablePanel\n                {index:0}\n                  Name  \"Knights\"", screens[1]);

			// The master accepts on the request tab, checks members, then plays one raid; wait 120
			// gives the battle time to finish.
			strOut = run.Play(Login(GameRun.ToHomeMail).Concat(new[] { "key page_open Guild", "key select_guild_user_list_tab requser", "screen",
				"click GuildInfo/UserList/" + Row + "BtnOK", "click btnYES", "key select_guild_user_list_tab user", "screen",
				"key page_close", "key page_open_guild_raid", "key ready_guild_raid", "key friend_select | 0", "key start_guild_raid", "wait 120", "screen" }));
			screens = Screens(strOut);
			Assert.Contains("Name  \"Squire\"", screens[0]);
			Assert.Contains("BtnOK  [key confirm_msgbox", screens[0]);
			// The accepted member makes 2 of 30 seats.
			Assert.Contains("UserCount  \"2 / 30\"", screens[1]);
			Assert.Contains("Value  \"member\"", screens[1]);
			Assert.Contains("[RECV] eGuildRaidFinish_ACK", strOut);
			// One of the three raid plays is used and damage above zero is recorded.
			Assert.Contains("PlayCountVal  \"1 / 3\"", screens[2]);
			Assert.Matches("TotalDamageVal  \"[1-9]\\d*\"", screens[2]);

			// Squire sees the raid ranking, then leaves the guild.
			strOut = run.Play(Login("squire@player.test").Concat(new[] { "key page_open_guild_raid", "screen", "key page_open Guild", "click BtnLeave", "click btnYES", "screen" }));
			screens = Screens(strOut);
			// The master ranks first with nonzero damage, Squire second.
			Assert.Matches("Name  \"1\\. Newbie\"\\s+Sub  \"1\"\\s+Value  \"[1-9]", screens[0]);
			Assert.Contains("Name  \"2. Squire\"", screens[0]);
			Assert.Contains("label  \"You left the guild.\"", screens[1]);
		}
	}
}
