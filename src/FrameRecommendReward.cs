using UnityEngine;

/// <summary>
/// One row of the recommender reward list: the level to reach and the reward for it.
/// </summary>
public class FrameRecommendReward : Frame
{
	private UILabel uiLevel;
	private UILabel uiReward;

	void Awake()
	{
		uiLevel = Any.GetChild<UILabel>(transform, "level");
		uiReward = Any.GetChild<UILabel>(transform, "reward");
	}

	public void SetReward(byte byLv, int nValue)
	{
		if (uiLevel != null)
			uiLevel.text = "Lv " + byLv;
		if (uiReward != null)
			uiReward.text = nValue.ToString("#,##0");
	}
}
