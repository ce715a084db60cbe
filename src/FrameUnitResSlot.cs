/*
 * Fills a slot from the unit table by ID, for a unit the player need not own, showing its face,
 * grade and name. SetDepth layers these parts above a parent widget.
 */
using UnityEngine;

/// <summary>
/// A unit from the table shown by a shop product ("UnitResSlot"): face, grade and name.
/// </summary>
public class FrameUnitResSlot : Frame
{
	private UITexture uiFace;
	private GUIGradeSprite uiGrade;
	private UILabel uiName;

	protected virtual void Awake()
	{
		uiFace = Any.GetChild<UITexture>(transform, "face");
		uiGrade = Any.GetChild<GUIGradeSprite>(transform, "grade");
		uiName = Any.GetChild<UILabel>(transform, "name");
	}

	public void SetDepth(int nParentDepth)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.depth = nParentDepth + 1;
		if (uiFace != null)
			uiFace.depth = nParentDepth + 2;
		if (uiName != null)
			uiName.depth = nParentDepth + 3;
		// Example: parent depth 5 puts the slot at 6, the face at 7, and the name and grade at 8.
		if (uiGrade != null && uiGrade.GetComponent<UIWidget>() != null)
			uiGrade.GetComponent<UIWidget>().depth = nParentDepth + 3;
	}

	public void SetDictUnitID(short sUnitID)
	{
		JDict.JDictUnitInfo jDict = JData.GetUnitInfo(sUnitID);
		// An unknown ID leaves whatever the slot showed before.
		if (jDict == null)
			return;

		if (uiFace != null)
			uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDict.m_strIcon);
		if (uiGrade != null)
			uiGrade.SetGrade(jDict.m_byGrade);
		if (uiName != null)
			uiName.text = jDict.m_strName;
	}
}
