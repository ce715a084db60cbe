/*
 * Shows the world boss result popup as a timed count-up. SetInfo copies the play time, join count,
 * total and current damage, and each helper's damage from the world and Info state. Update then
 * walks the Show stages in order (None, Time, PlayCnt, Damage, ExternUser), ticking each label up
 * from zero with a throttled count-up sound. SkipShowing jumps every label to its final value at
 * once. OnEnable restarts the sequence and disables the confirm button, which is enabled again
 * only when the last stage finishes or the show is skipped.
 */
using UnityEngine;

using JClass;

public class PopupWorldBossResult : GUIPage {
	private UILabel m_uiPlayTime;
	private UILabel m_uiTotalDmg;
	private UILabel m_uiCurDmg;
	private UILabel m_uiPlayCnt;
	private UILabel[] m_uiExternUserNick;
	private UILabel[] m_uiExternUserDmg;
	private UIButtonMessage m_uiBtnMsg;
	private BoxCollider m_bxSkip;

	/// <summary>
	/// Play time in whole seconds; SetInfo overwrites the default of 100 with the world's finish
	/// time.
	/// </summary>
	private int m_secPlay = 100;
	private int m_nTotalDmg;
	private int m_nCurDmg;
	private byte m_byPlayCnt;
	System.Collections.Generic.List<int> m_listExternUserDmg = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Index of the helper row currently counting up in the ExternUser stage; OnEnable resets it to
	/// 0.
	/// </summary>
	private int m_nExternUserIdx = 0;

	/// <summary>
	/// Stages advance in numeric order because _change_next_show adds one. Skip is negative, so
	/// every stage check in SkipShowing passes. Max has no Update case, so the popup stays still
	/// once it gets there.
	/// </summary>
	public enum Show {
		Skip = -1,
		None = 0,
		Time,
		PlayCnt,
		Damage,
		ExternUser,
		Max,
	}
	private Show m_show = Show.None;
	/// <summary>
	/// Real-time mark for when the current stage, or the current helper row, began; all stage
	/// timings are measured from it.
	/// </summary>
	private float timeToShow;
	private float timeToPlaySound;

	public PopupWorldBossResult() {
		;
	}

	void Awake() {
		Info.puWorldBossResult = this;

		// If MainFrame, FrameResult or User is missing, Awake returns early and the later label
		// fields stay null, which SkipShowing checks before writing to them.
		Transform trMainFrame = transform.FindChild( "MainFrame" );
		if ( trMainFrame == null ) {
			return;
		}

		m_bxSkip = trMainFrame.GetComponent<BoxCollider>();
		m_uiBtnMsg = Any.GetChild<UIButtonMessage>( trMainFrame, "btnConfirm" );

		Transform trFrameResult = trMainFrame.FindChild( "FrameResult" );
		if ( trFrameResult == null ) {
			return;
		}

		m_uiPlayTime = Any.GetChild<UILabel>(  trFrameResult, "TimeVal" );
		m_uiPlayTime.text = "0' 00\"";

		m_uiTotalDmg = Any.GetChild<UILabel>(  trFrameResult, "TotalDamageVal" );
		m_uiTotalDmg.text = "0";

		m_uiCurDmg = Any.GetChild<UILabel>(  m_uiTotalDmg.transform, "CurDamage" );
		m_uiCurDmg.gameObject.SetActive( false );

		m_uiPlayCnt = Any.GetChild<UILabel>(  trFrameResult, "PlayCountVal" );
		m_uiPlayCnt.text = "0 / " + JData.Statics.m_byWorldBossMaxJoinCount.ToString();

		Transform trExternUser = trFrameResult.FindChild( "User" );
		if ( trExternUser == null ) {
			return;
		}

		m_uiExternUserNick = new UILabel[6];
		m_uiExternUserDmg = new UILabel[6];
		for ( int i=0; i < 6; i++ ) {
			string strKey = "Nick_" + i.ToString();
			m_uiExternUserNick[i] = Any.GetChild<UILabel>( trExternUser, strKey );
			m_uiExternUserDmg[i] = Any.GetChild<UILabel>( m_uiExternUserNick[i].transform, "Val" );
			m_uiExternUserNick[i].gameObject.SetActive( false );
		}
	}
	
