using UnityEngine;

/// <summary>
/// Item evolution popup: the item selected in the item list (Info._selectedItemUID) in a slot; while it is
/// open the item slots are in the eItemEvolution state, in which they pick the materials.
/// </summary>
public class PopupItemEvolution : GUIPage
{
	private FrameItemSlot m_frmTarget;

	void Awake()
	{
		Info.puItemEvol = this;

		GameObject goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));
		goSlot.transform.parent = transform;
		goSlot.transform.localScale = Vector3.one;
		goSlot.transform.localPosition = Vector3.zero;
		m_frmTarget = goSlot.GetComponent<FrameItemSlot>();
		m_frmTarget.m_bColliderOff = true;
	}

	void OnDestroy()
	{
		if (Info.puItemEvol == this)
			Info.puItemEvol = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		Info.m_eItemSlotState = FrameItemSlot.EState.eItemEvolution;
		m_frmTarget.SetItem(Info._selectedItemUID);
	}

	public override void OnClose()
	{
		base.OnClose();

		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
	}
}
