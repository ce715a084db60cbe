/*
 * Shows a blocking wait popup that locks outgoing packets while focused and fades its panel in or
 * out on real time. It closes itself once the deadline in timeToWait passes. Callers set
 * timeToWait as an absolute realtimeSinceStartup value, or leave it at 0 for no timeout. On expiry
 * it either offers a login retry or reports a retry prompt, through the ability-up frame if one
 * exists or else a message box.
 */
using UnityEngine;

public class PopupWaiting : GUIPage
{
    [HideInInspector]public float timeToWait;
	[HideInInspector]public bool waitLogin;
    private bool ready;
    private bool fadeout;

    private float timeToFadein;
    private float timeToFadeout;
    
    private UIPanel pnPopup;                // 팝업 그룹
    private UISprite spDark;    // 배경   알파

	// Use this for initialization
	void Awake () {
        keyEscape = "nothing"; // 탈출키 무시

        pnPopup = GetComponent<UIPanel>();
        spDark = Any.GetChild<UISprite>(transform, "Dark");
	}

    public override void Start()
    {
        ready = true;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // Packets stay locked for as long as this popup is focused; OnClose releases the lock.
        Info.lockPacketSend = true;
    }

    public override void OnClose()
    {
        base.OnClose();

        Info.lockPacketSend = false;
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so ready keeps that first enable
        // from touching the alpha. Later re-enables reset the popup to fully shown and cancel any
        // fade-in.
        if (ready == false)
            return;

        pnPopup.alpha = 1;
        spDark.alpha = 0.75f;
        timeToFadein = 0;
    }

    public void StartFadeIn()
    {
        pnPopup.alpha = 0;
        spDark.alpha = 1;

        timeToFadein = Time.realtimeSinceStartup;
    }

    public void StartFadeout()           // 팝업 닫기 트리거
    {
        fadeout = true;
        pnPopup.alpha = 1;
    }
    public bool IsEndFadeIn()
    {
        return pnPopup.alpha >= 1;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // fade in
        if (timeToFadein > 0)
        {
            float time = Time.realtimeSinceStartup - timeToFadein;
            float fade = time * 4;        // 0.25 초 동안 진행

            pnPopup.alpha = Mathf.Clamp(fade, 0, 1);
        }

        // fade out
        if (fadeout == true)
        {
            fadeout = false;

            timeToFadeout = Time.realtimeSinceStartup;
        }

        if (timeToFadeout > 0)
        {
            float time = Time.realtimeSinceStartup - timeToFadeout;
            // The fade-out runs at 0.75 per second, so a full fade takes about 1.33 seconds. It is
            // computed after the fade-in, so it wins within the same frame.
            float fade = time * 0.75f;

            pnPopup.alpha = Mathf.Clamp(1 - fade, 0, 1);

            if (pnPopup.alpha == 0)
            {
                SceneSys.JPage.obj.CloseWait();

                timeToFadeout = -1;
                // Returning here skips the timeout check in the frame where the popup closes.
                return;
            }
        }



        // timeout
        if (timeToWait == 0)
            return;

        // realtimeSinceStartup ignores time scale, so the deadline still passes while the game's
        // time scale is zero.
        if (Time.realtimeSinceStartup > timeToWait)
        {
            timeToWait = 0;
            SceneSys.JPage.obj.CloseWait();

			if(waitLogin)
			{
				SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0397"), "retry_total_login_panel", "app_quit");
				return;
			}
			// 튜토리얼 중이면 중단
			if (Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID != -1 && SceneSys.JTuto.obj.onTutorial)
			{
				SceneSys.JTuto.obj.TutoBreak();
			}

            if (Info.frmWaitAbtUp != null)
            {
                Info.frmWaitAbtUp.error = Strings.GetSTR("UI0338"); // 재시도 하시겠습니까?
            }
            else
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0338")); // 재시도 하시겠습니까?
            }
        }

	}
}
