// Join and id/password login through DispatcherLogin against the stand-in server, the saved
// login at the next start, and server select among several worlds.
using System.Linq;
using Xunit;

public class LoginTests
{
	[Fact]
	public void Join_then_login_refuses_an_empty_id_and_a_wrong_password_and_the_next_start_logs_in_by_itself()
	{
		using (GameRun run = new GameRun())
		{
			// A 5-character password is refused in the client; the 6-character retry creates the
			// account.
			string strOut = run.Play("click LoginKAKAO/BtnLogin", "click LoginPanel/BtnJoin", "type PopupWeldatoJoin/Email a@b.test",
				"type PopupWeldatoJoin/Password abcde", "type PopupWeldatoJoin/RePassword abcde", "click PopupWeldatoJoin/BtnJoin", "screen",
				"click btnClose", "type PopupWeldatoJoin/Password abcdef", "type PopupWeldatoJoin/RePassword abcdef", "click PopupWeldatoJoin/BtnJoin", "screen");
			Assert.Contains("label  \"Passwords are 6 to 8 characters.\"", strOut);
			// Only the successful join sends a create request.
			Assert.Single(strOut.Split("[SEND]eWeldatoAccountCreate_REQ").Skip(1));
			// Joining goes straight on to the Battle screen.
			Assert.Contains("== screen: Battle", strOut);

			// An empty ID is refused in the client; the wrong password reaches the server and
			// fails there.
			strOut = run.Play("click LoginKAKAO/BtnLogin", "click LoginPanel/BtnLogin", "screen", "click btnClose",
				"type LoginPanel/UserID a@b.test", "type LoginPanel/Password abcdeX", "click LoginPanel/BtnLogin", "screen");
			Assert.Contains("label  \"Please enter your ID.\"", strOut);
			Assert.Contains("ERROR: Dispatch Error: eFRET_FAILED eAccountLogin_ACK", strOut);
			Assert.Contains("== screen: Login (top: PopupMsgBoxConfirm)", strOut);
			Assert.Contains("label  \"The request failed.\"", strOut);

			// Every later start logs in by itself, not only the first.
			for (int i = 0; i < 2; i++)
			{
				// Each restart through BtnTitle must log in with the saved account, with no
				// AndroidGooglePlus onLogin line.
				strOut = run.Play("click BtnTitle");
				Assert.DoesNotContain("AndroidGooglePlus onLogin", strOut);
				Assert.Contains("[RECV] eAccountLogin_ACK", strOut);
				Assert.Contains("MAT user id a@b.test", strOut);
			}
		}
	}

	[Fact]
	public void Server_select_logs_in_to_the_chosen_world()
	{
		// GAME_WORLDS=2 makes the run offer two worlds.
		using (GameRun run = new GameRun("GAME_WORLDS=2"))
		{
			// Row {index:1} is World 2; its BtnConnect sends server_select with 2.
			string strOut = run.Play(GameRun.ToHome.Concat(new[] { "click BtnOption", "click BtnChangeServer", "screen", "click {index:1}/BtnConnect", "click BtnOption", "screen" }));
			Assert.Contains("serverName  \"World 2\"", strOut);
			Assert.Contains("BtnConnect  [key server_select | 2]", strOut);
			Assert.Contains("ServerInfo  \"Server: World 2\"", strOut);
			// Searches only the output after the connect click: the chosen world needs no
			// ePreAccountLogin_REQ.
			Assert.DoesNotContain("[SEND]ePreAccountLogin_REQ", strOut.Substring(strOut.IndexOf("> click {index:1}")));
		}
	}
}
