// Stand-in for the Unity player: loads the game, opens the launcher scene, runs frames and passes the
// user's input (one command a line, from standard input or a command file given as argument):
//   key <eventkey> [cmd ...] [| val ...]   runs the event key as a UIButtonMessageAdv sends it
//   click <object path>                    a touch: the mouse button goes down for a frame (Input), then
//                                          NGUI's camera presses, releases and clicks that object
//   type <object path> <text>              sets the text of that object's UIInput
//   escape | wait <seconds> | screen | quit
// "--scene Robot" before the command file opens the load-test robots' scene instead of the launcher. No
// other scene: those talk to the game client's fixed default address until the launcher has read the
// version file, and only RobotMgr reads its own server setting (setting/setting.txt).
// Between commands it runs frames until things settle. The log goes to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
	public static class Program
	{
		public const string FirstScene = "Launcher";

		const int QuietFrames = 90;		// 3 s of game time without work ends a settle
		const int MaxFrames = 3600;		// 2 min of game time at most per command

		static FieldInfo[] s_netQueues;
		static FieldInfo s_netSocket, s_netInstance;
		static FieldInfo s_chatInstance, s_chatWait, s_chatReceive, s_chatSocket;

		public static int Main(string[] args)
		{
			Console.OutputEncoding = Encoding.UTF8;
			string firstScene = FirstScene;
			if (args.Length >= 2 && args[0] == "--scene")
			{
				if (args[1] != "Robot")
				{
					Console.Error.WriteLine("--scene: only Robot reads its own server setting; other scenes start from the launcher");
					return 2;
				}
				firstScene = args[1];
				args = args[2..];
			}
			TextReader input = Console.In;
			bool echo = Console.IsInputRedirected || args.Length > 0;
			if (args.Length > 0)
			{
				if (!File.Exists(args[0]))
				{
					Console.Error.WriteLine("command file not found: " + args[0]);
					return 2;
				}
				input = new StreamReader(args[0], Encoding.UTF8);
			}

			// The engine finds the scripts of the scene and prefab lists in the loaded assemblies.
			typeof(BundleHelper).Assembly.GetTypes();
			typeof(UILabel).Assembly.GetTypes();
			PlayerLoop.Init(null);
			PlayerLoop.LoadFirstScene(firstScene);
			Settle();

			string line;
			while (!PlayerLoop.quitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				if (echo)
					Console.WriteLine("> " + line);
				bool go;
				try
				{
					go = Run(line);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					go = true;
				}
				if (!go)
					break;
			}
			return PlayerLoop.restartRequested ? Restart(input) : 0;
		}

		/// <summary>The app restarts: a new player process (from the launcher) takes the rest of the commands.</summary>
		static int Restart(TextReader input)
		{
			Console.WriteLine("== app restart");
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			using (System.Diagnostics.Process player = System.Diagnostics.Process.Start(info))
			{
				string line;
				while ((line = input.ReadLine()) != null)
					player.StandardInput.WriteLine(line);
				player.StandardInput.Close();
				player.WaitForExit();
				return player.ExitCode;
			}
		}

		/// <summary>Runs one command line; false on quit.</summary>
		public static bool Run(string line)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = words.Length > 1 ? line.Substring(line.IndexOf(words[1], words[0].Length)) : "";
			switch (words[0].ToLowerInvariant())
			{
				case "quit":
					return false;
				case "key":
					if (words.Length < 2)
						return Usage("key <eventkey> [cmd ...] [| val ...]");
					RunKey(words);
					break;
				case "click":
					{
						GameObject go = FindObject(rest);
						if (go == null)
							return NotFound(rest);
						// The touch goes down in a frame of its own: NGUI clicks on release, after it.
						PlayerLoop.Click(0, Vector3.zero);
						PlayerLoop.Frame();
						if (!UICamera.Click(go))
							Console.WriteLine("! cannot click " + rest + ": inactive or its collider is off");
						break;
					}
				case "type":
					{
						int cut = SplitPathText(rest, out GameObject go);
						if (go == null)
							return NotFound(rest);
						UIInput input = go.GetComponentInChildren<UIInput>();
						if (input == null)
						{
							Console.WriteLine("! no UIInput at " + rest.Substring(0, cut));
							return true;
						}
						input.value = rest.Substring(cut).Trim();
						break;
					}
				case "escape":
					PlayerLoop.PressKey(KeyCode.Escape);
					break;
				case "wait":
					{
						if (words.Length < 2 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
							return Usage("wait <seconds>");
						for (int i = 0; i < (int)Math.Ceiling(seconds / PlayerLoop.FrameTime); i++)
						{
							PlayerLoop.Frame();
							// Load-test robots (Robot scene) and a request sent meanwhile (e.g. a battle's finish) talk to the
							// server in real time: the clock waits for their replies.
							for (int n = 0; n < 6000 && (JNetSys.JNetRobot.numSending > 0 || NetInFlight()); n++)
								Thread.Sleep(5);
						}
						break;
					}
				case "screen":
					PrintScreen();
					return true;
				default:
					return Usage("key, click, type, escape, wait, screen, quit");
			}
			Settle();
			return !PlayerLoop.quitRequested;
		}

		static bool Usage(string text)
		{
			Console.WriteLine("! usage: " + text);
			return true;
		}

		static bool NotFound(string path)
		{
			Console.WriteLine("! no active object " + path);
			return true;
		}

		static void RunKey(string[] words)
		{
			List<string> cmds = new List<string>();
			List<float> vals = new List<float>();
			bool inVals = false;
			for (int i = 2; i < words.Length; i++)
			{
				if (words[i] == "|")
					inVals = true;
				else if (inVals)
					vals.Add(float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture));
				else
					cmds.Add(words[i]);
			}
			EventSys.EventKey evt = new EventSys.EventKey();
			evt.key = words[1];
			evt.cmds = cmds.ToArray();
			evt.values = vals.ToArray();
			evt.Run(null);
		}

		// ---- frames

		/// <summary>Runs frames until nothing is pending for QuietFrames frames in a row.</summary>
		public static void Settle()
		{
			int quiet = 0;
			string level = Application.loadedLevelName;
			for (int n = 0; n < MaxFrames && quiet < QuietFrames && !PlayerLoop.quitRequested; n++)
			{
				PlayerLoop.Frame();
				bool chatBusy = ChatBusy(out bool chatOpen);
				bool busy = NetBusy() || chatBusy || Info.lockPacketSend || level != Application.loadedLevelName;
				level = Application.loadedLevelName;
				if (busy)
				{
					quiet = 0;
					Thread.Sleep(5);
				}
				else
				{
					quiet++;
					if (chatOpen)
						Thread.Sleep(1);
				}
			}
		}

		// A request of the game's network client is queued, in flight, or its reply is not dispatched yet.
		static bool NetBusy()
		{
			if (s_netInstance == null)
			{
				Type t = typeof(BundleHelper).Assembly.GetType("JNetSys.JNetClient");
				const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
				s_netInstance = t.GetField("m_jInstance", BindingFlags.Static | BindingFlags.NonPublic);
				s_netQueues = new[] { t.GetField("m_queWait", all), t.GetField("m_queProcess", all), t.GetField("m_queReceiveEvt", all) };
				s_netSocket = t.GetField("m_socClient", all);
			}
			object net = s_netInstance.GetValue(null);
			if (net == null)
				return false;
			foreach (FieldInfo f in s_netQueues)
				if (f.GetValue(net) is ICollection q && q.Count > 0)
					return true;
			return s_netSocket.GetValue(net) != null;
		}

		// A request of the game's network client is queued or in flight (its reply not received yet).
		static bool NetInFlight()
		{
			NetBusy();
			object net = s_netInstance.GetValue(null);
			return net != null && (((ICollection)s_netQueues[0].GetValue(net)).Count > 0 || ((ICollection)s_netQueues[1].GetValue(net)).Count > 0
				|| s_netSocket.GetValue(net) != null);
		}

		// The chat client keeps its connection open and its server answers in real time: busy while a
		// chat request is queued or a reply is unread or not dispatched; while connected, quiet frames
		// take real time too, so that the replies to what was just sent arrive within the settle.
		static bool ChatBusy(out bool open)
		{
			if (s_chatInstance == null)
			{
				Type t = typeof(JNetSys.JChatNetClient);
				const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic;
				s_chatInstance = t.GetField("m_jInstance", BindingFlags.Static | BindingFlags.NonPublic);
				s_chatWait = t.GetField("m_queWait", all);
				s_chatReceive = t.GetField("m_queReceiveEvt", all);
				s_chatSocket = t.GetField("m_socClient", all);
			}
			object chat = s_chatInstance.GetValue(null);
			System.Net.Sockets.Socket socket = chat == null ? null : s_chatSocket.GetValue(chat) as System.Net.Sockets.Socket;
			open = socket != null;
			if (chat == null)
				return false;
			if (((ICollection)s_chatWait.GetValue(chat)).Count > 0 || ((ICollection)s_chatReceive.GetValue(chat)).Count > 0)
				return true;
			try
			{
				return open && socket.Available > 0;
			}
			catch (ObjectDisposedException)
			{
				return false;
			}
		}

		// ---- objects

		/// <summary>An active object by path from a root ("UI Root/Camera/Panel/BtnTitle"), else the
		/// first active object whose path ends with it ("Panel/BtnTitle", "BtnTitle").</summary>
		public static GameObject FindObject(string path)
		{
			path = path.Trim().Trim('/');
			if (path.Length == 0)
				return null;
			GameObject go = GameObject.Find(path);
			if (go != null)
				return go;
			foreach (GameObject root in PlayerLoop.Roots())
			{
				GameObject found = FindSuffix(root.transform, path);
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject FindSuffix(Transform t, string path)
		{
			if (!t.gameObject.activeInHierarchy)
				return null;
			string full = PathOf(t);
			if (full == path || full.EndsWith("/" + path))
				return t.gameObject;
			foreach (Transform c in t)
			{
				GameObject found = FindSuffix(c, path);
				if (found != null)
					return found;
			}
			return null;
		}

		// The longest leading part of "path text" that names an active object; returns where the text starts.
		static int SplitPathText(string rest, out GameObject go)
		{
			go = null;
			for (int cut = rest.Length; cut > 0; cut = rest.LastIndexOf(' ', cut - 1))
			{
				go = FindObject(rest.Substring(0, cut));
				if (go != null)
					return cut;
			}
			return rest.Length;
		}

		static string PathOf(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
				path = p.name + "/" + path;
			return path;
		}

		// ---- screen

		/// <summary>Prints the active objects that show a label, an input, a button or a page (the open page
		/// and popups), with their text.</summary>
		public static void PrintScreen()
		{
			GUIPage cur = SceneSys.SceneMgr.exist_single && SceneSys.SceneMgr.single.pageMgr != null ? SceneSys.JPage.obj.GetCurPage() : null;
			Console.WriteLine("== screen: " + Application.loadedLevelName + (cur != null ? " (top: " + cur.name + ")" : ""));
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in PlayerLoop.Roots())
				Print(root.transform, 0, cur, sb);
			Console.Write(sb.ToString());
		}

		static bool Print(Transform t, int depth, GUIPage cur, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy)
				return false;
			StringBuilder mine = new StringBuilder();
			mine.Append(' ', depth * 2).Append(t.name);
			bool shows = false;
			foreach (Component c in t.GetComponents<Component>())
			{
				string what = Describe(c, cur);
				if (what != null)
				{
					mine.Append("  ").Append(what);
					shows = true;
				}
			}
			mine.Append('\n');
			StringBuilder kids = new StringBuilder();
			foreach (Transform c in t)
				shows |= Print(c, depth + 1, cur, kids);
			if (shows)
				sb.Append(mine).Append(kids);
			return shows;
		}

		static string Describe(Component c, GUIPage cur)
		{
			if (c is UIInput input)
				return "[input \"" + input.value + "\"]";
			if (c is UILabel label)
				return label.text.Length > 0 ? "\"" + label.text.Replace("\n", "\\n") + "\"" : null;
			if (c is GUIPage page)
				return page == cur ? "[page *]" : "[page]";
			if (c is UIButtonMessage btn && !string.IsNullOrEmpty(btn.key))
			{
				string s = "[key " + btn.key;
				if (btn.cmds != null && btn.cmds.Length > 0)
					s += " " + string.Join(" ", btn.cmds);
				if (btn.vals != null && btn.vals.Length > 0)
					s += " | " + string.Join(" ", Array.ConvertAll(btn.vals, v => v.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				return s + "]";
			}
			return null;
		}
	}
}
