/*
 * Drives one item slot on the inventory, equipment and crafting screens. It shows an item's name,
 * icon, grade, upgrade level and overlays, and turns a click into a command on its
 * UIButtonMessage. Its behaviour depends on the screen mode stored in Info and on selection state
 * shared through Info: the selected base item, one upgrade or overlimit material, and two
 * evolution materials. OnSelected writes that state and SetVisible reads it. Init sets the index
 * and owning unit once, and SetItem and RefreshSlot load item data and then refresh the collider,
 * arrow and overlays.
 */
using UnityEngine;
using JDict;

public class FrameItemSlot : Frame
{
	public enum EState
	{
		eNormal, // 아이템 정보 보기
		eItemEquip, // 아이템 장착
		eItemUpgrade, // 아이템 강화
		eItemEvolution, // 아이템 진화
		eItemOverlimit, // 아이템 각성
		eItemSell, // 아이템 매각
		eItemUnitInfo, //유닛 아이템 정보
		eItemDunReward, //던전 리워드 아이템 정보
	}

	// component
	private UILabel uiUID;

	private GUIGradeSprite uiGrade;

	private UITexture uiIcon;

	private UILabel uiUpgrade;

	private UISprite uiDownArrow;
		
	private BoxCollider boxCollider;

	private UILabel uiIsEquip;

	private UISprite uiSelected;

	private UISprite uiDisable;

	// working values
	[HideInInspector]
	public bool m_bIsEquipSlot = false; // 유닛 장비 슬롯
	[HideInInspector]
	public bool m_bIsInven = false; // 인벤 슬롯
	[HideInInspector]
	public bool m_bIsUpgOnly = false; // 강화 재료로만 사용할 수 있다.
	[HideInInspector]
	public bool m_bColliderOff = false;

	/// <summary>
	/// Holds the overlimit count of the last loaded item. IsCompareItemInfo compares it to decide
	/// whether the same UID has to be reloaded.
	/// </summary>
	byte m_byOverLimitCnt;

	/// <summary>
	/// A value of -1 means an empty slot or no unit. For m_nIndex, -1 means not yet initialised and
	/// is Init's run-once guard.
	/// </summary>
	private long m_nItemUID = -1L;
	private long m_nEquipUnitUID = -1L;
	/// <summary>
	/// m_nIndex is also cast to EEquipType for equip slots. In unit info mode it picks the tooltip
	/// x offset: index 0 gives -320 and any other index gives -171.
	/// </summary>
	private int m_nIndex = -1;

	private UIButtonMessage uiMessage;

	/// <summary>
	/// The mode is read from Info, so every slot shows the same mode at the same time.
	/// </summary>
	private EState m_eState
	{
		get { return Info.m_eItemSlotState; }
	}