	new public void Start() {
		base.Start();

		GameObject sample 
			= ContainerSys.GUIContainer.single.GetGUI( "frameresulttitle" );
		GameObject clone = GUIMgr.single.Create( sample );

		FrameResultTitle sc = clone.GetComponent<FrameResultTitle>();
		sc.title = Strings.GetSTR( "UI0255" );
		sc.final_height = 360.0f;

		Vector3 localPos = clone.transform.localPosition;

		// Assigning transform.parent keeps the world position, so the local position read
		// beforehand is restored to place the title relative to the popup.
		clone.transform.parent = this.transform;
		clone.transform.localPosition = localPos;
	}


	void OnEnable() {
		m_show = Show.None;
		m_nExternUserIdx = 0;
		// Update measures with realtimeSinceStartup, so the count-up runs regardless of
		// Time.timeScale.
		timeToShow = Time.realtimeSinceStartup;

		if( ( bool )m_bxSkip ) {
			m_bxSkip.enabled = true;
		}

		m_uiBtnMsg.ButtonEnable( false );
	}

	public void SetInfo( byte byPlayCnt, int nTotalDmg ) {
		m_secPlay = (int)WorldSys.World.single.m_timeFinish;
		m_byPlayCnt = byPlayCnt;
		m_nTotalDmg = nTotalDmg;
		m_nCurDmg = ( int )( float )WorldSys.World.single.fBossDmg;

		// Only the first min(6, selected helper count) rows get a nick, taken from the colleague
		// whose account UID matches that helper unit; a row with no match keeps its old text.
		for ( int i=0; i < 6; i++ ) {
			if ( i >= Info.m_listSelExternUserUID.Count ) {
				break;
			}

			foreach ( JClass.JCollegueInfo jColleague in Info.m_listPVECollegueList ) {
				if ( Info.m_listExternCollegeUnit[i].m_nAccountUID == jColleague.m_nAccountUID ) {
					m_uiExternUserNick[i].text = jColleague.m_strNick;
					break;
				}
			}
		}

		// The list is rebuilt on each call, so calling SetInfo again does not add the entries twice.
		m_listExternUserDmg.Clear();
		foreach( UnitSys.UnitBattle unit in WorldSys.World.single.listExternUnit ) {
			m_listExternUserDmg.Add( ( int )( float )unit.totalDmg );
		}
	}


	public void _change_next_show() {
		m_show = ( Show )( ( int )m_show + 1 );
		timeToShow = Time.realtimeSinceStartup;
	}

	public void _play_count_up_sound() {
		// Plays the count-up sound at most once per 0.05 s, since label changes can trigger it
		// every frame.
		if ( Time.realtimeSinceStartup < ( timeToPlaySound + 0.05f ) ){
			return;
		}
		timeToPlaySound = Time.realtimeSinceStartup;

		ContainerSys.SoundContainer.single.Play( "countup" );
	}

