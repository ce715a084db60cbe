using UnityEngine;

/// <summary>
/// One row of the PVP reward list: grade icon, grade name and the grade's reward.
/// </summary>
public class FramePVPReward : Frame
{
	private UITexture uiIcon;
	private UILabel uiName;
	private UILabel uiReward;

	void Awake()
	{
		uiIcon = Any.GetChild<UITexture>(transform, "icon");
		uiName = Any.GetChild<UILabel>(transform, "name");
		uiReward = Any.GetChild<UILabel>(transform, "reward");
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
		if (uiReward != null)
			uiReward.text = jGrade.m_nMoneyValue.ToString("#,##0");
	}
}
