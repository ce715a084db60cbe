/*
 * Lets the player pick a challenge grade from seven levels. The grade button toggles a dropdown
 * list of grade items. ShowGradePanel opens the list and rebinds the button to SelectCancel.
 * RefreshSelectCurGrade closes the list, updates the shown level, binds the change button to
 * change_grade with the chosen grade and rebinds the grade button to ShowGradePanel.
 */
using UnityEngine;

public class PopupChallengeGrade : GUIPage
{
	private UILabel                 m_uiCurGrade;
	private UIButtonMessage         m_btnGradeSelect;
        private UIButtonMessage         m_uiChange;
	private Transform               m_trGradePanel;
	private byte                    m_byCurSelectGrade = 0;

	private void Awake()
	{
                keyEscape       = "page_close";
                Info.puChallengeGrade = this;

		m_trGradePanel          = transform.FindChild("panelGrade");
		m_btnGradeSelect        = transform.GetChild<UIButtonMessage>("btnGradeSelect");
		m_uiCurGrade            = m_btnGradeSelect.transform.GetChild<UILabel>("grade_cur");
                m_uiChange              = transform.GetChild<UIButtonMessage>("btnChange");
                _init();
	}

	private void _init()
	{
		// Seven items, grade0 to grade6, stacked 80 units apart downwards and labelled Lv. 1 to
		// Lv. 7; each sends select_grade with its zero-based index.
		for( byte i = 0; i < 7; i++ )
		{
                        GameObject itemGrade = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ChallengeGradeListItem"));
			itemGrade.name = "grade" + i;
			itemGrade.transform.parent = m_trGradePanel;
			Vector3 pos = Vector3.zero;
			pos.y -= 80 * i;
			itemGrade.transform.localPosition = pos;
			itemGrade.transform.localScale = Vector3.one;

			UILabel grade = itemGrade.GetComponent<UILabel>();
			if(grade) grade.text = "Lv. "+(i+1);

			UIButtonMessage eventSelect = itemGrade.GetComponent<UIButtonMessage>();
			if( eventSelect )
			{
				float[] param = new float[1];
				param[0] = i;
				eventSelect.SetEventKey("select_grade", null, param);
			}
		}

		RefreshSelectCurGrade( Info.jAccountInfo.m_byDunChallLv );
	}

	public void ShowGradePanel()
	{
		// 부모의 패널 depth를 세팅한다.
		UIPanel panel = m_trGradePanel.GetComponent<UIPanel>();
		// One above the popup's panel depth so the list draws on top.
		panel.depth = GetComponent<UIPanel>().depth + 1;

		if( m_byCurSelectGrade >= 0 && m_byCurSelectGrade < 7 )
		{
			int value = 7;
			value /= 2;
			// value is 7 / 2 = 3 by integer division, which raises the panel 240 units; the items
			// at 0 to -480 then sit between 240 and -240.
			m_trGradePanel.localPosition = new Vector3(70f, 80f * value, 0f);
		}

		m_trGradePanel.gameObject.SetActive(true);

		m_btnGradeSelect.onClickCall.methodName = "SelectCancel";
	}

	public void SelectCancel()
	{
		RefreshSelectCurGrade( m_byCurSelectGrade );
	}

	public void RefreshSelectCurGrade(byte bySelectGrade)
	{
		m_byCurSelectGrade = bySelectGrade;

                if (m_uiCurGrade != null)
                {
                        float[]                 param = {bySelectGrade};
                        m_uiChange.SetEventKey("change_grade", null, param);
                }

		// Grades outside 0 to 6 hide the label.
		if(bySelectGrade >= 0 && bySelectGrade < 7)
		{
			m_uiCurGrade.text = "Lv. " + (bySelectGrade + 1);
			m_uiCurGrade.gameObject.SetActive(true);
		}
		else
		{
			m_uiCurGrade.gameObject.SetActive(false);
		}

		m_trGradePanel.gameObject.SetActive(false);
		
		m_btnGradeSelect.onClickCall.methodName = "ShowGradePanel";
	}
}
