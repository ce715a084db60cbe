/*
 * Drives a talk box popup used by tutorial steps and story dialogue. Each public SetInfo overload
 * passes a record's fields to the private SetInfo, which reads the effect string to pick one of
 * four paths: a timed wait, a screen effect, a portrait fade-in or an immediate start. A fade-in
 * leaves the popup pending, as CheckFadeIn reports, until CompleteFadeIn calls StartTalk to show
 * the portrait, name and typed text. Update ends a timed wait by resuming battle and advancing the
 * tutorial.
 */
using System;
using UnityEngine;


public class PopupSceneGUITalk : GUIPageBattleStop
{
    UITexture m_uiTexture;
    UILabel m_uiDesc;
    UILabel m_uiName;
    UISprite m_uiNext;
    TypingChar m_typingDesc;
    UISprite m_uiBlackBg;
    UISprite m_uiFrame;
    TweenAlpha m_uiFadeIn;
    UIButtonMessage m_uiMessage;

    bool m_bFadeIn = false;
    bool m_bUseNick = false;

    BoxCollider m_bxClick;

    Transform m_trScrEffFlash;
    Transform m_trScrEffSlash;


    /// <summary>
    /// Deadline in Time.realtimeSinceStartup seconds for a timed wait; -1, or any value at or below
    /// 0, means no wait is running.
    /// </summary>
    float m_timer = -1f;
    string m_strTalkerTexName = string.Empty;
	string m_strTalkerNameID = string.Empty;
    string m_strTalkDescID = string.Empty;
    /// <summary>
    /// Font size for the description label; SetInfo replaces a -1 from the data with the same
    /// default of 40.
    /// </summary>
    int nFontSize = 40;

