using UnityEngine;

/// <summary>
/// Item scene page: the item inventory. The slot state is shared through Info.m_eItemSlotState;
/// the equip and sell ACKs bring the page back to the normal state.
/// </summary>
public class PageItem : GUIPage
{
	private ItemInvenList m_itemInvenList;

	public void Awake()
	{
		keyEscape = "page_close";

		Info.pgItemList = this;

		m_itemInvenList = Any.GetChild<ItemInvenList>(transform, "ItemInvenList");
	}

	void OnDestroy()
	{
		if (Info.pgItemList == this)
			Info.pgItemList = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		if (m_itemInvenList != null)
			m_itemInvenList.RefreshAll();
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

		if (m_itemInvenList != null)
			m_itemInvenList.RefreshAll();
	}

	// The item just equipped on nUnitUID plays eff_name on its inventory slot.
	public void PlayEquipEffect(long nUnitUID, long nItemUID, string eff_name)
	{
		if (m_itemInvenList == null)
			return;

		FrameItemSlot slot = m_itemInvenList.GetSlot(nItemUID);
		if (slot == null)
			return;

		EffectSys.EffGUICreator creator = slot.GetComponent<EffectSys.EffGUICreator>();
		if (creator)
		{
			creator.eff_name = eff_name;
			creator.enabled = false;
			creator.enabled = true;
		}
	}
}
