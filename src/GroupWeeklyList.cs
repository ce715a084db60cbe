/*
 * Rebuilds the weekly dungeon list on each SetCurList call. Old rows are destroyed, the difficulty
 * label is refreshed, and one WeeklyListItem row per known dungeon is created under the scroll
 * view and stacked downward. Each row's start button is rewired to call the row's SelectDungeon
 * and to open PopupPVEStart.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weekly (dimension) dungeon tab of the PVE list: today's open dungeons as WeeklyListItem rows and
/// the chosen difficulty. A row's start button selects its dungeon and opens PopupPVEStart.
/// </summary>
public class GroupWeeklyList : MonoBehaviour
{
	/// <summary>
	/// Vertical step between rows, in the scroll view's local units.
	/// </summary>
	private const float ITEM_HEIGHT = 160f;

	private UIScrollView m_uiWeeklyList;
	private UILabel m_uiDay;
	private UILabel m_uiDiffName;
	private GameObject m_objDiffPanel;
	private List<WeeklyListItem> m_listItem = new List<WeeklyListItem>();

	void Awake()
	{
		Transform trPanel = transform.FindChild("DraggablePanel");
		m_uiWeeklyList = Any.GetChild<UIScrollView>(trPanel, "UIDraggablePanel");
		m_uiDay = Any.GetChild<UILabel>(transform, "Day");
		m_uiDiffName = Any.GetChild<UILabel>(transform, "DiffName");
		Transform trDiff = transform.FindChild("difflist");
		if (trDiff != null)
			m_objDiffPanel = trDiff.gameObject;
	}

	public void SetCurDay(short sDay)
	{
		if (m_uiDay != null)
			m_uiDay.text = sDay.ToString();
	}

	public void SetCurList(List<short> listDunID, short sDay)
	{
		ClearWeeklyList();
		ChangeDiffName();

		for (int i = 0; i < listDunID.Count; ++i)
		{
			JDict.JDictDungeonInfo jDun;
			if (!JData.Dungeon.GetDungeon(listDunID[i], out jDun))
				continue;

			GameObject goItem = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("WeeklyListItem"));
			goItem.name = "{index:" + m_listItem.Count + "}";
			goItem.transform.parent = m_uiWeeklyList.transform;
			goItem.transform.localPosition = new Vector3(0f, -ITEM_HEIGHT * m_listItem.Count, 0f);
			// Lets a drag on a row scroll the list.
			goItem.AddComponent<UIDragScrollView>().scrollView = m_uiWeeklyList;

			WeeklyListItem item = goItem.GetComponent<WeeklyListItem>();
			item.SetData(jDun, true);
			if (item.btnStart != null)
			{
				UIButtonMessage btn = item.btnStart.gameObject.GetComponent<UIButtonMessage>();
				if (btn == null)
					btn = item.btnStart.gameObject.AddComponent<UIButtonMessage>();
				// Replaces any click handler already on the button with this row's SelectDungeon.
				btn.onClickCall = new EventDelegate(item.SelectDungeon);
				btn.SetEventKey("popup_open", new string[] { "PopupPVEStart" }, null);
			}
			m_listItem.Add(item);
		}
	}

	public void ChangeDiffName()
	{
		if (m_uiDiffName != null)
			m_uiDiffName.text = JData.GetDiffStr(Info.m_eCurSelectedDunDiff);
	}

	public void DiffButtonHide()
	{
		if (m_objDiffPanel != null)
			m_objDiffPanel.SetActive(false);
	}

	public void ClearWeeklyList()
	{
		foreach (WeeklyListItem item in m_listItem)
		{
			// Rows already destroyed elsewhere compare equal to null in Unity and are skipped.
			if (item != null)
				Destroy(item.gameObject);
		}
		m_listItem.Clear();
	}
}
