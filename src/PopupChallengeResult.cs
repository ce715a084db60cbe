/*
 * Shows the result of a challenge battle as a timed sequence. SetInfo fills the stage label and
 * enemy faces, stores each enemy's and party member's remaining HP as a fraction in m_saveEnemyHP
 * and m_saveMyPartyHP, decides failure and attaches a result title. OnOpen resets the time label
 * and hides the slots, and OnEnable restarts the sequence at Show.None. Update then steps through
 * the Show values in declared order, timing each stage from timeToShow, which _change_next_show
 * resets whenever it advances a stage.
 */
using UnityEngine;

public class PopupChallengeResult : GUIPage
{
	UILabel m_uiStage;
	UILabel m_uiTime;
	UIButtonMessage m_uiBtn;
	BoxCollider m_bxSkip;

	/// <summary>
	/// Update plays these stages in declared order, because _change_next_show adds one each time.
	/// Update has no case for Max or Skip, so once Max is reached the popup stays idle.
	/// </summary>
	enum Show
	{
		Skip   = -1,
		None   = 0,
		Time   = 1,
		Enemy  = 2,
		My     = 3,
		Hp     = 4,
		Max    = 5,
	}

	bool m_bFailed;
	Show show;
	float timeToShow;
	float timeToPlaySound;
	int m_enemyUnitCnt;
	int m_myPartyUnitCnt;
	/// <summary>
	/// Shared slot cursor for the Enemy, My and Hp stages. Each of those stages sets it back to 0
	/// before advancing, so the next stage starts at slot 0.
	/// </summary>
	int m_nIdxToPartySlot;

	struct EnemyInfo
	{
		public UITexture m_uiFace;
		public UITexture m_uiShadow;
		public UISprite m_uiAttribute;
		public UISprite m_uiHP;
		public GameObject m_objDeath;
		public EffectSys.EffGUICreator m_effGUI;
	}
	EnemyInfo[] m_uiEnemyPartySlot = new EnemyInfo[(int)JClass.EDunBattle.eSLOT_MAX];
	FrameChallengePartySlot[] m_uiMyPartySlot = new FrameChallengePartySlot[5];
	/// <summary>
	/// Remaining HP fractions set in SetInfo and read by the Hp stage: 1 means no damage, and 0 or
	/// less ends with the death marker shown.
	/// </summary>
	float[] m_saveEnemyHP = new float[(int)JClass.EDunBattle.eSLOT_MAX];
	float[] m_saveMyPartyHP = new float[5];

