/*
 * Popup that sells units or items up to a chosen grade. The sellType setter fills in the texts and
 * gives the sell button its event and the current grade, and each later grade choice writes the
 * new grade into the button's stored values. One grade button both opens the grade panel and
 * cancels it, by swapping the method name it calls. SelectCancel and all six SelectCurGrade
 * methods go through RefreshSelectCurGrade, which closes the panel, restores the opening call and
 * refreshes the range text.
 */
using UnityEngine;

public class PopupSellByGrade : GUIPageTiny
{
    /// <summary>
    /// Picks between the unit and item texts and event keys; only these two values are used.
    /// </summary>
    public enum ESellType : int
    {
        eUnit = 0,
        eItem = 1
    }


    UILabel                     m_uiTitle;
    UILabel                     m_uiInfo;
    UILabel                     m_uiInfoSellGrade;
    Transform                   m_trGradePanel;
    UIButtonMessage             m_btnGradeSelect;
    GUIGradeSprite              m_uiCurGrade;
    UIButtonMessage             m_btnSellByGrade;

    ESellType                   m_eSellType = ESellType.eUnit;

    /// <summary>
    /// Highest grade to sell, from 1 to 6; the checks below hide the grade icon and show a fallback
    /// text for any value outside that range.
    /// </summary>
    byte                        m_byCurSelectGrade = 1;

    private void Awake()
    {
        Info.puSellByGrade = this;

        Transform title = transform.FindChild("Title");
        m_uiTitle = Any.GetChild<UILabel>(title, "static");

        m_uiInfo                            = Any.GetChild<UILabel>(transform, "info");
        m_uiInfoSellGrade                   = Any.GetChild<UILabel>(transform, "infoSellGrade");
        m_btnSellByGrade                    = Any.GetChild<UIButtonMessage>(transform, "btnSellByGrade");
        m_btnGradeSelect                    = Any.GetChild<UIButtonMessage>(transform, "btnGradeSelect");
        m_uiCurGrade                        = Any.GetChild<GUIGradeSprite>(m_btnGradeSelect.transform, "grade_cur");
        m_trGradePanel                      = transform.FindChild("panelGrade");

        // The panel is switched on while its six icons are sized and graded, then hidden again;
        // grade N is the child named "gradeN".
        m_trGradePanel.gameObject.SetActive(true);
        GUIGradeSprite      grade1          = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade1");
        GUIGradeSprite      grade2          = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade2");
        GUIGradeSprite      grade3          = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade3");
        GUIGradeSprite      grade4          = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade4");
        GUIGradeSprite      grade5          = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade5");
        GUIGradeSprite      grade6          = Any.GetChild<GUIGradeSprite>(m_trGradePanel, "grade6");

        grade1.SetSize(50, 50);
        grade1.SetGrade(1);
        grade2.SetSize(50, 50);
        grade2.SetGrade(2);
        grade3.SetSize(50, 50);
        grade3.SetGrade(3);
        grade4.SetSize(50, 50);
        grade4.SetGrade(4);
        grade5.SetSize(50, 50);
        grade5.SetGrade(5);
        grade6.SetSize(50, 50);
        grade6.SetGrade(6);

        m_trGradePanel.gameObject.SetActive(false);

        // Starts with grade 1 selected; sellType has not been set yet, so the sell button's values
        // may still be empty, which RefreshSelectCurGrade checks for.
        RefreshSelectCurGrade(1);
    }

    public void ShowGradePanel()
    {
        UIPanel uiPanel = m_trGradePanel.GetComponent<UIPanel>();
        // One above the popup's own depth, so the list draws over the popup.
        uiPanel.depth = GetComponent<UIPanel>().depth + 1;

        if (m_byCurSelectGrade > 0 && m_byCurSelectGrade <= 6)
        {
            // The panel's height follows the current grade, at 80 units per grade from -320: grade
            // 1 gives y -240, and grade 6 gives y 160.
            m_trGradePanel.localPosition = new Vector3(145f, -320f + 80f * m_byCurSelectGrade, 0f);
        }

        for (byte byGrade = 1; byGrade <= 6; ++byGrade )
        {
            Transform trGrade = m_trGradePanel.FindChild("grade" + byGrade.ToString());
            // The current grade is left out of the list, so only the other five can be picked.
            if (byGrade == m_byCurSelectGrade)
            {
                trGrade.gameObject.SetActive(false);
            }
            else
            {
                trGrade.gameObject.SetActive(true);
            }
        }

        m_trGradePanel.gameObject.SetActive(true);

        // While the panel is open, a second click on the grade button cancels instead of
        // reopening.
        m_btnGradeSelect.onClickCall.methodName = "SelectCancel";
    }