	/// <summary>
	/// Rewrites uiMessage's cmds for the current mode: cmds[0] carries the command and cmds[1] its
	/// argument, either a page name or message text. Mode checks run before the switch and return
	/// without a command when the click is not allowed.
	/// </summary>
	public void OnSelected()
	{
		// Unit info and dungeon reward slots only set a tooltip event with the item UID and a
		// screen offset, then return.
		if (m_eState == EState.eItemUnitInfo || m_eState == EState.eItemDunReward)
		{
			string[] cmds = new string[1];
			cmds[0] = m_nItemUID.ToString();

			float[] vals = new float[2];
			if (m_eState == EState.eItemUnitInfo)
			{
				//위치 보정.
				vals[0] = (((m_nIndex == 0) ? -320f : -171f));
				vals[1] = -100f;
			}
			else
			{
				// Converts the parent's world position into UI units using half the root's manual
				// height. For example, manualHeight 720, screenRate 1 and x 0.5 give 180.
				vals[0] = GUIMgr.single.uiRoot.manualHeight * GUIMgr.screenRate / 2f * transform.parent.position.x;
				vals[1] = GUIMgr.single.uiRoot.manualHeight / 2f * transform.parent.position.y;
			}

			uiMessage.SetEventKey("show_item_tooltip", cmds, vals);
			return;
		}
		else
			uiMessage.cmds[0] = "-1";

		if (m_eState == EState.eItemUnitInfo)
			return;

		// In normal mode a click is refused while another item is already selected.
		if (m_eState == EState.eNormal && Info._selectedItem != null)
		{
			Debug.LogError("already exists selected item!" + '\n' + GetLogStr());
			return;
		}

		// Every mode except normal and evolution needs a selected base item, unless this slot is
		// an equip slot.
		if (m_eState != EState.eNormal && m_eState != EState.eItemEvolution && m_bIsEquipSlot == false && Info._selectedItem == null)
		{
			Debug.LogError("No item selected!" + '\n' + GetLogStr());
			return;
		}

		if (m_eState == EState.eNormal && m_nItemUID == -1L)
			return;

		long selectedItemUID = -1L;
		if (Info._selectedItem != null)
			selectedItemUID = Info._selectedItemUID;

		switch (m_eState)
		{
			// 아이템 정보 보기
		case EState.eNormal:
			uiMessage.cmds[0] = "popup_open";
			uiMessage.cmds[1] = "PopupItemInfo";

			// Recording this slot as the selected item makes the check above refuse further
			// normal-mode clicks.
			Info._selectedItem = GetComponent<FrameItemSlot>();
			Info.nSaveSelectedItemUID = m_nItemUID;
			break;

			// 아이템 장착
		case EState.eItemEquip:
			// Equip is sent only for an equip slot holding a different item than the selected one,
			// when the slot is empty or the equip types match. Everything else sends cancel.
			if (m_bIsEquipSlot == true && selectedItemUID != m_nItemUID &&
				(m_nItemUID == -1L || Info.ItemIsSameEquipType(selectedItemUID, m_nItemUID) == true))
			{
				uiMessage.cmds[0] = "equip";
			}
			else
			{
				uiMessage.cmds[0] = "cancel";
			}
			break;

			// 아이템 강화
		case EState.eItemUpgrade:
			// The selected base item must allow upgrading before this slot is toggled as its
			// material.
			if ((Info.ItemCheckEnable(selectedItemUID, EChkFlag.Upgrade) & EChkFlag.Upgrade) == 0)
			{
				uiMessage.cmds[0] = "popup_msgbox";
				uiMessage.cmds[1] = Strings.GetSTR("UI0062");
			}
			else if (SetMaterialItem() == false)
				uiMessage.cmds[0] = "popup_msgbox";
			else
				uiMessage.cmds[0] = "upgrade";
			break;

			// 아이템 진화
		case EState.eItemEvolution:
			if(false == SetEvolutionMat())
				uiMessage.cmds[0] = "popup_msgbox";
			else
				uiMessage.cmds[0] = "evolution";

			break;

			// 아이템 각성
		case EState.eItemOverlimit:
			// SetMaterialItem runs first and may set matItemUID, so a failed overlimit check has
			// to clear it again.
			if(false == SetMaterialItem() || false == CheckOverlimit(selectedItemUID))
			{
				uiMessage.cmds[0] = "popup_msgbox";
				Info.matItemUID = -1L;
			}
			else
			{
				uiMessage.cmds[0] = "overlimit";
			}
			break;

			// 유닛 아이템 정보 보기
		case EState.eItemUnitInfo:
			break;

		default:
			uiMessage.cmds[0] = "-1";
			Debug.Log("State not selected. - " + m_eState);
			break;
		}
	}

	/// <summary>
	/// Toggles this slot as the single upgrade or overlimit material: clicking the current material
	/// clears it, and clicking another item sets it. The selected base item itself and equipped
	/// items are rejected, and the message goes into cmds[1].
	/// </summary>
	private bool SetMaterialItem()
	{
		if (m_nItemUID == Info._selectedItemUID || Info.IsEquipItem(m_nItemUID))
		{
			if(m_nItemUID == Info._selectedItemUID)
				uiMessage.cmds[1] = Strings.GetSTR("UI0153");
			else
				uiMessage.cmds[1] = Strings.GetSTR("UI0120");

			return false;
		}

		if (Info.matItemUID == m_nItemUID)
			Info.matItemUID = -1L; // 클릭해제
		else
			Info.matItemUID = m_nItemUID;

		return true;
	}

