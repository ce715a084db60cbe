using UnityEngine;

/// <summary>
/// One unit of the unit selector popup (fragment and post unit choice): face, grade and name of a
/// table unit. A click makes it the selected fragment unit and enables the selector's choose button.
/// </summary>
public class FrameUnitSelector : FrameUnitResSlot
{
	private UISprite uiSelected;
	private short m_sUnitID = -1;

	protected override void Awake()
	{
		base.Awake();
		uiSelected = Any.GetChild<UISprite>(transform, "selected");

		UIButtonMessage uiMessage = GetComponent<UIButtonMessage>();
		if (uiMessage != null)
			uiMessage.onClickCall = new EventDelegate(OnSelected);
	}

	public short sUnitID
	{
		get { return m_sUnitID; }
		set
		{
			m_sUnitID = value;
			SetDictUnitID(m_sUnitID);
			RefreshUISelected();
		}
	}

	public void OnSelected()
	{
		Info._fragmentSelectUnit = this;
		if (Info.puUnitSelector)
			Info.puUnitSelector.enableButton = true;
	}

	public void RefreshUISelected()
	{
		if (uiSelected != null)
			uiSelected.gameObject.SetActive(m_sUnitID != -1 && Info.fragmentSelectUnitID == m_sUnitID);
	}
}
