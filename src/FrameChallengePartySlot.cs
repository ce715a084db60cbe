/*
 * Wraps a FramePartySlot with the extra display a challenge party needs: two skill-charge counters
 * with icons, an HP gauge, a death marker and an optional inner frame. The serialized bLineUp flag
 * picks which child slot Awake binds, "FrameLineupSlot" or "FramePartySlot". It also picks the
 * click message key that Init registers. Awake resolves every child by name, so Init and SetUnit
 * depend on Awake having run first. SetUnit stores the unit UID and forwards it to the inner slot,
 * shows or hides the info panel, and loads skill icons from the unit and skill dictionaries.
 * Battle code then drives the charge counts, HP and death marker.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FrameChallengePartySlot : Frame
{
    /// <summary>
    /// Must be set before Awake, since Awake reads it to choose which child slot to bind.
    /// </summary>
    public bool bLineUp;

    private UILabel m_uiSkillChargeLv_1;

    private UILabel m_uiSkillChargeLv_2;

    private UITexture m_uiSkillIcon_1;

    private UITexture m_uiSkillIcon_2;

    private UISprite m_uiHp;

    private UIButtonMessage m_uiMsg;

    private FramePartySlot m_frameSlot;

    private GameObject m_objInfo;

    private GameObject m_objSkillInfo;

    private GameObject m_objDeath;

    private GameObject m_objInnerFrame;

    private GameObject m_objGrade;

    private GameObject m_objUpgrade;

    private GameObject m_objLv;

    /// <summary>
    /// -1 means no unit is assigned; SetUnit uses the same value to hide the info panel.
    /// </summary>
    private long m_nUnitUID;

    public FrameChallengePartySlot()
    {
        this.m_nUnitUID = -1;
    }

    private void Awake()
    {
        if (this.bLineUp)
        {
            this.m_frameSlot = Any.GetChild<FramePartySlot>(base.transform, "FrameLineupSlot");
        }
        else
        {
            this.m_frameSlot = Any.GetChild<FramePartySlot>(base.transform, "FramePartySlot");
        }
        // These FindChild(...).gameObject lookups assume the named children exist; only
        // "innerframe" is checked for absence.
        this.m_objGrade = this.m_frameSlot.transform.FindChild("grade").gameObject;
        this.m_objUpgrade = this.m_frameSlot.transform.FindChild("upgrade").gameObject;
        this.m_objLv = this.m_frameSlot.transform.FindChild("level").gameObject;
        this.m_objInfo = base.transform.FindChild("Info").gameObject;
        this.m_objSkillInfo = this.m_objInfo.transform.FindChild("SkillInfo").gameObject;
        Transform parent = this.m_objSkillInfo.transform.FindChild("Skill1");
        this.m_uiSkillChargeLv_1 = Any.GetChild<UILabel>(parent, "LabelChargeLv");
        // Charge labels start at "0" and the HP gauge starts full until SetSkillCharge and SetHP
        // are called.
        this.m_uiSkillChargeLv_1.text = "0";
        this.m_uiSkillIcon_1 = Any.GetChild<UITexture>(parent, "SpChargeLv");
        parent = this.m_objSkillInfo.transform.FindChild("Skill2");
        this.m_uiSkillChargeLv_2 = Any.GetChild<UILabel>(parent, "LabelChargeLv");
        this.m_uiSkillChargeLv_2.text = "0";
        this.m_uiSkillIcon_2 = Any.GetChild<UITexture>(parent, "SpChargeLv");
        parent = this.m_objInfo.transform.FindChild("hp");
        this.m_uiHp = Any.GetChild<UISprite>(parent, "Gauge");
        this.m_uiHp.fillAmount = 1f;
        this.m_objDeath = base.transform.FindChild("Death").gameObject;
        parent = base.transform.FindChild("innerframe");
        if (parent)
        {
            this.m_objInnerFrame = parent.gameObject;
        }
        this.m_uiMsg = base.transform.GetComponent<UIButtonMessage>();
    }

    private void Start()
    {
        if (!this.bLineUp)
        {
            // For inventory slots, the inner slot gets its own UIDragScrollView that points at
            // this object's scroll view, so drags that start on the inner slot still scroll the
            // list. This requires a UIDragScrollView on this object.
            UIScrollView scrollView = base.GetComponent<UIDragScrollView>().scrollView;
            this.m_frameSlot.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
        }
    }

    private void SetVisible(bool bVisible)
    {
        this.m_objInfo.SetActive(bVisible);
        // innerframe is optional in Awake, so it is toggled only when present.
        if (this.m_objInnerFrame != null)
        {
            this.m_objInnerFrame.SetActive(bVisible);
        }
    }

    /// <summary>
    /// Sets the inner slot's lineup or inventory flag and registers a click message carrying the
    /// slot index as its only float value. For example, index 3 in lineup mode sends
    /// "lineup_slot_clicked" with {3}.
    /// </summary>
    public void Init(int idx, long nUnitUID)
    {
        this.m_nUnitUID = nUnitUID;
        this.m_frameSlot.Init(idx, nUnitUID);
        string msg = string.Empty;
        if (this.bLineUp)
        {
            this.m_frameSlot.m_bIsLineup = true;
            msg = "lineup_slot_clicked";
        }
        else
        {
            this.m_frameSlot.m_bIsInven = true;
            msg = "inven_slot_clicked";
        }
        float[] numArray2 = new float[] { (float) idx };
        if (this.m_uiMsg != null)
        {
            this.m_uiMsg.SetEventKey(msg, null, numArray2);
        }
    }

    public void SetUnit(long nNewUnitUID)
    {
        this.m_nUnitUID = nNewUnitUID;
        this.m_frameSlot.SetUnit(nNewUnitUID);
        // An empty slot (-1) hides the info panel and death marker. RefreshUnitChallengeInfo then
        // finds no unit and leaves the skill icons untouched.
        this.SetVisible(nNewUnitUID != -1);
        this.RefreshUnitChallengeInfo();
        if (nNewUnitUID == -1L)
        {
            this.m_objDeath.SetActive(false);
        }
    }

    /// <summary>
    /// Loads both skill icons for the unit's attribute. Any failed lookup for the unit, dictionary
    /// entry or skill leaves the earlier icon in place.
    /// </summary>
    private void RefreshUnitChallengeInfo()
    {
        JClass.JUnitInfo info;
        if (Info.UnitGetInfo(this.m_nUnitUID, out info))
        {
            JDict.JDictUnitInfo dictInfo = JData.GetUnitInfo((short) info.m_sUnitID);
            if (dictInfo != null)
            {
                JDict.JDictSkillInfo skillInfo = JData.GetSkillInfo(dictInfo.m_strSkillID1);
                if (skillInfo != null)
                {
                    Texture texture = ContainerSys.UITexContainer.single.GetTex(skillInfo.GetStrIcon(dictInfo.m_eAttribute));
                    this.m_uiSkillIcon_1.mainTexture = texture;
                }
                skillInfo = JData.GetSkillInfo(dictInfo.m_strSkillID2);
                if (skillInfo != null)
                {
                    Texture texture2 = ContainerSys.UITexContainer.single.GetTex(skillInfo.GetStrIcon(dictInfo.m_eAttribute));
                    this.m_uiSkillIcon_2.mainTexture = texture2;
                }
            }
        }
    }

    public void SetDummy(JDict.JDictUnitInfo jDict)
    {
        this.m_frameSlot.SetDummy(jDict);
    }

    public FramePartySlot.EState slotState
    {
        set
        {
            this.m_frameSlot.slotState = value;
        }
    }

    public void SetSkillCharge(byte bySkill_1, byte bySkill_2)
    {
        if (this.m_uiSkillChargeLv_1 != null)
        {
            this.m_uiSkillChargeLv_1.text = bySkill_1.ToString();
        }
        if (this.m_uiSkillChargeLv_2 != null)
        {
            this.m_uiSkillChargeLv_2.text = bySkill_2.ToString();
        }
    }

    /// <summary>
    /// hp is a fill fraction from 0 to 1. The death marker is changed only when bShowDeath is true,
    /// and only an exact 0 shows it. A value such as 0.001 hides it.
    /// </summary>
    public void SetHP(float hp, bool bShowDeath = false)
    {
        if (this.m_uiHp != null)
        {
            this.m_uiHp.fillAmount = hp;
        }
        if (bShowDeath && (this.m_objDeath != null))
        {
            this.m_objDeath.SetActive(hp == 0f);
        }
    }

    public float GetHP()
    {
        return this.m_uiHp.fillAmount;
    }

    public void PlayEffect(string eff_name)
    {
        if (this.m_frameSlot != null)
        {
            EffectSys.EffGUICreator effCreator = this.m_frameSlot.GetComponent<EffectSys.EffGUICreator>();
            if (effCreator)
            {
                effCreator.eff_name = eff_name;
                // Disabling and re-enabling the creator restarts it, so the new effect name takes
                // effect even when the component was already enabled.
                effCreator.enabled = false;
                effCreator.enabled = true;
            }
        }
    }

    public void ShowDeath(bool bShow)
    {
        if (this.m_objDeath != null)
        {
            this.m_objDeath.SetActive(bShow);
        }
    }

    /// <summary>
    /// Swaps the skill-charge panel with the grade, upgrade and level labels. Nothing changes while
    /// the HP gauge reads exactly 0, so a dead unit keeps its current layout.
    /// </summary>
    public void ToggleSkillCharge(bool bShow)
    {
        if ((this.m_objSkillInfo != null) && (this.GetHP() != 0f))
        {
            this.m_objSkillInfo.SetActive(bShow);
            this.m_objGrade.SetActive(!bShow);
            this.m_objUpgrade.SetActive(!bShow);
            this.m_objLv.SetActive(!bShow);
        }
    }

    public long GetUnitUID()
    {
        return this.m_nUnitUID;
    }

    public FramePartySlot GetPartySlot()
    {
        return this.m_frameSlot;
    }
}
