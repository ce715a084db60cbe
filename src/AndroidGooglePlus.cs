/*
 * Wraps the Google Play connection and manager singletons in one persistent component. Login,
 * logout, score, leaderboard and achievement calls are forwarded to those singletons unchanged.
 * onLogin receives the connection result. On success it sends the game's pre-login request with
 * the player id; on failure it offers a retry. onLogout sends the player back to a login panel or
 * to the Login scene. Callers reach the component through Obj, and Awake keeps only the first copy
 * alive across scene loads.
 */
using UnityEngine;

using BestHTTP;

using SceneSys;

using JNetSys;
using JCoreSys;
using EventSys;

public class AndroidGooglePlus : MonoBehaviour
{
    public int m_nTempInit;

    public bool m_bIsValid;
    private static bool created = false;
	private static AndroidGooglePlus mInstance = null;
	/// <summary>
	/// Unity's bool conversion treats a destroyed component as false, so a destroyed instance is
	/// replaced by a new GameObject rather than returned.
	/// </summary>
	public static AndroidGooglePlus Obj
	{
		get {
			if(!mInstance)
			{
				mInstance = new GameObject("AndroidGooglePlus").AddComponent<AndroidGooglePlus>();
			}			
			return mInstance;
		}
	}

    /// <summary>
    /// The static created flag is set only once, so every copy after the first destroys its own
    /// GameObject while the first survives scene changes.
    /// </summary>
    private void Awake()
    {
        if (created)
        {
            DestroyObject(gameObject);
        }
        else
        {
            created = true;
            DontDestroyOnLoad(gameObject);
            Debug.Log("AndroidGooglePlus Awake!!!!!");
        }
    }

    private static AndroidJavaObject mJavaInstance = null;

    public bool IsValid()
    {
        return GooglePlayConnection.CheckState();
    }

	public void Login()
	{
        GooglePlayConnection.instance.connect();
	}

	public void Logout()
	{
        GooglePlayConnection.instance.disconnect();
	}

	public void SubmitScore(string leaderboardId, int score)
	{
        GooglePlayManager.instance.submitScoreById(leaderboardId, score);
	}

	public void DisplayAllLeaderboard()
	{
        GooglePlayManager.instance.showLeaderBoardsUI();
	}

	public void DisplayLeaderboard(string leaderboardId)
	{
        GooglePlayManager.instance.showLeaderBoardById(leaderboardId);
	}

	public void UnlockAchievement(string leaderboardId)
	{
        GooglePlayManager.instance.reportAchievementById(leaderboardId);
	}

	public void IncrementAchievement(string id, int numSteps)
	{
        GooglePlayManager.instance.incrementAchievementById(id, numSteps);
	}

	public void DisplayAchievement()
	{
        GooglePlayManager.instance.showAchivmentsUI();
	}

    public void onLogin(bool bSuccess)
    {
		Debug.Log("AndroidGooglePlus onLogin result: " + bSuccess);

        // Stops here when an account is already logged in (UID other than -1), unless
        // Info.change_scene_usa is set.
        if (Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID != -1 && !Info.change_scene_usa)
            return;

        // Set before the result is checked, so a failed attempt still records the last login type.
        WeldatoLoginSystem.Obj.m_nLastLoginType = WeldatoLoginSystem.LOGIN_TYPE_GOOGLE;

        if(bSuccess && GooglePlayManager.instance.player != null)
        {
            string player_id = GooglePlayManager.instance.player.playerId;
			// The wait popup opens before the request goes out, while the failure path closes any
			// open wait.
			SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK, true, true);
            JNetSys.JNetClient.Obj.PreAccountLogin_REQ(player_id, string.Empty, string.Empty, (int)WeldatoLoginSystem.LOGIN_TYPE.GOOGLEPLUS);

            m_bIsValid = true;
        }
        else
        {
            SceneSys.JPage.obj.CloseWait();
            WeldatoLoginSystem.Obj.ShowForceToastMessage(Strings.GetSTR("UI0344"));

            // The yes and no answers run the two event keys given here.
            SceneSys.JPage.obj.MsgBoxYesorNo( Strings.GetSTR("UI0344"), "retry_total_login_panel", "app_quit");
        }
    }

    public void onLogout(string result)
    {
        Debug.Log("AndroidGooglePlus onLogout result: " + result);
        
        // A negative UID means no server account is logged in, so the open_total_login_panel event
        // is run.
        if(JNetClient.Obj.m_nAccountUID < 0)
        {
            EventKey event_callback = new EventKey();
            event_callback.key = "open_total_login_panel";
            event_callback.Run();
        }

		// The flag is cleared after the Login scene opens, so one set flag causes one return to
		// that scene; pass_loading_onetime is set just before.
		if(Info.google_logout)
        {
            LoadingState.DeleteSingle();
			Info.pass_loading_onetime = true;
            SceneMgr.single.OpenScene("Login");
			Info.google_logout = false;
        }
        
        m_bIsValid = false;

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidGooglePlus onLogout:" + result);
    }

    public void onGetLeaderboardMaxScore(string result)
    {
        Debug.Log("AndroidGooglePlus onGetLeaderboardMaxScore result: " + result);

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidGooglePlus onGetLeaderboardMaxScore:" + result);
    }

    public void onBoardClosed(string result)
    {
        Debug.Log("AndroidGooglePlus onBoardClosed result: " + result);

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidGooglePlus onBoardClosed:" + result);
    }
}
