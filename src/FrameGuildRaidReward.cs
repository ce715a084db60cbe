/*
 * Fills one row of a guild raid reward table for a grade. It looks up the grade's info, passes the
 * grade on to a nested FrameGuildGrade, and then sets the rank, reward count and buff labels from
 * localized strings. An unknown grade returns before anything changes.
 */
using UnityEngine;

using static JData;

public class FrameGuildRaidReward : Frame
{
	private UILabel				m_uiRank;
	private UILabel				m_uiReward;
	private UILabel				m_uiBuff;
	private FrameGuildGrade		m_frmGuildGrade;

	private void Awake()
	{
		m_uiRank				= Any.GetChild<UILabel>(transform, "Rank");
		m_uiReward				= Any.GetChild<UILabel>(transform.FindChild("RewardIcon"), "Reward");
		m_uiBuff				= Any.GetChild<UILabel>(transform.FindChild("BuffIcon"), "Buff");

		m_frmGuildGrade			= Any.GetChild<FrameGuildGrade>(transform, "FrameGuildGrade");
	}

	public void SetData(byte byGrade)
	{
		JDict.JDictGuildInfo jInfo;
		if(false == JData.Guild.m_dictGuildInfo.TryGetValue(byGrade, out jInfo))
			return;

		m_frmGuildGrade.SetData(byGrade);

		string strRank = string.Empty;
		// Grades 0 and 1 show the minimum rank. Higher grades show the maximum rank, in one of two
		// formats chosen by m_bPercent.
		if(byGrade < 2)
		{
			strRank				= Strings.GetSTR("UI0591", jInfo.m_byMinRank.ToString());
		}
		else
		{
			strRank				= Strings.GetSTR(jInfo.m_bPercent ? "UI0617" : "UI0616", jInfo.m_byMaxRank.ToString());
		}

		m_uiRank.text			= strRank;
		m_uiReward.text			= "x" + jInfo.m_nRewardCubic.ToString();

		// The gold rate is shown as a percentage, so 0.25 gives 25. Zero or a negative rate uses
		// the no-buff string instead.
		float nBuffCalc			= (jInfo.m_fAdvGoldRate * 100f);
		if(0 < nBuffCalc)
		{
			m_uiBuff.text		= Strings.GetSTR("UI0592", nBuffCalc.ToString());
		}
		else
		{
			m_uiBuff.text		= Strings.GetSTR("UI0594");
		}
	}
}
