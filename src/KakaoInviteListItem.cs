/*
 * Fills one row of an invite list with an id, nickname, profile image and invite button, which
 * sends a confirm-message event carrying the id.
 */
using UnityEngine;

using JClass;

public class KakaoInviteListItem : Frame {
	public string kakaoID = string.Empty;
	private UILabel m_uiNick;
	private UIButtonMessage m_uiBtnMsg;
	private ReplacerWebTex m_uiProfile;
	
	void Awake()
	{
		m_uiNick = Any.GetChild<UILabel>(transform, "Name");
		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnInvite");
		m_uiProfile = Any.GetChild<ReplacerWebTex>(transform, "ProfileImg");
	}
	
	public void SetData(string id, string nick, string imgURL)
	{
		kakaoID = id;

        if(m_uiNick != null)
		{
			m_uiNick.text = nick;

			// Nicknames longer than 12 characters are cut to 12 characters plus "...", so a
			// 20-character name shows 15.
			if(m_uiNick.text.Length > 12)
			{
				string strValue = m_uiNick.text.Substring(0, 12);
				strValue += "...";
				m_uiNick.text = strValue;
			}
		}

		if(m_uiBtnMsg != null)
			m_uiBtnMsg.SetEventKey("confirm_msgbox", new string[3]{id, string.Empty, "kakao_invite"} );
		
		if(m_uiProfile != null)
		{
			m_uiProfile.web_url = imgURL;
			m_uiProfile.ReplaceTo();
		}
	}

	public void EnableBtn(bool bEnable)
	{
		if(m_uiBtnMsg != null)
			m_uiBtnMsg.ButtonEnable(bEnable);
	}
}
