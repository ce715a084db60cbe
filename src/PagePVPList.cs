/*
 * Runs a page that switches between an entrance view, an inline PVP panel and hand-offs to
 * separate Tower, GuildRaid and Challenge scenes. The chosen mode is kept in Info.m_ePVPState, so
 * it outlives the page. Setting the state property stores the mode and picks the panel or scene.
 * OnFocus replays a stored mode through a "select_mode" event. Awake must run first, because it
 * caches every child transform and label the other methods use. RefreshMyInfo fills the PVP panel
 * from the player's grade and points.
 */
using UnityEngine;

public class PagePVPList : GUIPage
{
    /// <summary>
    /// eDefault (-1) means no mode is chosen, and OnFocus skips the replay in that case; the other
    /// values are cast to float for the "select_mode" event, so their numbers matter.
    /// </summary>
    public enum EState
    {
        eDefault = -1,
        ePVP = 0,
        eGuildRaid = 1,
        eTower = 2,
        eChallenge = 3,
    };

    Transform m_trEnterance;

    Transform m_trGrpPVP;
    Transform m_trGrpTower;               

    UIScrollView        m_uiList;

    UITexture m_uiGradeTexture;
    UILabel m_uiGradeLabel;
    UILabel m_uiPointCur;
    UILabel m_uiPointRemain;
    UILabel m_uiRewardWin;
    UILabel m_uiRewardLose;

    Transform m_trRewardInfo;
    Transform m_trGradeInfo;
    

    public void Awake()
    {
        // Registers this page in Info.pgPVPList so other code can reach it.
        Info.pgPVPList = this;

        // Starts as "page_close" to match eDefault; the state setter changes it to
        // "back_to_main_tab" for the PVP and tower modes.
        keyEscape = "page_close";

        m_trEnterance = this.transform.FindChild("Enterance");
       
        m_trGrpPVP = transform.FindChild("GrpPVP");

        Transform trMyInfo = m_trGrpPVP.FindChild("myinfo");
        m_uiGradeTexture = Any.GetChild<UITexture>(trMyInfo, "ArenaGradeTexture");
        m_uiGradeLabel = Any.GetChild<UILabel>(trMyInfo, "ArenaGradeLabel");
        m_uiPointCur = Any.GetChild<UILabel>(trMyInfo, "pointCur");
        m_uiPointRemain = Any.GetChild<UILabel>(trMyInfo, "pointRemain");
        m_uiRewardWin = Any.GetChild<UILabel>(trMyInfo, "rewardWin");
        m_uiRewardLose = Any.GetChild<UILabel>(trMyInfo, "rewardLose");

        Transform trRewardInfo = m_trGrpPVP.FindChild("rewardinfo");
        m_trRewardInfo = trRewardInfo.FindChild("RewardList");
        m_trGradeInfo = trRewardInfo.FindChild("GradeInfo");

        // Six rows named "grade0" to "grade5" are expected under both RewardList and GradeInfo,
        // and row i gets grade i+1: grade0 shows grade 1 and grade5 shows grade 6. The fetched
        // rows are used without a null check.
        for (int i = 0; i < 6; ++i)
        {
            FramePVPReward reward = Any.GetChild<FramePVPReward>(m_trRewardInfo, "grade" + i.ToString());
            FramePVPGradeInfo info = Any.GetChild<FramePVPGradeInfo>(m_trGradeInfo, "grade" + i.ToString());

            reward.SetGrade((byte)(i+1));
            info.SetGrade((byte)(i+1));            
        }

        m_trGrpTower = this.transform.FindChild("GrpTower");
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // 다른 화면에서 PVPList로 돌아왔을 때
        if (Info.m_ePVPState != EState.eDefault)
        {
            EventSys.EventKey eventKey = new EventSys.EventKey();
            eventKey.key = "select_mode";
            // The mode travels as the event's single float value, so eTower is sent as 2 and ePVP
            // as 0.
            eventKey.values = new float[1] { (int)Info.m_ePVPState };
            eventKey.Run(null);
        }

        // 컨텐츠 해금 레벨업 연출
        if( Info.bLvUpState &&
            !SceneSys.JTuto.obj.onTutorial)
        {
            // Clearing the flag before the popup makes it play once. During a tutorial the flag
            // stays set, so the popup waits for a later focus outside the tutorial.
            Info.bLvUpState = false;

            SceneSys.JPage.obj.PopupLevelup();
        }
    }

