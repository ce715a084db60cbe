/*
 * Shows the player's last PVP results behind a cover. OnFocus hides the Result group and shows the
 * ShowResult group, which holds the grade texture. SetData fills the win, loss and point labels
 * and the grade. ShowResult swaps the two groups so the numbers appear.
 */
using System;
using UnityEngine;

public class PopupPVPHistory : GUIPage 
{
    Transform m_trShowResult;   // 결과를 가릴 텍스쳐가 들어있음
    Transform m_trResult;

    UITexture m_uiGrade;        // 등급 텍스쳐 
    UILabel m_uiWinCount;       // 승리 횟수
    UILabel m_uiLoseCount;      // 패배 횟수
    UILabel m_uiPoint;          // 랭크포인트
    
    public void Awake() 
    {
        Info.puPVPHistory = this;

        m_trShowResult = transform.FindChild( "ShowResult" );
        m_trResult = transform.FindChild( "Result" );

        m_uiGrade = Any.GetChild<UITexture>( m_trShowResult, "Grade" );
        m_uiWinCount = Any.GetChild<UILabel>( m_trResult, "winCount" );
        m_uiLoseCount = Any.GetChild<UILabel>( m_trResult, "loseCount" );
        m_uiPoint = Any.GetChild<UILabel>( m_trResult, "point" );
    }
    
    public override void OnFocus()
    {
        base.OnFocus();

        // 이 함수에서는 보여지면 안되는 것들을 해제해준다.
        m_trResult.gameObject.SetActive( false );
        m_trShowResult.gameObject.SetActive( true );
    }

    // 받은 결과를 UI에 정리해서 뿌려준다.
    public void SetData( Int16 sCurPoint, Int16 sLastWinCount, Int16 sLastLoseCount, Int16 sLastChangePoint )    
    {
        m_uiWinCount.text = sLastWinCount.ToString();
        m_uiLoseCount.text = sLastLoseCount.ToString();
        // Non-negative changes get a leading "+": 15 becomes "+15", 0 becomes "+0", and -8 stays
        // "-8".
        string strChangePoint = ( ( sLastChangePoint >= 0 ) ? "+" : string.Empty ) + sLastChangePoint.ToString();
        m_uiPoint.text = strChangePoint;

        // The grade texture is looked up from Info.byArenaGrade, not from the sCurPoint argument.
        m_uiGrade.mainTexture = ContainerSys.UITexContainer.single.GetTex( JData.GetPVPGradeTextureName( Info.byArenaGrade ) );
    }

    public void ShowResult()
    {
        m_trShowResult.gameObject.SetActive( false );
        m_trResult.gameObject.SetActive( true );
    }
}
