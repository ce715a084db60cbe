using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UniWebViewEdgeInsets {
	public int top;
	public int left;
	public int bottom;
	public int right;
	
	public UniWebViewEdgeInsets(int aTop,int aLeft,int aBottom,int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
	
	/// <summary>
	/// Hashes the sum of the sides, so (1,2,3,4) and (4,3,2,1) both give 10; equal insets still
	/// always hash equally.
	/// </summary>
	public override int GetHashCode() {
		return (top + left + bottom + right).GetHashCode ();
	}
	
	/// <summary>
	/// The exact type must match, so a derived-class instance never equals a base instance with the
	/// same sides.
	/// </summary>
	public override bool Equals(System.Object obj)
	{
		if (obj == null || GetType () != obj.GetType ()) {
			return false;
		}
		
		UniWebViewEdgeInsets test = (UniWebViewEdgeInsets)obj;
		return (top == test.top && left == test.left && bottom == test.bottom && right == test.right);
	}
	
	/// <summary>
	/// Two nulls are equal and null never equals an instance; ReferenceEquals avoids recursing into
	/// this operator.
	/// </summary>
	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		if (object.ReferenceEquals (inset1, null)) {
			return object.ReferenceEquals (inset2, null);
		}
		return inset1.Equals (inset2);
	}
	
	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !(inset1 == inset2);
	}
}

public struct UniWebViewMessage  {
	public UniWebViewMessage (string rawMessage) : this() {
		this.rawMessage = rawMessage;
		string[] param = rawMessage.Split(new string[] {"://"}, StringSplitOptions.None);
		if (param.Length>=2) {
			scheme = param[0];
			string inner = string.Empty;
			for (int i=1; i<param.Length; i++) {
				inner += (i > 1 ? "://" : "") + param[i];
			}
			string[] param2 = inner.Split(new char[] {'?'});
			
			path = param2[0];
			args = new Dictionary<string, string>();
			
			if (param2.Length>1) {
				string[] paramPart = param2[1].Split(new char[] {'&'});
				foreach (var item in paramPart) {
					// Pairs without '=' are skipped, a repeated key keeps its last value, and only
					// values are unescaped.
					string[] keyValue = item.Split(new char[] {'='});
					if (keyValue.Length>1) {
						args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
					}
				}
			}
		} else {
			// Without "://" only rawMessage is set; scheme, path and args stay null from this().
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: "+rawMessage);
		}
	}
	public string rawMessage {
		get;
		private set;
	}
	public string scheme {
		get;
		private set;
	}
	public string path {
		get;
		private set;
	}
	public Dictionary<string, string> args {
		get;
		private set;
	}
}

public class TitleScaler: MonoBehaviour {
	void Awake() {
		UIWidget sp = GetComponent<UIWidget>();
		sp.transform.localPosition = new Vector3(0.0f, 320.0f, 0.0f);
		sp.width = 800;
		sp.height = 220;
	}
}

public class Any {
	static public float		timeWaitNetACK = 15.0f;
	static public float		timeCheckVersion = 1200.0f;	// 20 Minutes

	/// <summary>
	/// Values double as indexes into options, so the array must keep this order; Max is the entry
	/// count, 12.
	/// </summary>
	public enum OptName {
		Music = 0,
		Sound,
		Alarm,
		AutoWave,
		LowBattery,
		Shadow,
		Outline,
		Special,
		Physic,
		EasySell,
		NormalChatAlarmHide,
		KakaoMsg,
		Max
	};

	public struct Option {
		public OptName	name;
		public bool		on;

		/// <summary>
		/// Shadow and Outline ignore the passed default and start on only with four or more cores;
		/// a saved value under "opt" plus the name, such as "optShadow", then overrides either
		/// default.
		/// </summary>
		public Option(OptName nameTo, bool onTo) {
			if( nameTo == OptName.Shadow ||
				nameTo == OptName.Outline ) {
				onTo = (SystemInfo.processorCount > 3);
			}
			name = nameTo;
			on = onTo;
			_read_from_prefs();
		}
		private bool _read_from_prefs() {
			if (PlayerPrefs.HasKey("opt" + name.ToString()) == false) {
				return false;
			}
			on = (PlayerPrefs.GetInt("opt" + name.ToString()) > 0);
			return true;
		}
		/// <summary>
		/// Option is a struct, so call this on the element itself, as options[i].SetState; on a
		/// copied local the preference is saved but the array entry is unchanged.
		/// </summary>
		public void SetState(bool onTo) {
			on = onTo;
			PlayerPrefs.SetInt("opt" + name.ToString(), on ? 1 : 0);
		}
	}

	static public Option[]	options = new Option[] {
		new Option(OptName.Music, true),
		new Option(OptName.Sound, true),
		new Option(OptName.Alarm, true),
		new Option(OptName.AutoWave, false),
		new Option(OptName.LowBattery, false),
		new Option(OptName.Shadow, true),
		new Option(OptName.Outline, true),
		new Option(OptName.Special, true),
		new Option(OptName.Physic, false),
		new Option(OptName.EasySell, false),
		new Option(OptName.NormalChatAlarmHide, false),
		new Option(OptName.KakaoMsg, true)
	};


