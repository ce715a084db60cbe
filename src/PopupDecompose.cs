/*
 * A popup that shows the unit or item chosen for decomposition, plays an effect that sends the
 * results out of it, and then switches to a completion message. Awake picks unit mode or item mode
 * once, from whether the scene manager is in the UnitList state, and builds five hidden result
 * slots of the matching kind. Every later method branches on that same flag. OnFocus calls
 * RefreshInfo, which fills the source slot, texts and decompose button from the selected unit or
 * item. The CompleteDecompose overload for the current mode lays out the result slots and starts
 * the FrameWaitAbilityUp effect, and OnFinishDirecting then calls Complete to show the final
 * message and the OK button.
 */
using System.Collections.Generic;
using UnityEngine;
using SceneSys;
using ContainerSys;
using JDict;
using JClass;

public class PopupDecompose : GUIPage
{
	private UILabel         m_uiTitle		    = null;
	private UILabel			m_uiDesc		    = null;
	private UILabel			m_uiDescComplete    = null;
	private UILabel			m_uiGuide			= null;
	private UILabel			m_uiBtnLabel		= null;
	private UISprite		m_uiMaterialBg	    = null;
	private UITexture       m_uiBtnIcon         = null;

	private FramePartySlot[]	m_frmResultUnitSlot = null;
	private FrameItemSlot[]		m_frmResultItemSlot = null;

    private GameObject      m_objBtnOK          = null;

	public FramePartySlot		m_frmUnitSlot		= null;
    public FrameItemSlot        m_frmItemSlot       = null;
	public FrameWaitAbilityUp	frmAbtUp			= null;
	public UIButtonMessage      m_uiBtnMsg          = null;

	/// <summary>
	/// Used twice: as the spacing between result slots, and as the slot width when centring the
	/// first slot on the left edge of the background.
	/// </summary>
	private float   m_fWidth            = 190f;
	/// <summary>
	/// Set only in Awake, so the popup keeps the mode of the scene it was created in; it also
	/// decides which of the two result slot arrays exists, the other staying null.
	/// </summary>
	private bool    bOpenUnit           = false;

	private string  m_strUnitName       = string.Empty;
	private string  m_strItemName       = string.Empty;

	void Awake()
	{
        Info.puDecompose = this;

        Transform trans = transform.FindChild("Title");
        // Returning here or at the ResultBg check leaves the remaining fields null and creates no
        // result slots.
        if (trans == null) return;
        m_uiTitle = Any.GetChild<UILabel>(trans, "Label");

        m_uiDesc = Any.GetChild<UILabel>(transform, "Desc");
        m_uiDescComplete = Any.GetChild<UILabel>(transform, "DescComplete");

		trans = transform.FindChild( "ResultBg" );
		if( trans == null ) return;
        m_uiGuide = Any.GetChild<UILabel>(trans, "Label");

        m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "btnDecompose");
        m_uiBtnIcon = Any.GetChild<UITexture>(m_uiBtnMsg.transform, "Icon");
        m_uiBtnLabel = Any.GetChild<UILabel>(m_uiBtnMsg.transform, "Label");
        m_uiMaterialBg = Any.GetChild<UISprite>(transform, "ResultBg");
        m_frmUnitSlot = Any.GetChild<FramePartySlot>(transform, "FrameLineupSlot");
        m_frmItemSlot = Any.GetChild<FrameItemSlot>(transform, "FrameItemSlot");

        m_objBtnOK = transform.FindChild("btnOK").gameObject;

        frmAbtUp = GetComponent<FrameWaitAbilityUp>();

		bOpenUnit = SceneMgr.single.IsState( SceneMgr.EState.UnitList );

