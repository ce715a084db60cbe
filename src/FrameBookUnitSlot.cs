/*
 * Renders one unit entry in a book list and, when picked, pushes that unit into the book page's
 * detail view. SetUnit looks the unit ID up in the unit dictionary, stores the ID, list index and
 * attribute, and tints the face, grade and max-level icons from the slot's background color.
 * OnSelected reads those stored values and refreshes the shared PageBook from Info.pgBook: its
 * current-unit ID, grade sprite, 3D model, stat frame, title bar and story. It then tells the list
 * which slot is selected. SetUnit must run before OnSelected so the stored ID and index are valid.
 */
using JDict;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FrameBookUnitSlot : Frame
{
    private UISprite m_uiMaxLv;

    private GUIGradeSprite m_uiGrade;

    private UITexture m_uiFace;

    private short m_sUnitID;

    private int m_nIdx;

    private JDict.EUnitAttr m_eAttr;

    public FrameBookUnitSlot()
    {
    }

    /// <summary>
    /// Replays the "selected" fade tween from its start on every click. It updates the detail view
    /// only when this slot's unit differs from the list's current unit, so clicking the slot that
    /// is already shown does nothing more.
    /// </summary>
    public void OnSelected()
    {
        Transform trSelected = base.transform.FindChild("selected");
        if (trSelected)
        {
            TweenAlpha twSelected = trSelected.GetComponent<TweenAlpha>();
            twSelected.ResetToBeginning();
            twSelected.PlayForward();
        }
        if (Info.pgBook != null)
        {
            PageBook pgBook = Info.pgBook;
            // The current-unit ID is written only when the dictionary lookup succeeds.
            // RefreshSelSlot below still runs for an unknown ID, so the highlight can move even
            // though the detail panel keeps showing the previous unit.
            if (pgBook.unitInvenListBook.sCurUnitID != this.m_sUnitID)
            {
                JDict.JDictUnitInfo unitInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(this.m_sUnitID);
                if (unitInfo != null)
                {
                    pgBook.unitInvenListBook.sCurUnitID = this.m_sUnitID;
                    Transform trTitleBar = pgBook.transDetail.FindChild("TitleBar");
                    GUIGradeSprite uiGradeSprite = Any.GetChild<GUIGradeSprite>(pgBook.frmUnitInfo.transform, "grade");
                    if (uiGradeSprite != null)
                    {
                        // The detail grade sprite is sized to 40x40 before the grade is set.
                        uiGradeSprite.SetSize(0x28, 0x28);
                        uiGradeSprite.SetGrade(unitInfo.m_byGrade);
                    }
                    if (pgBook.unit3D != null)
                    {
                        // The 3D model object may start inactive, so it is switched on before it
                        // receives the new unit info.
                        if (!pgBook.unit3D.gameObject.activeSelf)
                        {
                            pgBook.unit3D.gameObject.SetActive(true);
                        }
                        pgBook.unit3D.infoUnit = unitInfo;
                        pgBook.unit3D.Refresh();
                    }
                    FrameUnitStat frmUnitInfo = pgBook.frmUnitInfo;
                    if (frmUnitInfo)
                    {
                        frmUnitInfo.Refresh(unitInfo, -1);
                    }
                    // trTitleBar is dereferenced without a check, so the detail panel must contain
                    // a "TitleBar" child.
                    Transform trTitleText = trTitleBar.FindChild("text");
                    trTitleBar.gameObject.SetActive(true);
                    if (trTitleText)
                    {
                        // The title label is built as the unit title, a space, then the unit name.
                        trTitleText.GetComponent<UILabel>().text = unitInfo.m_strTitle + " " + unitInfo.m_strName;
                        trTitleText.gameObject.SetActive(true);
                    }
                    UILabel uiStory = Any.GetChild<UILabel>(frmUnitInfo.transform, "Story");
                    if (uiStory != null)
                    {
                        uiStory.text = Strings.GetSTR(unitInfo.m_strStory);
                    }
                }
                pgBook.unitInvenListBook.RefreshSelSlot(this.m_nIdx, this.m_eAttr);
            }
        }
    }

    public void Awake()
    {
        this.m_uiMaxLv = Any.GetChild<UISprite>(base.transform, "maxlv");
        this.m_uiGrade = Any.GetChild<GUIGradeSprite>(base.transform, "grade");
        this.m_uiFace = Any.GetChild<UITexture>(base.transform, "face");
        // -1 marks "no unit yet", so a later SetUnit or comparison in OnSelected treats the slot
        // as empty.
        this.m_sUnitID = -1;
    }

    /// <summary>
    /// If the ID is not in the unit dictionary, the method returns without changing anything, and
    /// the slot keeps its previous unit, index and visuals.
    /// </summary>
    public void SetUnit(short sUnitID, bool bMaxLv, int nIdx, JDict.EUnitAttr eAttr)
    {
        JDict.JDictUnitInfo unitInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(sUnitID);
        if (unitInfo != null)
        {
            this.m_sUnitID = sUnitID;
            this.m_nIdx = nIdx;
            this.m_eAttr = eAttr;
            Color tint = Color.white;
            UISprite uiBackground = base.transform.GetComponent<UISprite>();
            if (uiBackground != null)
            {
                // Only the background's RGB is copied; the three-argument Color constructor sets
                // alpha to 1, so the tint is always opaque.
                tint = new Color(uiBackground.color.r, uiBackground.color.g, uiBackground.color.b);
            }
            if (this.m_uiFace)
            {
                this.m_uiFace.color = tint;
            }
            if (this.m_uiFace)
            {
                // Each call gives the face a new material with the "Unlit/Transparent Colored"
                // shader, then assigns the icon texture to both that material and the widget.
                this.m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            if (this.m_uiFace)
            {
                this.m_uiFace.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(unitInfo.m_strIcon);
                this.m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(unitInfo.m_strIcon);
            }
            if (this.m_uiGrade)
            {
                // The grade is drawn 1.5 times brighter than the tint. For example, a background
                // of (0.4, 0.6, 0.2) gives (0.6, 0.9, 0.3), and channels above about 0.67 end up
                // above 1.
                Color color = new Color(tint.r * 1.5f, tint.g * 1.5f, tint.b * 1.5f);
                this.m_uiGrade.SetColor(color);
                this.m_uiGrade.SetGrade(unitInfo.m_byGrade);
            }
            if (this.m_uiMaxLv)
            {
                this.m_uiMaxLv.color = tint;
                this.m_uiMaxLv.gameObject.SetActive(bMaxLv);
            }
        }
    }
}
