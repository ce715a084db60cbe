/*
 * Collects a guild-wide message, shows its gold cost, and sends it through JNetClient only if it
 * passes every check in OnSubmit.
 */
using UnityEngine;
public class PopupGuildSendMsg : GUIPage
{
    UIInput     m_uiInput;
    UILabel     m_uiLimitVal;
    // Use this for initialization
    void Awake()
    {
        Transform inputTrans = transform.FindChild("ChatInput");

        if (null != (UnityEngine.Object)inputTrans)
        {
            m_uiInput = Any.GetChild<UIInput>(inputTrans, "Input");
        }
        Transform titleTrans = transform.FindChild("Title");
        if(null != (UnityEngine.Object)titleTrans)
        {
            m_uiLimitVal = Any.GetChild<UILabel>(titleTrans, "Desc");
            if (null != (UnityEngine.Object)m_uiLimitVal)
            {
                // The cost shown here is the same gold amount that OnSubmit compares against the
                // account's gold.
                int nGuildUserAllMessageGold = JData.Settings.GetGuildUserAllMessageGold();

                m_uiLimitVal.text = Strings.GetSTR("UI0550", nGuildUserAllMessageGold.ToString());
            }
        }
    }
    public override void OnOpen()
    {
        base.OnOpen();
        // Every open starts the input with the UI0093 string.
        m_uiInput.value = Strings.GetSTR("UI0093");
    }

    public void OnSubmit()
    {
        // The checks run in this order, and the first one that fails shows its message box and
        // blocks the send: empty text, more than 30 characters, banned words, then too little
        // gold, which opens the shop prompt instead.
        bool bLimitSendMessage = true;
        // 보내기 직전에 금화 수량이 차감 되므로 확인 창을 출력
        if (m_uiInput.value.Length == 0)
        {
            bLimitSendMessage = false;
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0549"));
        }
        else if (m_uiInput.value.Length > 30)
        {
            bLimitSendMessage = false;
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0546"));
        }
        else if( Strings.IsBanChat(m_uiInput.value))
        {
            bLimitSendMessage = false;
            SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR("UI0682") );
        }
        else if( (int)Info.jAccountInfo.m_nGold < JData.Settings.GetGuildUserAllMessageGold())
        {
            bLimitSendMessage = false;
            SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), 2);
        }

        if (bLimitSendMessage)
            JNetSys.JNetClient.Obj.GuildAllMessage_REQ(m_uiInput.value);

        // The input is cleared and deselected whether or not the message was sent, so GetSendMsg
        // returns an empty string afterwards.
        m_uiInput.value = string.Empty;
        m_uiInput.isSelected = false;
    }

    public string GetSendMsg()
    {
        return m_uiInput.value;
    }
}