    private void Awake()
    {
        // Registers this instance in Info so other code can reach the popup; the lookups below
        // depend on the prefab's child names, such as "face" and "frame".
        Info.puGUITalk = this;
		m_bTutorialPopup = true;

        m_uiTexture = Any.GetChild<UITexture>(transform, "face");
        m_uiBlackBg = Any.GetChild<UISprite>(transform, "bgblack");
        m_uiFadeIn = m_uiTexture.GetComponent<TweenAlpha>();

        Transform frame = transform.FindChild("frame");

        m_uiFrame = frame.GetComponent<UISprite>();
        m_uiDesc = Any.GetChild<UILabel>(frame, "desc");
        m_uiName = Any.GetChild<UILabel>(frame, "name");
        m_uiNext = Any.GetChild<UISprite>(frame, "next");
        m_bxClick = frame.GetComponent<BoxCollider>();
        m_typingDesc = m_uiDesc.GetComponent<TypingChar>();
        m_uiMessage = frame.GetComponent<UIButtonMessage>();

        m_trScrEffFlash = transform.FindChild("screenEffWhite");
        m_trScrEffSlash = transform.FindChild("screenEffSlash");
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // The home world is reloaded when the popup regains focus and hidden when it hides, but
        // only while the "Home" scene is current.
        if (SceneSys.SceneMgr.single.currentSceneName == "Home")
        {
            WorldHome.single.ReLoad();
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        if (SceneSys.SceneMgr.single.currentSceneName == "Home")
        {
            WorldHome.single.OnHide();
        }
    }

    public void SetInfo(JDict.JDictTutoTaskInfo jDictTuto)
    {
        SetInfo(jDictTuto.m_strTalkBoxEff, jDictTuto.m_strTalkerNameID, jDictTuto.m_strTalkerTexName, jDictTuto.m_strTalkDescID, jDictTuto.m_nFontSize, false);
        // The key is set after the shared SetInfo so that the frame's click reports the tutorial
        // event; the story overload below sets its own key.
        m_uiMessage.SetEventKey("tutorial_click", null, null);
    }

    public void SetInfo(JDict.JDictStoryTalk jDictTalk)
    {
        SetInfo(jDictTalk.m_strTalkBoxEff, jDictTalk.m_strTalkerNameID, jDictTalk.m_strTalkerTexName, jDictTalk.m_strTalkDescID, jDictTalk.m_nFontSize, jDictTalk.m_bUseNick);
        m_uiMessage.SetEventKey("story_talk_click", null, null);
    }

    public bool onStoryEff
    {
        get
        {
            // True while either full-screen effect started by SetInfo is still showing;
            // ScreenEffOver turns both off.
            return m_trScrEffFlash.gameObject.activeSelf || m_trScrEffSlash.gameObject.activeSelf;
        }
    }

    public void ScreenEffOver()
    {
        m_trScrEffFlash.gameObject.SetActive(false);
        m_trScrEffSlash.gameObject.SetActive(false);
        // Restores the click collider and the escape key that the FlashScreen and SlashScreen
        // branches of SetInfo switched off.
        m_bxClick.enabled = true;
        keyEscape = "tutorial_click";
    }

    void SetInfo(string strTalkBoxEff, string strTalkerNameID, string strTalkerTexName, string strTalkDescID, int nFontSize, bool bUseNick)
    {
        // Each call starts with no wait and no pending fade, so state from an earlier line does
        // not carry over.
        m_timer = -1f;
        m_bFadeIn = false;

        m_bUseNick = bUseNick;

        m_bxClick.enabled = true;
        keyEscape = "tutorial_click";

        // The background and wait flags are found by substring, so one string can combine
        // "BlackBg" with a wait; the screen effects and fades below need the whole string to
        // match.
        m_uiBlackBg.gameObject.SetActive(strTalkBoxEff.Contains("BlackBg"));

        if (strTalkBoxEff.Contains("Wait3Sec") || strTalkBoxEff.Contains("Wait1Sec"))
        {
            // "Wait3Sec" wins when both flags appear; otherwise the wait is 1.1 seconds. The
            // deadline uses real time, so it still passes when Time.timeScale is changed.
            float waitTime = strTalkBoxEff.Contains("Wait3Sec") ? 3.0f : 1.1f;
            m_timer = Time.realtimeSinceStartup + waitTime;

            m_uiTexture.gameObject.SetActive(false);
            m_uiName.gameObject.SetActive(false);
            m_uiDesc.gameObject.SetActive(false);
            m_uiFrame.gameObject.SetActive(false);

            // The early return skips storing the talker and text IDs, so nothing is shown during
            // the wait; Update acts once the deadline passes.
            StopBattle(false);

            return;
        }
        else if (strTalkBoxEff == "FlashScreen")
        {
            m_trScrEffFlash.gameObject.SetActive(true);
            // Clicking and escape stay off until ScreenEffOver is called; the talk text still
            // starts through the final else branch below.
            m_bxClick.enabled = false;
            keyEscape = "nothing";
        }
        else if (strTalkBoxEff == "SlashScreen")
        {
            m_trScrEffSlash.gameObject.SetActive(true);
            m_bxClick.enabled = false;
            keyEscape = "nothing";
        }

		m_strTalkerNameID = strTalkerNameID;
        m_strTalkerTexName = strTalkerTexName;
        m_strTalkDescID = strTalkDescID;


        // A -1 in the data selects the default size: 32 stays 32, and -1 becomes 40.
        this.nFontSize = nFontSize != -1 ? nFontSize : 40;

        if (strTalkBoxEff == "FadeIn" || strTalkBoxEff == "SlowFadeIn")
        {
            m_uiName.gameObject.SetActive(false);
            m_uiDesc.gameObject.SetActive(false);
            m_uiFrame.gameObject.SetActive(false);

            // Marks the fade as pending; CheckFadeIn reports it, and CompleteFadeIn clears it and
            // starts the talk.
            m_bFadeIn = true;
            m_uiFadeIn.ResetToBeginning();

            if (strTalkBoxEff == "SlowFadeIn")
            {
                m_uiFadeIn.duration = 1.5f;
            }
            else
            {
                m_uiFadeIn.duration = 0.6f;
            }

            // Rewinding before playing restarts the fade from its first frame, even if it already
            // ran for an earlier line.
            m_uiFadeIn.PlayForward();

            Texture tex = ContainerSys.UITexContainer.single.GetTex(m_strTalkerTexName);
            // A new material is built only when the portrait texture changes, so on this path the
            // anchor offsets below are applied only then, while StartTalk applies them on every
            // call.
            if (m_uiTexture.mainTexture != tex)
            {
                m_uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                m_uiTexture.mainTexture = tex;
                m_uiTexture.material.mainTexture = m_uiTexture.mainTexture;

                if (m_strTalkerTexName.ToLower() == "shopguide")
                {
                    m_uiTexture.leftAnchor.absolute = -100;
                    m_uiTexture.rightAnchor.absolute = 700;
                    m_uiTexture.bottomAnchor.absolute = -100;
                    m_uiTexture.topAnchor.absolute = 900;
                }
                else if (m_strTalkerTexName.ToLower() == "livingarmor_talk")
                {
                    m_uiTexture.leftAnchor.absolute = -200;
                    m_uiTexture.rightAnchor.absolute = 900;
                    m_uiTexture.bottomAnchor.absolute = 0;
                    m_uiTexture.topAnchor.absolute = 1000;
                }
                else if (m_strTalkerTexName.ToLower() == "tutorialguide")
                {
                    m_uiTexture.leftAnchor.absolute = 0;
                    m_uiTexture.rightAnchor.absolute = 1000;
                    m_uiTexture.bottomAnchor.absolute = 0;
                    m_uiTexture.topAnchor.absolute = 800;
                }
            }

			m_uiTexture.gameObject.SetActive(true);
        }
        else
        {
            // Without a fade, the tween is disabled and the portrait is made fully opaque, so a
            // fade left over from an earlier line does not keep it dimmed.
            m_uiTexture.alpha = 1f;
            m_uiFadeIn.enabled = false;
            StartTalk();
        }

    }

    public bool CheckFadeIn()
    {
        return m_bFadeIn;
    }

    public void CompleteFadeIn()
    {
        m_bFadeIn = false;
        m_uiFadeIn.enabled = false;
        m_uiTexture.alpha = 1f;
        StartTalk();
    }

    /// <summary>
    /// 튜토 메시지 창을 일정 시간 유지해야 할때 있음 ( 연계지어-_- ) ... 현재는 최종 공격 마치고 3초 대기용으로 사용
    /// </summary>
    public bool IsWaiting()
    {
        // True only while a deadline is set and not yet reached; with m_timer at -1, or once the
        // deadline has passed, it returns false.
        if (m_timer > 0f && Time.realtimeSinceStartup < m_timer)
        {
            return true;
        }

        return false;
    }

    public void Update()
    {
        // Runs each frame but acts only when a wait set by SetInfo has passed its deadline,
        // resuming the battle that the wait stopped and moving the tutorial on.
        if (m_timer > 0f && Time.realtimeSinceStartup > m_timer)
        {
            StopBattle(true);
            SceneSys.JTuto.obj.Next();
        }
    }

    public void StartTalk()
    {
        m_bFadeIn = false;

        // An empty string or "-1" means no portrait; in that case the portrait keeps whatever
        // active state it had before.
        if (!string.IsNullOrEmpty(m_strTalkerTexName) && m_strTalkerTexName != "-1")
        {
            m_uiTexture.gameObject.SetActive(true);
            Texture tex = ContainerSys.UITexContainer.single.GetTex(m_strTalkerTexName);
            if (m_uiTexture.mainTexture != tex)
            {
                m_uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                m_uiTexture.mainTexture = tex;
                m_uiTexture.material.mainTexture = m_uiTexture.mainTexture;
            }

            // Per-portrait anchor offsets; textures other than these three keep their current
            // anchors.
            if (m_strTalkerTexName.ToLower() == "shopguide")
            {
                m_uiTexture.leftAnchor.absolute = -100;
                m_uiTexture.rightAnchor.absolute = 700;
                m_uiTexture.bottomAnchor.absolute = -100;
                m_uiTexture.topAnchor.absolute = 900;
            }
            else if (m_strTalkerTexName.ToLower() == "livingarmor_talk")
            {
                m_uiTexture.leftAnchor.absolute = -200;
                m_uiTexture.rightAnchor.absolute = 900;
                m_uiTexture.bottomAnchor.absolute = 0;
                m_uiTexture.topAnchor.absolute = 1000;
            }
            else if (m_strTalkerTexName.ToLower() == "tutorialguide")
            {
                m_uiTexture.leftAnchor.absolute = 0;
                m_uiTexture.rightAnchor.absolute = 1000;
                m_uiTexture.bottomAnchor.absolute = 0;
                m_uiTexture.topAnchor.absolute = 800;
            }
        }

		if (!string.IsNullOrEmpty (m_strTalkerNameID) && m_strTalkerNameID != "-1")
		{
			m_uiName.gameObject.SetActive(true);
			m_uiName.text = Strings.GetSTR(m_strTalkerNameID);
			// A name whose lookup yields "-1" or empty text is hidden rather than shown blank.
			if (m_uiName.text == "-1" || m_uiName.text == string.Empty)
				m_uiName.gameObject.SetActive(false);
		}
		else
		{
            m_uiName.gameObject.SetActive(false);
		}

        if (!string.IsNullOrEmpty(m_strTalkDescID))
        {
            m_uiDesc.fontSize = nFontSize;
            m_uiDesc.gameObject.SetActive(true);
            // The nickname variant is used only when a story record asks for it; the tutorial
            // overload always passes false.
            if (m_bUseNick)
            {
                m_typingDesc.SetTextWithUserNick(m_strTalkDescID);
            }
            else
            {
                m_typingDesc.SetText(m_strTalkDescID);
            }
        }
        else
        {
            m_uiDesc.gameObject.SetActive(false);
        }

        // The frame is shown when the name or the text is visible; if neither is, the frame keeps
        // its previous state.
        if (m_uiName.gameObject.activeSelf || m_uiDesc.gameObject.activeSelf)
            m_uiFrame.gameObject.SetActive(true);
    }
}
