/*
 * Bridges to the Java class com.weldato.solution.Unity3D for banners, user agreement, tracking and
 * push IDs. Each Show or Get method stores the caller's callback on the singleton and passes the
 * singleton's GameObject name to Java. The public method of matching name, which takes a string,
 * receives the reply, logs it and forwards it to the stored callback. Only one callback of each
 * kind is kept, so a newer request replaces the earlier receiver, and callbacks are not cleared
 * after use.
 */
using UnityEngine;

public class WeldatoSolution : MonoBehaviour
{
    // singleton
    public static WeldatoSolution GetInstance()
    {
        // Awake runs inside AddComponent, so AndroidInterfaceClz is set before the instance is
        // returned.
        if (mInstance == null)
        {
            mInstance = new GameObject("WeldatoSolution").AddComponent<WeldatoSolution>();
            // Kept across scene loads so that replies addressed to this object's name still find
            // it.
            DontDestroyOnLoad(mInstance.gameObject);
        }
        return mInstance;
    }

    public PrimaryBannerCallback PrimaryBannerCB;
    public FinishBannerCallback FinishBannerCB;
    public UserAgreeCallback UserAgreeCB;
    public PushCallback PushCB;

    private static WeldatoSolution mInstance = null;

    private AndroidJavaClass AndroidInterfaceClz;
    private static string VERSION = "1.0.1";
    public static bool DEBUG = true;

    void Awake()
    {
        AndroidInterfaceClz = new AndroidJavaClass("com.weldato.solution.Unity3D");
        AndroidInterfaceClz.CallStatic("DelayedInit");

        Debug.Log("WeldatoSolution Version: " + VERSION + ", ClassName: " + this.name);
        Debug.Log("UnityAndroidBridge Awake!!!!!");
    }

    public static void ShowPrimaryBanner(PrimaryBannerCallback cb)
    {
        // Stored before the Java call so the receiver is in place when the reply arrives.
        GetInstance().PrimaryBannerCB = cb;
        GetInstance().AndroidInterfaceClz.CallStatic("ShowPrimaryBanner", GetInstance().name);
    }

    public void onPrimaryBannerClosed(string temp)
    {
        Debug.Log("onPrimaryBannerClosed : " + temp);
        // The string argument is only logged; with no callback stored, the event is dropped.
        if (PrimaryBannerCB != null)
        {
            PrimaryBannerCB.onPrimaryBannerClosed();
        }
    }

    public void onPrimaryBannerNoAd(string temp)
    {
        Debug.Log("onPrimaryBannerNoAd : " + temp);
        if (PrimaryBannerCB != null)
        {
            PrimaryBannerCB.onPrimaryBannerNoAd();
        }
    }

    public void onPrimaryBannerNoMoreToday(string temp)
    {
        Debug.Log("onPrimaryBannerNoMoreToday : " + temp);
        if (PrimaryBannerCB != null)
        {
            PrimaryBannerCB.onPrimaryBannerNoMoreToday();
        }
    }

    public static void ShowFinishBanner(FinishBannerCallback cb)
    {
        GetInstance().FinishBannerCB = cb;
        GetInstance().AndroidInterfaceClz.CallStatic("ShowFinishBanner", GetInstance().name);
    }


    /// <summary>
    /// This overload also passes the message and the two button labels to Java.
    /// </summary>
    public static void ShowFinishBanner(string msg, string leftButton, string rightButton, FinishBannerCallback cb)
    {
        GetInstance().FinishBannerCB = cb;
        GetInstance().AndroidInterfaceClz.CallStatic("ShowFinishBanner", GetInstance().name, msg, leftButton, rightButton);
    }

    public void onFinishBannerCancel(string temp)
    {
        Debug.Log("onFinishBannerCancel : " + temp);
        if (FinishBannerCB != null)
        {
            FinishBannerCB.onFinishBannerCancel();
        }
    }

    public void onFinishBannerExit(string temp)
    {
        Debug.Log("onFinishBannerExit : " + temp);
        if (FinishBannerCB != null)
        {
            FinishBannerCB.onFinishBannerExit();
        }
    }

    public static void ShowUserAgree(UserAgreeCallback cb)
    {
        GetInstance().UserAgreeCB = cb;
        GetInstance().AndroidInterfaceClz.CallStatic("ShowUserAgree", GetInstance().name);
    }

    public void Agree(string temp)
    {
        Debug.Log("Agree : " + temp);
        if (UserAgreeCB != null)
        {
            UserAgreeCB.Agree();
        }
    }

    /// <summary>
    /// No callback is stored for this call or for the certificate and registration calls below.
    /// </summary>
    public static void SendAppTracking()
    {
        GetInstance().AndroidInterfaceClz.CallStatic("SendAppTracking");
    }

    public static void SetCertUserInfo(string userId, string userName)
    {
        GetInstance().AndroidInterfaceClz.CallStatic("SetCertUserInfo", userId, userName);
    }

    public static void SendAnayticsUserCert()
    {
        GetInstance().AndroidInterfaceClz.CallStatic("SendAnayticsUserCert");
    }

    public static void SendAnayticsUVCert()
    {
        GetInstance().AndroidInterfaceClz.CallStatic("SendAnayticsUVCert");
    }

    public static void GetPushId(PushCallback cb)
    {
        GetInstance().PushCB = cb;
        GetInstance().AndroidInterfaceClz.CallStatic("GetPushId", GetInstance().name);
    }

    public void PushIdResult(string pushId)
    {
        Debug.Log("PushIdResult : " + pushId);
        // With no PushCB set, the ID is only logged.
        if (PushCB != null)
        {
            PushCB.PushIdResult(pushId);
        }
    }

    public static void RegistPushIdtoWeldatoServer()
    {
        GetInstance().AndroidInterfaceClz.CallStatic("RegistPushIdtoWeldatoServer");
    }

    public interface PrimaryBannerCallback
    {
        void onPrimaryBannerClosed();
        void onPrimaryBannerNoAd();
        void onPrimaryBannerNoMoreToday();
    }

    public interface FinishBannerCallback
    {
        void onFinishBannerCancel();
        void onFinishBannerExit();
    }

    public interface UserAgreeCallback
    {
        void Agree();
    }

    public interface PushCallback
    {
        void PushIdResult(string pushId);
    }
}
