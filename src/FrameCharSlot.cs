/*
 * Builds and updates one character's battle HUD slot from a UnitBattle on the given GameObject.
 * Refresh binds the HP gauge, element icon, face texture and both skill buttons. It places the
 * slot in a row by the unit's position among the world's friendly units, skipping null entries and
 * units joined from outside. Update then polls the unit each frame. It turns the slot grey once on
 * death, replays the hit shake when the unit raises uiHit, and switches the skill buttons'
 * colliders by the value of buffVal entry 14. It pushes HP-rate changes to the gauge. The grey,
 * enabled_skill and rateHP fields cache the last applied state so each change is applied only
 * once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FrameCharSlot : Frame
{
    public float fCharSlotPosY;

    public UISprite uiElemType;

    public UIPlane uiHPGauge;

    public FrameSkill uiActSkillBtn1;

    public FrameSkill uiActSkillBtn2;

    private TweenColor tcHit;

    private TweenPosition tpHit;

    private bool grey;

    private UnitSys.UnitBattle unit;

    /// <summary>
    /// Starts true to match the buttons' initial collider state; Update writes colliders only when
    /// the computed value differs from this cache.
    /// </summary>
    private bool enabled_skill = true;

    /// <summary>
    /// Last HP rate sent to the gauge; starting at 1 matches the full gauge that Refresh sets.
    /// </summary>
    private float rateHP = 1f;

    public FrameCharSlot()
    {
    }

    public override void Refresh(GameObject obj)
    {
        if (obj != null)
        {
            this.uiHPGauge = Any.GetChild<UIPlane>(base.transform, "uiHPGauge");
            this.uiHPGauge.fill_amount = 1f;
            this.tcHit = this.uiHPGauge.GetComponent<TweenColor>();
            this.unit = obj.GetComponent<UnitSys.UnitBattle>();
            if (!(this.unit == null))
            {
                base.name = this.unit.name;
                this.uiElemType = Any.GetChild<UISprite>(base.transform, "uiElemType");
                JDict.JAttrStone stone = new JDict.JAttrStone(this.unit.infoDicUnit.m_eAttribute);
                this.uiElemType.spriteName = stone.spriteName;
                UITexture child = Any.GetChild<UITexture>(base.transform, "txCharFace");
                this.tpHit = child.GetComponent<TweenPosition>();
                child.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                child.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(this.unit.infoDicUnit.m_strIcon);
                List<UnitSys.UnitBattle> list = new List<UnitSys.UnitBattle>();
                foreach (UnitSys.UnitBattle battle in WorldSys.World.single.listFriendly)
                {
                    if ((battle == null) || battle.joinFromExtern)
                    {
                        continue;
                    }
                    list.Add(battle);
                }
                // Units are placed right to left, 310 units apart. Index 0 gives nPos 4, so x =
                // 620; index 4 gives nPos 0, so x = -620. A unit not found in the list gets
                // IndexOf -1, which gives x = 930.
                int nPos = 4 - list.IndexOf(this.unit);
                base.transform.localPosition = new Vector3((float) ((nPos * 310) - 620), -320f, 0f);
                this.uiActSkillBtn1.SetSkillSlot(1, this.unit);
                this.uiActSkillBtn2.SetSkillSlot(2, this.unit);
            }
        }
    }

    public void Update()
    {
        if (!(this.unit == null))
        {
            // Every state at or after Die counts as dead. The grey flag makes the face swap,
            // element hide and skill-button shutdown happen once, and the early return stops all
            // further HUD updates for this unit.
            if (this.unit.state >= UnitSys.UnitBattle.State.Die)
            {
                if (!this.grey)
                {
                    this.grey = true;
                    UITexture child = Any.GetChild<UITexture>(base.transform, "txCharFace");
                    child.material = new Material(ContainerSys.UITexContainer.single.shaderGrey);
                    child.mainTexture = ContainerSys.UITexContainer.single.GetTex(this.unit.infoDicUnit.m_strIcon);
                    this.uiElemType.gameObject.SetActive(false);
                    this.uiActSkillBtn1.UnitDie();
                    this.uiActSkillBtn2.UnitDie();
                    this.uiHPGauge.SetFillAmount(0f);
                }
                return;
            }
            else if (this.unit.uiHit)
            {
                // uiHit is a one-shot flag raised on the unit and cleared here, so each hit plays
                // the shake once. The gauge color event needs an active object, because a
                // coroutine cannot start on an inactive hierarchy.
                this.unit.uiHit = false;
                this.tpHit.ResetToBeginning();
                this.tpHit.PlayForward();
                if (this.uiHPGauge.gameObject.activeInHierarchy)
                {
                    base.StartCoroutine(this.uiHPGauge.StartColorEvent(new Color(0.5f, 0f, 0f, 0.5f), new Color(0f, 0.5f, 0f, 0.5f), 0.5f, UIPlane.FadeAlg.Inc));
                }
            }
            bool bEnableSkill = true;
            // Any positive value in buffVal entry 14 disables both skill buttons' colliders.
            if (this.unit.buffVal[14] > 0f)
            {
                bEnableSkill = false;
            }
            if (this.enabled_skill != bEnableSkill)
            {
                this.enabled_skill = bEnableSkill;
                this.uiActSkillBtn1.collider.enabled = this.enabled_skill;
                this.uiActSkillBtn2.collider.enabled = this.enabled_skill;
            }
            float fRate = this.unit.GetHPRate();
            if (this.rateHP != fRate)
            {
                this.rateHP = fRate;
                this.uiHPGauge.SetFillAmount(this.rateHP);
            }
        }
    }

    public void HideHPGauge()
    {
        if (this.uiHPGauge.gameObject.activeInHierarchy)
        {
            // Fades the gauge to zero alpha over 0.5 seconds and then sets do_not_create_event.
            // This runs only while the gauge is active in the hierarchy; otherwise the call does
            // nothing.
            base.StartCoroutine(this.uiHPGauge.StartColorEvent(new Color(0f, 0.5f, 0f, 0.5f), new Color(0f, 0.5f, 0f, 0f), 0.5f, UIPlane.FadeAlg.Lin));
            this.uiHPGauge.do_not_create_event = true;
        }
    }
}
