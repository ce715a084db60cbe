using UnityEngine;

/// <summary>
/// Item evolution popup: two items of one grade and equip type (Info.ItemEvolMat1/2, the first
/// is the item selected in the item list when it can evolve) become an item of the next grade for
/// evolution stones (Info.m_eEvolStoneAttr). While it is open the item slots of its list are in the
/// eItemEvolution state, in which they pick the materials; btnEvolution sends "item_evolution".
/// </summary>
public class PopupItemEvolution : GUIPage
{
	private FrameItemSlot m_frmMat1;
	private FrameItemSlot m_frmMat2;
	private ItemInvenList m_itemInvenList;
	private UILabel m_uiStone;

	public FrameWaitAbilityUp frmAbtUp;

	void Awake()
	{
		Info.puItemEvol = this;

		m_frmMat1 = PopupItemUpgrade.ItemGrowthSlot(transform, "Material1");
		m_frmMat2 = PopupItemUpgrade.ItemGrowthSlot(transform, "Material2");
		m_itemInvenList = Any.GetChild<ItemInvenList>(transform, "ItemInvenList");
		m_itemInvenList.eFilter = ItemInvenList.EFilterType.eEvolution;
		m_uiStone = Any.GetChild<UILabel>(transform, "StoneLabel");
		Any.GetChild<UIButtonMessage>(transform, "btnEvolution").SetEventKey("item_evolution");

		frmAbtUp = GetComponent<FrameWaitAbilityUp>();
		frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.UnitEvol, m_frmMat1.transform, m_frmMat2.transform);
	}

	void OnDestroy()
	{
		if (Info.puItemEvol == this)
			Info.puItemEvol = null;
	}

	public override void OnOpen()
	{
		base.OnOpen();

		long nItemUID = Info._selectedItemUID;
		if (Info.ItemEvolMat1 == -1 && !Info.IsEquipItem(nItemUID) && (Info.ItemCheckEnable(nItemUID, EChkFlag.Evolution) & EChkFlag.Evolution) != 0)
			Info.ItemEvolMat1 = nItemUID;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		Info.m_eItemSlotState = FrameItemSlot.EState.eItemEvolution;
		Refresh();
	}

	public override void OnClose()
	{
		base.OnClose();

		Info.ItemEvolMat1 = -1;
		Info.ItemEvolMat2 = -1;
		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
	}

	// The new item is shown as a bought item is (the evolution ACK queued it).
	public override void OnFinishDirecting()
	{
		base.OnFinishDirecting();

		Refresh();
		if (Info.m_qItemShowMsgBox.Count > 0)
			SceneSys.JPage.obj.OpenPopup("PopupShopItemBuy");
	}

	public void Refresh()
	{
		m_frmMat1.SetItem(Info.ItemEvolMat1);
		m_frmMat2.SetItem(Info.ItemEvolMat2);
		m_itemInvenList.RefreshAll();

		JDict.EUnitAttr eAttr = Info.m_eEvolStoneAttr;
		m_uiStone.text = Strings.GetSTR("UI0" + (100 + (int)eAttr).ToString()) + " " + Info.ItemGetEvolStoneCount().ToString() + " / " + Info.GetStoneCnt(eAttr).ToString();
	}
}
