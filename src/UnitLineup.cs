using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3x3 board of the selected party (Info.m_byteSelectedParty): one FramePartySlot per board
/// position, showing the unit placed there. Clicks send "unit_slot_clicked" with the position.
/// </summary>
public class UnitLineup : Frame
{
	private const int BOARD_CNT = 9;
	private const float SLOT_GAP = 110f;

	private FramePartySlot[] m_arSlot = new FramePartySlot[BOARD_CNT];

	public void Awake()
	{
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			m_arSlot[i] = CreateSlot(transform, "FrameLineupSlot", i).GetComponent<FramePartySlot>();
			m_arSlot[i].m_bIsLineup = true;
			m_arSlot[i].Init(i, -1);
		}
	}

	// Creates the slot of board position i under parent; position 0 is the top-left cell, rows of three.
	public static GameObject CreateSlot(Transform parent, string strGUI, int i)
	{
		GameObject goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI(strGUI));
		goSlot.name = "slot" + i;
		goSlot.transform.parent = parent;
		goSlot.transform.localScale = Vector3.one;
		goSlot.transform.localPosition = new Vector3((i % 3 - 1) * SLOT_GAP, (1 - i / 3) * SLOT_GAP, 0f);
		return goSlot;
	}

	// Unit UID on each board position of the selected party, -1 where there is none.
	public static long[] PartyUnitUIDs()
	{
		long[] arUnitUID = new long[BOARD_CNT];
		for (int i = 0; i < BOARD_CNT; ++i)
			arUnitUID[i] = -1;

		Dictionary<long, JClass.JUnitDequeInfo> dictDeque;
		if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDeque))
		{
			foreach (JClass.JUnitDequeInfo jDeque in dictDeque.Values)
			{
				if (jDeque.m_byUnitPosition < BOARD_CNT)
					arUnitUID[jDeque.m_byUnitPosition] = jDeque.m_nUnitUID;
			}
		}
		return arUnitUID;
	}

	public void SetParty()
	{
		long[] arUnitUID = PartyUnitUIDs();
		for (int i = 0; i < BOARD_CNT; ++i)
			m_arSlot[i].SetUnit(arUnitUID[i]);
	}

	public void SetState(FramePartySlot.EState eState)
	{
		for (int i = 0; i < BOARD_CNT; ++i)
			m_arSlot[i].slotState = eState;
	}

	// Board position of the unit in the shown party; BOARD_CNT when it is not placed.
	public byte GetIndex(long nUnitUID)
	{
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			if (m_arSlot[i].GetUnitUID() == nUnitUID)
				return (byte)i;
		}

		return BOARD_CNT;
	}

	public void PlayLineupEffect(byte idx, string eff_name)
	{
		if (idx >= BOARD_CNT)
			return;

		EffectSys.EffGUICreator creator = m_arSlot[idx].GetComponent<EffectSys.EffGUICreator>();
		if (creator)
		{
			creator.eff_name = eff_name;
			creator.enabled = false;
			creator.enabled = true;
		}
	}
}
