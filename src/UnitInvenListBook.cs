using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of the book page: one FrameBookUnitSlot per unit in the account's book
/// (Info.jAccountInfo.m_dictUnitBook, the flag marks a unit that reached max level once).
/// </summary>
public class UnitInvenListBook : MonoBehaviour
{
	private const float SLOT_GAP = 110f;
	private const int ALIGN_AMOUNT = 5;

	// The unit shown in the detail panel; -1 for none.
	[HideInInspector]
	public short sCurUnitID = -1;

	private List<FrameBookUnitSlot> m_listSlot = new List<FrameBookUnitSlot>();

	public void RefreshList()
	{
		foreach (FrameBookUnitSlot slot in m_listSlot)
			Destroy(slot.gameObject);
		m_listSlot.Clear();

		int nIdx = 0;
		foreach (KeyValuePair<short, bool> pair in Info.jAccountInfo.m_dictUnitBook)
		{
			JDict.JDictUnitInfo jDict = JData.GetUnitInfo(pair.Key);
			if (jDict == null)
				continue;

			GameObject goSlot = new GameObject("{index:" + nIdx + "}");
			goSlot.transform.parent = transform;
			goSlot.transform.localPosition = new Vector3((nIdx % ALIGN_AMOUNT) * SLOT_GAP, -(nIdx / ALIGN_AMOUNT) * SLOT_GAP, 0f);
			goSlot.transform.localScale = Vector3.one;

			FrameBookUnitSlot slot = goSlot.AddComponent<FrameBookUnitSlot>();
			slot.SetUnit(pair.Key, pair.Value, nIdx, jDict.m_eAttribute);
			goSlot.AddComponent<UIButtonMessage>().onClickCall = new EventDelegate(slot.OnSelected);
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