	// Use this for initialization
	void Awake()
	{
		Transform trMainFrame = this.transform.FindChild("MainFrame");
		m_uiStage = Any.GetChild<UILabel>(trMainFrame, "Stage");
		m_uiTime = Any.GetChild<UILabel>(trMainFrame, "TimeVal");
		
		for(int i=0; i<5; i++) 
		{
			// 몬스터 얼굴
			Transform trBoss = trMainFrame
				.FindChild("EnemyParty")
				.FindChild( "BossFace_"+i );
			// When BossFace_i is missing, the continue also skips the lookup of the matching
			// MyParty slot for that index.
			if (trBoss == null)
				continue;
			m_uiEnemyPartySlot[i].m_uiFace = Any.GetChild<UITexture>(trBoss, "Face");
			m_uiEnemyPartySlot[i].m_uiShadow = Any.GetChild<UITexture>(m_uiEnemyPartySlot[i].m_uiFace.transform, "Shadow");
			m_uiEnemyPartySlot[i].m_uiAttribute = Any.GetChild<UISprite>(trBoss, "background");
			m_uiEnemyPartySlot[i].m_uiHP = Any.GetChild<UISprite>(trBoss.FindChild("hp"), "Gauge");
			m_uiEnemyPartySlot[i].m_objDeath = trBoss.FindChild("Death").gameObject;
			m_uiEnemyPartySlot[i].m_effGUI = trBoss.GetComponent<EffectSys.EffGUICreator>();

			// 아군 얼굴
			Transform trMyParty = trMainFrame
				.FindChild("MyParty");
			m_uiMyPartySlot[i] = Any.GetChild<FrameChallengePartySlot>(trMyParty, "Slot_"+i);
		}
		m_uiBtn = Any.GetChild<UIButtonMessage>(trMainFrame, "btnConfirm");

		// This is the collider on MainFrame itself, and OnEnable turns it back on each time the
		// popup is shown.
		m_bxSkip = Any.GetChild<BoxCollider>(this.transform, "MainFrame");
	}
	// Update is called once per frame
	void Update()
	{
		// realtimeSinceStartup ignores Time.timeScale, so the sequence keeps its pace even if game
		// time is scaled.
		float timeElapsed = Time.realtimeSinceStartup - timeToShow;
		switch( show )
		{
		case Show.None:
			{
				if( timeElapsed>1.0f )
				{
					_change_next_show();
				}
			}
			break;

		case Show.Time:
			{
				// The finish time counts up over one second. With m_timeFinish 95, half a second
				// gives 47, shown as 0' 47", and one second gives 1' 35". The stage holds the
				// final text until 1.2 seconds have passed.
				float rate = Mathf.Min( 1.0f, timeElapsed );
				int firstSec = (int)(WorldSys.World.single.m_timeFinish*rate);
				int min = (int)(firstSec/60);
				int sec = firstSec%60;
				string strTime = min.ToString()+"\' "+sec.ToString("00")+"\"";
				if (m_uiTime.text != strTime) {
					m_uiTime.text = strTime;
					_play_count_up_sound();
				}
				if( timeElapsed>1.2f )
				{
					_change_next_show();
				}
			}
			break;

		case Show.Enemy:
			{
				// 슬릇단위이므로 timeElapsed와 상관없이 체크
				while( m_nIdxToPartySlot<m_enemyUnitCnt ) 
				{
					// Every filled enemy slot from 0 to m_enemyUnitCnt-1 gets its effect in this
					// stage's first frame. The equip sound plays once, when the last slot is
					// reached.
					m_uiEnemyPartySlot[m_nIdxToPartySlot].m_effGUI.gameObject.SetActive( true );
					m_uiEnemyPartySlot[m_nIdxToPartySlot].m_effGUI.eff_name = "reward";
					m_uiEnemyPartySlot[m_nIdxToPartySlot].m_effGUI.enabled = false;
					m_uiEnemyPartySlot[m_nIdxToPartySlot].m_effGUI.enabled = true;
					++m_nIdxToPartySlot;
					if( m_nIdxToPartySlot == m_enemyUnitCnt )
						ContainerSys.SoundContainer.single.Play( "equip" );
				}

				if( timeElapsed>0.5f )
				{
					m_nIdxToPartySlot = 0;
					_change_next_show();
				}
			}
			break;

		case Show.My:
			{
				while( m_nIdxToPartySlot<m_myPartyUnitCnt ) 
				{
					// Party slots appear in the same way, from 0 to m_myPartyUnitCnt-1, all within
					// one frame.
					m_uiMyPartySlot[m_nIdxToPartySlot].gameObject.SetActive( true );
					m_uiMyPartySlot[m_nIdxToPartySlot].PlayEffect( "reward" );
					++m_nIdxToPartySlot;
					if( m_nIdxToPartySlot == m_myPartyUnitCnt )
						ContainerSys.SoundContainer.single.Play( "equip" );
				}

				if( timeElapsed>0.5f )
				{
					m_nIdxToPartySlot = 0;
					_change_next_show();
				}
			}
			break;

		case Show.Hp:
			{
				// Each bar falls from full to its saved fraction over one second, using fill = 1 -
				// (1 - saved) * rate. A saved value of 0.2 gives 0.6 at rate 0.5 and 0.2 at rate
				// 1. Max(0, ...) stops a saved value above 1 from raising the bar past full.
				float rate = Mathf.Min( 1.0f, timeElapsed );
				// All slots are redrawn in one pass, which leaves the index at eSLOT_MAX. It is
				// put back to 0 only while the first second lasts, so after that the bars keep the
				// values from the last pass.
				while( m_nIdxToPartySlot<(int)JClass.EDunBattle.eSLOT_MAX ) 
				{
					float damage = (1.0f-m_saveEnemyHP[m_nIdxToPartySlot]);
					float show = damage*rate;
					m_uiEnemyPartySlot[m_nIdxToPartySlot].m_uiHP.fillAmount = 1.0f - Mathf.Max( 0, (show / 1.0f) );
					// A bar at or below zero shows the death marker. The dequip sound is tied to
					// the enemy slot at index 4 and to the last party slot.
					if ( m_uiEnemyPartySlot[m_nIdxToPartySlot].m_uiHP.fillAmount <= 0.0f) {
						m_uiEnemyPartySlot[m_nIdxToPartySlot].m_objDeath.SetActive( true );
						if (m_nIdxToPartySlot == 4)
							ContainerSys.SoundContainer.single.Play( "dequip" );
					}
					// Party slots at or past the party count are left as _init and SetInfo set
					// them.
					if ( m_nIdxToPartySlot < m_myPartyUnitCnt ) {
						damage = (1.0f-m_saveMyPartyHP[m_nIdxToPartySlot]);
						show = damage*rate;
						float inverseFill = 1.0f - Mathf.Max( 0, (show / 1.0f) );
						m_uiMyPartySlot[m_nIdxToPartySlot].SetHP( inverseFill );
						if ( m_uiMyPartySlot[m_nIdxToPartySlot].GetHP() <= 0.0f) {
							m_uiMyPartySlot[m_nIdxToPartySlot].ShowDeath( true );
							if (m_nIdxToPartySlot==m_myPartyUnitCnt-1)
								ContainerSys.SoundContainer.single.Play( "dequip" );
						}
					}
					
					++m_nIdxToPartySlot;
				}

				if( timeElapsed<=1.0f )
				{
					// 슬릇단위이므로 timeElapsed와 상관없이 체크
					if( m_nIdxToPartySlot>=m_uiEnemyPartySlot.Length )
						m_nIdxToPartySlot = 0;
					_play_count_up_sound();
				}

				if( timeElapsed>1.2f )
				{
					m_nIdxToPartySlot = 0;
					_change_next_show();
					// The confirm button is enabled only here, so it stays off for the whole
					// sequence after OnEnable disabled it.
					m_uiBtn.ButtonEnable( true );
				}
			}
			break;
		}
	}

