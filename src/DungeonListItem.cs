/*
 * Shows one dungeon entry in a scrolling list. Awake caches the child widgets by name, SetData
 * fills them from the dungeon record for an ID, and the playable and bElite setters restyle the
 * entry afterwards. The record in m_jDict is shared by Sweepable, SetPlayable and SelectDungeon.
 * SelectDungeon reads the record without checking it, so a successful SetData has to come before
 * it. SelectDungeon copies the ID into the global Info selection, either as the normal or as the
 * elite selection.
 */
using UnityEngine;

//----------------------------------------------------------
// class DungeonListItem
//	:	Helper class of Embedded List 'Dungeon'
//	:	To make display the items lightly.
//----------------------------------------------------------

public class DungeonListItem : Frame
{
    /// <summary>
    /// Backing field for bElite. SelectDungeon reads it to choose which global selection slot
    /// receives the ID.
    /// </summary>
    bool m_bEliteDungeon = false;
    public bool bElite
    {
        get { return m_bEliteDungeon; }
        // Setting the flag shows or hides the elite decoration at once, so callers need no
        // separate refresh.
        set { m_bEliteDungeon = value; RefreshEliteFrame(); }
    }
    /// <summary>
    /// Starts as an empty record so dungeonID can be read before SetData. Init sets it to null, and
    /// SetData replaces it through the lookup's out parameter even when the lookup fails.
    /// </summary>
    JDict.JDictDungeonInfo m_jDict = new JDict.JDictDungeonInfo();
    public short		dungeonID { get { return m_jDict.m_sDungeonID; } }

    UITexture m_uiBossFace;
	UITexture background;
	UITexture start;

	UILabel	enter;
	UILabel m_uiDescription;
	UILabel m_uiTitle;

	UILabel m_uiChapter;

	UILabel m_uiWarn;
	bool mPlayable = true;

	/// <summary>
	/// Defaults to true. Each assignment reapplies the whole locked or unlocked look through
	/// SetPlayable.
	/// </summary>
	public bool playable { get { return mPlayable; } set { mPlayable = value; SetPlayable(); } }
	
	UILabel m_uiDescAttr;
	UISprite m_uiIconAttr;
	UILabel m_uiSweepable;

	private Transform	m_trEliteDeco;
	UISprite m_uiEliteMark;

	/// <summary>
	/// Bottom gradient colours for the start-button label, indexed by the dungeon attribute cast to
	/// int, so their order must follow that enum. The six entries cover indices 0 to 5.
	/// </summary>
	static Color[] col_enter_start = {
		   new Color(1f, 0.5f, 0.2f, 1f)
		,  new Color(0.2f, 0.5f, 1f, 1f)
		,  new Color(0.5f, 1f, 0.5f, 1f)
		,  new Color(0.8f, 0.7f, 0.8f, 1f)
		,  new Color(0.5f, 0.5f, 0.5f, 1f)
		,  new Color(0.4f, 0.3f, 1f, 1f)
	};
	/// <summary>
	/// Top gradient colours, read at the same attribute index as col_enter_start.
	/// </summary>
	static Color[] col_enter_end = {
		   new Color(1.0f, 1f, 0.5f, 1f)
		,  new Color(0.5f, 1f, 1.0f, 1f)
		,  new Color(0.85f, 1f, 0.85f, 1f)
		,  new Color(1f, 1f, 1f, 1f)
		,  new Color(0.8f, 0.8f, 0.8f, 1f)
		,  new Color(0.8f, 0.8f, 1f, 1f)
	};

	/// <summary>
	/// Returns null instead of throwing when no start button texture was found.
	/// </summary>
	public Transform trBtnStart { get { return start != null ? start.transform : null; } }

	public void Awake()
	{
        // Every lookup is by child name, so the prefab must keep these names. Note that "Label" is
        // searched under the start button, not under the item root.
        m_uiBossFace = Any.GetChild<UITexture>(transform, "BossFace");
        background = Any.GetChild<UITexture>(transform, "bg");
		start = Any.GetChild<UITexture>(transform, "BtnStart");
        enter = Any.GetChild<UILabel>(start.transform, "Label");
        m_uiTitle = Any.GetChild<UILabel>(transform, "title");
        m_uiChapter = Any.GetChild<UILabel>(transform, "chapter");
        m_uiWarn = Any.GetChild<UILabel>(transform, "warn");
        m_uiDescription = Any.GetChild<UILabel>(transform, "discription");
		m_uiSweepable = Any.GetChild<UILabel>(transform, "lbSweep");

		m_uiDescAttr = Any.GetChild<UILabel>(transform, "DescAttr");
		m_uiIconAttr = Any.GetChild<UISprite>(transform, "IconAttr");



		// EliteDeco may be absent as far as RefreshEliteFrame is concerned, because that method
		// checks it for null before toggling it.
		m_trEliteDeco = transform.FindChild("EliteDeco");
		m_uiEliteMark = Any.GetChild<UISprite>(m_trEliteDeco, "Star");
	}

	public override void Start ()
	{
		// Gives the start button its own drag forwarder aimed at this item's scroll view, so a
		// drag that begins on the button still scrolls the list. This needs a UIDragScrollView on
		// the item itself.
		start.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
	}

	public void Init()
	{
		// With the record cleared, Sweepable reports false and SetPlayable hides the attribute
		// widgets until SetData runs again.
		m_jDict = null;
		m_uiTitle.text = string.Empty;
		m_uiDescription.text = string.Empty;
	}

