/*
 * Holds the scene's NGUI root and acts as a singleton that is found on first use. Awake finds the
 * main panel and an optional top camera panel, makes the UI root taller on screens narrower than
 * 16:10, and finds the currency and key widgets by tag. Create places new frames under one of the
 * two panels, chosen by the top-layer flag. Each Refresh setter writes its value into
 * Info.jAccountInfo, can play a sound, and redraws its widget through a private _ui_refresh_
 * method. Start calls those refresh methods once to show the starting values.
 */
using UnityEngine;
using JClass;
using UtilSys;

public class GUIMgr: MonoBehaviour
{
    private static GUIMgr _instance;

	//! Retina, WXA 网页游戏等高分辨率设备考虑
	public static float origin_widthScreen	= 0f;
	public static float origin_heightScreen	= 0f;
	/// <summary>
	/// Static initialisers run once when the type is first used, so later resolution changes are
	/// not seen here or in screenRate.
	/// </summary>
	public static float widthScreen			= Screen.width;
	public static float heightScreen		= Screen.height;

    public static float screenRate
    {
        get { return widthScreen / heightScreen; }
    }

    public UIRoot uiRoot
    {
        get { return objUIRoot; }
    }

    [HideInInspector]
    public Camera cam;
    [HideInInspector]
    public Camera camTop;
    
    private UIRoot objUIRoot;
    private GameObject objPanel;
    private GameObject objPanelTop;

    /// <summary>
    /// Create honours this flag only when camTop exists, and UseTopLayer will not set it without a
    /// top camera.
    /// </summary>
    private bool useTopLayer = false;

	// UI Root의 Width, Height 값이 화면 비율:1.6:10 보다 작을경우에 대한 체크
	public bool check_over_16_10 = true;

    /// <summary>
    /// Stays 1000 unless Awake raises it for screens narrower than 16:10; GetManualHeight returns
    /// it.
    /// </summary>
    private int manualHeight = 1000;

    private FrameUpperMenuKey uiKeyAdv;
    private FrameUpperMenuKey uiKeyBoss;
    private FrameUpperMenuKey uiKeyPVP;
    private FrameUpperMenuKey uiKeyDim;
    private UILabel uiCubic;
    private UILabel uiFriendPoint;
    private UILabel uiGold;

    void Awake()
    {
        objUIRoot = gameObject.GetComponent<UIRoot>();

        // A child named Camera, with its own child named Panel, is required for the next lines to
        // work; CameraTop below is optional.
        Transform objCamera = transform.FindChild("Camera");
        cam = objCamera.camera;
        objPanel = objCamera.FindChild("Panel").gameObject;

        Transform objCameraTop = transform.FindChild("CameraTop");
        if (objCameraTop)
        {
            camTop = objCameraTop.camera;
            objPanelTop = objCameraTop.FindChild("Panel").gameObject;
        }

        //mark check 16:10 over
        if (check_over_16_10 && widthScreen / heightScreen < 1.6f)
        {
            // Raises the root height so a 16:10 layout still fits. For a 1024x768 screen, 768 * 16
            // / 1024 / 10 * 1000 = 1200, which is above 1000 and so becomes the UIRoot manual
            // height. At 16:10 or wider this branch is skipped and the height stays 1000.
            manualHeight = (int)Mathf.Ceil((heightScreen * 16) / widthScreen / 10f * 1000f);
            if (manualHeight > 1000)
            {
                objUIRoot.manualHeight = manualHeight;
            }
        }

        // Each widget is found by tag and is optional; a missing tag leaves its field null, and
        // the refresh and event methods check for that.
        GameObject objUIInfo = GameObject.FindGameObjectWithTag("UIGold");
        if (objUIInfo)
        {
            uiGold = objUIInfo.GetComponentInChildren<UILabel>();
        }

        objUIInfo = GameObject.FindGameObjectWithTag("UICubic");
        if (objUIInfo)
        {
            uiCubic = objUIInfo.GetComponentInChildren<UILabel>();
        }

        objUIInfo = GameObject.FindGameObjectWithTag("UIKeyAdv");
        if (objUIInfo)
        {
            uiKeyAdv = objUIInfo.GetComponent<FrameUpperMenuKey>();
            // Each key widget is told which counter it shows; the UIKeyDim widget gets eKeyWeekly.
            uiKeyAdv.keyType = EKeyType.eKeyAdv;
        }
        objUIInfo = GameObject.FindGameObjectWithTag("UIKeyBoss");
        if (objUIInfo)
        {
            uiKeyBoss = objUIInfo.GetComponent<FrameUpperMenuKey>();
            uiKeyBoss.keyType = EKeyType.eKeyBoss;
        }

        objUIInfo = GameObject.FindGameObjectWithTag("UIKeyPVP");
        if (objUIInfo)
        {
            uiKeyPVP = objUIInfo.GetComponent<FrameUpperMenuKey>();
            uiKeyPVP.keyType = EKeyType.eKeyPVP;
        }

        objUIInfo = GameObject.FindGameObjectWithTag("UIKeyDim");
        if (objUIInfo)
        {
            uiKeyDim = objUIInfo.GetComponent<FrameUpperMenuKey>();
            uiKeyDim.keyType = EKeyType.eKeyWeekly;
        }

        objUIInfo = GameObject.FindGameObjectWithTag("UIFPoint");
        if (objUIInfo)
        {
            uiFriendPoint = objUIInfo.GetComponentInChildren<UILabel>();
        }
    }

