/*
 * Drives the battle screen overlay: the boost and auto toggles, a dungeon title that flips into a
 * stage progress bar, the boss countdown and the external helper banner. Awake caches the
 * top-right controls, and Start caches the top-left panels and sets them up for tutorial, PvP or
 * each dungeon type. CompleteLoad restores the saved boost and auto states. Each frame, Update
 * animates the title flip and ticks the countdowns based on Info.m_eCurDunType. ChangeExternHelper
 * only sets flags and a deadline, which Update picks up on its next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using JDefined;
using JDict;
using EffectSys;
using UnitSys;
using SceneSys;

public class PageBattle : GUIPage
{
	/// <summary>
	/// A deadline in seconds measured against Time.timeSinceLevelLoad, not a remaining duration.
	/// Boss dungeons set it once in Start; guild raid and world boss set it through
	/// ChangeExternHelper.
	/// </summary>
	float m_timeToBossLimitTime = 0f;

	/// <summary>
	/// Set by ChangeExternHelper and cleared by Update, which then rebuilds the helper banner.
	/// </summary>
	bool m_bChangeExternHelper = false;
	bool m_bChangeExternHelperEmpty = false;

	UILabel m_uiLabelBossTime		= null;
	UILabel m_uiLabelExternNick		= null;
	UILabel m_uiLabelExternTime		= null;

	UIButtonMessage		m_uiBoostOn		= null;
	UIButtonMessage		m_uiBoostOff	= null;
	GameObject			objBoostEffect	= null;

	UIButtonMessage		m_uiAutoOn		= null;
	UIButtonMessage		m_uiAutoOff		= null;
	GameObject			objAutoEffect	= null;
    GameObject          m_objAutoLocker = null;

	// 보스 레이트 잰다.
	bool				m_bBossTimeCheck	= true;

	/// <summary>
	/// Skill button colliders registered by AddSkillBtn, which OnHide disables.
	/// </summary>
	List<BoxCollider>	m_listSkillBtn 		= new List<BoxCollider>();

	#region UNITY_CALLBACK
	public void Awake()
	{
		Info.pgBattle = this;

		Transform trRight	= transform.Find("MenuTopRight");

		Transform trBoost	= trRight.FindChild("grpBoost");
		m_uiBoostOn			= Any.GetChild<UIButtonMessage>(trBoost, "btnBoostOn");
		m_uiBoostOff		= Any.GetChild<UIButtonMessage>(trBoost, "btnBoostOff");
		objBoostEffect		= m_uiBoostOff.transform.FindChild("effect").gameObject;

		Transform trAuto	= trRight.FindChild("grpAuto");
		m_uiAutoOn			= Any.GetChild<UIButtonMessage>(trAuto, "btnAutoOn");
		m_uiAutoOff			= Any.GetChild<UIButtonMessage>(trAuto, "btnAutoOff");
		objAutoEffect		= m_uiAutoOff.transform.FindChild("effect").gameObject;
        m_objAutoLocker = trAuto.FindChild("PVPLocker").gameObject;

		// With -1, the first check in Update passes whenever boss_interval is above -1 and
		// active_x is not -1.
		world_active_x		= -1;

		m_listSkillBtn.Clear();

        // New players get no boost or auto controls.
        if (Info.isNewbee)
        {
            trRight.gameObject.SetActive(false);        
        }

        if (SceneSys.JTuto.obj.isNewbee == true)
        {
            keyEscape = "skip_tutorial_battle";
        }
	}

	public override void Start()
	{
		base.Start();

		Transform trLeft			= transform.FindChild("MenuTopLeft");

		UILabel uiLabelDungeonName	= null;
		m_trDunName = trLeft.FindChild("DungeonName");
		if (m_trDunName)
		{
			uiLabelDungeonName	= Any.GetChild<UILabel>(m_trDunName, "Label");
		}

		Transform trBossLimitTime	= trLeft.FindChild("BossLimitTime");
		if (trBossLimitTime)
		{
			m_uiLabelBossTime		= Any.GetChild<UILabel>(trBossLimitTime, "Time");
		}

		Transform trExternLimitTime = trLeft.FindChild("JoinExternLimitTime");
		if (trExternLimitTime)
		{
			m_uiLabelExternNick		= Any.GetChild<UILabel>(trExternLimitTime, "Nick");
			m_uiLabelExternTime		= Any.GetChild<UILabel>(trExternLimitTime, "Time");
		}
		m_trProgress = trLeft.FindChild("DunProgress");
		m_trProgArrow = m_trProgress.FindChild("curArrow");
		if (Info.isNewbee)
		{
			// In the tutorial, only the label's own object is activated, not the DungeonName
			// panel.
			uiLabelDungeonName.text = "TUTORIAL";
			uiLabelDungeonName.gameObject.SetActive(true);
		}
		else if (Info.is_pvp)
		{
            if (Info.m_strArenaEnemyNick != null)
            {
                uiLabelDungeonName.text = "vs " + Info.m_strArenaEnemyNick;
			    m_trDunName.gameObject.SetActive(true);
            }

            // PvP forces auto skill on and locks it. The auto-on state is shown, the locker is
            // made visible, and both the collider and the button message of the off button are
            // disabled, so auto can't be switched back.
            Info.autoSkill = true;
            m_objAutoLocker.SetActive(true);
            m_uiAutoOff.gameObject.SetActive(true);
            m_uiAutoOn.gameObject.SetActive(false);

            BoxCollider autoBox = m_uiAutoOff.GetComponent<BoxCollider>();
            if (autoBox)
                autoBox.enabled = false;

            UIButtonMessage autoOff = m_uiAutoOff.GetComponent<UIButtonMessage>();
            if (autoOff)
                autoOff.enabled = false;
        }
		else
		{
			switch (Info.m_eCurDunType)
			{
			case JDict.EDunType.eDunAdv:
				m_trDunName.gameObject.SetActive(true);

				short sDunID = Info.m_sCurSelectedDunID;
				JDictDungeonInfo dungeonInfo;
			
				if (JData.Dungeon.GetDungeon(sDunID, out dungeonInfo))
				{
					// The chapter is added as a prefix with a trailing space unless it is empty or
					// one of the two listed values. For example, chapter "1-2" and name "Cave"
					// give "1-2 Cave".
					uiLabelDungeonName.text = 
						(!string.IsNullOrEmpty(dungeonInfo.m_strChapter) && dungeonInfo.m_strChapter != "3-32" && dungeonInfo.m_strChapter != "3-33" ?
							dungeonInfo.m_strChapter + " " : string.Empty) 
							+ dungeonInfo.m_strName;
				}
		
				m_trProgress.gameObject.SetActive(true);
				break;
			case JDict.EDunType.eDunBoss:
				trBossLimitTime.gameObject.SetActive(true);
				// The statics value times 60; a value of 5 gives 300 seconds, counted from scene
				// load because Update subtracts Time.timeSinceLevelLoad.
				m_timeToBossLimitTime = JData.Statics.m_sBossKillLimitTime * 60;
				break;
			case JDict.EDunType.eDunDim:
				m_trDunName.gameObject.SetActive(true);

				short sDimID = Info.m_sCurSelectedWeeklyDunID;
				JDictDungeonInfo dimInfo;
			
				if (JData.Dungeon.GetDungeon(sDimID, out dimInfo))
				{
					uiLabelDungeonName.text = dimInfo.m_strName;
				}
				break;
			case JDict.EDunType.eDunGuildRaid:
			case JDict.EDunType.eDunWorldBoss:
				m_bBossTimeCheck = false;
				trExternLimitTime.gameObject.SetActive(true);
				// Fills the banner right away rather than waiting for ChangeExternHelper's flag.
				ChangeExternHelperTitle();
				break;
			case JDict.EDunType.eDunTower:
				m_trDunName.gameObject.SetActive(true);
				
				JDictTowerDungeonInfo towerInfo;
				if (JData.Dungeon.GetTowerDungeon(Info.m_sSelectTowerFloor, out towerInfo) == true)
				{
					// The floor label is two localized strings placed around the floor number,
					// separated by single spaces.
					uiLabelDungeonName.text = Strings.GetSTR("UI0721") + (" " + towerInfo.m_sFloor.ToString()) + " " + Strings.GetSTR("UI0722");
				}
				break;
			case JDict.EDunType.eDunElite:
				m_trDunName.gameObject.SetActive(true);

				short sEliteDunID = Info.m_sCurSelectedEliteDunID;
				JDictDungeonInfo eliteDunInfo;

				if (JData.Dungeon.GetDungeon(sEliteDunID, out eliteDunInfo))
				{
					uiLabelDungeonName.text = Strings.GetSTR("UI0897") + eliteDunInfo.m_strName;
				}

				m_trProgress.gameObject.SetActive(true);
				break;
			default:
				break;
			}
		}
	}
	
	public void CompleteLoad()
	{
        // Clears the saved boost in Info when boost is not enabled, so a stored true value can't
        // turn it on.
        if(Info.bBoostEnable == false && Info.saved_BattleBoost == true)
        {
            Info.saved_BattleBoost = false;
        }

		m_uiBoostOff.gameObject.SetActive(Info.saved_BattleBoost);
		m_uiBoostOn.gameObject.SetActive(!Info.saved_BattleBoost);
        WorldSys.World.single.BoostBattle(Info.saved_BattleBoost);

		// The saved auto setting only applies once the eBattleAuto bit is in the tutorial history;
		// without it, auto starts off. In PvP, AutoBattle is skipped, so the saved preference is
		// not overwritten and the buttons simply mirror Info.autoSkill.
		bool bAuto = (PlayerPrefs.GetInt("auto_battle", 0) == 1);
		if((SceneSys.JTuto.obj.m_unTutoHistory & (ulong)JDict.ETutoHistory.eBattleAuto) == 0)
		{
			bAuto = false;
		}
        if (Info.is_pvp == false)
            AutoBattle(bAuto);
        if (Info.is_pvp == true)
        {
            m_uiAutoOff.gameObject.SetActive(Info.autoSkill);
            m_uiAutoOn.gameObject.SetActive(!Info.autoSkill);
        }
        // Resets the progress arrow's target to the start of the bar.
        fProgressMoveTo = 0f;
	}

	public override void OnHide()
	{
		base.OnHide();

		// The collider under Info.trCurtainObj is kept enabled. Every other enabled collider is
		// disabled and added to m_colliderState, so only colliders this method switched off are
		// recorded.
		if (m_listSkillBtn != null && m_listSkillBtn.Count > 0)
		{
			foreach (BoxCollider col in m_listSkillBtn)
			{
				if (Info.trCurtainObj != null && col.transform == Info.trCurtainObj)
				{
					if (col.enabled == false)
					{
						col.enabled = true;
					}
				}
				else 
				{
					if (col.enabled == true)
					{
						col.enabled = false;
						m_colliderState.Add(col);
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Stops the effect creators on both indicators once the battle is done.
	/// </summary>
	public void CompleteBattle()
	{
		objAutoEffect.GetComponent<EffGUICreator>().enabled		= false;
		objBoostEffect.GetComponent<EffGUICreator>().enabled	= false;
	}
	
	// 자동전투 상태설정
	public void AutoBattle(bool bOn)
	{
		// Persists the choice as 1 for on and 0 for off, which CompleteLoad reads back. The off
		// button is the one shown while auto is on.
		Info.autoSkill = bOn;
		PlayerPrefs.SetInt("auto_battle", bOn ? 1 : 0);

		m_uiAutoOff.gameObject.SetActive(bOn);
		m_uiAutoOn.gameObject.SetActive(!bOn);
	}

	public void BoostBattle(bool bOn)
	{
        // When boost is not enabled, a request to turn it on is treated as off. Unlike
        // CompleteLoad, this leaves the saved value untouched.
        if(Info.bBoostEnable == false && bOn == true)
        {
            bOn = false;
        }

		WorldSys.World.single.BoostBattle(bOn);

		m_uiBoostOff.gameObject.SetActive(bOn);
		m_uiBoostOn.gameObject.SetActive(!bOn);
	}

	void Update()
	{
		if (Info.m_eCurDunType == EDunType.eDunAdv || Info.m_eCurDunType == EDunType.eDunDim ||
		    Info.m_eCurDunType == EDunType.eDunTower || Info.m_eCurDunType == EDunType.eDunElite)
		{
            if (Info.is_pvp == false)
            {
                // The flip angle moves 250 degrees per unscaled second, toward 180 when
                // must_show_progress is set and toward 0 otherwise, so time scale has no effect; 0
                // to 180 takes 0.72 s. Past 90, the progress bar is shown and rotated by the angle
                // minus 180, and the title is hidden. Below 90, the title is shown and rotated by
                // the angle.
                angleProgress += Time.unscaledDeltaTime * ((this.must_show_progress) ? 250f : -250f);
                angleProgress = Mathf.Clamp(angleProgress, 0f, 180f);

                if (angleProgress > 90f)
                {
                    if (!m_trProgress.gameObject.activeSelf)
                    {
                        m_trProgress.gameObject.SetActive(true);
                    }

                    if (m_trDunName.gameObject.activeSelf)
                    {
                        m_trDunName.gameObject.SetActive(false);
                    }

                    // The progress target changes only when the world's active_x changes while the
                    // tracked x is still below boss_interval; it is capped at 1.
                    if (world_active_x < WorldSys.World.single.boss_interval && world_active_x != WorldSys.World.single.active_x)
                    {
                        world_active_x = WorldSys.World.single.active_x;
                        fProgressMoveTo = Mathf.Min(1f, WorldSys.World.single.blockProgress);
                    }

                    UpdateProgress();
                    m_trProgress.localRotation = Quaternion.AngleAxis(angleProgress - 180f, Vector3.up);
                }
                else
                {
                    if (m_trProgress.gameObject.activeSelf)
                    {
                        m_trProgress.gameObject.SetActive(false);
                    }

                    if (!m_trDunName.gameObject.activeSelf)
                    {
                        m_trDunName.gameObject.SetActive(true);
                    }

                    m_trDunName.localRotation = Quaternion.AngleAxis(angleProgress, Vector3.up);
                }
            }
		}		
		
		if (Info.m_eCurDunType == EDunType.eDunBoss)
		{
			if (WorldSys.World.single.appreciate_complete == false && m_bBossTimeCheck == true)
			{
				// Remaining seconds. At zero the check flag is cleared and the label keeps its
				// last text. The label is only written when the formatted text changes.
				float time = m_timeToBossLimitTime - Time.timeSinceLevelLoad;
				if (time > 0f)
				{
					string timeStr = UpdateTime(time);
					if (timeStr != m_uiLabelBossTime.text)
					{
						m_uiLabelBossTime.text = timeStr;
					}
				}
				else
				{
					m_bBossTimeCheck = false;
				}
			}
		}
		
		if ((Info.m_eCurDunType == EDunType.eDunGuildRaid || Info.m_eCurDunType == EDunType.eDunWorldBoss) && WorldSys.World.single.appreciate_complete == false)
		{
			// Time left until the deadline set in ChangeExternHelper. Example: nTime 30 given at
			// 100 s sets a deadline of 130, shown as "00:18" at 112 s.
			float time = m_timeToBossLimitTime - Time.timeSinceLevelLoad;
			if (time > 0f)
			{
				string timeStr = UpdateTime(time);				
				if (timeStr != m_uiLabelBossTime.text)
				{
					m_uiLabelExternTime.text = timeStr;
				}
			}

			// Runs the banner rebuild requested by ChangeExternHelper, once per request.
			if (m_bChangeExternHelper)
			{
				m_bChangeExternHelper = false;
				ChangeExternHelperTitle();
			}
		}
	}

    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus == true)
        {
            // If the app is paused mid-battle (not on victory, failure or waiting for the result)
            // and packet sending is not locked, the page acts as if escape had been pressed.
            if(Info.lockPacketSend == false &&
                WorldSys.World.single.state != WorldSys.StateBattle.Victory && WorldSys.World.single.state != WorldSys.StateBattle.Fail && WorldSys.World.single.state != WorldSys.StateBattle.WaittingResult)
            {
                OnEscapeKey();
            }
        }
    }

	/// <summary>
	/// Formats mm:ss from whole seconds, truncating fractions and dropping whole hours. Example:
	/// 754.7 gives 12 min 34 s, "12:34"; 3725 gives 62 minutes, which mod 60 is 2, so "02:05".
	/// </summary>
	string UpdateTime(float fTime)
	{
		string strTime = string.Empty;

		int nTime = (int)fTime;
		int nMin = nTime / 60;
		int nSec = nTime % 60;
		nMin %= 60;
		int nMin10 = nMin / 10;
		int nMin01 = nMin % 10;
		int nSec10 = nSec / 10;
		int nSec01 = nSec % 10;

		strTime += nMin10.ToString() + nMin01.ToString() + ":" + nSec10.ToString() + nSec01.ToString();
		    
		return strTime;
	}

	bool CheckDieExternHelpers()
	{
		// True when every friendly unit that is an external helper is dead, and also when there
		// are none.
		bool bEnd = true;
		foreach (UnitBattle unit in WorldSys.World.single.listFriendly)
		{
			if (WorldSys.World.single.FindExternHelper(unit) == false)
				continue;
			
			if (unit.state != UnitBattle.State.Die)
			{
				bEnd = false;
				break;
			}
		}

		return bEnd;
	}

	/// <summary>
	/// Maps the extern unit at nIdx to its owner's nick by matching account UID in the PVE
	/// colleague list; returns an empty string when there is no match.
	/// </summary>
	string FindExternUserNick(int nIdx)
	{
		string strNick = string.Empty;
		foreach (JClass.JCollegueInfo info in Info.m_listPVECollegueList)
		{
			if (Info.m_listExternCollegeUnit[nIdx].m_nAccountUID == info.m_nAccountUID)
			{
				strNick = info.m_strNick;
				break ;
			}
		}
		return strNick;
	}

	void ChangeExternHelperTitle()
	{
		// Three states. If all helpers are dead, the banner shows UI0612. If helpers are alive and
		// not flagged empty, it shows the current helper's nick shifted 45 units left, with its
		// timer. Otherwise it shows UI0613 at x 0 with the timer hidden.
		bool bPrintHelperTime = false;
		float fXOffset = 0f;
		string str = Strings.GetSTR("UI0613");

		if (CheckDieExternHelpers())
		{
			str = Strings.GetSTR("UI0612");
		}
		else if (m_bChangeExternHelperEmpty == false)
		{
			bPrintHelperTime = true;
			fXOffset = -45f;
			str = FindExternUserNick(WorldSys.World.single.curExternUintIdx);
		}
		Vector3 v = m_uiLabelExternNick.transform.localPosition;
		m_uiLabelExternNick.transform.localPosition = new Vector3() {x = fXOffset, y = v.y, z = v.z};
		m_uiLabelExternNick.text = str;
		m_uiLabelExternTime.gameObject.SetActive(bPrintHelperTime);
	}

	public void ChangeExternHelper(float nTime, bool bEmpty)
	{
		m_bChangeExternHelper = true;
		m_bChangeExternHelperEmpty = bEmpty;
		// Stored as an absolute deadline so Update can subtract Time.timeSinceLevelLoad each
		// frame.
		m_timeToBossLimitTime = nTime + Time.timeSinceLevelLoad;
	}

	/// <summary>
	/// Only transforms with a BoxCollider are registered; others are ignored.
	/// </summary>
	public void AddSkillBtn(Transform trBtn)
	{
		BoxCollider box = trBtn.GetComponent<BoxCollider>() as BoxCollider;
		if (box != null)
		{
			m_listSkillBtn.Add(box);
		}
	}
    
    #region 진행도
	int world_active_x = -1;

	[HideInInspector]
	public bool must_show_progress = false;

    Transform m_trDunName = null;

	Transform	m_trProgress	= null;
	Transform	m_trProgArrow	= null;

	/// <summary>
	/// When Info.hideBattleUI is set, hides the HUD and sets auto from Info.autoSkillForRec.
	/// Because this goes through AutoBattle, that value is also written to PlayerPrefs.
	/// </summary>
	void CheckDevelopOnlyOption()
	{
		if (Info.hideBattleUI == true)
		{
			HideUIForRecord();
			AutoBattle(Info.autoSkillForRec);
		}
	}

	/// <summary>
	/// Hides both top menus, every child of Title and of the sibling SplitMsg, and the siblings
	/// Unit000 through Unit004. m_checkDevelopOnlyOption is set false if any of those unit objects
	/// exists.
	/// </summary>
	void HideUIForRecord()
	{
		Transform trRight = transform.FindChild("MenuTopRight");
		trRight.gameObject.SetActive(false);

		Transform trLeft = transform.FindChild("MenuTopLeft");
		trLeft.gameObject.SetActive(false);
		
		Transform trTitle = transform.FindChild("Title");
		for (int i = 0; i < trTitle.childCount; ++i)
		{
			trTitle.GetChild(i).gameObject.SetActive(false);
		}
		
		Transform trSplitMsgs = transform.parent.FindChild("SplitMsg");
		for (int i = 0; i < trSplitMsgs.childCount; ++i)
		{
			trSplitMsgs.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < 5; i++)
		{
			Transform trBack = transform.parent.FindChild("Unit00" + i.ToString());
			if (trBack != null)
			{
				trBack.gameObject.SetActive(false);

				m_checkDevelopOnlyOption = false;
			}
		}
	}

	float fCurProgress = 0f;
	float fProgressMoveTo = 0f;

	float angleProgress = 0f;

	bool m_checkDevelopOnlyOption = true;

	/// <summary>
	/// Eases fCurProgress toward fProgressMoveTo by a tenth of the gap, aiming 0.01 past the
	/// target. It therefore overshoots and snaps exactly equal, which stops further updates.
	/// Example: going from 0 to 0.5, the first step is 0.051. A target below the current value
	/// snaps on the first call.
	/// </summary>
	public void UpdateProgress()
	{
		if(fProgressMoveTo != fCurProgress)
		{
			fCurProgress += (fProgressMoveTo+0.01f - fCurProgress) * 0.1f;
			if(fProgressMoveTo < fCurProgress)
			{
				fCurProgress = fProgressMoveTo;
			}
			// update position
			if(m_trProgArrow != null)
			{
				// Maps progress 0 to 1 onto x -175 to 175 across the bar.
				m_trProgArrow.localPosition = new Vector3(-175f + (350f*fCurProgress), 5f, 0f);
			}
		}
	}
    #endregion

	/// <summary>
	/// Restarts the FadeOut tween from its beginning.
	/// </summary>
	public void TutoBattleFinish()
	{
		TweenAlpha tween = Any.GetChild<TweenAlpha>(transform, "FadeOut");
		if (tween != null)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	public void PVEClearTuto()
	{
		// Reports the PVE-clear tutorial check, then opens the Intro scene if the tutorial is no
		// longer running.
		SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVEClear, "TypeTuto");
		
		if(SceneSys.JTuto.obj.onTutorial == false)
        {
            SceneSys.SceneMgr.single.OpenScene("Intro");
        }
	}
}