		if( bOpenUnit )
		{
			// Five result slots are prebuilt and reused; CompleteDecompose walks all five and
			// positions only as many as there are results.
			m_frmResultUnitSlot = new FramePartySlot[5];
			for( int i = 0; i < m_frmResultUnitSlot.Length; ++ i )
			{
				m_frmResultUnitSlot[i] = GUIMgr.single.Create( GUIContainer.single.GetGUI("FrameLineupSlot") ).GetComponent<FramePartySlot>();
				m_frmResultUnitSlot[i].transform.parent = transform;
				m_frmResultUnitSlot[i].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				m_frmResultUnitSlot[i].transform.localPosition = new Vector3( 0f, 0f, 0f );
				m_frmResultUnitSlot[i].name = "resultSlot" + i;
                m_frmResultUnitSlot[i].gameObject.SetActive(false);

                // Gives slot i a base depth of 2, 8, 14, 20 and 26, six apart.
                m_frmResultUnitSlot[i].SetDepth(2 + 6 * i);
			}
		}
		else
		{
			m_frmResultItemSlot = new FrameItemSlot[5];
			for( int i = 0; i < m_frmResultItemSlot.Length; ++ i )
			{
				m_frmResultItemSlot[i] = GUIMgr.single.Create( GUIContainer.single.GetGUI("FrameItemSlot") ).GetComponent<FrameItemSlot>();
				m_frmResultItemSlot[i].transform.parent = transform;
				m_frmResultItemSlot[i].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				m_frmResultItemSlot[i].transform.localPosition = new Vector3( 0f, 0f, 0f );
				m_frmResultItemSlot[i].name = "resultSlot" + i;
                m_frmResultItemSlot[i].gameObject.SetActive(false);

                m_frmResultItemSlot[i].SetDepth(2 + 6 * i);
			}
		}
	}

    public override void OnFocus()
    {
        base.OnFocus();

		RefreshInfo();
    }

	public override void OnClose()
	{
		// Puts the shared item slot state back to eNormal before the base page closes.
		Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;

		base.OnClose();
	}

    public override void OnFinishDirecting()
    {
        base.OnFinishDirecting();

        // Runs once the effect started in CompleteDecompose has finished.
        Complete();
    }

	private void RefreshInfo()
	{
        // Only the source slot that matches the mode is shown.
        m_frmUnitSlot.gameObject.SetActive(bOpenUnit);
        m_frmItemSlot.gameObject.SetActive(!bOpenUnit);

		string strTitle = string.Empty;
		string strName = string.Empty;
		string strMsgUpper = string.Empty;
		string strButtonEvent = string.Empty;
		string strButtonUpper = string.Empty;
		string strButtonImage = string.Empty;

		if( bOpenUnit )
		{
			// With no selection, or a UID missing from the account dictionary, the name stays
			// empty and the slot is not filled, but the title and button below are still set.
			if( Info._selectedUnit != null )
			{
				long cid = Info._selectedUnitUID;
				JClass.JUnitInfo infoUnit;
				if( Info.jAccountInfo.m_dictUnit.TryGetValue( cid, out infoUnit ))
				{
					JDict.JDictUnitInfo infoData = JData.GetUnitInfo( (short)infoUnit.m_sUnitID );
					if( infoData != null )
					{
						strName = Strings.GetSTR( "UI0821", infoData.m_strName );
                        m_strUnitName = infoData.m_strName;
					}

					// Makes the source slot display-only, with index 0 and collider off, before
					// the unit is assigned.
					m_frmUnitSlot.name = "{index:" + 0 + "}";
					m_frmUnitSlot.slotState = FramePartySlot.EState.eColliderOff;
					m_frmUnitSlot.Init( 0, -1L );
					m_frmUnitSlot.SetUnit( cid );
				}
			}

			strTitle = Strings.GetSTR("UI0015") + Strings.GetSTR("UI0816");

            strMsgUpper = Strings.GetSTR("UI0817");
            strButtonUpper = Strings.GetSTR("UI0816");
            strButtonEvent = "unit_decompose_confirm";
            strButtonImage = "IconUnitDecompose";

            // Hides result slots left from an earlier decompose, so a refocus starts with none
            // visible.
            for (int i = 0; i < m_frmResultUnitSlot.Length; ++i)
            {
                m_frmResultUnitSlot[i].gameObject.SetActive(false);
            }
		}
		else
		{
			if( Info._selectedItem != null )
			{
				long cid = Info._selectedItemUID;
				JClass.JItemInfo infoItem;
				if ( Info.jAccountInfo.m_dictItem.TryGetValue( cid, out infoItem ) )
				{
					JDict.JDictItemInfo infoData = JData.Item.GetItemInfo( (short)infoItem.m_sItemID );
					if (infoData != null)
					{
						strName = Strings.GetSTR( "UI0822", infoData.m_strName );
					    m_strItemName = infoData.m_strName;
					}

                    m_frmItemSlot.DisableEquip();
					m_frmItemSlot.m_bIsInven = false;
                    m_frmItemSlot.m_bColliderOff = true;
					m_frmItemSlot.SetItem( cid );
				}
			}

			strTitle = Strings.GetSTR("UI0013") + Strings.GetSTR("UI0815");

            strMsgUpper = Strings.GetSTR("UI0818");
            strButtonUpper = Strings.GetSTR("UI0815");
            strButtonEvent = "item_decompose_confirm";
            strButtonImage = "IconItemDecompose";

            for (int i = 0; i < m_frmResultItemSlot.Length; ++i)
            {
                m_frmResultItemSlot[i].gameObject.SetActive(false);
            }
		}

		m_uiTitle.text = strTitle;
		m_uiDesc.text = strName;
		m_uiGuide.text = strMsgUpper;
        m_uiBtnLabel.text = strButtonUpper;
	    // A new material is created on every refresh, and the icon texture is set on both the
	    // material and the widget.
	    m_uiBtnIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
	    m_uiBtnIcon.material.mainTexture = UITexContainer.single.GetTex(strButtonImage);
        m_uiBtnIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(strButtonImage);
        // The button sends "unit_decompose_confirm" in unit mode or "item_decompose_confirm" in
        // item mode.
        m_uiBtnMsg.SetEventKey(strButtonEvent, null, null);

        // Restores the pre-decompose layout, the reverse of what Complete sets.
        m_uiDesc.gameObject.SetActive(true);
        m_uiDescComplete.gameObject.SetActive(false);
        m_uiGuide.gameObject.SetActive(true);
        m_uiBtnMsg.gameObject.SetActive(true);
	    m_uiBtnMsg.ButtonEnable(true);

        m_objBtnOK.SetActive(false);
	}

    public void CompleteDecompose(List<JUnitInfo> listUnit)
    {
        // An empty result list changes nothing and starts no effect.
        if (listUnit.Count == 0)
        {
            return;
        }

        // Centres the first slot one half-slot in from the left edge; with a background 600 wide
        // this gives -300 + 95 = -205.
        float basePosX = (-1) * m_uiMaterialBg.width / 2 + m_fWidth / 2f;
        float widthBetweenSlot = m_fWidth;

        int nCount = listUnit.Count;
        // Above three results the spacing shrinks so the first and last slot centres stay 2 ×
        // m_fWidth apart. With five results: 190 - 190×2/4 = 95, so the slots sit at base +0, 95,
        // 190, 285, 380.
        if (nCount > 3)
        {
            widthBetweenSlot = m_fWidth - (m_fWidth * (nCount - 3) / (nCount - 1));
        }

        for (int i = 0; i < 5; ++i)
        {
            // Positions past the result count get -1, which the slot treats as empty.
            long nUnitUID = (i < nCount) ? listUnit[i].m_nUnitUID : -1;

            // A slot is reassigned only when its UID changes, and a newly filled slot has its
            // alpha reset to 1.
            if (m_frmResultUnitSlot[i].GetUnitUID() != nUnitUID)
            {
                m_frmResultUnitSlot[i].SetUnit(nUnitUID);

                if (nUnitUID != -1)
                {
                    m_frmResultUnitSlot[i].GetComponent<UIWidget>().alpha = 1.0f;
                }
            }

            // Slots are switched on here but never off; RefreshInfo is what hides them.
            if (nUnitUID != -1 && !m_frmResultUnitSlot[i].gameObject.activeSelf)
            {
                m_frmResultUnitSlot[i].gameObject.SetActive(true);
            }
        }

        // Only the first nCount entries are filled, and nCount is passed with the array.
        Transform[] target = new Transform[5];

        for (int i = 0; i < nCount; ++i)
        {
            target[i] = m_frmResultUnitSlot[i].transform;
            // The row takes its height from the ResultBg background.
            target[i].transform.localPosition = new Vector3(basePosX + widthBetweenSlot * i, m_uiMaterialBg.transform.localPosition.y, 0);
        }

	    // The guide is hidden and the button disabled while the effect plays; Complete enables the
	    // button again.
	    m_uiGuide.gameObject.SetActive( false );

	    m_uiBtnMsg.ButtonEnable(false);

	    // The effect runs from the source slot to each result position.
	    frmAbtUp.SetupReverseMultiShot(m_frmUnitSlot.transform, target, nCount);
        frmAbtUp.Play();
        frmAbtUp.get_result = true;
    }

    /// <summary>
    /// Mirrors the unit overload, using item UIDs and the item result slots, which exist only in
    /// item mode.
    /// </summary>
    public void CompleteDecompose(List<JItemInfo> listItem)
    {
        if (listItem.Count == 0)
        {
            return;
        }

        float basePosX = (-1) * m_uiMaterialBg.width / 2 + m_fWidth / 2f;
        float widthBetweenSlot = m_fWidth;

        int nCount = listItem.Count;
        if (nCount > 3)
        {
            widthBetweenSlot = m_fWidth - (m_fWidth * (nCount - 3) / (nCount - 1));
        }

        for (int i = 0; i < 5; ++i)
        {
            long nItemUID = (i < nCount) ? listItem[i].m_nItemUID : -1;

            if (m_frmResultItemSlot[i].itemUID != nItemUID)
            {
                m_frmResultItemSlot[i].SetItem(nItemUID);

                if (nItemUID != -1)
                {
                    m_frmResultItemSlot[i].GetComponent<UIWidget>().alpha = 1.0f;
                }
            }

            if (nItemUID != -1 && !m_frmResultItemSlot[i].gameObject.activeSelf)
            {
                m_frmResultItemSlot[i].gameObject.SetActive(true);
            }
        }

        Transform[] target = new Transform[5];

        for (int i = 0; i < nCount; ++i)
        {
            target[i] = m_frmResultItemSlot[i].transform;
            target[i].transform.localPosition = new Vector3(basePosX + widthBetweenSlot * i, m_uiMaterialBg.transform.localPosition.y, 0);
        }

        m_uiGuide.gameObject.SetActive(false);

        m_uiBtnMsg.ButtonEnable(false);

        frmAbtUp.SetupReverseMultiShot(m_frmItemSlot.transform, target, nCount);
        frmAbtUp.Play();
        frmAbtUp.get_result = true;
    }

    private void Complete()
    {
        // Uses the name cached by RefreshInfo for the current mode.
        string strName = string.Empty;

        if (bOpenUnit)
        {
            strName = Strings.GetSTR("UI0819", m_strUnitName);
        }
        else
        {
            strName = Strings.GetSTR("UI0820", m_strItemName);
        }

	    m_uiDescComplete.text = strName;

        m_uiDesc.gameObject.SetActive(false);
        m_uiDescComplete.gameObject.SetActive(true);

	    // Enables the decompose button again before hiding it, and shows OK in its place.
	    m_uiBtnMsg.ButtonEnable( true );
        m_uiBtnMsg.gameObject.SetActive(false);

        m_objBtnOK.SetActive(true);

        // Both source slots are hidden whatever the mode.
        m_frmUnitSlot.gameObject.SetActive(false);
        m_frmItemSlot.gameObject.SetActive(false);

        SoundContainer.single.Play( "equip" );
    }
}
