/*
 * Runs the PVP match intro. OnOpen fills the enemy nick, point, grade texture and unit details
 * from Info's arena fields, refreshes the player's lineup and slides both panels in, with the VS
 * label hidden. AnimComplete, which the tween calls, passes the enemy unit to PopupPVPReady for
 * its 3D render. It then hides the enemy info sprite and plays the VS label's scale tween. Escape
 * asks for confirmation before the match is cancelled.
 */
using UnityEngine;

public class PopupPVPReadyUI : GUIPage 
{
    // 전체 편대 정보
    UnitLineup m_unitLineup;

    UILabel m_uiGradePoint;        // 등급 포인트
    UITexture m_uiGradeTexture;     // 등급 텍스쳐
    UILabel m_uiEnemyName;          // 적 이름

    UILabel m_uiPartyName;          // 파티 편성 이름
    UILabel m_uiEnemyUnitName;      // 대결 유닛 이름
    Transform m_trShadow;

    TweenPosition m_twPartyPlay;
    TweenPosition m_twEnemyPlay;
    TweenScale m_twVSLabelScale;

    UILabel m_uiVSLabel;

    UISprite m_uiEnemyInfo;

    GUIGradeSprite m_uiEnemyGrade;

    public void Awake() 
    {
        Info.puPVPReadyUI = this;

        Transform trEnenmyInfo = transform.FindChild( "EnemyInfo" );
        m_uiEnemyInfo = trEnenmyInfo.GetComponent<UISprite>();
        m_twEnemyPlay = trEnenmyInfo.GetComponent<TweenPosition>();
        Transform trEnemyGrade = trEnenmyInfo.FindChild( "BGGradeflag" );
        m_uiGradePoint = Any.GetChild<UILabel>( trEnemyGrade, "gradePoint" );
        m_uiGradeTexture = Any.GetChild<UITexture>( trEnemyGrade, "gradeTexture" );
        Transform trEnemyName = trEnenmyInfo.FindChild( "EnemyName" );
        m_uiEnemyName = Any.GetChild<UILabel>( trEnemyName, "info" );

        m_trShadow = trEnenmyInfo.FindChild( "shadow" );
        m_uiEnemyGrade = Any.GetChild<GUIGradeSprite>( trEnenmyInfo, "grade" );
        m_uiEnemyUnitName = Any.GetChild<UILabel>( trEnenmyInfo, "UnitName" );
        

        // 파티정보
        Transform trPartyInfo = transform.FindChild( "PartyInfo" );
        m_uiPartyName = Any.GetChild<UILabel>( trPartyInfo, "partyName" );
        m_twPartyPlay = trPartyInfo.GetComponent<TweenPosition>();

        m_unitLineup = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
        m_unitLineup.transform.parent = trPartyInfo.transform;
        m_unitLineup.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
        m_unitLineup.transform.localPosition = new Vector3( 0.0f, -55.0f, 0.0f );

        m_uiVSLabel = Any.GetChild<UILabel>( transform, "VSLabel" );
        m_twVSLabelScale = m_uiVSLabel.GetComponent<TweenScale>();
    }

    public override void OnOpen()
    {
        base.OnOpen();

        m_uiEnemyName.text = "vs " + Info.m_strArenaEnemyNick;
        m_uiGradePoint.text = Info.m_sArenaEnemyPoint.ToString();

        // If the enemy unit id has no dictionary entry, the grade is 0, the name is empty and the
        // shadow is hidden.
        JDict.JDictUnitInfo info = JData.GetUnitInfo( Info.m_sArenaEnemyUnitID );
        if ( info != null )
        {
            m_uiEnemyGrade.SetSize( 30, 30 );
            m_uiEnemyGrade.SetGrade( info.m_byGrade );
            m_uiEnemyUnitName.text = info.m_strName;
            m_trShadow.gameObject.SetActive( true );
        }
        else
        {
            m_uiEnemyGrade.SetGrade( 0 );
            m_uiEnemyUnitName.text = string.Empty;
            m_trShadow.gameObject.SetActive( false );
        }

        // Here the grade texture is derived from the enemy's point value.
        m_uiGradeTexture.mainTexture = ContainerSys.UITexContainer.single.GetTex( JData.GetPVPGradeTextureName( Info.m_sArenaEnemyPoint ) );

        m_unitLineup.SetState( FramePartySlot.EState.eColliderOff );

        RefreshPartyInfo();

        // Each tween is reset before it plays, so the slide-in restarts from the beginning on
        // every open.
        m_twPartyPlay.ResetToBeginning();
        m_twPartyPlay.PlayForward();

        m_twEnemyPlay.ResetToBeginning();
        m_twEnemyPlay.PlayForward();

        m_uiVSLabel.gameObject.SetActive( false );
    }

    public override void OnEscapeKey () 
    {
        // Escape does not close the page directly. It opens a yes/no box whose answer carries the
        // "cancel_matching" key.
        SceneSys.JPage.obj.MsgBoxYesorNo( Strings.GetSTR( "UI0540" ), "cancel_matching" );
    }

    //파티편성이 바뀌었을때 구성된 파티정보 갱신.
    public void RefreshPartyInfo()
    {
        m_uiPartyName.text = Info.GetCurPartyStr();
        m_unitLineup.SetParty();
    }

    // UIPlayTween 애니메이션 정보에서 호출되는 함수
    public void AnimComplete()
    {
        // 적 상대방을 보여줘야하는 PopupPVPReady를 먼저 호출해줌.
        if ( Info.puPVPReady != null )
        {
            // PopupPVPReady may not exist yet, which is why it is null-checked. SetUnitRenderID
            // also reactivates that page.
            Info.puPVPReady.SetUnitRenderID( Info.m_nArenaEnemyUnitUID, Info.m_sArenaEnemyUnitID );
        }

        m_uiEnemyInfo.enabled = false;      // 다음 상대방 보이게 하기
        m_uiVSLabel.gameObject.SetActive( true );
        // The reset makes the VS pop-in replay from its start scale each time.
        m_twVSLabelScale.ResetToBeginning();
        m_twVSLabelScale.PlayForward();
    }
}