    public void SelectCancel()
    {
        // Selects the same grade again, which closes the panel and restores the button without
        // changing the selection.
        RefreshSelectCurGrade(m_byCurSelectGrade);
    }

    public void SelectCurGrade1()
    {
        RefreshSelectCurGrade(1);
    }

    public void SelectCurGrade2()
    {
        RefreshSelectCurGrade(2);
    }

    public void SelectCurGrade3()
    {
        RefreshSelectCurGrade(3);
    }

    public void SelectCurGrade4()
    {
        RefreshSelectCurGrade(4);
    }

    public void SelectCurGrade5()
    {
        RefreshSelectCurGrade(5);
    }

    public void SelectCurGrade6()
    {
        RefreshSelectCurGrade(6);
    }

    void RefreshSelectCurGrade(byte bySelectGrade)
    {
        m_byCurSelectGrade = bySelectGrade;

        // Updates the grade the sell event will carry, keeping the button in step when the grade
        // changes after sellType set its values.
        if (m_btnSellByGrade.vals != null && m_btnSellByGrade.vals.Length > 0)
        {
            m_btnSellByGrade.vals[0] = m_byCurSelectGrade;
        }

        if (m_byCurSelectGrade > 0 && m_byCurSelectGrade <= 6)
        {
            m_uiCurGrade.SetSize(50, 50);
            m_uiCurGrade.SetGrade(m_byCurSelectGrade);
            m_uiCurGrade.gameObject.SetActive(true);
        }
        else
        {
            m_uiCurGrade.gameObject.SetActive(false);
        }

        // Every selection closes the panel and points the grade button back at ShowGradePanel.
        m_trGradePanel.gameObject.SetActive(false);
        m_btnGradeSelect.onClickCall.methodName = "ShowGradePanel";
        RefreshSellGradeInfo();
    }

    public ESellType sellType
    {
        set
        {
            m_eSellType = value;

            // Setting the type rebuilds the title, the info text and the event; a grade chosen
            // earlier is carried into the new event values.
            string strType = m_eSellType == ESellType.eUnit ? Strings.GetSTR("UI0015") : Strings.GetSTR("UI0013");
            m_uiTitle.text = Strings.GetSTR("UI0775", strType);
            m_uiInfo.text = m_eSellType == ESellType.eUnit ? Strings.GetSTR("UI0776") : Strings.GetSTR("UI0786");

            RefreshSellGradeInfo();

            string strEvent = m_eSellType == ESellType.eUnit ? "unit_sell_by_grade": "item_sell_by_grade";
            float []nums = new float[1];
            nums[0] = m_byCurSelectGrade;
            m_btnSellByGrade.SetEventKey(strEvent, null, nums);
        }
    }

    void RefreshSellGradeInfo()
    {
        string strType = string.Empty;
        if (m_eSellType == ESellType.eUnit)
        {
            strType = "UI0782";
        }
        else
        {
            strType = "UI0781";
        }

        string strColor = Strings.GetSTR("UI0792");

        switch (m_byCurSelectGrade)
        {
            case 1:
                // The range always starts at grade 1 and ends at the selected grade. For grade 4
                // the argument is the color text, "1 ~ ", the color text again and "4"; grade 1
                // shows only its own grade.
                m_uiInfoSellGrade.text = Strings.GetSTR(strType, strColor + "1");
                break;
            case 2:
                m_uiInfoSellGrade.text = Strings.GetSTR(strType, strColor + "1" + " ~ " + strColor + "2");
                break;
            case 3:
                m_uiInfoSellGrade.text = Strings.GetSTR(strType, strColor + "1" + " ~ " + strColor + "3");
                break;
            case 4:
                m_uiInfoSellGrade.text = Strings.GetSTR(strType, strColor + "1" + " ~ " + strColor + "4");
                break;
            case 5:
                m_uiInfoSellGrade.text = Strings.GetSTR(strType, strColor + "1" + " ~ " + strColor + "5");
                break;
            case 6:
                m_uiInfoSellGrade.text = Strings.GetSTR(strType, strColor + "1" + " ~ " + strColor + "6");
                break;

            default:
                // Grades outside 1 to 6 fall back to a fixed text with no argument.
                m_uiInfoSellGrade.text = Strings.GetSTR("UI0778");
                break;
        }
    }
}
