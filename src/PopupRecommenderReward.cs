/*
 * Builds the recommender reward list once in Awake. It removes every child under RewardList, then
 * adds one FrameRecommendReward row per entry in the recommend reward dictionary, passing each
 * entry's level and value.
 */
using UnityEngine;

using JClass;

public class PopupRecommenderReward : GUIPageTiny
{
    UISprite    m_uiRewardList;

    void Awake()
    {
        // 리스트 초기화
        m_uiRewardList = this.transform.GetChild<UISprite>("RewardList");
        for (int i = 0; i < m_uiRewardList.transform.childCount; ++i)
        {
            UnityEngine.Object.Destroy(m_uiRewardList.transform.GetChild(i).gameObject);
        }

        int nIdxItem = 0;
        foreach (var itr in JData.Reward.dictRewardRecommendInfo)
        {
            GameObject objUiInfo = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameRecommendReward"));
            objUiInfo.transform.parent = m_uiRewardList.transform;
            // Rows step 60 units down from y 210, so the row at index 2 sits at y 90. Row order
            // follows the dictionary's enumeration order.
            objUiInfo.transform.localPosition = new Vector3(55.0f, 210.0f - 60.0f * nIdxItem, 0.0f);
            objUiInfo.transform.localScale = Vector3.one;
            
            FrameRecommendReward comUi = objUiInfo.GetComponent<FrameRecommendReward>();
            comUi.SetReward(itr.Value.m_byLv, itr.Value.m_jDictRewardInfo.m_nValue);

            ++nIdxItem;
        }
    }
}
