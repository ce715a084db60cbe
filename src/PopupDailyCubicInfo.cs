using UnityEngine;

/// <summary>
/// Daily cubic package: the days left of a bought package, the button to take today's cubics
/// ("daily_cubic_receive") while days are left, else the button to buy it ("daily_cubic_buy").
/// </summary>
public class PopupDailyCubicInfo : GUIPage
{
	private UILabel m_uiRemainDay;
	private GameObject m_objBtnBuy;
	private UIButtonMessage m_uiBtnReceive;

	void Awake()
	{
		Info.puDailyCubicInfo = this;

		m_uiRemainDay = Any.GetChild<UILabel>(transform, "RemainDay");
		UIButtonMessage btnBuy = Any.GetChild<UIButtonMessage>(transform, "BtnBuy");
		if (btnBuy != null)
		{
			btnBuy.SetEventKey("daily_cubic_buy", null, null);
			m_objBtnBuy = btnBuy.gameObject;
		}
		m_uiBtnReceive = Any.GetChild<UIButtonMessage>(transform, "BtnReceive");
		if (m_uiBtnReceive != null)
			m_uiBtnReceive.SetEventKey("daily_cubic_receive", null, null);
	}

	void OnDestroy()
	{
		if (Info.puDailyCubicInfo == this)
			Info.puDailyCubicInfo = null;
	}

	public override void OnFocus()
	{
		base.OnFocus();

		RefreshRemainDay();
	}

	public void RefreshRemainDay()
	{
		byte byRemainDay = Info.jAccountInfo.m_byRemainDay;
		bool bBought = byRemainDay > 0;

		if (m_uiRemainDay != null)
			m_uiRemainDay.text = byRemainDay.ToString();
		if (m_objBtnBuy != null)
			m_objBtnBuy.SetActive(!bBought);
		if (m_uiBtnReceive != null)
		{
			m_uiBtnReceive.gameObject.SetActive(bBought);
			if (bBought)
				m_uiBtnReceive.ButtonEnable(!Info.jAccountInfo.m_bDailyCubicReceipt);
		}
	}
}
