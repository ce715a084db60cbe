/*
 * Drives step-by-step tutorials read from JData.Tuto. Check is called at game events with a check
 * type and an optional command, and it starts the first eligible task. TaskStart copies the task's
 * steps, sets its history bit in m_unTutoHistory and sends the new history to the server. Each
 * Next call runs one step (a curtain click on a registered button, a talk line or a tip popup) and
 * advances the index. Past the last step, TaskFinish either keeps the group open for its next task
 * or ends the group; when pages disable tutorials the task pauses, and CheckPause restarts it.
 */
using UnityEngine;
using System.Collections.Generic;
using JDict;

namespace SceneSys
{
    public class TutorialMgr : MonoBehaviour
    {
        /// <summary>
        /// m_showLog gates most logs; the pause and resume logs need both flags.
        /// </summary>
        public bool m_showLog = true;
        public bool m_showResumeLog = false;

        /// <summary>
        /// -1 means none for these three; m_sGroupID other than -1 marks a running tutorial, which
        /// onTutorial reports and StoryMgr.Check defers to.
        /// </summary>
        private short m_sGroupID = -1;
        /// <summary>
        /// Task ID of the last finished task in the current group; Check accepts only later task
        /// IDs until the group ends.
        /// </summary>
        private short m_sLastTutoTask = -1;
        private short m_sCurTutoTask = -1;

        /// <summary>
        /// Index of the next step in m_tutolist, advanced by Next.
        /// </summary>
        private int m_curIdx = 0;
        private bool m_bPauseTuto = false;

        private JDict.JDictTutoInfo m_jCurTutoTask = null;
        private JDict.JDictTutoTaskInfo[] m_tutolist = null;
        /// <summary>
        /// Bit set of started tutorial tasks, each task adding its m_unHistoryID mask; it starts
        /// with all bits set, so until assigned every bit reads as done and isNewbee is false.
        /// </summary>
        public ulong m_unTutoHistory = ulong.MaxValue;
        public bool onTutorial
        {
            get { return m_sGroupID != -1; }
        }

        /// <summary>
        /// Buttons registered by name for curtain-click steps and looked up through m_strObjName;
        /// SceneMgr.OpenScene clears them when its scene history is not empty.
        /// </summary>
        Dictionary<string, List<Transform>> m_dicButtonTransf = new Dictionary<string, List<Transform>>();

        /// <summary>
        /// Appends the transform to the list under its GameObject name, so several buttons may
        /// share one name.
        /// </summary>
        public Transform addTutoBtn
        {
            set
            {
                if (!m_dicButtonTransf.ContainsKey(value.name))
                {
                    List<Transform> listTr = new List<Transform>();
                    m_dicButtonTransf.Add(value.name, listTr);
                }
                
                m_dicButtonTransf[value.name].Add(value);
                
            }
        }

        /// <summary>
        /// Replaces any list under the transform's name with one holding only this transform.
        /// </summary>
        public Transform setTutoBtn
        {
            set
            {
                if (m_dicButtonTransf.ContainsKey(value.name))
                {
                    m_dicButtonTransf.Remove(value.name);

                }

                List<Transform> listTr = new List<Transform>();
                listTr.Add(value);
                m_dicButtonTransf.Add(value.name, listTr);

            }
        }

        public void ClearButtonTranf()
        {
            m_dicButtonTransf.Clear();
        }

        public bool isCompleteUseSkill
        {
            get
            {
                // Bit 2, value 4, the same number as JTuto.TutoStep.eMin_inWorld.
                int nCurBit = (int)Mathf.Pow(2, 2);
                return (m_unTutoHistory & (ulong)nCurBit) != 0;
            }
        }

		public bool isNewbee {
			get {
                // True while bit 46 is clear; TutoBattleSkip sets this bit, and a task whose
                // m_unHistoryID equals it opens the Intro scene when it finishes.
                ulong nCurBit = (ulong)Mathf.Pow(2, 46);
				return (m_unTutoHistory & nCurBit) == 0;
			}
		}

