using Xunit;

public class StartTests
{
	[Fact]
	public void Launcher_reads_the_version_file_and_opens_the_title_screen()
	{
		using (GameRun run = new GameRun())
		{
			string strOut = run.Play("screen");
			Assert.Contains("1 / 127.0.0.1 / ", strOut);
			Assert.Contains("== screen: Login (top: PageLogin)", strOut);
			Assert.DoesNotContain("ERROR:", strOut);
		}
	}

	// Through the launcher and Login, an id/password login of an account that has a nickname
	// opens Home with its default page and the account's labels.
	[Fact]
	public void A_login_reaches_Home_with_its_default_page_open()
	{
		using (GameRun run = new GameRun())
		{
			run.Play(GameRun.ToHome);
			string strOut = run.Play("click LoginKAKAO/BtnLogin", "type LoginPanel/UserID " + GameRun.ToHomeMail,
				"type LoginPanel/Password " + GameRun.ToHomePass, "click LoginPanel/BtnLogin", "escape", "screen");
			Assert.Contains("Download Pack finish", strOut);
			Assert.Contains("[RECV] eAccountLogin_ACK", strOut);
			Assert.Contains("== screen: Home (top: PageHome)", strOut);
			Assert.Contains("Nickname  \"" + GameRun.ToHomeNick + "\"", strOut);
		}
	}
}
