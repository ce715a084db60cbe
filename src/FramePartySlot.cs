/*
 * Displays one unit, whether owned, from another account or from the table only, and turns a click
 * into a unit_slot_clicked event. The command depends on the slot state and on the flags
 * m_bIsInven and m_bIsLineup. SetUnit, SetStaticUnit and SetDummy all fill the visuals through
 * ShowUnit and then update the markers and collider through RefreshSlot; setting slotState
 * refreshes them too. OnSelected runs on each click, may change the material selection held in
 * Info, and rewrites the button's event key. Only owned units keep their UID; the other two kinds
 * store -1, so the slot acts as empty for markers and clicks.
 */
using UnityEngine;

/// <summary>
/// Unit slot of the unit list, lineups and result screens. A click sends "unit_slot_clicked" with a
/// command built from the slot state (shared by the page through slotState), as FrameItemSlot does
/// for items.
/// </summary>
public class FramePartySlot : Frame
{
	public enum EState
	{
		eNormal,				// 유닛 정보 보기
		eChangeParty,			// 파티 편성
		eChangeLeader,			// 리더 변경
		eChangeRepresentUnit,	// 대표 유닛 변경
		eUnitLevelup,
		eUnitUpgrade,
		eUnitEvolution,
		eUnitOverlimit,
		eUnitSell,
		eColliderOff,
	}

	private UILabel uiName;
	private GUIGradeSprite uiGrade;
	private UITexture uiFace;
	private UILabel uiLevel;
	private UILabel uiUpgrade;
	private UISprite uiLeader;
	private UISprite uiParty;
	private UISprite uiSelected;
	private BoxCollider boxCollider;
	private UIButtonMessage uiMessage;

	/// <summary>
	/// Set on list slots of the unit inventory; it enables the party marker and the material
	/// choice.
	/// </summary>
	[HideInInspector]
	public bool m_bIsInven = false;
	/// <summary>
	/// Set on lineup board slots; it keeps the collider on even when the slot is empty and turns
	/// party-change clicks into swap.
	/// </summary>
	[HideInInspector]
	public bool m_bIsLineup = false;

	private EState m_eState = EState.eNormal;
	private long m_nUnitUID = -1;
	/// <summary>
	/// -1 until Init; the first Init fixes the index sent with every click.
	/// </summary>
	private int m_nIndex = -1;

	public void Awake()
	{
		uiName = Any.GetChild<UILabel>(transform, "name");
		uiGrade = Any.GetChild<GUIGradeSprite>(transform, "grade");
		uiFace = Any.GetChild<UITexture>(transform, "face");
		uiLevel = Any.GetChild<UILabel>(transform, "level");
		uiUpgrade = Any.GetChild<UILabel>(transform, "upgrade");
		uiLeader = Any.GetChild<UISprite>(transform, "leader");
		uiParty = Any.GetChild<UISprite>(transform, "party");
		uiSelected = Any.GetChild<UISprite>(transform, "selected");
		boxCollider = GetComponent<BoxCollider>();

		uiMessage = GetComponent<UIButtonMessage>();
		if (uiMessage != null)
		{
			// An onClickCall already set up on the prefab is kept; otherwise clicks call
			// OnSelected.
			if (uiMessage.onClickCall == null || !uiMessage.onClickCall.isValid)
				uiMessage.onClickCall = new EventDelegate(OnSelected);
			SetMessage("-1", string.Empty);
		}
	}

	public EState slotState
	{
		get { return m_eState; }
		set
		{
			m_eState = value;
			RefreshSlot();
		}
	}

	/// <summary>
	/// Takes effect once, like FrameItemSlot.Init; later changes go through SetUnit.
	/// </summary>
	public void Init(int index, long nUnitUID)
	{
		if (m_nIndex != -1)
			return;

		m_nIndex = index;
		SetUnit(nUnitUID);
	}

	public long GetUnitUID()
	{
		return m_nUnitUID;
	}

