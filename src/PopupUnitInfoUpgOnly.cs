/*
 * Shows a read-only card for the selected unit whose table entry is flagged upgrade-only or
 * experience-only. Awake finds the labels and builds one party slot under the "Slot" child.
 * OnFocus reads Info._selectedUnit and Info._selectedUnitUID, then fills the slot, grade, name and
 * a text chosen by the unit's flags. If nothing is selected, the popup closes itself. Escape
 * clears the shared selection before the base escape handling runs.
 */
using UnityEngine;

// 업그 전용 유닛 도감 팝업
public class PopupUnitInfoUpgOnly : GUIPage
{
    private GUIGradeSprite m_uiGrade;			// 등급 표시
    private UILabel m_uiUnitName;       // 유닛 이름
    
    private UILabel m_uiStaticInfo;     // 경진대회 정적 계산 점수
    private UILabel m_uiEquiped;        // 파견정보(파견여부, 파견가능수)

    /// <summary>
    /// Created in Awake from the slot prefab rather than found in the page hierarchy.
    /// </summary>
    private FramePartySlot	frmUpgUnitSlot;	//! 업그 유닛 표시용 슬롯

    public PopupUnitInfoUpgOnly()
    {
    }

    public void Awake()
    {
        var tr = transform.FindChild("Title");
        m_uiUnitName = Any.GetChild<UILabel>(tr, "Name");
        m_uiGrade = Any.GetChild<GUIGradeSprite>(tr, "grade");

        m_uiStaticInfo = Any.GetChild<UILabel>(transform, "StaticInfo");

		var	trSlot	=	transform.FindChild( "Slot" );

		// Instantiates the slot prefab, parents it under "Slot" and resets scale and position so
		// it sits centered in that node. Its collider state is switched off so the card cannot be
		// clicked.
		GameObject	go	=	GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI( "FrameLineupSlot" ) );

		go.transform.parent = trSlot;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		frmUpgUnitSlot			=	go.GetComponent< FramePartySlot >();
		frmUpgUnitSlot.slotState	=	FramePartySlot.EState.eColliderOff;
    }

    public override void OnFocus()
    {
        base.OnFocus();

        // With no selection there is nothing to show, so the page closes itself through the
        // "popup_close" event key and skips the rest.
        if (Info._selectedUnit == null)
        {
            Debug.LogWarning("Not exist selected Unit!!!");
            new EventSys.EventKey { key = "popup_close" }.Run(null);
            return;
        }
        JClass.JUnitInfo info = new JClass.JUnitInfo();
        if (Info.UnitGetInfo(Info._selectedUnitUID, out info))
        {
            var dict = JData.Unit.GetUnitInfo((short) info.m_sUnitID );
            if (dict != null)
            {
				frmUpgUnitSlot.SetUnit( Info._selectedUnitUID );

                m_uiGrade.SetGrade(dict.m_byGrade);

                string strOverLimit = string.Empty;
                // An upgrade level of 3 puts "+3 " before the table name. Level 0 leaves the name
                // without a prefix.
                if (info.m_byUpgLv > 0)
                {
                    strOverLimit = "+" + info.m_byUpgLv + " ";
                }
                m_uiUnitName.text = strOverLimit + dict.m_strName;

                // The upgrade-only flag is checked first, so a unit with both flags gets the
                // "UI0551" text.
                if (dict.m_bOnlyUpg)
                {
                    m_uiStaticInfo.text = Strings.GetSTR("UI0551");
                }
                else if (dict.m_bOnlyExp)
                {
                    m_uiStaticInfo.text = Strings.GetSTR("UI0552");
                }
                else
                {
                    Debug.LogError("Invalid Popup open! it is not upgonly unit!");
                }
            }
        }
        else
        {
            Debug.LogError("Cannot found UnitInfo");
        }
    }

    public override void OnEscapeKey()
    {
        // Clearing first means the base escape handling already sees no selected unit.
        InitSelectUnit();

        base.OnEscapeKey();
    }

    public void InitSelectUnit()
    {
        Info._selectedUnit = null;
    }
}
