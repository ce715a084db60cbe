/*
 * Runs an EventSys.EventKey built from key, cmds and vals when the selected NGUI trigger fires.
 * Send first checks the block string and the global Info locks, then runs onClickCall, then
 * handles tutorial curtains, optional popup closing and tutorial click checks before running the
 * event. Start builds the key from inspector fields unless code already set one, and can add click
 * sound and press feedback components. ButtonEnable greys the widget out and toggles its collider.
 */
using UnityEngine;

/// <summary>
/// Sends a message to the remote object when something happens.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	/// <summary>
	/// Created lazily by SetEventKey; while it is null, Send stops right after onClickCall.
	/// </summary>
	private EventSys.EventKey evtKey;
	private bool button_disabled;
	public string key;

	public string[] cmds;
	public float[] vals;

    public bool autoAnimation = false;
    public bool autoSound = false;
    public bool autoClose = false;

    public bool useTutorialCurtainClick = false;
    public bool useTutorialClickCheck = false;

    public Trigger trigger = Trigger.OnClick;

    public string blockString = string.Empty;
    /// <summary>
    /// -1 means no uid has been assigned.
    /// </summary>
    private long m_uid = -1;



	// Will be set to 'true' if the script has actually sent a message at some point
	bool mStarted = false;

	// Whether the mouse is currently highlighting this element
	bool mHighlighted = false;

	public EventDelegate onClickCall;
	public long uid { get { return m_uid; } set { m_uid = value;} }



	void Awake ()
	{
		if (useTutorialCurtainClick)
		{
			// Registers this button's transform as the tutorial's addTutoBtn.
			SceneSys.JTuto.obj.addTutoBtn = transform;
		}
	}

	void Start ()
	{
		mStarted = true;
		// Fields are only applied here if SetEventKey was not called earlier, so a key set from
		// code before Start is kept.
		if (evtKey==null)
			SetEventKey(key, cmds, vals);

		if(autoSound)
		{
			// The sound component is only added when the container exists and holds a
			// "clickbutton" clip.
			if( ContainerSys.SoundContainer.is_exist)
			{
				AudioClip sfxClip;
				sfxClip = ContainerSys.SoundContainer.single.Get("clickbutton");
				if(sfxClip != null)
				{
					UIPlaySound button = gameObject.AddComponent<UIPlaySound>() as UIPlaySound;
					button.audioClip = sfxClip;
				}
			}
		}

        if (autoAnimation)
        {
            UIButtonScale s = gameObject.AddComponent<UIButtonScale>();
            s.duration = 0.1f;
            s.hover = Vector3.one;
            // The press feedback scales the button to 1.1 times its size and tints it grey over
            // 0.1 s.
            s.pressed = Vector3.one * 1.1f;

            UIButtonColor c = gameObject.AddComponent<UIButtonColor>();
            c.duration = 0.1f;
            c.pressed = Color.grey;
        }

       
    }

    /// <summary>
    /// Enabling an already-enabled button, or disabling one whose collider is already off, returns
    /// without touching anything.
    /// </summary>
    public void ButtonEnable( bool enable )
    {
        if (enable)
        {
            if (button_disabled == false) return;
        }
        else
        {
            if (collider.enabled == false) return;
        }

        button_disabled = !enable;

        // For example, disabling gives v = 0.5: the widget becomes grey (0.5, 0.5, 0.5) at alpha
        // 0.5, and UIButtonColor's default becomes (0.5, 0.5, 0.5, 0.5).
        float v = (enable ? 1.0f : 0.5f );
        Color _color_half = new Color(v, v, v,v);

        UIWidget w = GetComponent<UIWidget>();
        if (w)
        {
            w.color = (enable ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
            w.alpha = v;
        }

        TweenColor tColor = GetComponent<TweenColor>();
        if (tColor)
        {
            if (enable == false)
            {
                tColor.enabled = false;
            }
            else
            {
                // Setting from and to to the same white makes the tween hold white instead of
                // animating.
                tColor.from = new Color(1f, 1f, 1f, 1f);
                tColor.to = tColor.from;
            }
        }

        UIButtonColor BC = GetComponent<UIButtonColor>();
        if (BC)
        {
            BC.defaultColor = _color_half;
            BC.enabled = enable;
        }

        if (collider)
            collider.enabled = enable;

        if (w)
        {
            w.color = (enable ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f));
            w.alpha = v;
        }
    }
	public void SetEventKey( string keyTo, string[] cmdsTo = null, float[] valsTo = null)
	{
        if (keyTo.Length == 0) return;

		if(evtKey == null)
			evtKey = new EventSys.EventKey();
		evtKey.key = keyTo;
		evtKey.cmds = cmdsTo;
		evtKey.values = valsTo;
        // The uid is copied at the time of this call; a later uid change reaches evtKey only
        // through Send, and only while evtKey.uid is still -1.
        evtKey.uid = m_uid;

		//duplication..
		key = keyTo;
		cmds = cmdsTo;
		vals = valsTo;
	}

	/// <summary>
	/// Re-checks hover on re-enable, so a mouse-out trigger can still fire if the pointer left
	/// while disabled.
	/// </summary>
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut))
			{
				Send();
			}
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease))
			{
				Send();
			}
		}
	}
	
	public virtual void OnClick ()
	{
        // Clicks are ignored while Info.frmWaitAbtUp is set.
        if (Info.frmWaitAbtUp != null) return;

		if (enabled && trigger == Trigger.OnClick)
		{
            Send();
		}
	}

	void OnDoubleClick ()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
		{
			Send();
		}
	}
	private void Send()
    {
        // A blocked button runs the "not_opened_yet" event instead of its own and skips everything
        // below.
        if (blockString != string.Empty)
        {
            if (Info.IsDefined(blockString))
            {
                EventSys.EventKey evt = new EventSys.EventKey();
                evt.key = "not_opened_yet";

                evt.Run(transform);
                return;
            }   
        }

        if (Info.lockPacketSend) return;
        if (Info.lockAllBtn) return;

        // onClickCall runs even when no event key is set. A failure is only logged and does not
        // stop the event.
        if (onClickCall.isValid && !onClickCall.Execute())
        {
            Debug.LogError("failed to run onClickCall function " + onClickCall.methodName);
        }

        if (evtKey == null) return;
        
        if (uid != -1 && evtKey.uid == -1)        
        {
            print("uid is different!");
            evtKey.uid = uid;
        }

        // With a tutorial curtain active, clicking its target advances the tutorial and closes the
        // curtain, while any other button breaks the tutorial. Either way, the curtain reference
        // is cleared.
        if (Info.trCurtainObj != null)
        {
            if (Info.trCurtainObj == transform)
            {
                SceneSys.JTuto.obj.Next();
                SceneSys.JPage.obj.CloseCurtain();
            }
            else
            {
                SceneSys.JTuto.obj.TutoBreak();
            }

            Info.trCurtainObj = null;
        }

        // The popup close event runs before this button's own event.
        if (autoClose)
        {
            EventSys.EventKey popLayer = new EventSys.EventKey();
            popLayer.key = "popup_close";
            popLayer.Run(transform);
        }


        if (useTutorialClickCheck)
        {
            if (JData.Tuto.isBtnCheck(transform.name))
            {
                SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eButtonClick, transform.name);
            }
        }

        // The button's main event runs last, after the tutorial and popup handling.
        evtKey.Run(transform);
    }
}
