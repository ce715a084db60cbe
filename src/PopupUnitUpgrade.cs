/*
 * Runs the unit upgrade popup. The player's selected unit sits in a target slot, and a second unit
 * picked from an embedded inventory list, filtered for upgrades, sits in a material slot. The page
 * shows the success odds, the gold cost and a before/after stat preview. Awake builds the list and
 * both slots once and binds their transforms to the FrameWaitAbilityUp on the same object. OnFocus
 * then refreshes the list, redraws through RefreshUnitUpgrade and pushes the upgrade state to
 * every slot. Both selections live in shared Info fields rather than here, and closing the page
 * clears the material UID.
 */
using UnityEngine;
using JClass;
using EffectSys;

public class PopupUnitUpgrade : GUIPage
{
    private FramePartySlot m_uiTargetUnit;  // 대상
    private FramePartySlot m_uiMaterialUnit;    // 재료

    public FrameWaitAbilityUp frmAbtUp;

    private UnitInvenList m_unitInvenList;
    private UILabel m_uiInfo;
    private UILabel m_uiGoldneed;
    private UILabel m_uiStaticInfo;
    private Transform m_uiIncreaseInfo;
    private UILabel m_uiHpVal;
    private UILabel m_uiAtkVal;


    // 합성 버튼 활성화 제어..


    public UIButtonMessage btnUpg;


    /// <summary>
    /// Material UID seen by the last RefreshUnitUpgrade. It starts at -1, so a first refresh with
    /// no material plays no sound, and only a change from this value triggers the equip or dequip
    /// feedback.
    /// </summary>
    private long uidPrev = -1;


