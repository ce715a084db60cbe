using System.Collections.Generic;
using UnityEngine;
using JClass;
using JDict;

/// <summary>
/// Base of the worlds that show units standing in a row (home, visited home): one slot per unit,
/// spacing apart along x, built with Info.AddWorldUnit. The nearest unit is the one closest to
/// the camera along x.
/// </summary>
public abstract class WorldUnitView : MonoBehaviour
{
	public float spacing = 2f;
	public Camera cam;
	public GameObject prefabShadow;

	protected List<Transform> listSlot = new List<Transform>();

	protected virtual void Awake()
	{
		if (cam == null)
			cam = GetComponentInChildren<Camera>();
	}

	protected void ClearUnits()
	{
		foreach (Transform slot in listSlot)
			if (slot != null)
				Destroy(slot.gameObject);
		listSlot.Clear();
	}

	protected void AddUnit(JUnitInfo infoUnit)
	{
		if (infoUnit == null)
			return;
		JDictUnitInfo infoDict = JData.GetUnitInfo((short)infoUnit.m_sUnitID);
		if (infoDict == null)
			return;
		Transform slot = new GameObject("Slot" + listSlot.Count).transform;
		slot.parent = transform;
		slot.localPosition = new Vector3(listSlot.Count * spacing, 0f, 0f);
		slot.localRotation = Quaternion.identity;
		Info.AddWorldUnit(slot, infoUnit, infoDict, prefabShadow);
		UnitSys.UnitBuilder ub = slot.GetComponentInChildren<UnitSys.UnitBuilder>();
		if (ub != null)
			ub.catAniInit = UnitSys.AniCat.Nor;
		listSlot.Add(slot);
	}

	/// <summary>
	/// Units of one party ordered by their party slot.
	/// </summary>
	protected static List<JUnitInfo> SortByPosition(IEnumerable<JUnitDequeInfo> deque, System.Func<long, JUnitInfo> find)
	{
		List<JUnitDequeInfo> sorted = new List<JUnitDequeInfo>(deque);
		sorted.Sort((a, b) => ((int)a.m_byUnitPosition).CompareTo((int)b.m_byUnitPosition));
		List<JUnitInfo> list = new List<JUnitInfo>();
		foreach (JUnitDequeInfo d in sorted)
		{
			JUnitInfo info = find(d.m_nUnitUID);
			if (info != null)
				list.Add(info);
		}
		return list;
	}

	public Transform GetNearestUnit()
	{
		if (!gameObject.activeInHierarchy)
			return null;
		float xFocus = cam != null ? cam.transform.position.x : transform.position.x;
		Transform nearest = null;
		float best = float.MaxValue;
		foreach (Transform slot in listSlot)
		{
			if (slot == null || slot.childCount == 0)
				continue;
			float d = Mathf.Abs(slot.position.x - xFocus);
			if (d < best)
			{
				best = d;
				nearest = slot;
			}
		}
		return nearest;
	}
}
