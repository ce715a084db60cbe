using UnityEngine;

/// <summary>
/// Guild creation: name and introduction inputs, checked here when "create_guild" reads them (the
/// same rules as nicknames and guild messages); a refused text is reported in a message box.
/// </summary>
public class PopupCreateGuild : GUIPage
{
	private const int MAX_NAME_LEN = 12;
	private const int MAX_INTRO_LEN = 30;

	private UIInput m_uiName;
	private UIInput m_uiIntro;

	void Awake()
	{
		m_uiName = Any.GetChild<UIInput>(transform.FindChild("NameInput"), "Input");
		m_uiIntro = Any.GetChild<UIInput>(transform.FindChild("IntroInput"), "Input");

		UIButtonMessage btnCreate = Any.GetChild<UIButtonMessage>(transform, "BtnCreate");
		if (btnCreate != null)
			btnCreate.SetEventKey("create_guild", null, null);
	}

	public bool GetGuildName(out string strName)
	{
		strName = m_uiName.value;
		if (strName.Length == 0 || strName.Length > MAX_NAME_LEN)
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0394"));
			return false;
		}
		if (Strings.IsBanWord(strName))
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
			return false;
		}

		return true;
	}

	public bool GetGuildIntro(out string strIntro)
	{
		strIntro = m_uiIntro.value;
		if (strIntro.Length > MAX_INTRO_LEN)
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0546"));
			return false;
		}
		if (Strings.IsBanChat(strIntro))
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
			return false;
		}

		return true;
	}
}