    void Start()
    {
        // Puts the values already held in Info.jAccountInfo into the widgets found in Awake,
        // before any Refresh call arrives.
        _ui_refresh_gold();
        _ui_refresh_cubic();
        _ui_refresh_fpoint();

        _ui_refresh_keyadv();
        _ui_refresh_keypvp();
        _ui_refresh_keyboss();
        _ui_refresh_keydim();
    }

    //////////////////////////////////////////
    // GOLD
    //////////////////////////////////////////
    public void RefreshGold(int amount)
    {
        // With no account info there is nowhere to store the amount, so there is also no sound,
        // achievement update or redraw.
        if (Info.jAccountInfo == null) {
            return;
        }
        // The sound plays only when the amount really changes, so refreshing with the same value
        // is silent.
        if ((int)Info.jAccountInfo.m_nGold != amount)
        {
            ContainerSys.SoundContainer.single.Play("addgold");
        }

		Info.jAccountInfo.m_nGold = amount;

		// Runs on every call that gets past the null check, whether or not the amount changed.
		JData.UpdateGoogleAchieve(JDict.EGoogleAchieve.eHOLD_GOLD);
		
		_ui_refresh_gold();
    }

    private void _ui_refresh_gold()
    {
        if (uiGold == null)
        {
            return;
        }
        uiGold.text = Info.jAccountInfo.m_nGold.ToString();
    }

    //////////////////////////////////////////
    // CUBIC
    //////////////////////////////////////////

    public void RefreshCubic(int amount)
    {
        if ((int)Info.jAccountInfo.m_nCubic != amount)
        {
            ContainerSys.SoundContainer.single.Play("addcubic");
        }

        Info.jAccountInfo.m_nCubic = amount;
        _ui_refresh_cubic();
    }

    private void _ui_refresh_cubic()
    {
        if (uiCubic == null)
        {
            return;
        }
        uiCubic.text = Info.jAccountInfo.m_nCubic.ToString();
    }

    //////////////////////////////////////////
    // FRIEND POINT
    //////////////////////////////////////////
    public void RefreshFriendPoint(short amount)
    {
        Info.jAccountInfo.m_sFriendPoint = amount;
        _ui_refresh_fpoint();
    }

    private void _ui_refresh_fpoint()
    {
        if (uiFriendPoint == null)
        {
            return;
        }

        // At or above the configured friend-point maximum, the label shows MAX instead of the
        // number.
        if ((short)Info.jAccountInfo.m_sFriendPoint >= JData.Statics.m_sFriendPointMax)
        {
            uiFriendPoint.text = "MAX";
        }
        else
        {
            uiFriendPoint.text = Info.jAccountInfo.m_sFriendPoint.ToString();
        }        
    }

