/*
 * A chat window over chat state kept in Info. The line lists, the active tab and the channel all
 * live in Info, so the box only renders them and reopening it restores the last tab. Opening sets
 * bShowChatBox, turns an unset tab (eMax) into normal chat and draws the channel and the lines. A
 * tab change redraws the lines and hides the normal-chat alarm. Enter in the input and the send
 * button both call OnSubmit. OnSubmit clears the input, blocks banned text with a message box, and
 * sends the line to the guild or normal chat request depending on the tab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The large chat box: the lines of the normal or the guild chat (tabs, "chat_mode_change"), the
/// current channel and an input whose submit sends the line to the chat server.
/// </summary>
public class PopupChatLargeBox : GUIPage
{
	/// <summary>
	/// Only the newest 30 lines of the chosen list are drawn.
	/// </summary>
	private const int MAX_SHOW_LINE = 30;

	private UILabel m_uiChannel;
	private UILabel m_uiChatList;
	private UIInput m_uiInput;
	private GameObject m_objNormalAlarm;

	void Awake()
	{
		Info.puChatLargeBox = this;

		m_uiChannel = Any.GetChild<UILabel>(transform, "Channel");
		m_uiChatList = Any.GetChild<UILabel>(transform, "ChatList");
		Transform trInput = transform.FindChild("ChatInput");
		if (trInput != null)
		{
			m_uiInput = Any.GetChild<UIInput>(trInput, "Input");
			if (m_uiInput != null)
				m_uiInput.onSubmit.Add(new EventDelegate(OnSubmit));

			UIButtonMessage btnSend = Any.GetChild<UIButtonMessage>(trInput, "BtnSend");
			if (btnSend != null)
				btnSend.onClickCall = new EventDelegate(OnSubmit);
		}
		Transform trAlarm = transform.FindChild("NormalAlarm");
		if (trAlarm != null)
			m_objNormalAlarm = trAlarm.gameObject;
	}

	void OnDestroy()
	{
		if (Info.puChatLargeBox == this)
			Info.puChatLargeBox = null;
	}

	public override void OnOpen()
	{
		base.OnOpen();

		SceneSys.JPage.obj.bShowChatBox = true;
		// eMax stands for no tab chosen yet.
		if (Info.eCurChatTabType == Info.EChatTabType.eMax)
			Info.eCurChatTabType = Info.EChatTabType.eChatNormal;
		RefreshChatChannel();
		RefreshChatBox();
	}

	public void ChangeChatTab(Info.EChatTabType eType)
	{
		if (eType == Info.EChatTabType.eMax)
			return;

		Info.eCurChatTabType = eType;
		CheckNormalChatAlarmHide();
		RefreshChatBox();
	}

	// The new-line mark of the normal chat goes away once that tab is shown.
	public void CheckNormalChatAlarmHide()
	{
		if (m_objNormalAlarm != null && Info.eCurChatTabType == Info.EChatTabType.eChatNormal)
			m_objNormalAlarm.SetActive(false);
	}

	public void RefreshChatChannel()
	{
		if (m_uiChannel != null)
			m_uiChannel.text = Info.sCurChatChannel.ToString();
	}

	public void RefreshChatBox()
	{
		if (m_uiChatList == null)
			return;

		List<Info.ChatContent> list = (Info.eCurChatTabType == Info.EChatTabType.eChatGuild) ? Info.listGuildChatContent : Info.listChatContent;
		string strText = string.Empty;
		for (int i = Mathf.Max(0, list.Count - MAX_SHOW_LINE); i < list.Count; ++i)
			strText += "[" + list[i].date_time.ToString("HH:mm") + "] " + list[i].text + "\n";
		m_uiChatList.text = strText;
	}

	public void OnSubmit()
	{
		string strMsg = m_uiInput.value;
		// The input is cleared before the checks, so empty or banned text is discarded rather than
		// left for editing.
		m_uiInput.value = string.Empty;
		if (strMsg.Length == 0)
			return;

		// Banned text is never sent; the player sees the UI0682 string instead.
		if (Strings.IsBanChat(strMsg))
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
			return;
		}

		if (Info.eCurChatTabType == Info.EChatTabType.eChatGuild)
			JNetSys.JChatNetClient.Obj.Guild_Chat_REQ(strMsg);
		else
			JNetSys.JChatNetClient.Obj.Chat_REQ(strMsg);
	}
}