	void OnEnable()
	{
		show = Show.None;
		timeToShow = Time.realtimeSinceStartup;

		if (m_bxSkip!=null)
			m_bxSkip.enabled = true;

		m_uiBtn.ButtonEnable( false );
	}

	public override void OnOpen()
	{
		base.OnOpen();

		_init();
	}

	void _init()
	{
		// All five enemy effect objects and party slots are hidden here, and the Enemy and My
		// stages show them again. Each one is used without a null check, so Awake must have found
		// it.
		m_uiTime.text = "0' 00\"";
		for( int i = 0; i<5; i++ )
		{
			m_uiEnemyPartySlot[i].m_effGUI.gameObject.SetActive( false );
			m_uiMyPartySlot[i].Init( i, -1 );
			m_uiMyPartySlot[i].gameObject.SetActive( false );
		}
	}

	public void SetInfo( 
			System.Collections.Generic.Dictionary<long, JClass.JChallengeUnitInfo> dictUnitInfo,
			JClass.JChallengeMonInfo jMonInfo )
	{
		// m_bFailed ends true if any enemy keeps HP above zero. It chooses the title string and is
		// stored inverted in Info.m_bNextChallenge.
		m_bFailed = false;
		m_enemyUnitCnt = 0;
		// Stage
		if (m_uiStage!=null) {
			// The stage number is the dungeon ID modulo 100, plus one, so ID 1203 shows Stage 4.
			int stage = (jMonInfo.m_sDunID % 100)+1;
			m_uiStage.text = "Stage "+stage.ToString();
		}
	
		// This stays 0 when the dungeon level has no entry.
		float damageRatio = 0.0f;
		JDict.JDictDunLvInfo jCurLvInfo = JData.Dungeon.GetDunChallLvInfo( 
												jMonInfo.m_sDunID,
												(JDict.EDunChallengeLv)jMonInfo.m_byDunLv );
		if ( jCurLvInfo != null ) {
			damageRatio = jCurLvInfo.m_fHPRate;
		}
		// enemy
		for( int i=0; i<m_uiEnemyPartySlot.Length; ++i )
		{
			string strIcon = "iconmondefault";
			short sMonID = -1;
			float fMonHp = 0.0f;
			// Slot index i selects the matching numbered monster ID and current HP fields.
			switch( i )
			{
			case 0: 
				sMonID = jMonInfo.m_sMonID1;
				fMonHp = jMonInfo.m_nMonCurHP1;
				break;
			case 1:
				sMonID = jMonInfo.m_sMonID2;
				fMonHp = jMonInfo.m_nMonCurHP2;
				break;
			case 2:
				sMonID = jMonInfo.m_sMonID3;
				fMonHp = jMonInfo.m_nMonCurHP3;
				break;
			case 3:
				sMonID = jMonInfo.m_sMonID4;
				fMonHp = jMonInfo.m_nMonCurHP4;
				break;

			case 4:
				sMonID = jMonInfo.m_sMonID5;
				fMonHp = jMonInfo.m_nMonCurHP5;
				break;
			}
			JDict.JDictMonsterInfo monsterInfo = JData.GetMonster( sMonID );
			if( monsterInfo == null ) {
				// An empty slot takes no damage, so its gauge stays full and shows no death.
				m_saveEnemyHP[i] = 1.0f;
				continue;
			}
			strIcon = monsterInfo.m_strIcon;

			if( m_uiEnemyPartySlot[i].m_uiFace!=null )
			{
				m_uiEnemyPartySlot[i].m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex( strIcon );
			}
			if( m_uiEnemyPartySlot[i].m_uiShadow!=null )
			{
				m_uiEnemyPartySlot[i].m_uiShadow.mainTexture = ContainerSys.UITexContainer.single.GetTex( strIcon );
			}
			if( (int)monsterInfo.m_eMonAttribute>=(int)JGlobal.ECharAttr.E_STONELESS && (int)monsterInfo.m_eMonAttribute<=(int)JGlobal.ECharAttr.E_WIND )
			{
				string attribute = "";
				attribute += Stat.colInitial[(int)monsterInfo.m_eMonAttribute];
				if (m_uiEnemyPartySlot[i].m_uiAttribute!=null)
					m_uiEnemyPartySlot[i].m_uiAttribute.spriteName = "Base"+attribute.ToUpper();
			}
			if( m_uiEnemyPartySlot[i].m_uiHP!=null )
			{
				// The remaining fraction is current HP divided by max HP times the level rate, so
				// 300 of 1000 at rate 1.5 gives 0.2. The bar starts full, and the Hp stage lowers
				// it.
				m_saveEnemyHP[i] = fMonHp/(monsterInfo.m_nMaxHP*damageRatio);
				m_uiEnemyPartySlot[i].m_uiHP.fillAmount = 1.0f;
			}

			if (m_saveEnemyHP[i]>0.0f) {
				m_bFailed = true;
			}

			// Only slots with monster data are counted, and the Enemy stage reads the indices
			// below this count.
			m_enemyUnitCnt++;
		}

		// my party
		System.Collections.Generic.Dictionary<long, JClass.JUnitDequeInfo> dictDeceUnit = null;
		// If the selected party has no deck entry, the method returns here and skips the party
		// slots, the result title and Info.m_bNextChallenge.
		if( !Info.jAccountInfo.m_dictDequeUnit.TryGetValue( Info.m_byteSelectedParty, out dictDeceUnit ) )
			return;

		// The count is the deck size, but slots are filled only for units that appear both in
		// dictUnitInfo and in the deck.
		m_myPartyUnitCnt = dictDeceUnit.Count;
		int nIndex = 0;
		foreach( System.Collections.Generic.KeyValuePair<long, JClass.JChallengeUnitInfo> jIter in dictUnitInfo )
		{
			if( nIndex>=m_uiMyPartySlot.Length )
				break;
			// 유닛이 죽으면 미리 덱에서 빼버린다. 그래서 예외처리.
			if( !dictDeceUnit.ContainsKey( jIter.Key ) )
				continue;
			// SetUnit runs before the info checks. If a check fails, nIndex is not advanced, so
			// the next unit overwrites this slot.
			m_uiMyPartySlot[nIndex].SetUnit( jIter.Key );

			JClass.JUnitInfo unitInfo = null;
			if( !Info.UnitGetInfo( jIter.Key, out unitInfo ) )
				continue;
			JDict.JDictUnitInfo jUnitInfo = JData.GetUnitInfo( (short)unitInfo.m_sUnitID );
			if (jUnitInfo==null)
				continue;
			// The party fraction is current HP over the unit's computed max HP. The bar starts
			// full and falls in the Hp stage.
			m_saveMyPartyHP[nIndex] = (float)jIter.Value.m_nCurHP/(float)Info.CalcUnitMaxHP( unitInfo, jUnitInfo );
			m_uiMyPartySlot[nIndex].SetHP( 1.0f );
			m_uiMyPartySlot[nIndex].slotState = FramePartySlot.EState.eColliderOff;
			nIndex++;
		}

		// Result Title
		GameObject objResultTitle = ContainerSys.GUIContainer.single.GetGUI( "frameresulttitle" );
		GameObject objResultTitleInsd = GUIMgr.single.Create( objResultTitle );
		FrameResultTitle frameResultTitle = objResultTitleInsd.GetComponent<FrameResultTitle>();
		if (m_bFailed)
			frameResultTitle.title = Strings.GetSTR("UI0396");
		else
			frameResultTitle.title = Strings.GetSTR("UI0079");
		frameResultTitle.final_height = 330.0f;
		// The local position is read before reparenting and written back afterwards, because
		// setting transform.parent keeps the world position instead.
		Vector3 resultPos = objResultTitleInsd.transform.localPosition;
		objResultTitleInsd.transform.parent = this.transform;
		objResultTitleInsd.transform.localPosition = resultPos;

		Info.m_bNextChallenge = !m_bFailed;
	}

	void _change_next_show()
	{
		show = (Show)( (int)show + 1 );
		timeToShow = Time.realtimeSinceStartup;
	}

	void _play_count_up_sound()
	{
		// Limits the count-up sound to one play per 0.05 seconds of real time, because the label
		// can change every frame.
		if (Time.realtimeSinceStartup < timeToPlaySound+0.05f)
			return;

		timeToPlaySound = Time.realtimeSinceStartup;
		ContainerSys.SoundContainer.single.Play( "countup" );
	}
}
