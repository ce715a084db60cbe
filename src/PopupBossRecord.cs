using System.Collections.Generic;
using UnityEngine;
using JClass;

/// <summary>
/// Damage record of one boss raid: asks the server for the ranking of the boss (BossRank_REQ) and
/// lists the players with the damage they did.
/// </summary>
public class PopupBossRecord : GUIPage
{
	private UILabel m_uiBossName;
	private UILabel m_uiRecordList;

	void Awake()
	{
		m_uiBossName = Any.GetChild<UILabel>(transform, "BossName");
		m_uiRecordList = Any.GetChild<UILabel>(transform, "RecordList");
	}

	public void SetBossUID(long nBossUID)
	{
		JBossListInfo jBoss;
		if (Info.m_dicBossList.TryGetValue(nBossUID, out jBoss))
		{
			JDict.JDictMonsterInfo jMon = JData.GetMonster((short)jBoss.m_sMonsterID);
			m_uiBossName.text = jMon != null ? jMon.m_strName : string.Empty;
		}

		m_uiRecordList.text = string.Empty;
		JNetSys.JNetClient.Obj.BossRank_REQ(nBossUID);
	}

	// Keyed by rank.
	public void SetRecordList(Dictionary<byte, JBossDamageInfo> dicRecord)
	{
		List<byte> listRank = new List<byte>(dicRecord.Keys);
		listRank.Sort();

		string strList = string.Empty;
		foreach (byte byRank in listRank)
			strList += byRank + ". " + dicRecord[byRank].m_strNick + "  " + ((int)(float)dicRecord[byRank].m_fDamage).ToString("#,##0") + "\n";
		m_uiRecordList.text = strList;
	}
}
