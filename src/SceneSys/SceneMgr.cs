using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SceneSys
{
    public class SceneMgr : MonoBehaviour
    {
        public enum EState
        {
            Login = 0,  // 초기 로그인
            Home,       // 로비, 마을
            Battle,     // 전투
            Item,       // 장비 아이템 보기
            UnitList,
            Loader,
            PVEList,
            PVPList,
            Shop,
            Book,
            Friend,
            VisitHome,
            Intro,

            Achieve,
            ShopCostume,

            Guild,
            GuildRaid,

            Tower,
            Challenge,

            MAX,
        }

        private static SceneMgr _single = null;// 싱글톤

        public EState GetState() { return m_eState; }
        public bool IsState(EState state) { return m_eState == state; }

        public static bool exist_single
        {
            get
            {
                if (_single == null)
                {
                    _single = FindObjectOfType(typeof(SceneMgr)) as SceneMgr;
                    if (_single == null)
                        return false;
                }

                return true;
            }
        }

        public static bool valid
        {
            get
            {
                return (_single != null);
            }
        }

        public static SceneMgr single
        {
            get
            {
                if (_single == null)
                {
                    _single = FindObjectOfType(typeof(SceneMgr)) as SceneMgr;
                    if (_single == null)
                    {
                        Debug.LogError("Can not found object 'SceneMgr'");
                        return null;
                    }
                }

                return _single;
            }
        }

        protected Dictionary<string, EState> m_dicStateString = new Dictionary<string, EState>();
        protected Stack<string> m_stkSceneHistory = new Stack<string>();
        protected string m_strCurScene = "-1";

        protected EState m_eState = EState.Login;

        private void SetState(string strSceneName)
        {
            EState eState = EState.MAX;

            if (!m_dicStateString.TryGetValue(strSceneName, out eState))
            {
                Debug.LogError("Invalid scene name! " + strSceneName);
                return;
            }

            m_eState = eState;
        }

        static bool created = false;
        static AsyncOperation asyncOperation;

        private void Awake()
        {
            if (created)
            {
                Destroy(gameObject);
                return;
            }
            created = true;
            DontDestroyOnLoad(gameObject);

            init();
        }

        private bool mInit = false;
        [HideInInspector]
        public GUIPageMgr pageMgr;

        [HideInInspector]
        public TutorialMgr tutorialMgr;
        [HideInInspector]
        public StoryMgr storyMgr;



        private void init()
        {
            if (mInit)
                return;

            pageMgr = GetComponent<GUIPageMgr>();
            tutorialMgr = GetComponent<TutorialMgr>();
            storyMgr = GetComponent<StoryMgr>();

            for (EState eState = EState.Login; eState < EState.MAX; eState++)
            {
                string strHashKey = eState.ToString();
                m_dicStateString[strHashKey] = eState;
            }

            mInit = true;
        }

        public string currentSceneName
        {
            get
            {
                return m_strCurScene;
            }
        }



        public void PageReset()
        {

            if (!mInit)
                init();

            pageMgr.Reset();

        }

        IEnumerator LoadLevel(string strScene)
        {
            PopupWaiting puWaiting = JPage.obj.PopupWait();
            if (puWaiting != null)
                puWaiting.StartFadeIn();

            m_strCurScene = strScene;
            SetState(m_strCurScene);

            pageMgr.Reset();

            EffectSys.EffManager.single.RemoveAll();

            asyncOperation = Application.LoadLevelAsync(strScene);
            asyncOperation.allowSceneActivation = false;

            while (true)
            {
                if (puWaiting == null)
                    break;

                if (puWaiting.IsEndFadeIn())
                    break;

                yield return null; // 페이드 효과가 끝날 때까지 대기
            }

            // 다음 레벨의 로딩이 끝날 때까지 대기. 90%(0.9) 이상 로딩 되면 그 이후로 대기가 의미 없음.
            while (true)
            {
                if (asyncOperation.progress >= 0.9f)
                    break;

                yield return null;
            }

            asyncOperation.allowSceneActivation = true;
            // 로딩을 완료

            EffectSys.EffManager.single.Activate();

            yield return asyncOperation;
        }

        public void OpenScene(string strScene)
        {
            if (0 < m_stkSceneHistory.Count)
                JTuto.obj.ClearButtonTranf();

            m_stkSceneHistory.Push(m_strCurScene);

            StartCoroutine(LoadLevel(strScene));
        }

        public void CloseScene()
        {
            if (m_stkSceneHistory.Count <= 1)
            {
            #if UNITY_ANDROID
                Application.Quit();
            #endif
                return;
            }
            
            StartCoroutine(LoadLevel(m_stkSceneHistory.Pop()));
        }
    }

    public class JPage
    {
        private static GUIPageMgr _interface;

        public static bool exist_obj
        {
            get
            {
                if (_interface == null)
                {
                    if (SceneMgr.single != null)
                        _interface = SceneMgr.single.pageMgr;

                    if (_interface == null)
                        return false;
                }

                return _interface;
            }
        }

        public static GUIPageMgr obj
        {
            get
            {
                if (_interface == null)
                {
                    if (SceneMgr.single != null)
                        _interface = SceneMgr.single.pageMgr;

                    if (_interface == null)
                    {
                        Debug.LogError("Can not found object 'SceneMgr.single.pageMgr'");
                        return null;
                    }
                }

                return _interface;
            }
        }
    }

    public class JTuto
    {
        public enum TutoStep { eMin_inWorld = 2 }   // history bit of the in-battle tutorial (TutorialMgr.isCompleteUseSkill)
        private static TutorialMgr _interface;

        public static TutorialMgr obj
        {
            get
            {
                if (_interface == null)
                {
                    if (SceneMgr.single != null)
                        _interface = SceneMgr.single.tutorialMgr;

                    if (_interface == null)
                    {
                        Debug.LogError("Can not found object 'SceneMgr.single.tutorialMgr'");
                        return null;
                    }
                }

                return _interface;
            }
        }
    }

    public class JStory
    {
        private static StoryMgr _interface;

        public static StoryMgr obj
        {
            get
            {
                if (_interface == null)
                {
                    if (SceneMgr.single != null)
                        _interface = SceneMgr.single.storyMgr;

                    if (_interface == null)
                    {
                        Debug.LogError("Can not found object 'SceneMgr.single.storyMgr'");
                        return null;
                    }
                }

                return _interface;
            }
        }
    }
}
