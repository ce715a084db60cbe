using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item scene page: the item inventory and a row per unit with its weapon and accessory slots
/// (UnitEquipListItem). The slot state is shared through Info.m_eItemSlotState; the equip and sell
/// ACKs bring the page back to the normal state.
/// </summary>
public class PageItem : GUIPage
{
	private ItemInvenList m_itemInvenList;
	private Transform m_trUnitList;
	private Dictionary<long, UnitEquipListItem> m_dictUnitRow = new Dictionary<long, UnitEquipListItem>();
	private int m_nInvenSize = -1;

	public void Awake()
	{
		keyEscape = "page_close";

		Info.pgItemList = this;

		m_itemInvenList = Any.GetChild<ItemInvenList>(transform, "ItemInvenList");
		m_itemInvenList.m_bShowCnt = true;
		m_trUnitList = transform.FindChild("UnitList");
	}

	void OnDestroy()
	{
		if (Info.pgItemList == this)
			Info.pgItemList = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// The slots are made for one limit: a new limit (added slots) makes them again.
		if (m_nInvenSize != JData.MAX_ITEM_INVEN)
		{
			m_itemInvenList.RemoveAllInven();
			m_nInvenSize = JData.MAX_ITEM_INVEN;
		}
		m_itemInvenList.RefreshAll();
		RefreshUnitList();
	}

	// A row per owned unit, made once; each shows the unit's equipped items.
	private void RefreshUnitList()
	{
		foreach (long nUnitUID in Info.jAccountInfo.m_dictUnit.Keys)
		{
			UnitEquipListItem row;
			if (!m_dictUnitRow.TryGetValue(nUnitUID, out row))
			{
				row = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitEquipListItem")).GetComponent<UnitEquipListItem>();
				row.transform.parent = m_trUnitList;
				row.transform.localScale = Vector3.one;
				row.transform.localPosition = new Vector3(0f, -110f * m_dictUnitRow.Count, 0f);
				row.name = "Unit" + m_dictUnitRow.Count;
				row.transform.GetChild(1).name = "Weapon";
				row.transform.GetChild(2).name = "Accessory";
				row.SetUnit(nUnitUID);
				m_dictUnitRow.Add(nUnitUID, row);
			}
			row.SetWeapon(Info.ItemGetEquip(nUnitUID, JDict.EEquipType.eITEM_WEAPON));
			row.SetAccessory(Info.ItemGetEquip(nUnitUID, JDict.EEquipType.eITEM_ACCESSORY));
		}
	}

	// Back to viewing items: the selection and the chosen materials are dropped.
	public void ChangeStateNormal()
	{
		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
		Info._selectedItem = null;
		Info.nSaveSelectedItemUID = -99;
		Info.matItemUID = -1;
		Info.ItemEvolMat1 = -1;
		Info.ItemEvolMat2 = -1;

		OnFocus();
	}

	// The item stays selected while the player picks the unit slot to put it in.
	public void ChangeStateEquip(long nItemUID)
	{
		Info.m_eItemSlotState = FrameItemSlot.EState.eItemEquip;
		Info.nSaveSelectedItemUID = nItemUID;
		Info._selectedItem = m_itemInvenList.GetSlot(nItemUID);

		OnFocus();
	}

	// The item just equipped on nUnitUID plays eff_name on that unit's row.
	public void PlayEquipEffect(long nUnitUID, long nItemUID, string eff_name)
	{
		UnitEquipListItem row;
		if (m_dictUnitRow.TryGetValue(nUnitUID, out row))
			row.PlayEquipEffect(nItemUID, eff_name);
	}
}