    // 오픈하는 형태에 따라서 state를 설정하면 화면이 변경되도록 함.
    public EState state
    {
        get
        {
            return Info.m_ePVPState;
        }
        set
        {           
            // Stored before the switch so that SelectGuildRaid can overwrite it back to eDefault
            // when the player has no guild.
            Info.m_ePVPState = value;            

            switch (Info.m_ePVPState)
            {               
                case EState.eDefault:
                    SelectDefault();
                    keyEscape = "page_close";
                    break;

                case EState.ePVP:
                    SelectPVP();
                    keyEscape = "back_to_main_tab";
                    break;

                // The guild raid and challenge cases leave keyEscape as it was, because they only
                // open another scene.
                case EState.eGuildRaid:
                    SelectGuildRaid();
                    break;

                case EState.eTower:
                    SelectTower();
                    keyEscape = "back_to_main_tab";
                    break;

                case EState.eChallenge:
                    SelectChallenge();
                    break;
            }            
        }
    }

    void SelectDefault()
    {
        m_trEnterance.gameObject.SetActive(true);
        m_trGrpPVP.gameObject.SetActive(false);
        m_trGrpTower.gameObject.SetActive(false);
    }

    void SelectPVP()
    {
        m_trEnterance.gameObject.SetActive(false);        
        m_trGrpTower.gameObject.SetActive(false);

        // The point request is sent only when the panel goes from hidden to shown, so choosing PVP
        // again while it is visible does not repeat it.
        if (!m_trGrpPVP.gameObject.activeSelf)
        {
            m_trGrpPVP.gameObject.SetActive(true);
                       
            // 점수 갱신
            JNetSys.JNetClient.Obj.PVPCheckLastPoint_REQ();
        }

        SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVPEnter);
    }

    void SelectTower()
    {        
        SceneSys.SceneMgr.single.OpenScene("Tower");
    }

    void SelectGuildRaid()
    {        
        if( !Info.bJoinGuild )
        {
            // Without a guild, the stored mode goes back to eDefault so that OnFocus will not
            // replay the guild raid, and no scene opens; the panels are left as they were.
            Info.m_ePVPState = EState.eDefault;
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_GUILD_RAID_JOIN_NOT"));
            return;
        }        

        SceneSys.SceneMgr.single.OpenScene("GuildRaid");
    }


    void SelectChallenge()
    {
        SceneSys.SceneMgr.single.OpenScene("Challenge");
    }
    
    
    public void RefreshMyInfo()
    {
        JDict.JDictPVPGradeInfo gradeInfo = JData.PVP.GetPVPGradeInfo(Info.byArenaGrade);
        // An unknown grade returns early and leaves every label showing its previous text.
        if (gradeInfo == null)
        {
            return;
        }

        // With threshold R, points P and grade minimum M, remainSelf ends as P-M and
        // remainGradeTotal as R-M. Example: R=300, M=100, P=180 gives "80/200". If R is 0 or less,
        // the label shows "0/0".
        short remainTotal = JData.PVP.RemainToNextGrade(Info.byArenaGrade);
        short remainSelf = (short)(remainTotal - Info.sArenaPoint);
        
        short remainGradeTotal = (short)(remainTotal - gradeInfo.m_sMinPoint);

        remainSelf = (short)(remainGradeTotal - remainSelf);

        Debug.Log(remainTotal + ", " + Info.sArenaPoint + ", " + gradeInfo.m_sMinPoint);

        m_uiGradeTexture.mainTexture = ContainerSys.UITexContainer.single.GetTex(JData.GetPVPGradeTextureName(Info.byArenaGrade));
        m_uiGradeLabel.text = gradeInfo.m_strGradeName;
        m_uiPointCur.text = Info.sArenaPoint.ToString();
        m_uiPointRemain.text = (remainTotal > 0) ? remainSelf.ToString() + "/" + remainGradeTotal.ToString() : "0/0";
        // Each reward is the points times the grade's rate, truncated toward zero: 180 points at a
        // 0.5 rate gives "90G".
        m_uiRewardWin.text = ((int)((float)Info.sArenaPoint * gradeInfo.m_fWinGoldRate)).ToString() + "G";
        m_uiRewardLose.text = ((int)((float)Info.sArenaPoint * gradeInfo.m_fLoseGoldRate)).ToString() + "G";
    }

    public void ShowGradeReward()
    {
        // The reward list and the grade info share one area, so showing one hides the other.
        m_trRewardInfo.gameObject.SetActive(true);
        m_trGradeInfo.gameObject.SetActive(false);
    }

    public void ShowGradeInfo()
    {
        m_trRewardInfo.gameObject.SetActive(false);
        m_trGradeInfo.gameObject.SetActive(true);
    }
}
