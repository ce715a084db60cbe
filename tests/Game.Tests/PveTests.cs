// Dungeons from the PVE list, played by the player against the stand-in server: an elite dungeon too strong
// for a new party is lost, an adventure dungeon is won and opens the next one, and a start without compasses is refused.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PveTests
{
	/// <summary>The n-th screen dump (0-based) of a player's output.</summary>
	internal static string Screen(string o, int n)
	{
		string[] parts = Regex.Split(o, "(?m)^(?=== screen:)");
		Assert.True(parts.Length > n + 1, "no screen " + n + " in:\n" + o);
		return parts[n + 1].Split("\n> ")[0];
	}

	internal static int Count(string text, string what)
	{
		return Regex.Matches(text, Regex.Escape(what)).Count;
	}

	[Fact]
	public void DungeonFromTheListIsWonOrLostAndNeedsCompasses()
	{
		// Seven compasses: an elite run (6) and an adventure run (1).
		using (GameRun run = new GameRun("GAME_STATIC_Adv_Compass_Max=7"))
		{
			string o = run.Play(GameRun.ToHome.Concat(new[]
			{
				"key page_open PVEList",
				"key select_pve elite",
				"click {index:0}/BtnStart",
				"key pve_elite_start",
				"click grpAuto/btnAutoOn",
				"wait 150",
				"screen",
				"click MainFrame/btnConfirm",
				"key select_pve adventure",
				"click {index:0}/BtnStart",
				"click FriendList/DraggablePanel/UIDraggablePanel/{index:0}",
				"key pve_start",
				"click PopupSceneGUITalk/frame",
				"click PopupSceneGUITalk/frame",
				"click grpAuto/btnAutoOn",
				"wait 150",
				"escape",			// the first clear's tutorial talk over the result
				"screen",
				"click MainFrame/btnConfirm",
				"screen",
				"click {index:1}/BtnStart",
				"key pve_start",
				"screen",
			}));

			string lost = Screen(o, 0);
			Assert.Contains("(top: PopupPVEFail)", lost);
			Assert.Contains("Title  \"Failed\"", lost);
			Assert.DoesNotContain("GoldVal", lost);

			string won = Screen(o, 1);
			Assert.Contains("(top: PopupPVEResult)", won);
			Assert.Contains("Title  \"Victory!\"", won);
			Assert.Contains("GoldVal  \"100\"", won);
			Assert.Contains("ExpVal  \"+20\"", won);
			Assert.Matches("Slot0\\n\\s+Frame(LineupSlot|ItemSlot)", won);

			string list = Screen(o, 2);
			Assert.Contains("title  \"Old Bridge\"", list);
			Assert.Contains("count  \"0 / 30\"", list);
			Assert.Contains("Label  \"10100\"", list);

			string refused = Screen(o, 3);
			Assert.Contains("\"Buy more in the shop?\"", refused);
			Assert.Equal(1, Count(o, "[SEND]ePVEStart_REQ"));
			Assert.Equal(1, Count(o, "[SEND]eEliteStart_REQ"));
		}
	}
}
