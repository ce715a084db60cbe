/*
 * Shows newly obtained units one at a time from Info.m_qUnitShowMsgBox, with a rendered model,
 * grade, class icon and name. Each focus or escape press dequeues and shows the next unit, and the
 * popup closes once the queue is empty. While it is open the Appear music plays. The track that
 * was playing before is saved and played again when the popup is disabled.
 */
using UnityEngine;

public class PopupBuyUnit : GUIPage
{
        UILabel                                 m_uiConfirm, m_uiUnitName;
        UITexture                               m_uiIconClass;
        GUIGradeSprite                          m_uiGrade;

        private UnitUIRender            renderUnit;

        // 사운드 기억하고, 엎어치고 난 다음 다시 재생.
        private ContainerSys.MusicContainer.MusicName   musicSaved;

        public void Awake()
        {
		// info에 등록시켜준다.
		Info.puBuyUnit = this;
		
		var trBottom    = transform.FindChild("btnConfirm");
		m_uiConfirm     = Any.GetChild<UILabel>(trBottom, "Label");
		
		var trTitle     = transform.FindChild("Title");
                m_uiUnitName    = Any.GetChild<UILabel>(trTitle, "Name");
                m_uiGrade       = Any.GetChild<GUIGradeSprite>(trTitle, "Grade");
                m_uiIconClass   = Any.GetChild<UITexture>(trTitle, "IconClass");

                var trPanel     = transform.FindChild("Panel");
                renderUnit      = Any.GetChild<UnitUIRender>(trPanel, "UnitRender");

                // Starts disabled; ShowNextUnit enables it for the first unit and calls Refresh
                // for later ones.
                renderUnit.enabled           = false;
        }

        public override void OnFocus()
        {
                base.OnFocus();

                ShowNextUnit();
        }

        public override void OnEscapeKey()
        {
                // Escape shows the next unit instead of closing; the popup closes only when
                // ShowNextUnit finds the queue empty.
                ShowNextUnit();
        }

        public void OnDisable()
        {
                // Plays again the track saved before the Appear music took over.
                ContainerSys.MusicContainer.single.Play( musicSaved );
        }

        public void ShowNextUnit()
        {
                if( Info.m_qUnitShowMsgBox.Count == 0)
                {
                        SceneSys.JPage.obj.ClosePopup();
                        return;
                }

                // 급할 때는 소리를 다시 시작해준다.
                ContainerSys.MusicContainer.MusicName curr = ContainerSys.MusicContainer.single.GetNow();
                // An Appear track that started under three seconds ago keeps running, and an older
                // one restarts. Any other track is saved first so that OnDisable can play it
                // again.
                bool is_Appear = curr == ContainerSys.MusicContainer.MusicName.Appear;
                bool restart = true;
                if( is_Appear )
                {
                        if( ContainerSys.MusicContainer.single.GetPos() < 3.0f ) restart = false;
                }
                else
                {
                        // 기대가 시작되지 않은 상황이면, 이 때 틀어진 곡을 저장해둔다.
                        musicSaved = curr;
                }
                if (restart)
                {
                        ContainerSys.MusicContainer.single.Stop();
                        // 영웅 소환 소리를 틀어준다.
                        ContainerSys.MusicContainer.single.Play( ContainerSys.MusicContainer.MusicName.Appear );
                }                

                // 디큐한다.
                var jUnit                       = Info.m_qUnitShowMsgBox.Dequeue();

                // 확인 버튼 텍스트를 결정.
                m_uiConfirm.text                = Strings.GetSTR(Info.m_qUnitShowMsgBox.Count == 0 ? "UI0009" : "UI0389" );

                // 유닛 클래스를 읽어 이름과 등급을 결정
                var unit = JData.Unit.GetUnitInfo( (short)jUnit.m_sUnitID );
		if (unit != null)
		{
			// 등급을 보여준다.
			m_uiGrade.SetGrade( unit.m_byGrade );

                        // The reincarnation flag applies to one unit only, so it is cleared once
                        // read.
                        string strPostfix = Info.m_bReincarnationUnit ? "UI0814" : "UI0375";
                        Info.m_bReincarnationUnit = false;
			// 이름을 보여준다. 전생한 유닛이면 마지막 텍스트가 "전생"으로 나옵니다.
			m_uiUnitName.text = unit.m_strName + " " + Strings.GetSTR(strPostfix);

			// 아이콘을 보여준다.
		        string strClass		        = Stat.classIntial[(int)unit.m_eClass];
			// The texture name is IconClassTiny followed by the class initial from
			// Stat.classIntial.
			m_uiIconClass.mainTexture	= ContainerSys.UITexContainer.single.GetTex("IconClassTiny" + strClass);

			// 유닛 렌더러를 구한다.
			renderUnit.unitUID	= jUnit.m_nUnitUID;
			renderUnit.infoUnit	= unit;
			
			if( renderUnit.enabled ) renderUnit.Refresh();
			else                     renderUnit.enabled = true;
		}
		else
		{
			// The unit has already been dequeued, so the next focus moves on to the following
			// unit.
			Debug.LogError( "Invalid Unit! " + jUnit.m_sUnitID + " UID: " + jUnit.m_nUnitUID );
		}
        }
}
