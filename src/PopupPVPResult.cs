/*
 * Animates a PvP match result popup, in which play time, arena point change, gold gained and
 * experience gained are counted up one after another, each with a throttled tick sound. Awake
 * caches the labels and draws the account's current level and gauge. SetInfo computes the gains
 * against the stored account values and shows the win or lose title. Update then steps through the
 * Show stages, timing each stage in real time from when it began. SkipShowing jumps every
 * unfinished stage to its final value. Both paths commit the new arena point and refresh the gold
 * display.
 */
using UnityEngine;

public class PopupPVPResult : GUIPage
{
    /// <summary>
    /// Stages in display order. Update advances by adding one, so Time through Exp must stay
    /// consecutive. After Exp the state becomes Max, which falls to the default case and idles,
    /// while Skip stops Update entirely.
    /// </summary>
    public enum Show
    {
        Skip = -1,
        None = 0,
        Time,
        Point,
        Gold,
        Exp,
        Max
    }

    UILabel m_uiPlaytime;
    UILabel m_uiPoint;
    UILabel m_uiPointChange;
    UILabel m_uiGold;
    UILabel m_uiExp;
    UILabel m_uiLv;
    UISprite m_uiGauge;

    UIButtonMessage m_uiBtnMessage;
    BoxCollider m_bxSkip;

    GameObject m_objSuccessExp;
    GameObject m_objFailExp;

    /// <summary>
    /// Gold gained, counted up from zero in the Gold stage; SetInfo sets it to the new total minus
    /// the account's stored gold.
    /// </summary>
    int m_nGainGold = 1369;
    int m_nCurGold;
    short m_sGainPoint = 2127;
    /// <summary>
    /// Arena point written to Info.sArenaPoint once the Point stage finishes or is skipped.
    /// </summary>
    short m_sPointTo = Info.sArenaPoint;
    int m_nGainExp;
    /// <summary>
    /// Experience before the match. SetInfo overwrites the account's experience at once, so the
    /// gauge animation needs this copy as its base.
    /// </summary>
    int m_nPrevExp;

    int m_secPlay = 100;

    Show m_show = Show.None;

    /// <summary>
    /// Real time at which the current stage started; Update measures dt from it.
    /// </summary>
    float timeToShow;
    /// <summary>
    /// Time of the last tick sound, used to space ticks at least 0.05 s apart.
    /// </summary>
    float timeToPlaySound;

    public void Awake()
    {
        Info.puPVPResult = this;

        Transform trMainFrame = this.transform.FindChild("MainFrame");
        m_bxSkip = trMainFrame.GetComponent<BoxCollider>();

        m_uiBtnMessage = trMainFrame.GetChild<UIButtonMessage>("btnConfirm");

        Transform trFrameResult = trMainFrame.FindChild("FrameResult");

        m_uiPlaytime = trFrameResult.GetChild<UILabel>("TimeVal");
        m_uiPlaytime.text = "0' 00\"";

        m_uiPoint = trFrameResult.GetChild<UILabel>("PointVal");
        m_uiPoint.text = "0";
        m_uiPointChange = m_uiPoint.transform.GetChild<UILabel>("PointChange");
        m_uiPointChange.gameObject.SetActive(false);

        m_uiGold = trFrameResult.GetChild<UILabel>("GoldVal");
        m_uiGold.text = "0";

        Transform trSuccessExp = trFrameResult.FindChild("SuccessExp");
        m_uiExp = trSuccessExp.GetChild<UILabel>("ExpVal");
        m_uiExp.text = "+0";
        m_uiLv = trSuccessExp.GetChild<UILabel>("Lv");
        m_uiGauge = trSuccessExp.GetChild<UISprite>("GaugeExp");

        int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
        // The gauge fills across the span between the previous level's cap and this level's cap.
        // Example: caps 100 and 300 with 150 experience give (150-100)/(300-100) = 0.25.
        int prevMaxExp = JData.Settings.GetAccountMaxExp(nLv - 1);
        int nMaxExpDif = JData.Settings.GetAccountMaxExp(nLv) - prevMaxExp;
        int nExpDif = Info.jAccountInfo.m_nExp - prevMaxExp;

        m_uiLv.text = "Lv." + nLv.ToString();
        m_uiGauge.fillAmount = Mathf.Max(0, (float)nExpDif / (float)nMaxExpDif);

        m_objSuccessExp = trSuccessExp.gameObject;
        m_objFailExp = trFrameResult.FindChild("FailExp").gameObject;
    }
	// Use this for initialization
    void OnEnable()
	{
        // Restarts the sequence each time the popup is shown. The confirm button stays disabled
        // until the Exp stage ends or the sequence is skipped.
        m_show = Show.None;
        timeToShow = Time.realtimeSinceStartup;

        if (m_bxSkip)
            m_bxSkip.enabled = true;

        m_uiBtnMessage.ButtonEnable(false);
	}

