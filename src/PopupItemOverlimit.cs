using UnityEngine;

/// <summary>
/// Item overlimit popup: the item selected in the item list (Info._selectedItemUID) and a material of
/// the same item (Info.matItemUID) in two slots. While it is open the item slots of its list are in
/// the eItemOverlimit state, in which they pick the material; btnOverlimit sends "item_overlimit".
/// </summary>
public class PopupItemOverlimit : PopupItemGrowth
{
	void Awake()
	{
		Info.puItemOver = this;

		Setup(ItemInvenList.EFilterType.eOverlimit, FrameItemSlot.EState.eItemOverlimit, "btnOverlimit", "item_overlimit", FrameWaitAbilityUp.Mode.UnitOver);
	}

	void OnDestroy()
	{
		if (Info.puItemOver == this)
			Info.puItemOver = null;
	}
}