    //////////////////////////////////////////
    // KEY ADV
    //////////////////////////////////////////
    public void RefreshKeyAdv(short amount)
    {
        if (Info.jAccountInfo.m_sAdvCompass != amount)
        {
            ContainerSys.SoundContainer.single.Play("addkey");
        }

        Info.jAccountInfo.m_sAdvCompass = amount;

        _ui_refresh_keyadv();
    }

    private void _ui_refresh_keyadv()
    {
        if (uiKeyAdv == null)
        {
            return;
        }

        // Only the widget is redrawn here; RefreshKeyAdv has already stored the amount in the
        // account info.
        uiKeyAdv.refreshKey();
    }

	public float GetAdvKeyRemainTime()
	{
        if (uiKeyAdv == null)
        {
            return 0f;
        }

        // Returns 0 when there is no adventure key widget; otherwise returns what that widget
        // reports.
        return uiKeyAdv.GetAdvKeyRemainTime();
	}

    //////////////////////////////////////////
    // KEY BOSS
    //////////////////////////////////////////
    public void RefreshKeyBoss(short amount)
    {
        if (Info.jAccountInfo.m_sBossCompass != amount)
        {
            ContainerSys.SoundContainer.single.Play("addkey");
        }

        Info.jAccountInfo.m_sBossCompass = amount;

        _ui_refresh_keyboss();
    }

    private void _ui_refresh_keyboss()
    {
        // Unlike the other key widgets, a boss widget missing at Awake is searched for by tag
        // again on every refresh, so one that appears later is still picked up.
        if (uiKeyBoss == null)
        {
            GameObject objBoss = GameObject.FindGameObjectWithTag("UIKeyBoss");
            if (objBoss)
            {
                uiKeyBoss = objBoss.GetComponent<FrameUpperMenuKey>();
            }

            if (uiKeyBoss == null)
            {
                return;
            }
        }

        uiKeyBoss.refreshKey();
    }

    //////////////////////////////////////////
    // KEY DIM
    //////////////////////////////////////////
    public void RefreshKeyDim(short amount)
    {
        if (Info.jAccountInfo.m_sDIMCompass != amount)
        {
            ContainerSys.SoundContainer.single.Play("addkey");
        }

        Info.jAccountInfo.m_sDIMCompass = amount;

        _ui_refresh_keydim();
    }

    private void _ui_refresh_keydim()
    {
        if (uiKeyDim == null)
        {
            return;
        }

        uiKeyDim.refreshKey();
    }

    //////////////////////////////////////////
    // PVP
    //////////////////////////////////////////
    public void RefreshKeyPVP(short amount)
    {
        // Unlike the other key setters, this one plays the sound on every call, even when the
        // amount has not changed.
        Info.jAccountInfo.m_sPVPCompass = amount;
        ContainerSys.SoundContainer.single.Play("addkey");

        _ui_refresh_keypvp();
    }

    private void _ui_refresh_keypvp()
    {
        if (uiKeyPVP == null)
        {
            return;
        }

        uiKeyPVP.refreshKey();
    }

    public bool IsUseTopLayer()
    {
        return useTopLayer;
    }

    public void UseTopLayer(bool use)
    {
        // With no top camera the flag is left as it was, so Create keeps using the main panel.
        if (camTop == null)
        {
            return;
        }

        useTopLayer = use;
    }

    public GameObject Create(GameObject prefab)
    {
        return Create(prefab, null);
    }

    /**
     * @brief	프리팹으로 UI를 생성한다.
     * @param	objInfo	GUI 프레임을 반환하는 프레임 정보
     */
    public GameObject Create(GameObject prefab, GameObject objInfo)
    {
        // The prefab's local position is read before the new object is placed under the panel and
        // set again afterwards, so the new frame keeps the position set in the prefab.
        Vector3 position = prefab.transform.localPosition;
        GameObject objGUI = NGUITools.AddChild(
            ((useTopLayer == true) && (camTop != null)) ? objPanelTop : objPanel, prefab);
        objGUI.name = prefab.name;
        objGUI.transform.localPosition = position;

        // The prefab must carry a Frame component; objInfo, which may be null, is passed to it.
        Frame frame = objGUI.GetComponent<Frame>();
        frame.objInfo = objInfo;

        return objGUI;
    }

