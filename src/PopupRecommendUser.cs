/*
 * Recommender-entry popup that registers itself in Info and shows the recommend reward count from
 * static settings. recommenderNick returns whatever text the nickname input label holds.
 */
using UnityEngine;

public class PopupRecommendUser : GUIPageTiny
{
    UILabel     m_uiNick;
    UILabel     m_uiRewardCnt;
    
    void Awake()
    {
        Info.puRecommendUser = this;

        Transform trInputUserID = this.transform.FindChild("UserID");
        m_uiNick = trInputUserID.GetChild<UILabel>("Input");     

        Transform trStatic = this.transform.FindChild("static1");
        m_uiRewardCnt = trStatic.GetChild<UILabel>("RewardCnt");
    }

    public override void Start()
    {
        base.Start();

        if (m_uiRewardCnt != null)
        {
            // Shown as x followed by the configured count.
            m_uiRewardCnt.text = "x" + JData.Settings.m_jDictStaticInfo.m_nRecommendCubic;
        }
    }

    public string recommenderNick
    {
        get { return m_uiNick.text; }
    }
}
