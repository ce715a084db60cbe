using UnityEngine;

/// <summary>
/// Account creation with e-mail and password (typed twice); "weldato_join" checks the inputs and
/// sends WeldatoAccountCreate_REQ, "weldato_join_cancel" goes back to the login panel.
/// </summary>
public class PopupWeldatoJoin : GUIPage
{
	private UIInput m_uiEmail;
	private UIInput m_uiPass;
	private UIInput m_uiRePass;

	void Awake()
	{
		m_uiEmail = Any.GetChild<UISprite>(transform, "Email").GetComponentInChildren<UIInput>();
		m_uiPass = Any.GetChild<UISprite>(transform, "Password").GetComponentInChildren<UIInput>();
		m_uiRePass = Any.GetChild<UISprite>(transform, "RePassword").GetComponentInChildren<UIInput>();

		UIButtonMessage btnJoin = Any.GetChild<UIButtonMessage>(transform, "BtnJoin");
		if (btnJoin != null)
			btnJoin.SetEventKey("weldato_join", null, null);
		UIButtonMessage btnCancel = Any.GetChild<UIButtonMessage>(transform, "BtnCancel");
		if (btnCancel != null)
			btnCancel.SetEventKey("weldato_join_cancel", null, null);
	}

	public string GetEmail()
	{
		return m_uiEmail.value;
	}

	public string GetPass()
	{
		return m_uiPass.value;
	}

	public string GetReInputPass()
	{
		return m_uiRePass.value;
	}

	public void SetEmail(string strEmail)
	{
		m_uiEmail.value = strEmail;
	}

	// Both password fields take the value, so a refused password is typed again twice.
	public void SetPass(string strPass)
	{
		m_uiPass.value = strPass;
		m_uiRePass.value = strPass;
	}
}
