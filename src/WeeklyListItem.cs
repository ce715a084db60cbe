/*
 * Fills one entry of the weekly dungeon list from a dungeon info record. Awake caches the entry's
 * child widgets by name through Any.GetChild. Start lets drags on the start button scroll the
 * list. SetData fills the texts and textures and, from the dungeon's attribute, the attribute icon
 * and button colours. SelectDungeon then publishes the ID stored by the last SetData call to
 * Info.m_sCurSelectedWeeklyDunID.
 */
using UnityEngine;

public class WeeklyListItem : Frame
{
    UILabel m_uiDunName;
    UILabel m_uiDunDesc;
    UILabel m_uiBtnLabel;

    UILabel m_uiDescAttr;
    UISprite m_uiIconAttr;

    UITexture m_uiBtn;
    UITexture m_uiFace;
    UITexture m_uiBackGround;

    BoxCollider m_boxBtn;

    /// <summary>
    /// Stays -1 until SetData receives non-null info, and SelectDungeon writes it as it stands.
    /// </summary>
    short sDungeonID = -1;

    /// <summary>
    /// SetData indexes this array and col_enter_end by (int)jInfo.eAttr, so that value must be 0 to
    /// 5. Entries from this array go to the label's bottom gradient and those from col_enter_end to
    /// its top.
    /// </summary>
    Color[] col_enter_start = new Color[6]
    {
        new Color( 255f/255f, 128f/255f, 051f/255f, 1f ),
        new Color( 51f/255f, 128f/255f, 255f/255f, 1f ),
        new Color( 128f/255f, 255f/255f, 128f/255f, 1f ),
        new Color( 204f/255f, 179f/255f, 204f/255f, 1f ),
        new Color( 128f/255f, 128f/255f, 128f/255f, 1f ),
        new Color( 102f/255f, 77f/255f, 255f/255f, 1f ),
    };

    Color[] col_enter_end = new Color[6]
    {
        new Color( 255f/255f, 255f/255f, 128f/255f, 1f ),
        new Color( 128f/255f, 255f/255f, 255f/255f, 1f ),
        new Color( 217f/255f, 255f/255f, 217f/255f, 1f ),
        new Color( 255f/255f, 255f/255f, 255f/255f, 1f ),
        new Color( 204f/255f, 204f/255f, 204f/255f, 1f ),
        new Color( 204f/255f, 204f/255f, 255f/255f, 1f ),
    };

	void Awake () 
    {
        m_uiDunName = Any.GetChild<UILabel>( transform, "DunName" );
        m_uiDunDesc = Any.GetChild<UILabel>( transform, "DunDesc" );

        m_uiBtn = Any.GetChild<UITexture>( transform, "BtnStart" );
        // Searched under the button's transform, so BtnStart must be found first.
        m_uiBtnLabel = Any.GetChild<UILabel>( m_uiBtn.transform, "Label" );

        m_uiFace = Any.GetChild<UITexture>( transform, "BossFace" );
        m_uiBackGround = Any.GetChild<UITexture>( transform, "background" );

        // Taken from the same BtnStart child; SetData enables or disables it apart from hiding the
        // texture.
        m_boxBtn = Any.GetChild<BoxCollider>( transform, "BtnStart" );

        m_uiDescAttr = Any.GetChild<UILabel>( transform, "DescAttr" );
        m_uiIconAttr = Any.GetChild<UISprite>( transform, "IconAttr" );
	}

    public override void Start()
    {
        // Copies the scroll view of a UIDragScrollView on this item itself, so the item must carry
        // one. The button's collider gets its own copy so that drags starting on the button also
        // scroll the list.
        m_boxBtn.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
    }

    public Transform btnStart
    {
        get
        {
            return m_uiBtn == null ? null : m_uiBtn.transform;
        }
    }

    /// <summary>
    /// Does nothing on null info. Shows and enables the button when bEnable is true, and hides and
    /// disables it when bEnable is false.
    /// </summary>
    public void SetData( JDict.JDictDungeonInfo jInfo, bool bEnable )
    {
        if( jInfo == null )
            return;

        sDungeonID = jInfo.m_sDungeonID;

        if( m_uiDunName != null )
            m_uiDunName.text = jInfo.m_strName;

        if (m_uiDunDesc != null)
            m_uiDunDesc.text = jInfo.m_strStoryExplain;

        // Maps the dungeon's attribute to another one for the icon, e.g. eRED gives eBLUE and
        // eWHITE gives eBLACK. Unlisted values stay eNONE.
        JDict.EUnitAttr eAttr = JDict.EUnitAttr.eNONE;

        if (JDict.EUnitAttr.eRED == jInfo.eAttr)
            eAttr = JDict.EUnitAttr.eBLUE;
        else if (JDict.EUnitAttr.eGREEN == jInfo.eAttr)
            eAttr = JDict.EUnitAttr.eRED;
        else if (JDict.EUnitAttr.eBLUE == jInfo.eAttr)
            eAttr = JDict.EUnitAttr.eGREEN;
        else if (JDict.EUnitAttr.eWHITE == jInfo.eAttr)
            eAttr = JDict.EUnitAttr.eBLACK;
        else if (JDict.EUnitAttr.eBLACK == jInfo.eAttr)
            eAttr = JDict.EUnitAttr.eWHITE;

        // When eAttr stays eNONE, the icon and description keep their previous state and are not
        // hidden.
        if (eAttr != JDict.EUnitAttr.eNONE)
        {
            m_uiIconAttr.spriteName = "ELM_" + Stat.colFull[(int)eAttr];

            m_uiDescAttr.gameObject.SetActive(true);
            m_uiIconAttr.gameObject.SetActive(true);
        }

        if (m_uiFace != null)
        {
            // Used when JData has no monster for the boss ID.
            string sIconName = "iconmondefault";
            JDict.JDictMonsterInfo monInfo = JData.GetMonster(jInfo.m_sBossID);
            if (monInfo != null)
            {
                sIconName = monInfo.m_strIcon;
            }

            m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(sIconName);
        }

        if (m_uiBackGround != null)
        {
            // The background and button textures use the dungeon's own attribute, not the mapped
            // one, through Stat.colInitial.
            string sTexName = "panel" + Stat.colInitial[(int)jInfo.eAttr];
            m_uiBackGround.mainTexture = ContainerSys.UITexContainer.single.GetTex(sTexName);
        }

        if (m_uiBtn != null)
        {
            string sTexName = "btnstart" + Stat.colInitial[(int)jInfo.eAttr];
            m_uiBtn.mainTexture = ContainerSys.UITexContainer.single.GetTex(sTexName);
        }

        if( m_uiBtnLabel != null )
        {
            m_uiBtnLabel.gradientTop = col_enter_end[(int)jInfo.eAttr];
            m_uiBtnLabel.gradientBottom = col_enter_start[(int)jInfo.eAttr];
        }

        if ( !bEnable )
        {
            if (m_uiBtn != null)
            {
                m_uiBtn.gameObject.SetActive( false );
            }

            if( m_boxBtn != null )
            {
                m_boxBtn.enabled = bEnable;
            }
        }
        else
        {
            if (m_uiBtn != null)
                m_uiBtn.gameObject.SetActive( true );

            if( m_boxBtn != null )
                m_boxBtn.enabled = true;
        }
    }

    public void SelectDungeon()
    {
        // Publishes the ID from the last SetData call, or -1 if none was set.
        Info.m_sCurSelectedWeeklyDunID = sDungeonID;
    }
}
