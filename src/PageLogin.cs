using UnityEngine;

/// <summary>
/// Login scene page. The server list (PopupServerSelect) is a panel of this page, shown once the
/// player touched the title while server selection is on.
/// </summary>
public class PageLogin : GUIPage
{
	private GameObject m_objServerSelect;

	public void Awake()
	{
		keyEscape = "try_app_quit";

		PopupServerSelect puServerSelect = Any.GetChild<PopupServerSelect>(transform, "PopupServerSelect");
		if (puServerSelect != null)
		{
			m_objServerSelect = puServerSelect.gameObject;
			m_objServerSelect.SetActive(false);
		}
	}

	public bool panelServerSelect
	{
		get { return m_objServerSelect != null && m_objServerSelect.activeSelf; }
		set
		{
			if (m_objServerSelect != null)
				m_objServerSelect.SetActive(value);
		}
	}
}
