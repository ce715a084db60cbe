/*
 * Sets up the chat channel popup. Awake registers it in Info, writes the allowed range built from
 * Info.sMaxChatChannel into the input label and keeps the UIInput, and Start turns on the current
 * page's chat box flag when a page exists.
 */
using UnityEngine;

public class PopupChangeChatChannel : GUIPageTiny {
    public UIInput uiInput { get; set; }
    public void Awake()
    {
        Info.puChangeChatChannel = this;

        Transform trans = transform.FindChild("ChatInput");
        if (trans == null)
            return;
        trans = trans.FindChild("Input");
        if (trans == null)
            return;
        UILabel uiLabel = trans.GetComponent<UILabel>();
        if (uiLabel)
        {
            string strDefText = "( 1 ~ " + Info.sMaxChatChannel + " )";
            uiLabel.text = strDefText;
        }
        uiInput = trans.GetComponent<UIInput>();
    }
    public override void Start()
    {
        if( SceneSys.JPage.obj != null)
            SceneSys.JPage.obj.bShowChatBox = true;
    }
}
