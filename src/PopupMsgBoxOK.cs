/*
 * Message box with yes and no buttons. Each setInfo overload sets the text, shrinks the background
 * back to the height recorded in Awake if it has grown, and binds an event key to a button only
 * when that key is non-empty. Focusing the page calls StopBattle(true) and hiding it calls
 * StopBattle(false).
 */
using UnityEngine;
using LitJson;

public class PopupMsgBoxOK : GUIPageTiny
{
	private UILabel uiLabel;
	private UISprite uiBackground;
	private UIButtonMessage	uiBtnYES;	
	private UIButtonMessage uiBtnNO;
	
	/// <summary>
	/// Background height captured in Awake; every setInfo resets the background to at most this
	/// height before adding any extra.
	/// </summary>
	private int nBackHeight;
	
	public PopupMsgBoxOK()
		: base() {}
	
	public void Awake()
	{	
		uiLabel = Any.GetChild<UILabel>(this.transform, "label");
		uiBackground = Any.GetChild<UISprite>(this.transform, "background");
		uiBtnYES = Any.GetChild<UIButtonMessage>(this.transform, "btnYES");
		uiBtnNO = Any.GetChild<UIButtonMessage>(this.transform, "btnNO");
		
		if (uiBackground != null)
		{
			nBackHeight = uiBackground.height;
		}
	}
	
	public override void OnFocus()
	{
		base.OnFocus();
		
		StopBattle(true);
	}
	
	public override void OnHide()
	{
		base.OnHide();
		
		StopBattle(false);
	}
		
	public void setInfo(string strMsg, string key)
	{
		uiLabel.text = strMsg;
		
		if (uiBackground != null && uiBackground.height > nBackHeight)
		{
			uiBackground.height = nBackHeight;
		}
		
		if (key != null && key.Length > 0)
		{
			uiBtnYES.SetEventKey(key, null, null);
		}		
	}
	
	public void setInfo(string strMsg, string key, string[] cmds, float[] vals)
	{
		uiLabel.text = strMsg;
		
		if (uiBackground != null && uiBackground.height > nBackHeight)
		{
			uiBackground.height = nBackHeight;
		}
		
		if (key != null && key.Length > 0)
		{
			uiBtnYES.SetEventKey(key, cmds, vals);
		}		
	}
	
	public void setInfo(string strMsg, string key, string[] cmds, float[] vals, long uid)
	{
		uiLabel.text = strMsg;
		
		if (uiBackground != null && uiBackground.height > nBackHeight)
		{
			uiBackground.height = nBackHeight;
		}
		
		if (key != null && key.Length > 0)
		{
			// The uid is assigned only when a key is given, and before SetEventKey binds the
			// event.
			uiBtnYES.uid = uid;
			uiBtnYES.SetEventKey(key, cmds, vals);
		}		
	}
	
	public void setInfo(string strMsg, string key, int nAddHeight, string[] cmds, float[] vals)
	{
		uiLabel.text = strMsg;
		
		if (uiBackground != null)
		{
			if (uiBackground.height > nBackHeight)
			{
				uiBackground.height = nBackHeight;
			}
			
			// Resetting first keeps repeated calls from stacking: with a base of 300 and
			// nAddHeight 50 the height becomes 350, and a second identical call gives 350 again
			// rather than 400.
			uiBackground.height = uiBackground.height + nAddHeight;
		}
		
		if (key != null && key.Length > 0)
		{
			uiBtnYES.SetEventKey(key, cmds, vals);
		}		
	}
	
	public void setInfo(string strMsg, string keyYes, string keyNo)
	{
		uiLabel.text = strMsg;
		
		if (uiBackground != null && uiBackground.height > nBackHeight)
		{
			uiBackground.height = nBackHeight;
		}
		
		if (keyYes != null && keyYes.Length > 0)
		{
			uiBtnYES.SetEventKey(keyYes, null, null);
		}
		
		if (keyNo != null && keyNo.Length > 0)
		{
			uiBtnNO.SetEventKey(keyNo, null, null);
		}
	}		
}
