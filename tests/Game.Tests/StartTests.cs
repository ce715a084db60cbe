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
}
