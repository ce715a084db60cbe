using UnityEngine;

/// <summary>
/// Skill button of the guild raid boss popup: icon and name; a click shows the skill tooltip.
/// </summary>
public class FrameSkillInfo : Frame
{
	private UITexture uiIcon;
	private UILabel uiName;
	private UIButtonMessage uiMessage;

	void Awake()
	{
		uiIcon = Any.GetChild<UITexture>(transform, "icon");
		uiName = Any.GetChild<UILabel>(transform, "name");
		uiMessage = GetComponent<UIButtonMessage>();
	}

	public void Refresh(JDict.JDictSkillInfo infoSkill, JDict.JDictMonsterInfo infoMon)
	{
		gameObject.SetActive(true);

		if (uiIcon != null)
			uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(infoSkill.GetStrIcon(infoMon.m_eMonAttribute));
		if (uiName != null)
			uiName.text = infoSkill.m_strSkillName;
		if (uiMessage != null)
			uiMessage.SetEventKey("show_skill_tooltip", new string[] { infoSkill.m_strSkillID }, new float[] { transform.localPosition.x, transform.localPosition.y });
	}
}
