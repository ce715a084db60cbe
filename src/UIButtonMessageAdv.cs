/*
 * Adds a long-press action to the button message. Holding for more than 0.5 s of real time runs a
 * second event built from keyEx, cmdsEx and valsEx. The click that follows the release is then
 * swallowed, so the normal event does not also run.
 */
using UnityEngine;

public class UIButtonMessageAdv : UIButtonMessage {

	public string keyEx = string.Empty;
	public string[] cmdsEx;
	public float[] valsEx;

	private bool invalide_click;
	private float timeToPressed;

	public void SetEventKeyEx(string keyTo, string[] cmdsTo, float[] valsTo)
	{
		if(keyTo.Length == 0) return;

		keyEx = keyTo;
		cmdsEx = cmdsTo;
		valsEx = valsTo;
	}
	
	void Update()
	{
		if(timeToPressed>0)
		{
			if(Time.realtimeSinceStartup-timeToPressed>0.5f)
			{
				invalide_click = true;
				timeToPressed = 0;
				SendEx();
			}
		}
	}
	void OnPress (bool isPressed)
	{
		if(enabled==false)
			return;
		
		// Releasing clears the start time, which cancels a pending long press in Update.
		timeToPressed = (isPressed?Time.realtimeSinceStartup:0);
	}

	override public void OnClick ()
	{
		if(invalide_click)
		{
			// Only the one click after a long press is dropped; the next click runs normally.
			invalide_click = false;
			return;
		}
		
		base.OnClick();
	}

	private void SendEx()
	{
		if(keyEx.Length==0) return;
		
		EventSys.EventKey evt = new EventSys.EventKey();
		evt.key = keyEx;
		evt.cmds = cmdsEx;
		evt.values = valsEx;
		evt.Run(transform);

	}	
}
