/// <summary>
/// Money label (cubic, gold) of the upper menu; its button runs the event key GUIMgr sets.
/// </summary>
public class FrameUpperMenuLabel : Frame
{
	private UIButtonMessage uiMessage;

	void Awake()
	{
		uiMessage = GetComponent<UIButtonMessage>();
	}

	public void SetMsgKey(string strKey, string[] cmds, float[] vals)
	{
		if (uiMessage != null)
			uiMessage.SetEventKey(strKey, cmds, vals);
	}
}