        public bool isSweepTutorial
        {
            get
            {
                return m_sGroupID == 28;
            }
        }

        public bool isBossSummonTuto
        {
            get
            {
                return m_sGroupID == 17;
            }
        }

        public bool isShopTutorial
        {
            get
            {
                // True when bit 49 is set and bit 50 is still clear.
                ulong nCurBitFirst = (ulong)Mathf.Pow(2, 49);
                ulong nCurBitLast = (ulong)Mathf.Pow(2, 50);
                return ((m_unTutoHistory & nCurBitFirst) != 0) && ((m_unTutoHistory & nCurBitLast) == 0);
            }
        }

        // 체크되는 조건값에 따라서 튜토리얼을 시작할 수 있게 처리
        // 타이밍을 체크하는 함수

        //cmds : 윈도우가 보여지는 시간이나 클릭된 버튼 등 체크할 조건
        public void Check(ETutoCheck eCheckType, string cmds = null)
        {
            // Nothing starts unless DictSys.DictUnity.exist_single reports an instance.
            if (!DictSys.DictUnity.exist_single)
                return;

            List<short> listCheckTuto = JData.Tuto.GetTutoListByCheckType(eCheckType);
            foreach (short idx in listCheckTuto)
            {
                if (idx == m_sCurTutoTask)	//현재 진행중인 Task는 pass
                {
                    continue;
                }

                JDictTutoInfo jDictTutoTask = new JDictTutoInfo();
                jDictTutoTask = JData.Tuto.GetTutoTask(idx);

                if (jDictTutoTask == null)
                    continue;

                // With no group running, only a task that JData.Tuto lists as its group's start
                // task may begin a tutorial.
                if (m_sGroupID == -1 && JData.Tuto.IsStartTask(jDictTutoTask.m_sGroupID, idx) == false)
                    continue;

                // While a group runs, tasks from other groups are ignored.
                if (m_sGroupID != -1 && m_sGroupID != jDictTutoTask.m_sGroupID)
                    continue;

                //(현재 튜토리얼중이면 무조건 대기) 진행중인 튜토리얼이 없거나
                //(진행중인 튜토리얼을 완료하지 않았거나) 
                //(튜토리얼 진행의 필수 조건이 되는 튜토리얼을 이전에 완료했지만) (실제로 없다면 이 조건으로 넘어옴)
                //(필수 조건이 되는 튜토리얼이 있을 수 있기 때문에 그것을 완료했다면 조건 만족)
                if (m_sGroupID != -1 || ((jDictTutoTask.m_unHistoryID & m_unTutoHistory) == 0))
                {
                    // A zero requirement mask means no prerequisite; otherwise at least one
                    // required bit must already be set in the history.
                    if (jDictTutoTask.m_unReqHistoryID == 0 || (jDictTutoTask.m_unReqHistoryID & m_unTutoHistory) != 0)
                    {
                        //튜토리얼 시작을 위한 플레이어 레벨이 충족되는지 체크
                        if (jDictTutoTask.m_sReqLevel <= Info.accountLv)
                        {
                            // While a task is in progress, only a candidate with that same
                            // m_sTaskID passes, so no second task starts over it.
                            if (m_sCurTutoTask != -1 && (m_sCurTutoTask != jDictTutoTask.m_sTaskID))
                            {
                                continue;
                            }

                            // Inside a group, tasks run in rising task ID order: after task 12
                            // finished, task 12 or 11 is refused and 13 may start.
                            if ((m_sLastTutoTask != -1) && (m_sLastTutoTask >= jDictTutoTask.m_sTaskID))
                            {
                                continue;
                            }

                            // "-1" in the scene filter or check value means any; otherwise the
                            // value must equal the current scene name or cmds exactly.
                            if ( (jDictTutoTask.m_strSceneFilter != "-1") && (jDictTutoTask.m_strSceneFilter != SceneMgr.single.currentSceneName) )
                            {
                                continue;
                            }

                            if ((jDictTutoTask.m_strCheckVal != "-1") && (jDictTutoTask.m_strCheckVal != cmds))
                            {
                                continue;
                            }
						
                            if (m_showLog && (m_sGroupID  == -1) )
                            {
                                Debug.Log("Start Tutorial - Group" + jDictTutoTask.m_sGroupID + " ( " + idx + " )" + "\n------------------------------------" + 
								"\n( m_sGroupID != -1 || ( jTaskInfo.m_unHistoryID & m_unTutoHistory ) == 0 )" +
								"\n&& ( jTaskInfo.m_unReqHistoryID == 0 || (jTaskInfo.m_unReqHistoryID & m_unTutoHistory ) != 0 )" +
								"\n&& jTaskInfo.m_sReqLevel <= Info.accountLv " +
                                "\n\n( " + (m_sGroupID != -1) + " || " + ((jDictTutoTask.m_unHistoryID & m_unTutoHistory) == 0) + " )" +
								"\n&& ( " + (jDictTutoTask.m_unReqHistoryID == 0) + " || " + ((jDictTutoTask.m_unReqHistoryID & m_unTutoHistory) != 0) + " )" +
								"\n&& " + (jDictTutoTask.m_sReqLevel <= Info.accountLv ) +
                                "\n\n  m_sGroupID : " + m_sGroupID + 
									"\n  m_unTutoHistory : " + m_unTutoHistory + 
								"\n  jTaskInfo.m_unHistoryID : " + jDictTutoTask.m_unHistoryID + 
								"\n  jTaskInfo.m_unReqHistoryID : " + jDictTutoTask.m_unReqHistoryID +
									"\n  m_unTutoHistory : " + m_unTutoHistory +
								"\n  jTaskInfo.m_sReqLevel : " + jDictTutoTask.m_sReqLevel +
								"\n------------------" +
                                "\n( m_sCurTutoTask != -1 && m_sCurTutoTask != jTaskInfo.m_sTaskID )" +
								"\n( " + (m_sCurTutoTask != -1) + " && " + (m_sCurTutoTask != jDictTutoTask.m_sTaskID) + " )" +
								"\n  m_sCurTutoTask : " + m_sCurTutoTask + "\n  jTaskInfo.m_sTaskID : " + jDictTutoTask.m_sTaskID +
								"\n------------------" +
                                "\n( m_sLastTutoTask != -1 && m_sLastTutoTask >= jTaskInfo.m_sTaskID )" +
								"\n( " + (m_sLastTutoTask != -1) + " && " + (m_sLastTutoTask >= jDictTutoTask.m_sTaskID) + " )" +
								"\n  m_sLastTutoTask : " + m_sLastTutoTask + "\n  jTaskInfo.m_sTaskID : " + jDictTutoTask.m_sTaskID + 
								"\n  jDictTutoTask.m_listTuto.Count : " + jDictTutoTask.m_listTuto.Count +
								"\n------------------" +
                                "\n( jTaskInfo.m_strSceneFilter != '-1' && jTaskInfo.m_strSceneFilter != SceneMgr.single.currentSceneName )" +
								"\n( " + (jDictTutoTask.m_strSceneFilter != "-1") + " && " + ( jDictTutoTask.m_strSceneFilter != SceneMgr.single.currentSceneName ) + " )" +
								"\n  jTaskInfo.m_strSceneFilter : " + jDictTutoTask.m_strSceneFilter + "\n  SceneMgr.single.currentSceneName : " + SceneMgr.single.currentSceneName + "\n\n");


                            }

                            // Only the first task that passes every test starts.
                            TaskStart(jDictTutoTask);
                            break;
                        }
                    }
                }
            }
        }

