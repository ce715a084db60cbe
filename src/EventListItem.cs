/*
 * Shows one event goal in the event list. Awake finds the child widgets by name, and SetEvent
 * fills them from a goal record. SetEvent picks icon and background textures by goal type, formats
 * the due date, and wires the detail button.
 */
using UnityEngine;
using JClass;

public class EventListItem : Frame
{
	// Members
	private EEventGoalType		m_eGoalType			= EEventGoalType.eEventNone;

	// GUI Components
	private UITexture			m_uiIcon;
	private UITexture			m_uiBackground;

	private UILabel				m_uiDueDate;
	private UILabel				m_uiDesc;

	private UIButtonMessage		m_uiBtnDetail;

	// Datas
	private int					m_nEventUID			= -1;

	// Method
	private void Awake()
	{
		// The prefab must contain children named EventIcon, BgTexture, DueDate, Desc and
		// BtnDetail.
		m_uiIcon = Any.GetChild<UITexture>(transform, "EventIcon");
		m_uiBackground = Any.GetChild<UITexture>(transform, "BgTexture");

		m_uiDueDate = Any.GetChild<UILabel>(transform, "DueDate");
		m_uiDesc = Any.GetChild<UILabel>(transform, "Desc");

		m_uiBtnDetail = Any.GetChild<UIButtonMessage>(transform, "BtnDetail");	
	}

	public void SetEvent(JEventGoalInfo jEvtGoalInfo)
	{
		m_nEventUID = jEvtGoalInfo.m_nEventUID;
		// The goal type arrives as a byte and is cast to the enum. Any value the switch does not
		// list gets the default textures.
		m_eGoalType = (EEventGoalType)jEvtGoalInfo.m_byGoalType;

		// setting Icon Image Texture
		string iconTexName = string.Empty;
		string backgroundTexName = string.Empty;

		switch (m_eGoalType)
		{
			case EEventGoalType.eEventAccrueChargeCash:
				iconTexName = "IconEventGold01";
				backgroundTexName = "EventCashBackground";
				break;
			case EEventGoalType.eEventOneTimeChargeCash:
				iconTexName = "IconEventGold02";
				backgroundTexName = "EventCashBackground";
				break;
			case EEventGoalType.eEventAccrueConsumeCubic:
				iconTexName = "IconEventCubic01";
				backgroundTexName = "EventCubicBackground";
				break;
			case EEventGoalType.eEventOneTimeConsumeCubic:
				iconTexName = "IconEventCubic02";
				backgroundTexName = "EventCubicBackground";
				break;
			case EEventGoalType.eEventAccrueAdvFinish:
				iconTexName = "IconEventDunClear";
				backgroundTexName = "EventDunClearBack";
				break;
			case EEventGoalType.eEventAccrueConsumeGold:
				iconTexName = "IconEventConsumeGold";
				backgroundTexName = "EventConsumeGoldBack";
				break;
			case EEventGoalType.eEventAccrueConsumeFriendPoint:
				iconTexName = "IconEventConsumeFriendPoint";
				backgroundTexName = "EvnetConsumeFriendPointBack";
				break;
			// All five unit-consumption goal types share one icon and one background.
			case EEventGoalType.eEventAccrueConsumeUnit_1:
			case EEventGoalType.eEventAccrueConsumeUnit_2:
			case EEventGoalType.eEventAccrueConsumeUnit_3:
			case EEventGoalType.eEventAccrueConsumeUnit_4:
			case EEventGoalType.eEventAccrueConsumeUnit_5:
				iconTexName = "IconEventConsumeUnit";
				backgroundTexName = "EventConsumeUnitBack";
				break;
			// Unlisted types, eEventNone included, get a placeholder icon and the plain panel.
			default:
				iconTexName = "IconWorking";
				backgroundTexName = "PanelN";
				break;
		}

		m_uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(iconTexName);
		// After the textures, the due-date string goes in as the argument of the UI0845 format
		// string and the title becomes the description. The event UID is passed as the single
		// float parameter of the detail button's event_show_detail message.
		m_uiBackground.mainTexture = ContainerSys.UITexContainer.single.GetTex(backgroundTexName);

		// Set Due Date
		m_uiDueDate.text = Strings.GetSTR("UI0845", jEvtGoalInfo.strDueDate);

		// Set Description
		m_uiDesc.text = jEvtGoalInfo.m_strTitle;

		// Set Button Event
        m_uiBtnDetail.SetEventKey("event_show_detail", null, new float[] { m_nEventUID });
	}
}
