/*
 * Shows a guild raid boss in a popup: a 3D render of the monster, its name (with a difficulty tag
 * in guild raid state), attack, attack speed, its element icon, a second element icon derived from
 * that element, and up to three skill slots. Awake registers the page in Info.puGuildRaidBoss and
 * caches the widgets. SetMonRenderID then fills everything from the monster dictionary entry.
 * Opening and closing the page switch the GUI manager's top layer on and off.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildRaidBoss : GUIPage
{
    UILabel         m_uiBossName;
    UILabel         m_uiAtk;
    UILabel         m_uiAtkSpd;
    UISprite        m_uiAttr;
    UISprite        m_uiHighAttr;
    List<FrameSkillInfo> m_listSkill;

    UnitUIRender unit3D;

    void Awake()
    {
        Info.puGuildRaidBoss = this;

        Transform monInfoPanel = transform.FindChild("BossInfo");
        if (null != (UnityEngine.Object)monInfoPanel)
        {
            unit3D = Any.GetChild<UnitUIRender>(monInfoPanel.FindChild("UnitPanel"), "UnitRender");
            // 카메라가 몬스터 아래에서 위로 바라보기 때문에 각도가 반대다.
            unit3D.angleInit = -30.0f;
        }
        
        Transform monStatPanel = transform.FindChild("Stat");
        if ( null != (UnityEngine.Object)monStatPanel )
        {
            Transform monName   = monStatPanel.FindChild("BossName");
            m_uiBossName        = Any.GetChild<UILabel>(monName, "Name");
            m_uiAttr            = Any.GetChild<UISprite>(monName, "Attr");
            m_uiAtk             = Any.GetChild<UILabel>(monStatPanel, "AtkVal");
            m_uiAtkSpd          = Any.GetChild<UILabel>(monStatPanel, "SpdVal");
            m_uiHighAttr        = Any.GetChild<UISprite>(monStatPanel, "Attr");

            Transform skillInfo = monStatPanel.FindChild("SkillInfo");
            if( null != skillInfo )
            {
                // Exactly three skill slots are collected, in this order; the skill loop in
                // SetMonRenderID fills them by index.
                m_listSkill = new List<FrameSkillInfo>();
                m_listSkill.Add(Any.GetChild<FrameSkillInfo>(skillInfo, "BtnSkill1"));
                m_listSkill.Add(Any.GetChild<FrameSkillInfo>(skillInfo, "BtnSkill2"));
                m_listSkill.Add(Any.GetChild<FrameSkillInfo>(skillInfo, "BtnSkill3"));
            }
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Paired with OnClose, which passes false, so the top layer is switched on for as long as
        // this popup is open.
        GUIMgr.single.UseTopLayer(true);
    }

    public override void OnClose()
    {
        base.OnClose();
        GUIMgr.single.UseTopLayer(false);
    }

    public void SetMonRenderID(short sMonID)
    {
        JDict.JDictMonsterInfo jMonGuildBoss = JData.GetMonster(sMonID);
        // An unknown monster ID leaves the popup unchanged.
        if (null != jMonGuildBoss)
        {
            unit3D.viewMon = true;
            unit3D.infoMon = jMonGuildBoss;
            unit3D.Refresh();

            // The difficulty tag is UI0577 when Info.pgGuildRaid reports a generated raid, and
            // UI0576 otherwise. The empty check also falls back to UI0576 if UI0577 resolves to an
            // empty string.
            if (Info.m_ePVPState == PagePVPList.EState.eGuildRaid)
            {
                string strDifficulty = string.Empty;
                if (Info.pgGuildRaid != null && Info.pgGuildRaid.IsRaidGenerate())
                {
                    strDifficulty = Strings.GetSTR("UI0577");
                }
                if (string.IsNullOrEmpty(strDifficulty))
                {
                    strDifficulty = Strings.GetSTR("UI0576");
                }
                // Produces the form "Name(tag )", with a space before the closing parenthesis.
                m_uiBossName.text = jMonGuildBoss.m_strName + "(" + strDifficulty + " )";
            }
            else
            {
                m_uiBossName.text = jMonGuildBoss.m_strName;
            }

            m_uiAtk.text    = jMonGuildBoss.m_fAtkPow.ToString();
            m_uiAtkSpd.text = jMonGuildBoss.m_fAtkSpeed.ToString();
            // The sprite name is "ELM_" followed by the Stat.colFull entry at the attribute's enum
            // value.
            m_uiAttr.spriteName = "ELM_" +
                Stat.colFull[(int)jMonGuildBoss.m_eMonAttribute];

            // The second element comes from a fixed mapping: red to blue, green to red, blue to
            // green, white to black and black to white. Any other attribute keeps eNONE.
            JDict.EUnitAttr eExtraAttr = JDict.EUnitAttr.eNONE;
            if (jMonGuildBoss.m_eMonAttribute == JDict.EUnitAttr.eRED)
            {
                eExtraAttr = JDict.EUnitAttr.eBLUE;
            }
            else if (jMonGuildBoss.m_eMonAttribute == JDict.EUnitAttr.eGREEN)
            {
                eExtraAttr = JDict.EUnitAttr.eRED;
            }
            else if (jMonGuildBoss.m_eMonAttribute == JDict.EUnitAttr.eBLUE)
            {
                eExtraAttr = JDict.EUnitAttr.eGREEN;
            }
            else if (jMonGuildBoss.m_eMonAttribute == JDict.EUnitAttr.eWHITE)
            {
                eExtraAttr = JDict.EUnitAttr.eBLACK;
            }
            else if (jMonGuildBoss.m_eMonAttribute == JDict.EUnitAttr.eBLACK)
            {
                eExtraAttr = JDict.EUnitAttr.eWHITE;
            }

            if (eExtraAttr == JDict.EUnitAttr.eNONE)
            {
                // With eNONE the second element icon is hidden.
                m_uiHighAttr.gameObject.SetActive(false);
            }
            else
            {
                m_uiHighAttr.spriteName = "ELM_" + Stat.colFull[(int)eExtraAttr];
            }

            // Fills skill slots in order; every slot past the skill list is hidden. The first slot
            // with no icon is hidden and the loop stops, so later slots keep their previous state.
            for ( int i=0; i<m_listSkill.Count; ++i )
            {
                if( jMonGuildBoss.listSkillID.Count <= i )
                {
                    m_listSkill[i].gameObject.SetActive(false);
                    continue;
                }

                JDict.JDictSkillInfo skillInfo = JData.GetSkillInfo(jMonGuildBoss.listSkillID[i]);
                if( skillInfo.m_strIconName.Length == 0 )
                {
                    m_listSkill[i].gameObject.SetActive(false);
                    break;
                }
                m_listSkill[i].Refresh(skillInfo, jMonGuildBoss);
                m_listSkill[i].gameObject.SetActive(true);
            }
        }
    }
}
