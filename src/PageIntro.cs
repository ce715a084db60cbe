/*
 * Registers the intro page in Info.pgIntro, caches the nickname input under
 * NickPanel/UserID/Input, and picks the escape action by the loaded scene's name.
 */
using UnityEngine;

public class PageIntro : GUIPage
{
	[HideInInspector]
	public UIInput m_uiNick;

	public void Awake()
	{
		Info.pgIntro = this;

		Transform nickPanel = transform.FindChild("NickPanel");

		Transform userID = nickPanel.FindChild("UserID");
		m_uiNick = Any.GetChild<UIInput>(userID, "Input");

		if (Application.loadedLevelName == "Intro")
		{
			keyEscape = "skip_intro";
		}
		else
		{
			keyEscape = "try_app_quit";
		}
	}
}
