/*
 * Confirm box: Awake caches the label and the close button, and setInfo sets the text and rebinds
 * the button's event only when the key is non-empty.
 */
using UnityEngine;

public class PopupMsgBoxConfirm : GUIPageTiny
{
	private UILabel uiLabel;	
	private UIButtonMessage	uiBtnYES;	
	
	public PopupMsgBoxConfirm()
		: base() {}
	
	public void Awake()
	{	
		uiLabel = Any.GetChild<UILabel>(this.transform, "label");		
		uiBtnYES = Any.GetChild<UIButtonMessage>(this.transform, "btnClose");		
	}
	
	public void setInfo(string strMsg, string key, string[] cmds, float[] vals)
	{
		uiLabel.text = strMsg;	
		
		if (key != null && key.Length > 0)
		{
			uiBtnYES.SetEventKey(key, cmds, vals);
		}
	}
}
