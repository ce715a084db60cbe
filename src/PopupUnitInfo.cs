/*
 * Shows the detail view of the unit in Info._selectedUnitUID: grade, name, leader skill, stats, a
 * 3D render and the two equipped item slots, plus menu and party buttons. OnFocus closes the popup
 * when nothing is selected; otherwise it fills the view from account and dictionary data and then
 * sets the buttons in SetButtonDisable. OnHide removes the 3D model, escape clears the shared
 * selection first, and BtnEvolution opens PopupUnitEvolution unless the unit is in a lineup.
 */
using UnityEngine;

public class PopupUnitInfo : GUIPage
{
	private UnitUIRender unit3D;
	private Transform trTitle;
	private UILabel uiName;
	private GUIGradeSprite uiGrade;
	private UIButtonMessage btnLvUp;
	private UIButtonMessage btnEvolution;
	private UIButtonMessage btnUpgrade;
	private UIButtonMessage btnOver;
	private UIButtonMessage btnDecompose;
	private UIButtonMessage btnSell;
	private UIButtonMessage btnReincarnation;
	private UIButtonMessage btnPartyOut;
	private UIButtonMessage btnPartyEnter;
	private UIButtonMessage btnPartyAllOut;
	private UILabel uiLeaderEffect;
	private UILabel uiLeaderCondition;
	private UILabel uiPartyIn;

	private FrameUnitStat frmStat;
	/// <summary>
	/// Weapon and accessory slots built in Awake.
	/// </summary>
	private FrameItemSlot[] m_arItemSlot = new FrameItemSlot[2];

	public void Awake()
	{
		unit3D = Any.GetChild<UnitUIRender>(transform.FindChild("Panel"), "UnitRender");
		trTitle = transform.FindChild("TitleBar");
		uiName = Any.GetChild<UILabel>(transform, "UnitName");

		uiGrade = Any.GetChild<GUIGradeSprite>(transform, "UnitGrade");

		Transform trContol = transform.FindChild("MenuControl");
		// Lvup
		btnLvUp = Any.GetChild<UIButtonMessage>(trContol, "btnLevelup");
		btnEvolution = Any.GetChild<UIButtonMessage>(trContol, "btnEvolution");
		btnUpgrade = Any.GetChild<UIButtonMessage>(trContol, "btnUpgrade");
		btnOver = Any.GetChild<UIButtonMessage>(trContol, "btnOverlimit");
		btnDecompose = Any.GetChild<UIButtonMessage>(trContol, "btnDecompose");
		btnSell = Any.GetChild<UIButtonMessage>(trContol, "btnSell");
		btnReincarnation = Any.GetChild<UIButtonMessage>(trContol, "btnReincarnation");

		HideIcon(btnLvUp.transform);
		HideIcon(btnEvolution.transform);
		HideIcon(btnUpgrade.transform);
		HideIcon(btnOver.transform);
		HideIcon(btnDecompose.transform);
		HideIcon(btnSell.transform);
		HideIcon(btnReincarnation.transform);

		Transform trParty = transform.FindChild("MenuParty");
		btnPartyOut = Any.GetChild<UIButtonMessage>(trParty, "btnPartyOut");
		btnPartyEnter = Any.GetChild<UIButtonMessage>(trParty, "btnPartyIn");
		btnPartyAllOut = Any.GetChild<UIButtonMessage>(trParty, "btnPartyOutAll");
		uiPartyIn = Any.GetChild<UILabel>(btnPartyEnter.transform, "Label");

		HideIcon(btnPartyOut.transform);
		HideIcon(btnPartyEnter.transform);
		HideIcon(btnPartyAllOut.transform);

		Transform trLeader = transform.FindChild("Leader");
		uiLeaderEffect = Any.GetChild<UILabel>(trLeader, "Effect");
		uiLeaderCondition = Any.GetChild<UILabel>(trLeader, "Condition");

		frmStat = Any.GetChild<FrameUnitStat>(transform, "UnitStat");

		// Slot i is parented to Item + i, scaled to 85% and initialised with index i and no item
		// (-1).
		for (int i = 0; i < 2; ++i)
		{
			GameObject goGUI = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));
			goGUI.transform.parent = transform.FindChild("Item" + i);
			goGUI.transform.localScale = Vector3.one * 0.85f;
			goGUI.transform.localPosition = Vector3.zero;

