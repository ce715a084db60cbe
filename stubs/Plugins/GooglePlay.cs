// Stand-in for the Google Play services plugin (GooglePlayConnection, GooglePlayManager,
// GooglePlayerTemplate) and Google Analytics (AndroidGoogleAnalytics): connect signs in the test user
// of GAME_SDK_USER or fails, and answers on a later frame through the game's "AndroidGooglePlus"
// object (onLogin / onLogout); scores, achievements, boards and analytics are logged.
using UnityEngine;

public class GooglePlayerTemplate
{
	public GooglePlayerTemplate(string strPlayerId)
	{
		playerId = strPlayerId;
	}

	public string playerId { get; private set; }
}

public class GooglePlayConnection
{
	public static readonly GooglePlayConnection instance = new GooglePlayConnection();

	public GPConnectionState state { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

	public static bool CheckState()
	{
		return instance.state == GPConnectionState.STATE_CONNECTED;
	}

	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTING;
		SdkCallbacks.Post(() =>
		{
			string strUser = SdkCallbacks.SignedInUser;
			bool bSuccess = strUser != null;
			state = bSuccess ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
			GooglePlayManager.instance.player = bSuccess ? new GooglePlayerTemplate(strUser) : null;
			SendToGame("onLogin", bSuccess);
		});
	}

	public void disconnect()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
		GooglePlayManager.instance.player = null;
		SdkCallbacks.Post(() => SendToGame("onLogout", state.ToString()));
	}

	private static void SendToGame(string strMethod, object value)
	{
		GameObject obj = GameObject.Find("AndroidGooglePlus");
		if (obj == null)
		{
			Debug.Log("GooglePlayConnection: no AndroidGooglePlus object for " + strMethod);
			return;
		}
		obj.SendMessage(strMethod, value);
	}
}

public class GooglePlayManager
{
	public static readonly GooglePlayManager instance = new GooglePlayManager();

	public GooglePlayerTemplate player { get; internal set; }

	public void submitScoreById(string leaderboardId, int score)
	{
		Debug.Log("GooglePlay submit score " + score + " to " + leaderboardId);
	}

	public void showLeaderBoardsUI()
	{
		Debug.Log("GooglePlay would show all leaderboards");
	}

	public void showLeaderBoardById(string leaderboardId)
	{
		Debug.Log("GooglePlay would show leaderboard " + leaderboardId);
	}

	public void reportAchievementById(string achievementId)
	{
		Debug.Log("GooglePlay unlock achievement " + achievementId);
	}

	public void incrementAchievementById(string achievementId, int numsteps)
	{
		Debug.Log("GooglePlay increment achievement " + achievementId + " by " + numsteps);
	}

	public void showAchivmentsUI()
	{
		Debug.Log("GooglePlay would show achievements");
	}
}

public class AndroidGoogleAnalytics
{
	public static readonly AndroidGoogleAnalytics instance = new AndroidGoogleAnalytics();

	public void StartTracking()
	{
		Debug.Log("GoogleAnalytics start tracking");
	}

	public void EnableAdvertisingIdCollection(bool mode)
	{
		Debug.Log("GoogleAnalytics advertising id collection " + mode);
	}
}
