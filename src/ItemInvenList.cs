/*
 * Builds a scrolling grid of inventory slots from the account's item dictionary. Awake finds the
 * scroll view, raises its panel depth and computes the top-left slot position. RefreshAll drops
 * items that have no dictionary entry or are filtered out, then sorts the rest. It creates slot
 * objects only when they do not already exist, laying them out in rows of m_nAlignAmount, and
 * assigns item UIDs to them in sorted order. It records each UID's slot index so GetSlot and
 * RefreshSlot can find it. eFilter and sortDesc take effect on the next RefreshAll, and
 * RemoveAllInven discards slots so they are rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JClass;

public class ItemInvenList : Frame
{
	public float m_fItemWidth = 0.0f;
	public float m_fItemHeight = 0.0f;
	public int m_nAlignAmount = 4;

	/// <summary>
	/// Local centre of the first slot, found from the panel size: a 400x300 panel with 100x100
	/// items gives (-150, 100).
	/// </summary>
	protected Vector3 m_squareOne;

	[HideInInspector]
	public bool m_bHideEmpty = false;

	[HideInInspector]
	public bool m_bShowCnt = false;

	private int m_nSlotCount = 0;

	private UILabel		m_uiTitle;
	private UIScrollView m_uiItemInven;

    /// <summary>
    /// Maps item UID to its index in mListItemSlot. A refresh overwrites existing entries but does
    /// not remove stale ones; only RemoveAllInven clears it.
    /// </summary>
    Dictionary<long, int> m_dicIndexKey;

	/// <summary>
	/// Holds one slot component per item slot. m_listItemInven holds every created object,
	/// including the trailing add-slot button.
	/// </summary>
	List<FrameItemSlot> mListItemSlot;
	List<GameObject> m_listItemInven;

	private EFilterType m_eFilter;
	private UISprite m_uiSortIcon;

	public void Awake()
	{
        m_dicIndexKey = new Dictionary<long, int>();

		mListItemSlot  = new List<FrameItemSlot>();
		m_listItemInven = new List<GameObject>();

		Transform trans = transform.FindChild("UIDragScrollView");
		if(trans != null)
		{
			m_uiItemInven = Any.GetChild<UIScrollView>(trans, "UIScrollView");
			m_uiItemInven.numMaintainActivate = 16;
		}

		UIPanel panel = m_uiItemInven.GetComponent<UIPanel>();
		// Keeps the scroll panel drawn two depths above this frame's widget.
		panel.depth = GetComponent<UIWidget>().depth + 2;

		m_uiTitle = Any.GetChild<UILabel>(transform, "LabelTitle");

		m_squareOne = new Vector3(-1.0f* panel.width / 2 + m_fItemWidth/2, panel.height / 2 - m_fItemHeight/2, 0);

		trans = transform.FindChild("BtnSort");
		if(trans != null)
			m_uiSortIcon = Any.GetChild<UISprite>(trans, "icon");
	}

	public EFilterType eFilter
	{
		set {m_eFilter = value;}
	}

	/// <summary>
	/// The first non-equipped item shown is renamed and registered as the tutorial button target,
	/// once per instance.
	/// </summary>
	private bool bIsTutorialSlot = true;

	// UI Refresh
	public void RefreshAll()
	{
		if(m_uiItemInven == null) return;

		m_nSlotCount = JData.MAX_ITEM_INVEN;

		string szTitle = Strings.GetSTR("UI0038");
		if(m_bShowCnt)
		{
			string szClr = "[0088ff]";
			if(Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN)
				szClr = "[ff0000]";
			szTitle = szTitle + "\n" + szClr + " (" + Info.jAccountInfo.m_dictItem.Count.ToString() + "/" + JData.MAX_ITEM_INVEN.ToString() + ")";
		}
		m_uiTitle.text = szTitle;

		List<KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>> listItem = new List<KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>>();

		System.Collections.IDictionaryEnumerator IDicItem = (System.Collections.IDictionaryEnumerator)Info.jAccountInfo.m_dictItem.GetEnumerator();
		IDicItem.Reset();
		while(IDicItem.MoveNext())
		{
			JClass.JItemInfo jItemInfo = (JClass.JItemInfo)IDicItem.Value;
			JDict.JDictItemInfo jDictItemInfo = JData.Item.GetItemInfo((short)jItemInfo.m_sItemID);

			if(jDictItemInfo == null)
			{
				Debug.LogError("Invalid Item! DictItemInfo is not exist! " + jItemInfo.m_sItemID);
				continue;
			}

			if(m_eFilter != EFilterType.eNone && IsFilter(jItemInfo))
				continue;

			listItem.Add(new KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>(jItemInfo, jDictItemInfo));
		}

		// With nSortDesc 1: non-upgrade-only items first, then equipped items, higher grade,
		// higher overlimit, higher upgrade level, then lower type value. nSortDesc -1 reverses
		// every key.
		listItem.Sort(delegate(KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo> x, KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo> y)
		{
			JClass.JItemInfo xInfo = x.Key;
			JClass.JItemInfo yInfo = y.Key;

			JDict.JDictItemInfo xDInfo = x.Value;
			JDict.JDictItemInfo yDInfo = y.Value;

			if(xDInfo.m_bOnlyUpg == false && yDInfo.m_bOnlyUpg)
				return -1*nSortDesc;

			if(xDInfo.m_bOnlyUpg && yDInfo.m_bOnlyUpg == false)
				return 1*nSortDesc;

			bool bIsXEquip = Info.IsEquipItem(xInfo.m_nItemUID);
			bool bIsYEquip = Info.IsEquipItem(yInfo.m_nItemUID);
			if(bIsXEquip != bIsYEquip)
				return (bIsXEquip ? -1 : 1)*nSortDesc;

			if(xDInfo.m_byGrade > yDInfo.m_byGrade)
				return -1*nSortDesc;

			if(xDInfo.m_byGrade < yDInfo.m_byGrade)
				return 1*nSortDesc;

			if(xInfo.m_byOverLimit > yInfo.m_byOverLimit)
				return -1*nSortDesc;

			if(xInfo.m_byOverLimit < yInfo.m_byOverLimit)
				return 1*nSortDesc;

			if(xInfo.m_byUpgLv > yInfo.m_byUpgLv)
				return -1*nSortDesc;

			if(xInfo.m_byUpgLv < yInfo.m_byUpgLv)
				return 1*nSortDesc;

			if(xDInfo.m_eType > yDInfo.m_eType)
				return 1*nSortDesc;

			if(xDInfo.m_eType < yDInfo.m_eType)
				return -1*nSortDesc;

			return 0;
		});

		// sort
		if(m_uiSortIcon != null)
		{
			if(nSortDesc > 0)
				m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
			else
				m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0,0,180));
		}

		int n = 0;
		System.Collections.IEnumerator IEList = listItem.GetEnumerator();
		IEList.Reset();

		// The unfiltered view runs one step past the slot count to place an add-slot button there;
		// filtered views stop at the slot count.
		while((m_eFilter == EFilterType.eNone)? n<=m_nSlotCount : n<m_nSlotCount)
		{
			// Hard stop at m_byUnitMaxExtendSlot regardless of the slot count.
			if(n == JData.Statics.m_byUnitMaxExtendSlot)
				break;
			
			bool bIsAddBtn = false;
			if(n == m_nSlotCount && n < JData.Statics.m_byUnitMaxExtendSlot)
				bIsAddBtn = true;

			GameObject goSlot = null;

			// Slot objects are created only once and reused by later refreshes.
			if(m_listItemInven.Count <= n)
			{
				// Row-major grid: with 4 per row, n = 6 gives row 1, column 2, so x = origin + 2
				// widths and y = origin - 1 height.
				int nH = (n / m_nAlignAmount);
				int nW = n - nH * m_nAlignAmount;
				float x = m_squareOne.x + (m_fItemWidth * nW);
				float y = m_squareOne.y - (m_fItemHeight * nH);

				if(bIsAddBtn)
					goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameAddItemSlot"));
				else
					goSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));

				goSlot.name = "{index:" + n.ToString() + "}";
				goSlot.transform.parent = m_uiItemInven.transform;
				goSlot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				goSlot.transform.localPosition = new Vector3(x, y, 0);
				goSlot.AddComponent<UIDragScrollView>().scrollView = m_uiItemInven;

				m_listItemInven.Add(goSlot);

				// The add button has no FrameItemSlot, so the loop ends before registering it.
				if(bIsAddBtn) break;

				FrameItemSlot itemSlot = goSlot.GetComponent<FrameItemSlot>();
				itemSlot.m_bIsInven = true;
				mListItemSlot.Add(itemSlot);
				mListItemSlot[n].Init(n, -1, -1);
			}

			if(bIsAddBtn) break;

			// -1 marks a slot left empty once the sorted list runs out.
			long nItemUID = -1;
			if(IEList.MoveNext())
				nItemUID = ((KeyValuePair<JClass.JItemInfo, JDict.JDictItemInfo>)IEList.Current).Key.m_nItemUID;

			mListItemSlot[n].SetItem(nItemUID);

			if(nItemUID != -1)
			{
                if (!m_dicIndexKey.ContainsKey(nItemUID))
                    m_dicIndexKey.Add(nItemUID, n);
                else m_dicIndexKey[nItemUID] = n;

				if(bIsTutorialSlot && !Info.IsEquipItem(nItemUID))
				{
					bIsTutorialSlot = false;
					mListItemSlot[n].name = "FrameItemSlot";
					SceneSys.JTuto.obj.addTutoBtn = mListItemSlot[n].transform;
				}
			}

			n++;
		}
	}

	public FrameItemSlot GetSlot(long nItemUID)
	{
		int idx = -1;
		if(!m_dicIndexKey.TryGetValue(nItemUID, out idx))
		{
			Debug.Log("Not Found Refresh Slot " + nItemUID);
			return null;
		}
		return mListItemSlot[idx];
	}

	public void RefreshSlot(long nItemUID)
	{
		int idx = -1;
		if(!m_dicIndexKey.TryGetValue(nItemUID, out idx))
		{
			Debug.Log("Not Found Refresh Slot " + nItemUID);
			return;
		}

		mListItemSlot[idx].RefreshSlot();
	}

	private int nSortDesc = 1;
	/// <summary>
	/// Stored as a multiplier of +1 or -1 that the sort comparer applies to every result.
	/// </summary>
	public bool sortDesc
	{
		get {return nSortDesc == 1;}
		set {
			if(value) nSortDesc = 1;
			else nSortDesc = -1;
		}
	}
	public bool activeSortButton
	{
		set {
			Transform sortButton = transform.FindChild("BtnSort");
			if(sortButton != null)
				sortButton.gameObject.SetActive(value);

			if(m_uiSortIcon != null)
				m_uiSortIcon.gameObject.SetActive(value);
		}
	}

	public enum EFilterType
	{
		eNone,
		eUpgrade,
		eEvolution,
		eOverlimit,
	}

	/// <summary>
	/// Returns true when the item should be hidden. Upgrade hides equipped items and the selected
	/// item. Evolution hides items that fail the evolution check, items already picked as
	/// materials, and items whose equip type or grade differs from a picked material. Overlimit
	/// hides the selected item and any item with a different item ID.
	/// </summary>
	public bool IsFilter(JClass.JItemInfo jItemInfo)
	{
		long nTempUID = -1;
		if(Info._selectedItem != null)
			nTempUID = Info._selectedItemUID;

		switch(m_eFilter)
		{
		case EFilterType.eUpgrade:
			if(Info.IsEquipItem(jItemInfo.m_nItemUID))
				return true;
			if(nTempUID == jItemInfo.m_nItemUID)
				return true;
			break;
		case EFilterType.eEvolution:
			if(!Info.ItemCheckEvolution(jItemInfo.m_nItemUID))
				return true;
			if((Info.ItemEvolMat1 != -1 && Info.ItemEvolMat1 == jItemInfo.m_nItemUID) ||
			   (Info.ItemEvolMat2 != -1 && Info.ItemEvolMat2 == jItemInfo.m_nItemUID))
				return true;

			if((Info.ItemEvolMat1 != -1 && !Info.ItemIsSameEquipType(Info.ItemEvolMat1, jItemInfo.m_nItemUID))	||
			   (Info.ItemEvolMat2 != -1 && !Info.ItemIsSameEquipType(Info.ItemEvolMat2, jItemInfo.m_nItemUID)))
				return true;
			
			if((Info.ItemEvolMat1 != -1 && !Info.ItemIsSameGrade(Info.ItemEvolMat1, jItemInfo.m_nItemUID)) ||
			   (Info.ItemEvolMat2 != -1 && !Info.ItemIsSameGrade(Info.ItemEvolMat2, jItemInfo.m_nItemUID)))
				return true;
			break;
		case EFilterType.eOverlimit:
			if(nTempUID == jItemInfo.m_nItemUID)
				return true;
			// The new instance is replaced through the out parameter; its ID is compared only when
			// the lookup succeeds.
			JClass.JItemInfo jResultItem = new JClass.JItemInfo();
			if(Info.ItemGetInfo(nTempUID, out jResultItem))
			{
				if(jResultItem.m_sItemID != jItemInfo.m_sItemID)
					return true;
			}
			break;
		}
		return false;
	}

	public void RemoveAllInven()
	{
		if(m_uiItemInven == null) return;

		if(m_listItemInven.Count > 0)
			m_listItemInven.Clear();

		if(mListItemSlot.Count > 0)
			mListItemSlot.Clear();

		m_dicIndexKey.Clear();

		// Destroy is deferred, so childCount stays stable while the loop runs.
		for(int i=0; i < m_uiItemInven.transform.childCount; i++)
			Destroy(m_uiItemInven.transform.GetChild(i).gameObject);
	}
}
