using UnityEngine;

/// <summary>
/// Skill button of a unit's battle slot: the skill's icon and charge count; a click sends
/// "use_skill" with the unit UID and the skill slot.
/// </summary>
public class FrameSkill : Frame
{
	private UITexture uiIcon;
	private UILabel uiCharge;
	private UIButtonMessage uiMessage;
	private UnitSys.StateSkill m_skill;

	void Awake()
	{
		uiIcon = Any.GetChild<UITexture>(transform, "icon");
		uiCharge = Any.GetChild<UILabel>(transform, "charge");
		uiMessage = GetComponent<UIButtonMessage>();
	}

	public void SetSkillSlot(int nSlot, UnitSys.UnitBattle unit)
	{
		m_skill = (unit.stateSkill != null && nSlot < unit.stateSkill.Length) ? unit.stateSkill[nSlot] : null;
		if (m_skill == null || m_skill.info == null)
		{
			gameObject.SetActive(false);
			return;
		}

		if (uiIcon != null && unit.infoDicUnit != null)
			uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(m_skill.info.GetStrIcon(unit.infoDicUnit.m_eAttribute));
		if (uiMessage != null)
			uiMessage.SetEventKey("use_skill", new string[] { unit.uid.ToString(), nSlot.ToString() }, null);
	}

	public void UnitDie()
	{
		m_skill = null;
		if (uiIcon != null)
			uiIcon.color = Color.black;
		if (uiCharge != null)
			uiCharge.text = string.Empty;
		if (collider != null)
			collider.enabled = false;
	}

	void Update()
	{
		if (m_skill == null || uiCharge == null)
			return;

		m_skill.CalcCharge();
		string strCharge = ((int)m_skill.charged).ToString();
		if (uiCharge.text != strCharge)
		{
			uiCharge.text = strCharge;
			// A charged skill is the target of the tutorial that teaches it.
			if (m_skill.charged > 0)
			{
				SceneSys.JTuto.obj.setTutoBtn = transform;
				SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eSkillCool, name);
			}
		}
	}
}
