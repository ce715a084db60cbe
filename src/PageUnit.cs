using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unit list scene page: the owned units (UnitInvenList) and the board of the selected party
/// (UnitLineup). One slot state is shared by both; party changes come back through the deque ACKs.
/// </summary>
public class PageUnit : GUIPage
{
	private const int BOARD_CNT = 9;

	[HideInInspector]
	public UnitLineup m_unitLineup;

	private UnitInvenList m_unitInvenList;
	private UILabel m_uiPartyName;
	private FramePartySlot.EState m_eState = FramePartySlot.EState.eNormal;
	// The unit inventory size the list was built for; the list's slots are made again when it grows.
	private int m_nInvenSize = -1;

	// Board positions the selected unit can be put on while changing the party.
	[HideInInspector]
	public int clickableSlot = 0;

	public void Awake()
	{
		keyEscape = "unit_page_close";

		Info.pgUnitList = this;

		Transform trParty = transform.FindChild("PartyList");
		m_uiPartyName = Any.GetChild<UILabel>(trParty, "partyName");
		m_unitLineup = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
		m_unitLineup.transform.parent = trParty;
		m_unitLineup.transform.localScale = Vector3.one;
		m_unitLineup.transform.localPosition = Vector3.zero;

		Transform trInven = transform.FindChild("UnitList");
		m_unitInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitInvenList")).GetComponent<UnitInvenList>();
		m_unitInvenList.transform.parent = trInven;
		m_unitInvenList.transform.localScale = Vector3.one;
		m_unitInvenList.transform.localPosition = Vector3.zero;
		m_unitInvenList.m_bShowCnt = true;
	}

	void OnDestroy()
	{
		if (Info.pgUnitList == this)
			Info.pgUnitList = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		m_uiPartyName.text = Info.GetCurPartyStr();
		if (m_nInvenSize != JData.MAX_UNIT_INVEN)
		{
			if (m_nInvenSize != -1)
				m_unitInvenList.RemoveAllInven();
			m_nInvenSize = JData.MAX_UNIT_INVEN;
		}
		m_unitInvenList.RefreshUnitInven();
		m_unitLineup.SetParty();
		ApplyState();
	}

	public FramePartySlot.EState GetState()
	{
		return m_eState;
	}

	public void ChangeStateNormal()
	{
		ChangeState(FramePartySlot.EState.eNormal);
	}

	public void ChangeState(FramePartySlot.EState eNewState)
	{
		m_eState = eNewState;

		// Back to normal drops the selection (also the one kept after its info popup closed).
		if (eNewState == FramePartySlot.EState.eNormal)
		{
			Info.nSaveSelectedUnitUID = -99L;
			Info._selectedUnit = null;
		}

		ApplyState();
	}

	private void ApplyState()
	{
		clickableSlot = 0;
		if (m_eState == FramePartySlot.EState.eChangeParty)
		{
			for (int i = 0; i < BOARD_CNT; ++i)
			{
				if (Info.IsPutDeque(i, Info._selectedUnitUID))
					++clickableSlot;
			}
		}

		m_unitInvenList.SetState(m_eState);
		m_unitLineup.SetState(m_eState);
	}

	/// <summary>
	/// A unit was put on the board: a unit already in the party only moves (swapping with the unit
	/// at the target), otherwise it takes the place (and leader flag) of the unit it replaces.
	/// </summary>
	public void OnUnitDequeACK(byte byPartyIdx, byte byPosFrom, long nUnitUIDFrom, byte byPosTo, long nUnitUIDTo)
	{
		ContainerSys.SoundContainer.single.Play("equip");

		Dictionary<long, JClass.JUnitDequeInfo> dictDeque;
		bool bLeader = false;
		if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dictDeque))
		{
			bLeader = true;
			dictDeque = new Dictionary<long, JClass.JUnitDequeInfo>();
			Info.jAccountInfo.m_dictDequeUnit.Add(byPartyIdx, dictDeque);
		}

		JClass.JUnitDequeInfo jDeque;
		if (dictDeque.TryGetValue(nUnitUIDTo, out jDeque))
		{
			jDeque.m_byUnitPosition = byPosTo;
			if (dictDeque.TryGetValue(nUnitUIDFrom, out jDeque))
				jDeque.m_byUnitPosition = byPosFrom;
		}
		else
		{
			if (dictDeque.TryGetValue(nUnitUIDFrom, out jDeque))
			{
				bLeader = jDeque.m_bLeader;
				dictDeque.Remove(nUnitUIDFrom);
			}

			JClass.JUnitInfo jUnit;
			if (Info.UnitGetInfo(nUnitUIDTo, out jUnit))
			{
				jDeque = new JClass.JUnitDequeInfo();
				jDeque.m_nUnitUID = nUnitUIDTo;
				jDeque.m_byUnitPosition = byPosTo;
				jDeque.m_bLeader = bLeader;
				dictDeque.Add(nUnitUIDTo, jDeque);
			}
		}

		ChangeState(FramePartySlot.EState.eNormal);
		OnFocus();
		m_unitLineup.PlayLineupEffect(byPosTo, "clickenter");
	}

	// A unit left the party byPartyIdx, or every party when bAllParty.
	public void OnLeavePartyACK(int byPartyIdx, long nUnitUID, bool bAllParty)
	{
		ContainerSys.SoundContainer.single.Play("dequip");

		foreach (KeyValuePair<byte, Dictionary<long, JClass.JUnitDequeInfo>> pair in Info.jAccountInfo.m_dictDequeUnit)
		{
			if (bAllParty || pair.Key == byPartyIdx)
				pair.Value.Remove(nUnitUID);
		}

		ChangeState(FramePartySlot.EState.eNormal);
		OnFocus();
	}
}