        public void TaskStart(JDictTutoInfo jDictTutoTask)
        {
            // InitTask clears the pause flag and the current task before the new one is set.
            InitTask();

            m_sGroupID = jDictTutoTask.m_sGroupID;
            m_jCurTutoTask = jDictTutoTask;

            int nTutolistIdx = 0;
            // The step order is copied into a fresh array, which m_curIdx indexes from 0.
            m_tutolist = new JDictTutoTaskInfo[jDictTutoTask.m_listTuto.Count];
            foreach (JDictTutoTaskInfo jDictTutoTaskInfo in jDictTutoTask.m_listTuto)
            {
                m_tutolist[nTutolistIdx] = jDictTutoTaskInfo;
                nTutolistIdx++;
            }

            m_sCurTutoTask = m_jCurTutoTask.m_sTaskID;
            m_curIdx = 0;

            ulong uPreHistory = m_unTutoHistory;
            Debug.Log("m_jCurTutoTask.m_unHistoryID " + m_jCurTutoTask.m_unHistoryID.ToString());
            // The history bit is set when the task starts, not when it ends, so once its group
            // stops, a broken or unfinished task is no longer offered by the history test.
            m_unTutoHistory |= m_jCurTutoTask.m_unHistoryID;


            JNetSys.JNetClient.Obj.TutoUpdate_REQ(m_unTutoHistory);

            if (m_showLog)
            {
                Debug.Log(
                    "Task Start( " + m_sCurTutoTask + " )" +
                    "\n------------------" +
                    "\n  m_sGroupID : " + m_sGroupID +
                    "\n  m_jCurTutoTask.m_unHistoryID : " + m_jCurTutoTask.m_unHistoryID +
                    "\n  m_tutolist.Length - " + m_tutolist.Length +
                    "\nUpdateHistory( " + uPreHistory + " > " + m_unTutoHistory + " )"
                );
            }

            // Group 36 also sends TutoComplete_REQ at its start.
            if (m_sGroupID == 36)
            {
                JNetSys.JNetClient.Obj.TutoComplete_REQ();
            }

            // Runs the first step at once.
            Next();
        }