    void Awake()
    {
        // UnitInvenList
        m_unitInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
        m_unitInvenList.transform.parent = transform;
        m_unitInvenList.transform.localScale = new Vector3(1f, 1f, 1f);
        m_unitInvenList.transform.localPosition = new Vector3(330f, -35f, 0f);

        m_unitInvenList.eFilter = UnitInvenList.EFilterType.eUpgrade;
        m_unitInvenList.m_bHideEmpty = true;
        m_unitInvenList.activeSortButton = true;


        Transform tUpgList = transform.FindChild("UpgradeList");
        m_uiInfo = Any.GetChild<UILabel>(tUpgList, "InfoLabel");
        m_uiGoldneed = Any.GetChild<UILabel>(tUpgList, "needgold");
        btnUpg = Any.GetChild<UIButtonMessage>(tUpgList, "btnUpgrade");
        m_uiStaticInfo = Any.GetChild<UILabel>(tUpgList, "InfoStatic");
        m_uiIncreaseInfo = tUpgList.FindChild("InfoIncrease");
        m_uiHpVal = Any.GetChild<UILabel>(m_uiIncreaseInfo, "HPVal");
        m_uiAtkVal = Any.GetChild<UILabel>(m_uiIncreaseInfo, "AtkVal");

        // 대상
        m_uiTargetUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiTargetUnit.transform.parent = tUpgList.transform;
        m_uiTargetUnit.transform.localScale = new Vector3(1f, 1f, 1f);
        m_uiTargetUnit.transform.localPosition = new Vector3(-150f, 140f, 0f);
        m_uiTargetUnit.name = "target";
        // 합성결과창에서 대표이미지 터치해도 팝업안뜨게
        m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

        // 재료
        m_uiMaterialUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
        m_uiMaterialUnit.transform.parent = tUpgList.transform;
        m_uiMaterialUnit.transform.localScale = new Vector3(1f, 1f, 1f);
        m_uiMaterialUnit.transform.localPosition = new Vector3(150f, 140f, 0f);
        m_uiMaterialUnit.name = "material";

        Info.puUnitUpg = this;

        frmAbtUp = GetComponent<FrameWaitAbilityUp>();
        // This must run after both slots exist, because the combine frame is bound to their
        // transforms.
        frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitUpg, m_uiTargetUnit.transform, m_uiMaterialUnit.transform);
    }

    public override void OnFocus()
    {
        base.OnFocus();

        m_unitInvenList.RefreshUnitInven();
        RefreshUnitUpgrade();
        ChangeState(FramePartySlot.EState.eUnitUpgrade);
    }

    public override void OnClose()
    {
        base.OnClose();
        // Clearing the material UID means the next OnFocus starts with an empty material slot. The
        // target comes from Info._selectedUnit and is kept.
        ResetSelect();
    }

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();

        // Once directing ends, only the material slot is redrawn from the shared UID. The target
        // slot, the labels and the stat panel keep their content.
        m_uiMaterialUnit.SetUnit(Info.m_nMatUnitUID);
    }


    public void ResetSelect()
    {
        // 대상 유닛은 _selectedUnit 에 있기 때문에 일단 업그레이드 팝업을 껐다 켰다 하는걸로 리셋

        Info.m_nMatUnitUID = -1;
    }


    /// <summary>
    /// Redraws both slots, the odds label, the gold label and the stat panel from Info's selected
    /// and material UIDs. It also plays equip or dequip feedback whenever the material UID differs
    /// from uidPrev.
    /// </summary>
    public void RefreshUnitUpgrade()
    {
        // True only on a call where the material UID has just changed to a unit. A repeat call
        // with the same material leaves it false, so the static info panel is shown instead of the
        // stat preview.
        bool bMaterial = false;

        // With no selected unit, the target slot is not redrawn and keeps its last content.
        if (Info._selectedUnit != null)
        {
            m_uiTargetUnit.SetUnit(Info._selectedUnitUID);
        }


        m_uiMaterialUnit.SetUnit(Info.m_nMatUnitUID);


        m_uiInfo.text = GetInfoString();



        if (uidPrev != Info.m_nMatUnitUID)
        {
            if (Info.m_nMatUnitUID != -1)
            {
                ContainerSys.SoundContainer.single.Play("equip");

                var effGUICreator = m_uiMaterialUnit.GetComponent<EffGUICreator>();
                if (effGUICreator)
                {
                    effGUICreator.eff_name = "clickbuff";
                    // Disabling and then re-enabling the component runs its enable path again, so
                    // the click effect replays even when the component was already enabled.
                    effGUICreator.enabled = false;
                    effGUICreator.enabled = true;
                }

                bMaterial = true;
            }
            else
            {
                ContainerSys.SoundContainer.single.Play("dequip");
            }

            uidPrev = Info.m_nMatUnitUID;
        }


        JDict.JDictUnitInfo jUnitTemplet;
        JUnitInfo jUnitInfo = new JUnitInfo();
        int goldneed = 0;


        // Gold and stats are refreshed only when the selected UID is found in the account;
        // otherwise the labels keep their previous text.
        if (Info.UnitGetInfo(Info._selectedUnitUID, out jUnitInfo) == true)
        {

            if ((jUnitTemplet = JData.GetUnitInfo((short)jUnitInfo.m_sUnitID)) != null)
            {
                // The cost depends on the template grade and the unit's current upgrade level, so
                // it is the price of the next step.
                goldneed = JData.Unit.GetUnitUpgradeUseGold(jUnitTemplet.m_byGrade, (byte)jUnitInfo.m_byUpgLv);

                if (bMaterial == true)
                {
                    m_uiStaticInfo.gameObject.SetActive(false);
                    m_uiIncreaseInfo.gameObject.SetActive(true);

                    // The level comes from grade and experience and is held fixed for both
                    // lookups, so the preview shows only the effect of one more upgrade level on
                    // attack and HP.
                    int level = JData.UnitGetLevel(jUnitTemplet.m_byGrade, jUnitInfo.m_nUnitExp);
                    int atkCur = JData.Unit.GetUnitAtkPow(jUnitTemplet.m_sUnitID, (byte)jUnitInfo.m_byUpgLv, (byte)level);
                    int atkNext = JData.Unit.GetUnitAtkPow(jUnitTemplet.m_sUnitID, (byte)(jUnitInfo.m_byUpgLv + 1), (byte)level);

                    // NGUI colour tags show the current value in one colour and the next-level
                    // value in green, e.g. "[ffcc77]120 ▶ [00ff00]135".
                    m_uiAtkVal.text = "[ffcc77]" + atkCur.ToString() + " ▶ [00ff00]" + atkNext.ToString();

                    int hpCur = JData.Unit.GetUnitHP(jUnitTemplet.m_sUnitID, (byte)jUnitInfo.m_byUpgLv, (byte)level);
                    int hpNext = JData.Unit.GetUnitHP(jUnitTemplet.m_sUnitID, (byte)(jUnitInfo.m_byUpgLv + 1), (byte)level);

                    m_uiHpVal.text = "[ffcc77]" + hpCur.ToString() + " ▶ [00ff00]" + hpNext.ToString();
                }
                else
                {
                    m_uiStaticInfo.gameObject.SetActive(true);
                    m_uiIncreaseInfo.gameObject.SetActive(false);
                }

            }

            // If the template lookup fails, goldneed stays 0 and the label shows a cost of 0G.
            m_uiGoldneed.text = Strings.GetSTR("UI0207") + " " + goldneed.ToString() + "G";


        }







    }

    /// <summary>
    /// Builds the odds line: the success chance and the accumulated fail bonus, each as a
    /// percentage. Both stay 0 when the target lookup fails, and the chance stays 0 when no
    /// material is found.
    /// </summary>
    public string GetInfoString()
    {
        float fSuccessProb = 0.0f;

        float fUpgFailBonus = 0.0f;

        JUnitInfo jTargetUnit = new JUnitInfo();
        if (Info.UnitGetInfo(Info._selectedUnitUID, out jTargetUnit))
        {
            JUnitInfo jMaterialUnit = new JUnitInfo();
            if (Info.UnitGetInfo(Info.m_nMatUnitUID, out jMaterialUnit) == true)
            {
                JData.Unit.GetUnitUpgradeProb((short)jTargetUnit.m_sUnitID, (short)jMaterialUnit.m_sUnitID, jTargetUnit.m_fUpgFailBonus, ref fSuccessProb);

                // The bonus is subtracted from the returned probability, floored at 0, and shown
                // separately. For example, 0.45 returned with a bonus of 0.05 gives 0.40, which
                // displays as 40 and 5 because the ##0.# format drops a zero decimal.
                fSuccessProb = Mathf.Max(fSuccessProb - jTargetUnit.m_fUpgFailBonus, 0.0f);
            }

            fUpgFailBonus = jTargetUnit.m_fUpgFailBonus;
        }
        string strPartInfo = "[ffff00]" + Strings.GetSTR("UI0059") + " " + (fSuccessProb * 100.0f).ToString("##0.#") + "%[-] [00ff00]+ " + Strings.GetSTR("UI0060") + " " + (fUpgFailBonus * 100.0f).ToString("##0.#") + "%[-]";

        return strPartInfo;
    }



    /// <summary>
    /// Keeps the inventory list and both slots in the same slot state; OnFocus calls it with
    /// eUnitUpgrade.
    /// </summary>
    public void ChangeState(FramePartySlot.EState eNewState)
    {
        m_unitInvenList.SetState(eNewState);
        m_uiTargetUnit.slotState = eNewState;
        m_uiMaterialUnit.slotState = eNewState;
    }



}
