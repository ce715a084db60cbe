/*
 * Runs the challenge-dungeon screen. It shows one stage card at a time, a filtered and sorted grid
 * of the player's units with their saved challenge HP and skill charge, and the party line-up with
 * its leader-skill text. OnOpen either sends a challenge-list request or opens a grade popup.
 * SetChallengeInfo stores the unit and monster dictionaries, picks the start stage, and then
 * builds the cards, the inventory and the line-up. MoveScroll pages between cards and keeps the
 * reward and start buttons in step with the shown stage. The party acknowledgements edit the
 * account's party dictionaries and redraw, sharing the selected unit through static Info fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PageChallenge : GUIPage
{
	/// <summary>
	/// Minimum level a unit must reach to be listed in the inventory; IsFilter rejects any unit
	/// below it.
	/// </summary>
	public int m_limitLv = 1;

	/// <summary>
	/// Minimum dictionary grade a unit must have to be listed; IsFilter compares it against
	/// m_byGrade.
	/// </summary>
	public int m_limitGrade = 4;

	/// <summary>
	/// Index of the stage card currently shown, counted in the enumeration order of m_dictMonInfo.
	/// MoveScroll keeps it within 0..m_nMaxStage.
	/// </summary>
	public int m_nMoveStage;

	/// <summary>
	/// LineUpUnitSlotClick ignores every click while this is false.
	/// </summary>
	public bool m_bShowUnitInven;

	/// <summary>
	/// Chooses which of the two skill-toggle label strings is shown.
	/// </summary>
	public bool m_bShowSkill;

	public ChallengeUnitLineUp m_unitLineUp;

	private UILabel m_uiUnitInvenCnt;

	private UILabel m_uiLeaderEffect;

	private UILabel m_uiLeaderCondition;

	/// <summary>
	/// Two labels, one in the stage title and one in the top-left progress frame.
	/// RefreshProgressStage writes the same "n / total" text into both.
	/// </summary>
	private UILabel[] m_uiProgressStage;

	private UILabel m_uiCurLv;

	private UILabel m_uiToggleSkillLabel;

	private UIPanel m_scrollPanel;

	private UISprite m_uiCurProgressGauge;

	private UIScrollView m_uiStageList;

	private UIScrollView m_uiUnitInven;

	private UIButtonMessage m_uiRewardBtn;

	private UIButtonMessage m_uiStartBtn;

	private TweenPosition m_twPosUnitInven;

	private TweenAlpha m_twAlphaUnitInven;

	private TweenAlpha m_twAlpahStageInfo;

	private Transform m_trUnitInvenList;

	private Transform m_trCurProgressPos;

	private Transform m_trBossProgressPos;

	private GameObject m_objInvenEmpty;

	private GameObject m_objPrevBtn;

	private GameObject m_objNextBtn;

	private GameObject m_objProgressInfo;

	private GameObject m_objBtnLeader;

	/// <summary>
	/// Number of columns in the inventory grid. With 4 columns, slot 9 lands in row 2, column 1.
	/// </summary>
	private int m_nAlighAmount;

	private float m_fUnitSlotWidth;

	private float m_fUnitSlotHeight;

	/// <summary>
	/// Local centre of the top-left inventory slot, derived in Awake from the scroll panel size.
	/// </summary>
	private Vector3 m_vecSquareOne;

	/// <summary>
	/// The only stage card left active after RefreshChallengeList. It also caps how far the next
	/// button can go.
	/// </summary>
	private int m_nStartStage;

	/// <summary>
	/// Index of the last stage card.
	/// </summary>
	private int m_nMaxStage;

	/// <summary>
	/// Stays zero until RefreshUnitInvenCnt sets it, and it bounds the slot loop that runs after
	/// that call.
	/// </summary>
	private int m_nMaxSlotCount;

	/// <summary>
	/// Slot components, kept parallel to m_listUnitInvenObj. Slots are created on demand, reused on
	/// later refreshes and never removed here.
	/// </summary>
	private List<FrameChallengePartySlot> m_listUnitInvenSlot;

	private List<GameObject> m_listUnitInvenObj;

	/// <summary>
	/// Maps a unit UID to the slot index it got in the last inventory refresh, so RefreshInvenSlot
	/// can redraw a single slot.
	/// </summary>
	private Dictionary<long, int> m_dicIndexKey;

	/// <summary>
	/// Keyed by dungeon ID. A stage index is the entry's position in enumeration order, which
	/// FindDunID resolves.
	/// </summary>
	private Dictionary<short, JClass.JChallengeMonInfo> m_dictMonInfo;

	public PageChallenge()
	{
		m_limitLv = 1;
		m_limitGrade = 4;
		m_uiProgressStage = new UILabel[2];
		m_nMoveStage = 0;
		m_bShowUnitInven = false;
		m_bShowSkill = false;
		// The 175 by 225 slot size is the pitch between grid cells, used both for m_vecSquareOne
		// and for each slot's position.
		m_nAlighAmount = 4;
		m_fUnitSlotWidth = 175f;
		m_fUnitSlotHeight = 225f;
		m_listUnitInvenSlot = new List<FrameChallengePartySlot>();
		m_listUnitInvenObj = new List<GameObject>();
		m_dicIndexKey = new Dictionary<long, int>();
		m_dictMonInfo = new Dictionary<short, JClass.JChallengeMonInfo>();
	}

	private void Awake()
	{
		// Registers this page in the static Info so other code can reach it, then looks up the
		// child widgets by name.
		Info.pgChallenge = this;
		Transform trGroup = base.transform.FindChild("DraggablePanel");
		if (trGroup != null)
		{
			m_uiProgressStage[0] = Any.GetChild<UILabel>(trGroup.FindChild("Title"), "Stage");
			m_twAlpahStageInfo = trGroup.GetComponent<TweenAlpha>();
			m_uiStageList = Any.GetChild<UIScrollView>(trGroup, "UIDraggablePanel");
			m_uiStageList.numMaintainActivate = -1;
			m_scrollPanel = Any.GetChild<UIPanel>(trGroup, "UIDraggablePanel");
			m_uiRewardBtn = Any.GetChild<UIButtonMessage>(trGroup, "BtnReward");
			m_uiStartBtn = Any.GetChild<UIButtonMessage>(trGroup, "BtnStart");
			m_objPrevBtn = trGroup.FindChild("Title").FindChild("PrevStage").gameObject;
			m_objNextBtn = trGroup.FindChild("Title").FindChild("NextStage").gameObject;
			m_objProgressInfo = trGroup.FindChild("Progress").gameObject;
			m_uiCurProgressGauge = Any.GetChild<UISprite>(m_objProgressInfo.transform, "Gauge");
			m_trCurProgressPos = m_objProgressInfo.transform.FindChild("curArrow");
			m_trBossProgressPos = m_objProgressInfo.transform.FindChild("Boss");
			m_uiCurLv = Any.GetChild<UILabel>(m_objProgressInfo.transform, "CurLv");
			// The stage title, the prev/next arrows and the progress block stay hidden until
			// SetChallengeInfo turns them on.
			m_uiProgressStage[0].parent.gameObject.SetActive(false);
			m_objPrevBtn.SetActive(false);
			m_objNextBtn.SetActive(false);
			m_objProgressInfo.SetActive(false);
		}
		m_trUnitInvenList = base.transform.FindChild("UnitInvenList");
		if (m_trUnitInvenList != null)
		{
			m_twPosUnitInven = m_trUnitInvenList.GetComponent<TweenPosition>();
			m_twAlphaUnitInven = m_trUnitInvenList.GetComponent<TweenAlpha>();
			m_uiUnitInvenCnt = Any.GetChild<UILabel>(m_trUnitInvenList, "StateLabel");
			m_uiToggleSkillLabel = Any.GetChild<UILabel>(m_trUnitInvenList.FindChild("BtnSkillInfo"), "Label");
			Transform trDragScrollView = m_trUnitInvenList.FindChild("UIDragScrollView");
			if (trDragScrollView != null)
			{
				m_uiUnitInven = Any.GetChild<UIScrollView>(trDragScrollView, "UIScrollView");
				m_uiUnitInven.numMaintainActivate = 12;
				UIPanel uiPanel = m_uiUnitInven.GetComponent<UIPanel>();
				// Example: a 700 by 450 panel gives x = -350 + 87.5 = -262.5 and y = 225 - 112.5 =
				// 112.5, the centre of the top-left cell.
				m_vecSquareOne = new Vector3(-1f * uiPanel.width / 2f + m_fUnitSlotWidth / 2f, uiPanel.height / 2f - m_fUnitSlotHeight / 2f, 0f);
			}
			m_objInvenEmpty = m_trUnitInvenList.FindChild("empty").gameObject;
		}
		trGroup = base.transform.FindChild("PartyList");
		if (trGroup != null)
		{
			GameObject prefab = ContainerSys.GUIContainer.single.GetGUI("ChallengeUnitLineUp");
			// The line-up is created from a container prefab, parented under PartyList with its
			// scale and position reset, and kept hidden until data arrives.
			m_unitLineUp = GUIMgr.single.Create(prefab).GetComponent<ChallengeUnitLineUp>();
	
			m_unitLineUp.transform.parent = trGroup;
			m_unitLineUp.transform.localScale = Vector3.one;
			m_unitLineUp.transform.localPosition = Vector3.zero;
			m_unitLineUp.gameObject.SetActive(false);
			m_uiLeaderEffect = Any.GetChild<UILabel>(trGroup.FindChild("leader"), "effect");
			m_uiLeaderCondition = Any.GetChild<UILabel>(trGroup.FindChild("leader"), "condition");
			Transform trLeader = trGroup.FindChild("leader");
			if (trLeader != null)
			{
				// The set-leader button is shown only while the inventory is open; ShowUnitInven
				// toggles it.
				m_objBtnLeader = trLeader.FindChild("BtnSetLeader").gameObject;
				m_objBtnLeader.SetActive(false);
			}
		}
		trGroup = base.transform.FindChild("MenuTopLeft");
		if (trGroup != null)
		{
			m_uiProgressStage[1] = Any.GetChild<UILabel>(trGroup.FindChild("FrameProgress"), "Stage");
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// With the account's challenge selection flag set, the list is requested from the network.
		// Otherwise a grade popup opens instead.
		if (Info.jAccountInfo.m_bDunChallSelect)
		{
            JNetSys.JNetClient.Obj.DunChallengeList_REQ();
		}
		else
		{
			SceneSys.JPage.obj.OpenPopup("PopupChallengeGrade");
		}
	}

	private void OnDestroy()
	{
		// Clears shared static challenge state when the page goes away. The dungeon type is kept
		// only when the current scene is "Battle"; otherwise it is reset to eMAX.
		Info.m_bNextChallenge = false;
		Info.m_ePVPState = PagePVPList.EState.eDefault;
		if (SceneSys.SceneMgr.single != null && SceneSys.SceneMgr.single.currentSceneName != "Battle")
		{
			Info.m_eCurDunType = JDict.EDunType.eMAX;
		}
	}

	public void SetChallengeInfo(Dictionary<long, JClass.JChallengeUnitInfo> dictUnitInfo, Dictionary<short, JClass.JChallengeMonInfo> dictMonInfo)
	{

		Info.m_eCurDunType = JDict.EDunType.eDunChallenge;
		m_uiProgressStage[0].parent.gameObject.SetActive(true);
		m_objPrevBtn.SetActive(true);
		m_objNextBtn.SetActive(true);
		m_objProgressInfo.SetActive(true);
		m_unitLineUp.gameObject.SetActive(true);
		Info.m_dictChallengeUnitInfo = dictUnitInfo;
		m_dictMonInfo = dictMonInfo;

		// The start stage is normally the last entry, or the one before it when m_bNextChallenge
		// is set. With 5 entries that gives 4 or 3; with 1 entry and the flag set it gives -1,
		// which the clamp below raises to 0.
		if (Info.m_bNextChallenge)
		{
			m_nStartStage = m_dictMonInfo.Count - 2;
		}
		else
		{
			m_nStartStage = m_dictMonInfo.Count - 1;
		}
		if (m_nStartStage < 0)
		{
			m_nStartStage = 0;
		}
		m_nMoveStage = m_nStartStage;
		// m_dictMonInfo must already be assigned here, because RefreshBtns looks the stage's
		// dungeon ID up in it.
		RefreshRewardBtnEventInfo(m_nStartStage);
		RefreshBtns(m_nStartStage);

		RefreshChallengeList();
        RefreshLineUpInfo();	
		// The progress bar always uses the last entry, whatever the next-challenge flag says.
		RefreshProgressStage(m_dictMonInfo.Count - 1);
	}

	public void RefreshLineUpInfo()
	{
		RefreshUnitInvenList();
		m_unitLineUp.SetParty();
		RefreshLeaderSkillInfo();
	}

	private void RefreshProgressStage(int nStage)
	{
		m_objProgressInfo.SetActive(true);
		int nStageCnt = 0;
		// The denominator is the count of challenge-type dungeons in the static dungeon table, not
		// the number of entries received.
		foreach (KeyValuePair<short, JDict.JDictDungeonInfo> item in JData.Dungeon.m_dicDungeon)
		{
			if (item.Value.m_eDunType == JDict.EDunType.eDunChallenge)
			{
				nStageCnt++;
			}
		}
		for (int i = 0; i < m_uiProgressStage.Length; i++)
		{
			m_uiProgressStage[i].text = (nStage + 1) + " / " + nStageCnt;
		}
		// Example: stage index 2 out of 5 dungeons gives 2 / 4 = 0.5.
		float fProgress = (float)nStage / (float)(nStageCnt - 1);
		Vector3 vecArrowPos = m_trCurProgressPos.localPosition;
		Vector3 vecBossPos = m_trBossProgressPos.localPosition;
		// The arrow moves from its current x by a fraction of |arrow.x| + |boss.x|. With the arrow
		// at -200, the boss at 200 and progress 0.5, it moves by 200 to x = 0.
		float fMoveX = Mathf.Abs(vecArrowPos.x) + Mathf.Abs(vecBossPos.x);
		fMoveX *= fProgress;
		vecArrowPos.x += fMoveX;
		m_trCurProgressPos.localPosition = vecArrowPos;
		m_uiCurProgressGauge.fillAmount = fProgress;
		// The challenge level is stored zero-based and shown one-based.
		m_uiCurLv.text = "Lv. " + (Info.jAccountInfo.m_byDunChallLv + 1);
	}

	private void RefreshChallengeList()
	{
		// Scrolls the list back to its start before new cards are added.
		m_uiStageList.SetDragAmount(0f, 0f, false);
		float fCardPitch = 0f;
		float fCardHeight = 0f;
		List<GameObject> list = new List<GameObject>();
		int nIndex = 0;
		// Creates one card per monster entry in enumeration order. That order is what lets
		// MoveScroll use child index as stage index. The added UIDragScrollView lets dragging a
		// card scroll the list.
		foreach (KeyValuePair<short, JClass.JChallengeMonInfo> item in m_dictMonInfo)
		{
			GameObject prefab = ContainerSys.GUIContainer.single.GetGUI("ChallengeModeListItem");
			GameObject goCard = GUIMgr.single.Create(prefab);
			goCard.name = "{index:" + nIndex + "}";
			goCard.transform.parent = m_uiStageList.transform;
			goCard.AddComponent<UIDragScrollView>().scrollView = m_uiStageList;
			list.Add(goCard);
			ChallengeModeListItem listItem = goCard.GetComponent<ChallengeModeListItem>();
			if (listItem != null)
			{
				listItem.SetData(nIndex, item.Value);
			}
			// The pitch comes only from the first card's background width plus 18. If that card
			// has no background sprite, the pitch stays 0 and every card gets the same x.
			if (nIndex == 0)
			{
				Transform trBackground = goCard.transform.FindChild("background");
				if (trBackground != null)
				{
					UISprite spBackground = trBackground.GetComponent<UISprite>();
					if (spBackground != null)
					{
						fCardPitch = spBackground.localSize.x + 18f;
					}
				}
			}
			nIndex++;
		}
		m_nMaxStage = list.Count - 1;
		// Horizontal offset that centres a card in the clip region, with a 10-unit nudge. fOffsetY is
		// computed but not applied to the card positions.
		float fOffsetX = m_scrollPanel.baseClipRegion.x + (m_scrollPanel.baseClipRegion.z - fCardPitch) * 0.5f + 10f;
		float fOffsetY = m_scrollPanel.baseClipRegion.y + (m_scrollPanel.baseClipRegion.w - fCardHeight) * 0.5f;
		for (int i = 0; i < list.Count; i++)
		{
			Transform trCard = list[i].transform;
			Vector3 vecPos = Vector3.zero;
			// Example: fOffsetX 100 and pitch 318 place card 0 at x -100 and card 1 at x 218.
			vecPos.x += (0f - fOffsetX) + (float)i * fCardPitch;
			trCard.localPosition = vecPos;
			// Only the start stage's card is active; MoveScroll switches cards on and off
			// afterwards.
			trCard.gameObject.SetActive(CheckStartActive(i));
		}
		m_uiStageList.ResetPosition();
	}

	private bool CheckStartActive(int nStage)
	{
		bool result = false;
		// True for the start stage only.
		if (m_nStartStage == nStage)
		{
			result = true;
		}
		return result;
	}

	private void RefreshUnitInvenList()
	{
		if (m_uiUnitInven == null)
		{
			return;
		}
		List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>> list = new List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>>();
		// Walks the account's units with a non-generic enumerator. Units with no dictionary entry,
		// or rejected by IsFilter, are skipped.
		IDictionaryEnumerator enumerator = Info.jAccountInfo.m_dictUnit.GetEnumerator() as IDictionaryEnumerator;
		enumerator.Reset();
		while (enumerator.MoveNext())
		{
			JClass.JUnitInfo jUnitInfo = (JClass.JUnitInfo)enumerator.Value;
			JDict.JDictUnitInfo unitInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo((Int16)jUnitInfo.m_sUnitID);
			if (unitInfo == null)
			{
				continue;
			}
			if (!IsFilter(jUnitInfo, unitInfo))
			{
				continue;
			}
			list.Add(new KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>(jUnitInfo, unitInfo));
		}
		// The count label shows the filtered count, and the empty marker is shown when nothing
		// passed the filter.
		RefreshUnitInvenCnt(list.Count);
		m_objInvenEmpty.SetActive(list.Count == 0);
		if (list.Count == 0)
		{
			return;
		}
		SortUnitInvenList(list);
		int nSlot = 0;
		IEnumerator enumSorted = list.GetEnumerator();
		enumSorted.Reset();
		// Fills slots up to m_nMaxSlotCount and stops earlier at the extend-slot limit. Slots
		// beyond the sorted list get UID -1.
		while (nSlot < m_nMaxSlotCount)
		{
			if (nSlot == (int)JData.Statics.m_byUnitMaxExtendSlot)
			{
				break;
			}
			if (m_listUnitInvenSlot.Count <= nSlot)
			{
				// Example: slot 6 with 4 columns gives row 1 and column 2, so x = square.x + 350
				// and y = square.y - 225.
				int nRow = nSlot / m_nAlighAmount;
				int nCol = nSlot - nRow * m_nAlighAmount;
				float fPosX = m_vecSquareOne.x + m_fUnitSlotWidth * (float)nCol;
				float fPosY = m_vecSquareOne.y - m_fUnitSlotHeight * (float)nRow;
				GameObject prefab = ContainerSys.GUIContainer.single.GetGUI("FrameChallengePartySlot");
				GameObject goSlot = GUIMgr.single.Create(prefab);
				goSlot.name = "{index:" + nSlot + "}";
				goSlot.transform.parent = m_uiUnitInven.transform;
				goSlot.transform.localPosition = new Vector3(fPosX, fPosY, 0f);
				goSlot.AddComponent<UIDragScrollView>().scrollView = m_uiUnitInven;
				m_listUnitInvenObj.Add(goSlot);
				m_listUnitInvenSlot.Add(goSlot.GetComponent<FrameChallengePartySlot>());
				// A new slot is initialised empty before SetUnit fills it below.
				m_listUnitInvenSlot[nSlot].Init(nSlot, -1L);
			}
			long nUnitUID = -1L;
			if (enumSorted.MoveNext())
			{
				KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> keyValuePair = (KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>)enumSorted.Current;
				nUnitUID = keyValuePair.Key.m_nUnitUID;
			}
			m_listUnitInvenSlot[nSlot].SetUnit(nUnitUID);
			JClass.JChallengeUnitInfo challUnitInfo;
			// A unit with saved challenge data shows saved HP over computed max HP, for example
			// 300 / 1200 = 0.25, plus its two skill charges. Any other unit shows full HP and zero
			// charge.
			if (Info.m_dictChallengeUnitInfo.TryGetValue(nUnitUID, out challUnitInfo))
			{
				float fCurHP = challUnitInfo.m_nCurHP;
				KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> keyValuePair2 = (KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>)enumSorted.Current;
				int nMaxHP = Info.CalcUnitMaxHP(keyValuePair2.Key, keyValuePair2.Value);
				m_listUnitInvenSlot[nSlot].SetHP(fCurHP / nMaxHP, true);
				m_listUnitInvenSlot[nSlot].SetSkillCharge(challUnitInfo.m_bySkillCharge1, challUnitInfo.m_bySkillCharge2);
			}
			else
			{
				m_listUnitInvenSlot[nSlot].SetHP(1f, true);
				m_listUnitInvenSlot[nSlot].SetSkillCharge(0, 0);
			}
			// Empty slots are never written to the index map.
			if (nUnitUID != -1)
			{
				if (!m_dicIndexKey.ContainsKey(nUnitUID))
				{
					m_dicIndexKey.Add(nUnitUID, nSlot);
				}
				else
				{
					m_dicIndexKey[nUnitUID] = nSlot;
				}
			}
			nSlot++;
		}
		RefreshToggleSkillLabel();
	}

	private void RefreshUnitInvenCnt(int nCnt)
	{
		// The slot cap is refreshed here, which is why this call comes before the slot loop in
		// RefreshUnitInvenList.
		m_nMaxSlotCount = JData.MAX_UNIT_INVEN;
		string text = Strings.GetSTR("UI0916");
		string strColor = "[0088ff]";
		// The colour switches on the account's total unit count, not on the filtered count that
		// the label prints.
		if (Info.jAccountInfo.m_dictUnit.Count >= m_nMaxSlotCount)
		{
			strColor = "[ff0000]";
		}
		text = text + "\n" + strColor + " (" + nCnt + "/" + JData.MAX_UNIT_INVEN + ")";
		m_uiUnitInvenCnt.text = text;
	}

	private void RefreshToggleSkillLabel()
	{
		if (m_uiToggleSkillLabel == null)
		{
			return;
		}
		m_uiToggleSkillLabel.text = (!m_bShowSkill) ? Strings.GetSTR("UI0948") : Strings.GetSTR("UI0949");
	}

	private void RefreshRewardBtnEventInfo(int nStage)
	{
		if (m_uiRewardBtn == null)
		{
			return;
		}
		// Sends the stage index as a single float argument under the "get_reward" event key.
		float[] args = new float[1];
		args[0] = nStage;
		m_uiRewardBtn.SetEventKey("get_reward", null, args);
	}

	private void RefreshBtns(int nStage)
	{
		// Resolves the index to a dungeon ID. For an unknown stage, all buttons are left as they
		// were.
		short sDunID = FindDunID(nStage);
		if (sDunID == -1)
		{
			return;
		}
		if (!m_dictMonInfo.ContainsKey(sDunID))
		{
			return;
		}
		bool bReward = m_dictMonInfo[sDunID].m_bReward;
		bool bFinish = m_dictMonInfo[sDunID].m_bFinish;
		// Reward is enabled only for a finished stage whose reward has not been taken; Start is
		// enabled only for an unfinished stage.
		m_uiRewardBtn.ButtonEnable(!bReward && bFinish);
		m_uiStartBtn.ButtonEnable(!bFinish);
		if (m_objPrevBtn)
		{
			m_objPrevBtn.SetActive(nStage > 0);
		}
		if (m_objNextBtn)
		{
			// Example with 5 stages: with the flag set the start stage is 3, so Next shows at
			// stages up to 3 and allows a move to 4. Without the flag the start stage is 4, so
			// Next shows only up to stage 3.
			m_objNextBtn.SetActive((!Info.m_bNextChallenge) ? (nStage < m_nStartStage) : (nStage <= m_nStartStage));
		}
	}

	public bool IsFilter(JClass.JUnitInfo jInfo, JDict.JDictUnitInfo jDict)
	{
		// Level is derived from the grade and the accumulated experience. Upgrade-only and
		// exp-only units never pass; true means the unit is listed.
		int nLevel = JData.UnitGetLevel(jDict.m_byGrade, (int)jInfo.m_nUnitExp);
		if (nLevel < m_limitLv)
		{
			return false;
		}
		if ((int)jDict.m_byGrade < m_limitGrade)
		{
			return false;
		}
		if (jDict.m_bOnlyUpg)
		{
			return false;
		}
		if (jDict.m_bOnlyExp)
		{
			return false;
		}
		return true;
	}

	private void SortUnitInvenList(List<KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo>> listSort)
	{
		if (listSort.Count == 0)
		{
			return;
		}
		// Sorts descending by being in the current line-up, then grade, over-limit, upgrade level,
		// experience and attribute. A full tie returns 0, and List.Sort does not keep the input
		// order of tied units.
		listSort.Sort(delegate(KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> x, KeyValuePair<JClass.JUnitInfo, JDict.JDictUnitInfo> y)
		{
			JClass.JUnitInfo x_jUnit = x.Key;
			JClass.JUnitInfo y_jUnit = y.Key;
			JDict.JDictUnitInfo x_jDict = x.Value;
			JDict.JDictUnitInfo y_jDict = y.Value;
			// Every entry built by RefreshUnitInvenList has already passed IsFilter, so these four
			// checks tie there and ordering falls to the later keys.
			if (!x_jDict.m_bOnlyExp && y_jDict.m_bOnlyExp)
			{
				return -1;
			}
			if (x_jDict.m_bOnlyExp && !y_jDict.m_bOnlyExp)
			{
				return 1;
			}
			if (!x_jDict.m_bOnlyUpg && y_jDict.m_bOnlyUpg)
			{
				return -1;
			}
			if (x_jDict.m_bOnlyUpg && !y_jDict.m_bOnlyUpg)
			{
				return 1;
			}
		
			bool x_lineup = Info.IsCurLineupUnit(x_jUnit.m_nUnitUID);
			bool y_lineup = Info.IsCurLineupUnit(y_jUnit.m_nUnitUID);
			if (x_lineup && !y_lineup)
			{
				return -1;
			}
			if (!x_lineup && y_lineup)
			{
				return 1;
			}
		
			if (x_jDict.m_byGrade > y_jDict.m_byGrade)
			{
				return -1;
			}
			if (x_jDict.m_byGrade < y_jDict.m_byGrade)
			{
				return 1;
			}
			if (x_jUnit.m_byOverLimit > y_jUnit.m_byOverLimit)
			{
				return -1;
			}
			if (x_jUnit.m_byOverLimit < y_jUnit.m_byOverLimit)
			{
				return 1;
			}
			if (x_jUnit.m_byUpgLv > y_jUnit.m_byUpgLv)
			{
				return -1;
			}
			if (x_jUnit.m_byUpgLv < y_jUnit.m_byUpgLv)
			{
				return 1;
			}
			if (x_jUnit.m_nUnitExp > y_jUnit.m_nUnitExp)
			{
				return -1;
			}
			if (x_jUnit.m_nUnitExp < y_jUnit.m_nUnitExp)
			{
				return 1;
			}
			if (x_jDict.m_eAttribute > y_jDict.m_eAttribute)
			{
				return -1;
			}
			if (x_jDict.m_eAttribute < y_jDict.m_eAttribute)
			{
				return 1;
			}
			return 0;
		});
	}

	public void MoveScroll(bool bLeft)
	{
		if (m_uiStageList == null)
		{
			return;
		}
		// Steps one card left or right. A step past either end does nothing.
		int nStage = 0;
		if (bLeft)
		{
			nStage = m_nMoveStage - 1;
			if (nStage < 0)
			{
				return;
			}
		}
		else
		{
			nStage = m_nMoveStage + 1;
			if (nStage > m_nMaxStage)
			{
				return;
			}
		}
		RefreshRewardBtnEventInfo(nStage);
		RefreshBtns(nStage);
		// Child index equals stage index because the cards were parented in order. The new card is
		// shown before the old one is hidden.
		Transform child = m_uiStageList.transform.GetChild(nStage);
		if (child)
		{
			child.gameObject.SetActive(true);
		}
		child = m_uiStageList.transform.GetChild(m_nMoveStage);
		if (child)
		{
			child.gameObject.SetActive(false);
		}
		m_nMoveStage = nStage;
		m_uiStageList.ResetPosition();
	}

	public void ShowUnitInven(bool bShow)
	{
		// Plays the inventory and stage-info tweens forward to open and in reverse to close.
		// Closing also returns every slot to normal and hides skill charge.
		if (m_twPosUnitInven == null || m_twAlphaUnitInven == null)
		{
			return;
		}
		m_bShowUnitInven = bShow;
		if (bShow)
		{
			m_twPosUnitInven.enabled = true;
			m_twPosUnitInven.PlayForward();
			m_twAlphaUnitInven.enabled = true;
			m_twAlphaUnitInven.PlayForward();
			m_twAlpahStageInfo.enabled = true;
			m_twAlpahStageInfo.PlayForward();
			m_objBtnLeader.SetActive(true);
		}
		else
		{
			m_twPosUnitInven.enabled = true;
			m_twPosUnitInven.PlayReverse();
			m_twAlphaUnitInven.enabled = true;
			m_twAlphaUnitInven.PlayReverse();
			m_twAlpahStageInfo.enabled = true;
			m_twAlpahStageInfo.PlayReverse();
			ChangeState(FramePartySlot.EState.eNormal);
			ToggleSkillCharge(false);
			m_objBtnLeader.SetActive(false);
		}
	}

	public void ChangeState(FramePartySlot.EState eNewState)
	{
		for (int i = 0; i < m_listUnitInvenSlot.Count; i++)
		{
			m_listUnitInvenSlot[i].slotState = eNewState;
		}
		m_unitLineUp.ChangeState(eNewState);
		// Returning to the normal state clears the selection, then redraws the slot of the unit
		// that was selected. Its UID is read before the fields are cleared.
		if (eNewState == FramePartySlot.EState.eNormal && Info._selectedUnit != null)
		{
			long selectedUnitUID = Info._selectedUnitUID;
			Info.nSaveSelectedUnitUID = -99L;
			Info._selectedUnit = null;
			RefreshInvenSlot(selectedUnitUID);
		}
	}

	private void RefreshInvenSlot(long nUnitUID)
	{
		int nIndex = -1;
		// UIDs not placed in the last refresh, including -1, are ignored.
		if (!m_dicIndexKey.TryGetValue(nUnitUID, out nIndex))
		{
			return;
		}
		m_listUnitInvenSlot[nIndex].SetUnit(nUnitUID);
	}

	public void OnUnitDequeACK(byte bytePartyIdx, byte bytePosFrom, long nUnitUIDFrom, byte bytePosTo, long nUnitUIDTo)
	{
		ContainerSys.SoundContainer.single.Play("equip");

		bool bLeader = false;
		Dictionary<long, JClass.JUnitDequeInfo> dictParty = new Dictionary<long, JClass.JUnitDequeInfo>();
		// A party with no dictionary yet gets an empty one, and the unit placed into it becomes
		// leader.
		if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(bytePartyIdx, out dictParty))
		{
			bLeader = true;
			Info.jAccountInfo.m_dictDequeUnit.Add(bytePartyIdx, new Dictionary<long, JClass.JUnitDequeInfo>());
			dictParty = Info.jAccountInfo.m_dictDequeUnit[bytePartyIdx];
		}
		JClass.JUnitDequeInfo jDeque = null;
		// If the target unit is already in the party this is a swap: it moves to bytePosTo and the
		// from-unit, if present, moves to bytePosFrom.
		if (dictParty.TryGetValue(nUnitUIDTo, out jDeque))
		{
			jDeque.m_byUnitPosition = bytePosTo;
			m_unitLineUp.PlayLinuUpEffect(bytePosTo, "clickenter");
			jDeque = null;
			if (dictParty.TryGetValue(nUnitUIDFrom, out jDeque))
			{
				jDeque.m_byUnitPosition = bytePosFrom;
				m_unitLineUp.PlayLinuUpEffect(bytePosFrom, "clickenter");
			}
		}
		else
		{
			jDeque = null;
			// Otherwise the from-unit is removed and its leader flag passes to the incoming unit.
			// That unit is added at bytePosTo only if the account owns it.
			if (dictParty.TryGetValue(nUnitUIDFrom, out jDeque))
			{
				bLeader = jDeque.m_bLeader;
				dictParty.Remove(nUnitUIDFrom);
			}
			JClass.JUnitInfo info = new JClass.JUnitInfo();
			if (Info.UnitGetInfo(nUnitUIDTo, out info))
			{
				jDeque = new JClass.JUnitDequeInfo();
				jDeque.m_nUnitUID = nUnitUIDTo;
				jDeque.m_byUnitPosition = bytePosTo;
				jDeque.m_bLeader = bLeader;
				dictParty.Add(nUnitUIDTo, jDeque);
				m_unitLineUp.PlayLinuUpEffect(bytePosTo, "clickenter");
			}
		}
		// The selection is cleared before ChangeState, so its selected-slot redraw branch is
		// skipped here.
		Info._selectedUnit = null;
		Info.nSaveSelectedUnitUID = -99L;
		RefreshLineUpInfo();
		ChangeState(FramePartySlot.EState.eNormal);
		// Scans positions in this fixed order and stops at the first occupied one. A message box
		// appears only if that unit's class value is non-zero.
		byte[] arPosOrder = new byte[9] { 2, 5, 8, 1, 4, 7, 0, 3, 6 };
		for (int i = 0; i < arPosOrder.Length; i++)
		{
			bool bFound = false;
			Dictionary<long, JClass.JUnitDequeInfo> dictDeque;
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(bytePartyIdx, out dictDeque))
			{
				foreach (KeyValuePair<long, JClass.JUnitDequeInfo> item in dictDeque)
				{
					JClass.JUnitDequeInfo dequeInfo = item.Value;
					if (dequeInfo.m_byUnitPosition != arPosOrder[i])
					{
						continue;
					}
					JClass.JUnitInfo unitInfo;
					if (Info.jAccountInfo.m_dictUnit.TryGetValue(dequeInfo.m_nUnitUID, out unitInfo))
					{
						JDict.JDictUnitInfo dictUnitInfo = JData.GetUnitInfo((short)unitInfo.m_sUnitID);
						if (dictUnitInfo != null && dictUnitInfo.m_eClass != 0)
						{
							SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0714"));
						}
					}
					bFound = true;
					break;
				}
			}
			if (bFound)
			{
				break;
			}
		}
	}

	public void OnLeavePartyACK(byte byPartyIdx, long nUnitUID)
	{
		ContainerSys.SoundContainer.single.Play("dequip");

		Dictionary<long, JClass.JUnitDequeInfo> dictDeque = new Dictionary<long, JClass.JUnitDequeInfo>();
		if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(byPartyIdx, out dictDeque))
		{
			// A party with no dictionary is left alone; the line-up is redrawn either way.
			dictDeque.Remove(nUnitUID);
		}
		RefreshLineUpInfo();
		ChangeState(FramePartySlot.EState.eNormal);
	}

	public void LineUpUnitSlotClick(byte byDequePos)
	{
		// In the normal state a click on an occupied slot opens unit info. In change-party it
		// sends an insert request. In change-leader it sends a leader update for an occupied slot.
		if (!m_bShowUnitInven)
		{
			return;
		}
		long nUnitUID = -1L;
		FramePartySlot framePartySlot = null;
		if (m_unitLineUp.GetChallengePartySlot(byDequePos) != null)
		{
			framePartySlot = m_unitLineUp.GetChallengePartySlot(byDequePos).GetPartySlot();
			nUnitUID = framePartySlot.GetUnitUID();
		}
		if (m_unitLineUp.GetState(byDequePos) == FramePartySlot.EState.eNormal)
		{
			if (framePartySlot != null && nUnitUID != -1)
			{
				Info._selectedUnit = framePartySlot;
				Info.nSaveSelectedUnitUID = nUnitUID;
				SceneSys.JPage.obj.OpenPopup("PopupUnitInfo");
			}
		}
		else if (m_unitLineUp.GetState(byDequePos) == FramePartySlot.EState.eChangeParty)
		{
			// The insert is refused when 5 or more units are lined up, the target slot is empty
			// and the selected unit is not already in the line-up.
			if ((Info.UnitLineupCnt() >= 5) && (nUnitUID == -1) && (!Info.IsCurLineupUnit(Info.nSaveSelectedUnitUID)))
			{
				return;
			}
			JNetSys.JNetClient.Obj.UnitDequeInsert_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty, byDequePos);
		}
		else if (m_unitLineUp.GetState(byDequePos) == FramePartySlot.EState.eChangeLeader && nUnitUID != -1)
		{
			JNetSys.JNetClient.Obj.UnitDequeLeaderUpdate_REQ(nUnitUID, Info.m_byteSelectedParty);
		}
	}

	public void SelectedUnit(int idx)
	{
		if (idx < 0 || idx >= m_listUnitInvenSlot.Count)
		{
			return;
		}
		if (m_listUnitInvenSlot[idx] == null)
		{
			return;
		}
		// A unit whose saved HP ratio is exactly zero cannot be selected; a message is shown
		// instead.
		if (m_listUnitInvenSlot[idx].GetHP() == 0f)
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_DUN_CHALL_HP_ZERO"));
			return;
		}
		if (m_listUnitInvenSlot[idx].GetPartySlot() != null && m_listUnitInvenSlot[idx].GetUnitUID() != -1)
		{
			Info._selectedUnit = m_listUnitInvenSlot[idx].GetPartySlot();
			Info.nSaveSelectedUnitUID = m_listUnitInvenSlot[idx].GetUnitUID();
			SceneSys.JPage.obj.OpenPopup("PopupUnitInfo");
		}
	}

	public void RefreshLeaderSkillInfo()
	{
		if (m_uiLeaderEffect == null || m_uiLeaderCondition == null)
		{
			return;
		}
		long leaderUID = Info.GetLeaderUID(Info.m_byteSelectedParty);
		JClass.JUnitInfo info = new JClass.JUnitInfo();
		// With no leader, or a leader the account lacks, the effect label is cleared and the
		// condition label shows a message. A leader without a skill (-1) leaves both labels
		// unchanged.
		if (leaderUID == -1 || !Info.UnitGetInfo(leaderUID, out info))
		{
			m_uiLeaderEffect.text = string.Empty;
			m_uiLeaderCondition.text = "[ff0000]" + Strings.GetSTR("UI0264");
		}
		else if (info.m_sLeaderSkillID != -1)
		{
			JDict.JDictUnitLeaderSkillInfo leaderSkillInfo = JData.GetLeaderSkillInfo(info.m_sLeaderSkillID);
			if (leaderSkillInfo != null)
			{
				// The string key is built from 265 plus the condition value, so condition 2 gives
				// "UI0267".
				m_uiLeaderEffect.text = "[ff0000](" + Strings.GetSTR("UI0" + (265 + (int)leaderSkillInfo.m_byteLeaderCondition)) + ")";
				m_uiLeaderCondition.text = "[0088ff]" + JData.GetEffectDesc(leaderSkillInfo.m_jEffective);
			}
		}
	}

	public bool CheckLineUpUnitDie()
	{
		return m_unitLineUp.CheckLineUpUnitDie();
	}

	public short FindDunID(int nStage)
	{
		// Linear walk that returns the key at position nStage, or -1 when the index is past the
		// end. Example: stage 2 returns the third key.
		short result = -1;
		int nIndex = 0;
		foreach (KeyValuePair<short, JClass.JChallengeMonInfo> item in m_dictMonInfo)
		{
			if (nIndex == nStage)
			{
				result = item.Key;
				break;
			}
			nIndex++;
		}
		return result;
	}

	public void ToggleSkillCharge(bool bShow)
	{
		m_bShowSkill = bShow;
		RefreshToggleSkillLabel();
		m_unitLineUp.ToggleSkillCharge(bShow);
		// Only slots holding a unit get the toggle.
		for (int i = 0; i < m_listUnitInvenSlot.Count; i++)
		{
			if (m_listUnitInvenSlot[i].GetUnitUID() != -1)
			{
				m_listUnitInvenSlot[i].ToggleSkillCharge(bShow);
			}
		}
	}

	public void ChangeGetReward(short sDunID)
	{
		if (m_dictMonInfo.ContainsKey(sDunID))
		{
			// Buttons are refreshed for the stage currently shown, not for the stage that sDunID
			// belongs to.
			m_dictMonInfo[sDunID].m_bReward = true;
		}
		RefreshBtns(m_nMoveStage);
	}

	public bool IsGetReward(short sDunID)
	{
		// Unknown dungeon IDs report false.
		bool bReward = false;
		if (m_dictMonInfo.ContainsKey(sDunID))
		{
			bReward = m_dictMonInfo[sDunID].m_bReward;
		}
		return bReward;
	}

	public bool IsFinishChallenge(short sDunID)
	{
		// Unknown dungeon IDs report false.
		bool bFinish = false;
		if (m_dictMonInfo.ContainsKey(sDunID))
		{
			bFinish = m_dictMonInfo[sDunID].m_bFinish;
		}
		return bFinish;
	}

	public void SetStartBtnEnable(bool bEnable)
	{
		// Sets the Start button directly; a later RefreshBtns call sets it again from the stage's
		// finish flag.
		if (m_uiStartBtn != null)
		{
			m_uiStartBtn.ButtonEnable(bEnable);
		}
	}
}
