/*
 * A drop-down whose entries live in `dicValue`, keyed by ID, with one row per entry plus a header
 * row at index 0. `Refresh` creates missing rows, writes the selected entry's text into the header
 * and fills the other rows hidden; `ShowItem` expands them and `SelectItem` stores the choice and
 * collapses them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDropDownList : Frame
{
	public override void Start()
	{
		this.AddItem();
	}

	public void AddData(string strDesc, int nID)
	{
		this.dicValue.Add(nID, strDesc);
	}

	public void Refresh()
	{
		// `AddItem` itself calls `Refresh`, so rows keep being added until there is one per entry
		// plus the header; e.g. 3 entries yield 4 rows.
		if (this.dicValue.Count + 1 > this.mItems.Count)
		{
			for (int i = 0; i < this.dicValue.Count + 1 - this.mItems.Count; i++)
			{
				this.AddItem();
			}
		}
		if (this.dicValue.Count + 1 != this.mItems.Count)
		{
			Debug.LogError("Creation Item is failed.");
		}
		string str = string.Empty;
		// If `nCurID` has no entry, such as the initial -1, the header keeps its previous text.
		if (this.dicValue.TryGetValue(this.nCurID, out str))
		{
			this.mItems[0].SetValue(-1, str);
		}
		int nIdx = 1;
		IDictionaryEnumerator enumerator = this.dicValue.GetEnumerator();
		enumerator.Reset();
		while (enumerator.MoveNext() && nIdx < this.mItems.Count)
		{
			this.mItems[nIdx].SetValue((int)enumerator.Key, (string)enumerator.Value);
			// Entry rows are hidden on every refresh, so selecting collapses the list.
			this.mItems[nIdx].gameObject.SetActive(false);
			nIdx++;
		}
	}

	public void ShowItem()
	{
		for (int i = 1; i < this.mItems.Count; i++)
		{
			this.mItems[i].gameObject.SetActive(true);
		}
	}

	private void AddItem()
	{
		GameObject goItem = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UIDropDownItem"));
		goItem.transform.parent = base.transform;
		UIDropDownItem dropItem = goItem.GetComponent<UIDropDownItem>();
		dropItem.init(this.mItems.Count, base.transform);
		this.mItems.Add(dropItem);
		this.Refresh();
	}

	public void SelectItem(int nID)
	{
		this.nCurID = nID;
		this.Refresh();
	}

	[HideInInspector]
	public int nCurID = -1;

	[HideInInspector]
	public Dictionary<int, string> dicValue = new Dictionary<int, string>();

	private List<UIDropDownItem> mItems = new List<UIDropDownItem>();
}
