using UnityEngine;

/// <summary>
/// Password reminder: the e-mail typed is sent with WeldatoPasswordFind_REQ when it looks like an
/// address; "find_password_cancel" goes back to the login panel.
/// </summary>
public class PopupWeldatoFindPassword : GUIPage
{
	private UIInput m_uiEmail;

	void Awake()
	{
		m_uiEmail = Any.GetChild<UISprite>(transform, "Email").GetComponentInChildren<UIInput>();

		UIButtonMessage btnFind = Any.GetChild<UIButtonMessage>(transform, "BtnFind");
		if (btnFind != null)
			btnFind.onClickCall = new EventDelegate(OnSubmit);
		UIButtonMessage btnCancel = Any.GetChild<UIButtonMessage>(transform, "BtnCancel");
		if (btnCancel != null)
			btnCancel.SetEventKey("find_password_cancel", null, null);
	}

	public void OnSubmit()
	{
		string strMail = m_uiEmail.value;
		// The same check as the join popup: a non-empty text with an "@".
		if (strMail.Length == 0 || strMail.IndexOf("@") < 0)
		{
			m_uiEmail.value = string.Empty;
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0037"));
			return;
		}

		JNetSys.JNetClient.Obj.WeldatoPasswordFind_REQ(strMail);
	}
}
