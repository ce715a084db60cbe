/*
 * Builds a purchase popup with four guild buff rows, each with a description and two buttons for
 * two levels of the same buff. Awake finds the row widgets. Init then fills them from the guild
 * buff buy table and binds each button to the select_guild_buff event with the buy ID and point
 * cost. RefreshNeedPoint updates the point cost label.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupBuyGuildBuff : GUIPage
{
	private struct GuildBuff
	{
		public UILabel              m_uiDesc;
		public UILabel              m_uiRate_1;
		public UILabel              m_uiRate_2;
		public UIButtonMessage      m_uiBtnMsg_1;
		public UIButtonMessage      m_uiBtnMsg_2;
	}
	
	private	UILabel                 m_uiNeedPoint;
	private GuildBuff[]             m_guildBuff;
	
	private byte                    m_bySelectBuff;
	public byte SelectBuff
	{
		get { return m_bySelectBuff; }
		set { m_bySelectBuff = value; }
	}
	
	private void Awake()
	{
		Info.puBuyGuildBuff = this;

		Transform   trBuffPanel = transform.FindChild("BuffPanel");
		if( trBuffPanel == null ) return;
		
		// Rows are found as Buff_1 to Buff_4; a missing row keeps null fields, and Init stops when
		// it reaches that row.
		m_guildBuff = new GuildBuff[4];
		for (int i = 0; i < m_guildBuff.Length; ++i )
		{
			Transform   trBuff      = trBuffPanel.FindChild("Buff_" + (i + 1));
			if( trBuff == null )    continue;
			
			m_guildBuff[i].m_uiDesc = trBuff.GetChild<UILabel>("Label");

			Transform   trBtn1              = trBuff.FindChild("Btn_1");
			m_guildBuff[i].m_uiRate_1       = trBtn1.GetChild<UILabel>("Label");

			Transform   trBtn2              = trBuff.FindChild("Btn_2");
			m_guildBuff[i].m_uiRate_2       = trBtn2.GetChild<UILabel>("Label");

			m_guildBuff[i].m_uiBtnMsg_1     = trBuff.GetChild<UIButtonMessage>("Btn_1");
			m_guildBuff[i].m_uiBtnMsg_2     = trBuff.GetChild<UIButtonMessage>("Btn_2");
		}

		m_uiNeedPoint   = transform.GetChild<UILabel>("NeedPoint");

		Init();
	}

	private void Init()
	{
		int nIndex      = 0;

		const string methodName = "select_guild_buff";
		// Walks the table in dictionary order and expects each buff's level-0 entry just before
		// its level-1 entry. Level 0 fills the description and the first button; level 1 fills the
		// second button and moves to the next row.
		foreach( System.Collections.Generic.KeyValuePair<byte, JDict.JDictGuildBuffBuyInfo> pair in JData.Guild.m_dictGuildBuffBuyInfo )
		{
			if( nIndex >= m_guildBuff.Length ) break;
			if( m_guildBuff[nIndex].m_uiDesc == null || m_guildBuff[nIndex].m_uiRate_1 == null || m_guildBuff[nIndex].m_uiRate_2 == null ||
			    m_guildBuff[nIndex].m_uiBtnMsg_1 == null || m_guildBuff[nIndex].m_uiBtnMsg_2 == null ) break;

			float fEff          = 0f;
			JDict.JDictBuffEffectInfo               buffEff         = JData.GetEffectInfo(pair.Value.m_strBuffID);
			// The first effect value is shown as a percentage, e.g. 0.15 becomes 15.
			if( buffEff != null ) fEff = (float)buffEff.listEffectiveness[0].m_fValue * 100f;

			float[] fParam = new float[2];
			// Button payload: buy ID first, then point cost.
			fParam[0] = pair.Value.m_byGuildBuffBuyID;
			fParam[1] = pair.Value.m_nUsePoint;

			char[] cSplit = {'_'};
			// The fourth '_'-separated part of the buff ID picks the button, so every ID needs at
			// least four parts.
			string[] strBuffID = pair.Value.m_strBuffID.Split(cSplit);

			if (strBuffID[3] == "0")
			{
				m_guildBuff[nIndex].m_uiDesc.text = Strings.GetSTR(JData.Guild.GetGuildBuffName(pair.Value.m_strBuffID));
				m_guildBuff[nIndex].m_uiRate_1.text = Strings.GetSTR("UI0769", fEff.ToString());
				m_guildBuff[nIndex].m_uiBtnMsg_1.SetEventKey(methodName, null, fParam);
			}
			else if (strBuffID[3] == "1")
			{
				m_guildBuff[nIndex].m_uiRate_2.text = Strings.GetSTR("UI0769", fEff.ToString());
				m_guildBuff[nIndex].m_uiBtnMsg_2.SetEventKey(methodName, null, fParam);
				++nIndex;
			}
		}
	}

	public void RefreshNeedPoint(float fUsePoint)
	{
		// E.g. 300 is shown as "300 pt".
		if( m_uiNeedPoint != null ) m_uiNeedPoint.text = fUsePoint + " pt";
	}
}
