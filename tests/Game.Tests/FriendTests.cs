// Friends between two accounts of one stand-in server, through DispatcherFriend's keys as
// the friend list's buttons send them: search and request, accept, points once a day, a visit.
using System.Linq;
using Xunit;

public class FriendTests
{
	/// <summary>
	/// Path of the first row's slot in the game-invite list; the test appends the slot's sub-path,
	/// e.g. Accept/BtnAccept.
	/// </summary>
	const string Invite = "GroupGameInvite/DraggablePanel/UIDraggablePanel/{index:0}/FriendSlot_GameInvite_";
	/// <summary>
	/// The same for the first row of the friends list.
	/// </summary>
	const string Game = "GroupGame/DraggablePanel/UIDraggablePanel/{index:0}/FriendSlot_Game/";

	[Fact]
	public void A_request_accepted_makes_friends_who_send_points_once_a_day_and_visit()
	{
		using (GameRun run = new GameRun())
		{
			// Brings an account named Buddy home first, so the search below has someone to find.
			run.Play(GameRun.ToHomeAs("buddy@player.test", "Buddy"));
			// The ToHome account searches for Bud, requests the first result, confirms, then shows
			// the request tab.
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "key page_open Friend", "key select_friend_tab recommend",
				"type GroupRecommend/Info/ChatInput/Input Bud", "click GroupRecommend/Info/BtnSearch",
				"click GroupRecommend/DraggablePanel/UIDraggablePanel/{index:0}/FriendSlot_Recommend/BtnRequest", "click btnYES",
				"key select_friend_tab game_invite", "key select_game_invite_inside_tab request", "screen" }));
			Assert.Contains("[RECV] eFriendNickSearch_ACK", strOut);
			Assert.Contains("[RECV] eFriendReq_ACK", strOut);
			// The Request slot must be followed, after any number of lines, by the nick Buddy.
			Assert.Matches("FriendSlot_GameInvite_Request\\s+(.*\\s+)*?Nick  \"Buddy\"", strOut);

			// Logs in as Buddy, accepts the request, sends points to the one friend, tries
			// send-all, then visits and leaves.
			strOut = run.Play("click LoginKAKAO/BtnLogin", "type LoginPanel/UserID buddy@player.test", "type LoginPanel/Password " + GameRun.ToHomePass,
				"click LoginPanel/BtnLogin", "key page_open Friend", "key select_friend_tab game_invite", "screen",
				"click " + Invite + "Accept/BtnAccept", "click btnYES", "key select_friend_tab game", "screen",
				"click " + Game + "BtnGift", "click btnYES", "screen", "key send_point_all", "screen",
				"click btnClose", "click " + Game + "BtnVisit", "screen", "escape", "screen");
			// The text before the first screen marker is dropped, so screens[i] is the output of
			// the i-th screen command.
			string[] screens = strOut.Split("== screen: ").Skip(1).ToArray();
			Assert.Contains("Nick  \"Newbie\"", screens[0]);
			Assert.Contains("[RECV] eFriendReqAccept_ACK", strOut);
			Assert.Contains("Nick  \"Newbie\"", screens[1]);
			Assert.Contains("Num  \"1 / 30\"", screens[1]);
			Assert.Contains("[RECV] eFriendPointSend_ACK", strOut);
			// Once points are sent, the slot shows a remaining time and the note that points
			// cannot be sent yet.
			Assert.Matches("RemainTime  \"\\d+\\w\\\\nYou cannot send to this friend yet.\"", screens[2]);
			// With the only friend already sent points, send-all is answered with eFRET_FAILED and
			// the error box follows.
			Assert.Contains("ERROR: Dispatch Error: eFRET_FAILED eFriendPointSendAll_ACK", strOut);
			Assert.Contains("label  \"The request failed.\"", screens[3]);
			// screens[4] is the friend's home after BtnVisit; escape returns to the Friend page.
			Assert.StartsWith("VisitHome", screens[4]);
			Assert.StartsWith("Friend", screens[5]);
		}
	}
}
