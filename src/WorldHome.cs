/*
 * Lobby stage for the selected party. On Start, and whenever ReLoad is called, it reactivates
 * itself, clears the shown units and adds the party's units in the order SortByPosition returns.
 * OnHide only deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

/// <summary>
/// The home (lobby) world: shows the units of the selected party.
/// </summary>
public class WorldHome : WorldUnitView
{
	public static WorldHome single;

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
		ReLoad();
	}

	public void ReLoad()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		ClearUnits();
		Dictionary<long, JUnitDequeInfo> deque;
		// With no account data or no such party, the stage stays empty after ClearUnits.
		if (Info.jAccountInfo == null || !Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out deque))
			return;
		List<JUnitInfo> units = SortByPosition(deque.Values, uid =>
		{
			JUnitInfo info;
			// A UID with no unit info is handed to SortByPosition as null.
			return Info.UnitGetInfo(uid, out info) ? info : null;
		});
		foreach (JUnitInfo info in units)
			AddUnit(info);
	}

	public void OnHide()
	{
		gameObject.SetActive(false);
	}
}
