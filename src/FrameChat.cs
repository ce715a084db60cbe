/*
 * Lays out one chat line as a speech balloon with a timestamp. Awake caches the label, balloon,
 * time anchor, time label and fade tween. SetText and SetTime resize their labels to fit the text.
 * Refresh mirrors the layout by sender: Echo lines sit on the right with a "TalkRight" balloon,
 * and others sit on the left with "TalkLeft". The balloon and time colors come from Info.colChat.
 * StartAni fades the line in after a delay.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FrameChat : Frame
{
    private UILabel uiLabel;

    private UISprite uiBallon;

    private UILabel uiTime;

    private UISprite uiTimeBallon;

    private UIWidget uiPosTime;

    private TweenAlpha taAni;

    public FrameChat()
    {
    }

    private void Awake()
    {
        this.uiLabel = base.GetComponent<UILabel>();
        this.uiBallon = Any.GetChild<UISprite>(base.transform, "Ballon");
        this.uiPosTime = Any.GetChild<UIWidget>(base.transform, "PosTime");
        this.uiTime = Any.GetChild<UILabel>(this.uiPosTime.transform, "Time");
        this.uiTimeBallon = Any.GetChild<UISprite>(this.uiTime.transform, "Ballon");
        this.taAni = base.GetComponent<TweenAlpha>();
    }

    public void StartAni(float delay)
    {
        // Alpha is zeroed before the tween restarts, so the line stays hidden for the whole delay
        // instead of flashing at full opacity.
        this.uiLabel.alpha = 0f;
        this.taAni.enabled = true;
        this.taAni.ResetToBeginning();
        this.taAni.delay = delay;
        this.taAni.PlayForward();
    }

    public void SetText(string text)
    {
        this.uiLabel.text = text;
        this.uiLabel.AssumeNaturalSize();
    }

    public void SetTime(string strTime)
    {
        this.uiTime.text = strTime;
        this.uiTime.AssumeNaturalSize();
    }

    public void Refresh(Info.ChatFrom from, float height)
    {
        bool bEcho = from == Info.ChatFrom.Echo;
        this.uiBallon.spriteName = !bEcho ? "TalkLeft" : "TalkRight";
        // Info.colChat is indexed by the enum's integer value, so it needs an entry for every
        // ChatFrom value.
        Color color = Info.colChat[(int) from];
        this.uiBallon.color = color;
        this.uiTime.color = color;
        this.uiTimeBallon.color = color;
        if (bEcho)
        {
            this.uiLabel.pivot = UIWidget.Pivot.BottomRight;
            // The right-side balloon's anchor offsets are the mirror image of the left-side set in
            // the else branch, so the balloon's tail points toward the sender's side.
            this.uiBallon.leftAnchor.absolute = -16;
            this.uiBallon.rightAnchor.absolute = 24;
            this.uiBallon.bottomAnchor.absolute = -16;
            this.uiBallon.topAnchor.absolute = 10;
            this.uiTime.pivot = UIWidget.Pivot.Right;
            // The time anchor sits at the parent's left edge (relative 0), 40 to the left, for
            // echo lines; other lines place it at the right edge (relative 1), 40 to the right. In
            // both cases the time appears beside the balloon, away from the screen edge.
            this.uiPosTime.leftAnchor.relative = 0f;
            this.uiPosTime.rightAnchor.relative = 0f;
            this.uiPosTime.leftAnchor.absolute = -40;
            this.uiPosTime.rightAnchor.absolute = -40;
        }
        else
        {
            this.uiLabel.pivot = UIWidget.Pivot.BottomLeft;
            this.uiBallon.leftAnchor.absolute = -24;
            this.uiBallon.rightAnchor.absolute = 16;
            this.uiBallon.bottomAnchor.absolute = -8;
            this.uiBallon.topAnchor.absolute = 18;
            this.uiTime.pivot = UIWidget.Pivot.Left;
            this.uiPosTime.leftAnchor.relative = 1f;
            this.uiPosTime.rightAnchor.relative = 1f;
            this.uiPosTime.leftAnchor.absolute = 40;
            this.uiPosTime.rightAnchor.absolute = 40;
        }
        // Echo lines sit at x = 580 and others at x = -590; height is the vertical slot supplied
        // by the caller.
        base.transform.localPosition = new Vector3((float) (!bEcho ? -590 : 580), height, 0f);
        this.uiTime.transform.localPosition = Vector3.zero;
    }
}
