using UnityEngine;

/// <summary>
/// Small tooltip ("skilltooltip") above the current page: a skill, an item or a plain text. It
/// closes on the next click or Escape, or when its timer runs out.
/// </summary>
public class FrameSkillTooltip : Frame
{
	[HideInInspector]
	public Vector2 pos = Vector2.zero;
	[HideInInspector]
	public string desc = string.Empty;
	[HideInInspector]
	public JDict.JDictSkillInfo infoSkill;
	[HideInInspector]
	public JClass.JItemInfo infoItem;

	private UILabel uiDesc;
	private bool m_bPlaced = false;

	// Absolute deadline on realtimeSinceStartup; -1 means no timer.
	private float m_timer = -1.0f;
	public float timer
	{
		get { return m_timer > 0.0f ? Time.realtimeSinceStartup - m_timer : m_timer; }
		set { m_timer = Time.realtimeSinceStartup + value; }
	}

	void Awake()
	{
		UIPanel uiPanel = GetComponent<UIPanel>();
		GUIPage page = SceneSys.JPage.obj.GetCurPage();
		UIPanel parentPanel = page != null ? page.GetComponent<UIPanel>() : null;
		if (uiPanel != null)
			uiPanel.depth = (parentPanel == null) ? 9 : parentPanel.depth + 9;

		uiDesc = Any.GetChild<UILabel>(transform, "Desc");
	}

	public override void Start()
	{
		base.Start();

		if (string.IsNullOrEmpty(desc))
		{
			if (infoSkill != null)
				desc = "[ffff00]" + infoSkill.m_strSkillName + "[-]\n" + infoSkill.m_strSkillTooltip;
			else if (infoItem != null)
				desc = ItemDesc(infoItem);
		}
	}

	private static string ItemDesc(JClass.JItemInfo jItem)
	{
		JDict.JDictItemInfo jDict = JData.Item.GetItemInfo((short)jItem.m_sItemID);
		if (jDict == null)
			return string.Empty;

		return jDict.m_strName + ((byte)jItem.m_byUpgLv > 0 ? " +" + (byte)jItem.m_byUpgLv : string.Empty);
	}

	void Update()
	{
		if (uiDesc != null && uiDesc.text != desc)
			uiDesc.text = desc;

		// The first frame only places it, so the click that opened it does not close it.
		if (!m_bPlaced)
		{
			m_bPlaced = true;
			transform.localPosition = new Vector3(pos.x, pos.y, 0f);
			return;
		}

		if (timer > 0.0f || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
			Destroy(gameObject);
	}
}
