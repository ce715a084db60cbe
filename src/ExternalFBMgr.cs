/*
 * Drives the Facebook SDK for the game: initialization, login, and Graph API queries for page
 * likes, page info, the friend list, a profile picture and permissions. Every query goes through
 * SendFacebookAPI, which opens a wait popup that each completion callback closes before it reads
 * the JSON reply. A successful login either starts a game account login or sends the Facebook id
 * to the server, depending on game_login. The like check chains into a page info query. The friend
 * list is cached by id for name lookups and sent to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;
using SceneSys;

// Facebook 플러그인 관리자         //

public class ExternalFBMgr : MonoBehaviour
{
    // Public Variables.
    public bool call_like = false;
    /// <summary>
    /// When true, a successful login starts an account login with the Facebook id, and a failed one
    /// offers retry or quit instead of a plain notice.
    /// </summary>
    public bool game_login = false;
        
    // Private Variables.
    private bool m_bCreated = false;
    /// <summary>
    /// Gates every diagnostic Debug.Log in this class.
    /// </summary>
    private bool m_bShowLog = true;
    /// <summary>
    /// Page id used by both the like query and the page info query.
    /// </summary>
    private string m_strPageID = "YOUR_FACEBOOK_PAGE_ID";
    /// <summary>
    /// Picture URL stored by OnFriendPictureComplete from the last picture reply.
    /// </summary>
    private string m_strProfileTexURL = string.Empty;
    /// <summary>
    /// Maps friend id to name; each successful friend list reply rebuilds it from scratch, and
    /// FacebookFriendName reads it.
    /// </summary>
    private Dictionary<string, string> dicFacebookFriend = new Dictionary<string, string>();
    
    // Singleton Instance.
    private static ExternalFBMgr m_Instance = null;
    public static ExternalFBMgr obj
    {
        get
        {
            // The first read creates a fresh GameObject carrying this component instead of
            // searching the scene.
            if (m_Instance == null)
            {
                m_Instance = (new GameObject("ExternalFBMgr").AddComponent<ExternalFBMgr>());
                if (m_Instance == null)
                {
                    Debug.LogError("Can not found object 'ExternalFBMgr'");
                    return null;
                }
            }

            return m_Instance;
        }
    }

    //=======================================================================//
    // Public Function
    //=======================================================================//

    void Awake()
    {
        if (m_bCreated)
        {
            Destroy(gameObject);
            return;
        }

        m_bCreated = true;
        DontDestroyOnLoad(gameObject);
    }

    // App 활성화 (Deeplink로 앱이 실행 되었을 때 활성화 해준다.)
    public void FacebookActivateApp()
    {
        if (m_bShowLog)
            Debug.Log("FB.IsInitialized: " + FB.IsInitialized);

        // Initializes the SDK only when it is not yet initialized; OnInitComplete just logs.
        if (FB.IsInitialized == false)
            FB.Init(OnInitComplete);
    }

    // Facebook Login 진행.
    public void FacebookLogin()
    {
        if (m_bShowLog)
            Debug.Log("FacebookLogin");

        // If the user is already logged in, there is no login and no wait popup; OnLoginComplete
        // closes the popup opened below.
        if (FB.IsLoggedIn != false)
            return;

        // Wait Window
        JPage.obj.PopupWait();

        // Permission Settings.
        string perms = "user_friends, user_likes";

        FB.Login(perms, OnLoginComplete);
    }

    // '/me/likes' API로 Like 여부 확인.
    public void FacebookLike()
    {
        // Each query method returns silently when not logged in, so no popup is shown and no
        // callback runs.
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookLike");

        // The reply's data list holds the page when the user likes it and is empty otherwise;
        // OnLikeComplete branches on that.
        SendFacebookAPI("/me/likes/" + m_strPageID, OnLikeComplete);
    }

    // '/페이지 ID' API로 페이지 정보 수령.
    public void FacebookPageInfo()
    {
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookPageInfo");

        SendFacebookAPI("/" + m_strPageID, OnPageInfoComplete);
    }

    // '/me/friends' API로 친구 리스트 수령.
    public void FacebookFriendList()
    {
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookFriendList");

        SendFacebookAPI("/me/friends", OnFriendListComplete);
    }

    // '/페이스북 ID/picture' API로 친구 프로필 이미지 URL 주소 수령.
    public void FacebookFriendPicture(string id)
    {
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookFriendPicture");

        SendFacebookAPI("/" + id + "/picture", OnFriendPictureComplete);
    }

    // '/me/permissions' API 권한 목록 확인.
    public void FacebookPermissions()
    {
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookPermissions");

        SendFacebookAPI("/me/permissions", OnPermissionsComplete);
    }

    // API전송 
    void SendFacebookAPI(string query, FacebookDelegate callback)
    {
        // Opened for every query; each completion callback closes it first, whatever the outcome.
        JPage.obj.PopupWait();

        Dictionary<string, string> query_dictionary = null;
        // Delegates compare equal when they wrap the same method on the same instance, so only
        // picture queries get the extra parameters.
        if (callback == OnFriendPictureComplete)
        {
            query_dictionary = new Dictionary<string, string>();
            // redirect=false asks for a JSON reply carrying data.url instead of the image itself,
            // which OnFriendPictureComplete reads; the requested size is 200 by 200.
            query_dictionary.Add("redirect", "false");
            query_dictionary.Add("height", "200");
            query_dictionary.Add("type", "normal");
            query_dictionary.Add("width", "200");
        }

        FB.API(query, HttpMethod.GET, callback, query_dictionary);
    }

    //=======================================================================//
    // Private Function
    //=======================================================================//

    // Facebook SDK 초기화 (초기화 마친시 Callback으로 받음)
    void OnInitComplete()
    {
        if (m_bShowLog)
            Debug.Log("OnInitComplete");
    }

    // Facebook Login 마친시 Callback으로 받음.
    void OnLoginComplete(FBResult result)
    {
        if (m_bShowLog)
            Debug.Log("OnLoginComplete: " + result.Error);

        // Closes the popup opened by FacebookLogin before judging the result; a reported error or
        // a still logged-out state counts as failure.
        JPage.obj.CloseWait();

        // 실패시
        if (result.Error != null || FB.IsLoggedIn == false)
        {
            if (game_login == true)
            {
                JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0979"), "retry_total_login_panel", "app_quit");
            }
            else
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0354"));
            }
            
            return;
        }

        // FB 로긴 타입 수정
        WeldatoLoginSystem.Obj.m_nLastLoginType = WeldatoLoginSystem.LOGIN_TYPE_FACEBOOK;

        // 성공시
        call_like = false;

        // game_login is reset after use, so later logins go through FacebookIdREQ instead.
        if (game_login == true)
        {
            JNetSys.JNetClient.Obj.AccountLogin_REQ(FB.UserId, string.Empty, FB.UserId, WeldatoLoginSystem.LOGIN_TYPE_FACEBOOK);
            game_login = false;
        }
        else
        {
            FacebookIdREQ();
        }

        // Runs after either branch: records the connection as an app event tagged with the user
        // id, and as a measured event.
        Dictionary<string, object> dics = new Dictionary<string, object>();
        dics["User ID"] = FB.UserId;
        FB.AppEvents.LogEvent(LogEvent.Connected_Facebook, null, dics);
        MATSDK.MATBinding.MeasureEvent("Connect_with_Facebook");
    }

    //======================================================================//
    // Like        

    // /me/likes API Callback 수령.
    void OnLikeComplete(FBResult result)
    {
        if (m_bShowLog)
            Debug.Log("OnLikeComplete: " + result.Text);

        JPage.obj.CloseWait();

        if (result.Error != null)
        {
            JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0354"));
            return;
        }

        Dictionary<string, object> query_dictionary = null;

        if (!string.IsNullOrEmpty(result.Text))
        {
            query_dictionary = (Dictionary<string, object>)Json.Deserialize(result.Text);
        }

        // An empty reply or one without a data key shows nothing; the wait popup is already
        // closed.
        if( query_dictionary != null && query_dictionary.ContainsKey("data"))
        {
            List<object> user_dictionary = query_dictionary["data"] as List<object>;

            // An empty list means the page is not liked, so the page info query follows to offer
            // its link. A non-empty list shows the yes/no box tied to shop_buy_product_final.
            if( user_dictionary.Count == 0 )
            {
                FacebookPageInfo();
            }
            else
            {
				JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0959"), "shop_buy_product_final");
            }
        }
    }

    //======================================================================//
    // Info        

    // /페이지 ID API Callback 수령.
    void OnPageInfoComplete(FBResult result)
    {
        if (m_bShowLog)
            Debug.Log("OnPageInfoComplete: " + result.Text);

        JPage.obj.CloseWait();

        if (result.Error != null)
        {
            JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0354"));
            return;
        }

        Dictionary<string, object> query_dictionary = null;

        if (!string.IsNullOrEmpty(result.Text))
        {
            query_dictionary = (Dictionary<string, object>)Json.Deserialize(result.Text);
        }

        if (query_dictionary != null && query_dictionary.ContainsKey("link") == true)
        {
            string url = (string)query_dictionary["link"];
            // The page link is passed along with the try_web_link action.
            JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0961"), "try_web_link", new string[] { url }, null);
        }
    }

    //======================================================================//
    // FriendList        

    // /me/friends API Callback 수령.
    void OnFriendListComplete(FBResult result)
    {
        if (m_bShowLog)
            Debug.Log("OnFriendListComplete: " + result.Text);

        JPage.obj.CloseWait();

        if (result.Error != null)
        {
            JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0354"));
            return;
        }

        Dictionary<string, object> query_dictionary = null;

        if (!string.IsNullOrEmpty(result.Text))
        {
            query_dictionary = (Dictionary<string, object>)Json.Deserialize(result.Text);
        }

        if (query_dictionary != null && query_dictionary.ContainsKey("data"))
        {
            // The old cache is cleared before filling, so ids missing from the new reply
            // disappear; a repeated id in one reply makes Add throw.
            dicFacebookFriend.Clear();
            List<string> listFriend = new List<string>();
            List<object> user_dictionary = query_dictionary["data"] as List<object>;
            foreach (Dictionary<string, object> dic in user_dictionary)
            {
                string id = ((string)dic["id"]);
                string name = ((string)dic["name"]);
                dicFacebookFriend.Add(id, name);
                listFriend.Add(id);
            }
            
            // Only the ids go to the server; the names stay in the local cache.
            FacebookFriendListREQ(listFriend);
        }
    }

    //======================================================================//
    // Picture

    // /f-id/picture API Callback 수령.
    void OnFriendPictureComplete(FBResult result)
    {
        if (m_bShowLog)
            Debug.Log("OnFriendPicture: " + result.Text);

        JPage.obj.CloseWait();

        // Errors here show no message box, unlike the other queries, and leave the stored URL
        // unchanged.
        if (result.Error != null)
        {
            return;
        }

        Dictionary<string, object> query_dictionary = null;

        if (!string.IsNullOrEmpty(result.Text))
        {
            query_dictionary = (Dictionary<string, object>)Json.Deserialize(result.Text);
        }

        if (query_dictionary != null && query_dictionary.ContainsKey("data"))
        {
            // Here data is read as a single object, not a list as in the like and friend replies.
            Dictionary<string, object> data_dictionary = query_dictionary["data"] as Dictionary<string, object>;

            if (data_dictionary != null && data_dictionary.ContainsKey("url") == true)
            {
                m_strProfileTexURL = (string) data_dictionary["url"];
            }
        }
    }

    //======================================================================//
    // Permissions        

    // /me/permissions API Callback 수령.
    void OnPermissionsComplete(FBResult result)
    {
        if (m_bShowLog)
            Debug.Log("OnPermissionsComplete: " + result.Text);

        JPage.obj.CloseWait();
    }

    //======================================================================//
    // 게임내 기능
    //======================================================================//

    public string FacebookFriendName(string id)
    {
        string result = string.Empty;
        // Returns an empty string for an unknown id or before any friend list has arrived.
        if (dicFacebookFriend.Count == 0)
            return result;

        if (dicFacebookFriend.ContainsKey(id))
        {
            result = dicFacebookFriend[id];
        }

        return result;
    }

    public void FacebookIdREQ()
    {
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookIdREQ");
                
        // Sends the logged-in user's Facebook id through FacebookConnect_REQ; does nothing when
        // logged out.
        JNetSys.JNetClient.Obj.FacebookConnect_REQ(FB.UserId);
    }

    void FacebookFriendListREQ(List<string> listInfo)
    {
        if (FB.IsLoggedIn == false)
            return;

        if (m_bShowLog)
            Debug.Log("FacebookFriendListREQ");

        JNetSys.JNetClient.Obj.FacebookFriendList_REQ(listInfo);
    }
    
    //////////////////////////////////////////////////////////////////////////////

    public class LogEvent
    {
        /// <summary>
        /// Event name strings for FB.AppEvents.LogEvent; OnLoginComplete logs Connected_Facebook.
        /// </summary>
        public const string Installed = "INSTALLED";
        public const string Launched = "LAUNCHED";
        public const string Completed_Registration = "COMPLETED_REGISTRATION";
        public const string Completed_Tutorial = "COMPLETED_TUTORIAL";
        public const string Completed_Chapter = "COMPLETED_CHAPTER";
        public const string Purchased = "PURCHASED";
        public const string Viewed_Content = "VIEWED_CONTENT";
        public const string Clicked_MoreApp = "CLICKED_MOREAPPS";
        public const string Connected_Facebook = "CONNECTED_FACEBOOK";
        public const string Invited_Friends = "INVITED_FRIENDS";
        public const string Established_Guild = "ESTABLISHED_GUILD";
    }
}
