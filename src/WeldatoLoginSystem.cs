/*
 * Calls Java methods on the current Android activity for the game and receives string callbacks
 * back from it. Awake, on the first instance only, stores the activity object and calls the
 * Facebook, Google Plus and Naver accessors, discarding their values. Every later activity call
 * goes through that stored mActivity. The state kept here is the last chosen login type, which
 * GetLoginTypeName turns into a localized name, and the push ID delivered through
 * WeldatoSolution's push callback. Most callback methods only log, and they show a toast when
 * DEBUG is set.
 */
using MATSDK;
using UnityEngine;

/// <summary>
/// Singleton bridge from the game to the Android activity. It also receives the banner and push
/// callbacks that WeldatoSolution forwards.
/// </summary>
public class WeldatoLoginSystem : MonoBehaviour, WeldatoSolution.PrimaryBannerCallback, WeldatoSolution.FinishBannerCallback, WeldatoSolution.PushCallback
{
    /// <summary>
    /// These are the numeric login types; onListSelector stores one of them in m_nLastLoginType.
    /// </summary>
    public const int LOGIN_TYPE_NONE = 0;
    public const int LOGIN_TYPE_WELDATO = 1;
    public const int LOGIN_TYPE_FACEBOOK = 2;
    public const int LOGIN_TYPE_GOOGLE = 3;
    public const int LOGIN_TYPE_NAVER = 4;
    public const int LOGIN_TYPE_KAKAO = 5;
    public const int LOGIN_TYPE_BAND = 6;
    public const int LOGIN_TYPE_GUEST = 7;
    public const int LOGIN_TYPE_GAMECENTER = 8;
    /// <summary>
    /// Only three of the types above are listed here; the rest exist only as int constants.
    /// </summary>
    public enum LOGIN_TYPE
    {
        FACEBOOK = LOGIN_TYPE_FACEBOOK,
        GOOGLEPLUS = LOGIN_TYPE_GOOGLE,
        NAVER = LOGIN_TYPE_NAVER,
    }

    private static bool created = false;
    public static bool DEBUG = false;
    public static string VERIOSN = "1.0.1";

    /// <summary>
    /// Starts at LOGIN_TYPE_NONE, for which GetLoginTypeName selects no string key.
    /// </summary>
    public int m_nLastLoginType = LOGIN_TYPE_NONE;
    // singleton
    public static WeldatoLoginSystem Obj
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameObject("WeldatoLoginSystem").AddComponent<WeldatoLoginSystem>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // Later copies are destroyed and skip the setup below, so only the first instance gets an
        // activity reference.
        if (WeldatoLoginSystem.created)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            WeldatoLoginSystem.created = true;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            // The values are thrown away; these reads only make the three accessors run at
            // startup.
            int temp = WeldatoAndroidFacebook.Obj.m_nTempInit;
            temp = AndroidGooglePlus.Obj.m_nTempInit;
            AndroidNaver temp2 = AndroidNaver.GetInstance();

