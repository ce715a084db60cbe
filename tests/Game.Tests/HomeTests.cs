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
		}
	}
}
