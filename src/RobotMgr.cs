/*
 * Runs a client load test. Start reads the server, port, mode, first ID and robot count from a
 * settings file, then creates one JNetRobot per ID. Each frame, Update advances the robots in
 * round-robin order. It also redraws four line graphs once a second and a bar chart of heavy
 * packets every 0.05 seconds. In injection mode, robots that report completeInjection are removed
 * and counted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using JDict;
using Cs;

public class RobotMgr : MonoBehaviour 
{
	/// <summary>
	/// Set from the Mode&lt;&gt; setting: true only when the value is "injection", in any letter
	/// case.
	/// </summary>
	public static bool modeInjection = false;

	/// <summary>
	/// Counts robots removed after finishing injection; graph 0 plots it in injection mode.
	/// </summary>
	int			numInjection = 0;

	/// <summary>
	/// Round-robin cursor into robot, kept within range as robots are removed.
	/// </summary>
	int			idWorking	= 0;
	int			idStart		= 0;
	int			numRobots	= 1000;
	List<JNetSys.JNetRobot> robot = new List<JNetSys.JNetRobot>();

	float timeToGraphUpdate = 0;
	float timeToHeavyUpdate = 0;
	LineRenderer[] lineHeavy = new LineRenderer[7];
	UILabel[] gsHeavy = new UILabel[7];

	/// <summary>
	/// A rolling window of 17 samples drawn as one line, with a text label showing the newest
	/// sample.
	/// </summary>
	public struct Graph
	{
		public string start;
		public string end;
		public string format;
		public float valMin;
		public float valMax;
		public float[] valPart;
		public LineRenderer lines;
		public UILabel gs;

		public Graph(LineRenderer input, UILabel gui, float min, float max, 
			string s, string f, string e)
		{
			valMin = min;
			// Keeps the range at least 0.01 wide so the scale factor in _update_graph never
			// divides by zero; min 0 with max 0 gives max 0.01.
			valMax = Mathf.Max(min + 0.01f, max);
			
			lines = input;
			format = f;
			gs = gui;
			start = s;
			end = e;
			
			valPart = new float[17];
			for (int i=0;i<17;++i)
				valPart[i] = 0;
		}

		public void PushLast(float val)
		{
			// valMax only grows, so a spike keeps the graph scaled down afterwards.
			valMax = Mathf.Max(val, valMax);

			for (int i=0;i<16;i++)
				valPart[i] = valPart[i+1];
			valPart[16] = val;

			gs.text = start + " " + val.ToString(format) + end;
		}
	};

	Graph[] graph = new Graph[4];

	// Use this for initialization
	void Start()
	{
		Application.targetFrameRate = 30;

		// load settings
		FileStream stream = new FileStream("setting/setting.txt", FileMode.Open);
		byte[] buffer = new byte[stream.Length];

		UTF8Encoding encoding = new UTF8Encoding(true);

		stream.Seek(0, SeekOrigin.Begin);
		stream.Read(buffer, 0, (int)stream.Length);

		string convertString = encoding.GetString (buffer);
		string word;

		string strServer;
		// The keywords are read in this order, and Start returns on the first one that is missing,
		// so no robots or graphs are created.
		if (false == UtilSys.JUtil.Load_Keyword(ref convertString, out word, "Server<", ">")) return;
		strServer = word;

		int port;
		if (false == UtilSys.JUtil.Load_Keyword(ref convertString, out word, "Port<", ">")) return;
		port = int.Parse(word);

		if (false == UtilSys.JUtil.Load_Keyword(ref convertString, out word, "Mode<", ">")) return;
		modeInjection = word.ToLower() == "injection";

		if (false == UtilSys.JUtil.Load_Keyword(ref convertString, out word, "StartID<", ">")) return;
		idStart = int.Parse(word);

		if (false == UtilSys.JUtil.Load_Keyword(ref convertString, out word, "NumRobot<", ">")) return;
		numRobots = int.Parse(word);

		stream.Close ();
		
		// init
		float reliefTime = 0.04f;
		// The third argument is 0.04 per robot, so 1000 robots pass 40.
		JNetSys.JNetRobot.InitGlobal(strServer, port, reliefTime * numRobots);
		for (int i=0;i<numRobots;++i)
			robot.Add(new JNetSys.JNetRobot(idStart + i));
		_init_graph();
	}
		
	void _init_graph()
	{
		int font_size = 1;
		if (modeInjection)
		{
			font_size = (int)(UnityEngine.Screen.height * 0.015f);
			_make_graph(0, "NumRobot", numRobots, "Injected <i>", "###0", 
			            "<size=" + font_size + ">/" + numRobots + "</size></i>");
		}
		else
		{
			_make_graph(0, "NumRobot", numRobots, "Connected <i>", "###0", "</i>");
		}
		
		_make_graph(1, "TimeRecv", 0.5f, "ACK <i>", "#0.##", "sec</i>");
		_make_graph(2, "Racing", numRobots, "Racing <i>", "###0", "</i>");
		_make_graph(3, "numFriend", 30.0f, "Friends <i>", "###0", "</i>");

		// Expects children HeavyACK0 to HeavyACK6, each with a LineRenderer and a UILabel.
		for (int i=0;i<7;++i)
		{
			Transform getHeavy = transform.FindChild("HeavyACK" + i);
			lineHeavy[i] = getHeavy.GetComponent<LineRenderer>();
			gsHeavy[i] = getHeavy.GetComponent<UILabel>();
		}

		Transform tr_title = transform.FindChild ("Title");
		UILabel title_lb = tr_title.GetComponent<UILabel> ();

		string strText = string.Empty;
		font_size = (int)(UnityEngine.Screen.height * 0.04f);
		int font_small = (int)(UnityEngine.Screen.height * 0.02f);
		if (modeInjection) 
			strText += "<size=" + font_size + ">I</size>NJECTION";
		else
			strText += "<size=" + font_size + ">S</size>TRESS";
		// The title shows the ID range; for example, StartID 100 with 1000 robots shows
		// ID(100~1099).
		strText += "<size=" + font_size + "> M</size>ODE\n<size=" + font_small + ">ID(" + idStart + "~" + (idStart + numRobots - 1) + ")</size>";
		title_lb.text = strText;
	}
	
	void _update_graph()
	{
		if (Time.time < timeToGraphUpdate) return;
		timeToGraphUpdate = Time.time + 1.0f;

		if (modeInjection)
			graph[0].PushLast(numInjection);
		else
			graph[0].PushLast(JNetSys.JNetRobot.numLoginned);

		if (JNetSys.JNetRobot.numRecv > 0)
		{
			// Average reply time is the accumulated receive time divided by the receive count.
			float val = JNetSys.JNetRobot.accRecvTime / JNetSys.JNetRobot.numRecv;

			JNetSys.JNetRobot.invalideRecvTime = true;

			graph[1].PushLast(val); 
		}

		graph[2].PushLast(JNetSys.JNetRobot.numBattle);

		for (int i=0;i<graph.Length;i++)
		{
			// Maps valMin to valMax onto 70 units of height, with points spaced 10 apart from x
			// -80 to 80. For example, with range 0 to 0.5 the rate is 140, so a sample of 0.25 is
			// drawn at y -65.
			float rate = 70.0f / (graph[i].valMax - graph[i].valMin);

			for (int j=0;j<17;j++)
				graph[i].lines.SetPosition(j, new UnityEngine.Vector3(-80 + j*10, -100 + (graph[i].valPart[j] - graph[i].valMin) * rate, 50));
		}
	}
	
	void _update_heavy()
	{
		if (Time.time < timeToHeavyUpdate) return;
		timeToHeavyUpdate = Time.time + 0.05f;

		int length = Mathf.Min(7, JNetSys.JNetRobot.heavy.Count);
		float max = 0.2f;
		// Bars are scaled against heavy[0].time, with a floor of 0.2. If heavy[0] is 0.4, an entry
		// of 0.1 draws a bar 20 units long.
		if (length > 0)
			max = Mathf.Max(0.2f, JNetSys.JNetRobot.heavy[0].time);
				
		for (int i=0;i<length;i++)
		{
			float time = Mathf.Max(0.01f, JNetSys.JNetRobot.heavy[i].time);
			gsHeavy[i].text = JNetSys.JNetRobot.heavy[i].name + " " + time.ToString("##.#0") + "s";

			float pos = JNetSys.JNetRobot.heavy[i].time;
			lineHeavy[i].SetPosition(0, new Vector3(- 5.0f, 60 - i*10, 50));
			lineHeavy[i].SetPosition(1, new Vector3(- 5.0f + (pos / max) * 80.0f, 60 - i*10, 50));
		}

		// Rebuilds the list with only the first seven entries, each 0.002 lower and no lower than
		// 0.001. At 20 passes a second, bars shrink by about 0.04 per second.
		List<JNetSys.HeavyPacket> temp = new List<JNetSys.HeavyPacket>();
		for (int i=0;i<length;i++)
		{
			float time = Mathf.Max(0.001f, JNetSys.JNetRobot.heavy[i].time - 0.002f);
			JNetSys.HeavyPacket add = new JNetSys.HeavyPacket();
			add.name = JNetSys.JNetRobot.heavy[i].name;
			add.time = time;

			temp.Add(add);
		}

		JNetSys.JNetRobot.heavy = temp;
	}

	void _make_graph(int idx, string obj, float max, string s, string f, string e)
	{
		Transform getObj = transform.FindChild(obj);

		LineRenderer getLine = getObj.GetComponent<LineRenderer>();
		UILabel getGui = getObj.GetComponent<UILabel>();
		
		// The minimum is always 0; the maximum is only a starting scale.
		graph[idx] = new Graph(getLine, getGui, 0, max, s, f, e);
	}

	void OnGUI()
	{
		GUI.Label(new Rect(Screen.width / 2 - 32, Screen.height / 8 - 32, 640,  64), JNetSys.JNetRobot.numLoginned.ToString());
	}

	void OnDestroy()
	{
		foreach (JNetSys.JNetRobot log in robot)
			log.Shutdown();
	}

	// Update is called once per frame
	void Update ()
	{
		_update_graph();
		_update_heavy();
		// Advances at most 1000 robots per frame, starting where the previous frame stopped.
		for (int i=0;i<UnityEngine.Mathf.Min(1000, robot.Count);++i)
		{
			robot[idWorking].Update();

			if (modeInjection && robot[idWorking].completeInjection)
			{
				robot.RemoveAt(idWorking);
				numInjection++;
			}

			// Wraps to the start after the last robot, which also catches the index after a
			// removal shortens the list.
			if (++idWorking > robot.Count - 1)
				idWorking = 0;
		}
	}
}
