using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class BundleHelper : MonoBehaviour {
		
	WWW				m_wwwBundle = null;				
					
	static Dictionary<string, AssetBundle>	m_dicBundle = new Dictionary<string, AssetBundle> ();
		
	bool			m_bAnyKeyToExit 	= false;		
	bool			m_bDownloadAPK 		= false;		
	bool			m_bDownloadPack 	= false;		
		
	UILabel			m_lbMsg				= null;		
	UILabel			m_lbProgress		= null;		
	UILabel			m_lbDownload		= null;		
	UISprite		m_spProgress		= null;		
		
	Transform		trCamera			= null;		
	float			angleCamera			= 0.0f;		
		
	int				nIdxToPack			= 0;
	int				nIdxToShow			= -1;

	string[] 		strCRCList			= null;

	TweenAlpha		taDRARALIO				= null;
	TweenAlpha		taWeldato			= null;
	TweenAlpha		taSoltaTo			= null;
    static bool     m_bIsLauncher       = false;

	Transform		trMsgBoxOK			= null;

	public static void RunBytes(byte[] bytes)
	{
		FileStream stream = new FileStream (Application.persistentDataPath + "/" + "temp" + ".apk", System.IO.FileMode.Create);
		stream.Seek (0, System.IO.SeekOrigin.Begin);
		stream.Write (bytes, 0, bytes.Length);
		stream.Flush();
		stream.Close ();

		Info.InstallAPK (Application.persistentDataPath, "temp.apk");
	}

	public static string	GetCorePath() { return "http://203.0.113.10/FeiraSky/"; }
	public static string 	GetStoreFullName() { return "playstore"; }
	public static string 	GetStoreShortName() { return "p"; }
	public static string 	GetReviewPath() { return "market://details?id=com.soltato.fr.en.androidgp"; }
	public static string GetPlatformID() { return "0405"; }
	public static string	GetCouponPath() { return "http://203.0.113.10/SF_Coupon/coupon/coupon.asp?"; }
	static string KRCouponPath()
	{    
        string strBase = "http://other.coupon-host.example/";
        string strRest = "/coupon/coupon.asp?";
        
        string strServerKind = string.Empty;
        strServerKind = "sf";
		 
        if (Info.DBUID > 1  ) { 
            strServerKind += Info.DBUID.ToString(); 
        } 

		return strBase + strServerKind + strRest; 
	}
	public static bool	isLauncher { get { return m_bIsLauncher; } }

	public static void	pageMgrLoad()
	{
		m_bIsLauncher = false;
	}

	void Awake()
	{
        m_bIsLauncher = true;

		AndroidGoogleAnalytics.instance.StartTracking();

        Info.InitScreen();
		
		// UI
		m_lbMsg 		= Any.GetChild<UILabel>(transform, "msg");
		m_spProgress	= Any.GetChild<UISprite>(transform, "progressbar");
		m_lbProgress	= Any.GetChild<UILabel>(m_spProgress.transform, "value");
		m_lbDownload	= Any.GetChild<UILabel>(m_spProgress.transform, "desc");
		
		Transform trChild = m_spProgress.transform.FindChild("warn");
		if (trChild != null) {
			trChild.gameObject.SetActive(false);
		}
		
		// Camera
		trCamera 		= GameObject.Find("CameraLauncher").transform;
		trMsgBoxOK		= transform.FindChild("PopupMsgBoxOK");
		
		// Fade
		transform.parent.FindChild("FadeOut").gameObject.SetActive(false);
		Transform trFadeOutGoogle = transform.parent.FindChild("FadeOutGoogle");
		trFadeOutGoogle.gameObject.SetActive(true);
		taWeldato		= trFadeOutGoogle.FindChild("Weldato").GetComponent<TweenAlpha>();
        taDRARALIO			= trFadeOutGoogle.FindChild("PELVINO").GetComponent<TweenAlpha>();
		Transform trSoltaTo		= trFadeOutGoogle.FindChild("SoltaTo");
		if (trSoltaTo != null)
			taSoltaTo		= trSoltaTo.GetComponent<TweenAlpha>();
		
		ExternalFBMgr.obj.FacebookActivateApp ();
		MATSDK.MATBinding.Init("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
		MATSDK.MATBinding.SetPackageName("com.soltato.fr.en.androidgp");
		MATSDK.MATBinding.SetDelegate(true);
		MATSDK.MATBinding.MeasureSession();

		WeldatoSolution.GetInstance ();
		WeldatoSolution.RegistPushIdtoWeldatoServer ();

	}
	
	void _show_msg(string msg, bool exit)
	{
        m_lbMsg.text        = BundleHelperStr.GetSTR(msg);
		m_bAnyKeyToExit		= exit;
	}

	void _hide_gauge(string reason)
	{
		m_spProgress.gameObject.SetActive(false);

		m_lbMsg.text = BundleHelperStr.GetSTR(reason);
	}
				
	IEnumerator Start()
	{
		AndroidGoogleAnalytics.instance.EnableAdvertisingIdCollection(true);
		
		yield return null;
		yield return null;

		if (taSoltaTo != null) {
			taSoltaTo.enabled = true;
		}
		
        while (BundleHelperStr.bInit == false) {
            yield return null;
        }
         
		Debug.Log( "Set Msg '" + BundleHelperStr.GetSTR("UI0412") + "'");
		m_lbMsg.text = BundleHelperStr.GetSTR("UI0412");
		
		string strWWW = GetCorePath() + "FeiraSky.txt?nocache=" + UnityEngine.Random.Range(0, 9999).ToString();
		WWW www = new WWW(strWWW);
		yield return www;
		
		if (string.IsNullOrEmpty(www.error) == false) 
		{
			Debug.Log("strWWW : " + strWWW);

			_show_msg("UI0488", true);
			yield break;
		}
		
		string strAll = www.text;			
		string strProblem;
		if (Info.InitCore(strAll, out strProblem)) 
		{
			strProblem = string.Empty;			
		} 
		else if (Info._bRepairServer == false)
		{
			if (Info._strLinkweb.Length > 8)
			{
				int idx = Info._strLinkweb.ToLower().IndexOf(".apk");
				if (idx > Info._strLinkweb.Length - 6 && idx < Info._strLinkweb.Length) 
				{
					strProblem = string.Empty;
					m_bDownloadAPK = true;
				} 
				else 
				{
					strProblem = BundleHelperStr.GetSTR("UI0411");
				}
			} 
			else 
			{
				strProblem = BundleHelperStr.GetSTR("UI0406");
			}
		}
		
		if (strProblem.Length > 1) 
		{
			m_lbMsg.text = strProblem;
			
			m_bAnyKeyToExit = true;
			yield break;
		}

		if (m_bDownloadAPK) 
		{
			m_wwwBundle = new WWW(Info._strLinkweb);
			yield return m_wwwBundle;
			
            if (string.IsNullOrEmpty(m_wwwBundle.error) == false)
            {
				_hide_gauge("UI0409");
			}
			
			if (m_wwwBundle.isDone) 
			{
				_hide_gauge("UI0410");
				
				RunBytes (m_wwwBundle.bytes);
				Application.Quit();
			}
				
			m_bAnyKeyToExit = true;
			yield break;
		}		

		int volumeLast = PlayerPrefs.GetInt ("LastPackVol", -1);
		if(volumeLast == Info._nVolPack)
		{
			Debug.Log("Same Pack!(" + volumeLast + ")");
			m_bDownloadPack = false;
		}
		else
			m_bDownloadPack = true;

		string strPackInfo = Info._strPathPack + "Pack_" + Info._nVolPack.ToString() + "/";
		#if !UNITY_EDITOR
		strPackInfo += "Android";
		#else
		#if UNITY_ANDROID
		strPackInfo += "Android";
		#elif UNITY_IPHONE
		strPackInfo += "iOS";
		#endif
		#endif
		strPackInfo += "_CRC.txt";

		WWW wwwCRCInfo = new WWW(strPackInfo);
		yield return wwwCRCInfo;

		if (string.IsNullOrEmpty(wwwCRCInfo.error) == false) 
		{
			_show_msg("UI0488", true);
			m_bAnyKeyToExit = true;
			yield break;
		}

		strCRCList = wwwCRCInfo.text.Split (new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		m_dicBundle.Clear ();

		int nCurPackCnt = 0;
		int nTotalPackCnt = strCRCList.Length;
		for(nIdxToPack = 0; nIdxToPack < strCRCList.Length; ++nIdxToPack)
		{
			string[] strCRCInfo = strCRCList[nIdxToPack].Split (',');
			string strCRCName = strCRCInfo[0];
			uint nCRCVal = uint.Parse (strCRCInfo[1]);

			string addr = Info._strPathPack + "Pack_" + Info._nVolPack.ToString() + "/" + strCRCName;

			nCurPackCnt = nIdxToPack + 1;
			Debug.Log(nCurPackCnt + "/" + nTotalPackCnt + " Checking Pack '" + addr + "'");
			m_wwwBundle = WWW.LoadFromCacheOrDownload(addr, 1, nCRCVal);
			yield return m_wwwBundle;
			
			if (string.IsNullOrEmpty(m_wwwBundle.error) == false) 
			{
				Debug.LogError(m_wwwBundle.error);
				_hide_gauge("UI0409");
				m_bAnyKeyToExit = true;
				break;
			}
			
			if (m_wwwBundle.isDone) {
				Debug.Log("Download Pack finish");
			}
			
			m_dicBundle.Add(strCRCName, m_wwwBundle.assetBundle);
		}
		
		if (m_dicBundle.Count == nTotalPackCnt)
		{
			PlayerPrefs.SetInt("LastPackVol", Info._nVolPack);
			Application.LoadLevel("Login");
			yield break;
		}
		
		_hide_gauge("UI0409");
	}

	void Update()
	{
		angleCamera += Time.deltaTime * 10;
		if (angleCamera > 360.0f) angleCamera -= 360.0f;

		trCamera.localRotation = Quaternion.AngleAxis(angleCamera, Vector3.up) * Quaternion.AngleAxis(-20.0f, Vector3.right);

		if (m_bAnyKeyToExit) 
		{
            if (Input.GetMouseButtonDown (0) == true) 
            {
				if (Info._strLinkweb.Length > 8 && m_bDownloadAPK == false) 
				{
					Application.OpenURL(Info._strLinkweb);
				}
                
				Application.Quit();
			}
		} 
		else 
		{
			if (Input.GetKeyDown (KeyCode.Escape) == true && trMsgBoxOK != null) {
				if (trMsgBoxOK.gameObject.activeSelf == false)
				{
					trMsgBoxOK.gameObject.SetActive(true);
				}
				else if (trMsgBoxOK.gameObject.activeSelf == true)
				{
					trMsgBoxOK.gameObject.SetActive(false);
				}
			}

			if (m_wwwBundle != null) 
			{
				if (m_spProgress.gameObject.activeSelf) 
				{
					m_spProgress.fillAmount = m_wwwBundle.progress;
					int nPCT = (int)(m_wwwBundle.progress * 100.0f);
					m_lbProgress.text = nPCT.ToString() + "%";
					
					if (m_bDownloadPack && strCRCList != null && nIdxToShow != nIdxToPack)
					{
						nIdxToShow = nIdxToPack;
						m_lbDownload.text = BundleHelperStr.GetSTR("UI0408") + "(" + (nIdxToShow + 1).ToString() + "/" + strCRCList.Length + ")";
					}
				} 
				else if (m_bDownloadAPK || m_bDownloadPack)
				{
					m_lbMsg.text = string.Empty;
					
					m_spProgress.gameObject.SetActive(true);
					m_lbDownload.text = BundleHelperStr.GetSTR(m_bDownloadAPK ? "UI0407" : "UI0408");
				}
			}
		}
	}
	
	void OnMsgBoxOK()
	{
		Application.Quit();
	}
	
	void OnMsgBoxNO()
	{
		if(trMsgBoxOK == null)	
			return;
		trMsgBoxOK.gameObject.SetActive(false);
	}
}
