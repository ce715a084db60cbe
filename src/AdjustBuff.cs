using JDict;

/// <summary>
/// A guild buff the world applies to every friendly player unit when it starts (World.AdjustBuff).
/// </summary>
public class AdjustGuildBuff
{
	public int m_nType;
	public float m_fValue;

	public AdjustGuildBuff(int nType, float fValue)
	{
		m_nType = nType;
		m_fValue = fValue;
	}
}

/// <summary>
/// A leader skill in force in one battle slot (own leader, helper, enemy leader, extern helpers).
/// filterAttr limits it to units of one attribute; eNONE means every unit. Leader condition 0
/// applies to all, conditions 1-5 to the attributes Red..Black.
/// </summary>
public class AdjustLeaderSkill
{
	public JDictUnitLeaderSkillInfo infoLeader;
	public EUnitAttr filterAttr = EUnitAttr.eNONE;

	public AdjustLeaderSkill(JDictUnitLeaderSkillInfo info)
	{
		infoLeader = info;
		if (info != null && info.m_byteLeaderCondition >= 1 && info.m_byteLeaderCondition <= 5)
			filterAttr = (EUnitAttr)(info.m_byteLeaderCondition - 1);
	}
}
