using UnityEngine;

/// <summary>
/// Versus screen holding the opponent's 3D unit; it opens the PopupPVPReadyUI overlay on top.
/// </summary>
public class PopupPVPReady : GUIPage 
{
    // 3D 유닛 렌더 캐릭터
    UnitUIRender unit3D;

    [HideInInspector]
    public bool bOpen = false;      // PopupReadyUI까지 정상적으로 열리는지 체크한다.

	public void Awake() 
    {
        Info.puPVPReady = this;

        // 초기화 할 것들
        Transform trEnemyInfo = transform.FindChild( "EnemyInfo" );

        unit3D = Any.GetChild<UnitUIRender>( trEnemyInfo.FindChild( "UnitPanel" ), "UnitRender" );
        unit3D.angleInit = -30.0f;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        GUIMgr.single.UseTopLayer( true );
        SceneSys.JPage.obj.OpenPopup( "PopupPVPReadyUI" );

        // PopupPVPReadyUI까지 문제 없이 열렸다.
        bOpen = true;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // Focus without a completed open removes the unit and closes this popup.
        if ( bOpen == false )
        {
            // GUIMgr.OpenPopup에서는 애니메이션 호출 시 cback_method가 null일 때 CBack이 null로 들어가게 되므로
            // 추가적으로 DelAnimEv를 null 호출할 수 없다. 따라서 LOGIC 수정을 불가피하게 별도로 해줌
            unit3D.RemoveUnit();
            SceneSys.JPage.obj.ClosePopup();
        }

        // The flag is single-use, and the page is hidden until SetUnitRenderID turns it on again.
        bOpen = false;

        // 창모드 시 UI 창설정 오류로 이 page가 열리지 않는 문제를 해결하기 위해서
        // [추가] 로그인 서버에서 창모드 설정을 정상적으로 도달하면 켜질 수 있도록 한다.
        Info.puPVPReady.gameObject.SetActive( false );
    }

    // nUnitUID   : 편성스킬에 영향을 주는 유니크ID
    // sUnitID    : 3D출력에 쓰이는 유니크ID
    // unit 렌더용 캐릭터아이디를 설정해준다.
    public void SetUnitRenderID( long nUnitUID, short sUnitID )
    {
        // SetUnitRenderID가 되어야 OnOpen이 되는데 첫 입장시에는 서버에서 데이터를 받는 시간이 걸리므로
        // 임시로 Start에서 비활성화를 시켰으며 이함수가 호출되는시점에 활성화를 시킨다.
        Info.puPVPReady.gameObject.SetActive( true );

        JDict.JDictUnitInfo info = JData.GetUnitInfo( sUnitID );

        // An unknown unit ID leaves the previous render unchanged.
        if ( null != info && null != unit3D )
        {
            unit3D.unitUID = nUnitUID;
            unit3D.infoUnit = info;
            unit3D.Refresh();
        }
    }
}
