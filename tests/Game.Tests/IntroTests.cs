// A new account's nickname through DispatcherIntro: empty and banned names are refused, the
// intro can be skipped to InputNick, a good name opens Home with it.
using System.Linq;
using Xunit;

public class IntroTests
{
	[Fact]
	public void Create_nick_refuses_empty_and_banned_names_and_a_good_one_opens_Home()
	{
		using (GameRun run = new GameRun())
		{
			string[] toIntro = GameRun.ToHome.TakeWhile(s => !s.StartsWith("type PageIntro")).ToArray();
			string strOut = run.Play(toIntro.Concat(new[] { "screen", "key create_nick", "screen", "click btnClose",
				"type PageIntro/NickPanel/UserID/Input xAdminx", "key create_nick", "screen", "click btnClose",
				"escape", "screen", "key skip_intro_confirm", "type PageIntro/NickPanel/UserID/Input Hero", "key create_nick", "escape", "escape", "escape", "screen" }));
			Assert.Contains("== screen: Intro (top: PageIntro)", strOut);
			Assert.Contains("label  \"Nicknames are 1 to 12 characters.\"", strOut);
			Assert.Contains("label  \"That word cannot be used.\"", strOut);
			Assert.Single(strOut.Split("[SEND]eAccountNickCreate_REQ").Skip(1));
			Assert.Contains("btnYES  [key skip_intro_confirm]", strOut);
			Assert.Contains("== screen: Home (top: PageHome)", strOut);
			Assert.Contains("Nickname  \"Hero\"", strOut);
		}
	}
}
