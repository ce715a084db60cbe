/*
 * Shows one unit in the costume screen's unit picker. A slot is bound either by an owned unit's
 * UID (unitUID) or by a unit's resource initial (resInitial, which maps to a unit ID). Both paths
 * go through SetUnitID, which loads the face, grade, class icon and attribute color, and writes
 * the unit ID and UID into the slot's UIButtonMessage values. RefreshSlot then shows the selection
 * highlight, based on Info._selectedCosUnitUID, and the level and upgrade labels from the owned
 * unit's data. Awake must run first, because it allocates the message's two-value array that the
 * setters fill.
 */
using JClass;
using JDict;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FrameCosUnitSlot : Frame
{
    [HideInInspector]
    public bool m_bSelectMode;

    private string m_strResInitial;

    private long m_nUnitUID;

    private short m_sUnitID;

    private UITexture uiClass;

    private UISprite uiAttribute;

    private GUIGradeSprite uiGrade;

    private UITexture uiFace;

    private UILabel uiLevel;

    private UILabel uiUpgrade;

    private UISprite uiSelected;

    [HideInInspector]
    public UIButtonMessage uiMessage;

    public FrameCosUnitSlot()
    {
        this.m_strResInitial =  "-1";
        this.m_nUnitUID = -1;
        this.m_sUnitID = -1;
    }

    public void Awake()
    {
        this.uiClass = Any.GetChild<UITexture>(base.transform, "class");
        this.uiAttribute = Any.GetChild<UISprite>(base.transform, "background");
        this.uiGrade = Any.GetChild<GUIGradeSprite>(base.transform, "grade");
        this.uiFace = Any.GetChild<UITexture>(base.transform, "face");
        this.uiLevel = Any.GetChild<UILabel>(base.transform, "level");
        this.uiUpgrade = Any.GetChild<UILabel>(base.transform, "upgrade");
        this.uiSelected = Any.GetChild<UISprite>(base.transform, "selected");
        this.uiMessage = base.GetComponent<UIButtonMessage>();
        this.uiMessage.vals =  new float[2];
        this.uiMessage.vals[0] = -1f;
        // vals[0] holds the unit ID and vals[1] the unit UID; -1 in either means unset.
        this.uiMessage.vals[1] = -1f;
    }

    /// <summary>
    /// Stacks the parts above the parent: the attribute background at the parent's depth, the slot
    /// widget at +1, the face at +2, the level, upgrade and grade at +3, and the class icon on top
    /// at +4.
    /// </summary>
    public void SetDepth(int nParentDepth)
    {
        base.GetComponent<UIWidget>().depth = nParentDepth + 1;
        this.uiAttribute.depth = nParentDepth;
        this.uiFace.depth = nParentDepth + 2;
        this.uiClass.depth = nParentDepth + 4;
        this.uiLevel.depth = nParentDepth + 3;
        this.uiUpgrade.depth = nParentDepth + 3;
        if (this.uiGrade)
        {
            this.uiGrade.GetComponent<UIWidget>().depth = nParentDepth + 3;
        }
    }

    public long unitUID
    {
        get
        {
            return this.m_nUnitUID;
        }
        set
        {
            this.SetUnitUID(value);
            this.RefreshSlot();
        }
    }

    public string resInitial
    {
        get
        {
            return this.m_strResInitial;
        }
        set
        {
            // The initial is lowercased before lookup, and the first ID in the matching list is
            // used. When no entry exists, -1 is passed, which SetUnitID ignores, so the slot keeps
            // its earlier unit.
            short sUnitID = -1;
            List<short> listUnitID = new List<short>();
            if (JData.Unit.m_dicInitialUnit.TryGetValue(value.ToLower(), out listUnitID) && (listUnitID.Count > 0))
            {
                sUnitID = listUnitID[0];
            }
            this.SetUnitID(sUnitID);
            this.RefreshSlot();
        }
    }

    private void SetUnitUID(long nNewUnitUID)
    {
        // A repeated UID, or any UID while in select mode, is ignored. Setting -1 clears the
        // stored UID but leaves the unit ID and visuals unchanged.
        if ((this.m_nUnitUID != nNewUnitUID) && !this.m_bSelectMode)
        {
            this.m_nUnitUID = nNewUnitUID;
            if (this.m_nUnitUID != -1)
            {
                JClass.JUnitInfo info = new JClass.JUnitInfo();
                if (!Info.UnitGetInfo(this.m_nUnitUID, out info))
                {
                    Debug.LogError( "Invalid Unit UID! " + this.m_nUnitUID);
                }
                else
                {
                    // vals[1] is written before SetUnitID, because SetUnitID returns early when
                    // the unit ID is unchanged. That way a different UID of the same unit type
                    // still updates the message.
                    this.uiMessage.vals[1] = this.m_nUnitUID;
                    this.SetUnitID((short) info.m_sUnitID);
                }
            }
        }
    }

    private void SetUnitID(short sUnitID)
    {
        // Works only for a new, non-negative-one ID. The stored ID is updated even if the
        // dictionary lookup then fails, and in that case no visuals change.
        if ((this.m_sUnitID != sUnitID) && (sUnitID != -1))
        {
            this.m_sUnitID = sUnitID;
            JDict.JDictUnitInfo info = JData.Unit.GetUnitInfo(this.m_sUnitID);
            if (info != null)
            {
                this.uiMessage.cmds[0] = info.m_strResInitial;
                this.uiMessage.vals[0] = this.m_sUnitID;
                this.uiMessage.vals[1] = this.m_nUnitUID;
                this.uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                this.uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(info.m_strIcon);
                this.uiFace.material.mainTexture = this.uiFace.mainTexture;
                if (this.uiGrade != null)
                {
                    if (this.m_bSelectMode)
                    {
                        this.uiGrade.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.uiGrade.SetGrade(info.m_byGrade);
                    }
                }
                 // The class-icon texture name is "IconClassTiny" plus the entry in
                 // Stat.classIntial for the unit's class index.
                 string strTexName = Stat.classIntial[(int) info.m_eClass];
                Texture texture = ContainerSys.UITexContainer.single.GetTex("IconClassTiny" + strTexName);
                this.uiClass.mainTexture = texture;
                 Color32 attrColor = Color.white;
                JDict.EUnitAttr eAttribute = info.m_eAttribute;
                switch (eAttribute)
                {
                    case JDict.EUnitAttr.eRED:
                        attrColor = new Color32(0xc0, 0x40, 0x40, 0xff);
                        break;

                    case JDict.EUnitAttr.eBLUE:
                        attrColor = new  Color32(0x40, 0x40, 0xc0, 0xff);
                        break;

                    case JDict.EUnitAttr.eGREEN:
                        attrColor = new  Color32(0x40, 0xc0, 0x40, 0xff);
                        break;

                    case JDict.EUnitAttr.eBLACK:
                        attrColor = new  Color32(0x80, 0x80, 0x80, 0xff);
                        break;

                    default:
                        // eWHITE and any unlisted attribute keep the white background; only
                        // unlisted values also log an error.
                        if (eAttribute != JDict.EUnitAttr.eWHITE)
                        {
                            Debug.LogError( "Invalid Attribute!");
                        }
                        break;
                }
                this.uiAttribute.color = attrColor;
            }
        }
    }

    public void RefreshSlot()
    {
        if (this.uiSelected != null)
        {
            // The highlight shows only for a real UID equal to the selected one, so an empty slot
            // (-1) never matches a selection of -1.
            if ((Info._selectedCosUnitUID != -1L) && (this.m_nUnitUID == Info._selectedCosUnitUID))
            {
                this.uiSelected.gameObject.SetActive(true);
            }
            else if (this.uiSelected.gameObject.activeSelf)
            {
                this.uiSelected.gameObject.SetActive(false);
            }
        }
        if (!this.RefreshUnitInfo())
        {
            this.uiLevel.text = string.Empty;
            this.uiUpgrade.text = string.Empty;
        }
    }

    private bool RefreshUnitInfo()
    {
        if (this.m_nUnitUID == -1L)
        {
            return false;
        }
        if (this.uiLevel == null)
        {
            return false;
        }
        JClass.JUnitInfo info = new JClass.JUnitInfo();
        if (!Info.UnitGetInfo(this.m_nUnitUID, out info))
        {
            return false;
        }
        JDict.JDictUnitInfo dictInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo((short) info.m_sUnitID);
        if (dictInfo == null)
        {
            return false;
        }
        int nLevel = JData.UnitGetLevel(dictInfo.m_byGrade, info.m_nUnitExp);
        // The level label shows only for units flagged neither exp-only nor upgrade-only, and only
        // with a computed level above 0.
        if ((!dictInfo.m_bOnlyExp && !dictInfo.m_bOnlyUpg) && (nLevel > 0))
        {
            this.uiLevel.gameObject.SetActive(true);
            this.uiLevel.text = "Lv " + nLevel;
        }
        else
        {
            this.uiLevel.gameObject.SetActive(false);
        }
        if ((dictInfo.m_bOnlyExp || dictInfo.m_bOnlyUpg))
        {
            this.uiUpgrade.gameObject.SetActive(false);
        }
        else if (info.m_byUpgLv > 0)
        {
            this.uiUpgrade.gameObject.SetActive(true);
            this.uiUpgrade.text = "+" + info.m_byUpgLv;
        }
        else
        {
            // With upgrade level 0 the text is cleared, but the label's active state is left as it
            // was.
            this.uiUpgrade.text = string.Empty;
        }
        return true;
    }
}