    public void ShowTitle(string strTitle)
    {
        GameObject objTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
        GameObject objClone = GUIMgr.single.Create(objTitle);
        FrameResultTitle component = objClone.GetComponent<FrameResultTitle>();
        component.title = strTitle;
        component.final_height = 320f;

        // Setting Transform.parent keeps the world position, so the prefab's local position is
        // saved and restored to place the title relative to this popup.
        Vector3 v3Backup = objClone.transform.localPosition;
        objClone.transform.parent = transform;
        objClone.transform.localPosition = v3Backup;
    }

    public void SetInfo(int nCurGoldTo, short m_sPointTo, short sGetPoint, int nCurExpTo)
    {
        m_nCurGold = nCurGoldTo;
        // Example: a new total of 1500 against 1000 stored gives a gain of 500.
        m_nGainGold = m_nCurGold - (int)Info.jAccountInfo.m_nGold;
        this.m_sPointTo = m_sPointTo;
        m_sGainPoint = sGetPoint;
        m_nGainExp = nCurExpTo - Info.jAccountInfo.m_nExp;
        // The old experience must be captured before the account value is replaced on the next
        // line.
        m_nPrevExp = Info.jAccountInfo.m_nExp;
        Info.jAccountInfo.m_nExp = nCurExpTo;

        // Only a positive point gain counts as a win; zero or a loss shows the lose title.
        switch (sGetPoint > 0)
        {
            case true: ShowTitle(Strings.GetSTR("UI0079")); break;//"승리!" win
            case false: ShowTitle(Strings.GetSTR("UI0080")); break;//"패배!" lose
        }

        // The point label starts at the old arena point. Info.sArenaPoint keeps its old value
        // until the Point stage commits m_sPointTo.
        m_uiPoint.text = Info.sArenaPoint.ToString();
        m_secPlay = (int)WorldSys.World.single.m_timeFinish;
    }

    private void _change_next_show()
    {
        // Moves to the next enum value and restarts the stage timer.
        m_show = m_show + 1;
        timeToShow = Time.realtimeSinceStartup;
    }

    private void _play_count_up_sound()
    {
        if (Time.realtimeSinceStartup >= timeToPlaySound + 0.05f)
        {
            timeToPlaySound = Time.realtimeSinceStartup;
            ContainerSys.SoundContainer.single.Play("countup");
        }
    }

