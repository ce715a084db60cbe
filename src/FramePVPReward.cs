using UnityEngine;

/// <summary>
/// One row of the PVP reward list: grade icon, grade name and the grade's reward.
/// </summary>
public class FramePVPReward : Frame
{
	// Set by PagePVPList.Awake before the row's own Awake (the row is still inactive): the labels are found here.
	public void SetGrade(byte byGrade)
	{
		JDict.JDictPVPGradeInfo jGrade = JData.PVP.GetPVPGradeInfo(byGrade);
		if (jGrade == null)
			return;

		UITexture uiIcon = Any.GetChild<UITexture>(transform, "icon");
		UILabel uiName = Any.GetChild<UILabel>(transform, "name");
		UILabel uiReward = Any.GetChild<UILabel>(transform, "reward");
		if (uiIcon != null)
			uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(JData.GetPVPGradeTextureName(byGrade));
		if (uiName != null)
			uiName.text = jGrade.m_strGradeName;
		if (uiReward != null)
			uiReward.text = jGrade.m_nMoneyValue.ToString("#,##0");
	}
}
