using UnityEngine;

public class TowerListItem : Frame
{
	private void Awake()
	{
		this.m_uiBtnStart = base.GetComponent<UIButtonMessage>();
		this.m_uiFloor = Any.GetChild<UILabel>(base.transform, "floor");
		this.m_uiFloorWord = Any.GetChild<UILabel>(base.transform, "staticFloor");
		this.m_uiBossFace = Any.GetChild<UITexture>(base.transform, "BossFace");
		this.m_uiReward = Any.GetChild<DynamicProduct>(base.transform, "Reward");
		this.m_uiRewardLabel = Any.GetChild<UILabel>(base.transform, "RewardLabel");
	}

	public void SetData(JDict.JDictTowerDungeonInfo infoTower)
	{
		// Floor 100 shows no number and a different caption, and further down its arrow is hidden.
		if (infoTower.m_sFloor == 100)
		{
			this.m_uiFloor.text = string.Empty;
			this.m_uiFloorWord.text = Strings.GetSTR("UI0736");
		}
		else
		{
			this.m_uiFloor.text = infoTower.m_sFloor.ToString();
			this.m_uiFloorWord.text = Strings.GetSTR("UI0722");
		}
		// Falls back to a default icon name when no monster is found for the boss ID.
		string strIcon = "iconmondefault";
		JDict.JDictMonsterInfo monster = JData.GetMonster(infoTower.m_sBossID);
		if (monster != null)
		{
			strIcon = monster.m_strIcon;
		}
		this.m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(strIcon);
		// Floors up to the current one are playable: the button is enabled and the face drawn in
		// full color; higher floors get a disabled button and a black silhouette.
		if (infoTower.m_sFloor <= Info.m_sCurTowerFloor)
		{
			UISprite uiBackground = base.GetComponent<UISprite>();
			uiBackground.spriteName = "Button_normal";
			this.m_uiBtnStart.enabled = true;
			this.m_uiBossFace.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			this.m_uiBtnStart.enabled = false;
			this.m_uiBossFace.color = new Color(0f, 0f, 0f, 1f);
		}
		if (infoTower.m_sFloor == 100)
		{
			Transform trArrow = base.transform.FindChild("Arrow");
			if (trArrow)
			{
				trArrow.gameObject.SetActive(false);
			}
		}
		this.m_uiReward.show_frame = false;
		this.m_uiReward.show_effect = false;
		this.m_uiReward.show_desc = false;
		this.m_uiReward.transform.localPosition = Vector3.zero;
		this.m_uiReward.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		// The reward dictionary is keyed by bool: true for the current floor and above, false for
		// floors already passed; e.g. with current floor 12, floor 12 looks up true and floor 11
		// looks up false.
		bool bBelowCurFloor = false;
		if (infoTower.m_sFloor < Info.m_sCurTowerFloor)
		{
			bBelowCurFloor = true;
		}
		JDict.JDictTowerRewardInfo jdictTowerRewardInfo;
		// If no reward exists for that key, the reward icon and label keep whatever they showed
		// before.
		if (infoTower.m_dictTowerRewardInfo.TryGetValue(!bBelowCurFloor, out jdictTowerRewardInfo))
		{
			this.m_uiReward.SetMaterial(jdictTowerRewardInfo.m_eRewardType, 0);
			this.m_uiRewardLabel.text = Strings.GetSTR(jdictTowerRewardInfo.m_strRewardName);
		}
		// Pressing the item raises "tower_ready" with the floor number as its argument.
		this.m_uiBtnStart.SetEventKey("tower_ready", new string[]
		{
			infoTower.m_sFloor.ToString()
		}, null);
	}

	public void SetCurFloor()
	{
	}

	private UILabel m_uiFloor;

	private UILabel m_uiFloorWord;

	private UITexture m_uiBossFace;

	private UIButtonMessage m_uiBtnStart;

	private DynamicProduct m_uiReward;

	private UILabel m_uiRewardLabel;

	private GameObject m_uiSelect;
}
