/*
 * Connects the game to a Java plugin for a social account channel. Request methods call the
 * plugin's singleton, and the plugin's answers come back as strings to the on* methods. Login
 * takes two steps: onLogin only checks the status and asks for the user's own info. onGetMyInfo
 * then parses that record into mMyInfo and sends the game's pre-login request with the user id.
 * Friend lists and request recipients are parsed from pipe-separated results into mFriendsList and
 * mRequestUserIds. Only the first created component survives, persisting across scene loads.
 */
using System;
using UnityEngine;

using BestHTTP;

using SceneSys;

using JNetSys;
using EventSys;

public class WeldatoAndroidFacebook : MonoBehaviour
{
    public int m_nTempInit;

    private static AndroidJavaObject mJavaInstance = null;

    private static WeldatoAndroidFacebook mInstance = null;

    private static bool created = false;

    public FacebookUserInfo mMyInfo = null;
    public FacebookUserInfo[] mFriendsList = null;
    public string[] mRequestUserIds = null;
    /// <summary>
    /// Unity's bool conversion treats a destroyed component as false, so a new GameObject is
    /// created both on first use and after destruction.
    /// </summary>
    public static WeldatoAndroidFacebook Obj
    {
        get
        {
            if (!mInstance)
            {
                mInstance = new GameObject("WeldatoAndroidFacebook").AddComponent<WeldatoAndroidFacebook>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The static created flag is set only once, so every later copy destroys its own GameObject.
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
            Debug.Log("WeldatoAndroidFacebook Awake!!!!!");
        }
    }

    /// <summary>
    /// Builds a Java object for the plugin class and calls its static Instance for the singleton.
    /// The result is cached so every call reaches the same Java object.
    /// </summary>
    public static AndroidJavaObject GetJavaInstance()
    {
        if (mJavaInstance == null)
        {
            AndroidJavaObject PluginClass = new AndroidJavaObject("com.unite.login.channel.AndroidFacebook");
            mJavaInstance = PluginClass.CallStatic<AndroidJavaObject>("Instance");
        }

        return mJavaInstance;
    }

    public bool IsValid()
    {
        return GetJavaInstance().Call<bool>("isValid");
    }
    public void Login()
    {
        GetJavaInstance().Call("login");
    }
    public void Logout()
    {
        GetJavaInstance().Call("logout");
    }
    public void GetMyInfo()
    {
        GetJavaInstance().Call("getMyInfo");
    }
    public void GetFriendsList()
    {
        GetJavaInstance().Call("friendsList");
    }
    /// <summary>
    /// Passes the five strings to the plugin's request method in this order; the outcome arrives in
    /// onRequest.
    /// </summary>
    public void Request(
        string targetIds,
        string title,
        string message,
        string redirectUrl,
        string data)
    {
        GetJavaInstance().Call("request", targetIds, title, message, redirectUrl, data);
    }

    /// <summary>
    /// Passes the six strings to the plugin's publish method; onPublish only logs and toasts the
    /// result.
    /// </summary>
    public void Publish(
        string targetIds,
        string name,
        string title,
        string contents,
        string imageUrl,
        string linkUrl)
    {
        GetJavaInstance().Call("publish", targetIds, name, title, contents, imageUrl, linkUrl);
    }

    public void onLogin(string result)
    {
        Debug.Log("WeldatoAndroidFacebook onLogin result: " + result);

        // A plain string comparison: only exactly "0" counts as success, and any other text takes
        // the failure branch instead of throwing.
        if (result == "0")
        {
            // The pre-login request is not sent here; it waits for the user id delivered to
            // onGetMyInfo.
            GetMyInfo();
        }
        else
        {
            SceneSys.JPage.obj.CloseWait();
            WeldatoLoginSystem.Obj.ShowForceToastMessage(Strings.GetSTR("UI0354"));
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoAndroidFacebook onLogin:" + result);
    }

    public void onLogout(string result)
    {
        Debug.Log("WeldatoAndroidFacebook onLogout result: " + result);

        // With no server account logged in (negative UID), the open_total_login_panel event runs;
        // otherwise only the toast follows.
        if (JNetClient.Obj.m_nAccountUID < 0)
        {
			EventKey event_callback = new EventKey();
			event_callback.key = "open_total_login_panel";
			event_callback.Run();
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoAndroidFacebook onLogout:" + result);
    }

    public void onGetMyInfo(string result)
    {
        Debug.Log("WeldatoAndroidFacebook onGetMyInfo result: " + result);

        // Expects "code|record" and reads only field 1. "NULL" clears mMyInfo and sends no login
        // request.
        string[] resultArray = result.Split('|');
        string myinfo = resultArray[1];
        if (myinfo.Equals("NULL"))
        {
            mMyInfo = null;
        }
        else
        {
            mMyInfo = new FacebookUserInfo(myinfo);
			SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK, true, true);
            // The user id fills both the first and third arguments of the pre-login request, with
            // an empty string between them.
            JNetSys.JNetClient.Obj.PreAccountLogin_REQ(mMyInfo.GetUserId(), string.Empty, mMyInfo.GetUserId(), (int)WeldatoLoginSystem.LOGIN_TYPE.FACEBOOK);
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoAndroidFacebook onGetMyInfo:" + result);
    }

    public void onGetFriendsList(string result)
    {
        Debug.Log("WeldatoAndroidFacebook onGetFriendsList result: " + result);

        // Expected form is "code|count|record|record...". For "0|2|A|B" the count is 2 and the
        // records come from indexes 2 and 3, while "NULL" in field 1 clears the list.
        string[] resultArray = result.Split('|');
        string myinfo = resultArray[1];
        if (myinfo.Equals("NULL"))
        {
            mFriendsList = null;
        }
        else
        {
            int nResult = System.Convert.ToInt32(resultArray[1]);
            // A count of zero or less leaves mFriendsList as it was.
            if (nResult > 0)
            {
                mFriendsList = new FacebookUserInfo[nResult];
                for (int i = 0; i < nResult; i++)
                {
                    mFriendsList[i] = new FacebookUserInfo(resultArray[i + 2]);
                }
            }
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoAndroidFacebook onGetFriendsList:" + result);
    }

    public void onRequest(string result)
    {
        Debug.Log("WeldatoAndroidFacebook onRequest result: " + result);

        // Expects "code|count|id,id,...". For "0|2|111,222" the ids become ["111","222"]. The
        // count only decides whether to parse, and the number of ids comes from the comma split.
        string[] resultArray = result.Split('|');
        string myinfo = resultArray[1];
        if (myinfo.Equals("NULL"))
        {
            mRequestUserIds = null;
        }
        else
        {
            int nResult = System.Convert.ToInt32(resultArray[1]);
            if (nResult > 0)
            {
                Debug.Log("WeldatoAndroidFacebook onRequest userIds: " + resultArray[2]);
                mRequestUserIds = resultArray[2].Split(',');
            }
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoAndroidFacebook onRequest:" + result);
    }

    public void onPublish(string result)
    {
        Debug.Log("WeldatoAndroidFacebook onPublish result: " + result);

        WeldatoLoginSystem.Obj.ShowToastMessage("WeldatoAndroidFacebook onPublish:" + result);
    }

    /// <summary>
    /// Holds one user's name, id, picture and app-user flag, set once at construction.
    /// </summary>
    public class FacebookUserInfo
    {
        private string name;
        private string uid;
        private string pic_square;
        private bool is_app_user;

        public FacebookUserInfo(
            string name,
            string uid,
            string pic_square,
            bool is_app_user)
        {
            this.name = name;
            this.uid = uid;
            this.pic_square = pic_square;
            this.is_app_user = is_app_user;
        }

        public FacebookUserInfo(string unity3dString)
        {
            Debug.Log("WeldatoAndroidFacebook FacebookUserInfo unity3dString: " + unity3dString);
            // Four comma-separated fields in fixed order: name, uid, picture and the app-user
            // flag. The flag is true only for the exact lowercase "true".
            string[] unity3dStringArray = unity3dString.Split(',');
            this.name = unity3dStringArray[0];
            this.uid = unity3dStringArray[1];
            this.pic_square = unity3dStringArray[2];
            this.is_app_user = (unity3dStringArray[3].Equals("true")) ? true : false;
        }

        public string GetName()
        {
            return name;
        }
        public string GetUserId()
        {
            return uid;
        }
        public string GetPicture()
        {
            return pic_square;
        }
        public bool IsAppUser()
        {
            return is_app_user;
        }
    }
}
