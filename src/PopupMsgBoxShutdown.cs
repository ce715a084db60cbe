/*
 * Message box whose setInfo finds its "label" child on every call and sets the text.
 */
using UnityEngine;

public class PopupMsgBoxShutdown : GUIPageTiny
{	
	public PopupMsgBoxShutdown()
		: base() {}
	
	public void setInfo(string strMsg)
	{
		UILabel uiLabel = Any.GetChild<UILabel>(this.transform, "label");		
		uiLabel.text = strMsg;		
	}
}
