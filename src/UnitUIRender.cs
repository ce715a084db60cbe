using UnityEngine;
using JClass;
using JDict;
using UnitSys;

/// <summary>
/// Shows a unit (infoUnit/unitUID) or a monster (viewMon, infoMon) standing in a popup, turned by
/// angleInit. Enabling it builds the model; Refresh rebuilds it after the fields change.
/// </summary>
public class UnitUIRender : MonoBehaviour
{
	public float angleInit;
	public bool viewMon;
	public JDictUnitInfo infoUnit;
	public JDictMonsterInfo infoMon;
	public long unitUID = -1;

	GameObject goUnit;

	void OnEnable()
	{
		Refresh();
	}

	void OnDisable()
	{
		RemoveUnit();
	}

	public void Refresh()
	{
		RemoveUnit();
		if (viewMon ? infoMon == null : infoUnit == null)
			return;
		string res = viewMon ? infoMon.m_strResource : Info.GetResName(unitUID, infoUnit.m_strRes);
		goUnit = UnitFactory.CreateBody(res, transform);
		goUnit.transform.localRotation = Quaternion.AngleAxis(angleInit, Vector3.up);
		UnitBuilder ub = goUnit.AddComponent<UnitBuilder>();
		ub.useStandMotion = true;
		ub.catAniInit = AniCat.Nor;
		if (viewMon)
		{
			ub.infoDicMonster = infoMon;
		}
		else
		{
			JUnitInfo info;
			if (Info.UnitGetInfo(unitUID, out info))
				ub.infoUnit = info;
			ub.infoDicUnit = infoUnit;
		}
	}

	public void RemoveUnit()
	{
		if (goUnit != null)
			Destroy(goUnit);
		goUnit = null;
	}
}
