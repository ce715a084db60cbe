/*
 * Entry screen for a boss raid. Awake registers it as Info.puBossReady and builds a UnitLineup
 * under the party list. Each OnFocus redraws the party, the reserved boss's name and face, and the
 * boss key count, so returning to the popup shows current data. RefreshUnitLineup and
 * SetButtonEnable are public, so code holding Info.puBossReady can redraw the party or lock the
 * start button.
 */
using UnityEngine;
using JClass;

/// <summary>
/// Boss raid entry popup for the reserved boss (Info.m_nReserveBossUID): the boss, the selected
/// party on its board and the boss keys held. Its start button sends "boss_start".
/// </summary>
public class PopupBossReady : GUIPage
{
	private UnitLineup m_unitLineup;
	private UILabel m_uiPartyName;
	private UILabel m_uiBossName;
	private UITexture m_uiBossFace;
	private UILabel m_uiKeyCnt;
	private UIButtonMessage m_uiBtnStart;

	public void Awake()
	{
		Info.puBossReady = this;

		Transform trParty = transform.FindChild("PartyList");
		m_uiPartyName = Any.GetChild<UILabel>(trParty, "partyName");
		// The lineup is a fresh instance of the container's UnitLineup prefab, moved under the
		// party list.
		m_unitLineup = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
		m_unitLineup.transform.parent = trParty;
		// Assigning transform.parent keeps the world scale, so local scale is reset to one; the
		// lineup then sits 15 units below the list's origin.
		m_unitLineup.transform.localScale = Vector3.one;
		m_unitLineup.transform.localPosition = new Vector3(0f, -15f, 0f);

		Transform trBoss = transform.FindChild("BossInfo");
		m_uiBossName = Any.GetChild<UILabel>(trBoss, "BossName");
		m_uiBossFace = Any.GetChild<UITexture>(trBoss, "BossFace");
		m_uiKeyCnt = Any.GetChild<UILabel>(trBoss, "KeyCnt");

		m_uiBtnStart = Any.GetChild<UIButtonMessage>(transform, "BtnStart");
		if (m_uiBtnStart != null)
			m_uiBtnStart.SetEventKey("boss_start", null, null);
	}

	void OnDestroy()
	{
		if (Info.puBossReady == this)
			Info.puBossReady = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		RefreshUnitLineup();
		// The slots are shown with colliders off, so the lineup cannot be edited from this popup.
		m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);

		JBossListInfo jBoss;
		// If the reserved boss UID is not in Info.m_dicBossList, the name and face keep whatever
		// they showed before.
		if (Info.m_dicBossList.TryGetValue(Info.m_nReserveBossUID, out jBoss))
		{
			JDict.JDictMonsterInfo jMon = JData.GetMonster((short)jBoss.m_sMonsterID);
			if (m_uiBossName != null)
				m_uiBossName.text = jMon != null ? jMon.m_strName : string.Empty;
			if (m_uiBossFace != null)
				m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jMon != null ? jMon.m_strIcon : "iconmondefault");
		}

		if (m_uiKeyCnt != null)
			m_uiKeyCnt.text = Info.jAccountInfo.m_sBossCompass + " / " + JData.Statics.m_sBossCompassMax;
	}

	public void RefreshUnitLineup()
	{
		m_uiPartyName.text = Info.GetCurPartyStr();
		m_unitLineup.SetParty();
	}

	public void SetButtonEnable(bool bEnable)
	{
		if (m_uiBtnStart != null)
			m_uiBtnStart.ButtonEnable(bEnable);
	}
}
