/*
 * Builds a scrollable grid of unit slots from the account's unit dictionary, optionally hiding
 * units that the current material-selection mode rules out, then sorting them by a fixed chain of
 * criteria. Awake caches the child widgets and works out the top-left slot centre, and
 * RefreshUnitInven lays slots out from it in rows of m_nAlignAmount. RefreshUnitInven reuses slot
 * objects already built by earlier calls and records which slot index each unit UID landed in,
 * which GetSlot and RefreshSlot then look up. RemoveAllInven drops both slot lists and destroys
 * the scroll view's children, so the next refresh rebuilds every slot.
 */
using UnityEngine;
using System.Collections.Generic;
using ContainerSys;
using SceneSys;

public class UnitInvenList : Frame
{
    /// <summary>
    /// Selects which rule IsFilter applies; eNone skips filtering entirely and is the only mode
    /// that gets an extra add-slot button after the unit slots.
    /// </summary>
    public enum EFilterType
    {
        eNone,
        eLevelup,           // 레벨업 재료만
        eUpgrade,           // 승급 재료만
        eEvolution,         // 진화 재료만
        eGrowup,            // 초월 재료만
        eOverlimit,
    }

    /// <summary>
    /// Tutorial flags, cleared once a non-lineup slot and a lineup slot have each been tagged; they
    /// are never set again, so tagging happens only for this instance's early refreshes.
    /// </summary>
    bool bIsTutorialSlot = true;
    bool bIsTutorialLevelup = true;

    private UILabel uiState = null;
    public float m_fItemWidth;
    public float m_fItemHeight;
    public int m_nAlignAmount;
    [HideInInspector] public bool m_bHideEmpty = false;
    [HideInInspector] public bool m_bShowCnt = false;

    int m_nSlotCount;                   // 슬롯 개수

    /// <summary>
    /// Local position of the first slot's centre inside the scroll panel, e.g. panel 600x400 with
    /// 100x120 items gives (-250, 140, 0).
    /// </summary>
    protected Vector3 m_squareOne;      // 좌표계산에 필요한 값

	UILabel m_uiEmpty = null;
	UILabel m_uiTitle = null;
	UIScrollView m_uiUnitInven = null;
    /// <summary>
    /// Unit UID to slot index, as of the refresh that last placed that unit.
    /// </summary>
    Dictionary<long, int> m_dicIndexKey;
    /// <summary>
    /// Holds only party slots, so index i here matches slot index i; the add button lives only in
    /// m_listUnitInven.
    /// </summary>
    List<FramePartySlot> mListInvenSlot;
	List<GameObject> m_listUnitInven;
    EFilterType m_eFilter = EFilterType.eNone;
    UISprite m_uiSortIcon = null;
    /// <summary>
    /// Sign multiplier for every comparison in the sort: 1 keeps the natural order, -1 reverses the
    /// whole chain.
    /// </summary>
    int nSortDesc = 1;

    public EFilterType eFilter { set { m_eFilter = value; } }
    public bool isEmpty { get { return m_uiEmpty.gameObject.activeSelf; } }

    public bool sortDesc
    {
        get { return nSortDesc == 1; }

        set
        {
            if (value == true)
                nSortDesc = 1;
            else
                nSortDesc = -1;
        }
    }

    /// <summary>
    /// Shows or hides both the sort button and its icon; either may be absent.
    /// </summary>
    public bool activeSortButton
    {
        set
        {
            Transform btnSort = transform.FindChild("BtnSort");
            if (btnSort != null)
                btnSort.gameObject.SetActive(value);

            if (m_uiSortIcon != null)
                m_uiSortIcon.gameObject.SetActive(value);
        }
    }

	public void Awake()
	{
        m_dicIndexKey = new Dictionary<long, int>();
        mListInvenSlot = new List<FramePartySlot>();
        m_listUnitInven = new List<GameObject>();

        m_uiTitle = Any.GetChild<UILabel>(transform, "StateLabel");

        Transform dragScroll = transform.FindChild("UIDragScrollView");
        if (dragScroll != null)
        {
            m_uiUnitInven = Any.GetChild<UIScrollView>(dragScroll, "UIScrollView");
            m_uiUnitInven.numMaintainActivate = 12;
        }
        // Panel size and m_fItemWidth/m_fItemHeight must already be set here, since the first slot
        // position is fixed once and reused by every refresh.
        UIPanel panel = m_uiUnitInven.GetComponent<UIPanel>();
        m_squareOne = new Vector3(-1f * panel.width / 2f + m_fItemWidth / 2f, panel.height / 2f - m_fItemHeight / 2f, 0f);

        // Both uiState and m_uiTitle point at the StateLabel child, so the state text written in
        // Start is replaced whenever RefreshUnitInven sets the title.
        uiState = Any.GetChild<UILabel>(transform, "StateLabel");
        m_uiEmpty = Any.GetChild<UILabel>(transform, "empty");
        m_eFilter = EFilterType.eNone;

        Transform sortBtn = transform.FindChild("BtnSort");
        if (sortBtn != null)
            m_uiSortIcon = Any.GetChild<UISprite>(sortBtn, "icon");
    }