	/// <summary>
	/// Validates this item and then toggles it into one of two evolution material slots. Every
	/// error check runs before any selection rule, so a rejected item never changes ItemEvolMat1 or
	/// ItemEvolMat2. For example, with both slots empty the item goes into Mat1, clicking it again
	/// clears Mat1, and a different item of the same grade goes into Mat2.
	/// </summary>
	private bool SetEvolutionMat()
	{
		// Error!
		// 1. 장착 아이템인 경우
		if (Info.IsEquipItem(m_nItemUID))
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0120");
			return false;
		}

		// 2. 진화 재료가 아닌 경우
		if ((Info.ItemCheckEnable(m_nItemUID, EChkFlag.Evolution) & EChkFlag.Evolution) == 0)
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0063");
			return false;
		}

		// 3. 아이템 정보가 없는 경우
		JClass.JItemInfo jitemInfo = new JClass.JItemInfo();
		if (!Info.ItemGetInfo(m_nItemUID, out jitemInfo))
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0065");
			return false;
		}

		// 4. 강화 횟수가 모자란 경우
		if (jitemInfo.m_byUpgLv < Info.nMininumEvolutionUpg)
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0066");
			return false;
		}

		// 5. 진화 재료1과 다른 장비타입인 경우
		if (Info.ItemEvolMat1 != -1L && Info.ItemEvolMat1 != m_nItemUID && !Info.ItemIsSameEquipType(Info.ItemEvolMat1, m_nItemUID))
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0237");
			return false;
		}

		// 6. 진화 재료2과 다른 장비타입인 경우
		if (Info.ItemEvolMat2 != -1L && Info.ItemEvolMat2 != m_nItemUID && !Info.ItemIsSameEquipType(Info.ItemEvolMat2, m_nItemUID))
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0237");
			return false;
		}

		// Normal
		// 1. 선택된 슬롯이 비어 있는 경우
		if (Info.ItemEvolMat1 == -1L && Info.ItemEvolMat2 == -1L)
		{
			Info.ItemEvolMat1 = m_nItemUID;
			return true;
		}

		// 2. 이미 선택된 재료인 경우
		if (Info.ItemEvolMat1 != -1L && Info.ItemEvolMat1 == m_nItemUID)
		{
			Info.ItemEvolMat1 = -1L;
			return true;
		}

		// 3. 이미 선택된 재료인 경우
		if (Info.ItemEvolMat2 != -1L && Info.ItemEvolMat2 == m_nItemUID)
		{
			Info.ItemEvolMat2 = -1L;
			return true;
		}

		// 4. 빈슬롯에 현재 재료와 동일한 등급의 재료가 선택되어 있는 경우
		if (Info.ItemEvolMat1 != -1L && Info.ItemIsSameGrade(Info.ItemEvolMat1, m_nItemUID))
		{
			Info.ItemEvolMat2 = m_nItemUID;
			return true;
		}

		// 5. 빈슬롯에 현재 재료와 동일한 등급의 재료가 선택되어 있는 경우
		if (Info.ItemEvolMat2 != -1L && Info.ItemIsSameGrade(Info.ItemEvolMat2, m_nItemUID))
		{
			Info.ItemEvolMat1 = m_nItemUID;
			return true;
		}

		// 6. 동일한 등급이 없는경우
		uiMessage.cmds[1] = Strings.GetSTR("UI0068");
		return false;
	}

	/// <summary>
	/// Overlimit requires the base item to allow it and the material to have the same item ID as
	/// the base.
	/// </summary>
	private bool CheckOverlimit(long nSelectedItemUID)
	{
		if ((Info.ItemCheckEnable(nSelectedItemUID, EChkFlag.Overlimit) & EChkFlag.Overlimit) == 0)
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0064");
			return false;
		}

		JClass.JItemInfo jSelectedItemInfo = new JClass.JItemInfo();
		JClass.JItemInfo jitemInfo = new JClass.JItemInfo();
		if (!Info.ItemGetInfo(nSelectedItemUID, out jSelectedItemInfo) || !Info.ItemGetInfo(m_nItemUID, out jitemInfo))
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0065");
			return false;
		}

		if (jSelectedItemInfo.m_sItemID != jitemInfo.m_sItemID)
		{
			uiMessage.cmds[1] = Strings.GetSTR("UI0069");
			return false;
		}

		return true;
	}

	/// <summary>
	/// Produces the state name followed by each ancestor's name up to the root, one per line, for
	/// the error logs.
	/// </summary>
	private string GetLogStr()
	{
		string strLog = m_eState.ToString();
		Transform tfParent = transform.parent;

		while (tfParent != null)
		{
			strLog += '\n' + tfParent.name;
			tfParent = tfParent.parent;
		}

		return strLog;
	}

	public void Awake()
	{
		uiUID = Any.GetChild<UILabel>(transform, "uid");

		uiGrade = Any.GetChild<GUIGradeSprite>(transform, "grade");
		uiIcon = Any.GetChild<UITexture>(transform, "icon");

		uiUpgrade = Any.GetChild<UILabel>(transform, "upgrade");

		uiDownArrow = Any.GetChild<UISprite>(transform, "downArrow");

		boxCollider = GetComponent<BoxCollider>();

		uiIsEquip = Any.GetChild<UILabel>(transform, "equiped");

		uiSelected = Any.GetChild<UISprite>(transform, "selected");

		uiDisable = Any.GetChild<UISprite>(transform, "disable");

		uiMessage = GetComponent<UIButtonMessage>();
	}

	/// <summary>
	/// Layers the widgets relative to the parent: frame +1, icon +2, text and grade +3, disable
	/// overlay +9 and selected overlay +10 on top. For example, parent 100 puts the selected
	/// overlay at 110.
	/// </summary>
	public void SetDepth(int nParentDepth)
	{
		GetComponent<UIWidget>().depth = nParentDepth + 1;
		uiIcon.depth = nParentDepth + 2;
		uiUID.depth = nParentDepth + 3;
		uiUpgrade.depth = nParentDepth + 3;
		uiDownArrow.depth = nParentDepth + 3;
		uiIsEquip.depth = nParentDepth + 3;
		uiGrade.GetComponent<UIWidget>().depth = nParentDepth + 3;
		uiSelected.depth = nParentDepth + 10;
		uiDisable.depth = nParentDepth + 9;
	}

	public long itemUID
	{
		get { return m_nItemUID; }
	}

	/// <summary>
	/// Shows or hides every child and then reapplies the arrow, collider, equipped marker, overlays
	/// and upgrade text. The refreshes run after SetActiveChildren so their own SetActive choices
	/// override it.
	/// </summary>
	private void SetVisible(bool bOpen)
	{
		NGUITools.SetActiveChildren(gameObject, bOpen);

		if (uiUID.gameObject.activeSelf)
			uiUID.gameObject.SetActive(true);

		RefreshDownArrow();
		RefreshBoxCollider();

		if (uiIsEquip != null)
		{
			if (m_bIsEquipSlot == false && Info.IsEquipItem(m_nItemUID) == true)
				uiIsEquip.gameObject.SetActive(true);
			else if (uiIsEquip.gameObject.activeSelf)
				uiIsEquip.gameObject.SetActive(false);
		}

		if (uiSelected != null)
		{
			// The selected overlay marks the inventory slot holding the selected base item, except
			// in evolution mode, where RefreshShadow marks the materials instead.
			if (m_bIsInven == true && m_nItemUID != -1L && m_eState != EState.eItemEvolution && Info._selectedItem != null && m_nItemUID == Info._selectedItemUID)
				uiSelected.gameObject.SetActive(true);
			else if (uiSelected.gameObject.activeSelf)
				uiSelected.gameObject.SetActive(false);
		}

		RefreshShadow();

		// 강화 레벨
		if (RefreshItemInfo() == false)
			uiUpgrade.text = string.Empty;
	}

	/// <summary>
	/// vals[0] and vals[1] pass the slot index and owning unit along with the button message.
	/// </summary>
	public void Init(int index, long nEquipUnit, long nItemUID)
	{
		if (m_nIndex != -1)
			return;

		m_nIndex = index;
		uiMessage.vals[0] = m_nIndex;
		uiMessage.vals[1] = nEquipUnit;

		m_nEquipUnitUID = nEquipUnit;

		if (nItemUID != -1L)
			SetItem(nItemUID);
	}

	public void RefreshSlot()
	{
		// After SetItem, IsCompareItemInfo skips the second SetItemUID call here unless the item's
		// overlimit count has changed.
		SetVisible((m_nItemUID != -1L) ? true : false);

		if (m_nItemUID != -1L)
			SetItemUID(m_nItemUID);
	}

	public void SetUnit(long nUnitUID)
	{
		m_nEquipUnitUID = nUnitUID;
		uiMessage.uid = m_nEquipUnitUID;
		uiMessage.vals[1] = m_nEquipUnitUID;
	}

	//----------------------------------------------------------
	// 장착 창에서만 사용 한다.
	//----------------------------------------------------------
	public void DisableEquip()
	{
		if (uiIsEquip == null)
			return;

		// Once the marker is destroyed, the null checks in SetVisible and in this method skip it.
		Destroy(uiIsEquip.gameObject);
		uiIsEquip = null;
	}

	public void SetItem(long nNewItemUID)
	{
		SetItemUID(nNewItemUID);
		RefreshSlot();
	}

	/// <summary>
	/// Returns true when the slot must reload: for a different UID, or for the same UID whose
	/// overlimit count changed. The same UID with an unchanged count, or with no item info, returns
	/// false.
	/// </summary>
	private bool IsCompareItemInfo(long nNewItemUID)
	{
		if (m_nItemUID == nNewItemUID)
		{
			JClass.JItemInfo jInfo;

			if (false == Info.ItemGetInfo(nNewItemUID, out jInfo))
				return false;

			if ((UtilSys.JByte)m_byOverLimitCnt == jInfo.m_byOverLimit)
				return false;
		}

		return true;
	}

	private void SetItemUID(long nNewItemUID)
	{
		if (false == IsCompareItemInfo(nNewItemUID))
			return;

		m_nItemUID = nNewItemUID;

		// An empty slot keeps its old widget contents; RefreshSlot hides the children instead.
		if (m_nItemUID == -1L)
			return;

		JClass.JItemInfo jitemInfo = new JClass.JItemInfo();
		if (!Info.ItemGetInfo(m_nItemUID, out jitemInfo))
		{
			Debug.LogError("Invalid Item UID! " + m_nItemUID);
			return;
		}

		// The count is stored before the dictionary lookup, so IsCompareItemInfo sees it even when
		// the item definition is missing.
		m_byOverLimitCnt = jitemInfo.m_byOverLimit;

		// 아이템
		JDictItemInfo djitemInfo = JData.Item.GetItemInfo((short)jitemInfo.m_sItemID);
		if (djitemInfo == null)
			return;

		m_bIsUpgOnly = djitemInfo.m_bOnlyUpg;

		uiUID.text = djitemInfo.m_strName;
		uiIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(djitemInfo.m_strIcon);
		uiIcon.material.mainTexture = uiIcon.mainTexture;

		// The grade sprite gets the overlimit flag when the item has one or more overlimits.
		bool bGradeOL = (byte)jitemInfo.m_byOverLimit > 0;
		uiGrade.SetGrade(djitemInfo.m_byGrade, bGradeOL);
	}

	private void RefreshDownArrow()
	{
		long selectedItemUID = -1L;
		if (Info._selectedItem != null)
			selectedItemUID = Info._selectedItemUID;

		// Treats m_nIndex as the slot's equip type. The arrow marks an equip slot that can take
		// the selected item.
		if (m_eState == EState.eItemEquip && m_bIsEquipSlot == true && Info.ItemIsSameEquipType(selectedItemUID, (EEquipType)m_nIndex))
			uiDownArrow.gameObject.SetActive(true);
		else
			uiDownArrow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Decides clickability in priority order: forced off first, then off for the base item itself
	/// in upgrade or overlimit mode, then on for any occupied slot, then on for an empty equip slot
	/// matching the selected item's type, and otherwise off.
	/// </summary>
	private void RefreshBoxCollider()
	{
		if (m_bColliderOff)
		{
			boxCollider.enabled = false;
			return;
		}

		long selectedItemUID = -1L;
		if (Info._selectedItem != null)
			selectedItemUID = Info._selectedItemUID;

		if ((m_eState == EState.eItemOverlimit && selectedItemUID == m_nItemUID) ||
			(m_eState == EState.eItemUpgrade && selectedItemUID == m_nItemUID))
		{
			boxCollider.enabled = false;
			return;
		}

		if (m_nItemUID != -1L)
		{
			boxCollider.enabled = true;
			return;
		}

		if (m_eState == EState.eItemEquip && m_bIsEquipSlot == true && Info.ItemIsSameEquipType(selectedItemUID, (EEquipType)(m_nIndex)) == true)
		{
			boxCollider.enabled = true;
			return;
		}

		boxCollider.enabled = false;
	}

	private void RefreshShadow()
	{
		bool bSelected = false;
		bool bDisable = false;

		// Selected materials show the selected overlay; any item that differs in grade or equip type
		// from a chosen evolution material is greyed out.
		if (m_bIsInven && m_nItemUID != -1L)
		{
			if (Info.m_listMatUnitUID.Contains(m_nItemUID) || Info.matItemUID == m_nItemUID ||
				Info.ItemEvolMat1 == m_nItemUID || Info.ItemEvolMat2 == m_nItemUID)
				bSelected = true;

			if ((Info.ItemEvolMat1 != -1L && Info.ItemIsSameGrade(Info.ItemEvolMat1, m_nItemUID) == false) ||
				(Info.ItemEvolMat1 != -1L && Info.ItemIsSameEquipType(Info.ItemEvolMat1, m_nItemUID) == false) ||
				(Info.ItemEvolMat2 != -1L && Info.ItemIsSameGrade(Info.ItemEvolMat2, m_nItemUID) == false) ||
				(Info.ItemEvolMat2 != -1L && Info.ItemIsSameEquipType(Info.ItemEvolMat2, m_nItemUID) == false))
				bDisable = true;
		}

		// Selected materials keep their button enabled so a second click can reach OnSelected
		// to deselect them.
		if (uiMessage != null)
			uiMessage.ButtonEnable(true);

		// bSelected only ever switches the overlay on; SetVisible has already switched it off
		// where needed.
		if (bSelected && uiSelected != null)
			uiSelected.gameObject.SetActive(true);

		if (uiDisable != null)
		{
			if (bDisable)
				uiDisable.gameObject.SetActive(true);
			else if (uiDisable.gameObject.activeSelf)
				uiDisable.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows "+N" for an upgrade level N above 0, so level 3 gives "+3", and hides the label at
	/// level 0. It returns false for an empty slot or missing info, and SetVisible then clears the
	/// text.
	/// </summary>
	private bool RefreshItemInfo()
	{
		if (m_nItemUID == -1L)
			return false;

		JClass.JItemInfo jitemInfo = new JClass.JItemInfo();
		if (!Info.ItemGetInfo(m_nItemUID, out jitemInfo))
			return false;

		if (jitemInfo.m_byUpgLv > 0)
		{
			uiUpgrade.text = '+' + jitemInfo.m_byUpgLv.ToString();
			uiUpgrade.gameObject.SetActive(true);
		}
		else
		{
			uiUpgrade.gameObject.SetActive(false);
		}

		return true;
	}
}