        /// <summary>
        /// Returns true only when a paused task was resumed; the resume goes through TaskStart, so
        /// the task restarts from step 0, sets its history bit again and resends the history.
        /// </summary>
        public bool CheckPause()
        {
            if (m_bPauseTuto)
            {
                if (m_jCurTutoTask == null || JPage.obj.enableTutorial == false)
                    return false;

                if ( m_showLog&& m_showResumeLog )
                {
                    Debug.Log(
                        "Resume Task( " + m_sCurTutoTask + " ), " + m_curIdx + "th" +
                        "\n------------------"
                    );
                }

                m_bPauseTuto = false;
                TaskStart(m_jCurTutoTask);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Ends the whole group: clears the task state, the group and the last finished task.
        /// </summary>
        void InitTuto()
        {
            if (m_showLog)
            {
                Debug.Log(
                    "Finish Tutorial - Group" + m_sGroupID + " ( " + m_sCurTutoTask + " )" + 
                    "\n------------------------------------" +
                    "\n\n"
                );
            }

            InitTask();

            m_sGroupID = -1;
            m_sLastTutoTask = -1;
        }

        /// <summary>
        /// Clears only per-task state; the group stays active, so Check can pick the group's next
        /// task.
        /// </summary>
        void InitTask()
        {
            m_bPauseTuto = false;
            m_sCurTutoTask = -1;
            m_jCurTutoTask = null;
        }

        /// <summary>
        /// Finishes the task and then ends its group, so the group ends even when CheckFinishGroup
        /// would keep it open.
        /// </summary>
        public void TutoBreak()
        {
            Debug.Log(
                "Task Break( " + m_sCurTutoTask + " )" +
                "\n------------------" +
                "\n  m_sGroupID : " + m_sGroupID +
                "\n\n"
            );

            TaskFinish();
            InitTuto();
        }

        void TaskFinish()
        {
            // strLog only gathers notes for the log below.
            string strLog = string.Empty;
            if (m_jCurTutoTask == null)
                strLog += "m_jCutTutoTask is null";
            if (m_tutolist != null && m_curIdx >= m_tutolist.Length)
                strLog += "curIdx [" + m_curIdx + "] is over m_tutolist.Length(" + m_tutolist.Length + ")";

            bool bFirstNewbee = false;
            if (m_jCurTutoTask != null)
            {
                // (ulong)2 << 45 is 2^46, the bit read by isNewbee and set by TutoBattleSkip.
                if (m_jCurTutoTask.m_unHistoryID == ((ulong)2 << 45))
                {
                    bFirstNewbee = true;
                }
            }


            bool bGoTown = false;
            if (m_jCurTutoTask != null)
            {
                // 2 << 6 is 128. Both flags are read here because InitTask or InitTuto below set
                // m_jCurTutoTask to null.
                if (m_jCurTutoTask.m_unHistoryID == (ulong)(2 << 6))
                {
                    bGoTown = true;
                }
            }

            if (m_showLog)
            {
                Debug.Log(
                    "Task Finish( " + m_sCurTutoTask + " )" +
                    "\n------------------" +
                    "\n  Type: " + strLog +
                    "\n\n"
                );
            }

            // Recorded before the reset, so Check can require later task IDs.
            m_sLastTutoTask = m_sCurTutoTask;

            // JData.Tuto.CheckFinishGroup decides whether this task ends its group; if it does
            // not, the group stays open for its next task.
            if (m_sGroupID != -1 && JData.Tuto.CheckFinishGroup(m_sGroupID, m_sCurTutoTask))
            {
                InitTuto();
            }
            else
            {
                InitTask();
            }

            CloseTutorialPopups();

            // Reports tutorial completion through the FB app-event and MATSDK calls, passing the
            // account mail as user IDs and the Facebook ID only when it is longer than three
            // characters.
            if (bGoTown)
            {
                Dictionary<string, object> customData = new Dictionary<string, object>();
                customData["Tutorial"] = "Complete";

                FB.AppEvents.LogEvent(FB.AppEventName.CompletedTutorial, null, customData);

 				MATSDK.MATBinding.SetUserId (Info.jAccountInfo.m_strMail);
				MATSDK.MATBinding.SetGoogleUserId (Info.jAccountInfo.m_strMail);

				if( Info.jAccountInfo.m_strFacebookID.Length > 3 ) 
					MATSDK.MATBinding.SetFacebookUserId (Info.jAccountInfo.m_strFacebookID);

				MATSDK.MATBinding.MeasureEvent("tutorial_complete");
            }

            // OpenScene pushes the current scene onto SceneMgr's history before loading Intro.
            if (bFirstNewbee)
                SceneMgr.single.OpenScene("Intro");
        }

        /// <summary>
        /// Marks the task paused and calls the page manager's TutoReserve; CheckPause later
        /// restarts the task.
        /// </summary>
        public void TutoPause()
        {
            m_bPauseTuto = true;
            JPage.obj.TutoReserve();
        }

        /// <summary>
        /// Each call runs the step at m_curIdx and moves on only when the step reports bNext, so
        /// after the last step has run, the next call ends the task.
        /// </summary>
        public void Next()
        {
            // With no current task, or with the index past the last step, the task finishes.
            if (m_jCurTutoTask == null || (m_tutolist != null && m_curIdx >= m_tutolist.Length) )
            {
                TaskFinish();
                return;
            }

            // When pages disable tutorials, the task pauses instead of running the step.
            if (JPage.obj.enableTutorial == false)
            {
                if (m_showLog && m_showResumeLog)
                {
                    Debug.Log(
                        "Pause Task( " + m_sCurTutoTask + " )" +
                        "\n------------------" +
                        "\n  m_curIdx : " + m_curIdx +
                        "\n  m_tutolist[m_curIdx].m_eType : " + m_tutolist[m_curIdx].m_eType +
                        "\n  JPage.obj.GetCurPageName() : " + JPage.obj.GetCurPageName() +
                        "\n\n"
                    );
                }

                TutoPause();
                return;
            }

            bool bNext = false;
            bool bDone = false;

            string strTalkDescID = string.Empty;
            switch (m_tutolist[m_curIdx].m_eType)
            {
                case ETutoType.eCurtainClick: bDone = TtCurtainClick(m_tutolist[m_curIdx], out bNext); break;
                case ETutoType.eGUITalk:
                    {
                        bDone = TtGUITalk(m_tutolist[m_curIdx], out bNext);
                        if (bDone)
                        {
                            if (bNext)
                            {
                                strTalkDescID = m_tutolist[m_curIdx].m_strTalkDescID;
                                if (!string.IsNullOrEmpty(strTalkDescID))
                                {
                                    Debug.Log(Strings.GetSTR(strTalkDescID));
                                    // A talk text containing "Skip#" is not waited on: the index
                                    // moves past it and the next step runs at once.
                                    if (Strings.GetSTR(strTalkDescID).Contains("Skip#"))
                                    {
                                        ++m_curIdx;
                                        JTuto.obj.Next();
                                        return; 
                                    }
                                }
                            }
                            else
                            {
                                // If the popup was still fading or waiting, the fade is completed
                                // and Next runs again, so the same step is shown without waiting
                                // for another call.
                                if (Info.puGUITalk.CheckFadeIn() || Info.puGUITalk.IsWaiting())
                                {
                                    Info.puGUITalk.CompleteFadeIn();
                                    JTuto.obj.Next();
                                    return;
                                }
                            }
                        }
                    }
                    break;
                case ETutoType.eHelpInfo: bDone = TtShowHelpInfo(m_tutolist[m_curIdx], out bNext); break;
                default: Debug.LogError("Invalid Tutorial Type! " + m_tutolist[m_curIdx].m_eType); break;
            }

            // A failed step, such as a missing curtain target, breaks the whole group.
            if (!bDone)
            {
                TutoBreak();
                return;
            }

            if (bNext)
                ++m_curIdx;
        }

        /// <summary>
        /// Closes the top popup only if it is one of the three tutorial popups and leaves other
        /// pages open.
        /// </summary>
        public void CloseTutorialPopups()
        {
            string strCurPopupPageName = JPage.obj.GetCurPageName();
            if (strCurPopupPageName == "PopupClickCurtain" || strCurPopupPageName == "PopupSceneGUITalk" || strCurPopupPageName == "PopupTipInfo")
                JPage.obj.ClosePopup();
        }

        bool TtCurtainClick(JDictTutoTaskInfo jDictTuto, out bool bNext)
        {
            bNext = true;

            CloseTutorialPopups();

            //  튜토리얼 타겟이되는 오브젝트 위치를 찾아본다. ( 변경가능 , 유니티에서 좌표점을 넣기 싫은 상황을 위해 )
            Transform trTarget = null;

            // -1 in either click coordinate means the target comes from the registered buttons;
            // with both coordinates set, no popup is opened here and the step simply succeeds.
            if (jDictTuto.m_fClickX == -1 || jDictTuto.m_fClickY == -1)
            {
                List<Transform> listTargets = new List<Transform>();

                // The list is walked from the end, so destroyed entries can be removed from the
                // stored list without skipping any.
                if (m_dicButtonTransf.TryGetValue( jDictTuto.m_strObjName , out listTargets ) )
                {
                    for(int i = listTargets.Count - 1; i >= 0; i-- )
                    {
                        if ( listTargets[i] == null )
                        {
                            listTargets.RemoveAt(i);
                            continue;
                        }

                        // Inactive buttons and those without a BoxCollider are passed over; a
                        // found collider is enabled so the click can reach it.
                        if (listTargets[i].gameObject.activeSelf == false)
                            continue;

                        BoxCollider col = listTargets[i].transform.GetComponent<BoxCollider>();
                        if ( col != null )
                        {
                            if (col.enabled == false)
                                col.enabled = true;

                            // During the sweep tutorial, BtnStart is not used in an eDunAdv
                            // dungeon with no sweeps left.
                            if ( isSweepTutorial && ( listTargets[i].name == "BtnStart" ) && ( Info.m_eCurDunType == EDunType.eDunAdv) && (Info.dungeonSweepableCnt <= 0) )
                            {
                                continue;
                            }

                            trTarget = listTargets[i];

                            // For BtnStart in an eDunDim dungeon the scan goes on, but trTarget
                            // keeps this entry unless an earlier entry in the list qualifies.
                            if ((trTarget.name == "BtnStart") && (Info.m_eCurDunType == EDunType.eDunDim))
                                continue;

                            break;
                        }
                    }
                }


                if (trTarget == null)
                {
                    Debug.LogError(
                        "Cannot found setted tutorial button! [" + jDictTuto.m_sSortIdx + "] " + jDictTuto.m_strObjName );

                    return false;
                }

                // The target is stored in Info and handed to the curtain popup.
                Info.trCurtainObj = trTarget;

                GUIPage pageTuto = JPage.obj.OpenPopup("PopupClickCurtain");
                if (pageTuto == null)
                    return false;

                pageTuto.GetComponent<PopupClickCurtain>().trTarget = trTarget;
            }

            return true;
        }

		bool TtGUITalk(JDictTutoTaskInfo jDictTuto, out bool bNext)
        {

            bNext = true;

            // Reuses the talk popup if it is already on top.
            if (JPage.obj.GetCurPageName() != "PopupSceneGUITalk")
            {
                CloseTutorialPopups();
                JPage.obj.OpenPopup("PopupSceneGUITalk");
            }

            // Returns true with bNext true, so a missing talk popup skips the step rather than
            // breaking the tutorial.
            if (Info.puGUITalk == null)
            {
                Debug.LogError("Cannot found GUITalks!");
                return true;
            }



            // bNext false keeps the index, letting Next complete the fade and retry this step.
            if (Info.puGUITalk.CheckFadeIn() || Info.puGUITalk.IsWaiting() )
            {
                Debug.Log("Info.puGUITalk.CheckFadeIn() || Info.puGUITalk.IsWaiting()" );
                bNext = false;
                return true;
            }

            Info.puGUITalk.SetInfo(jDictTuto);

            return true;
        }
      
        /// <summary>
        /// Fails only when the tip popup cannot open; a tip ID missing from the tip table gives
        /// empty text.
        /// </summary>
        bool TtShowHelpInfo(JDictTutoTaskInfo jDictTuto, out bool bNext)
        {
            bNext = true;

            CloseTutorialPopups();

            GUIPage puTipInfo = JPage.obj.OpenPopup("PopupTipInfo");
            if (puTipInfo == null)
                return false;

            Info.puTipInfo.tipPrefab = jDictTuto.m_strTipPrefab;

            // Tip Text는 CSV에 적용된 값을 읽어온다, Tuto 정보에는 TipID만 갖고있다.
            short nTipID = jDictTuto.m_sTipID;
            JDictTipInfo data;
            if (JData.Tips.m_dicTipList.TryGetValue(nTipID, out data))
                Info.puTipInfo.tipText = Strings.GetSTR(data.m_strTipText);
            else
                Info.puTipInfo.tipText = string.Empty;

            return true;
        }

		/// <summary>
		/// Sets the bit read by isNewbee, so the player no longer counts as new, and sends the
		/// history to the server.
		/// </summary>
		public void TutoBattleSkip()
		{
            ulong nCurBit = (ulong)Mathf.Pow(2, 46);
            m_unTutoHistory |= nCurBit;
            JNetSys.JNetClient.Obj.TutoUpdate_REQ(m_unTutoHistory);
		}
    }
}
