/*
 * Drives the unit evolution and growth popup, and keeps all selection state in the shared Info
 * fields. UnitEvolMat1 fills the target slot and UnitEvolMat2 fills the material slot, a filtered
 * inventory list offers candidates, and labels show the stone cost or why growth is unavailable.
 * Awake builds both slots and registers the popup in Info.puUnitEvol. OnFocus seeds the target
 * from the selected unit, pushes the filter into the list and redraws slots, stone info, error
 * label and slot state, while OnClose resets both fields to -1.
 */
using UnityEngine;

public class PopupUnitEvolution : GUIPage
{
	private FramePartySlot m_uiTargetUnit = null;
	private FramePartySlot m_uiMaterialUnit = null;
	public FrameWaitAbilityUp frmAbtUp;

	private UnitInvenList m_unitInvenList = null;
	private UISprite m_uiStoneType = null;
	private UILabel m_uiStoneInfo = null;
	private UILabel m_uiError = null;
	private UILabel m_uiEvolInfo = null;

	public UIButtonMessage btnEvol;

	private bool bTabGrowupInit = false;
	private bool bTabEvolInit = false;

	/// <summary>
	/// Starts as eEvolution while Awake gives the list eGrowup; OnFocus copies this value into the
	/// list.
	/// </summary>
	UnitInvenList.EFilterType m_eFilter = UnitInvenList.EFilterType.eEvolution;
	/// <summary>
	/// Last UnitEvolMat2 seen by RefreshInfoLabel, so the equip or dequip sound plays once per
	/// change.
	/// </summary>
	private long uidPrev = -1;