	// Use this for initialization
    override public void Start()
    {
        base.Start();

        ShowState(FramePartySlot.EState.eNormal);
    }

    void ShowState(FramePartySlot.EState eState)
    {
        uiState.text = eState.ToString();
    }
	
	public void RefreshUnitInven()
	{
        if (m_uiUnitInven == null)
            return;

        m_nSlotCount = JData.MAX_UNIT_INVEN;

        string realString = Strings.GetSTR("UI0040");
        // With m_bShowCnt set, a count line such as "(48/50)" is appended, in red once the unit
        // count reaches the inventory maximum and blue otherwise.
        if (m_bShowCnt == true)
        {
            string color = "[0088ff]";
            if (Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN)
                color = "[ff0000]";

            realString = realString + "\n" + color + " (" + Info.jAccountInfo.m_dictUnit.Count.ToString() + "/" + JData.MAX_UNIT_INVEN.ToString() + ")";
        }

        m_uiTitle.text = realString;

        List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>> list
            = new List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>>();

		System.Collections.IDictionaryEnumerator etor = (System.Collections.IDictionaryEnumerator)Info.jAccountInfo.m_dictUnit.GetEnumerator();
		etor.Reset();
        while (etor.MoveNext() == true)
        {
            JClass.JUnitInfo jUnit = (JClass.JUnitInfo)etor.Value;
            JDict.JDictUnitInfo jDict = DictSys.DictUnity.single.InfoUnit.GetUnitInfo((short)jUnit.m_sUnitID);
            // Units missing from the unit dictionary are logged and left out, so they never get a
            // slot.
            if (jDict == null)
            {
                Debug.LogError("Invalid Unit! DictUnitInfo is not exist! " + jUnit.m_nUnitUID);
                continue;
            }

            // IsFilter returning true means the unit is excluded from the list.
            if (m_eFilter != EFilterType.eNone)
            {
                if (IsFilter(jUnit) == true)
                    continue;
            }

            list.Add(new KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>(jUnit, jDict));
        }

        // An empty result shows the empty label, hides the scroll view and returns before any slot
        // is touched.
        if ( list.Count <= 0 )
        {
            m_uiEmpty.gameObject.SetActive(true);
            m_uiUnitInven.gameObject.SetActive(false);
            return;
        }
        else
        {
            m_uiEmpty.gameObject.SetActive(false);
            m_uiUnitInven.gameObject.SetActive(true);
        }

        // 소팅
        list.Sort(delegate(KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> x, KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> y)
        {
            JClass.JUnitInfo x_jUnit = x.Key;
            JClass.JUnitInfo y_jUnit = y.Key;
            JDict.JDictUnitInfo x_jDict = x.Value;
            JDict.JDictUnitInfo y_jDict = y.Value;

            // With nSortDesc 1: units not flagged exp-only first, then not upgrade-only, then the
            // representative unit, then lineup units, then higher grade, overlimit, upgrade level,
            // exp and attribute; equal units return 0 in either direction.
            if (x_jDict.m_bOnlyExp == false && y_jDict.m_bOnlyExp == true)
                return -1 * nSortDesc;
            if (x_jDict.m_bOnlyExp == true && y_jDict.m_bOnlyExp == false)
                return 1 * nSortDesc;

            if (x_jDict.m_bOnlyUpg == false && y_jDict.m_bOnlyUpg == true)
                return -1 * nSortDesc;
            if (x_jDict.m_bOnlyUpg == true && y_jDict.m_bOnlyUpg == false)
                return 1 * nSortDesc;

            long repUnit = Info.jAccountInfo.m_nRepresentUnitUID;
            if (x_jUnit.m_nUnitUID == repUnit && y_jUnit.m_nUnitUID != repUnit)
                return -1 * nSortDesc;
            if (x_jUnit.m_nUnitUID != repUnit && y_jUnit.m_nUnitUID == repUnit)
                return 1 * nSortDesc;

            bool x_lineup = Info.IsLineupUnit(x_jUnit.m_nUnitUID);
            bool y_lineup = Info.IsLineupUnit(y_jUnit.m_nUnitUID);
            if (x_lineup == true && y_lineup == false)
                return -1 * nSortDesc;
            if (x_lineup == false && y_lineup == true)
                return 1 * nSortDesc;

            if (x_jDict.m_byGrade > y_jDict.m_byGrade)
                return -1 * nSortDesc;
            if (x_jDict.m_byGrade < y_jDict.m_byGrade)
                return 1 * nSortDesc;

            if (x_jUnit.m_byOverLimit > y_jUnit.m_byOverLimit)
                return -1 * nSortDesc;
            if (x_jUnit.m_byOverLimit < y_jUnit.m_byOverLimit)
                return 1 * nSortDesc;

            if (x_jUnit.m_byUpgLv > y_jUnit.m_byUpgLv)
                return -1 * nSortDesc;
            if (x_jUnit.m_byUpgLv < y_jUnit.m_byUpgLv)
                return 1 * nSortDesc;

            if (x_jUnit.m_nUnitExp > y_jUnit.m_nUnitExp)
                return -1 * nSortDesc;
            if (x_jUnit.m_nUnitExp < y_jUnit.m_nUnitExp)
                return 1 * nSortDesc;

            if (x_jDict.m_eAttribute > y_jDict.m_eAttribute)
                return -1 * nSortDesc;
            if (x_jDict.m_eAttribute < y_jDict.m_eAttribute)
                return 1 * nSortDesc;

            return 0;
        });

        // The icon points up for the natural order and is turned 180 degrees when the order is
        // reversed.
        if (m_uiSortIcon != null)
        {
            if (nSortDesc > 0)
                m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            else
                m_uiSortIcon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }

        int i = 0;
        IEnumerator<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>> yenum = list.GetEnumerator();
        yenum.Reset();

        // m_eFilter값이 EFilterType.eNone일경우 m_nSlotCount 하나만 더 만든다.
        while ((m_eFilter == EFilterType.eNone) ? i <= m_nSlotCount : i < m_nSlotCount)
        {
            // The extend-slot limit stops the loop early even when m_nSlotCount is larger.
            if (i == JData.Statics.m_byUnitMaxExtendSlot)
                break;

            bool add_btn = false;
            if (i == m_nSlotCount)
                add_btn = true;

            // 슬롯이 부족하면 생성해준다.
            GameObject newSlot = null;
            // An object at index i with no matching FramePartySlot is the add button from an
            // earlier refresh; it is destroyed and removed so a party slot is built in its place.
            if (add_btn == false && mListInvenSlot.Count <= i && m_listUnitInven.Count > i)
            {
                Destroy(m_listUnitInven[i]);
                m_listUnitInven.RemoveAt(i);
            }

            // Only missing indices are created; existing slot objects are reused and only have
            // their unit reassigned below.
            if (m_listUnitInven.Count <= i)
            {
                int nRow = 0;
                int nCol = 0;

                // Row-major placement, e.g. i = 7 with 5 per row gives row 1, column 2.
                nRow = i / m_nAlignAmount;
                nCol = i - (nRow * m_nAlignAmount);

                float xPos = m_squareOne.x + m_fItemWidth * nCol;
                float yPos = m_squareOne.y - m_fItemHeight * nRow;

                if (add_btn == true)
                    newSlot = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameAddUnitSlot"));
                else
                {
                    newSlot = GUIMgr.single.Create(GUIContainer.single.GetGUI("FramePartySlot"));
                }
                newSlot.name = "{index:" + i + "}";

                newSlot.transform.parent = m_uiUnitInven.transform;                
                newSlot.transform.localPosition = new Vector3(xPos, yPos, 0f);
                newSlot.AddComponent<UIDragScrollView>().scrollView = m_uiUnitInven;
                m_listUnitInven.Add(newSlot);

                // The add button is never added to mListInvenSlot, so the loop ends here to keep
                // that list aligned with slot indices.
                if (add_btn == true)
                    break;

                mListInvenSlot.Add(newSlot.GetComponent<FramePartySlot>());
                mListInvenSlot[i].Init(i, -1);
                mListInvenSlot[i].m_bIsInven = true;
            }

            // Also ends the loop when the add button already existed from an earlier refresh.
            if (add_btn == true)
                break;

            // 슬롯의 정보를 갱신한다.
            long nUnitUID = -1;

            // Slots past the end of the sorted list get UID -1, which leaves them without a unit.
            if (yenum.MoveNext() == true)
            {
                nUnitUID = yenum.Current.Key.m_nUnitUID;
            }

            mListInvenSlot[i].SetUnit(nUnitUID);
            if (nUnitUID != -1)
            {
                if (m_dicIndexKey.ContainsKey(nUnitUID) == false)
                    m_dicIndexKey.Add(nUnitUID, i);
                else
                    m_dicIndexKey[nUnitUID] = i;


                // While either flag is set, each non-lineup unit's slot is renamed for the party
                // tutorial and each current-lineup unit's slot for the level-up tutorial, and
                // JTuto.obj.addTutoBtn is set to the slot last tagged.
                if (bIsTutorialSlot == true || bIsTutorialLevelup == true)
                {
                    if (Info.IsCurLineupUnit(nUnitUID) == false)
                    {
                        bIsTutorialSlot = false;
                        mListInvenSlot[i].name = "FramePartySlot";
                        JTuto.obj.addTutoBtn = mListInvenSlot[i].transform;
                    }
                    else
                    {
                        bIsTutorialLevelup = false;
                        mListInvenSlot[i].name = "FrameLevelupSlot";
                        JTuto.obj.addTutoBtn = mListInvenSlot[i].transform;
                    }
                }
            }

            ++i;
        }
	}

