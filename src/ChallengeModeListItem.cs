/*
 * Fills one challenge stage card from a JChallengeMonInfo: the 1-based stage number, the dungeon
 * name looked up by ID, the clear marker and up to five monster faces. The five ID fields and five
 * HP fields are packed into parallel arrays so that one loop can handle them by index.
 */
using UnityEngine;
using JClass;

/// <summary>
/// One stage card of the challenge mode: stage number, dungeon name, the faces of its monsters
/// (black once defeated) and whether the stage is cleared.
/// </summary>
public class ChallengeModeListItem : Frame
{
	/// <summary>
	/// Must match the five Mon1..Mon5 children and the five ID and HP fields read in SetData.
	/// </summary>
	private const int MON_CNT = 5;

	private UILabel m_uiStage;
	private UILabel m_uiDunName;
	private GameObject m_objClear;
	private UITexture[] m_arMonFace = new UITexture[MON_CNT];

	void Awake()
	{
		m_uiStage = Any.GetChild<UILabel>(transform, "Stage");
		m_uiDunName = Any.GetChild<UILabel>(transform, "DunName");
		Transform trClear = transform.FindChild("Clear");
		if (trClear != null)
			m_objClear = trClear.gameObject;
		for (int i = 0; i < MON_CNT; ++i)
			m_arMonFace[i] = Any.GetChild<UITexture>(transform, "Mon" + (i + 1));
	}

	public void SetData(int nIdx, JChallengeMonInfo jInfo)
	{
		if (m_uiStage != null)
			m_uiStage.text = (nIdx + 1).ToString();

		JDict.JDictDungeonInfo jDun;
		if (m_uiDunName != null)
			m_uiDunName.text = JData.Dungeon.GetDungeon(jInfo.m_sDunID, out jDun) ? jDun.m_strName : string.Empty;
		if (m_objClear != null)
			m_objClear.SetActive(jInfo.m_bFinish);

		short[] arMonID = { jInfo.m_sMonID1, jInfo.m_sMonID2, jInfo.m_sMonID3, jInfo.m_sMonID4, jInfo.m_sMonID5 };
		int[] arCurHP = { jInfo.m_nMonCurHP1, jInfo.m_nMonCurHP2, jInfo.m_nMonCurHP3, jInfo.m_nMonCurHP4, jInfo.m_nMonCurHP5 };
		for (int i = 0; i < MON_CNT; ++i)
		{
			if (m_arMonFace[i] == null)
				continue;

			JDict.JDictMonsterInfo jMon = JData.GetMonster(arMonID[i]);
			// A monster ID not found in the table hides that face, so a stage with fewer monsters
			// shows fewer faces.
			m_arMonFace[i].gameObject.SetActive(jMon != null);
			if (jMon == null)
				continue;

			m_arMonFace[i].mainTexture = ContainerSys.UITexContainer.single.GetTex(jMon.m_strIcon);
			// Zero or negative current HP counts as defeated.
			m_arMonFace[i].color = arCurHP[i] > 0 ? Color.white : Color.black;
		}
	}
}
