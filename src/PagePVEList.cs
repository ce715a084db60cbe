using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JNetSys;
using JDefine;
using JClass;

public class PagePVEList : GUIPage
{
	public enum EListType
	{
		eStroy = 0,             // 스토리 던젼
		eBoss,                  // 보스
		eWeekly,                // 주간 던젼
		eWorldBoss,             // 월드 보스
        eElite,                 // 엘리트 던전
		eMax					// 최대값			
	}

	public float m_fItemWidth;
	public float m_fItemHeight;
	public int m_nAlignAmount;
	
	protected Vector3 m_squareOne;
	private EListType m_eListType = EListType.eStroy;

	private struct TypeInfo
	{
		public Transform transGroup;
		public Transform transCompass;
		public UIToggle uiTap;
	}

	private TypeInfo[]	typeInfo;
	private Transform	m_transGrpAdventure;
	private UILabel		m_lbChapter = null;

	// DungeonList
	private UIScrollView m_uiDungeonList = null;
	private UIScrollBar m_uiScrollBar = null;
	private List<DungeonListItem> mListDunItem = new List<DungeonListItem>();

	// Diff
	private UILabel m_uiDiff = null;
	private UIPanel m_uiDiffPanel = null;
	private UIPanel m_pnDungeonList = null;
	private UIPanel m_pnBossList = null;
	private UIPanel m_pnWeeklyList = null;
	private UIPanel m_pnEliteList = null;
	private UIButtonMessage m_btnDiff = null;
	private UISprite[] m_uiDiffList = null;
	private UILabel[] m_lbDiffList = null;
	// WorldBoss
	private UILabel m_uiWorldBossJoinCnt = null;

	// Chapter Button
	private UIButtonMessage m_btnChapterL = null;
	private UIButtonMessage m_btnChapterR = null;

	private Dictionary<JDict.EDunChapter, float> mDictScrollFactor = new Dictionary<JDict.EDunChapter, float>();

	// Boss
	private GroupBossList grpBossList = null;
	// Weekly
	private GroupWeeklyList grpWeeklyList = null;
	// World Boss
	private GroupWorldBoss grpWorldBoss = null;
    // Elite
    private GroupPVEElite grpElite = null;

	private float m_fSpacingX = 15.0f;

	public int downToBottom = 0;
	private float m_fListMoveRate = 1f;

    #region Boss
	private void GetBossList()
	{
		JNetClient.Obj.BossGetList_REQ();
	}

	public void AddBossList(JBossListInfo jInfo, List<long> listBossRewardUID)
	{
		if(null != grpBossList)
		{
			grpBossList.AddBossList(jInfo, listBossRewardUID);
		}
	}

	public void RefreshBossList(List<JBossListInfo> listInfo)
	{
		if(null != grpBossList)
		{
			grpBossList.RefreshBossList(listInfo);
		}

		m_pnBossList.alpha = 0f;
	}

	public void ClearBossList()
	{
		if(null != grpBossList)
		{
			grpBossList.ClearBossList();
		}
	}

	public void ActiveRewardBtn(bool bActive, long nBossUID)
	{
		if(null != grpBossList)
		{
			grpBossList.ActiveRewardBtn(bActive, nBossUID);
		}
	}

	public void ActiveSummonInfo(bool bActive)
	{
		if(null != grpBossList)
		{
			grpBossList.ActiveSummonInfo(bActive);
		}
	}

	public void SetRewardList(List<long> listReward)
	{
		if(null != grpBossList)
		{
			grpBossList.SetRewardList(listReward);
		}
	}

	public void SetRefreshBossListTime(float fRefreshTime, float fSummonTime)
	{
		if(null != grpBossList)
		{
			grpBossList.SetRefreshBossListTime(fRefreshTime, fSummonTime);
		}
	}

	public void SetSummonTime(float fSummonTime)
	{
		if(null != grpBossList)
		{
			grpBossList.SetSummonTime(fSummonTime);
		}
	}

	public float GetCurSummonBossTime()
	{
		if(null != grpBossList)
		{
			return grpBossList.GetCurSummonBossTime();
		}

		return 0f;
	}
    #endregion

