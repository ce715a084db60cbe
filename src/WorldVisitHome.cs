using UnityEngine;
using JClass;

/// <summary>
/// The home of a visited player (Info.m_listVisitUnitInfo / m_listVisitUnitDequeInfo). ChangeParty
/// pans the row to the next or previous unit, which becomes the nearest unit.
/// </summary>
public class WorldVisitHome : WorldUnitView
{
	public static WorldVisitHome single;

	int idxFocus;

	protected override void Awake()
	{
		base.Awake();
		single = this;
	}

	void OnDestroy()
	{
		if (single == this)
			single = null;
	}

	void Start()
	{
		ClearUnits();
		foreach (JUnitInfo info in SortByPosition(Info.m_listVisitUnitDequeInfo, uid => Info.m_listVisitUnitInfo.Find(u => u.m_nUnitUID == uid)))
			AddUnit(info);
		idxFocus = 0;
		_pan();
	}

	public void ChangeParty(bool right)
	{
		if (listSlot.Count == 0)
			return;
		idxFocus = (idxFocus + (right ? 1 : listSlot.Count - 1)) % listSlot.Count;
		_pan();
	}

	void _pan()
	{
		float xFocus = cam != null ? cam.transform.position.x : transform.position.x;
		Vector3 p = transform.position;
		p.x = xFocus - idxFocus * spacing;
		transform.position = p;
	}
}
