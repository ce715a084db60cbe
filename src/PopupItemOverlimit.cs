using UnityEngine;

/// <summary>
/// Item overlimit popup: the item selected in the item list (Info._selectedItemUID) and a material of
/// the same item (Info.matItemUID) in two slots. While it is open the item slots of its list are in
/// the eItemOverlimit state, in which they pick the material; btnOverlimit sends "item_overlimit".
/// </summary>
public class PopupItemOverlimit : GUIPage
{
	private FrameItemSlot m_frmTarget;
	private FrameItemSlot m_frmMaterial;
	private ItemInvenList m_itemInvenList;

	public FrameWaitAbilityUp frmAbtUp;

	void Awake()
	{
		Info.puItemOver = this;

		m_frmTarget = PopupItemUpgrade.ItemGrowthSlot(transform, "Target");
		m_frmMaterial = PopupItemUpgrade.ItemGrowthSlot(transform, "Material");
		m_itemInvenList = Any.GetChild<ItemInvenList>(transform, "ItemInvenList");
		m_itemInvenList.eFilter = ItemInvenList.EFilterType.eOverlimit;
		Any.GetChild<UIButtonMessage>(transform, "btnOverlimit").SetEventKey("item_overlimit");

		frmAbtUp = GetComponent<FrameWaitAbilityUp>();
		frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitOver, m_frmTarget.transform, m_frmMaterial.transform);
	}

	void OnDestroy()
	{
		if (Info.puItemOver == this)
			Info.puItemOver = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		Info.m_eItemSlotState = FrameItemSlot.EState.eItemOverlimit;
		Refresh();
	}

	public override void OnClose()
	{
		base.OnClose();

		Info.matItemUID = -1;
		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
	}

	public override void OnFinishDirecting()
	{
		base.OnFinishDirecting();

		Refresh();
	}

	public void Refresh()
	{
		m_frmTarget.SetItem(Info._selectedItemUID);
		m_frmMaterial.SetItem(Info.matItemUID);
		m_itemInvenList.RefreshAll();
	}
}