	public void Awake()
	{
		Info.pgPVEList = this;
		this.keyEscape = "page_close";
			
		mListDunItem.Clear();
		mDictScrollFactor.Clear();
		Transform trContents = transform.FindChild( "DungeonList" );
		Transform trSubMenus = transform.FindChild( "MenuTopLeft" );
		typeInfo = new TypeInfo[5];
		// 스토리 던전 탭
		typeInfo[0].transGroup = trContents.FindChild( "GrpAdventure" );
		typeInfo[0].transCompass = trSubMenus.FindChild( "FrameCompass" );
		typeInfo[0].uiTap = Any.GetChild<UIToggle>( trContents, "ModeAdventure" );
		// 어둠의 균열 탭
		typeInfo[1].transGroup = trContents.FindChild( "GrpBoss" );
		typeInfo[1].transCompass = trSubMenus.FindChild( "FrameCompassBoss" );
		typeInfo[1].uiTap = Any.GetChild<UIToggle>( trContents, "ModeBoss" );
		// 차원의 균열 탭
		typeInfo[2].transGroup = trContents.FindChild( "GrpWeekly" );
		typeInfo[2].transCompass = trSubMenus.FindChild( "FrameCompassWeekly" );
		typeInfo[2].uiTap = Any.GetChild<UIToggle>( trContents, "ModeWeekly" );
		// 월드 보스 탭
		typeInfo[3].transGroup = trContents.FindChild( "GrpWorldBoss" );
		typeInfo[3].transCompass = trSubMenus.FindChild( "FrameCompassWorldBoss" );
		typeInfo[3].uiTap = Any.GetChild<UIToggle>( trContents, "ModeWorldBoss" );
        // 엘리트 던전
        typeInfo[4].transGroup = trContents.FindChild("GrpElite");
        typeInfo[4].transCompass = trSubMenus.FindChild("FrameCompass");
        typeInfo[4].uiTap = Any.GetChild<UIToggle>(trContents, "ModeElite");
		// 스토리 던전 리스트
		Transform trAdv = typeInfo[(int)EListType.eStroy].transGroup;
		Transform trCompass = trAdv.FindChild( "HorizonSelectMenu" );
		m_lbChapter = Any.GetChild<UILabel>( trCompass, "Chapter" );
		m_btnChapterL = Any.GetChild<UIButtonMessage>( trCompass, "moveLeft" );
		m_btnChapterR = Any.GetChild<UIButtonMessage>( trCompass, "moveRight" );
		m_btnDiff = Any.GetChild<UIButtonMessage>( trAdv, "BtnDiff" );
		m_uiDiff = Any.GetChild<UILabel>( m_btnDiff.transform, "Label" );
		m_uiDiffPanel = Any.GetChild<UIPanel>( typeInfo[(int)EListType.eStroy].transGroup, "difflist" );
		Transform trDiffPanel = m_uiDiffPanel.transform;
		m_uiDiffList = new UISprite[4];
		m_lbDiffList = new UILabel[4];
		m_uiDiffList[0] = Any.GetChild<UISprite>( trDiffPanel, "easy" );
		m_uiDiffList[1] = Any.GetChild<UISprite>( trDiffPanel, "normal" );
		m_uiDiffList[2] = Any.GetChild<UISprite>( trDiffPanel, "hard" );
		m_uiDiffList[3] = Any.GetChild<UISprite>( trDiffPanel, "veryhard" );
		for(int i=0; i<4; ++i)
		{
			m_lbDiffList[i] = Any.GetChild<UILabel>( m_uiDiffList[i].transform, "label" );
		}
		m_uiDiffPanel.gameObject.SetActive( false );
		Transform trDungeonList = typeInfo[(int)EListType.eStroy].transGroup.FindChild( "DraggablePanel" );
		m_pnDungeonList = Any.GetChild<UIPanel>( trDungeonList, "UIDraggablePanel" );
		m_uiDungeonList = Any.GetChild<UIScrollView>( trDungeonList, "UIDraggablePanel" );
		m_uiDungeonList.numMaintainActivate = 4;
		m_uiScrollBar = Any.GetChild<UIScrollBar>( trDungeonList, "VScroll" );
		UIPanel uiPanel = m_uiDungeonList.GetComponent<UIPanel>();
		m_squareOne = new Vector3(0.0f, uiPanel.height / 2 - m_fItemHeight / 2, 0.0f);	
		// 어둠의 균열 리스트
		Transform trBoss = typeInfo[(int)EListType.eBoss].transGroup;
		grpBossList = trBoss.GetComponent<GroupBossList>();
		// 어둠의 균열 리스트
		trDungeonList = typeInfo[(int)EListType.eBoss].transGroup.FindChild( "DraggablePanel" );
		m_pnBossList = Any.GetChild<UIPanel>( trDungeonList, "UIDraggablePanel" );
		// 차원의 균열 리스트
		Transform trWeekly = typeInfo[(int)EListType.eWeekly].transGroup;
		grpWeeklyList = trWeekly.GetComponent<GroupWeeklyList>();
		trDungeonList = typeInfo[(int)EListType.eWeekly].transGroup.FindChild( "DraggablePanel" );
		m_pnWeeklyList = Any.GetChild<UIPanel>( trDungeonList, "UIDraggablePanel" );
        // 엘리트 던전 리스트
        Transform trElite = typeInfo[(int)EListType.eElite].transGroup;
        grpElite = trElite.GetComponent<GroupPVEElite>();
        trDungeonList = typeInfo[(int)EListType.eElite].transGroup.FindChild("DraggablePanel");
        m_pnEliteList = Any.GetChild<UIPanel>(trDungeonList, "UIDraggablePanel");
		// 월드보스 리스트
		Transform trWorldBoss = typeInfo[(int)EListType.eWorldBoss].transGroup;
		grpWorldBoss = trWorldBoss.GetComponent<GroupWorldBoss>();
		m_uiWorldBossJoinCnt = Any.GetChild<UILabel>( typeInfo[(int)EListType.eWorldBoss].transCompass, "JoinCnt" );
	}