	// 애니메이션 타임테이블은 NGUIAnimationAssist를 참고
	void Update() {
		if ( m_show == Show.Skip ) {
			return;
		}

		float fShowingTime = Time.realtimeSinceStartup - timeToShow;

		switch ( m_show ) {
		case Show.None:
			if ( fShowingTime > 1.0f ) {
				_change_next_show();
			}
			break;

		case Show.Time:
			float percent;

			percent = Mathf.Min( 1.0f, fShowingTime );

			// The Time stage counts up over 1 s: with m_secPlay 125 at 0.5 s, sec_val is 62 and
			// the label reads 1' 2"; sec_play holds minutes, min_play holds seconds, and seconds
			// are not zero-padded.
			int sec_val = (int)( m_secPlay * percent );

			int sec_play = sec_val / 60;
			int min_play = sec_val % 60;
			string strPlay = sec_play.ToString() + "' " + min_play.ToString() + "\"";
			if( m_uiPlayTime.text != strPlay ) {
				m_uiPlayTime.text = strPlay;
				_play_count_up_sound();
			}

			if ( fShowingTime > 1.2f ) {
				_change_next_show();
			}
			break;

		case Show.PlayCnt:
			// The join count reaches its full value after 0.25 s (four times speed), rounded up,
			// and the stage lasts 0.45 s.
			percent = Mathf.Min( 1.0f, fShowingTime * 4.0f );

			string strPlayCnt = Mathf.CeilToInt( m_byPlayCnt * percent ).ToString() + " / " + JData.Statics.m_byWorldBossMaxJoinCount.ToString();
			if( m_uiPlayCnt.text != strPlayCnt ) {
				m_uiPlayCnt.text = strPlayCnt;
				_play_count_up_sound();
			}

			if ( fShowingTime > 0.45f ) {
				_change_next_show();
			}
			break;

		case Show.Damage:
			// Capping at 0.5 and doubling makes the total reach its full value at 0.5 s: 1000
			// damage at 0.25 s shows 500.
			percent = Mathf.Min( 0.5f, fShowingTime );

			string strTotal = Mathf.CeilToInt( m_nTotalDmg * percent * 2 ).ToString();
			if( m_uiTotalDmg.text != strTotal ) {
				m_uiTotalDmg.text = strTotal;
				_play_count_up_sound();
			}

			// This run's damage appears only after 0.6 s and only when positive; it uses min(1,
			// t), so it starts near 60% and reaches its full value at 1 s.
			if ( fShowingTime > 0.6f && m_nCurDmg > 0 ) {
				percent = Mathf.Min( 1.0f, fShowingTime );
				string strCur = "+" + Mathf.CeilToInt( m_nCurDmg * percent ).ToString();
				if( m_uiCurDmg.text != strCur ) {
					m_uiCurDmg.gameObject.SetActive( true );
					m_uiCurDmg.text = strCur;
					_play_count_up_sound();
				}
			}

			if ( fShowingTime > 1.2f ) {
				_change_next_show();
			}
			break;

		case Show.ExternUser:
			bool bDone = false;
			// Each helper row gets 0.5 s and counts up with the same cap-and-double scheme as
			// total damage.
			percent = Mathf.Min( 0.5f, fShowingTime );

			if ( m_nExternUserIdx < m_listExternUserDmg.Count ) {
				// 일단 닉만 보이고
				m_uiExternUserNick[m_nExternUserIdx].gameObject.SetActive( true );

				// 딜을 카운트 업
				string strExDmg = Mathf.CeilToInt( m_listExternUserDmg[m_nExternUserIdx] * percent * 2 ).ToString();
				if( m_uiExternUserDmg[m_nExternUserIdx].text != strExDmg ) {
					m_uiExternUserDmg[m_nExternUserIdx].text = strExDmg;
					_play_count_up_sound();
				}
			}

			// Mathf.Min returns exactly 0.5 once 0.5 s has passed, which marks the end of one row:
			// the timer restarts and the next row begins.
			if ( percent == 0.5f ) {
				timeToShow = Time.realtimeSinceStartup;
				m_nExternUserIdx++;

				if ( m_nExternUserIdx >= m_listExternUserDmg.Count ) {
					bDone = true;
				}
			}

			// fShowingTime was read before the reset, so it is at least 0.5 here and the stage
			// ends in the same frame the last row finishes; with no helpers, this happens after a
			// single 0.5 s wait.
			if ( fShowingTime > 0.2f && bDone ) {
				_change_next_show();
				m_uiBtnMsg.ButtonEnable( true );
			}
			break;
		}
	}

	public void SkipShowing() {
		m_bxSkip.enabled = false;
		// Setting Skip first stops Update and, being -1, lets every stage check below pass, so all
		// labels jump to their final values.
		m_show = Show.Skip;

		if ( ( m_uiPlayTime != null ) && ( m_show <= Show.Time ) ) {
			int sec_val = m_secPlay;
			int sec_play = sec_val / 60;
			int min_play = sec_val % 60;
			string strPlay = sec_play.ToString() + "' " + min_play.ToString() + "\"";
			m_uiPlayTime.text = strPlay;
			_play_count_up_sound();
		}

		if ( ( m_uiPlayCnt != null ) && ( m_show <= Show.PlayCnt ) ) {
			m_uiPlayCnt.text = m_byPlayCnt.ToString() + " / " + JData.Statics.m_byWorldBossMaxJoinCount.ToString();
			_play_count_up_sound();
		}

		if ( ( m_uiTotalDmg != null ) && ( m_uiCurDmg != null ) && ( m_show <= Show.Damage ) ) {
			m_uiTotalDmg.text = m_nTotalDmg.ToString();
			m_uiCurDmg.text = "+" + m_nCurDmg.ToString();
			m_uiCurDmg.gameObject.SetActive( true );
			_play_count_up_sound();
		}

		if ( ( m_uiExternUserDmg != null ) && ( m_show <= Show.ExternUser ) ) {
			// Only entries in m_listExternUserDmg are filled, and each of their nick rows is shown
			// at once.
			for ( int i=0; i < m_listExternUserDmg.Count; i++ ) {
				m_uiExternUserDmg[i].text = m_listExternUserDmg[i].ToString();
				m_uiExternUserNick[i].gameObject.SetActive( true );
			}

			_play_count_up_sound();
		}

		m_uiBtnMsg.ButtonEnable( true );
	}
}
