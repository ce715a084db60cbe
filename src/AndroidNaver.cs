/*
 * Connects the game to a Java login plugin for one account channel. Each public request method
 * calls a method on the plugin's singleton, and the plugin's answers come back as single strings
 * to the on* methods. Results are pipe-separated text whose first field is a status code, and user
 * records inside them are comma-separated fields parsed by NaverUserInfo. A successful login sends
 * the game's pre-login request with the returned unique key and then asks for the user's own info,
 * which ends up in mMyInfo. The friends list fills mFriendsList, and only the first created
 * component survives, persisting across scene loads.
 */
using System;
using UnityEngine;

using BestHTTP;

using SceneSys;

using JNetSys;

public class AndroidNaver : MonoBehaviour
{
    private static AndroidNaver mInstance = null;

    private static bool created = false;

    public NaverUserInfo mMyInfo = null;
    public NaverUserInfo[] mFriendsList = null;
    /// <summary>
    /// Creates the GameObject on first use; Unity's overloaded null check also treats a destroyed
    /// instance as missing.
    /// </summary>
    public static AndroidNaver GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameObject("AndroidNaver").AddComponent<AndroidNaver>();
        }
        return mInstance;
    }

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
            Debug.Log("AndroidNaver Awake!!!!!");
        }
    }

    private static AndroidJavaObject mJavaInstance = null;

    /// <summary>
    /// Builds a Java object for the plugin class and calls its static Instance to get the
    /// singleton. The result is cached in mJavaInstance, so later calls reuse the same Java object.
    /// </summary>
    public static AndroidJavaObject GetJavaInstance()
    {
        if (mJavaInstance == null)
        {
            AndroidJavaObject PluginClass = new AndroidJavaObject("com.unite.login.channel.AndroidNaver");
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
    public void Unregister()
    {
        GetJavaInstance().Call("unregister");
    }
    public void GetMyInfo()
    {
        GetJavaInstance().Call("getMyInfo");
    }
    public void GetFriendsList()
    {
        GetJavaInstance().Call("friendsList");
    }

    public void onLogin(string result)
    {
        Debug.Log("AndroidNaver onLogin result: " + result);

        // Expected form is "code|uniqueKey": for "0|abc" the code is 0 and "abc" becomes the login
        // key. A non-numeric code makes Convert.ToInt32 throw.
        string[] resultArray = result.Split('|');
        int nResult = System.Convert.ToInt32(resultArray[0]);
        if (nResult == 0)
        {
            string strUniqueKey = resultArray[1];
			SceneSys.JPage.obj.PopupWait(Any.timeWaitNetACK, true, true);
            JNetSys.JNetClient.Obj.PreAccountLogin_REQ(strUniqueKey, string.Empty, string.Empty, (int)WeldatoLoginSystem.LOGIN_TYPE.NAVER);

            // Requested only after the pre-login request has gone out; the reply arrives in
            // onGetMyInfo.
            GetMyInfo();
        }
        else
        {
            SceneSys.JPage.obj.CloseWait();
            WeldatoLoginSystem.Obj.ShowForceToastMessage(Strings.GetSTR("UI0345"));
        }

        // This debug toast runs on both the success and failure paths.
        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidNaver onLogin:" + result);
    }

    public void onLogout(string result)
    {
        Debug.Log("AndroidNaver onLogout result: " + result);

        // The whole string must be numeric. A result of 0 shows a message that raises
        // confirm_logout when confirmed; any other value shows a message with no follow-up event.
        if (System.Convert.ToInt32(result) == 0)
        {
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0710"), "confirm_logout");

        }
        else
        {
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0712"));
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidNaver onLogout:" + result);
    }

    public void onUnregister(string result)
    {
        Debug.Log("AndroidNaver onUnregister result: " + result);

        // Only a result of exactly 0 quits the application; any other value leaves the app running
        // and shows a message.
        if (System.Convert.ToInt32(result) == 0)
        {
            Application.Quit();
        }
        else
        {
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0713"));
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidNaver onUnregister:" + result);
    }

    public void onGetMyInfo(string result)
    {
        Debug.Log("AndroidNaver onGetMyInfo result: " + result);

        // Field 1 holds either "NULL" or one comma-separated record. Field 0 is never checked, so
        // a non-zero code that still carries a record sets mMyInfo.
        string[] resultArray = result.Split('|');
        string myinfo = resultArray[1];
        if (myinfo.Equals("NULL"))
        {
            mMyInfo = null;
        }
        else
        {
            mMyInfo = new NaverUserInfo(myinfo);
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidNaver onGetMyInfo:" + result);
    }

    public void onGetFriendsList(string result)
    {
        Debug.Log("AndroidNaver onGetFriendsList result: " + result);

        // Expected form is "code|count|record|record...". For "0|2|A|B" the count is 2 and the
        // records are read from indexes 2 and 3. Field 1 serves both as the NULL marker and as the
        // count.
        string[] resultArray = result.Split('|');
        string myinfo = resultArray[1];
        if (myinfo.Equals("NULL"))
        {
            mFriendsList = null;
        }
        else
        {
            int nResult = System.Convert.ToInt32(resultArray[1]);
            // A count of zero or less leaves mFriendsList holding whatever it held before.
            if (nResult > 0)
            {
                mFriendsList = new NaverUserInfo[nResult];
                for (int i = 0; i < nResult; i++)
                {
                    mFriendsList[i] = new NaverUserInfo(resultArray[i + 2]);
                }
            }
        }

        WeldatoLoginSystem.Obj.ShowToastMessage("AndroidNaver onGetFriendsList:" + result);
    }

    /// <summary>
    /// Holds one user's profile values, set once at construction and exposed only through getters.
    /// </summary>
    public class NaverUserInfo
    {
        private string memberNo;
        private string nickname;
        private string inviteCode;
        private string imageUrl;
        private bool hasProfileYN;

        public NaverUserInfo(string memberNo,
            string nickname,
            string inviteCode,
            string imageUrl,
            bool hasProfileYN)
        {
            this.memberNo = memberNo;
            this.nickname = nickname;
            this.inviteCode = inviteCode;
            this.imageUrl = imageUrl;
            this.hasProfileYN = hasProfileYN;
        }

        public NaverUserInfo(string unity3dString)
        {
            Debug.Log("AndroidNaver NaverUserInfo unity3dString: " + unity3dString);
            // A record is five comma-separated fields in fixed order, so a field that contains a
            // comma shifts every later field. The profile flag is true only for the exact
            // lowercase "true".
            string[] unity3dStringArray = unity3dString.Split(',');
            this.memberNo = unity3dStringArray[0];
            this.nickname = unity3dStringArray[1];
            this.inviteCode = unity3dStringArray[2];
            this.imageUrl = unity3dStringArray[3];
            this.hasProfileYN = (unity3dStringArray[4].Equals("true")) ? true : false;
        }

        public string GetMemberNo()
        {
            return memberNo;
        }
        public string GetNickName()
        {
            return nickname;
        }
        public string GetInviteCode()
        {
            return inviteCode;
        }
        public string GetImageUrl()
        {
            return imageUrl;
        }
        public bool HasProfileYN()
        {
            return hasProfileYN;
        }
    }
}