			m_arItemSlot[i] = goGUI.GetComponent<FrameItemSlot>();
			m_arItemSlot[i].DisableEquip();
			m_arItemSlot[i].Init(i, -1, -1);
		}
	}

	private void HideIcon(Transform trParent)
	{
		// Hides the Icon child and centers the Label; either may be absent.
		Transform trChoiceIcon1 = trParent.FindChild("Icon");
		Transform trChoiceLabel1 = trParent.FindChild("Label");
		if (!!trChoiceIcon1)
		{
			trChoiceIcon1.gameObject.SetActive(false);
		}
		if (!!trChoiceLabel1)
		{
			trChoiceLabel1.localPosition = Vector3.zero;
		}
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// 예외처리
		if (Info._selectedUnit == null)
		{
			Debug.LogWarning("Not exist selected Unit!!!");
			EventSys.EventKey evKey = new EventSys.EventKey();
			evKey.key = "popup_close";
			evKey.Run();

			return;
		}

		JClass.JUnitInfo jUI;
		if (Info.UnitGetInfo(Info._selectedUnitUID, out jUI))
		{
			JDict.JDictUnitInfo dictUnitInfo = JData.Unit.GetUnitInfo((short)jUI.m_sUnitID);
			if (dictUnitInfo != null)
			{
				uiGrade.SetSize(60, 60);
				uiGrade.SetGrade(dictUnitInfo.m_byGrade);
				// The upgrade level is appended only above zero, e.g. level 2 adds +2.
				uiName.text = dictUnitInfo.m_strName + (jUI.m_byUpgLv > 0 ? " +" + jUI.m_byUpgLv : string.Empty);
				JDict.JDictUnitLeaderSkillInfo dictLeaderSkill = JData.GetLeaderSkillInfo(jUI.m_sLeaderSkillID);
				if (dictLeaderSkill != null)
				{
					// The string id is 265 plus the condition value, so condition 2 reads UI0267.
					uiLeaderEffect.text = "[ff0000](" + Strings.GetSTR("UI0" + (265 + dictLeaderSkill.m_byteLeaderCondition)) + ")";
					uiLeaderCondition.text = "[0088ff]" + JData.GetEffectDesc(dictLeaderSkill.m_jEffective);
				}
				frmStat.Refresh(jUI);

				if (unit3D != null)
				{
					unit3D.unitUID = jUI.m_nUnitUID;
					unit3D.infoUnit = dictUnitInfo;
					unit3D.Refresh();
				}

				// Switches the item slots into the unit info context before their items are set.
				Info.m_eItemSlotState = FrameItemSlot.EState.eItemUnitInfo;

				// -1 marks an empty slot and stays when the unit has no entry in m_dictItemEquip;
				// index 0 is the weapon, 1 the accessory.
				long[] arTmp = { -1, -1 };
				JClass.JItemEquipUID idEquip;
				if (Info.jAccountInfo.m_dictItemEquip.TryGetValue(Info._selectedUnitUID, out idEquip))
				{
					arTmp[0] = idEquip.m_nWeaponUID;
					arTmp[1] = idEquip.m_nAccessoryUID;
				}
				for (int i = 0; i < 2; ++i)
				{
					m_arItemSlot[i].SetItem(arTmp[i]);
				}
			}
			else
			{
				Debug.LogError("Cannot found 3D Render");
			}

			// Shown whenever the unit record is found, even if the dictionary lookup failed;
			// OnHide hides them again.
			trTitle.gameObject.SetActive(true);
			uiGrade.gameObject.SetActive(true);
		}

		SetButtonDisable();
	}

	public override void OnHide()
	{
		base.OnHide();

		if (unit3D != null)
		{
			unit3D.RemoveUnit();
		}

		trTitle.gameObject.SetActive(false);
		uiGrade.gameObject.SetActive(false);
	}

	public override void OnEscapeKey()
	{
		// The selection is cleared before the base handler runs.
		InitSelectUnit();
		base.OnEscapeKey();
	}

	public void InitSelectUnit()
	{
		Info._selectedUnit = null;
		// Writes -99 rather than -1 to the saved selection id.
		Info.nSaveSelectedUnitUID = -99L;
	}

	public void SetButtonDisable()
	{
			// 편성 버튼
		bool bLineup = true;

		JClass.JUnitInfo unitInfo = new JClass.JUnitInfo();
		if (Info.UnitGetInfo(Info._selectedUnitUID, out unitInfo))
		{
			JDict.JDictUnitInfo unitDict = JData.Unit.GetUnitInfo((short)unitInfo.m_sUnitID);
			if (unitDict != null)
			{
				// Units that are only experience or upgrade material cannot join a party; if the
				// unit record is missing, the button stays enabled.
				if (unitDict.m_bOnlyExp || unitDict.m_bOnlyUpg)
				{
					bLineup = false;
				}
			}
		}

		btnPartyEnter.ButtonEnable(bLineup);

		// 편성해제 버튼
		if (!Info.IsLineupUnit(Info._selectedUnitUID))
		{
			// Outside every lineup the unit can only be added. Inside one it can always be removed
			// from all, but it can be taken out singly only from the current lineup, which also
			// switches the enter label to UI0014.
			uiPartyIn.text = Strings.GetSTR("UI0017");
			btnPartyOut.ButtonEnable(false);
			btnPartyAllOut.ButtonEnable(false);
		}
		else
		{
			if (Info.IsCurLineupUnit(Info._selectedUnitUID))
			{
				uiPartyIn.text = Strings.GetSTR("UI0014");
				btnPartyOut.ButtonEnable(true);
			}
			else
			{
				uiPartyIn.text = Strings.GetSTR("UI0017");
				btnPartyOut.ButtonEnable(false);
			}
			btnPartyAllOut.ButtonEnable(true);
		}

		// UnitCheckEnable returns a bit set, and each of the four menu buttons below is enabled
		// only when its bit is set; bMaxLvl holds the Levelup bit.
		int nChkEnable = Info.UnitCheckEnable(Info._selectedUnitUID, EChkFlag.Upgrade | EChkFlag.Levelup | EChkFlag.Evolution | EChkFlag.Overlimit );
		bool bMaxLvl = ((nChkEnable & EChkFlag.Levelup) == 0 ? false : true);

		if (Info.m_eCurDunType != JDict.EDunType.eDunChallenge)
		{
			btnLvUp.ButtonEnable(bMaxLvl);
			btnUpgrade.ButtonEnable(((nChkEnable & EChkFlag.Upgrade) == 0 ? false : true));
			btnEvolution.ButtonEnable(((nChkEnable & EChkFlag.Evolution) == 0 ? false : true));
			btnOver.ButtonEnable(((nChkEnable & EChkFlag.Overlimit) == 0 ? false : true));
			btnSell.ButtonEnable(true);
			btnDecompose.ButtonEnable(true);
			btnReincarnation.ButtonEnable(true);
		}
		else	// 도전 던전의 경우..
		{
			// All seven menu buttons go off and remove-all is turned off again, overriding the
			// choice above; enter and remove keep their state.
			btnLvUp.ButtonEnable(false);
			btnUpgrade.ButtonEnable(false);
			btnEvolution.ButtonEnable(false);
			btnOver.ButtonEnable(false);
			btnSell.ButtonEnable(false);
			btnDecompose.ButtonEnable(false);
			btnReincarnation.ButtonEnable(false);
			btnPartyAllOut.ButtonEnable(false);
		}
	}

	public void BtnEvolution()
	{
		// A unit in any lineup cannot be evolved: a message box shows and no popup opens.
		if (Info.IsLineupUnit(Info._selectedUnitUID) == true)
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0218"));
			return;
		}


		EventSys.EventKey evk = new EventSys.EventKey();
		evk.key = "popup_open";
		evk.cmds = new string[1];
		evk.cmds[0] = "PopupUnitEvolution";
		evk.Run(btnEvolution.transform);
	}
}
