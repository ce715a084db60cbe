/*
 * A popup that shows how many of fragment 41 the account holds and enables the use button once
 * that count reaches JData.Settings.fragmentUsableCnt. The count is refreshed in Awake and on
 * every focus, and RefreshFragmentCount is public so it can be called again from outside.
 */
using JClass;

public class PopupFragmentInfo : GUIPage
{
    private UILabel m_uiCount                 = null;
    private UIButtonMessage m_btnUse          = null;

	void Awake()
	{
        Info.puFragmentInfo = this;

        UnityEngine.Transform trList = transform.FindChild("FragmentListItem");

        m_uiCount = Any.GetChild<UILabel>(trList, "Count");

        UILabel uiInfo = Any.GetChild<UILabel>(transform, "StaticInfo");
        // The static text shows the threshold, which is set once in Awake.
        uiInfo.text = Strings.GetSTR( "UI0920", JData.Settings.fragmentUsableCnt.ToString() );

        UnityEngine.Transform trBtn = transform.FindChild("btnUseLabel");
        m_btnUse = Any.GetChild<UIButtonMessage>(trBtn, "btnUse");

        RefreshFragmentCount();
	}

    public override void OnFocus()
    {
        base.OnFocus();

        RefreshFragmentCount();
    }

    public void RefreshFragmentCount()
    {
        byte nFragmentID = 41;

        short sCnt = 0;
        // A missing dictionary entry counts as zero.
        if (!Info.jAccountInfo.m_dicFragmentCount.TryGetValue(nFragmentID, out sCnt))
        {
            sCnt = 0;
        }

        m_uiCount.text = Strings.GetSTR("UI0905", sCnt.ToString());

        // With a threshold of 10, a count of 9 leaves the button disabled and a count of 10
        // enables it.
        m_btnUse.ButtonEnable(sCnt >= JData.Settings.fragmentUsableCnt);
    }
}
