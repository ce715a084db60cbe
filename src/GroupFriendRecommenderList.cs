/*
 * Shows the recommender list through the base class with eRecommender and writes the entry count
 * against the recommend maximum from static settings, for example "3 / 10".
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupFriendRecommenderList : GroupFriendMgr
{
    private UILabel m_uiFriendNum;
    private UILabel m_uiLimitNum;

    protected override void Awake()
    {
        base.Awake();

        Transform info = transform.FindChild("Info");

        if (info)
        {
            m_uiFriendNum = Any.GetChild<UILabel>(info, "Num");
            m_uiLimitNum = Any.GetChild<UILabel>(info, "LimitDesc");
        }
    }

    public void RefreshRecommenderList(List<JClass.JFriendInfo> listInfo)
    {
        RefreshList(listInfo, ListType.eRecommender);

        m_uiFriendNum.text = listInfo.Count.ToString() + " / " + JData.Settings.m_jDictStaticInfo.m_byRecommendMaxCount;
        if (m_uiLimitNum)
            m_uiLimitNum.text = Strings.GetSTR("UI0670", JData.Settings.m_jDictStaticInfo.m_byRecommendMaxCount.ToString());
    }
}
