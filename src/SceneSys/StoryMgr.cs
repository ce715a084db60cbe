/*
 * Plays scripted story dialogue. Check picks the first story for a check type whose dungeon and
 * level match and that directly follows the stored story history. StartTalk loads that story's
 * lines and records the progress, and each NextTalk call then shows one line in the
 * PopupSceneGUITalk popup until the list runs out. No story starts while a tutorial or another
 * story is running.
 */
using JDict;
using System.Collections.Generic;
using UnityEngine;

namespace SceneSys
{
    public class StoryMgr : MonoBehaviour
    {

        private int m_nCurStoryID = -1;
        private int m_nCurTalkIdx = 0;

        public bool onStory {
            get { return m_nCurStoryID != -1; }
        }

        private List<JDict.JDictStoryTalk> m_listTalkList = new List<JDictStoryTalk>();

        /// <summary>
        /// Values of -1 or more replace the account history inside Check; the default -2 leaves the
        /// account history in use.
        /// </summary>
        public int TestStoryHistory = -2;

        public void Check(ETutoCheck eCheckType, short sDunID, EDunLv eDunLv)
        {
            if (JTuto.obj.onTutorial)
            {
                return;
            }

            if (m_nCurStoryID != -1)
                return;

            List<int> listStroyIDList = JData.Story.GetStoryIDList(eCheckType);
            if ( listStroyIDList == null )
            {
                Debug.LogWarning("Cannot get story list by CheckType " + eCheckType);
                return;
            }
            foreach (int idx in listStroyIDList)
            {
                JDictStoryInfo jDictStoryInfo = JData.Story.GetStoryInfo(idx);
                if (jDictStoryInfo == null)
                {
                    Debug.LogError("Cannot found StoryInfo " + idx);
                    continue;
                }

                int nStoryHistory = Info.jAccountInfo.m_nStoryHistory;

                if (TestStoryHistory >= -1)
                    nStoryHistory = TestStoryHistory;

                if (jDictStoryInfo.m_sDunID == sDunID && jDictStoryInfo.m_eDunLv == eDunLv)
                {
                    // A story is next when it is past the history but its predecessor is not: with
                    // history 5, story 6 with previous ID 5 starts, while story 7 with previous ID
                    // 6 does not.
                    if (jDictStoryInfo.m_nStoryID > nStoryHistory && jDictStoryInfo.m_nPrevStoryID <= nStoryHistory)
                    {
                        StartTalk(jDictStoryInfo);
                        break;
                    }
                }
            }
        }

        public void StartTalk(JDictStoryInfo jDictStoryInfo)
        {
            m_nCurStoryID = jDictStoryInfo.m_nStoryID;
            m_nCurTalkIdx = 0;
            m_listTalkList.Clear();

            foreach (JDictStoryTalk jDictTalk in jDictStoryInfo.m_listTalk)
            {
                m_listTalkList.Add(jDictTalk);
            }

            JNetSys.JNetClient.Obj.StoryUpdate_REQ(jDictStoryInfo.m_nStoryID);

            // The local history is raised at once, so a repeated Check cannot start the same story
            // again.
            Info.jAccountInfo.m_nStoryHistory = jDictStoryInfo.m_nStoryID;

            NextTalk();
        }

        public void FinishTalk()
        {
            m_nCurStoryID = -1;
            m_nCurTalkIdx = 0;
            m_listTalkList.Clear();
        }

        public void NextTalk()
        {
            if (m_listTalkList == null || m_nCurTalkIdx >= m_listTalkList.Count)
            {
                JTuto.obj.CloseTutorialPopups();
                FinishTalk();
                return;
            }

            JDictStoryTalk jDictTuto = m_listTalkList[m_nCurTalkIdx];

            string strCurPopupPageName = JPage.obj.GetCurPageName();
            if (strCurPopupPageName != "PopupSceneGUITalk")
            {
                if (strCurPopupPageName == "PopupClickCurtain" || strCurPopupPageName == "PopupTipInfo")
                    JPage.obj.ClosePopup();

                JPage.obj.OpenPopup("PopupSceneGUITalk");
            }

            // Without the talk popup the line is skipped rather than retried.
            if (Info.puGUITalk == null)
            {
                m_nCurTalkIdx++;
                return;
            }

            // Returning before the index moves means the same line is tried again on the next
            // call.
            if (Info.puGUITalk.CheckFadeIn() || Info.puGUITalk.IsWaiting() || Info.puGUITalk.onStoryEff)
                return;

            Info.puGUITalk.SetInfo(jDictTuto);

            m_nCurTalkIdx++;
        }
    }
}