            Debug.Log("WeldatoLoginSystem Version: " + VERIOSN + ", Debug: " + DEBUG);
            Debug.Log("WeldatoLoginSystem Awake!!!!!");
        }
    }

    public AndroidJavaObject GetFacebook()
    {
        // CallStatic on the activity object calls a static Java method of the activity's class.
        return mActivity.CallStatic<AndroidJavaObject>("getFacebook");
    }

    public AndroidJavaObject GetGooglePlus()
    {
        return mActivity.CallStatic<AndroidJavaObject>("getGooglePlus");
    }

    public AndroidJavaObject GetNaver()
    {
        return mActivity.CallStatic<AndroidJavaObject>("getNaver");
    }

    public bool IsRunning()
    {
        // This is the only activity call here that checks for a missing activity; without one it
        // returns false.
        if (mActivity != null)
        {
            return mActivity.Call<bool>("isWeldatoUiLayoutVisible");
        }

        return false;
    }

    public void BannerShowPrimary()
    {
        WeldatoSolution.ShowPrimaryBanner(this);
    }

    public void BannerFinish()
    {
        WeldatoSolution.ShowFinishBanner(this);
    }


    public void WeldatoAnalyStart(string strVersion)
    {
        mActivity.Call("WeldatoLog_StartRun", strVersion);
    }

    public void WeldatoAnalyLogin(string strVersion, string strUserID, string strName )
    {
        mActivity.Call("WeldatoLog_Login", strVersion, strUserID, strName);
    }

    public void AppQuit(string strTemp)
    {
        Application.Quit();
    }

    public void AppRestart()
    {
        mActivity.Call("AppRestart");
    }

    public void ShowForceToastMessage(string message)
    {
        mActivity.Call("showToast", message);
    }

    public void ShowToastMessage(string message)
    {
        // Silent unless DEBUG is set; ShowForceToastMessage always shows.
        if (DEBUG == false)
            return;

        mActivity.Call("showToast", message);
    }

    public void SetWeldatoUiLayout()
    {
        mActivity.Call("setWeldatoUiLayout");
    }

    public void SetWeldatoFacebookInviteUiLayout(string gameId, int inviteCnt, string inviteTitle, string inviteMessage)
    {
        mActivity.Call("setWeldatoFacebookInviteUiLayout", gameId, inviteCnt, inviteTitle, inviteMessage);
    }

    public void GetWeldatoFacebookInvitorUser(string invitedId)
    {
        mActivity.Call("getWeldatoFacebookInvitorUser", invitedId);
    }

    public void SetWeldatoLoginConfirm(bool success)
    {
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem SetWeldatoLoginConfirm:" + success);

        mActivity.Call("setWeldatoLoginConfirm", success);
        
    }

    public bool CheckPubService()
    {
        bool bPub = false;

        bPub = mActivity.Call<bool>( "IsPubService" );

        // True when the Java flag and Info._IsPubService agree, both true or both false.
        // JBillingMgr.StartPurchase stops when this returns false.
        return bPub == Info._IsPubService;
    }

    public string GetXigncodeCookie()
    {
        string strCookie = "-1";

        strCookie = mActivity.Call<string>("GetXigncodeCookie");

        return strCookie;
    }

    // javacall
    public string GetLoginTypeName()
    {
        string strName = string.Empty;

        // Any other value, including LOGIN_TYPE_NONE, leaves the key empty when it is passed to
        // Strings.GetSTR.
        switch ( m_nLastLoginType )
        {
            case LOGIN_TYPE_WELDATO:
                strName = "UI0703";
                break;
            case LOGIN_TYPE_FACEBOOK:
                strName = "UI0704";
                break;
            case LOGIN_TYPE_GOOGLE:
                strName = "UI0705";
                break;
            case LOGIN_TYPE_NAVER:
                strName = "UI0706";
                break;
            case LOGIN_TYPE_KAKAO:
                strName = "UI0707";
                break;
            case LOGIN_TYPE_BAND:
                strName = "UI0708";
                break;
            case LOGIN_TYPE_GUEST:
                strName = "UI0709";
                break;
            case LOGIN_TYPE_GAMECENTER:
                strName = "UI0980";
                break;
            default:
                break;
        }

        string strValue = Strings.GetSTR(strName);

        return strValue;
    }

    public void onLoginResult(string type)
    {
        Debug.Log("onLoginResult type: " + type);
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem onLoginResult:" + type);
    }

    public void onListSelector(string type)
    {
        Debug.Log("onListSelector type: " + type);
        // A non-numeric type throws here, before anything is recorded.
        int nType = System.Convert.ToInt32(type);
        // Only the WELDATO choice opens the in-game login panel. Every choice is still recorded
        // as the last login type.
        if (nType == LOGIN_TYPE_WELDATO)
        {
            EventSys.EventKey evtOpenLogin = new EventSys.EventKey();
            evtOpenLogin.key = "open_login_panel";
            evtOpenLogin.Run(null);
        }

        m_nLastLoginType = nType;
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem onListSelector:" + type);
    }

    public void onExitRequest(string state)
    {
        Debug.Log("onExitRequest state: " + state);
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem onExitRequest:" + state);
    }

    public void onWeldatoFacebookInvitorUser(string userId)
    {
        Debug.Log("onWeldatoFacebookInvitorUser userId: " + userId);
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem onWeldatoFacebookInvitorUser:" + userId);
    }

    public void onWeldatoFacebookInvited(string count)
    {
        Debug.Log("onWeldatoFacebookInvited count: " + count);
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem onWeldatoFacebookInvited:" + count);
        /* invited user count.. */
    }

    public void onWeldatoFacebookInviteFail(string state)
    {
        Debug.Log("onWeldatoFacebookInviteFail state: " + state);
        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoLoginSystem onWeldatoFacebookInviteFail:" + state);
        /* fail */
    }

    public void OnHackDetected( string strCode )
    {
        // When BundleHelper.isLauncher is true, the message text comes from BundleHelperStr and
        // shows as a toast. Otherwise the game's shutdown popup shows it with the code.
        if (BundleHelper.isLauncher == true)
        {
            ShowForceToastMessage(BundleHelperStr.GetSTR("UI0641", strCode));
        }
        else
            SceneSys.JPage.obj.PopupShutdown(Strings.GetSTR("UI0641", strCode));
    }

    public void Tapjoy_showOffers()
    {
        mActivity.Call("Tapjoy_showOffers");
    }

    public void Tapjoy_SetUserID(string strUserID)
    {
        mActivity.Call("Tapjoy_SetUserID", strUserID);
    }

    public void Applovin_PlayRewarded()
    {
        mActivity.Call("Applovin_PlayRewarded");
    }

    public void Applovin_SetUserID(string strUserID)
    {
        mActivity.Call("Applovin_SetUserID", strUserID);
    }

    public void Chartboost_MoreApps()
    {
        mActivity.Call("Chartboost_MoreApps");
    }

    public void Chartboost_ShowInterstitial( string strLoc )
    {
        mActivity.Call("Chartboost_ShowInterstitial", strLoc);
    }

    public void OndidCloseMoreApps(string strLoc)
    {
        Debug.Log("OndidCloseMoreApps, " + strLoc);
        // Clears the global button lock once the more-apps screen closes.
        Info.lockAllBtn = false;
    }

    public void StartGetPushID()
    {  
        // The result comes back later through WeldatoSolution.PushIdResult, which forwards it to
        // PushIdResult here.
        WeldatoSolution.GetPushId(this);
    }

    public void PushIdResult(string pushId)
    {
        // A null ID keeps the earlier value, so GetPushID returns "-" until a non-null ID arrives.
        if ( pushId != null )
            m_strPushID = pushId;
    }
    public string GetPushID()
    {
        return m_strPushID;
    }
    public string m_strPushID = "-";

    public void onFinishBannerCancel()
    {
        Debug.Log("onFinishBannerCancel");
    }

    public void onFinishBannerExit()
    {
        Debug.Log("onFinishBannerExit");

        // Choosing exit on the finish banner quits the application.
        AppQuit("-");
    }

    public void onPrimaryBannerClosed()
    {
        Debug.Log("onPrimaryBannerClosed");
    }

    public void onPrimaryBannerNoAd()
    {
        Debug.Log("onPrimaryBannerNoAd");
    }

    public void onPrimaryBannerNoMoreToday()
    {
        Debug.Log("onPrimaryBannerNoMoreToday");
    }

    private static WeldatoLoginSystem mInstance = null;
    AndroidJavaObject mActivity = null;
}
