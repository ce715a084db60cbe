/*
 * One list row showing a unit with its weapon and accessory slots, built as three child frames in
 * Awake. The `Set*` methods change a slot's content only when the UID changes and otherwise just
 * refresh it; `SetUnit` also passes the unit on to both item slots.
 */
using UnityEngine;

public class UnitEquipListItem : Frame
{
	public void Awake()
	{
		// Each child is placed at a fixed x offset and drawn one depth above this row's sprite, so
		// it renders on top.
		this.m_uiUnit = NGUITools.AddChild(base.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
		this.m_uiUnit.transform.localPosition = new Vector3(-170f, 0f, 0f);
		this.m_uiUnit.SetDepth(base.GetComponent<UISprite>().depth + 1);
		this.m_uiUnit.slotState = FramePartySlot.EState.eColliderOff;
		this.m_uiWeapon = NGUITools.AddChild(base.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		this.m_uiWeapon.transform.localPosition = new Vector3(2f, 0f, 0f);
		this.m_uiWeapon.SetDepth(base.GetComponent<UISprite>().depth + 1);
		this.m_uiWeapon.Init(0, -1L, -1L);
		this.m_uiWeapon.m_bIsEquipSlot = true;
		this.m_uiAccessory = NGUITools.AddChild(base.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		this.m_uiAccessory.transform.localPosition = new Vector3(169f, 0f, 0f);
		this.m_uiAccessory.SetDepth(base.GetComponent<UISprite>().depth + 1);
		this.m_uiAccessory.Init(1, -1L, -1L);
		this.m_uiAccessory.m_bIsEquipSlot = true;
		// The cached UIDs already start at -1, so these calls leave the unit alone and only
		// refresh the two item slots.
		this.SetUnit(-1L);
		this.SetWeapon(-1L);
		this.SetAccessory(-1L);
	}

	public void SetWeapon(long nWeaponUID)
	{
		if (this.m_nWeaponUID != nWeaponUID)
		{
			this.m_uiWeapon.SetItem(nWeaponUID);
			this.m_nWeaponUID = nWeaponUID;
		}
		else
		{
			this.m_uiWeapon.RefreshSlot();
		}
	}

	public void SetAccessory(long nAccessoryUID)
	{
		if (this.m_nAccessoryUID != nAccessoryUID)
		{
			this.m_uiAccessory.SetItem(nAccessoryUID);
			this.m_nAccessoryUID = nAccessoryUID;
		}
		else
		{
			this.m_uiAccessory.RefreshSlot();
		}
	}

	public void SetUnit(long nUnitUID)
	{
		// Same unit UID means nothing changes here, not even a refresh.
		if (this.m_nUnitUID != nUnitUID)
		{
			this.m_uiUnit.slotState = FramePartySlot.EState.eColliderOff;
			this.m_uiUnit.SetUnit(nUnitUID);
			this.m_uiWeapon.SetUnit(nUnitUID);
			this.m_uiAccessory.SetUnit(nUnitUID);
			this.m_nUnitUID = nUnitUID;
		}
	}

	public void SetScrollView(UIScrollView scrollView)
	{
		// Lets drags on any slot scroll the list; each call adds another drag component.
		this.m_uiUnit.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
		this.m_uiWeapon.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
		this.m_uiAccessory.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
	}

	public void SetState(FrameItemSlot.EState eNewState)
	{
		// Writes the shared item slot state, which affects every row, not just this one.
		Info.m_eItemSlotState = eNewState;
	}

	public void PlayEquipEffect(long nItemUID, string eff_name)
	{
		EffectSys.EffGUICreator effGUICreator = null;
		// The accessory is checked first, so if both UIDs match, only the accessory plays.
		if (this.m_nAccessoryUID == nItemUID)
		{
			effGUICreator = this.m_uiAccessory.GetComponent<EffectSys.EffGUICreator>();
		}
		else if (this.m_nWeaponUID == nItemUID)
		{
			effGUICreator = this.m_uiWeapon.GetComponent<EffectSys.EffGUICreator>();
		}
		if (effGUICreator)
		{
			effGUICreator.eff_name = eff_name;
			// Turning the component off and back on makes it run its enable logic with the name
			// just set; clearing the name afterwards limits that effect to this one re-enable.
			effGUICreator.enabled = false;
			effGUICreator.enabled = true;
			effGUICreator.eff_name = string.Empty;
		}
	}

	private FramePartySlot m_uiUnit;

	private FrameItemSlot m_uiWeapon;

	private FrameItemSlot m_uiAccessory;

	private long m_nUnitUID = -1L;

	private long m_nWeaponUID = -1L;

	private long m_nAccessoryUID = -1L;
}
