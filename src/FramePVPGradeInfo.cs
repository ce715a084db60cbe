using UnityEngine;

/// <summary>
/// One row of the PVP grade table: grade icon, name, the points it starts at and the points a win
/// or loss moves.
/// </summary>
public class FramePVPGradeInfo : Frame
{
	private UITexture uiIcon;
	private UILabel uiName;
	private UILabel uiPoint;
	private UILabel uiWinLose;

	void Awake()
	{
		uiIcon = Any.GetChild<UITexture>(transform, "icon");
		uiName = Any.GetChild<UILabel>(transform, "name");
		uiPoint = Any.GetChild<UILabel>(transform, "point");
		uiWinLose = Any.GetChild<UILabel>(transform, "winlose");
	}

	public void SetGrade(byte byGrade)
	{
		JDict.JDictPVPGradeInfo jGrade = JData.PVP.GetPVPGradeInfo(byGrade);
		if (jGrade == null)
			return;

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
