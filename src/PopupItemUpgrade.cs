using UnityEngine;

/// <summary>
/// Item upgrade popup: the item selected in the item list (Info._selectedItemUID) and the material
/// (Info.matItemUID) in two slots, the gold it costs and the bonus of earlier failures. While it is
/// open the item slots of its list are in the eItemUpgrade state, in which they pick the material;
/// btnUpgrade sends "item_upgrade".
/// </summary>
public class PopupItemUpgrade : PopupItemGrowth
{
	private UILabel m_uiInfo;

	void Awake()
	{
		Info.puItemUpg = this;

		Setup(ItemInvenList.EFilterType.eUpgrade, FrameItemSlot.EState.eItemUpgrade, "btnUpgrade", "item_upgrade", FrameWaitAbilityUp.Mode.UnitUpg);
		m_uiInfo = Any.GetChild<UILabel>(transform, "InfoLabel");
	}

	/// <summary>A slot of a growth popup that only shows an item (no click, no "equipped" mark).</summary>
	public static FrameItemSlot ItemGrowthSlot(Transform trParent, string strName)
	{
		GameObject goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));
		goSlot.name = strName;
		goSlot.transform.parent = trParent;
		goSlot.transform.localScale = Vector3.one;
		goSlot.transform.localPosition = Vector3.zero;
		FrameItemSlot frmSlot = goSlot.GetComponent<FrameItemSlot>();
		frmSlot.m_bColliderOff = true;
		frmSlot.DisableEquip();
		return frmSlot;
	}

	void OnDestroy()
	{
		if (Info.puItemUpg == this)
			Info.puItemUpg = null;
	}

	public override void Refresh()
	{
		base.Refresh();

		JClass.JItemInfo jItem;
		float fFailBonus = Info.ItemGetInfo(Info._selectedItemUID, out jItem) ? (float)jItem.m_fUpgFailBonus : 0f;
		m_uiInfo.text = Strings.GetSTR("UI0207") + " " + NeedGold().ToString() + "G [00ff00]" + Strings.GetSTR("UI0060") + " " + (fFailBonus * 100.0f).ToString("##0.#") + "%[-]";
	}

	// Items are upgraded for the gold of a unit of their grade.
	public int NeedGold()
	{
		JClass.JItemInfo jItem;
		if (!Info.ItemGetInfo(Info._selectedItemUID, out jItem))
			return 0;

		JDict.JDictItemInfo jDict = JData.Item.GetItemInfo((short)jItem.m_sItemID);
		return jDict == null ? 0 : JData.Unit.GetUnitUpgradeUseGold(jDict.m_byGrade, (byte)jItem.m_byUpgLv);
	}
}

/// <summary>
/// What the item upgrade and overlimit popups share: the item selected in the item list
/// (Info._selectedItemUID) and the material (Info.matItemUID) in two slots over the item list,
/// whose item slots are in the popup's state while it is open.
/// </summary>
public abstract class PopupItemGrowth : GUIPage
{
	protected FrameItemSlot m_frmTarget;
	protected FrameItemSlot m_frmMaterial;
	protected ItemInvenList m_itemInvenList;
	private FrameItemSlot.EState m_eSlotState;

	public FrameWaitAbilityUp frmAbtUp;

	protected void Setup(ItemInvenList.EFilterType eFilter, FrameItemSlot.EState eSlotState, string strButton, string strEventKey, FrameWaitAbilityUp.Mode eMode)
	{
		m_frmTarget = PopupItemUpgrade.ItemGrowthSlot(transform, "Target");
		m_frmMaterial = PopupItemUpgrade.ItemGrowthSlot(transform, "Material");
		m_itemInvenList = Any.GetChild<ItemInvenList>(transform, "ItemInvenList");
		m_itemInvenList.eFilter = eFilter;
		m_eSlotState = eSlotState;
		Any.GetChild<UIButtonMessage>(transform, strButton).SetEventKey(strEventKey);

		frmAbtUp = GetComponent<FrameWaitAbilityUp>();
		frmAbtUp.SetupCombine(eMode, m_frmTarget.transform, m_frmMaterial.transform);
	}

	public override void OnFocus()
	{
		base.OnFocus();

		Info.m_eItemSlotState = m_eSlotState;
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

	public virtual void Refresh()
	{
		m_frmTarget.SetItem(Info._selectedItemUID);
		m_frmMaterial.SetItem(Info.matItemUID);
		m_itemInvenList.RefreshAll();
	}
}