    public Transform GetPanelChild(string name)
    {
        Transform obj = null;
        // The top panel is searched first, so a name found under both panels gives the top panel's
        // child.
        if (objPanelTop)
        {
            obj = objPanelTop.transform.FindChild(name);
        }

        if (obj == null)
        {
            obj = objPanel.transform.FindChild(name);
        }

        return obj;
    }

    public void SetAdvKeyEvent(string strKey, float fVal)
    {
        if (uiKeyAdv == null)
        {
            return;
        }
        
        // The single value is wrapped in a one-element array, and the second argument is always
        // null here.
        uiKeyAdv.SetMsgKey(strKey, null, new float[] { fVal });
    }

    public void SetCubicEvent(string strKey, float fVal)
    {
        if (uiCubic == null)
        {
            return;
        }

        // The FrameUpperMenuLabel that takes the message sits on the cubic label's parent; without
        // one, the call does nothing.
        FrameUpperMenuLabel label = uiCubic.transform.parent.GetComponent<FrameUpperMenuLabel>();
        if (label == null)
        {
            return;
        }

        label.SetMsgKey(strKey, null, new float[] { fVal });
    }

    public void SetGoldEvent(string strKey, float fVal)
    {
        if (uiGold == null)
        {
            return;
        }

        FrameUpperMenuLabel label = uiGold.transform.parent.GetComponent<FrameUpperMenuLabel>();
        if (label == null)
        {
            return;
        }

        label.SetMsgKey(strKey, null, new float[] { fVal });
    }

    //////////////////////////////
    // 광고 키만 보여주기
    public void showKeyAdvOnly()
    {
        // Leaves only this key widget active and hides the other three, skipping any widget not
        // found in Awake; the three methods below do the same for their own key.
        if (uiKeyAdv != null)
            uiKeyAdv.gameObject.SetActive(true);

        if (uiKeyBoss != null)
            uiKeyBoss.gameObject.SetActive(false);

        if (uiKeyDim != null)
            uiKeyDim.gameObject.SetActive(false);

        if (uiKeyPVP != null)
            uiKeyPVP.gameObject.SetActive(false);
    }

    // 보스 키만 보여주기
    public void showKeyBossOnly()
    {
        if (uiKeyAdv != null)
            uiKeyAdv.gameObject.SetActive(false);

        if (uiKeyBoss != null)
            uiKeyBoss.gameObject.SetActive(true);

        if (uiKeyDim != null)
            uiKeyDim.gameObject.SetActive(false);

        if (uiKeyPVP != null)
            uiKeyPVP.gameObject.SetActive(false);
    }

    //-----------------------------
    // 차원 키만 보여주기
    public void showKeyDimOnly()
    {
        if (uiKeyAdv != null)
            uiKeyAdv.gameObject.SetActive(false);

        if (uiKeyBoss != null)
            uiKeyBoss.gameObject.SetActive(false);

        if (uiKeyDim != null)
            uiKeyDim.gameObject.SetActive(true);

        if (uiKeyPVP != null)
            uiKeyPVP.gameObject.SetActive(false);
    }

    //-----------------------------
    // PVP
    public void showKeyPVPOnly()
    {
        if (uiKeyAdv != null)
            uiKeyAdv.gameObject.SetActive(false);

        if (uiKeyBoss != null)
            uiKeyBoss.gameObject.SetActive(false);

        if (uiKeyDim != null)
            uiKeyDim.gameObject.SetActive(false);

        if (uiKeyPVP != null)
            uiKeyPVP.gameObject.SetActive(true);
    }

    // UIRoot manulHeight
    public int GetManualHeight()
    {
        return manualHeight;
    }

    public GameObject GetPanel()
    {
        return objPanel;
    }

    public static GUIMgr single
    {
        get
        {
            // Found with FindObjectOfType on first use and then cached. If no GUIMgr exists, an
            // error is logged and null is returned, so the next access searches again.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GUIMgr)) as GUIMgr;

                if (_instance == null)
                {
                    Debug.LogError("Can not found object 'GUIMgr'");
                    return null;
                }
            }

            return _instance;
        }
    }
}
