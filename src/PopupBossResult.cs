/*
 * Plays a timed reveal of a boss fight's results. After a one-second pause, the play time counts
 * up, then the player's damage counts up, then up to four ranking rows appear one after another,
 * and at the end the confirm button is enabled. SetInfo fills the title, the ranking rows and the
 * damage total that the later steps read. Update advances the show state, and timeToShow marks
 * when the current step began. SkipShowing writes the final values at once and ends the sequence.
 * All timing uses real time since startup, so the game's time scale does not affect it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupBossResult : GUIPage
{
        /// <summary>
        /// One ranking row: its root object, which the Rank step reveals, and its three labels.
        /// </summary>
        struct User
        {
                public GameObject objUser;
                public UILabel uiRank;
                public UILabel uiNick;
                public UILabel uiDamage;
        }

        /// <summary>
        /// Reveal steps in the order Update walks them; _change_next_show adds one to move to the
        /// next step. Skip and Max have no case in Update, so either one leaves the display as it
        /// is.
        /// </summary>
        public enum Show
        {
                Skip    =  -1,
                None    =   0,
                Time    =   1,
                Dmg     =   2,
                Rank    =   3,
                Max     =   4,
        }
        
        private BoxCollider                     m_bxSkip;
        private UILabel                         m_uiDamage;
        private UILabel                         m_uiPlayTime;
        private UIButtonMessage                 m_uiBtn;
        private List<User>                      m_listUser;
        
        /// <summary>
        /// The player's own damage, shown in the Dmg step; SetInfo sets it only when the player's
        /// nickname is found in the ranking.
        /// </summary>
        private int                             damage;

        private Show                            show;
        /// <summary>
        /// Real-time moment the current step started; Update measures elapsed time from it.
        /// </summary>
        private float                           timeToShow;
        /// <summary>
        /// Real time of the last count-up sound, used to limit how often it plays.
        /// </summary>
        private float                           timeToPlaySound;
        
        /// <summary>
        /// Index of the next ranking row to reveal in the Rank step.
        /// </summary>
        private int                             idxToRankSlot;
                
        private void Awake()
        {
                Info.puBossResult = this;
                m_listUser = new List<User>();

                // Each lookup below returns early if its container is missing, which leaves the
                // fields after it null.
                Transform trMain = transform.FindChild("Main");
                if( trMain == null ) return;
                m_bxSkip = trMain.GetComponent<BoxCollider>();
                m_uiBtn = trMain.GetChild<UIButtonMessage>("btnConfirm");


                Transform trListBox = trMain.FindChild("listbox");
                if( trListBox == null ) return;
                // Collects rows rankuser_1 to rankuser_4; a missing row is skipped, so the rows
                // after it move up one index in m_listUser.
                for( int i = 1; i <= 4; i++ )
                {
                        Transform trUserTemp = trListBox.FindChild("rankuser_" + i);
                        if (trUserTemp)
                        {
                                User user = new User();
                                user.objUser = trUserTemp.gameObject;
                                
                                user.uiRank = trUserTemp.GetChild<UILabel>("rank");
                                user.uiNick = trUserTemp.GetChild<UILabel>("nick");
                                user.uiDamage = trUserTemp.GetChild<UILabel>("damage");

                                m_listUser.Add(user);
                        }
                }

                Transform trRecordBox = trMain.FindChild("recordbox");
                if (trRecordBox == null) return;
                m_uiDamage = trRecordBox.GetChild<UILabel>("damage");
                m_uiPlayTime = trRecordBox.GetChild<UILabel>("playtime");

                // The record labels start at zero so the count-up begins from an empty display.
                m_uiDamage.text = "0";
                m_uiPlayTime.text = "0' 00\"";                
        }
        

        //!< 창이 열리면 보여주기 루틴을 시작한다. 
        private void OnEnable()
        {
                // Each time the popup is enabled, the reveal restarts from the one-second pause
                // and the confirm button stays disabled until PlayComplete.
                show = Show.None;
                timeToShow = Time.realtimeSinceStartup;

                // Turned on again here because SkipShowing turns it off.
                if (m_bxSkip)
                        m_bxSkip.enabled = true;
                m_uiBtn.ButtonEnable(false);
        }

        void PlayComplete()
        {
                // Runs at the end of the reveal, whether Update finished it or it was skipped;
                // lets the player confirm and reports the boss clear to the tutorial check.
                m_uiBtn.ButtonEnable(true);

                SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVEClear, "TypeBoss");
        }

	public override void Start()
	{
                // Besides the same reset as OnEnable, sets the item slot state to the dungeon
                // reward state.
                show = Show.None;
                timeToShow = Time.realtimeSinceStartup;

                // 이 팝업이 열리기 직전에 아이템 보상에 대한 정보가 Info.m_listItemSlot 에 들어있음을 가정합니다.
                Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
	}
	
        private void _change_next_show()
        {
                // Moves to the next enum value and restarts the step timer, e.g. Time (1) becomes
                // Dmg (2).
                show = (Show)((int)show + 1);
                timeToShow = Time.realtimeSinceStartup;
        }

        private void _play_count_up_sound()
        {
                // Plays at most one count-up sound every 0.05 seconds, however often the labels
                // change.
                if( Time.realtimeSinceStartup < timeToPlaySound + 0.05f ) return;
                timeToPlaySound = Time.realtimeSinceStartup;
                ContainerSys.SoundContainer.single.Play("countup");
        }

        // Update is called once per frame
        private void Update()
        {
                // Seconds since the current step began.
                float dt = Time.realtimeSinceStartup - timeToShow;

                switch( show )
                {
                case Show.None:
                        // One-second pause before the play time starts counting.
                        if( dt > 1.0f ) _change_next_show();
                        break;
                case Show.Time:
                        // Fraction of the count-up done, capped at 1 after one second. Example:
                        // m_timeFinish 125 and dt 0.5 give playTime 62, shown as 1' 02".
                        float step_time   = Mathf.Min(1.0f, dt);
                        int playTime    = (int)(WorldSys.World.single.m_timeFinish * step_time);
                        int min         = playTime / 60;
                        int sec         = playTime % 60;
                        string strTime  = min.ToString() + "' " + sec.ToString("00") + "\"";

                        // Only a changed label plays the sound, so a value that stays the same
                        // over several frames makes no sound.
                        if( m_uiPlayTime.text != strTime )
                        {
                                m_uiPlayTime.text = strTime;
                                _play_count_up_sound();
                        }
                        // Holds the final value for 0.3 seconds before the damage step.
                        if( dt > 1.3f ) _change_next_show();
                        break;
                case Show.Dmg:
                        float step_damage       = Mathf.Min(1.0f, dt);
                        // Same one-second count-up as the time step; e.g. damage 4000 at dt 0.25
                        // shows 1000.
                        string strDamage        = ((int)(damage * step_damage)).ToString();

                        if (m_uiDamage.text != strDamage)
                        {
                                m_uiDamage.text =  strDamage;
                                _play_count_up_sound();
                        }
                        
                        if( dt > 1.3f ) _change_next_show();
                        break;
                case Show.Rank:
                        // At most four rows, limited to those found in Awake; once all have been
                        // revealed, the sequence ends.
                        if( idxToRankSlot < 4 && idxToRankSlot < m_listUser.Count )
                        {
                                // Row n appears once dt passes 0.3 × n seconds, so rows 0 to 3
                                // appear at 0, 0.3, 0.6 and 0.9 seconds.
                                if( dt > idxToRankSlot * 0.3f )
                                {
                                        // 정보가 있냐? 그럼 보여줘.
                                        if( m_listUser[idxToRankSlot].uiRank.text.Length > 0 )
                                        {
                                                // Reveals the row and moves on; the next row waits
                                                // for its own time threshold.
                                                m_listUser[idxToRankSlot].objUser.SetActive(true);
                                                _play_count_up_sound();
                                                idxToRankSlot++;
                                        }
                                        // 정보가 없다? 그럼 처리 끝
                                        else
                                        {
                                                // Moving to Max stops Update from running any
                                                // further case.
                                                _change_next_show();
                                                PlayComplete();
                                        }
                                }
                        }
                        else
                        {
                                _change_next_show();
                                PlayComplete();
                        }
                        break;
                }
        }

        /// <summary>
        /// dictInfo maps each rank to that rank's damage entry. This fills the damage total and the
        /// row labels that the Dmg and Rank steps read, so it must run before the reveal reaches
        /// those steps.
        /// </summary>
        public void SetInfo(Dictionary<byte, JClass.JBossDamageInfo> dictInfo , string strTitle )
	{
                // 1. 팝업 상단의 타이틀을 준비한다.
                GameObject prefab = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
                GameObject objTitle = GUIMgr.single.Create(prefab);
                FrameResultTitle result_title = objTitle.GetComponent<FrameResultTitle>();
                if( result_title != null )
                {
                        result_title.title              = strTitle;
                        result_title.final_height       = 390.0f;
                }

                // 붙이기 전 위치를 가지고 있다가 붙인 다음 다시 지정.
                Vector3 pos = objTitle.transform.localPosition;
                // Assigning parent keeps the world position, which changes the local one;
                // restoring pos gives back the offset the title had before.
                objTitle.transform.parent           = transform;
                objTitle.transform.localPosition    = pos;


                // 2. 팝업 본문 내용을 채운다.
                byte nMyRank            = 0;

		foreach( KeyValuePair<byte, JClass.JBossDamageInfo> pair in dictInfo )
		{
                        // The player is matched by nickname, and the last match wins. damage is
                        // taken from the world's recorded boss damage, not from the dictionary
                        // entry.
                        if( pair.Value.m_strNick == Info.jAccountInfo.m_strNick )
			{
                                nMyRank = pair.Key;
				
				damage  = (int)WorldSys.World.single.fBossDmg;
			}
		}

                // Set once the player's own row has been written, so the last slot does not have
                // to show the player's rank.
                bool is_added = false;
                for( int i = 0; i < m_listUser.Count; ++i )
                {
                        // Slots show ranks 1 to 4, but the fourth slot shows the player's rank
                        // when the player was not among the first three. Example: a player ranked
                        // 7 gives rows 1, 2, 3, 7; if the player was not found, nMyRank stays 0.
                        int rank = i + 1;

                        // 끝에 유저 순위가 있다면, 맨앞에 보지 않은 사람들 중에서 유저 순위.
                        if( i == 3 && is_added == false ) rank = nMyRank;

                        JClass.JBossDamageInfo pInfo;
                        // A rank missing from the dictionary leaves that row's labels untouched;
                        // an empty rank label ends the reveal at that row.
                        if( dictInfo.TryGetValue((byte)(rank), out pInfo) == false ) continue;

                        m_listUser[i].uiRank.text      = rank.ToString();
                        m_listUser[i].uiNick.text      = pInfo.m_strNick;

                        if( pInfo.m_strNick == Info.jAccountInfo.m_strNick )
                        {
                                is_added = true;
                                // The player's own row is tinted green.
                                m_listUser[i].uiRank.color = new Color(0.0f,1.0f,0.0f,1.0f);
                                m_listUser[i].uiNick.color = new Color(0.0f,1.0f,0.0f,1.0f);
                        }

                        // Damage is cut to a whole number for display.
                        int nDamage = (int)((float)pInfo.m_fDamage);
                        m_listUser[i].uiDamage.text    = nDamage.ToString();
                }
	}


        /// <summary>
        /// Ends the reveal at once: disables the skip collider, moves to a state that has no Update
        /// case, writes the final time and damage, shows the filled ranking rows and calls
        /// PlayComplete.
        /// </summary>
        public void SkipShowing()
        {
                m_bxSkip.enabled = false;
                
                show = Show.Skip;

                if (m_uiPlayTime != null && (int)show <= (int)Show.Time)
                {
                        int playTime    = (int)(WorldSys.World.single.m_timeFinish);
                        int min         = playTime / 60;
                        int sec         = playTime % 60;
                        m_uiPlayTime.text = min.ToString() + "' " + sec.ToString("00") + "\"";
                }

                if (m_uiDamage != null && (int)show <= (int)Show.Dmg)
                {
                        m_uiDamage.text = damage.ToString();
                }

                // Rows are shown in order, and the loop stops at the first row with no rank text,
                // as the Rank step does.
                for (int i = 0; i < 4; ++i)
                {
                        if(i > m_listUser.Count - 1)
                                break;

                        if (m_listUser[i].uiRank.text.Length == 0)
                                break;

                        m_listUser[i].objUser.SetActive(true);
                }               

                PlayComplete();
        }	
}