    void Update()
    {
        if (m_show == Show.Skip) return;

        float dt = Time.realtimeSinceStartup - timeToShow;

        switch (m_show)
        {
            case Show.None:
                // Waits one second before the first count starts.
                if (dt > 1.0f) _change_next_show();
                break;

            case Show.Time:
                // Play time counts up over one second, then holds until dt reaches 1.3. Example:
                // with 100 s played, at dt 0.5 the label shows 50 s, as 0' 50".
                float fPlayRatio = Mathf.Min(1.0f, dt);
                int nSecPlay = (int)(m_secPlay * fPlayRatio);
                int nMin = nSecPlay / 60;
                int nSec = nSecPlay % 60;
                string curPlayVal = nMin.ToString() + "' " + nSec.ToString("00") + "\"";
                // The label and the tick change only when the shown text changes, so a tick plays
                // per new value rather than per frame.
                if (m_uiPlaytime.text != curPlayVal)
                {
                    m_uiPlaytime.text = curPlayVal;
                    _play_count_up_sound();
                }

                if (dt > 1.3f) _change_next_show();
                break;

            case Show.Point:
                // Points count at double speed: the full value is reached at dt 0.5 and the stage
                // ends at dt 0.65.
                float fPointRatio = Mathf.Min(1.0f, dt * 2.0f);
                // Old point plus the scaled gain, rounded up. Example: 1000 with a gain of -15 at
                // ratio 0.5 gives 992.5, shown as 993.
                string curPointVal = Mathf.CeilToInt(Info.sArenaPoint + m_sGainPoint * fPointRatio).ToString();
                if (m_uiPoint.text != curPointVal)
                {
                    m_uiPoint.text = curPointVal;
                    _play_count_up_sound();
                }

                // Once the count is complete, shows the signed change once; the activeSelf check
                // stops it being rebuilt each frame. A zero change is never shown here.
                if ((dt * 2) > 1.0f && m_sGainPoint != 0 && !m_uiPointChange.gameObject.activeSelf)
                {
                    m_uiPointChange.gameObject.SetActive(true);
                    m_uiPointChange.text = (m_sGainPoint > 0 ? "+" : string.Empty) + m_sGainPoint;
                    m_uiPointChange.color = (m_sGainPoint > 0 ? new Color(0.3f, 0.85f, 1.0f, 1.0f) : new Color(1.0f, 0.2f, 0.0f, 1.0f));
                }

                if ((dt * 2) > 1.3f)
                {
                    _change_next_show();
                    // Committed only after the stage ends, because the count above reads
                    // Info.sArenaPoint as its base every frame.
                    Info.sArenaPoint = m_sPointTo;
                }
                break;

            case Show.Gold:
                float fGoldRatio = Mathf.Min(1.0f, dt);
                string curGoldVal = ((int)(m_nGainGold * fGoldRatio)).ToString();
                if (m_uiGold.text != curGoldVal)
                {
                    m_uiGold.text = curGoldVal;
                    _play_count_up_sound();
                }

                if (dt > 1.3f)
                {
                    _change_next_show();
                    if (GUIMgr.single)
                    {
                        // Pushes the new gold total to the shared display once the count is done.
                        GUIMgr.single.RefreshGold(m_nCurGold);
                    }
                }
                break;

            case Show.Exp:
                if (m_uiExp == null)
                    break;

                float fExpRatio = Mathf.Min(1.0f, dt);
                int curExp = (int)(m_nGainExp * fExpRatio);
                string expVal = "+" + curExp.ToString();
                if (m_uiExp.text != expVal)
                {
                    m_uiExp.text = expVal;
                    _play_count_up_sound();
                }

                // Level, label and gauge are recomputed from the animated experience every frame,
                // so the count can cross one or more level-ups.
                int nLv = JData.Settings.GetAccountLv(m_nPrevExp + curExp);
                expVal = "Lv." + nLv.ToString();
                if (m_uiLv.text != expVal)
                    m_uiLv.text = expVal;

                int prevMaxExp = JData.Settings.GetAccountMaxExp(nLv - 1);
                int nMaxExpDif = JData.Settings.GetAccountMaxExp(nLv) - prevMaxExp;
                int nExpDif = m_nPrevExp + curExp - prevMaxExp;
                m_uiGauge.fillAmount = Mathf.Max(0, (float)nExpDif / (float)nMaxExpDif);

                // The Exp stage ends at dt 1.0, and only then does the confirm button become
                // usable.
                if (dt > 1.0f)
                {
                    _change_next_show();
                    m_uiBtnMessage.ButtonEnable(true);
                }
                break;

            default:
                break;
        }
    }

    public void SkipShowing()
    {
        // Disabling the collider stops a second skip tap.
        m_bxSkip.enabled = false;
        Show prevShow = m_show;
        m_show = Show.Skip;

        // A stage is completed here only if it had not already finished. A finished stage has
        // already applied its effects, such as the point commit or gold refresh, so those are not
        // repeated.
        if (m_uiPlaytime != null && prevShow <= Show.Time)
        {
            int nMin = m_secPlay / 60;
            int nSec = m_secPlay % 60;
            string curPlayVal = nMin.ToString() + "' " + nSec.ToString("00") + "\"";
            m_uiPlaytime.text = curPlayVal;
            _play_count_up_sound();
        }

        if (m_uiPoint != null && prevShow <= Show.Point)
        {
            // Info.sArenaPoint is still the old value here, so the label shows old plus gain
            // before m_sPointTo is committed.
            m_uiPoint.text = (Info.sArenaPoint + m_sGainPoint).ToString();
            m_uiPointChange.gameObject.SetActive(true);
            m_uiPointChange.text = (m_sGainPoint > 0 ? "+" : string.Empty) + m_sGainPoint;
            _play_count_up_sound();
            Info.sArenaPoint = m_sPointTo;
        }

        if (m_uiGold != null && prevShow <= Show.Gold)
        {
            m_uiGold.text = m_nGainGold.ToString();
            _play_count_up_sound();

            if (GUIMgr.single)
            {
                GUIMgr.single.RefreshGold(m_nCurGold);
            }
        }

        if (m_uiExp != null && prevShow <= Show.Exp)
        {
            m_uiExp.text = "+" + m_nGainExp;

            int nLv = JData.Settings.GetAccountLv(m_nPrevExp + m_nGainExp);
            m_uiLv.text = "Lv." + nLv.ToString();

            int prevMaxExp = JData.Settings.GetAccountMaxExp(nLv - 1);
            int nMaxExpDif = JData.Settings.GetAccountMaxExp(nLv) - prevMaxExp;
            int nExpDif = m_nPrevExp + m_nGainExp - prevMaxExp;
            m_uiGauge.fillAmount = Mathf.Max(0, (float)nExpDif / (float)nMaxExpDif);
        }

        m_uiBtnMessage.ButtonEnable(true);
    }
}
