/*
 * Runs the result popup shown after a dungeon run, using a frame-by-frame sequence that counts up
 * the play time, gold and exp, then reveals up to three rewards. Awake caches the labels, reward
 * slots and buttons. SetInfo works out the gains from the account values, splits off any bonus,
 * and writes the new exp to the account. Update then moves through the Show stages, and
 * ShowNextReward fills one slot per call and adds that reward to the account. PlayComplete runs
 * once at the end, from the Item stage or from SkipShowing; OnClose resets the labels, tweens and
 * slots so the popup can be shown again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPVEResult : GUIPage {
	/// <summary>
	/// The stages advance by adding one to the current value, so the order of the members is the
	/// order shown. Skip is -1, below every other member, so any "show &lt;= X" test is true while
	/// in Skip.
	/// </summary>
	public enum Show {
		Skip	= -1, 
		None	= 0,
		Time	= 1,
		Gold	= 2,
		Exp		= 3,
		Item	= 4,
		Max		= 5
	};
	/// <summary>
	/// Must be set before Awake runs. Awake, Start, Update and PlayComplete all read it to drop the
	/// gold, exp and reward parts for a failed run.
	/// </summary>
	public bool 		m_bFailed;

	private UILabel 	m_uiPlaytime;
	private UILabel 	m_uiExp;
	private UILabel 	m_uiAddExp;
	private UILabel 	m_uiGold;
    private UILabel     m_uiGoldDesc;
    private UILabel     m_uiAddGold;	
    private UILabel     m_uiLv;
	private UISprite	m_uiGauge;
	private UILabel 	m_uiDungeonName;
	private UILabel		m_uiBonusInfo;
	private UILabel		m_uiFrameResultTitle;
	private UISprite 	m_uiBlock;
	private BoxCollider m_bxSkip;

	private UIButtonMessage m_uiBtnClose;
	/// <summary>
	/// Slot 0 is replay, slot 1 is go-next (or go-before when there is no go-next), and slot 2 is
	/// confirm. SetBtnEnable and SetInfo use all three without null checks.
	/// </summary>
	private UIButtonMessage[] m_uiBtnList = new UIButtonMessage[3];

	private Transform[]	m_trReward = new Transform[3];

	/// <summary>
	/// These starting values are replaced by SetInfo before the Gold stage uses them.
	/// </summary>
	private int m_nGainGold = 1369;
    private int m_nAddGainGold = 2132;
	private int m_nAddGainExp = 0;
	private int m_nGainExp = 2127;
	/// <summary>
	/// Account exp before SetInfo overwrote it. The Exp stage adds the partial gains to it to
	/// animate the level and gauge.
	/// </summary>
	private int m_nPrevExp;
	private int m_nCurGold;
	private int m_secPlay = 100;

	private List<JClass.JUnitInfo> 			m_listUnitInfo;
	private List<JClass.JItemInfo> 			m_listItemInfo;
	private List<JClass.JDropMoneyInfo> 	m_listMoneyInfo;

    private bool m_bItemGet = false;
    private bool m_bAddGold = false;
    /// <summary>
    /// True when the base gold gain is 1000 or more (gain/100 &gt;= 10). It picks how far the gold
    /// label slides: 200 rather than 175 units.
    /// </summary>
    private bool m_bFourDigit = false;

    private Show show = Show.None;
	/// <summary>
	/// Real time at which the current stage began. Because it uses realtimeSinceStartup, the
	/// animation keeps running when Time.timeScale is 0.
	/// </summary>
	private float m_timeToShow;
	private float m_timeToPlaySound;

	/// <summary>
	/// Index (0 to 2) of the next empty reward slot. ShowNextReward moves it forward and OnClose
	/// sets it back to 0.
	/// </summary>
	private int	m_idxToRewardFreeSlot = 0;
	private float m_fGoldPosX;
    private Color m_colGoldDesc;
    private Color m_colAddGold;
    private Vector3 m_posGold;
	private Vector3[] m_posInitReward = new Vector3[3];
	private TweenAlpha m_twAlpha;
	private TweenScale	m_twScale;
	/// <summary>
	/// Set when an unknown-fragment money drop is revealed. PlayComplete reads it to fire the
	/// matching tutorial check.
	/// </summary>
	private bool	m_bGetUnkwonFragment = false;

	public void Awake() {
		// Registers this instance globally so other code can reach the popup.
		Info.puPVEResult	= this;

		Transform trMainFrame = this.transform.FindChild("MainFrame");
		// The MainFrame collider acts as the tap-to-skip area. SkipShowing turns it off;
		// EnableClick and OnClose turn it back on.
		m_bxSkip = trMainFrame.GetComponent<BoxCollider>();
		Transform trFrameResult = trMainFrame.FindChild("FrameResult");
		Transform trFrameReward = trMainFrame.FindChild("FrameReward");

		m_twAlpha = Any.GetChild<TweenAlpha>(this.transform, "MainFrame");
		m_twScale = Any.GetChild<TweenScale>(this.transform, "MainFrame");

		m_uiFrameResultTitle	= Any.GetChild<UILabel>(trFrameResult.FindChild("TitleMini"), "Text");
		m_uiPlaytime			= Any.GetChild<UILabel>(trFrameResult, "TimeVal");
		m_uiPlaytime.text		= "0' 00\"";

		// m_bFailed must be set before Awake; when it is true, the exp, gold and reward fields
		// stay unassigned, and OnClose skips them.
		if(!m_bFailed){
			m_uiExp 		= Any.GetChild<UILabel>(trFrameResult, "ExpVal");
			m_uiExp.text 	= "+0";
			m_uiAddExp		= Any.GetChild<UILabel>(trFrameResult, "AddExpVal");
			m_uiAddExp.text = "+0";

			m_uiGold 		= Any.GetChild<UILabel>(trFrameResult, "GoldVal");
			m_uiGold.text 	= "0";
            m_uiGoldDesc    = Any.GetChild<UILabel>(trFrameResult, "Gold");
			m_uiAddGold     = Any.GetChild<UILabel>(trFrameResult, "AddGoldVal");
			m_uiAddGold.text= "0";

            m_uiBonusInfo           = Any.GetChild<UILabel>(trMainFrame, "BonusInfo");
			m_uiBonusInfo.text		= Strings.GetSTR("UI0652");

			for (int i = 0; i < 3; i++) {
				m_trReward[i] = trFrameReward.FindChild("Slot" + i.ToString());
				m_posInitReward[i] = m_trReward[i].localPosition;
			}

			// Gauge fill is exp into the current level divided by that level's exp span. For
			// example, with thresholds of 1000 for the previous level and 1500 for this one, and
			// 1200 exp, the fill is 200/500 = 0.4. Negative values are clamped to 0.
			int nCurrentLv	= JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
            m_uiLv          = Any.GetChild<UILabel>(trFrameResult, "Lv");
			m_uiLv.text		= "Lv." + nCurrentLv.ToString();

			int nPreviousMaxExp = JData.Settings.GetAccountMaxExp(nCurrentLv - 1);
			int nCurrentMaxExp	= JData.Settings.GetAccountMaxExp(nCurrentLv) - nPreviousMaxExp;
			int nCurrentExp		= Info.jAccountInfo.m_nExp - nPreviousMaxExp;
            m_uiGauge           = Any.GetChild<UISprite>(trFrameResult, "GaugeExp");
			m_uiGauge.fillAmount= ( Mathf.Max(0, (float)nCurrentExp/(float)nCurrentMaxExp) );

            // Keeps copies of the colours and the gold position so the Exp stage can change alpha
            // and x from a fixed base.
            m_colGoldDesc   = new Color(m_uiGoldDesc.color.r, m_uiGoldDesc.color.g, m_uiGoldDesc.color.b, m_uiGoldDesc.color.a);	
            m_colAddGold    = new Color(m_uiAddGold.color.r, m_uiAddGold.color.g, m_uiAddGold.color.b, m_uiAddGold.color.a);	
			m_posGold	    = new Vector3(m_uiGold.transform.localPosition.x, m_uiGold.transform.localPosition.y, m_uiGold.transform.localPosition.z);	
			m_fGoldPosX	    = m_posGold.x;	

            // A guild grade with a positive gold rate turns on the bonus split in SetInfo.
            if(Info.bJoinGuild && JData.Guild.GetGuildAdvGoldRateByGrade(Info.jAccountInfo.m_jGuildInfo.m_byGuildGrade) > 0.0f)
                m_bAddGold = true;
		}

		m_uiDungeonName 		= Any.GetChild<UILabel>(trMainFrame, "DungeonName");

		m_uiBtnList[0] 			= Any.GetChild<UIButtonMessage>(trMainFrame, "btnReplay");
		m_uiBtnList[1] 			= Any.GetChild<UIButtonMessage>(trMainFrame, "btnGoNext");
		// Falls back to btnGoBefore when the prefab has no go-next button.
		if(m_uiBtnList[1] == null) m_uiBtnList[1] = Any.GetChild<UIButtonMessage>(trMainFrame, "btnGoBefore");
		m_uiBtnList[2] 			= Any.GetChild<UIButtonMessage>(trMainFrame, "btnConfirm");
		m_uiBtnClose			= Any.GetChild<UIButtonMessage>(trMainFrame, "btnClose");

		m_uiBlock = this.transform.FindChild("block").GetComponent<UISprite>();

		SetBtnEnable( false );
	}

	public override void OnOpen() {
		base.OnOpen();
		SetBtnEnable( false );
		m_bGetUnkwonFragment = false;
	}

	public override void Start(){
		base.Start();
		// The result title is only created in the Battle scene. Any other scene returns before the
		// item slot state is set.
		if(SceneSys.SceneMgr.single.GetState() != SceneSys.SceneMgr.EState.Battle) return;
		{
			GameObject goFrameResultTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
			GameObject goGUI = GUIMgr.single.Create(goFrameResultTitle);
			FrameResultTitle	frt = goGUI.GetComponent<FrameResultTitle>();
			if(m_bFailed){
				frt.title = Strings.GetSTR("UI0396");
			}else{
				frt.title = Strings.GetSTR("UI0079");
			}
			frt.final_height = 300;
			// Re-applies the local position after parenting, so the title keeps its prefab offset
			// relative to this popup.
			Vector3 localPos = goGUI.transform.localPosition;
			goGUI.transform.parent = this.transform;
			goGUI.transform.localPosition = localPos;
		}
		
		Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;
    }
	
	public override void OnClose(){
		base.OnClose();

		// Resets everything the sequence changed so the next opening starts clean. Labels that are
		// null because of a failed run are skipped through the m_uiExp check.
		m_bxSkip.enabled = true;
		m_idxToRewardFreeSlot = 0;
		if (m_uiExp != null) {
			m_uiExp.text = "+0";
			m_uiAddExp.text = "+0";
			m_uiGold.text = "0";
			m_uiAddGold.text = "0";
			// Puts the gold label at a fixed x of 62, not at the m_fGoldPosX captured in Awake.
			m_posGold.x = 62f;
			m_uiGold.transform.localPosition = m_posGold;
			m_colGoldDesc.a = 1f;
			m_uiGoldDesc.color = m_colGoldDesc;
			m_colAddGold.a = 0f;
			m_uiAddGold.color = m_colAddGold;
		}

		m_twAlpha.enabled = true;
		m_twAlpha.ResetToBeginning();
		m_twScale.enabled = true;
		m_twScale.ResetToBeginning();

		for (int i = 0; i < m_trReward.Length; i++) {
			if (m_trReward[i] == null) continue;
			m_trReward[i].localPosition = m_posInitReward[i];
			// Removes the unit and item slot GUIs that ShowNextReward parented to each slot.
			Any.DestroyChilds(m_trReward[i]);
		}
	}

	private void OnEnable() {
		// Each time the popup is enabled, the sequence restarts from None, which waits 0.5 s
		// before counting begins.
		show = Show.None;
		m_timeToShow = Time.realtimeSinceStartup;
	}

    public void EnableClick() {
		if(m_bxSkip && !m_bxSkip.enabled){
			m_bxSkip.enabled = true;
		}
    }

	private void PlayComplete() {
		// SetInfo has already written the final exp to the account, so this shows the final level
		// and gauge, replacing the animated values.
		int nCurrentLv	= JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
		int nPreviousMaxExp = JData.Settings.GetAccountMaxExp(nCurrentLv - 1);
		int nCurrentMaxExp	= JData.Settings.GetAccountMaxExp(nCurrentLv) - nPreviousMaxExp;
		int nCurrentExp		= Info.jAccountInfo.m_nExp - nPreviousMaxExp;

		if(m_uiLv){
			m_uiLv.text = "Lv." + nCurrentLv.ToString();
		}

		if(m_uiGauge){
			m_uiGauge.fillAmount = (Mathf.Max(0, (float)nCurrentExp/(float)nCurrentMaxExp));
		}

		SetBtnEnable( true );

		if(!m_bFailed){
            // Dungeon 50 sends its own tutorial key; every other successful clear sends "TypeAdv".
            if(Info.m_sCurSelectedDunID == 50){
                SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVEClear, "DunID(50)");
            }else{
                SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVEClear, "TypeAdv");
            }
            SceneSys.JStory.obj.Check(JDict.ETutoCheck.ePVEClear, Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff);
            
            if(m_bGetUnkwonFragment)
                SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eUnkwonFragmentGet, string.Empty);
        }

        if(m_bItemGet)
            SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eItemGet, string.Empty);

        // Units queued elsewhere for a message box are passed to a multiple-reward popup by UID.
        // The queue is cleared once copied, so they are shown only once.
        if (Info.m_qUnitShowMsgBox.Count > 0)
        {
            PopupMultipleReward puMR = SceneSys.JPage.obj.OpenPopup("PopupMultipleReward") as PopupMultipleReward;
            if (puMR)
            {
                puMR.Clear();

                puMR.m_bFirstChapterReward = true;

                foreach (JClass.JUnitInfo jUnit in Info.m_qUnitShowMsgBox)
                {
                    puMR.listUnit.Add(jUnit.m_nUnitUID);
                }
                
                Info.m_qUnitShowMsgBox.Clear();

                puMR.ShowNextProduct();
            }
        }
    }

	private void SetBtnEnable( bool bEnable ) {
        // Applies bEnable to every button, then forces go-next off when the current adventure
        // dungeon is the last one. Elite dungeons are checked by comparing the elite ID with the
        // same last-adventure value.
        for (int i = 0; i < m_uiBtnList.Length; i++)
        {
            m_uiBtnList[i].ButtonEnable(bEnable);

            if (m_uiBtnList[i].name == "btnGoNext")
            {
                if (Info.m_eCurDunType == JDict.EDunType.eDunAdv && Info.m_sCurSelectedDunID == JData.Dungeon.m_sLastAdvDungeon)
                    m_uiBtnList[i].ButtonEnable(false);

                if (Info.m_eCurDunType == JDict.EDunType.eDunElite && Info.m_sCurSelectedEliteDunID == JData.Dungeon.m_sLastAdvDungeon)
                    m_uiBtnList[i].ButtonEnable(false);
            }
        }

        if (m_uiBtnClose != null)
            m_uiBtnClose.ButtonEnable(bEnable);
    }

	public void SetDunName( short sDungeonID ) {
		JDict.JDictDungeonInfo info;
		if(JData.Dungeon.GetDungeon(sDungeonID, out info)){
			string strChapter = string.Empty;

			// Adventure dungeons get their chapter as a bracketed prefix, and elite dungeons get a
			// fixed bracketed label. Other types have no prefix.
			if(Info.m_eCurDunType == JDict.EDunType.eDunAdv)
				strChapter = "[" + info.m_strChapter + "] ";

			if(Info.m_eCurDunType == JDict.EDunType.eDunElite)
				strChapter = "[" + Strings.GetSTR("UI0897") + "] ";

			m_uiDungeonName.text = strChapter + info.m_strName;
			// The play time comes from the world's finish time, truncated to whole seconds.
			m_secPlay = (int)(WorldSys.World.single.m_timeFinish);
		}
	}

	public void SetInfo( int nCurGoldTo,  int nCurExpTo, JClass.JIntergrateDropInfo jInterDrop, short sDungeonID, byte byDunLv, bool bEventBonus) {
		m_nCurGold = nCurGoldTo;
		// Gains are new totals minus the account values. For example, 5000 gold going to 5300
		// gives 300. The account exp is overwritten here, but the account gold is not; only
		// RefreshGold in the Gold stage shows the new total.
		m_nGainGold = m_nCurGold - (int)Info.jAccountInfo.m_nGold;
		m_nGainExp = nCurExpTo - Info.jAccountInfo.m_nExp;
		m_nPrevExp = Info.jAccountInfo.m_nExp;
		Info.jAccountInfo.m_nExp = nCurExpTo;

		// These are the same list objects as in jInterDrop, so ShowNextReward's RemoveAt calls
		// empty the caller's lists too.
		m_listUnitInfo = jInterDrop.m_listUnitInfo;
		m_listItemInfo = jInterDrop.m_listItemInfo;
		m_listMoneyInfo = jInterDrop.m_listDropMoney;
        m_bItemGet = (m_listItemInfo.Count > 0);

        bool active = true;
		m_secPlay = (int)(WorldSys.World.single.m_timeFinish);

		for (int i = 0; i < m_uiBtnList.Length; ++i) {
			m_uiBtnList[i].gameObject.SetActive( active );
		}
		if (m_uiBtnClose != null) {
			m_uiBtnClose.gameObject.SetActive( !active );
		}
		m_uiBlock.enabled = !active;

        string strTitle = "UI0085";
        m_uiFrameResultTitle.text = Strings.GetSTR(strTitle);

        // With exactly two rewards, all three slots move 60 right and 15 down. OnClose puts them
        // back at m_posInitReward.
        if(m_listUnitInfo.Count + m_listItemInfo.Count + m_listMoneyInfo.Count == 2){
            for (int i = 0; i < 3; ++i) {
				if(m_trReward[i] == null) continue;
                Vector3 pos = m_trReward[i].localPosition;
                pos.x += 60.0f;
                pos.y -= 15.0f;
                m_trReward[i].localPosition = pos;
            }
        }
        
        string strEventBonus = string.Empty;

		if(bEventBonus) {
			m_bAddGold = true;
			strEventBonus = Strings.GetSTR("UI0654");
        }
        
		if(m_bAddGold) {
            if(bEventBonus)
				strEventBonus += ", " + Strings.GetSTR("UI0653");
            else
				strEventBonus = Strings.GetSTR("UI0653");
			
			// Splits the gain into the dungeon's base value and a bonus, but only when level info
			// is found. For example, a gain of 300 with a base of 200 gives a bonus of 100 and a
			// shown gain of 200. Exp is split the same way.
			JDict.JDictDunLvInfo jDunLvInfo = JData.Dungeon.GetDunLvInfo(sDungeonID, (JDict.EDunLv)byDunLv);
			if(jDunLvInfo != null) {
				m_nAddGainGold      = m_nGainGold - jDunLvInfo.m_nGold;
				m_nGainGold        -= m_nAddGainGold ;
                m_bFourDigit        = ((m_nGainGold/100) >= 10); 
				m_nAddGainExp       = m_nGainExp - jDunLvInfo.m_nExp;
				m_nGainExp         -= m_nAddGainExp;

				if(m_nAddGainExp > 0)
                    m_uiAddExp.gameObject.SetActive(true);
			}
                
            m_uiAddGold.gameObject.SetActive(true);
        }
           
        if(!string.IsNullOrEmpty(strEventBonus)) {
			m_uiBonusInfo.text = strEventBonus + Strings.GetSTR("UI0655");
        }
	}

    void _change_next_show() {
        // Moves to the next stage in enum order and restarts the stage clock.
        show = show + 1;
        m_timeToShow = Time.realtimeSinceStartup;
    }

    void _play_count_up_sound() {
        // Limits the count-up sound to at most one play per 0.05 s, even when several labels
        // change in the same frame.
        if (Time.realtimeSinceStartup < m_timeToPlaySound + 0.05f)
            return;

        m_timeToPlaySound = Time.realtimeSinceStartup;

        ContainerSys.SoundContainer.single.Play("countup");
    }

	void Update() {
		float stepTime = Time.realtimeSinceStartup - m_timeToShow;
		switch (show) {
			case Show.Skip: {
			} break;
			case Show.None: {
				if (stepTime > 0.5f) {
					_change_next_show();
				}
			} break;
			case Show.Time: {
				// The count reaches its final value after 1 s and holds until 1.3 s. For example,
				// with 125 s played, at 0.5 s n = 62 and the label reads 1' 02".
				float per = Mathf.Min(1, stepTime);
				int n = (int)(m_secPlay * per);
				int min = n/60;
				int sec = n%60;
				string strText = min.ToString() + "' " + sec.ToString("00") + "\"";
				if (m_uiPlaytime.text != strText) {
					m_uiPlaytime.text = strText;
					_play_count_up_sound();					
				}

				if (stepTime > 1.3f) {
					// A failed run has no gold, exp or rewards, so it skips straight to the end.
					if(m_bFailed){
						SkipShowing();
					}else{
						_change_next_show();
					}
				}
			} break;
			case Show.Gold: {
                if(m_uiGold == null)
                    break;
				float per = Mathf.Min(1, stepTime);
				string strText = ((int)(m_nGainGold * per)).ToString();
				if (m_uiGold.text != strText) {
					m_uiGold.text = strText;
					_play_count_up_sound();
				}

				if (stepTime > 1.3f) {
					_change_next_show();
                    if (GUIMgr.single)
                        GUIMgr.single.RefreshGold(m_nCurGold);
						
				}
			} break;
			case Show.Exp: {
                if(m_uiExp == null)
                    break;

                float per = Mathf.Min(1, stepTime);
                int nAddGainExp = (int)(m_nGainExp * per);
                string strText = "+" + nAddGainExp.ToString();
                if (m_uiExp.text != strText)
                {
                    m_uiExp.text = strText;
                    _play_count_up_sound();
                }

                int nAddBonusGainExp = (int)(m_nAddGainExp * per);
                strText = "+" + nAddBonusGainExp.ToString();
                if (m_uiAddExp.text != strText)
                {
                    m_uiAddExp.text = strText;
                }
 
                // Level and gauge come from the previous exp plus the partial gains, so the gauge
                // can restart from empty when the level rises during the count.
                int nCurrentLv = JData.Settings.GetAccountLv(m_nPrevExp + nAddGainExp + nAddBonusGainExp);
                strText = "Lv." + nCurrentLv.ToString();
                if (m_uiLv.text != strText)
                {
                    m_uiLv.text = strText;
                }

                int nPreviousMaxExp = JData.Settings.GetAccountMaxExp(nCurrentLv - 1);
                int nCurrentMaxExp = JData.Settings.GetAccountMaxExp(nCurrentLv) - nPreviousMaxExp;
                int nCurrentExp = m_nPrevExp + nAddGainExp + nAddBonusGainExp - nPreviousMaxExp;
                m_uiGauge.fillAmount = (Mathf.Max(0, (float)nCurrentExp / (float)nCurrentMaxExp));

                if (m_bAddGold)
                {
                    // With a bonus, the gold caption fades out while the gold value slides left by
                    // 175 or 200 units.
                    m_colGoldDesc.a = 1f - per;	
                    m_uiGoldDesc.color = m_colGoldDesc;

                    float fGoldToX = m_bFourDigit ? 200f : 175f;
                    m_posGold.x = m_fGoldPosX + (per * -fGoldToX);
                    m_uiGold.transform.localPosition = m_posGold;


                    m_colAddGold.a = 0;	
                    if (stepTime > 0.2f)
                    {
                        // The bonus gold starts 0.2 s into the stage. Clamping to 1.2 makes (per -
                        // 0.2) run from 0 to 1, which drives both the count and the alpha.
                        per = Mathf.Min(1.2f, stepTime);
                        strText = "+" + ((int)(m_nAddGainGold * (per - 0.2f))).ToString();
                        if (m_uiAddGold.text != strText)
                        {
                            m_uiAddGold.text = strText;
                        }
                            
                        m_colAddGold.a = (per - 0.2f);
                        m_uiAddGold.color = m_colAddGold;
                    }
                    // Before 0.2 s this applies the alpha of 0 set above, keeping the bonus label
                    // hidden.
                    m_uiAddGold.color = m_colAddGold;
                }
			
				if (stepTime > 1.2f) {
					_change_next_show();
				}
			} break;
			// PlayComplete runs once, after the last reward has been revealed.
			case Show.Item: {
				if (stepTime > 0.3f) {
					bool bSuccess = this.ShowNextReward();
					if (bSuccess) {
						ContainerSys.SoundContainer.single.Play("equip");
						// Pushing the stage start 0.4 s later means the next reward appears about
						// 0.4 s after this one.
						m_timeToShow += 0.4f;
					} else {
						_change_next_show();
						this.PlayComplete();
					}
                }
			} break;
		}
	}

	private bool ShowNextReward() {
		// Returns false when all three slots are used or the next slot is missing. In either case
		// the remaining drops are not shown.
		if (m_idxToRewardFreeSlot > 2) return false;
		if (m_trReward[m_idxToRewardFreeSlot] == null) return false;

		// Drawing depth for the GUI created in slot 0, 1 and 2 respectively.
		int[] arNestedDepth = { 6, 2, 9 };

		// Units are taken first, then items, then money. Each call places one reward in the next
		// slot and removes it from the front of its list.
		if (m_listUnitInfo != null && m_listUnitInfo.Count > 0) {
			JClass.JUnitInfo jUnitInfo = m_listUnitInfo[0];
			if (Info.jAccountInfo != null) {
                // Dictionary.Add throws if the UID is already present, so each dropped unit must
                // be new to the account. The unit book gets an entry of false only if the unit ID
                // is not already there.
                Info.jAccountInfo.m_dictUnit.Add(jUnitInfo.m_nUnitUID, jUnitInfo);
                short sUnitID = (short)jUnitInfo.m_sUnitID;
                
                if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(sUnitID))
                {
                    Info.jAccountInfo.m_dictUnitBook.Add(sUnitID, false);
                }
            }

			GameObject goPartyGUI = ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot");
			GameObject goGUI = GUIMgr.single.Create(goPartyGUI);
			FramePartySlot fps = goGUI.GetComponent<FramePartySlot>();
			fps.SetDepth(arNestedDepth[m_idxToRewardFreeSlot]);
			fps.Init(-1, jUnitInfo.m_nUnitUID);
            fps.slotState = FramePartySlot.EState.eColliderOff;

			goGUI.transform.parent = m_trReward[m_idxToRewardFreeSlot];
			goGUI.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator eff = goGUI.GetComponent<EffectSys.EffGUICreator>();
			eff.eff_name = "reward";
			eff.enabled = true;

			m_listUnitInfo.RemoveAt(0);
			m_idxToRewardFreeSlot++;

			return true;
		}

		if (m_listItemInfo != null && m_listItemInfo.Count > 0) {
			JClass.JItemInfo jItemInfo = m_listItemInfo[0];
			if (Info.jAccountInfo != null) {
				Info.jAccountInfo.m_dictItem.Add(jItemInfo.m_nItemUID, jItemInfo);
			}

			GameObject goItemGUI = ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot");
			GameObject goGUI = GUIMgr.single.Create(goItemGUI);
			FrameItemSlot fis = goGUI.GetComponent<FrameItemSlot>();
			fis.SetDepth(arNestedDepth[m_idxToRewardFreeSlot]);
			fis.Init(-1, -1, jItemInfo.m_nItemUID);
			Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;

			goGUI.transform.parent = m_trReward[m_idxToRewardFreeSlot];
			goGUI.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator eff = goGUI.GetComponent<EffectSys.EffGUICreator>();
			eff.eff_name = "reward";
			eff.enabled = true;

			m_listItemInfo.RemoveAt(0);
			m_idxToRewardFreeSlot++;

			return true;
		}

		if (m_listMoneyInfo != null && m_listMoneyInfo.Count > 0) {
			JClass.JDropMoneyInfo jMoneyInfo = m_listMoneyInfo[0];
			// Money uses the slot's own DynamicProduct and effect rather than a created GUI.
			// SetMoney receives the drop's current total, not the amount gained.
			DynamicProduct pd = m_trReward[m_idxToRewardFreeSlot].GetComponent<DynamicProduct>();
			pd.SetMaterial((JClass.EMoneyType)((int)jMoneyInfo.m_byMoneyID),jMoneyInfo.m_nGetValue);
			if (Info.jAccountInfo != null) {
				Info.SetMoney((JClass.EMoneyType)jMoneyInfo.m_byMoneyID, jMoneyInfo.m_nCurValue);
			}
            
            EffectSys.EffGUICreator eff = m_trReward[m_idxToRewardFreeSlot].GetComponent<EffectSys.EffGUICreator>();
			eff.eff_name = "reward";
			eff.enabled = true;

            if (jMoneyInfo.m_byMoneyID == (int)JClass.EMoneyType.eMT_FragmentOfUnknown)
                m_bGetUnkwonFragment = true;
            
			m_listMoneyInfo.RemoveAt(0);
			m_idxToRewardFreeSlot++;

			return true;
		}

		return false;
	}

	public void SkipShowing() {
		// 버튼을 눌러 애니메이션을 스킵 할 수 없게 한다.
		m_bxSkip.enabled = false;

		show = Show.Skip;

		// Show was just set to Skip (-1), so this test and the ones below are always true, and
		// every section is finalised whatever stage the sequence had reached.
		if (m_uiPlaytime != null && show <= Show.Time) {
			int n = (int)(m_secPlay);
			int min = n/60;
			int sec = n%60;
			string strText = min.ToString() + "' " + sec.ToString("00") + "\"";
			m_uiPlaytime.text = strText;
		}

		if (m_uiGold != null && show <= Show.Gold) {
			m_uiGold.text = m_nGainGold.ToString();
			if (GUIMgr.single)
				GUIMgr.single.RefreshGold(m_nCurGold);
		}

		if (m_uiExp != null && show <= Show.Exp) {
			m_uiExp.text = "+" + m_nGainExp.ToString();
			if (m_uiExp != null && m_nAddGainExp > 0) {
				m_uiAddExp.text = "+" + m_nAddGainExp.ToString();
			}

            if(m_bAddGold)
            {
                m_colGoldDesc.a = 0f;	
                m_uiGoldDesc.color = m_colGoldDesc;
                m_colAddGold.a = 1f;	
                m_uiAddGold.color = m_colAddGold;

                float fGoldToX = m_bFourDigit ? 200f : 175f;
                m_posGold.x = m_fGoldPosX - fGoldToX;
                m_uiGold.transform.localPosition = m_posGold;

                m_uiAddGold.text ="+" + m_nAddGainGold.ToString();
            }
		}

		bool bShown = false;
		// Fills every remaining slot at once until ShowNextReward reports no slot or nothing left.
		while (true) {
			if (!ShowNextReward()) break;
			bShown = true;
		}
		if (bShown && show <= Show.Item) {
			ContainerSys.SoundContainer.single.Play("equip");
			m_timeToShow += 0.3f;
		}

		// Buttons, tutorial checks and the multiple-reward popup are triggered here, including on
		// the failed path reached from the Time stage.
		this.PlayComplete();
	}
}
