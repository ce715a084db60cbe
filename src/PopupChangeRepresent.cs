/*
 * Shows a confirmation for changing the represent unit: Awake finds the label, button and slot,
 * and SetInfo fills them for one unit.
 */
using UnityEngine;

public class PopupChangeRepresent : GUIPage
{
	UILabel m_uiChangeLabel;
	UIButtonMessage m_uiBtnMsg;
	
	FramePartySlot m_frameSlot;

	// Use this for initialization
	void Awake()
	{
		Info.puChangeRepresent = this;
		
		m_uiChangeLabel = Any.GetChild<UILabel>(transform, "Desc");
		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "btnOK");
		m_frameSlot = Any.GetChild<FramePartySlot>(transform, "FrameLineupSlot");
		m_frameSlot.gameObject.name = "{index:"+0+"}";
	}
	
	public void SetInfo( long nUnitUID )
	{
		// Returns without changes for UID -1, an unknown unit or missing unit data. Otherwise the
		// label gets the unit name, the slot shows the unit, and the button event carries the UID
		// as its only argument.
		if( nUnitUID==-1 )
			return;
		
		JClass.JUnitInfo jUnitInfo = null;
		
		if( !Info.UnitGetInfo( nUnitUID, out jUnitInfo ) )
			return;
		
		JDict.JDictUnitInfo jAddInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo( (short)jUnitInfo.m_sUnitID );
		if (jAddInfo == null)
			return;

		m_uiChangeLabel.text = Strings.GetSTR("UI0749", jAddInfo.m_strName);

		m_frameSlot.Init( 0, -1 );
		m_frameSlot.SetUnit( nUnitUID );
		m_uiBtnMsg.SetEventKey( "change_represent_unit_confirm", new string[1]{ nUnitUID.ToString() } );
	}
}
