/*
 * Shows one selectable helper friend. Awake finds the child labels and spawns a lineup slot prefab
 * from the GUI container under this item, with its collider state off. Assigning collegue fills
 * the nick, leader unit and leader skill texts and stores the account UID in the button's first
 * value. The select and RefreshSelectTurn members toggle the selection marks.
 */
using UnityEngine;

public class FriendHelperItem : Frame
{
	UILabel m_uiNick = null;
	UILabel m_uiLSkillTaget = null;
	UILabel m_uiLSkillEff = null;
	UILabel m_uiSelectTurn = null;

	FramePartySlot m_uiUnit = null;

	UIButtonMessage m_uiBtnSelect = null;
	UISprite m_uiSelect = null;
	GameObject m_objSubText = null;

    public string  nick = string.Empty;

	void Awake()
	{
		m_uiBtnSelect = GetComponent<UIButtonMessage>();
		m_uiNick = Any.GetChild<UILabel>(transform, "Nick");
		m_uiLSkillTaget = Any.GetChild<UILabel>(transform, "LSkillTarget");
		m_uiLSkillEff = Any.GetChild<UILabel>(transform, "LSKillEff");
		m_uiSelect = Any.GetChild<UISprite>(transform, "select");
		m_uiSelectTurn = Any.GetChild<UILabel>(transform, "SelectTurn");

		m_uiUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
		m_uiUnit.transform.parent = this.transform;
		m_uiUnit.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
		m_uiUnit.transform.localPosition = new Vector3(-255.0f, 0.0f, 0.0f);
		m_uiUnit.name = "friendunit";
		m_uiUnit.slotState = FramePartySlot.EState.eColliderOff;

		m_objSubText = transform.FindChild("SubText").gameObject;
	}

	public JClass.JCollegueInfo collegue
    {
		set 
		{
			// When the account UID is 0 and a SubText child exists, the item uses a localized
			// default name and shows SubText instead of the server nick.
			m_uiBtnSelect.vals[0] = value.m_nAccountUID;
			if (value.m_nAccountUID == 0 && m_objSubText != null)
			{
				// 기본 프렌드
				nick = Strings.GetSTR("UI0835");
				m_objSubText.SetActive(true);
			}
			else
			{
				nick = value.m_strNick;
			}
			m_uiNick.text = nick;
			JClass.JUnitInfo jUnit = new JClass.JUnitInfo();
			// The unit is built from the friend's fields with UID -1 and is drawn only when the
			// leader unit ID has unit data.
			jUnit.m_nUnitUID = -1;
			jUnit.m_sUnitID = value.m_sLeaderUnitID;
			jUnit.m_nUnitExp = value.m_nUnitExp;
			jUnit.m_byUpgLv = value.m_byUnitUpgLv;

			JDict.JDictUnitInfo jDictUnit = JData.Unit.GetUnitInfo(value.m_sLeaderUnitID);

			if (jDictUnit != null)
			{
				m_uiUnit.SetStaticUnit(jUnit);
			}

			JDict.JDictUnitLeaderSkillInfo jDict = JData.GetLeaderSkillInfo(value.m_sLeaderSkillID);

			if (jDict != null)
			{
				// The condition byte is added to 265 to form the string key, so condition 2 reads
				// key UI0267.
				m_uiLSkillTaget.text = Strings.GetSTR("UI0" + ((int)(265 + jDict.m_byteLeaderCondition)).ToString());

				string strEffect = JData.GetEffectDesc(jDict.m_jEffective);
				m_uiLSkillEff.text = strEffect;
			}
		}
	}

    public bool select
    {
        set { m_uiSelect.gameObject.SetActive(value); }
    }

	public void RefreshSelectTurn(int nTurn, bool bActive)
	{
		if (m_uiSelectTurn == null) return;

		string strTurn = string.Empty;

		if (bActive == true)
		{
			strTurn = (nTurn + 1).ToString();
			string[] strValueParam = new string[]{"st", "nd", "rd", "th"};

			// Turns past the fourth share the last suffix: nTurn 0 shows 1st, 2 shows 3rd and 5
			// shows 6th.
			if (nTurn > 3)  nTurn = 3;
			strTurn += strValueParam[nTurn];
		}

		m_uiSelectTurn.text = strTurn;
		m_uiSelectTurn.gameObject.SetActive(bActive);
	}
}
