using UnityEngine;

/// <summary>
/// List of the book page: one FrameBookUnitSlot per public unit of the unit table. Units the
/// account has owned (Info.jAccountInfo.m_dictUnitBook; the flag marks one that reached max level)
/// show bright with their name, the others dark with "?".
/// </summary>
public class UnitInvenListBook : MonoBehaviour
{
	private const float SLOT_GAP = 110f;
	private const int ALIGN_AMOUNT = 5;

	// The unit shown in the detail panel; -1 for none.
	[HideInInspector]
	public short sCurUnitID = -1;

	private System.Collections.Generic.List<FrameBookUnitSlot> m_listSlot = new System.Collections.Generic.List<FrameBookUnitSlot>();

	public void RefreshList()
	{
		foreach (FrameBookUnitSlot slot in m_listSlot)
			Destroy(slot.gameObject);
		m_listSlot.Clear();

		int nIdx = 0;
		foreach (JDict.JDictUnitInfo jDict in JData.Unit.m_dicUnit.Values)
		{
			if (!jDict.m_bPublic)
				continue;

			bool bMaxLv;
			bool bOwned = Info.jAccountInfo.m_dictUnitBook.TryGetValue(jDict.m_sUnitID, out bMaxLv);

			GameObject goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameBookUnitSlot"));
			goSlot.name = "{index:" + nIdx + "}";
			goSlot.transform.parent = transform;
			goSlot.transform.localPosition = new Vector3((nIdx % ALIGN_AMOUNT) * SLOT_GAP, -(nIdx / ALIGN_AMOUNT) * SLOT_GAP, 0f);
			goSlot.transform.localScale = Vector3.one;

			// SetUnit tints the face and grade after the slot's colour.
			goSlot.GetComponent<UISprite>().color = bOwned ? Color.white : Color.grey;
			FrameBookUnitSlot slot = goSlot.GetComponent<FrameBookUnitSlot>();
			slot.SetUnit(jDict.m_sUnitID, bOwned && bMaxLv, nIdx, jDict.m_eAttribute);
			Any.GetChild<UILabel>(goSlot.transform, "name").text = bOwned ? jDict.m_strName : "?";
			goSlot.GetComponent<UIButtonMessage>().onClickCall = new EventDelegate(slot.OnSelected);
			m_listSlot.Add(slot);
			++nIdx;
		}
	}

	// Marks the slot shown in the detail panel.
	public void RefreshSelSlot(int nIdx, JDict.EUnitAttr eAttr)
	{
		for (int i = 0; i < m_listSlot.Count; ++i)
		{
			Transform trSelected = m_listSlot[i].transform.FindChild("selected");
			if (trSelected != null)
				trSelected.gameObject.SetActive(i == nIdx);
		}
	}
}
