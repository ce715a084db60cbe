/*
 * Lets the player pick material units to feed into a selected target unit and previews the result.
 * Awake builds an inventory list filtered for level-up, five hidden material slots and a target
 * slot, and registers the page in Info.puUnitLvUp. The chosen materials live in the shared
 * Info.m_listMatUnitUID. RefreshUnitLevelup reads that list on focus and after directing finishes:
 * it lays out the slots, plays equip or dequip sounds, and calls RefreshGainExp for the experience
 * bars, result text and gold cost. Closing clears the shared list so the next open starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

// 유닛 레벨업 재료 선택 팝업 
public class PopupUnitLevelup : GUIPage
{
    public Vector3		m_posSelect;
    /// <summary>
    /// Taken from this same object in Awake. After each refresh it receives the target transform
    /// and the visible material transforms.
    /// </summary>
    public FrameWaitAbilityUp	frmAbtUp;

	private FramePartySlot			m_uiTargetUnit;			// 강화 실행할 유닛

	private FramePartySlot[]		m_materialList;				// 강화재료 슬롯 리스트
    private UILabel m_uiMaterialCnt;				// 강화재료 갯수 출력
    private UISprite m_uiMaterialBg;             // 강화재료 선택 배경

    private UnitInvenList m_unitInvenList;

    private UISprite m_uiExpCur;
    private UISprite m_uiExpGain;
    private UILabel m_uiExpNowLabel;
    private UILabel m_uiExpGainLabel;
    private UILabel m_uiResultLabel;
    private UILabel m_uiEmpty;
    private UILabel m_uiGoldneed;
    public UIButtonMessage btnLevelUp;

    /// <summary>
    /// Material count seen at the previous refresh. Comparing against it tells whether a unit was
    /// added or removed since then.
    /// </summary>
    private int cntMaterialNow = 0;
    /// <summary>
    /// Full spacing between material slots. Also used as the offset that places the first slot half
    /// a slot in from the background's left edge.
    /// </summary>
    private float m_fWidth = 190f;

    // 컴포넌트 초기화
    public void Awake()
    {
        m_unitInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = transform;
        m_unitInvenList.transform.localScale = new Vector3(1, 1, 1);
        m_unitInvenList.transform.localPosition = new Vector3(330, -35, 0);

        // Set before OnFocus refreshes the list, so the list only offers units usable as level-up
        // material.
        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eLevelup;
        m_unitInvenList.m_bHideEmpty = true;
        m_unitInvenList.activeSortButton = true;

        var trLvupList = transform.FindChild("LevelupList");
        btnLevelUp = Any.GetChild<UIButtonMessage>(trLvupList, "btnUpgrade");
        m_uiMaterialCnt = Any.GetChild<UILabel>(trLvupList, "materialCnt");
        m_uiMaterialBg = Any.GetChild<UISprite>(trLvupList, "materialBg");
        m_uiGoldneed = Any.GetChild<UILabel>(trLvupList, "needgold");

        m_uiEmpty = Any.GetChild<UILabel>(m_uiMaterialBg.transform, "empty");

		// The array is fixed at five entries; RefreshUnitLevelup indexes it up to
		// Info.nMaxLevelupMaterial.
		m_materialList =	new FramePartySlot[5];
        for (int i = 0; i < m_materialList.Length; ++i)
        {
			m_materialList[i] = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
            m_materialList[i].transform.parent = trLvupList.transform;
            m_materialList[i].transform.localScale = new Vector3(1, 1, 1);
            m_materialList[i].transform.localPosition = new Vector3(0, 0, 0);
            m_materialList[i].name = "material" + i;
            m_materialList[i].gameObject.SetActive(false);

            // Depths step by six (2, 8, 14, 20, 26), giving each slot its own band. A later slot
            // therefore draws over an earlier one wherever they overlap after spacing shrinks.
            m_materialList[i].SetDepth(2 + 6 * i);
        }

		m_uiTargetUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.parent = trLvupList.transform;
        m_uiTargetUnit.transform.localScale = new Vector3(1, 1, 1);
        m_uiTargetUnit.transform.localPosition = new Vector3(-190, 130, 0);
        m_uiTargetUnit.name = "target";
        // The target slot is display-only, so its click message is disabled.
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

        m_uiExpCur = Any.GetChild<UISprite>(trLvupList, "expCur");
        m_uiExpGain = Any.GetChild<UISprite>(m_uiExpCur.transform, "exp");
        m_uiExpNowLabel = Any.GetChild<UILabel>(trLvupList, "ExpNowVal");
        m_uiExpGainLabel = Any.GetChild<UILabel>(trLvupList, "ExpGainVal");
        m_uiResultLabel = Any.GetChild<UILabel>(trLvupList, "ResultVal");

        Info.puUnitLvUp = this;

	frmAbtUp		=	GetComponent< FrameWaitAbilityUp >();
    }

    // 페이지 활성화
    public override void OnFocus()
    {
        base.OnFocus();

        m_unitInvenList.RefreshUnitInven();
        RefreshUnitLevelup();
        // The inventory, target and material slots all switch to level-up state after the data has
        // been refreshed.
        ChangeState(FramePartySlot.EState.eUnitLevelup);
    }

    // 페이지 비활성화
    public override void OnClose()
    {
        base.OnClose();
        // Clearing on close keeps stale material UIDs from reappearing the next time the page
        // opens.
        ResetSelect();
    }

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();

        RefreshUnitLevelup();
    }

    // 선택초기화
    public void ResetSelect()
    {
        Info.m_listMatUnitUID.Clear();
    }

    // 리스트 갱신
    public void RefreshUnitLevelup()
    {
        // The target is only set when a unit is selected; otherwise the slot keeps whatever unit
        // it showed before.
        if (Info._selectedUnit != null)
        {
            m_uiTargetUnit.SetUnit(Info._selectedUnitUID);
        }

        // X of the first slot: the left edge of the background plus half of m_fWidth.
        float localPosX = (-1) * m_uiMaterialBg.width / 2 + m_fWidth / 2;

        // Compares against the previous count before it is overwritten below. Equal counts play no
        // sound.
        if (cntMaterialNow < Info.m_listMatUnitUID.Count)
        {
            ContainerSys.SoundContainer.single.Play("equip");
        }
        else if (cntMaterialNow > Info.m_listMatUnitUID.Count)
        {
            ContainerSys.SoundContainer.single.Play("dequip");
        }
        cntMaterialNow = Info.m_listMatUnitUID.Count;

        // Up to three materials use full spacing. Beyond that the step shrinks so the last slot
        // stays where the third would be. With five materials, delta is 190 - 190*2/4 = 95, and
        // the last slot sits 4*95 = 380 from the first, the same as 2*190.
        float delta = m_fWidth;
        if (cntMaterialNow > 3)
        {
            delta = m_fWidth - m_fWidth * (cntMaterialNow - 3) / (cntMaterialNow - 1);
        }

        for (int i = 0; i < Info.nMaxLevelupMaterial; ++i)
        {
            // Positions past the chosen count get -1, which marks an empty slot.
            var uid = (i < Info.m_listMatUnitUID.Count) ? Info.m_listMatUnitUID[i] : -1;
            // SetUnit runs only when the UID differs, so unchanged slots are not rebuilt. A newly
            // filled slot is also set back to full alpha.
            if (m_materialList[i].GetUnitUID() != uid)
            {
                m_materialList[i].SetUnit(uid);
                if (uid != -1)
                {
                    m_materialList[i].GetComponent<UIWidget>().alpha = 1f;
                }
            }


            // Only a slot that is becoming visible replays the "clickenter" effect. Disabling and
            // re-enabling the creator component restarts it.
            if (uid != -1 && !m_materialList[i].gameObject.activeSelf)
            {
                EffectSys.EffGUICreator effcreator = m_materialList[i].GetComponent<EffectSys.EffGUICreator>();
                if (effcreator)
                {
                    effcreator.eff_name = "clickenter";
                    effcreator.enabled = false;
                    effcreator.enabled = true;
                }
                m_materialList[i].gameObject.SetActive(true);
            }
            else if (uid == -1 && m_materialList[i].gameObject.activeSelf)
            {
                m_materialList[i].gameObject.SetActive(false);
            }

            // Hidden slots keep their last position; only visible ones are laid out again.
            if (m_materialList[i].gameObject.activeSelf)
            {
                m_materialList[i].transform.localPosition = new Vector3(localPosX + (delta * i), m_uiMaterialBg.transform.localPosition.y, 0);
            }
        }

        // Shows the label followed by the current count and the cap, such as "3/5".
        m_uiMaterialCnt.text = Strings.GetSTR("UI0311") + " " + Info.m_listMatUnitUID.Count.ToString() + "/" + Info.nMaxLevelupMaterial.ToString();

        if (Info.m_listMatUnitUID.Count > 0)
        {
            if (m_uiEmpty.gameObject.activeSelf)
            {
                m_uiEmpty.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!m_uiEmpty.gameObject.activeSelf)
            {
                m_uiEmpty.gameObject.SetActive(true);
            }
        }

        RefreshGainExp();

        // Sized to match the five slots. Entries past the material count stay null.
        Transform[] trUnitArray = new Transform[5];
        for (int i = 0; i < Info.m_listMatUnitUID.Count; ++i)
        {
            trUnitArray[i] = m_materialList[i].transform;
        }
        frmAbtUp.SetupMultiShot(m_uiTargetUnit.transform, trUnitArray);
    }

    /// <summary>
    /// Previews the outcome of feeding the current materials. It stops without changing the display
    /// if the target UID has no unit info or its unit ID has no table entry. Materials without unit
    /// info are skipped and count toward neither the gain nor the gold cost.
    /// </summary>
    private void RefreshGainExp()
    {
        JClass.JUnitInfo jInfo = new JClass.JUnitInfo();
        if (!Info.UnitGetInfo(m_uiTargetUnit.GetUnitUID(), out jInfo))
        {
            return;
        }

        List<short> listUnitID = new List<short>();
        foreach (long matUid in Info.m_listMatUnitUID)
        {
            JClass.JUnitInfo jmpInfo = new JClass.JUnitInfo();
            if (!Info.UnitGetInfo(matUid, out jmpInfo))
            {
                continue;
            }
            listUnitID.Add(jmpInfo.m_sUnitID);
        }

        JDict.JDictUnitInfo dict = JData.GetUnitInfo((short)jInfo.m_sUnitID);
        if (dict == null)
        {
            return;
        }

        int nGainExp = JData.Unit.GetUnitGainExp(dict.m_sUnitID, listUnitID);
        int nCurLevel = JData.UnitGetLevel(jInfo.m_nUnitUID);
        // Each m_dicUnitRequireLevel entry is used as the cumulative experience at which that
        // level ends, so the current level spans from the previous entry to this one. For example,
        // with entries of 100 for level 1 and 250 for level 2, a level 2 unit with 180 experience
        // has start 100, span 150 and progress 80, giving a fill of about 0.53.
        int nStartExp = nCurLevel > 1 ? JData.Settings.m_dicUnitRequireLevel[nCurLevel - 1].m_nRequireExp : 0;
        int nMaxExp = JData.Settings.m_dicUnitRequireLevel[nCurLevel].m_nRequireExp - nStartExp;
        int nLevelExpCur = (int)jInfo.m_nUnitExp - nStartExp;
        m_uiExpCur.fillAmount = (float )nLevelExpCur / (float)nMaxExp;
        // The gain bar shows progress after the gain within the current level. It is capped at a
        // full bar even if the gain would cross into further levels.
        m_uiExpGain.fillAmount = Mathf.Min((float)(nLevelExpCur + nGainExp) / nMaxExp, 1.0f);

        int nFinalExp = (int)jInfo.m_nUnitExp + nGainExp;
        // The final level comes from the total experience after the gain. Its in-level progress
        // uses the same start and span rule as the current level.
        int nFinalLevel = JData.UnitGetLevel((short)jInfo.m_sUnitID, nFinalExp);
        int nFinalStartExp = nFinalLevel > 1 ? JData.Settings.m_dicUnitRequireLevel[nFinalLevel - 1].m_nRequireExp : 0;
        int nFinalLevelExp = nFinalExp - nFinalStartExp;
        int nFinalLevelMaxExp = JData.Settings.m_dicUnitRequireLevel[nFinalLevel].m_nRequireExp - nFinalStartExp;
        
        int nGradeMaxLevel = JData.Unit.GetMaxUnitLv(dict.m_byGrade);

        // A zero span shows "MAX" in place of the denominator.
        m_uiExpNowLabel.text = nLevelExpCur.ToString() + " / " + (nMaxExp > 0 ? nMaxExp.ToString() : "MAX");
        m_uiExpGainLabel.text = nGainExp.ToString();

        // Turns red once the predicted level reaches the grade's maximum level. In that case the
        // experience line shows "MAX" instead of the next threshold.
        string colorText = (nFinalLevel >= nGradeMaxLevel) ? "[ff0000]" : "[898FFF]";
        string resultText = string.Empty + colorText + Strings.GetSTR("UI0269") + " " + nFinalLevel.ToString() + " / " + nGradeMaxLevel.ToString()
            + "\n" + Strings.GetSTR("UI0272") + " " + nFinalLevelExp.ToString() + " / " + (nFinalLevel < nGradeMaxLevel ? nFinalLevelMaxExp.ToString() : "MAX");

        m_uiResultLabel.text = resultText;

        // The gold cost depends on the current level and on the number of materials that had unit
        // info.
        int nNeedGold = JData.Settings.GetUnitGainExpUseGold(nCurLevel, listUnitID.Count);
        this.m_uiGoldneed.text = Strings.GetSTR("UI0207") + " " + nNeedGold + "G";
    }

    // 리스트 상태값 변경
    public void ChangeState(FramePartySlot.EState eNewState)
    {
        // Applies one slot state to the inventory list, the target slot and all five material
        // slots, whether or not they are visible.
        m_unitInvenList.SetState(eNewState);
        m_uiTargetUnit.slotState = eNewState;

        for (int i = 0; i < m_materialList.Length; ++i)
        {
            m_materialList[i].slotState = eNewState;
        }
    }
}
