/*
 * A guild donation popup that shows weekly and total points and the gold cost of each donation
 * tier. Awake registers itself in Info, finds six tier labels and calls Init to fill them from
 * JData.Guild.m_dictDonateBuyInfo. SetInfo receives the point totals from its caller.
 */
using ContainerSys;
using JClass;
using JDict;
using SceneSys;
using System.Collections.Generic;
using UnityEngine;

public class PopupDonateGold : GUIPage
{
    private byte m_bySelectGold = 0;
    public byte SelectGold
    {
        get { return m_bySelectGold; }
        set { m_bySelectGold = value; }
    }

    private UILabel m_uiWeekPoint = null;
    private UILabel m_uiTotalPoint = null;

    private UILabel[] m_uiGold = null;

    private UIButtonMessage m_btnMsg = null;

	void Awake()
	{
        Info.puDonateGold = this;

        m_uiWeekPoint = Any.GetChild<UILabel>(transform, "WeekPoint");
        m_uiTotalPoint = Any.GetChild<UILabel>(transform, "TotalPoint");

        Transform trans = transform.FindChild("GrpDonateGold");
        // Without GrpDonateGold, m_uiGold stays null and Init is never called.
        if (trans == null) return;

        m_uiGold = new UILabel[6];
        for (int i = 0; i < m_uiGold.Length; ++i)
        {
            // Children Gold_1 to Gold_6 fill indexes 0 to 5; a missing child leaves a null label.
            Transform trGold = trans.FindChild("Gold_" + (i + 1));
            if (trGold == null) continue;

            m_uiGold[i] = Any.GetChild<UILabel>(trGold, "Gold");
        }

        m_btnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnDonate");

        Init();
    }

    private void Init()
    {
        foreach (KeyValuePair<byte, JDictDonateBuyInfo> iter in JData.Guild.m_dictDonateBuyInfo)
        {
            // Stops at the first key above six, so any entries enumerated after it are skipped as
            // well.
            if (iter.Key > m_uiGold.Length)
            {
                break;
            }

            if (m_uiGold != null)
            {
                // Key k writes label k-1; "N0" adds group separators, e.g. 10000 becomes "10,000"
                // in an en-US culture.
                m_uiGold[iter.Key - 1].text = iter.Value.m_nUseDonateGold.ToString("N0");
            }
        }
    }

    public void SetInfo(int nWeekPoint, int nTotalPoint)
    {
        // For example, 1234 becomes "1,234 pt".
        m_uiWeekPoint.text = nWeekPoint.ToString("N0") + " pt";
        m_uiTotalPoint.text = nTotalPoint.ToString("N0") + " pt";
    }
}