	public override void OnOpen()
	{
		base.OnOpen();
		switch(Info.m_eCurDunType)
		{
		case JDict.EDunType.eDunAdv:
			SetListType( PagePVEList.EListType.eStroy );
			break;
		case JDict.EDunType.eDunBoss:
			{
				SetListType(PagePVEList.EListType.eBoss);
			}
			break;
		case JDict.EDunType.eDunDim:
			SetListType(PagePVEList.EListType.eWeekly);
			break;
		case JDict.EDunType.eDunWorldBoss:
			SetListType(PagePVEList.EListType.eWorldBoss);
			break;
        case JDict.EDunType.eDunElite:
            SetListType(PagePVEList.EListType.eElite);
            break;
		default:
			Debug.LogWarning("Invalid Dungeon Type " + Info.m_eCurDunType);
			SetListType( PagePVEList.EListType.eStroy );
			break;
		}
	}

	public override void OnFocus()
	{
		base.OnFocus();

		if(m_eListType == EListType.eStroy)
		{
			RefreshChapterBtn();
		}
        if(m_eListType == PagePVEList.EListType.eElite)
        {
            RefreshEliteClearCount();
        }
		SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePopupOpen, SceneSys.JPage.obj.GetCurPageName());

		if(Info.bLvUpState && false == SceneSys.JTuto.obj.onTutorial)
		{
			Info.bLvUpState = false;
			SceneSys.JPage.obj.PopupLevelup();
		}
	}

	public void RefreshDungeonList()
	{
		if(m_eListType == PagePVEList.EListType.eWorldBoss)
		{
			// 로딩 이미지 처리
			GUIMgr.single.UseTopLayer( true );
		}
		else
		{
			GUIMgr.single.UseTopLayer( false );
		}

		for(EListType t=EListType.eStroy; t<EListType.eMax; ++t)
		{
			bool bOn = m_eListType == t;
			if ( (t == EListType.eStroy && m_eListType == EListType.eElite) || (t == EListType.eElite && m_eListType == EListType.eStroy) )
			{
				// Adv 탭과 Elite 탭 처리는 특별함.
				bOn = true;
			}

			typeInfo[(int)t].transGroup.gameObject.SetActive( m_eListType == t );
			typeInfo[(int)t].transCompass.gameObject.SetActive( bOn );
			typeInfo[(int)t].uiTap.value = m_eListType == t;
		}
		
		switch(m_eListType)
		{
			case EListType.eStroy:
				{
					Info.m_eCurDunType = JDict.EDunType.eDunAdv;
					ClearWeeklyList();
					ClearBossList();
                    ClearEliteList();
					SetSelectDunID();
					RefreshStoryList();
					FocusToCurDun();
				}
				break;
			case EListType.eBoss:
				{
					Info.m_eCurDunType = JDict.EDunType.eDunBoss;
					Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_VERYDIFFICULT;

					ClearDungeonList();
					ClearWeeklyList();
                    ClearEliteList();
					GetBossList();
				}
				break;
			case EListType.eWeekly:
				{
					Info.m_eCurDunType = JDict.EDunType.eDunDim;
					if(Info.m_eCurSelectedDunDiff==JDict.EDunLv.eMAX)
					{
						if(Info.jAccountInfo.m_byDunProgressLv == 4) // 마스터 난이도용
						{
							Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_VERYDIFFICULT;
						}
						else
						{
							Info.m_eCurSelectedDunDiff = (JDict.EDunLv)Info.jAccountInfo.m_byDunProgressLv;
						}
					}

					ClearDungeonList();
					ClearBossList();
                    ClearEliteList();
					GetWeeklyList();
				}
				break;
			case EListType.eWorldBoss:
				{
					Info.m_eCurDunType = JDict.EDunType.eDunWorldBoss;
					Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_VERYDIFFICULT;
					ClearDungeonList();
					ClearWeeklyList();
					ClearBossList();
                    ClearEliteList();
					GetWorldBossInfo();
				}
				break;
            case EListType.eElite:
                {
                    Info.m_eCurDunType = JDict.EDunType.eDunElite;
                    Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_ELITE;

                    ClearDungeonList();
                    ClearWeeklyList();
                    ClearBossList();
					SetSelectEliteDunID();
                    RefreshEliteList();
                    FocurToCurEliteDun();
                }
                break;
		}
	}

	public void SetListType(EListType eListType)
	{
		m_eListType = eListType;
		RefreshDungeonList();
	}

	public void Update()
	{
		if(m_pnDungeonList.alpha < 1f)
		{
			m_pnDungeonList.alpha += Time.deltaTime * 2f;
		}

		if(m_pnBossList.alpha < 1f)
		{
			m_pnBossList.alpha += Time.deltaTime * 2f;
		}

		if(m_pnWeeklyList.alpha < 1f)
		{
			m_pnWeeklyList.alpha += Time.deltaTime * 2f;
		}

        if(m_pnEliteList.alpha < 1f)
        {
            m_pnEliteList.alpha += Time.deltaTime * 2f;
        }		
#if !UNITY_EDITOR		
		if( downToBottom < 2)
		{
			return;
		}
#endif
		if(m_eListType == PagePVEList.EListType.eStroy)
		{
			if(mListDunItem != null && mListDunItem.Count > 3)
			{
				m_uiScrollBar.value = m_fListMoveRate;
			}
			else
			{
				m_uiScrollBar.value = 0.0f;
			}
		}
        else
        if(m_eListType == EListType.eElite)
        {
            FocurToCurEliteDun();
        }
		downToBottom = 0;

	}
	
	public EListType GetCurListType()
	{
		return m_eListType;
	}

	public void LateUpdate()
	{
		if(downToBottom == 1)
		{
			if(m_eListType == EListType.eStroy || m_eListType == EListType.eElite)
			{
				downToBottom = 2;
			}
		}
	}

    #region Elite
    public void ClearEliteList()
    {
        if(null!=grpElite)
        {
            grpElite.ClearEliteList();
        }
    }

    public void RefreshEliteList()
    {
        if(null != grpElite)
        {
            grpElite.RefreshEliteList();

            m_pnEliteList.alpha = 0f;
            downToBottom = 1;
        }
    }

    public void RefreshEliteClearCount()
    {
        if(null != grpElite)
        {
            grpElite.RefreshClearCount();
        }
    }

	public void SetSelectEliteDunID()
    {
		if ( Info.m_sReserveEliteDunID != -1 )
		{
            if(!SceneSys.JTuto.obj.onTutorial)
            {
                Info.m_sCurSelectedEliteDunID = Info.m_sReserveEliteDunID;
                
                EventSys.EventKey key = new EventSys.EventKey();
                key.key = "popup_open";
                key.cmds = new string[1];
                key.cmds[0] = "PopupPVEStart";
                key.Run();
            }

			Info.m_sReserveEliteDunID = -1;
		}
		else if ( Info.m_sCurSelectedEliteDunID == -1 )
        {
			Info.m_sCurSelectedEliteDunID = Info.jAccountInfo.m_sDunEliteProgressID;
		}
    }

    public void FocurToCurEliteDun()
    {
        if( null != grpElite )
        {
            grpElite.FocusToCurDun();
        }
    }
    #endregion

	public void RefreshChapterBtn()
	{
		JDict.JDictDunChapterInfo jDummy;
		SetChapterBtnEnable( out jDummy );
	}
	
	private void SetChapterBtnEnable(out JDict.JDictDunChapterInfo jDictChapter)
	{
		jDictChapter = new JDict.JDictDunChapterInfo();
		if( !JData.Dungeon.GetChapterInfo( Info.m_sCurSelectedDunID, out jDictChapter ) )
		{
			Debug.LogError( "Cannot found chappter info by Cur DunID " + Info.jAccountInfo.m_sDunProgressID );
			return;
		}

		m_uiDiff.text = JData.GetDiffStr(Info.m_eCurSelectedDunDiff);
		m_lbChapter.text = "Chapter. " + ( (int)(jDictChapter.m_jDictChapterBase.m_eChapter) + 1 ).ToString();

		if ( Info.m_sCurSelectedDunID == -1 )
		{
			Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;
		}
		
		JDict.JDictDunChapterInfo jDummy;
		bool bRightEnable = JData.GetNextChapter( Info.m_sCurSelectedDunID, false, out jDummy );
		if ( null == jDummy || jDummy.m_listDunID.Count == 0 )
		{
			bRightEnable = false;
		}

		if ( jDictChapter.m_jDictChapterBase.m_eChapter == JDict.EDunChapter.eDUN_CHAP3 )	// 현재 3챕터일 경우
		{
			bRightEnable = false;
		}
		if ( bRightEnable )
		{
			short sNextDunID = jDummy.m_listDunID[0];
			if ( sNextDunID > Info.jAccountInfo.m_sDunProgressID && (byte)Info.m_eCurSelectedDunDiff >= Info.jAccountInfo.m_byDunProgressLv )
			{
				// 다음 챕터로 이동시킬 수 없다.
				bRightEnable = false;
			}
		}	

		m_btnChapterL.ButtonEnable( jDictChapter.m_jDictChapterBase.m_eChapter != JDict.EDunChapter.eDUN_CHAP1 );
		m_btnChapterR.ButtonEnable( bRightEnable );
	}


	public void RefreshStoryList()
	{
		DiffButtonHide();
		
		JDict.JDictDunChapterInfo jDictChapter;
		SetChapterBtnEnable( out jDictChapter );

		int nComp = 0;
		short sFollower = -1;
		IEnumerator it = jDictChapter.m_listDunID.GetEnumerator();
		it.Reset();
		while(it.MoveNext())
		{
			short jDunID = (short)it.Current;
			JDict.JDictDungeonInfo d = new JDict.JDictDungeonInfo();
			// 하드 / 베리하드에서 등장하지 않는 던전 제외
			if(JData.Dungeon.GetDungeon(jDunID, out d) && d.m_eAppearDunDiff > Info.m_eCurSelectedDunDiff)
			{
				continue;
			}
			if(nComp >= mListDunItem.Count)
			{
				float x = m_squareOne.x;
				float y = m_squareOne.y - m_fItemHeight * nComp;
				GameObject go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("DungeonListItem"));
				go.name = "{index:" + nComp + "}";
				go.transform.parent = m_uiDungeonList.transform;
				go.transform.localPosition = new Vector3(x-m_fSpacingX, y, 0.0f);
				go.AddComponent<UIDragScrollView>().scrollView = m_uiDungeonList;
				mListDunItem.Add(go.GetComponent<DungeonListItem>());
			}

			mListDunItem[nComp].SetData(jDunID);
			mListDunItem[nComp].playable = Info.CheckDungeonProgess(jDunID, Info.m_eCurSelectedDunDiff);

			// 플레이 불가능한 녀석중 2개까지만 표기 후 리스트 빌드 중지
			if(!mListDunItem[nComp].playable && nComp>1)
			{
				break;
			}
		
			++nComp;
		}

		int nItemCnt = 0;
		m_fListMoveRate = 1f;
		foreach(DungeonListItem item in mListDunItem)
		{
			if((SceneSys.JTuto.obj.m_unTutoHistory & (ulong)JDefine.Tutorial.ADVENTURE_STAGE)!=0
				&& (SceneSys.JTuto.obj.m_unTutoHistory & (ulong)JDefine.Tutorial.ENTER_MAP)==0
				&& item.Sweepable)
			{
				sFollower = item.dungeonID;
				SceneSys.JTuto.obj.setTutoBtn = item.trBtnStart;

				m_fListMoveRate = ((float)nItemCnt) / ((float)mListDunItem.Count - 1);
			}
			nItemCnt++;
		}
		m_pnDungeonList.alpha = 0f;
		downToBottom = 1;
	}

	public void SetSelectDunID()
    {
		if ( Info.m_eReserveDunDiff != JDict.EDunLv.eMAX )
		{
			Info.m_eCurSelectedDunDiff = Info.m_eReserveDunDiff;
			Info.m_eReserveDunDiff = JDict.EDunLv.eMAX;
		}
		else
		if ( Info.m_eCurSelectedDunDiff == JDict.EDunLv.eMAX )
        {
			Info.m_eCurSelectedDunDiff = (JDict.EDunLv)Info.jAccountInfo.m_byDunProgressLv;
			if(Info.m_eCurSelectedDunDiff == JDict.EDunLv.eDUN_MASTER) // 마스터 난이도용
			{
				Info.m_eCurSelectedDunDiff = JDict.EDunLv.eDUN_VERYDIFFICULT;
			}
		}
		if ( Info.m_sReserveDunID != -1 )
		{
			SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePopupOpen, this.name);
			if( false == SceneSys.JTuto.obj.onTutorial)
			{
				Info.m_sCurSelectedDunID = Info.m_sReserveDunID;

				EventSys.EventKey key = new EventSys.EventKey();
				key.key = "popup_open";
				key.cmds = new string[1];
				key.cmds[0] = "PopupPVEStart";
				key.Run();
			}

			Info.m_sReserveDunID = -1;
		}
		else
		if ( Info.m_sCurSelectedDunID == -1 )
		{
			Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;
		}
    }

	public void FocusToCurDun()
	{
		m_uiScrollBar.value = 0.0f;

		m_uiDungeonList.RestrictWithinBounds(true);
	}

	public void moveLeft() {
		moveChapter( true );
	}
	public void moveRight() {
		moveChapter( false );
	}
	public void moveChapter( bool bLeft )
	{
		if ( Info.m_sCurSelectedDunID == -1 )
		{
			Info.m_sCurSelectedDunID = Info.jAccountInfo.m_sDunProgressID;
		}
		
		JDict.JDictDunChapterInfo jNext;
		if( !JData.GetNextChapter( Info.m_sCurSelectedDunID, bLeft, out jNext ) || 0>= jNext.m_listDunID.Count )	// 새로운 챕터
		{
			Debug.LogError( "Invalid ChappterInfo " + Info.m_sCurSelectedDunID );
			return;
		}
		short sNextDunID = jNext.m_listDunID[0];

		if ( sNextDunID <= Info.jAccountInfo.m_sDunProgressID || (byte)Info.m_eCurSelectedDunDiff < Info.jAccountInfo.m_byDunProgressLv )
		{
			SetScrollFactor( JData.Dungeon.GetChapterID(Info.m_sCurSelectedDunID) );
			Info.m_sCurSelectedDunID = sNextDunID;
			ClearDungeonList();
			RefreshDungeonList();
		}
		else
		{
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0156")); 
		}
	}

	public void ClearDungeonList()
	{
		mListDunItem.Clear();
		for(int i=0;i<m_uiDungeonList.transform.childCount;i++)
		{
			UnityEngine.Object.Destroy( m_uiDungeonList.transform.GetChild(i).gameObject );
		}
	}

	public void SetScrollFactor(JDict.EDunChapter eChapter)
	{
		if(mDictScrollFactor.ContainsKey(eChapter))
		{
			mDictScrollFactor[eChapter] = m_uiScrollBar.value;

			Debug.Log( eChapter.ToString() + ", " + m_uiScrollBar.value );
		}
		else
		{
			mDictScrollFactor.Add(eChapter, 0);
		}
	}

	// 쫄딱 Diff 버튼
	public void DiffButtonShow()
	{
		if ( m_uiDiffPanel.gameObject.activeSelf )
		{
			DiffButtonHide();
		}
		else
		{
			m_uiDiffPanel.gameObject.SetActive( true );
			for(byte nCnt=0; nCnt<4; ++nCnt)
			{
				if(nCnt<=Info.jAccountInfo.m_byDunProgressLv)
				{
					if(!m_uiDiffList[nCnt].GetComponent<BoxCollider>().enabled)
					{
						m_uiDiffList[nCnt].GetComponent<BoxCollider>().enabled = true;
					}
					m_uiDiffList[nCnt].color = new Color(1f,1f,1f,1f);
					m_lbDiffList[nCnt].alpha  = 1f;
				}
				else
				{
					if(m_uiDiffList[nCnt].GetComponent<BoxCollider>().enabled)
					{
						m_uiDiffList[nCnt].GetComponent<BoxCollider>().enabled = false;
					}
					m_uiDiffList[nCnt].color = new Color(0.2f,0.2f,0.2f,1f);
					m_lbDiffList[nCnt].alpha  = 0.5f;
				}
			}


		}
	}

	public void DiffButtonHide()
	{
		m_uiDiffPanel.gameObject.SetActive( false );
	}

	#region 차원 던젼

	private void GetWeeklyList()
	{
		JNetClient.Obj.DIMList_REQ();
	}

	public void SetCurDay(short sDay)
	{
		if ( null != grpWeeklyList )
		{
			grpWeeklyList.SetCurDay( sDay );
		}
	}

	public void SetCurList(List<short> listInfo, short sDay)
	{
		if ( null != grpWeeklyList )
		{
			grpWeeklyList.SetCurList( listInfo, sDay );
		}

		m_pnWeeklyList.alpha = 0f;
	}
	
	public void ChangeDiffName()
	{
		if ( null != grpWeeklyList )
		{
			grpWeeklyList.ChangeDiffName();
		}

		grpWeeklyList.DiffButtonHide();
	}

	public void ClearWeeklyList()
	{
		if(null != grpWeeklyList)
		{
			grpWeeklyList.ClearWeeklyList();
		}
	}

	#endregion
	#region 월드 보스

	private void GetWorldBossInfo()
	{
		JNetClient.Obj.WorldBossList_REQ();
	}

	public void SetWorldBossInfo( bool bGenerate, short sMonID, short sRemainTime, byte byPlayCount, int nRank, int nTotCount, float fPoint )
	{
		if ( null != grpWorldBoss )
		{
			grpWorldBoss.SetWorldBossInfo( bGenerate, sMonID, sRemainTime, byPlayCount, nRank, nTotCount, fPoint );
		}

		if ( null != m_uiWorldBossJoinCnt )
		{
			byte byMaxCnt = JData.Statics.m_byWorldBossMaxJoinCount;
			string str = byPlayCount.ToString() + " / " + byMaxCnt.ToString();
			m_uiWorldBossJoinCnt.text = str;
		}
	}

	public void ChangeWorldBossTab(GroupWorldBoss.ETabType eType)
    {
        if( null != grpWorldBoss )
        {
            grpWorldBoss.ChangeWorldBossTab(eType);
        }
    }

	public void RankLeft()
	{
		MoveRank( true );
	}
	public void RankRight()
	{
		MoveRank( false );
	}
	public void MoveRank( bool bLeft )
	{
		if ( null != grpWorldBoss )
		{
			grpWorldBoss.MoveRank( bLeft );
		}
	}
	public void ShowTooltipWorldBoss(Transform transUnit)
	{
		if ( null != grpWorldBoss )
		{
			grpWorldBoss.ShowTooltip( transUnit );
		}
	}
	public void SetListRank(List<JWorldBossRankInfo> listRank)
	{
		if ( null != grpWorldBoss )
		{
			grpWorldBoss.SetListRank( listRank );
		}
	}
	public GroupWorldBoss.ETabType GetWorldBossCurTabType()
	{
		if ( null != grpWorldBoss )
		{
			return grpWorldBoss.GetWorldBossCurTabType();
		}

		return GroupWorldBoss.ETabType.eInfo;
	}
	public byte GetWorldBossPlayCnt()
    {
        if ( null != grpWorldBoss )
        {
            return grpWorldBoss.GetPlayCnt();
        }

        return 0;
    }
	#endregion
}
