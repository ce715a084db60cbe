/*
 * Builds nine FrameChallengePartySlot children once in Awake and refreshes them from the current
 * party in SetParty. The board keeps one shared state, which ChangeState pushes to every slot.
 * Positions are byte indexes 0..8; out-of-range positions are ignored or give null, and GetIndex
 * returns 9 for a unit that is not on the board.
 */
using UnityEngine;

/// <summary>
/// Challenge lineup: the 3x3 board of the challenge party with HP and skill charge of each unit
/// from Info.m_dictChallengeUnitInfo. Clicks send "lineup_slot_clicked" with the position.
/// </summary>
public class ChallengeUnitLineUp : Frame
{
	private const int BOARD_CNT = 9;

	private FrameChallengePartySlot[] m_arSlot = new FrameChallengePartySlot[BOARD_CNT];
	private FramePartySlot.EState m_eState = FramePartySlot.EState.eNormal;

	public void Awake()
	{
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			m_arSlot[i] = UnitLineup.CreateSlot(transform, "FrameChallengePartySlot", i).GetComponent<FrameChallengePartySlot>();
			m_arSlot[i].bLineUp = true;
			// Every slot starts empty (-1) until SetParty fills it.
			m_arSlot[i].Init(i, -1);
		}
	}

	public void SetParty()
	{
		// Expected to hold at least nine UIDs, one per board position, with -1 for an empty one.
		long[] arUnitUID = UnitLineup.PartyUnitUIDs();
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			m_arSlot[i].SetUnit(arUnitUID[i]);

			JClass.JChallengeUnitInfo jChall;
			JClass.JUnitInfo jUnit;
			JDict.JDictUnitInfo jDict = null;
			if (Info.UnitGetInfo(arUnitUID[i], out jUnit))
				jDict = JData.GetUnitInfo((short)jUnit.m_sUnitID);
			if (jDict != null && Info.m_dictChallengeUnitInfo.TryGetValue(arUnitUID[i], out jChall))
			{
				int nMaxHP = Info.CalcUnitMaxHP(jUnit, jDict);
				// HP is shown as a fraction of the calculated max; for example, 450 of 600 gives
				// 0.75, and a max of zero shows 0.
				m_arSlot[i].SetHP(nMaxHP > 0 ? jChall.m_nCurHP / (float)nMaxHP : 0f, true);
				m_arSlot[i].SetSkillCharge(jChall.m_bySkillCharge1, jChall.m_bySkillCharge2);
			}
			else
			{
				// Units without a challenge entry, and empty positions, show full HP and no skill
				// charge.
				m_arSlot[i].SetHP(1f, true);
				m_arSlot[i].SetSkillCharge(0, 0);
			}
		}
	}

	public void ChangeState(FramePartySlot.EState eNewState)
	{
		m_eState = eNewState;
		for (int i = 0; i < BOARD_CNT; ++i)
			m_arSlot[i].slotState = eNewState;
	}

	// The board has one state for all positions.
	public FramePartySlot.EState GetState(byte byPos)
	{
		return m_eState;
	}

	public FrameChallengePartySlot GetChallengePartySlot(byte byPos)
	{
		return byPos < BOARD_CNT ? m_arSlot[byPos] : null;
	}

	public byte GetIndex(long nUnitUID)
	{
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			if (m_arSlot[i].GetUnitUID() == nUnitUID)
				return (byte)i;
		}

		// BOARD_CNT doubles as the not-found value, so callers compare the result against 9.
		return BOARD_CNT;
	}

	public void PlayLinuUpEffect(byte byPos, string eff_name)
	{
		if (byPos < BOARD_CNT)
			m_arSlot[byPos].PlayEffect(eff_name);
	}

	// True when a unit on the board has no HP left.
	public bool CheckLineUpUnitDie()
	{
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			if (m_arSlot[i].GetUnitUID() != -1 && m_arSlot[i].GetHP() == 0f)
				return true;
		}

		return false;
	}

	public void ToggleSkillCharge(bool bShow)
	{
		for (int i = 0; i < BOARD_CNT; ++i)
		{
			if (m_arSlot[i].GetUnitUID() != -1)
				m_arSlot[i].ToggleSkillCharge(bShow);
		}
	}
}
