/*
 * Plays a guild raid result screen as a timed count-up: play time, play count, total damage plus
 * this run's damage, then each guild user's damage one row at a time. SetInfo loads the values
 * from WorldSys.World and Info. OnEnable resets the sequence and disables the confirm button, and
 * Update moves m_show through the Show stages, using timeToShow as the start of the current stage.
 * SkipShowing sets every label to its final value; the confirm button is re-enabled either by the
 * last stage or by a skip. Timing uses Time.realtimeSinceStartup, so the animation runs regardless
 * of Time.timeScale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildRaidResult : GUIPage
{
    public const string Name = "PopupGuildRaidResult";
    UILabel m_uiPlayTime;
    UILabel m_uiTotalDmg;
    UILabel m_uiCurDmg;
    UILabel m_uiPlayCnt;
    UILabel[] m_uiGuildUserNick;
    UILabel[] m_uiGuildUserDmg;
    UIButtonMessage m_uiBtnMsg;
    BoxCollider m_bxSkip;

    /// <summary>
    /// Per-row damage for the guild user rows, in the order of WorldSys.World.listExternUnit; its
    /// Count decides how many rows the animation and the skip reveal.
    /// </summary>
    List<int> m_listGuildUserDmg = new List<int>();
    int m_nTotalDmg;
    int m_nCurDmg;
    byte m_byPlayCnt;
    /// <summary>
    /// Play time in seconds; it is 100 until SetInfo replaces it with the world's finish time.
    /// </summary>
    int m_secPlay = (int)100;
    /// <summary>
    /// The guild user row that the GuildUser stage is currently counting up.
    /// </summary>
    int m_nGuildUserIdx;

    /// <summary>
    /// Update runs the stages in declared order from None to GuildUser, because _change_next_show
    /// adds 1 each time. Max has no case in Update, so the screen idles there, and Skip makes
    /// Update return at once.
    /// </summary>
    public enum Show
    {
        Skip = -1,
        None = 0,
        Time,
        PlayCnt,
        Damage,
        GuildUser,
        Max
    }
    Show m_show;
    /// <summary>
    /// Realtime at which the current stage, or the current guild user row, began.
    /// </summary>
    float timeToShow;
    /// <summary>
    /// Realtime of the last count-up sound, used to throttle it.
    /// </summary>
    float timeToPlaySound;

    void Awake()
    {
        Info.puGuildRaidResult = this;

        Transform mainFrame = transform.FindChild("MainFrame");
        // Each missing container ends Awake early and leaves the remaining labels null;
        // SkipShowing null-checks those labels before using them.
        if (null == mainFrame) return;
        m_bxSkip = mainFrame.GetComponent<BoxCollider>();
        m_uiBtnMsg = Any.GetChild<UIButtonMessage>(mainFrame, "btnConfirm");

        Transform frameResult = mainFrame.FindChild("FrameResult");
        if (null == frameResult) return;
        m_uiPlayTime = Any.GetChild<UILabel>(frameResult, "TimeVal");
        m_uiPlayTime.text = "0' 00\"";
        m_uiTotalDmg = Any.GetChild<UILabel>(frameResult, "TotalDamageVal");
        m_uiTotalDmg.text = "0";
        m_uiCurDmg = Any.GetChild<UILabel>(m_uiTotalDmg.transform, "CurDamage");
        m_uiCurDmg.gameObject.SetActive(false);
        m_uiPlayCnt = Any.GetChild<UILabel>(frameResult, "PlayCountVal");
        m_uiPlayCnt.text = "0 / " + JData.Statics.m_byMaxJoinCount;

        Transform guildUser = frameResult.FindChild("GuildUser");
        if (null == guildUser) return;
        // Six rows are fixed by the child names GuildNick_0 to GuildNick_5. Each damage label is a
        // child of its nick label, and every row starts hidden until it is revealed.
        m_uiGuildUserNick = new UILabel[6];
        m_uiGuildUserDmg = new UILabel[6];

        for (int i = 0; i < 6; ++i)
        {
            string strUI = "GuildNick_" + i;
            m_uiGuildUserNick[i] = Any.GetChild<UILabel>(guildUser, strUI);
            m_uiGuildUserDmg[i] = Any.GetChild<UILabel>(m_uiGuildUserNick[i].transform, "GuildUserVal");
            m_uiGuildUserNick[i].gameObject.SetActive(false);
        }
    }
    public override void Start()
    {
        base.Start();
        GameObject titleGUI = GUIMgr.single.Create(
            ContainerSys.GUIContainer.single.GetGUI("frameresulttitle"));
        FrameResultTitle title = titleGUI.GetComponent<FrameResultTitle>();
        title.title = Strings.GetSTR("UI0255");
        title.final_height = 360.0f;
        // Setting transform.parent keeps the world position, so the local position is saved first
        // and restored after reparenting.
        Vector3 pos = titleGUI.transform.localPosition;
        titleGUI.transform.parent = this.transform;
        titleGUI.transform.localPosition = pos;
    }
    void OnEnable()
    {
        // Restarting from None each time the page is enabled replays the whole count-up, and the
        // confirm button stays disabled until the last stage or a skip.
        m_show = Show.None;
        m_nGuildUserIdx = 0;
        timeToShow = Time.realtimeSinceStartup;
        // The collider is switched back on here because SkipShowing turns it off.
        if (m_bxSkip) m_bxSkip.enabled = true;
        m_uiBtnMsg.ButtonEnable(false);
    }
    public void SetInfo(byte byPlayCnt, int nTotalDmg)
    {
        // The world's finish time is truncated to whole seconds.
        m_secPlay = (int)WorldSys.World.single.m_timeFinish;
        m_byPlayCnt = byPlayCnt;
        m_nTotalDmg = nTotalDmg;
        m_nCurDmg = (int)WorldSys.World.single.fBossDmg;

        // Nicknames are filled for as many slots as there are selected external users, up to six.
        // Each slot looks up the account UID of the Info.m_listExternCollegeUnit entry at the same
        // index in the colleague list; a slot with no match keeps its old text.
        for (int i = 0; i < 6; ++i)
        {
            if( i >= Info.m_listSelExternUserUID.Count )
                break;            

            foreach (JClass.JCollegueInfo jInfo in Info.m_listPVECollegueList)
            {
                if( Info.m_listExternCollegeUnit[i].m_nAccountUID == jInfo.m_nAccountUID)
                {
                    m_uiGuildUserNick[i].text = jInfo.m_strNick;
                    break;
                }
            }
        }

        m_listGuildUserDmg.Clear();
        foreach (var unit in WorldSys.World.single.listExternUnit)
        {
            // Damages are rebuilt on each call, so calling SetInfo again replaces the rows.
            m_listGuildUserDmg.Add((int)unit.totalDmg);
        }
    }

    void _change_next_show()
    {
        // Moves to the next Show value and restarts the stage clock.
        m_show = (Show)((int)(m_show) + 1);
        timeToShow = Time.realtimeSinceStartup;
    }

    void _play_count_up_sound()
    {
        // 너무 자주 치지 않게 보고 기다림
        if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f) return;

        // This line is reached only when at least 0.05 s has passed since the last play; for
        // example, label changes on every frame at 60 fps give at most about 20 sounds per second.
        timeToPlaySound = Time.realtimeSinceStartup;
        ContainerSys.SoundContainer.single.Play("countup");
    }

    private void Update()
    {
        if (m_show == Show.Skip) return;
        // Seconds since the current stage, or the current row, started.
        float sec = Time.realtimeSinceStartup - timeToShow;
        switch (m_show)
        {
            case Show.None:
                if (sec > 1.0f) // 1.0 초 대기
                {
                    _change_next_show();
                }
                break;

            case Show.Time:
                {
                    // Counts the time label up over 1 s. With m_secPlay at 125, at 0.5 s secNow is
                    // 62 and the text reads 1' 2", since seconds are not zero-padded here. Each
                    // stage writes a label and plays the sound only when the text actually
                    // changes.
                    float perc = Mathf.Min(1f, sec);
                    int secNow = (int)(m_secPlay * perc);
                    int min = secNow / 60;
                    int secM = secNow % 60;
                    string strNow = min + "' " + secM + "\"";
                    if (m_uiPlayTime.text != strNow)
                    {
                        m_uiPlayTime.text = strNow;
                        _play_count_up_sound();
                    }
                    if (sec > 1.2f) // 0.2 대기
                    {
                        _change_next_show();
                    }
                }
                break;

            case Show.PlayCnt:
                {
                    // The count reaches its full value after 0.25 s. CeilToInt rounds partial
                    // progress up; for example, 3 plays at 0.1 s gives ceil(1.2) = 2.
                    float perc = Mathf.Min(1f, sec * 4f);
                    string strNow = Mathf.CeilToInt((float)(m_byPlayCnt * perc)).ToString()
                        + " / " + JData.Statics.m_byMaxJoinCount;
                    if (m_uiPlayCnt.text != strNow)
                    {
                        m_uiPlayCnt.text = strNow;
                        _play_count_up_sound();
                    }
                    if (sec > 0.45f) // 0.2 대기
                    {
                        _change_next_show();
                    }
                }
                break;

            case Show.Damage:
                {
                    // perc is capped at 0.5 and then doubled, so the total reaches its full value
                    // after 0.5 s; for example, 1000 damage at 0.25 s shows 500.
                    float perc = Mathf.Min(0.5f, sec);
                    string strNow = Mathf.CeilToInt(
                        (float)(m_nTotalDmg * perc * 2f)).ToString();
                    if (m_uiTotalDmg.text != strNow)
                    {
                        m_uiTotalDmg.text = strNow;
                        _play_count_up_sound();
                    }
                    // This run's damage appears only after 0.6 s and starts at 60%, because perc
                    // is min(1, sec); it reaches its full value at 1 s. It stays hidden when
                    // m_nCurDmg is 0.
                    if (sec > 0.6f && m_nCurDmg > 0)
                    {
                        perc = Mathf.Min(1f, sec);
                        string strAdd = "+" + Mathf.CeilToInt(
                            (float)(m_nCurDmg * perc)).ToString();
                        if (m_uiCurDmg.text != strAdd)
                        {
                            m_uiCurDmg.gameObject.SetActive(true);
                            m_uiCurDmg.text = strAdd;
                            _play_count_up_sound();
                        }
                    }
                    if (sec > 1.2f) // 0.6 대기
                    {
                        _change_next_show();
                    }
                }
                break;

            case Show.GuildUser:
                {
                    bool bLast = false;
                    // Each row counts up over 0.5 s the same way as the total damage; for example,
                    // 400 damage at 0.3 s shows ceil(400 * 0.3 * 2) = 240.
                    float perc = Mathf.Min(0.5f, sec);
                    if( m_nGuildUserIdx < m_listGuildUserDmg.Count)
                    {
                        m_uiGuildUserNick[m_nGuildUserIdx].gameObject.SetActive(true);
                        string strNow = Mathf.CeilToInt(
                            (float)(m_listGuildUserDmg[m_nGuildUserIdx] * perc * 2f)).ToString();
                        if (m_uiGuildUserDmg[m_nGuildUserIdx].text != strNow)
                        {
                            m_uiGuildUserDmg[m_nGuildUserIdx].text = strNow;
                            _play_count_up_sound();
                        }
                    }
                    // The exact comparison works because Mathf.Min returns 0.5 itself once sec
                    // passes it. The clock then restarts for the next row.
                    if (perc == 0.5f)
                    {
                        timeToShow = Time.realtimeSinceStartup;
                        ++m_nGuildUserIdx;
                        if (m_nGuildUserIdx >= m_listGuildUserDmg.Count)
                        {
                            bLast = true;
                        }
                    }
                    // bLast is set only in the frame that moves past the final row, when sec is
                    // already at least 0.5, so the stage finishes in that same frame. With no
                    // rows, the stage still waits 0.5 s.
                    if (sec > 0.2f && bLast)
                    {
                        _change_next_show();
                        m_uiBtnMsg.ButtonEnable(true);
                    }
                }
                break;
        }
    }

    public void SkipShowing()
    {
        // Turns off the collider that OnEnable switched on.
        m_bxSkip.enabled = false;
        // Setting Skip first stops Update. Because Skip is -1, every m_show comparison below is
        // true, so all labels are set to their final values whatever stage had been reached.
        m_show = Show.Skip;

        if (m_uiPlayTime != null && m_show <= Show.Time)
        {
            int min = m_secPlay / 60;
            int secM = m_secPlay % 60;
            string strNow = min + "' " + secM + "\"";
            m_uiPlayTime.text = strNow;
            _play_count_up_sound();
        }
        if (m_uiPlayCnt != null && m_show <= Show.PlayCnt)
        {
            m_uiPlayCnt.text = m_byPlayCnt + " / " + JData.Statics.m_byMaxJoinCount;
            _play_count_up_sound();
        }
        if (m_uiTotalDmg != null && m_uiCurDmg != null && m_show <= Show.Damage)
        {
            m_uiTotalDmg.text = m_nTotalDmg.ToString();
            // Shows "+" and this run's damage even when it is 0, unlike the animated stage.
            m_uiCurDmg.text = "+" + m_nCurDmg.ToString();
            m_uiCurDmg.gameObject.SetActive(true);
            _play_count_up_sound();
        }
        if (m_uiGuildUserDmg != null && m_show <= Show.GuildUser)
        {
            // Reveals one row for each recorded damage entry.
            for (int i = 0; i < m_listGuildUserDmg.Count; ++i)
            {
                m_uiGuildUserDmg[i].text = m_listGuildUserDmg[i].ToString();
                m_uiGuildUserNick[i].gameObject.SetActive(true);
            }
            _play_count_up_sound();
        }
        m_uiBtnMsg.ButtonEnable(true);
    }
}