	/// <summary>
	/// True when Shadow is on, and in every scene other than "Battle" regardless of the option.
	/// </summary>
	static public bool IsHighShadow()	{
		return (options[(int)OptName.Shadow].on || (Application.loadedLevelName != "Battle"));
	}

	/// <summary>
	/// Null both when no such child exists and when it has no T.
	/// </summary>
	public static T GetChild<T>(Transform trans, string name) where T : Component {
		Transform r = trans.FindChild (name);
		if(r==null) return null;
		return r.GetComponent<T> ();
	}

	/// <summary>
	/// Object.Destroy is deferred to the end of the frame, so childCount and the indexes stay
	/// stable during the loop.
	/// </summary>
	public static void DestroyChilds(Transform parent)
	{
		for (int child_idx = 0; child_idx < parent.childCount; ++child_idx) {
			UnityEngine.Object.Destroy(parent.GetChild(child_idx).gameObject);
		}
	}

	/// <summary>
	/// Reading renderer.material gives each renderer its own material instance, so shared materials
	/// keep their queue.
	/// </summary>
	public static void SetQueueChild(Transform parent, int queue)
	{
		if (parent == null) {
			return;
		}
		if (parent.renderer && parent.renderer.material) {
			parent.renderer.material.renderQueue = queue;
		}
		for (int child_idx = 0; child_idx < parent.childCount; ++child_idx) {
			Transform child = parent.GetChild(child_idx);
			if (child == null) {
				continue;
			}
			SetQueueChild(child, queue);
		}
	}

	/// <summary>
	/// A transform named "core" keeps its layer along with its whole subtree, even as the starting
	/// transform.
	/// </summary>
	public static void SetLayerChildExcludeCore(Transform parent, int layerTo)
	{
		if (parent == null) {
			return;
		}
		if (parent.name == "core") {
			return;
		}
		parent.gameObject.layer = layerTo;
		for (int child_idx = 0; child_idx < parent.childCount; ++child_idx) {
			Transform child = parent.GetChild(child_idx);
			if (child == null) {
				continue;
			}
			SetLayerChildExcludeCore(child, layerTo);
		}
	}

	public static void SetLayerChild(Transform parent, int layerTo)
	{
		if (parent == null) {
			return;
		}
		parent.gameObject.layer = layerTo;
		for (int child_idx = 0; child_idx < parent.childCount; ++child_idx) {
			Transform child = parent.GetChild(child_idx);
			if (child == null) {
				continue;
			}
			SetLayerChild(child, layerTo);
		}
	}
	
	public static class Constants
	{
		public const float M11 = 0f, M12 = 1f, M13 = 0f, M14 = 0f ;
		public const float M21 = -0.5f, M22 = 0f, M23 = 0.5f, M24 = 0f;
		public const float M31 = 1f, M32 = -2.5f, M33 = 2f, M34 = -0.5f;
		public const float M41 = -0.5f, M42 = 1.5f, M43 = -1.5f, M44 = 0.5f;
	};
	
	/// <summary>
	/// CatmullRom with v1 at the origin: the v1 and constant terms drop out, giving zero at rate 0
	/// and v2 at rate 1.
	/// </summary>
	public static void CatmullRomSecZero(out Vector3 vOut, Vector3 v0, Vector3 v2, Vector3 v3, float rate)
	{
		Vector3 _1 = -0.5f * v0 + 0.5f * v2;
		Vector3 _2 = 1f * v0 +2f * v2 + -0.5f * v3;
		Vector3 _3 = -0.5f * v0 + -1.5f * v2 + 0.5f * v3;
		vOut = ((_3 * rate + _2) * rate + _1) * rate;
	}
	
	/// <summary>
	/// Horner form of the segment from v1 to v2 using the Constants rows as weights; at rate 1 the
	/// v0, v1 and v3 weights each sum to zero, so v2 results.
	/// </summary>
	public static void CatmullRom(out Vector3 vOut, Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3, float rate)
	{ 
		Vector3 _0 = 1f * v1;
		Vector3 _1 = -0.5f * v0 + 0.5f * v2;
		Vector3 _2 = 1f * v0 + -2.5f * v1 + 2f * v2 + -0.5f * v3;
		Vector3 _3 = -0.5f * v0 + 1.5f * v1 + -1.5f * v2 + 0.5f * v3;
		vOut = ((_3 * rate + _2) * rate + _1) * rate + _0;
	}
	
	public static void Catmull2D(out Vector2 vOut, Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, float rate)
	{ 
		Vector2 _0 = 1f * v1;
		Vector2 _1 = -0.5f * v0 + 0.5f * v2;
		Vector2 _2 = 1f * v0 + -2.5f * v1 + 2f * v2 + -0.5f * v3;
		Vector2 _3 = -0.5f * v0 + 1.5f * v1 + -1.5f * v2 + 0.5f * v3;
		vOut = ((_3 * rate + _2) * rate + _1) * rate + _0;
	}
	
	public enum CostSprite {
		goldcoin,
		juwel,
		unknownA,
		unknownB,
		unknownC,
		unknownD,
		unknownE,
		Heart,
		unknownF,
		unknownG,
		unknownH,
		unknownI,
		unknownJ,
		unknownK,
		unknownL,
		cash,
		Max
	}
}
