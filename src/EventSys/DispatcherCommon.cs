/*
 * Holds the app-wide static event handling. InitApp runs once: it binds the common event names and
 * initialises the screen. Update is meant to be called every frame. It pumps the game and chat
 * network clients, handles the Escape and F3 keys, and outside the Battle scene runs timed
 * dynamic-data, chat-login and version checks. HandleLog collects exception text in 100-character
 * pieces, and DumpMemory logs how the counts of loaded textures, materials and meshes have changed
 * since its previous call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ContainerSys;

namespace EventSys
{
	public class DispatcherCommon
	{
		/// <summary>
		/// Set by _register_all so that the common events are bound only once.
		/// </summary>
		static bool registered = false;

		/// <summary>
		/// Set by InitApp so that a second call returns at once.
		/// </summary>
		static bool init = false;
		/// <summary>
		/// Real time of the last version check. Starting at 0, the first check fires once the run
		/// time exceeds Any.timeCheckVersion.
		/// </summary>
		static float timeToCheckVersion = 0;
		/// <summary>
		/// Real time of the last DynamicDataUpdate_REQ, used for its 180-second spacing.
		/// </summary>
		static float fDynamicCheckTime = 0;

		/// <summary>
		/// Real time of the last chat-connect check. ResetCheckChatConnect moves it forward to
		/// delay the next check.
		/// </summary>
		static float fCheckChatConnectTime = 0;

		// DEBUG용 코드
		static int texCount = 0;
		/// <summary>
		/// Counts from the previous DumpMemory call. 0 means no earlier count, and then no
		/// difference is shown.
		/// </summary>
		static int matCount = 0;
		static int meshCount = 0;

		/// <summary>
		/// Objects seen in the previous DumpMemory call. The full log uses them to print only
		/// objects that are new since then.
		/// </summary>
		static List<UnityEngine.Texture> listTex = new List<UnityEngine.Texture>();
		static List<UnityEngine.Material> listMat = new List<UnityEngine.Material>();
		static List<UnityEngine.Mesh> listMesh = new List<UnityEngine.Mesh>();

		// client log 송신을 위한 예외처리
		static List<string> listExaption = new List<string>();

		public DispatcherCommon()
		{
		}

        public static void InitApp()
        {
		    if (init)
            {
                return;
            }
            init = true;
            // Binding happens before Info.InitScreen, so the common events are already in place
            // when the screen is set up.
            _register_all();
            Info.InitScreen();
		}

		// 게임내에서 Update마다 호출되어야 하는 공용 코드.
		// 언제나 호출되어야 하기 때문에 이벤트 핸들러가 아닌 일반 함수로 구현
        public static void Update()
        {
            // Both clients are dispatched before the lockAllBtn check, so network messages are
            // still handled while buttons are locked.
            JNetSys.JNetClient.Obj.Dispatch();
            JNetSys.JChatNetClient.Obj.Dispatch();

            // While buttons are locked, key input and all timed checks are skipped for this frame.
            if (Info.lockAllBtn)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ContainerSys.SoundContainer.single.Play("clickbutton");
                GUIPage page = SceneSys.JPage.obj.GetCurPage();
                if (page != null)
                {
                    // Escape plays the click sound and leaves its handling to the current page, if
                    // there is one.
                    page.OnEscapeKey();
                }
            }

            if (Input.GetKeyDown(KeyCode.F3))
            {
                // F3 queues five units with only m_sUnitID set into Info.m_qUnitShowMsgBox, turns
                // on movie_capture_mode and opens PopupBuyUnit.
                short[] unitIDs = new short[] { 389, 393, 399, 403, 409 };
                Info.m_qUnitShowMsgBox.Clear();
                foreach (var unitID in unitIDs)
                {
                    var jUnit = new JClass.JUnitInfo()
                    {
                        m_sUnitID = unitID,
                    };
                    Info.m_qUnitShowMsgBox.Enqueue(jUnit);
                }
                Info.movie_capture_mode = true;
                var po = (PopupBuyUnit)SceneSys.JPage.obj.OpenPopup("PopupBuyUnit");
            }
            if (Application.loadedLevelName != "Battle")
            {
                // Requires a logged-in account (uid not -1) and CheckDefPage, at most once every
                // 180 real seconds. Example: if the last update ran at 100 s, the next one can run
                // after 280 s.
                if (JNetSys.JNetClient.Obj.m_nAccountUID != -1 && SceneSys.JPage.obj.CheckDefPage()
                    && (Time.realtimeSinceStartup - fDynamicCheckTime > 180.0f))
                {
                    fDynamicCheckTime = Time.realtimeSinceStartup;
                    JNetSys.JNetClient.Obj.DynamicDataUpdate_REQ();
                }

                // The 30-second timer restarts whether or not a login is sent. Login_REQ is sent
                // only when no chat channel is joined (GetJoinChannel below 0) and the account uid
                // is positive.
                if (Time.realtimeSinceStartup - fCheckChatConnectTime > 30.0f)
                {
                    fCheckChatConnectTime = Time.realtimeSinceStartup;
                    if (JNetSys.JChatNetClient.Obj.GetJoinChannel() < 0 && Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID > 0)
                    {
                        JNetSys.JChatNetClient.Obj.Login_REQ(Info.jAccountInfo.m_nAccountUID);
                    }
                }

                if (Time.realtimeSinceStartup > timeToCheckVersion + Any.timeCheckVersion)
                {
                    timeToCheckVersion = Time.realtimeSinceStartup;
                    // Each interval creates a new _CheckVersion object carrying a CheckVersion
                    // component.
                    GameObject go = new GameObject("_CheckVersion");
                    go.AddComponent<CheckVersion>();
                }
            }
		}

		// DEBUG용 코드
		static void DumpMemory()
		{
			// Holding LeftShift adds a per-object size listing to the three count lines.
			bool full_log = Input.GetKey(KeyCode.LeftShift);

			string arrow = string.Empty;
			string color = string.Empty;
			string yellow = "<color='#ffff00'>";
			string right = "<color='#00ff88'>";
			string wrong = "<color='#ff0000'>";

			// texture 
			UnityEngine.Texture[] textures = Resources.FindObjectsOfTypeAll<UnityEngine.Texture>();
			// The colour tag shows the trend. An unchanged count or a first call gives yellow with
			// no arrow, a rise gives red "(+n)" and a fall gives green "(-n)". Example: 120
			// textures last time and 125 now logs a red "125(+5)".
			if (textures.Length == texCount || 0 == texCount)
			{
				arrow = string.Empty;
				color = yellow;
			}
			else if (textures.Length > texCount)
			{
				arrow = "(+" + (textures.Length - texCount).ToString() + ")";
				color = wrong;
			}
			else if (textures.Length < texCount)
			{
				arrow = "(-" + (texCount - textures.Length).ToString() + ")";
				color = right;
			}

			texCount = textures.Length;
			Debug.Log(color + texCount + arrow + "</color> of texture used");
			if( full_log )
			{
				foreach (UnityEngine.Texture tex in textures)
				{
					if (listTex.Contains(tex))
					{
						continue;
					}
					// The runtime size is divided by 1000 and truncated, so an object under 1000
					// bytes shows as 0kb.
					int size = Profiler.GetRuntimeMemorySize(tex) / 1000;
					Debug.Log(tex.name + " : " + size + "kb");
				}
			}
			listTex.Clear();
			// The snapshot is replaced only after the listing, so the listing compares against the
			// previous call's objects.
			listTex.AddRange(textures);

			// material
			UnityEngine.Material[] materials = Resources.FindObjectsOfTypeAll<UnityEngine.Material>();
			// Same trend rule as textures, applied to materials.
			if (materials.Length == matCount || 0 == matCount)
			{
				arrow = string.Empty;
				color = yellow;
			}
			else if (materials.Length > matCount)
			{
				arrow = "(+" + (materials.Length - matCount).ToString() + ")";
				color = wrong;
			}
			else if (materials.Length < matCount)
			{
				arrow = "(-" + (matCount - materials.Length).ToString() + ")";
				color = right;
			}

			matCount = materials.Length;
			Debug.Log(color + matCount + arrow + "</color> of material used");
			if (full_log)
			{
				foreach (UnityEngine.Material mat in materials)
				{
					if (listMat.Contains(mat))
					{
						continue;
					}
					int size = Profiler.GetRuntimeMemorySize(mat) / 1000;
					Debug.Log(mat.name + " : " + size + "kb");
				}
			}
			listMat.Clear();
			listMat.AddRange(materials);

			// mesh
			UnityEngine.Mesh[] meshes = Resources.FindObjectsOfTypeAll<UnityEngine.Mesh>();
			// Same trend rule as textures, applied to meshes.
			if (meshes.Length == meshCount || 0 == meshCount)
			{
				arrow = string.Empty;
				color = yellow;
			}
			else if (meshes.Length > meshCount)
			{
				arrow = "(+" + (meshes.Length - meshCount).ToString() + ")";
				color = wrong;
			}
			else if (meshes.Length < meshCount)
			{
				arrow = "(-" + (meshCount - meshes.Length).ToString() + ")";
				color = right;
			}

			meshCount = meshes.Length;
			Debug.Log(color + meshCount + arrow + "</color> of mesh used");
			if (full_log)
			{
				foreach (UnityEngine.Mesh ms in meshes)
				{
					if (listMesh.Contains(ms))
					{
						continue;
					}
					int size = Profiler.GetRuntimeMemorySize(ms) / 1000;
					Debug.Log(ms.name + " : " + size + "kb");
				}
			}
			listMesh.Clear();
			listMesh.AddRange(meshes);
		}

		static void HandleLog(string logTo, string stackTo, LogType type)
		{
			// Only exceptions are collected. Warnings, errors and plain logs return here.
			if (LogType.Exception != type)
			{
				return;
			}
			string logData = logTo;
			string stackData = stackTo;

			// Cuts the message into 100-character pieces in order. Example: 250 characters gives
			// pieces of 100, 100 and 50. An empty message still adds one empty piece.
			while (true)
			{
				string log100 = logData;
				if (log100.Length > 100)
				{
					log100 = log100.Substring(0, 100);
					logData = logData.Substring(100, logData.Length - 100);
				}
				else
				{
					logData = string.Empty;
				}
				// The list is locked for each add, so other code that locks the same list never
				// sees a half-added piece.
				lock (listExaption)
				{
					listExaption.Add(log100);
				}

				if (logData.Length == 0)
				{
					break;
				}
			}

			// The stack text is cut the same way, and its pieces follow all of the message's
			// pieces.
			while (true)
			{
				string stack100 = stackData;
				if (stack100.Length > 100)
				{
					stack100 = stack100.Substring(0, 100);
					stackData = stackData.Substring(100, stackData.Length - 100);
				}
				else
				{
					stackData = string.Empty;
				}
				lock (listExaption)
				{
					listExaption.Add(stack100);
				}

				if (stackData.Length == 0)
				{
					break;
				}
			}
		}

		// 이벤트 등록
		public static void _register_all()
		{
			if (registered)
			{
				return;
			}
			registered = true;

			EventKey.RegisterRunable("nothing", EventNothing);

			EventKey.RegisterRunable("audio", EventAudio);
			EventKey.RegisterRunable("page_open", EventPageOpen);
			EventKey.RegisterRunable("page_close", EventPageClose);
			EventKey.RegisterRunable("popup_open", EventPopupOpen);
			EventKey.RegisterRunable("popup_close", EventPopupClose);
			// switch_popup shares EventPageOpen with page_open, so both names pass cmds[0] to
			// SceneMgr.OpenScene.
			EventKey.RegisterRunable("switch_popup", EventPageOpen); // 팝업인지 아닌지 자동으로 판단

			EventKey.RegisterRunable("try_app_quit", EventTryAppQuit);
			EventKey.RegisterRunable("try_world_quit", EventTryWorldQuit);
			EventKey.RegisterRunable("app_quit", EventAppQuit);

			// tooptip
			EventKey.RegisterRunable("show_skill_tooltip", EventShowSkillTooltip);
			EventKey.RegisterRunable("show_item_tooltip", EventShowItemTooltip);

			//튜토리얼
			EventKey.RegisterRunable("tutorial_click", EventTutorialClick);

			EventKey.RegisterRunable("show_next_reward", EventShowNextReward);

			// 공통 설명 웹페이지로 이동
			EventKey.RegisterRunable("try_web_link", EventTryWebLink);

			EventKey.RegisterRunable("event_show_detail", EventEventShowDetail);
			EventKey.RegisterRunable("event_show_list", EventEventShowList);
			EventKey.RegisterRunable("event_reward_receipt", EventEventRewardReceipt);
		}

		private static void EventNothing(Transform transUnit, EventKey key)
		{
		}

		private static void EventPageOpen(Transform transUnit, EventKey key)
		{
			// The first command is the scene name to open.
			SceneSys.SceneMgr.single.OpenScene(key.cmds[0]);
		}

		private static void EventPageClose(Transform transUnit, EventKey key)
		{
			SceneSys.SceneMgr.single.CloseScene();
		}

		private static void EventPopupOpen(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.OpenPopup(key.cmds[0]);
		}

		private static void EventPopupClose(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.ClosePopup();
		}

		private static void EventShowNextReward(Transform transUnit, EventKey key)
		{
			GUIPage page = SceneSys.JPage.obj.GetCurPage();
			if (null == page)
			{
				return;
			}
			// The check compares exact types, so a page of a class derived from
			// PopupMultipleReward does not advance.
			if (page.GetType() != typeof(PopupMultipleReward))
			{
				return;
			}
			((PopupMultipleReward)page).ShowNextProduct();
		}

		private static void EventAudio(Transform transUnit, EventKey key)
		{
			// When the key's filter rejects this transform, no sound plays.
			if (!key.PassFilter(transUnit))
				return;

			string soundname = key.cmds[0];
			if (transUnit)
			{
				UnitSys.UnitBuilder ub = transUnit.GetComponent<UnitSys.UnitBuilder>();
				if (ub)
				{ // @t가 있다면 type으로 치환한다. type이 없을 때는 all로 치환.
					// Every "@t" in the sound name becomes the unit's bone_type, but only when the
					// transform carries a UnitBuilder.
					soundname = soundname.Replace("@t", ub.bone_type);
				}
			}

			ContainerSys.SoundContainer.single.Play(soundname);
		}

		private static void EventTryAppQuit(Transform transUnit, EventKey key)
		{
			// A yes answer fires app_quit.
			SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0043"), "app_quit");
		}

		private static void EventTryWorldQuit(Transform transUnit, EventKey key)
		{
			// A yes answer fires page_close, which closes the current scene.
			SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0184"), "page_close");
		}
		
		private static void EventAppQuit(Transform transUnit, EventKey key)
		{
			UnityEngine.Application.Quit();
		}

		private static void EventShowSkillTooltip(Transform transUnit, EventKey key)
		{
			// The tooltip's skill comes from cmds[0], and its screen position comes from values[0]
			// and values[1].
			GameObject go = GUIMgr.single.Create(GUIContainer.single.GetGUI("skilltooltip"));
			if (go)
			{
				FrameSkillTooltip fst = go.GetComponent<FrameSkillTooltip>();
				fst.infoSkill = JData.GetSkillInfo(key.cmds[0]);
				fst.pos = new Vector2(key.values[0], key.values[1]);
			}
		}

		private static void EventShowItemTooltip(Transform transUnit, EventKey key)
		{
			// Item tooltips reuse the skill tooltip GUI and fill infoItem instead of infoSkill.
			GameObject go = GUIMgr.single.Create(GUIContainer.single.GetGUI("skilltooltip"));
			if (go)
			{
				FrameSkillTooltip fst = go.GetComponent<FrameSkillTooltip>();
				// cmds[0] must hold an item id that long.Parse can read.
				Info.ItemGetInfo(long.Parse(key.cmds[0]), out fst.infoItem);
				fst.pos = new Vector2(key.values[0], key.values[1]);
			}
		}

		private static void EventTryWebLink(Transform transUnit, EventKey key)
		{
			// Events with no command or an empty first command are ignored.
			if (0 == key.cmds.Length)
				return;

			if (String.IsNullOrEmpty(key.cmds[0]))
				return;
			Application.OpenURL(key.cmds[0]);
		}

		static private void EventTutorialClick(Transform transUnit, EventKey key)
		{
			SceneSys.JTuto.obj.Next();
		}

		// 네트워크 처리 
		public static void ResetCheckChatConnect()
		{
			// Pushes the next chat-connect check in Update a full 30 seconds away from now.
			fCheckChatConnectTime = Time.realtimeSinceStartup;
		}

		private static void EventEventShowDetail(Transform transUnit, EventKey key)
		{
			// The first value is the index of the event popup to show.
			int nPopupIndex = (int)key.values[0];
			Info.ShowEventInfo(nPopupIndex);
		}

		private static void EventEventShowList(Transform transUnit, EventKey key)
		{
			Info.ShowEventList();
		}

		private static void EventEventRewardReceipt(Transform transUnit, EventKey key)
		{
			// The reward request is sent only while the event popup or the event group is present.
			if (Info.puEventInfo != null || Info.groupEventInfo != null)
			{
				int nEventIndex = (int)key.values[0];
				JNetSys.JNetClient.Obj.EventRewardReceipt_REQ(nEventIndex);
			}
		}
	}
}
