using UnityEngine;

/// <summary>
/// One unit of the unit selector popup (fragment and post unit choice): face, grade and name of a
/// table unit. A click makes it the selected fragment unit.
/// </summary>
public class FrameUnitSelector : Frame
{
	private UITexture uiFace;
	private GUIGradeSprite uiGrade;
	private UILabel uiName;
	private UISprite uiSelected;
	private short m_sUnitID = -1;

	void Awake()
	{
		uiFace = Any.GetChild<UITexture>(transform, "face");
		uiGrade = Any.GetChild<GUIGradeSprite>(transform, "grade");
		uiName = Any.GetChild<UILabel>(transform, "name");
		uiSelected = Any.GetChild<UISprite>(transform, "selected");

		UIButtonMessage uiMessage = GetComponent<UIButtonMessage>();
		if (uiMessage != null)
			uiMessage.onClickCall = new EventDelegate(OnSelected);
	}

	public short sUnitID
	{
		get { return m_sUnitID; }
		set
		{
			m_sUnitID = value;

			JDict.JDictUnitInfo jDict = JData.GetUnitInfo(m_sUnitID);
			if (jDict != null)
			{
				if (uiFace != null)
					uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDict.m_strIcon);
				if (uiGrade != null)
					uiGrade.SetGrade(jDict.m_byGrade);
				if (uiName != null)
					uiName.text = jDict.m_strName;
			}
			RefreshUISelected();
		}
	}

	public void OnSelected()
	{
		Info._fragmentSelectUnit = this;
	}

	public void RefreshUISelected()
	{
		if (uiSelected != null)
			uiSelected.gameObject.SetActive(m_sUnitID != -1 && Info.fragmentSelectUnitID == m_sUnitID);
	}
}
