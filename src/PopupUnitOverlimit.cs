/*
 * Lets the player pick one material unit to combine into the selected target unit. Awake builds an
 * overlimit-filtered inventory list, plus a target slot and a material slot side by side. It also
 * registers the page in Info.puUnitOver and sets up the combine effect between those two slots
 * once. The choice lives in the shared Info.m_nMatUnitUID, where -1 means none.
 * RefreshUnitOverlimit checks the choice against the account's units, plays feedback when it
 * changes and redraws both slots.
 */
using UnityEngine;

public class PopupUnitOverlimit : GUIPage
{
    private FramePartySlot	m_uiTargetUnit;				// 강화 실행할 유닛
    private FramePartySlot	m_uiMaterialUnit;			// 초월재료 슬롯
    
	public	FrameWaitAbilityUp	frmAbtUp;

    private UnitInvenList m_unitInvenList;

    public UIButtonMessage btnOver;

    // 컴포넌트 초기화
    public void Awake()
    {
        m_unitInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = transform;
        m_unitInvenList.transform.localScale = new Vector3(1, 1, 1);
        m_unitInvenList.transform.localPosition = new Vector3(330, -35, 0);

        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eOverlimit;
        m_unitInvenList.m_bHideEmpty = true;

        var trFusionList = transform.FindChild("OverlimitList");
        btnOver = Any.GetChild<UIButtonMessage>(trFusionList, "btnOverlimit");

		m_uiTargetUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.parent = trFusionList;
        m_uiTargetUnit.transform.localScale = Vector3.one;
        m_uiTargetUnit.transform.localPosition = new Vector3(-150, 140, 0);
        m_uiTargetUnit.name = "target";
        // The target slot is display-only; the material slot keeps its click message.
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

		m_uiMaterialUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiMaterialUnit.transform.parent = trFusionList;
        m_uiMaterialUnit.transform.localScale = Vector3.one;
        m_uiMaterialUnit.transform.localPosition = new Vector3(150, 140, 0);
        m_uiMaterialUnit.name = "material";

        Info.puUnitOver = this;

	frmAbtUp		=	GetComponent< FrameWaitAbilityUp >();

	// Set up only once, because the two slot transforms never change after this point.
	frmAbtUp.SetupCombine( FrameWaitAbilityUp.Mode.UnitOver, m_uiTargetUnit.transform, m_uiMaterialUnit.transform );
    }

    // 페이지 활성화
    public override void OnFocus()
    {
        base.OnFocus();

        m_unitInvenList.RefreshUnitInven();
        RefreshUnitOverlimit();
        ChangeState(FramePartySlot.EState.eUnitOverlimit);
    }

    // 페이지 비활성화
    public override void OnClose()
    {
        base.OnClose();
        ResetSelect();
    }

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();

        RefreshUnitOverlimit();
    }

    // 선택초기화
    public void ResetSelect()
    {
        // -1 marks that no material is selected.
        Info.m_nMatUnitUID = -1;
    }

    /// <summary>
    /// Material UID seen at the previous refresh. Starting at -1 means a first refresh with nothing
    /// selected plays no sound.
    /// </summary>
    private long uidPrev = -1;

    // 리스트 갱신
    public void RefreshUnitOverlimit()
    {
        if (Info._selectedUnit != null)
        {
            m_uiTargetUnit.SetUnit(Info._selectedUnitUID);
        }

        if (Info.m_nMatUnitUID != -1)
        {
            // 초월 재료가 리스트에 없다면 선택 초기화
		if ( !Info.jAccountInfo.m_dictUnit.ContainsKey( Info.m_nMatUnitUID ) )
            {
                ResetSelect();
            }
        }

        // Feedback plays only when the choice changes. A new material replays the "clickenter"
        // effect and plays "equip"; going back to -1 plays "dequip".
        if (uidPrev != Info.m_nMatUnitUID)
        {
            if (Info.m_nMatUnitUID != -1)
            {
                EffectSys.EffGUICreator effcreator = m_uiMaterialUnit.GetComponent<EffectSys.EffGUICreator>();
                if (effcreator)
                {
                    effcreator.eff_name = "clickenter";
                    effcreator.enabled = false;
                    effcreator.enabled = true;
                }

                ContainerSys.SoundContainer.single.Play("equip");
            }
            else
            {
                ContainerSys.SoundContainer.single.Play("dequip");
            }
            uidPrev = Info.m_nMatUnitUID;
        }
        // Runs on every refresh, so a value of -1 clears the material slot.
        m_uiMaterialUnit.SetUnit(Info.m_nMatUnitUID);
    }

    // 리스트 상태값 변경
    public void ChangeState(FramePartySlot.EState eNewState)
    {
        m_unitInvenList.SetState(eNewState);
        m_uiTargetUnit.slotState = eNewState;
        m_uiMaterialUnit.slotState = eNewState;
    }
}
