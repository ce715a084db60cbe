using UnityEngine;

/// <summary>
/// Stat panel of a unit: level, HP, attack, attack speed and critical values, for an owned unit
/// (with its level, upgrade and items) or for a table unit at a given level.
/// </summary>
public class FrameUnitStat : Frame
{
	private UILabel uiLevel;
	private UILabel uiHP;
	private UILabel uiAtk;
	private UILabel uiAtkSpeed;
	private UILabel uiCriRate;
	private UILabel uiCriPower;

	void Awake()
	{
		uiLevel = Any.GetChild<UILabel>(transform, "Level");
		uiHP = Any.GetChild<UILabel>(transform, "HP");
		uiAtk = Any.GetChild<UILabel>(transform, "Atk");
		uiAtkSpeed = Any.GetChild<UILabel>(transform, "AtkSpeed");
		uiCriRate = Any.GetChild<UILabel>(transform, "CriRate");
		uiCriPower = Any.GetChild<UILabel>(transform, "CriPower");
	}

	public void Refresh(JClass.JUnitInfo jUnit)
	{
		JDict.JDictUnitInfo jDict = JData.GetUnitInfo((short)jUnit.m_sUnitID);
		if (jDict == null)
			return;

		int nLevel = JData.UnitGetLevel(jDict.m_byGrade, (int)jUnit.m_nUnitExp);
		Show(jDict, nLevel, Info.CalcUnitMaxHP(jUnit, jDict), JData.Unit.GetUnitAtkPow(jDict.m_sUnitID, (byte)jUnit.m_byUpgLv, (byte)nLevel));
	}

	// nLevel below 1 (e.g. -1 from the book) shows the unit at level 1.
	public void Refresh(JDict.JDictUnitInfo jDict, int nLevel)
	{
		if (jDict == null)
			return;

		byte byLevel = (byte)Mathf.Max(1, nLevel);
		Show(jDict, byLevel, JData.Unit.GetUnitHP(jDict.m_sUnitID, 0, byLevel), JData.Unit.GetUnitAtkPow(jDict.m_sUnitID, 0, byLevel));
	}

	private void Show(JDict.JDictUnitInfo jDict, int nLevel, int nHP, int nAtk)
	{
		SetText(uiLevel, "Lv " + nLevel);
		SetText(uiHP, nHP.ToString());
		SetText(uiAtk, nAtk.ToString());
		SetText(uiAtkSpeed, jDict.m_fAtkSpeed.ToString("0.##"));
		SetText(uiCriRate, (jDict.m_fCriRate * 100f).ToString("0.#") + "%");
		SetText(uiCriPower, (jDict.m_fCriPower * 100f).ToString("0") + "%");
	}

	private static void SetText(UILabel label, string text)
	{
		if (label != null)
			label.text = text;
	}
}