	public void SetDepth(int nParentDepth)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.depth = nParentDepth + 1;
		// Layers the parts above the parent; for example, parent depth 10 puts the slot at 11, the
		// face at 12, the texts and markers at 13 and the selection frame at 20.
		SetDepth(uiFace, nParentDepth + 2);
		SetDepth(uiName, nParentDepth + 3);
		SetDepth(uiLevel, nParentDepth + 3);
		SetDepth(uiUpgrade, nParentDepth + 3);
		SetDepth(uiLeader, nParentDepth + 3);
		SetDepth(uiParty, nParentDepth + 3);
		if (uiGrade != null)
			SetDepth(uiGrade.GetComponent<UIWidget>(), nParentDepth + 3);
		SetDepth(uiSelected, nParentDepth + 10);
	}

	private static void SetDepth(UIWidget widget, int nDepth)
	{
		if (widget != null)
			widget.depth = nDepth;
	}

	public void SetUnit(long nUnitUID)
	{
		m_nUnitUID = nUnitUID;

		JClass.JUnitInfo jUnit;
		// Both -1 and a UID the account does not hold show an empty slot, but m_nUnitUID keeps the
		// given value.
		if (m_nUnitUID != -1 && Info.UnitGetInfo(m_nUnitUID, out jUnit))
			ShowUnit(JData.GetUnitInfo((short)jUnit.m_sUnitID), jUnit);
		else
			ShowUnit(null, null);

		RefreshSlot();
	}

	// A unit of another account (friend helper): shown, but not clickable as one of ours.
	public void SetStaticUnit(JClass.JUnitInfo jUnit)
	{
		m_nUnitUID = -1;
		ShowUnit(jUnit == null ? null : JData.GetUnitInfo((short)jUnit.m_sUnitID), jUnit);
		RefreshSlot();
	}

	// A unit from the table only (no owned unit), e.g. a reward preview.
	public void SetDummy(JDict.JDictUnitInfo jDict)
	{
		m_nUnitUID = -1;
		ShowUnit(jDict, null);
		RefreshSlot();
	}

	public override void Refresh(GameObject obj)
	{
		SetUnit(m_nUnitUID);
	}

	private void ShowUnit(JDict.JDictUnitInfo jDict, JClass.JUnitInfo jUnit)
	{
		bool bShow = jDict != null;
		if (uiName != null)
			uiName.text = bShow ? jDict.m_strName : string.Empty;
		if (uiFace != null)
		{
			uiFace.gameObject.SetActive(bShow);
			if (bShow)
				uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDict.m_strIcon);
		}
		if (uiGrade != null)
		{
			uiGrade.gameObject.SetActive(bShow);
			// The overlimit flag of the grade sprite comes only from an owned unit, so table-only
			// units never show it.
			if (bShow)
				uiGrade.SetGrade(jDict.m_byGrade, jUnit != null && (byte)jUnit.m_byOverLimit > 0);
		}

		// Level and upgrade show only for an owned unit whose table entry is neither exp-only nor
		// upgrade-only.
		bool bGrowth = bShow && jUnit != null && !jDict.m_bOnlyExp && !jDict.m_bOnlyUpg;
		if (uiLevel != null)
		{
			uiLevel.gameObject.SetActive(bGrowth);
			uiLevel.text = bGrowth ? "Lv " + JData.UnitGetLevel(jDict.m_byGrade, (int)jUnit.m_nUnitExp) : string.Empty;
		}
		if (uiUpgrade != null)
			uiUpgrade.text = (bGrowth && (byte)jUnit.m_byUpgLv > 0) ? "+" + (byte)jUnit.m_byUpgLv : string.Empty;
	}

	// Markers and collider follow the unit and the state.
	private void RefreshSlot()
	{
		bool bUnit = m_nUnitUID != -1;

		if (uiLeader != null)
			uiLeader.gameObject.SetActive(bUnit && Info.IsLeader(m_nUnitUID, Info.m_byteSelectedParty));
		if (uiParty != null)
			uiParty.gameObject.SetActive(bUnit && m_bIsInven && Info.IsCurLineupUnit(m_nUnitUID));
		if (uiSelected != null)
			uiSelected.gameObject.SetActive(bUnit && IsSelected());

		if (boxCollider != null)
			boxCollider.enabled = m_eState != EState.eColliderOff && (bUnit || m_bIsLineup);
	}

	private bool IsSelected()
	{
		switch (m_eState)
		{
		case EState.eUnitLevelup:
			return m_bIsInven && Info.m_listMatUnitUID.Contains(m_nUnitUID);
		case EState.eUnitUpgrade:
		case EState.eUnitOverlimit:
			return m_bIsInven && Info.m_nMatUnitUID == m_nUnitUID;
		case EState.eUnitEvolution:
			return m_bIsInven && (Info.UnitEvolMat1 == m_nUnitUID || Info.UnitEvolMat2 == m_nUnitUID);
		case EState.eColliderOff:
			return false;
		default:
			// Outside the material states, a slot counts as selected when it holds the unit last
			// chosen through Select.
			return Info._selectedUnit != null && Info._selectedUnitUID == m_nUnitUID;
		}
	}

	private void SetMessage(string cmd, string arg)
	{
		uiMessage.uid = m_nUnitUID;
		uiMessage.SetEventKey("unit_slot_clicked", new string[] { cmd, arg }, new float[] { m_nIndex, m_nUnitUID });
	}

	private void Select()
	{
		Info._selectedUnit = this;
		Info.nSaveSelectedUnitUID = m_nUnitUID;
	}

	/// <summary>
	/// Click handler (the button's onClickCall): sets the command the button then sends and, in the
	/// material states, the shared material selection in Info.
	/// </summary>
	public void OnSelected()
	{
		if (uiMessage == null)
			return;

		bool bUnit = m_nUnitUID != -1;
		switch (m_eState)
		{
		case EState.eNormal:
			// Clicking an empty slot in eNormal sends -1 and leaves the selection alone.
			if (!bUnit)
			{
				SetMessage("-1", string.Empty);
				return;
			}
			Select();
			JDict.JDictUnitInfo jDict = GetDictInfo();
			// Units that are exp-only or upgrade-only open a separate info popup.
			SetMessage("popup_open", (jDict != null && (jDict.m_bOnlyExp || jDict.m_bOnlyUpg)) ? "PopupUnitInfoUpgOnly" : "PopupUnitInfo");
			return;

		case EState.eChangeParty:
			// Any click on the lineup swaps, and a click in the list cancels the party change.
			SetMessage(m_bIsLineup ? "swap" : "cancel", string.Empty);
			return;

		case EState.eChangeLeader:
			if (m_bIsLineup && bUnit)
			{
				Select();
				SetMessage("leader", string.Empty);
			}
			else
				SetMessage("cancel", string.Empty);
			return;

		case EState.eChangeRepresentUnit:
			// The UID travels as the argument; empty slots send -1.
			SetMessage(bUnit ? "represent" : "-1", m_nUnitUID.ToString());
			return;
		}

		// The material states below accept only owned units from the inventory list.
		if (!bUnit || !m_bIsInven)
		{
			SetMessage("-1", string.Empty);
			return;
		}

		// 재료 선택: the unit being grown cannot be its own material.
		if (m_eState != EState.eUnitEvolution && m_nUnitUID == Info._selectedUnitUID)
		{
			SetMessage("popup_msgbox", Strings.GetSTR("UI0153"));
			return;
		}

		switch (m_eState)
		{
		case EState.eUnitLevelup:
			// Toggles the unit: a chosen unit is removed, and a new one is added only while the
			// list is below nMaxLevelupMaterial. When the list is full, the click changes nothing
			// but still sends levelup.
			if (Info.m_listMatUnitUID.Contains(m_nUnitUID))
				Info.m_listMatUnitUID.Remove(m_nUnitUID);
			else if (Info.m_listMatUnitUID.Count < Info.nMaxLevelupMaterial)
				Info.m_listMatUnitUID.Add(m_nUnitUID);
			SetMessage("levelup", string.Empty);
			break;

		case EState.eUnitUpgrade:
		case EState.eUnitOverlimit:
			// Holds one material: clicking it again clears it, and clicking another unit replaces
			// it.
			Info.m_nMatUnitUID = (Info.m_nMatUnitUID == m_nUnitUID) ? -1 : m_nUnitUID;
			SetMessage(m_eState == EState.eUnitUpgrade ? "upgrade" : "overlimit", string.Empty);
			break;

		case EState.eUnitEvolution:
			// Clicking a chosen material clears it. A new unit fills slot 1 first, then slot 2,
			// and is ignored when both are set.
			if (Info.UnitEvolMat1 == m_nUnitUID)
				Info.UnitEvolMat1 = -1;
			else if (Info.UnitEvolMat2 == m_nUnitUID)
				Info.UnitEvolMat2 = -1;
			else if (Info.UnitEvolMat1 == -1)
				Info.UnitEvolMat1 = m_nUnitUID;
			else if (Info.UnitEvolMat2 == -1)
				Info.UnitEvolMat2 = m_nUnitUID;
			SetMessage("evolution", string.Empty);
			break;

		default:
			SetMessage("-1", string.Empty);
			break;
		}

		RefreshSlot();
	}

	private JDict.JDictUnitInfo GetDictInfo()
	{
		JClass.JUnitInfo jUnit;
		if (!Info.UnitGetInfo(m_nUnitUID, out jUnit))
			return null;

		return JData.GetUnitInfo((short)jUnit.m_sUnitID);
	}
}