	public void Awake()
	{
		m_unitInvenList = Any.GetChild<UnitInvenList>(transform, "UnitInvenList");
		m_unitInvenList.eFilter = UnitInvenList.EFilterType.eGrowup;
		m_unitInvenList.m_bHideEmpty = true;
		m_uiEvolInfo = Any.GetChild<UILabel>(m_unitInvenList.transform, "staticinfo");

		Transform ttLine = transform.FindChild("EvolutionList");
		btnEvol = Any.GetChild<UIButtonMessage>(ttLine, "btnEvolution");

		// target unit
		m_uiTargetUnit = NGUITools.AddChild(ttLine.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
		m_uiTargetUnit.transform.localPosition = new Vector3(-150, 140, 0);
		// Only the material slot keeps reacting to clicks.
		m_uiTargetUnit.GetComponent<UIButtonMessage>().enabled = false;

		// material unit
		m_uiMaterialUnit = NGUITools.AddChild(ttLine.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
		m_uiMaterialUnit.transform.localPosition = new Vector3(150, 140, 0);

		m_uiStoneType = Any.GetChild<UISprite>(ttLine, "stoneType");
		m_uiStoneInfo = Any.GetChild<UILabel>(ttLine, "stoneInfo");
		m_uiError = Any.GetChild<UILabel>(ttLine, "error");

		Info.puUnitEvol = this;

		frmAbtUp = GetComponent<FrameWaitAbilityUp>();
		// Needs both slots, so they are created first.
		frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitEvol, m_uiTargetUnit.transform, m_uiMaterialUnit.transform);

		RefreshUnitEvolution();
	}

	UnitInvenList.EFilterType eFilter
	{
		get
		{
			return m_eFilter;
		}
		set
		{
			Debug.Log("Change Filter : " + m_eFilter + " > " + value);
			m_eFilter = value;
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// No selected unit while an evolution result is recorded means there is nothing to show,
		// so the popup closes itself instead of refreshing.
		if (Info._selectedUnit == null && Info.UnitEvolResult != -1)
		{
			EventSys.EventKey evKey = new EventSys.EventKey();
			evKey.key = "popup_close";
			evKey.Run();

			return;
		}

		// The selected unit becomes the target only while both slots are empty; an existing choice
		// is kept.
		if (Info.UnitEvolMat1 == -1 && Info.UnitEvolMat2 == -1 && Info._selectedUnit != null)
		{
			Info.UnitEvolMat1 = Info._selectedUnitUID;
		}

		m_unitInvenList.eFilter = eFilter;
		m_unitInvenList.RefreshUnitInven();

		RefreshUnitEvolution();
		RefreshInfoLabel();
		RefreshEvolutionErr();

		ChangeState(FramePartySlot.EState.eUnitEvolution);
	}

	public override void OnClose()
	{
		base.OnClose();

		Info.UnitEvolMat1 = -1;
		Info.UnitEvolMat2 = -1;
	}

	public override void OnFinishDirecting()
	{
		base.OnFinishDirecting();

		RefreshUnitEvolution();
	}

	public void RefreshUnitEvolution()
	{
		if (m_uiTargetUnit != null)
		{
			m_uiTargetUnit.SetUnit(Info.UnitEvolMat1);
		}

		if (m_uiMaterialUnit != null)
		{
			m_uiMaterialUnit.SetUnit(Info.UnitEvolMat2);
		}
	}

	public void ChangeState(FramePartySlot.EState eNewState)
	{
		m_unitInvenList.SetState(eNewState);
		m_uiTargetUnit.slotState = eNewState;
		m_uiMaterialUnit.slotState = eNewState;
	}

	public void TabGrowup()
	{
		// The first call only arms the flag and changes nothing, and the filter switches from the
		// second call on. TabEvolution follows the same rule with its own flag.
		if (!bTabGrowupInit)
		{
			bTabGrowupInit = true;
			return;
		}

		eFilter = UnitInvenList.EFilterType.eGrowup;
		m_unitInvenList.eFilter = UnitInvenList.EFilterType.eGrowup;
		m_unitInvenList.RefreshUnitInven();
		RefreshEvolutionErr();

		ChangeState(FramePartySlot.EState.eUnitEvolution);
		m_uiEvolInfo.text = Strings.GetSTR("UI0924");
	}

	public void TabEvolution()
	{
		if (!bTabEvolInit)
		{
			bTabEvolInit = true;
			return;
		}

		eFilter = UnitInvenList.EFilterType.eEvolution;
		m_unitInvenList.eFilter = UnitInvenList.EFilterType.eEvolution;
		m_unitInvenList.RefreshUnitInven();
		RefreshEvolutionErr();

		ChangeState(FramePartySlot.EState.eUnitEvolution);
		m_uiEvolInfo.text = Strings.GetSTR("UI0925");
	}

	void RefreshEvolutionErr()
	{
		// The error label is shown only when the growth list has no candidates; every other case
		// hides it.
		if (eFilter == UnitInvenList.EFilterType.eGrowup && m_unitInvenList.isEmpty)
		{
			JClass.JUnitInfo jUIsel;
			if (Info.UnitGetInfo(Info.UnitEvolMat1, out jUIsel))
			{
				string strErr = string.Empty;
				JDict.JDictUnitInfo dictUnitInfo = JData.GetUnitInfo((short)jUIsel.m_sUnitID);
				if (dictUnitInfo != null)
				{
					// Grade 3 or below gives UI0934, a higher grade without a growth target (-1)
					// gives UI0935, and anything else gives an empty text. If UnitEvolMat1 is not
					// found, the label is left untouched.
					if (dictUnitInfo.m_byGrade <= 3)
					{
						strErr = Strings.GetSTR("UI0934");
					}
					else if (dictUnitInfo.m_sGrowupUnitID == -1)
					{
						strErr = Strings.GetSTR("UI0935");
					}
				}

				m_uiError.text = strErr;
				m_uiError.gameObject.SetActive(true);
			}
		}
		else
		{
			m_uiError.gameObject.SetActive(false);
		}
	}

	public void RefreshInfoLabel()
	{
		long uidSel = -1;
		if (Info.UnitEvolMat1 != -1)
		{
			uidSel = Info.UnitEvolMat1;
		}
		else if (Info.UnitEvolMat2 != -1)
		{
			uidSel = Info.UnitEvolMat2;
		}

		// sound play
		if (uidPrev != Info.UnitEvolMat2)
		{
			// uidPrev starts at -1, so an empty material on the first call plays no sound.
			if (Info.UnitEvolMat2 != -1)
			{
				ContainerSys.SoundContainer.single.Play("equip");

				EffectSys.EffGUICreator eff = m_uiMaterialUnit.GetComponent<EffectSys.EffGUICreator>();
				if (eff)
				{
					eff.eff_name = "clickenter";
					// Turning the creator off and on again replays the click effect even if it was
					// already enabled.
					eff.enabled = false;
					eff.enabled = true;
				}
			}
			else
			{
				ContainerSys.SoundContainer.single.Play("dequip");
			}

			uidPrev = Info.UnitEvolMat2;
		}

		// 재료하나도 선택 안 됨
		if (uidSel == -1)
		{
			m_uiStoneType.gameObject.SetActive(false);
			m_uiStoneInfo.gameObject.SetActive(false);
			return;
		}
		m_uiStoneType.gameObject.SetActive(true);
		m_uiStoneInfo.gameObject.SetActive(true);

		JClass.JUnitInfo jUIsel = new JClass.JUnitInfo();
		if (!Info.UnitGetInfo(uidSel, out jUIsel))
		{
			Debug.LogError("Cannot Found Unit! " + uidSel);
			return;
		}

		JDict.JDictUnitInfo dictUnit = JData.GetUnitInfo((short)jUIsel.m_sUnitID);
		if (dictUnit == null)
		{
			Debug.LogError("Cannot Found Unit! " + uidSel);
			return;
		}

		// 성장소재
		// 재료 스톤 정보
		JDict.JAttrStone attrStone = new JDict.JAttrStone(dictUnit.m_eAttribute);
		m_uiStoneType.spriteName = attrStone.spriteName;

		// 지금 갖고 있는 수
		int nStoneHave = Info.GetStoneCnt(dictUnit.m_eAttribute);
		// 필요한 수
		int nStoneNeed = JData.Unit.GetUseStoneCountByUnitGrade(dictUnit.m_byGrade);
		// Example: owning 2 of 5 needed stones shows a red 2 / 5 with owned 2, and owning 8 shows
		// a green 5 / 5 with owned 8, because the count is clamped to the need. A need of zero or
		// less shows the green UI0719 text.
		if (nStoneNeed > 0)
		{
			m_uiStoneInfo.text = attrStone.text + " " + (nStoneHave < nStoneNeed ? "[ff0000]" : "[00ff00]") + Mathf.Min(nStoneHave, nStoneNeed) + " / " + nStoneNeed + "   (" + Strings.GetSTR("UI0231") + " " + nStoneHave + ")";
		}
		else
		{
			m_uiStoneInfo.text = "[00ff00]" + Strings.GetSTR("UI0719");
		}
	}
}