	public bool Sweepable
	{
		// False when no record is loaded. Otherwise Info decides whether this dungeon can be
		// swept.
		get { return m_jDict != null ? Info.CheckUseSweep(m_jDict.m_sDungeonID) : false; }
	}

	public void RefreshSweepable()
	{
		// Unity's bool conversion skips the toggle when the lbSweep child is missing or destroyed.
		if (m_uiSweepable)
		{
			m_uiSweepable.gameObject.SetActive(Sweepable);
		}
	}

	public void SetData(short sDunID)
	{
        // On a failed lookup the item keeps its old texts and textures and only logs the error.
        if (!JData.Dungeon.GetDungeon(sDunID, out m_jDict))
		{
            Debug.LogError("Invalid Dungeon set into ITem. " + sDunID);
			return;
		}

		m_uiTitle.text = m_jDict.m_strName;
		m_uiChapter.text = m_jDict.m_strChapter;
		m_uiDescription.text = m_jDict.m_strStoryExplain;

		// texture
		string texName = "panel" + Stat.colInitial[(int)m_jDict.eAttr];
		// Texture names are a prefix plus the attribute's initial from Stat.colInitial, so panel
		// and start-button art must exist for every attribute index.
		background.mainTexture = ContainerSys.UITexContainer.single.GetTex(texName);
		texName = "btnstart" + Stat.colInitial[(int)m_jDict.eAttr];
		start.mainTexture = ContainerSys.UITexContainer.single.GetTex(texName);

		// Maps the dungeon attribute to the one shown in the attribute icon: red to blue, green to
		// red, blue to green, white to black and black to white. For example, a green dungeon
		// shows "ELM_" plus the colFull entry for red. Any other attribute leaves eNONE, and then
		// the icon is left untouched.
		JDict.EUnitAttr reverseAttr = JDict.EUnitAttr.eNONE;
		if (m_jDict.eAttr == JDict.EUnitAttr.eRED)
		{
			reverseAttr = JDict.EUnitAttr.eBLUE;
		}
		else if (m_jDict.eAttr == JDict.EUnitAttr.eGREEN)
		{
			reverseAttr = JDict.EUnitAttr.eRED;
		}
		else if (m_jDict.eAttr == JDict.EUnitAttr.eBLUE)
		{
			reverseAttr = JDict.EUnitAttr.eGREEN;
		}
		else if (m_jDict.eAttr == JDict.EUnitAttr.eWHITE)
		{
			reverseAttr = JDict.EUnitAttr.eBLACK;
		}
		else if (m_jDict.eAttr == JDict.EUnitAttr.eBLACK)
		{
			reverseAttr = JDict.EUnitAttr.eWHITE;
		}

		if (JDict.EUnitAttr.eNONE != reverseAttr)
		{
			m_uiIconAttr.spriteName = "ELM_" + Stat.colFull[(int)reverseAttr];
			m_uiDescAttr.gameObject.SetActive(true);
			m_uiIconAttr.gameObject.SetActive(true);
		}

		enter.gradientTop = col_enter_end[(int)m_jDict.eAttr];
		enter.gradientBottom = col_enter_start[(int)m_jDict.eAttr];

		// Falls back to a default boss icon when the boss ID has no monster record.
		string iconmon = "iconmondefault";
		JDict.JDictMonsterInfo jd = JData.GetMonster(m_jDict.m_sBossID);
		if(jd != null)
		{
			iconmon = jd.m_strIcon;
		}
		m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(iconmon);

		// Elite and sweep state are reapplied because both depend on the record that was just
		// loaded.
		RefreshEliteFrame();
		RefreshSweepable();
	}

	void SetPlayable()
	{
		if(start.gameObject.activeSelf != mPlayable)
			start.gameObject.SetActive(mPlayable);
		
		// A locked entry dims the background to mid grey, turns the boss face fully black, and
		// swaps the title, chapter and description for the warning label.
		background.color = mPlayable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1.0f);
        m_uiBossFace.color = mPlayable ? Color.white : new Color(0.0f, 0.0f, 0.0f, 1.0f);


		m_uiChapter.gameObject.SetActive(mPlayable);
		m_uiTitle.gameObject.SetActive(mPlayable);
		m_uiDescription.gameObject.SetActive(mPlayable);
		m_uiWarn.gameObject.SetActive(!mPlayable);
		m_uiEliteMark.gameObject.SetActive(mPlayable);
		// The attribute widgets show only when a record with an attribute other than eNONE is
		// loaded and the entry is playable. This overrides what SetData showed.
		bool attr = (m_jDict != null && m_jDict.eAttr != JDict.EUnitAttr.eNONE) && mPlayable;
		m_uiDescAttr.gameObject.SetActive(attr);
		m_uiIconAttr.gameObject.SetActive(attr);

		RefreshSweepable();
	}

	public void SelectDungeon()
	{		
		// Exactly one of the two global selections gets the ID and the other is set to -1. The
		// reserve ID is set in both cases.
		if (m_bEliteDungeon)
		{
            Info.m_sCurSelectedDunID = -1;
            Info.m_sCurSelectedEliteDunID = m_jDict.m_sDungeonID;
		}
		else
		{
            Info.m_sCurSelectedDunID = m_jDict.m_sDungeonID;
            Info.m_sCurSelectedEliteDunID = -1;
		}
        Info.m_sReserveDunID = m_jDict.m_sDungeonID;
	}

	void RefreshEliteFrame()
	{
		if(m_trEliteDeco != null)
		{
			m_trEliteDeco.gameObject.SetActive(m_bEliteDungeon);
		}
	}

}
