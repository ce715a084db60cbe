/*
 * Drives the world boss panel. Awake finds the three tab roots and the info and rank widgets.
 * SetWorldBossInfo fills the info tab and fixes an end time, and Update redraws the countdown
 * every frame from that end time. Choosing the rank tab sends a rank request, and SetListRank
 * later supplies the list, which RefreshRank shows ten entries at a time and MoveRank pages
 * through. ShowTooltip builds its text from the stored monster ID and the same countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

/// <summary>
/// World boss tab of the PVE list: the boss of the day with its time left and the player's rank
/// and points (info tab), the damage ranking in pages (rank tab, asked from the server when it
/// opens) and the reward tab.
/// </summary>
public class GroupWorldBoss : MonoBehaviour
{
	public enum ETabType
	{
		eInfo = 0,
		eRank,
		eReward,
		eMax,
	}

	/// <summary>
	/// Entries per rank page; RefreshRank and MoveRank both page by this count.
	/// </summary>
	private const int RANK_PAGE_CNT = 10;

	private ETabType m_eTab = ETabType.eInfo;
	/// <summary>
	/// One root per tab, indexed by ETabType; ChangeWorldBossTab shows exactly one of them and
	/// hides the rest.
	/// </summary>
	private GameObject[] m_arTab = new GameObject[(int)ETabType.eMax];

	private UITexture m_uiBossFace;
	private UILabel m_uiBossName;
	private UILabel m_uiRemainTime;
	private UILabel m_uiMyRank;
	private UILabel m_uiPoint;
	private GameObject m_objBtnReady;
	private UILabel m_uiRankList;

	private short m_sMonID = -1;
	private byte m_byPlayCnt = 0;
	/// <summary>
	/// End of the boss time on the Time.timeSinceLevelLoad clock. It stays 0 until SetWorldBossInfo
	/// runs, so the countdown reads 0:00:00 before then.
	/// </summary>
	private float m_fEndTime = 0f;
	private List<JWorldBossRankInfo> m_listRank = new List<JWorldBossRankInfo>();
	private int m_nRankPage = 0;

	void Awake()
	{
		// All three children must exist: for a missing one FindChild returns null and the
		// .gameObject access throws, and ChangeWorldBossTab later touches every slot.
		m_arTab[(int)ETabType.eInfo] = transform.FindChild("Info").gameObject;
		m_arTab[(int)ETabType.eRank] = transform.FindChild("Rank").gameObject;
		m_arTab[(int)ETabType.eReward] = transform.FindChild("Reward").gameObject;

		Transform trInfo = m_arTab[(int)ETabType.eInfo].transform;
		m_uiBossFace = Any.GetChild<UITexture>(trInfo, "BossFace");
		m_uiBossName = Any.GetChild<UILabel>(trInfo, "BossName");
		m_uiRemainTime = Any.GetChild<UILabel>(trInfo, "RemainTime");
		m_uiMyRank = Any.GetChild<UILabel>(trInfo, "MyRank");
		m_uiPoint = Any.GetChild<UILabel>(trInfo, "Point");
		Transform trReady = trInfo.FindChild("BtnReady");
		if (trReady != null)
			m_objBtnReady = trReady.gameObject;

		m_uiRankList = Any.GetChild<UILabel>(m_arTab[(int)ETabType.eRank].transform, "RankList");

		// Starts on the info tab; this path sends no rank request.
		ChangeWorldBossTab(ETabType.eInfo);
	}

	public void SetWorldBossInfo(bool bGenerate, short sMonID, short sRemainTime, byte byPlayCount, int nRank, int nTotCount, float fPoint)
	{
		m_sMonID = sMonID;
		Info.sExternBossID = sMonID;
		m_byPlayCnt = byPlayCount;
		// Remaining seconds become an absolute end time, so Update can count down with no further
		// server data. For example, 120 seconds left at load time 30 gives an end time of 150.
		m_fEndTime = Time.timeSinceLevelLoad + sRemainTime;

		JDict.JDictMonsterInfo jMon = JData.GetMonster(sMonID);
		if (m_uiBossFace != null)
			m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jMon != null ? jMon.m_strIcon : "iconmondefault");
		if (m_uiBossName != null)
			m_uiBossName.text = jMon != null ? jMon.m_strName : string.Empty;
		if (m_uiMyRank != null)
			m_uiMyRank.text = nRank + " / " + nTotCount;
		if (m_uiPoint != null)
			m_uiPoint.text = ((int)fPoint).ToString("#,##0");
		if (m_objBtnReady != null)
			m_objBtnReady.SetActive(bGenerate);
	}

	public byte GetPlayCnt()
	{
		return m_byPlayCnt;
	}

	public ETabType GetWorldBossCurTabType()
	{
		return m_eTab;
	}

	public void ChangeWorldBossTab(ETabType eType)
	{
		if (eType == ETabType.eMax)
			return;

		m_eTab = eType;
		// The loop expects every slot to have been filled in Awake.
		for (int i = 0; i < m_arTab.Length; ++i)
			m_arTab[i].SetActive(i == (int)eType);

		// A request goes out every time the rank tab is chosen, even when it is already the open
		// tab.
		if (eType == ETabType.eRank)
			JNetSys.JNetClient.Obj.WorldBossRankList_REQ();
	}

	public void SetListRank(List<JWorldBossRankInfo> listRank)
	{
		m_listRank = listRank;
		// A new list always starts again at the first page.
		m_nRankPage = 0;
		RefreshRank();
	}

	public void MoveRank(bool bLeft)
	{
		// The last page index comes from integer division. 25 entries give 24 / 10 = 2, so pages 0
		// to 2. An empty list gives -1 / 10 = 0 in C#, and Max keeps it at 0.
		int nLastPage = Mathf.Max(0, (m_listRank.Count - 1) / RANK_PAGE_CNT);
		// Clamp turns a move left on page 0, or right on the last page, into a redraw of the same
		// page.
		m_nRankPage = Mathf.Clamp(m_nRankPage + (bLeft ? -1 : 1), 0, nLastPage);
		RefreshRank();
	}

	private void RefreshRank()
	{
		if (m_uiRankList == null)
			return;

		string strList = string.Empty;
		// Shows indexes page*10 to page*10+9 and stops early at the end of the list; page 2 of 25
		// entries shows indexes 20 to 24.
		for (int i = m_nRankPage * RANK_PAGE_CNT; i < m_listRank.Count && i < (m_nRankPage + 1) * RANK_PAGE_CNT; ++i)
			strList += m_listRank[i].m_nRank + ". " + m_listRank[i].m_strNick + "  " + m_listRank[i].m_nTotalDamage.ToString("#,##0") + "\n";
		m_uiRankList.text = strList;
	}

	// The boss's name and remaining time, next to the pressed button.
	public void ShowTooltip(Transform transUnit)
	{
		GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
		if (goTooltip == null)
			return;

		FrameSkillTooltip tip = goTooltip.GetComponent<FrameSkillTooltip>();
		tip.timer = 3.0f;
		tip.transform.parent = transUnit.parent;
		tip.transform.localPosition = Vector3.zero;
		tip.transform.localScale = Vector3.one;

		JDict.JDictMonsterInfo jMon = JData.GetMonster(m_sMonID);
		// Without monster data the tooltip shows only the countdown.
		tip.desc = (jMon != null ? jMon.m_strName + "\n" : string.Empty) + RemainTimeStr();
	}

	private string RemainTimeStr()
	{
		// Negative time left is held at 0, and the fraction is dropped before formatting.
		int nRemain = (int)Mathf.Max(0f, m_fEndTime - Time.timeSinceLevelLoad);
		// Hours are neither wrapped nor padded, while minutes and seconds always take two digits:
		// 3725 seconds gives 1:02:05.
		return (nRemain / 3600) + ":" + (nRemain / 60 % 60).ToString("00") + ":" + (nRemain % 60).ToString("00");
	}

	void Update()
	{
		if (m_uiRemainTime == null)
			return;

		string strTime = RemainTimeStr();
		// The label is assigned only when the text differs, which with whole seconds happens about
		// once a second.
		if (m_uiRemainTime.text != strTime)
			m_uiRemainTime.text = strTime;
	}
}
