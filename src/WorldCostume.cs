/*
 * Costume preview stage. The static single points at the live instance. ReLoad swaps the shown
 * body for the unit selected in Info, and leaves the stage empty if the unit or its table entry is
 * missing. Update spins the body about the vertical axis while the left mouse button drags and
 * m_bDragEnable is on.
 */
using UnityEngine;
using JClass;
using JDict;
using UnitSys;

/// <summary>
/// The costume shop's preview: the selected unit (Info._selectedCosUnitUID) in its previewed
/// costume, turned by dragging while m_bDragEnable is set.
/// </summary>
public class WorldCostume : MonoBehaviour
{
	public static WorldCostume single;

	public bool m_bDragEnable;
	public float dragSpeed = 0.5f;

	GameObject goUnit;
	float xLastMouse;

	void Awake()
	{
		single = this;
	}

	void OnDestroy()
	{
		if (single == this)
			single = null;
	}

	public void ReLoad()
	{
		// The old body goes first, so a failed lookup leaves nothing on stage.
		RemoveUnit();
		JUnitInfo infoUnit;
		if (!Info.UnitGetInfo(Info._selectedCosUnitUID, out infoUnit) || infoUnit == null)
			return;
		JDictUnitInfo infoDict = JData.GetUnitInfo((short)infoUnit.m_sUnitID);
		if (infoDict == null)
			return;
		goUnit = UnitFactory.CreateBody(Info.GetResName(infoUnit.m_nUnitUID, infoDict.m_strRes), transform);
		// The builder gets the standing motion, the normal animation category and both unit
		// records.
		UnitBuilder ub = goUnit.AddComponent<UnitBuilder>();
		ub.useStandMotion = true;
		ub.catAniInit = AniCat.Nor;
		ub.infoUnit = infoUnit;
		ub.infoDicUnit = infoDict;
	}

	public void RemoveUnit()
	{
		if (goUnit != null)
			Destroy(goUnit);
		goUnit = null;
	}

	void Update()
	{
		if (!m_bDragEnable || goUnit == null)
			return;
		if (Input.GetMouseButtonDown(0))
			xLastMouse = Input.mousePosition.x;
		else if (Input.GetMouseButton(0))
		{
			float dx = Input.mousePosition.x - xLastMouse;
			xLastMouse = Input.mousePosition.x;
			// e.g. a 100 px drag to the right at dragSpeed 0.5 turns the body -50 degrees about
			// the up axis.
			goUnit.transform.localRotation *= Quaternion.AngleAxis(-dx * dragSpeed, Vector3.up);
		}
	}
}
