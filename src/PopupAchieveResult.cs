/*
 * Shows queued achievement completions one press at a time. Callers fill listElt. Each ShowNext
 * call takes the head of the queue, looks it up in the achievement table and fills the title,
 * description, icon and reward text. An empty queue closes the popup instead. Awake gives the OK
 * button the key achieve_next.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the achievements completed since the last check, one at a time (name, step, rewards);
/// its button ("achieve_next") shows the next one and the last one closes the popup.
/// </summary>
public class PopupAchieveResult : GUIPageTiny
{
	public class AchieveElt
	{
		public short m_sAchieveID;
		public byte m_byStep;

		public AchieveElt(short sAchieveID, byte byStep)
		{
			m_sAchieveID = sAchieveID;
			m_byStep = byStep;
		}
	}

	[HideInInspector]
	public List<AchieveElt> listElt = new List<AchieveElt>();

	private UILabel m_uiTitle;
	private UILabel m_uiDesc;
	private UILabel m_uiReward;
	private UITexture m_uiIcon;

	void Awake()
	{
		m_uiTitle = Any.GetChild<UILabel>(transform, "Title");
		m_uiDesc = Any.GetChild<UILabel>(transform, "Desc");
		m_uiReward = Any.GetChild<UILabel>(transform, "Reward");
		m_uiIcon = Any.GetChild<UITexture>(transform, "Icon");

		UIButtonMessage btnNext = Any.GetChild<UIButtonMessage>(transform, "BtnOK");
		if (btnNext != null)
			btnNext.SetEventKey("achieve_next", null, null);
	}

	public void ShowNext()
	{
		if (listElt.Count == 0)
		{
			SceneSys.JPage.obj.ClosePopup();
			return;
		}

		// First in, first out: entries are shown in the order they were added.
		AchieveElt elt = listElt[0];
		listElt.RemoveAt(0);

		JDict.JDictAchieveInfo jDict;
		// An ID missing from the table is skipped by recursing to the next entry; once the queue
		// is empty the recursion ends by closing the popup.
		if (!JData.Achieve.m_dictAchieve.TryGetValue(elt.m_sAchieveID, out jDict))
		{
			ShowNext();
			return;
		}

		// e.g. step 2 of an achievement with 5 steps gives "Name(2/5)"; the total is the number of
		// steps in the table.
		m_uiTitle.text = jDict.m_strAchieveName + "(" + elt.m_byStep + "/" + jDict.m_dictStep.Count + ")";
		m_uiDesc.text = jDict.m_strAchieveDesc;
		if (m_uiIcon != null)
			m_uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDict.m_strIconName);

		JDict.JDictAchieveStepInfo jStep;
		string strReward = string.Empty;
		if (jDict.m_dictStep.TryGetValue(elt.m_byStep, out jStep))
		{
			// The "_1_" placeholder takes the step's goal value; if the step is missing, the raw
			// description stays and the reward text is empty.
			m_uiDesc.text = jDict.m_strAchieveDesc.Replace("_1_", jStep.m_nGoalValue.ToString());
			strReward = jStep.m_strMoneyName1 + " x" + jStep.m_nMoneyValue1;
			// A second money type equal to EMoneyType.eNum adds no second reward line.
			if (jStep.m_byMoneyType2 != (byte)JClass.EMoneyType.eNum)
				strReward += "\n" + jStep.m_strMoneyName2 + " x" + jStep.m_nMoneyValue2;
		}
		m_uiReward.text = strReward;
	}
}
