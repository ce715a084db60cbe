/*
 * Sets up one server list row: the label is a localized prefix followed by the DB UID, the
 * background uses the PanelN texture, and the connect button sends server_select with the UID as
 * its float argument.
 */
using UnityEngine;

public class ServerListItem : Frame 
{
	private UITexture		m_uiBackground;
	private UILabel			m_uiServerName;
	private UIButtonMessage	m_uiBtnConnect;

	void Awake()
	{
		m_uiBackground	= Any.GetChild<UITexture>(transform, "BgTexture");
		m_uiServerName	= Any.GetChild<UILabel>(transform, "serverName");
		m_uiBtnConnect	= Any.GetChild<UIButtonMessage>(transform, "BtnConnect");
	}

	public void SetEvent(byte DBUID)
	{
		string serverName = Strings.GetSTR("UI0956") + DBUID;

		string tempBgName = "PanelN";
		m_uiBackground.mainTexture = ContainerSys.UITexContainer.single.GetTex(tempBgName);
		m_uiServerName.text = serverName;
		m_uiBtnConnect.SetEventKey("server_select", null, new float[]{DBUID});
	}
}