    /// <summary>
    /// Returns null for a UID that no refresh has placed.
    /// </summary>
    public FramePartySlot GetSlot(long nUnitUID)
    {
        int id = -1;
        if (m_dicIndexKey.TryGetValue(nUnitUID, out id) == false)
            return null;

        return mListInvenSlot[id];
    }

    public void RefreshSlot(long nUnitUID)
    {
        int id = -1;
        if (m_dicIndexKey.TryGetValue(nUnitUID, out id) == false)
            return;

        mListInvenSlot[id].Refresh(null);
    }

	/// <summary>
	/// Applies only to slot indices below m_nSlotCount that have been built; missing ones are
	/// skipped.
	/// </summary>
	public void SetState(FramePartySlot.EState eNewState)
	{
        for (int i = 0; i < m_nSlotCount; ++i)
        {
            if (mListInvenSlot.Count <= i)
                continue;

            mListInvenSlot[i].slotState = eNewState;
        }
	}

    /// <summary>
    /// Returns true to hide a unit in the current filter mode. UnitEvolMat1/UnitEvolMat2 equal to
    /// -1 mean that material is not chosen yet.
    /// </summary>
    public bool IsFilter(JClass.JUnitInfo jUnitInfo)
    {
        long selUnitUID = -1;
        if (Info._selectedUnit != null)
            selUnitUID = Info._selectedUnitUID;

        switch (m_eFilter)
        {
            // Both material modes hide lineup units and the selected unit; upgrade then hides
            // exp-only units and level-up hides upgrade-only units.
            case EFilterType.eLevelup:
            case EFilterType.eUpgrade:
                if (Info.IsLineupUnit(jUnitInfo.m_nUnitUID) == true)
                    return true;

                if (selUnitUID == jUnitInfo.m_nUnitUID)
                    return true;

                JDict.JDictUnitInfo jDictUnit = JData.Unit.GetUnitInfo((short)jUnitInfo.m_sUnitID);
                if (jDictUnit != null)
                {
                    if (m_eFilter == EFilterType.eUpgrade && jDictUnit.m_bOnlyExp == true)
                        return true;

                    if (m_eFilter == EFilterType.eLevelup && jDictUnit.m_bOnlyUpg == true)
                        return true;
                }
                break;

            case EFilterType.eEvolution:
                // 진화 자체가 불가능한 유닛은 재료유닛에서 제외
                if (Info.CheckEvolution(jUnitInfo.m_nUnitUID) == false)
                    return true;

                // 현재 재료로 선택된 유닛은 재료에서 제외
                if ((Info.UnitEvolMat1 != -1 && Info.UnitEvolMat1 == jUnitInfo.m_nUnitUID) ||
                    (Info.UnitEvolMat2 != -1 && Info.UnitEvolMat2 == jUnitInfo.m_nUnitUID))
                    return true;

                // 등급 또는 속성이 다른 유닛은 재료에서 제외
                if ((Info.UnitEvolMat1 != -1 && Info.IsSameGrade(Info.UnitEvolMat1, jUnitInfo.m_nUnitUID) == false) ||
                    (Info.UnitEvolMat2 != -1 && Info.IsSameGrade(Info.UnitEvolMat2, jUnitInfo.m_nUnitUID) == false))
                    return true;

                if ((Info.UnitEvolMat1 != -1 && Info.IsSameAttribute(Info.UnitEvolMat1, jUnitInfo.m_nUnitUID) == false) ||
                    (Info.UnitEvolMat2 != -1 && Info.IsSameAttribute(Info.UnitEvolMat2, jUnitInfo.m_nUnitUID) == false))
                    return true;

                // When the first material's dictionary entry has a growup ID, units of the same
                // unit ID are hidden here; eGrowup below keeps exactly those.
                JClass.JUnitInfo jEvolTarget = new JClass.JUnitInfo();
                if (Info.UnitGetInfo(Info.UnitEvolMat1, out jEvolTarget) == true)
                {
                    JDict.JDictUnitInfo jDictTarget = JData.GetUnitInfo((short)jEvolTarget.m_sUnitID);
                    if (jDictTarget != null && 
                        jDictTarget.m_sGrowupUnitID != -1 &&
                        jEvolTarget.m_sUnitID == jUnitInfo.m_sUnitID)
                        return true;
                }
                
                break;

            case EFilterType.eGrowup:
                // 진화 자체가 불가능한 유닛은 재료유닛에서 제외
                if (Info.CheckEvolution(jUnitInfo.m_nUnitUID) == false)
                    return true;

                // 현재 재료로 선택된 유닛은 재료에서 제외
                if ((Info.UnitEvolMat1 != -1 && Info.UnitEvolMat1 == jUnitInfo.m_nUnitUID) ||
                    (Info.UnitEvolMat2 != -1 && Info.UnitEvolMat2 == jUnitInfo.m_nUnitUID))
                    return true;
                
                JClass.JUnitInfo jGrowupTarget = new JClass.JUnitInfo();
                if (Info.UnitGetInfo(Info.UnitEvolMat1, out jGrowupTarget) == true)
                {
                    JDict.JDictUnitInfo jDictTarget = JData.GetUnitInfo((short)jGrowupTarget.m_sUnitID);
                    if (jDictTarget != null)
                    {
                        // Once the first material is known, every unit is hidden unless that
                        // material has a growup ID and this unit shares its unit ID.
                        if (jDictTarget.m_sGrowupUnitID == -1 ||
                            jGrowupTarget.m_sUnitID != jUnitInfo.m_sUnitID)
                        {
                            return true;
                        }
                    }
                }
                
                break;
            case EFilterType.eOverlimit:
                // 선택한유닛은 재료에서 제외!!
                if (selUnitUID == jUnitInfo.m_nUnitUID)
                    return true;
                // 같은 유닛만 재료로 쓸 수 있음
                JClass.JUnitInfo overTarget = new JClass.JUnitInfo();
                // Only units with the same unit ID as the selected unit are kept; if the selected
                // unit cannot be looked up, none are hidden by this check.
                if (Info.UnitGetInfo(selUnitUID, out overTarget) == true)
                {
                    if (overTarget.m_sUnitID != jUnitInfo.m_sUnitID)
                        return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// 슬롯들을 모두 제거한다.
    /// </summary>
    public void RemoveAllInven()
    {
        // Both lists are emptied so RefreshUnitInven rebuilds every slot, and every child of the
        // scroll view is destroyed, including the add button.
        if (m_uiUnitInven == null)
            return;

        if (m_listUnitInven.Count > 0)
            m_listUnitInven.Clear();

        if (mListInvenSlot.Count > 0)
            mListInvenSlot.Clear();

        // Unity's Destroy takes effect at the end of the frame, so childCount stays the same while
        // this loop runs and every child is reached.
        for (int i = 0; i < m_uiUnitInven.transform.childCount; i++)
            Destroy(m_uiUnitInven.transform.GetChild(i).gameObject);
    }

    public void PlayLineupEffect(int idx, string eff_name)
    {
        // Indices past the built party slots are ignored.
        if (idx >= mListInvenSlot.Count)
            return;

        EffectSys.EffGUICreator creator = mListInvenSlot[idx].GetComponent<EffectSys.EffGUICreator>();

        if (creator)
        {
            creator.eff_name = eff_name;

            // Turning the component off and on makes Unity run its OnDisable and OnEnable while
            // eff_name holds the requested name; the name is cleared right after.
            creator.enabled = false;
            creator.enabled = true;

            creator.eff_name = string.Empty;
        }
    }

    public void ScrollInit()
    {
        // Moves the scroll view back to its configured reset position; false leaves the scrollbars
        // out of the update.
        m_uiUnitInven.SetDragAmount(m_uiUnitInven.relativePositionOnReset.x, m_uiUnitInven.relativePositionOnReset.y, false);
    }
}
