/*
 * A small popup that lists the player's stone count for each of the five attributes. Awake finds
 * the labels, and OnFocus refills them from Info.GetStoneCnt on every focus.
 */
using ContainerSys;
using GameSys;
using SceneSys;
using JDict;

public class PopupEvlStone : GUIPageTiny
{
    private UILabel     m_uiRedStoneCnt   = null;
    private UILabel     m_uiBlueStoneCnt  = null;
    private UILabel     m_uiGreenStoneCnt = null;
    private UILabel     m_uiWhiteStoneCnt = null;
    private UILabel     m_uiBlackStoneCnt = null;

	void Awake()
	{
        m_uiRedStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountRed");
        m_uiBlueStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountBlue");
        m_uiGreenStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountGreen");
        m_uiWhiteStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountWhite");
        m_uiBlackStoneCnt = Any.GetChild<UILabel>(transform, "StoneCountBlack");
	}

    public override void OnFocus()
    {
        base.OnFocus();

        // Each label reads "x ", then the count, then a space and the UI0217 string, so a count of
        // 3 gives "x 3 " followed by that text.
        m_uiRedStoneCnt.text = "x " + Info.GetStoneCnt(EUnitAttr.eRED) + " " + Strings.GetSTR("UI0217");
        m_uiBlueStoneCnt.text = "x " + Info.GetStoneCnt(EUnitAttr.eBLUE) + " " + Strings.GetSTR("UI0217");
        m_uiGreenStoneCnt.text = "x " + Info.GetStoneCnt(EUnitAttr.eGREEN) + " " + Strings.GetSTR("UI0217");
        m_uiWhiteStoneCnt.text = "x " + Info.GetStoneCnt(EUnitAttr.eWHITE) + " " + Strings.GetSTR("UI0217");
        m_uiBlackStoneCnt.text = "x " + Info.GetStoneCnt(EUnitAttr.eBLACK) + " " + Strings.GetSTR("UI0217");
    }
}
