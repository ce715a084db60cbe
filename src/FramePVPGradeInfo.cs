using UnityEngine;

/// <summary>
/// One row of the PVP grade table: grade icon, name, the points it starts at and the points a win
/// or loss moves.
/// </summary>
public class FramePVPGradeInfo : Frame
{
	// Set by PagePVPList.Awake before the row's own Awake (the row is still inactive): the labels are found here.
	public void SetGrade(byte byGrade)
	{
		JDict.JDictPVPGradeInfo jGrade = JData.PVP.GetPVPGradeInfo(byGrade);
		if (jGrade == null)
			return;

		UITexture uiIcon = Any.GetChild<UITexture>(transform, "icon");
		UILabel uiName = Any.GetChild<UILabel>(transform, "name");
		UILabel uiPoint = Any.GetChild<UILabel>(transform, "point");
		UILabel uiWinLose = Any.GetChild<UILabel>(transform, "winlose");
		if (uiIcon != null)
			uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(JData.GetPVPGradeTextureName(byGrade));
		if (uiName != null)
			uiName.text = jGrade.m_strGradeName;
		if (uiPoint != null)
			uiPoint.text = jGrade.m_sMinPoint.ToString();
		if (uiWinLose != null)
			uiWinLose.text = "+" + jGrade.m_sWinPoint + " / " + jGrade.m_sLosePoint;
	}
}
