using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animation clips of units and monsters by name (DataAnimation scene). The art is not here: the
/// clip list "AniClips" (a text resource, one clip a line: name, length in seconds, optional
/// "loop", tab separated) gives each blank clip its name, length and wrap mode. A line named "*"
/// gives the clip of every name not listed.
/// </summary>
public class AniContainer : MonoBehaviour
{
	public TextAsset taClipList;

	Dictionary<string, AnimationClip> dicClip = new Dictionary<string, AnimationClip>();
	Dictionary<string, string[]> dicDef = null;

	static AniContainer _instance = null;

	public static AniContainer single
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AniContainer)) as AniContainer;
				if (_instance == null)
				{
					Debug.LogError("Can not found object 'AniContainer'");
					return null;
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void _load_list()
	{
		if (dicDef != null)
			return;
		dicDef = new Dictionary<string, string[]>();
		TextAsset ta = taClipList != null ? taClipList : Resources.Load("AniClips") as TextAsset;
		if (ta == null)
		{
			Debug.LogError("Can not found animation list 'AniClips'");
			return;
		}
		foreach (string line in ta.text.Split('\n'))
		{
			string l = line.Trim();
			if (l.Length == 0 || l[0] == '#')
				continue;
			string[] cols = l.Split('\t');
			dicDef[cols[0].ToLower()] = cols;
		}
	}

	public bool isExist(string name)
	{
		_load_list();
		return !string.IsNullOrEmpty(name) && (dicDef.ContainsKey(name.ToLower()) || dicDef.ContainsKey("*"));
	}

	public AnimationClip GetAnimation(string name)
	{
		if (!isExist(name))
			return null;
		string key = name.ToLower();
		AnimationClip clip;
		if (dicClip.TryGetValue(key, out clip))
			return clip;

		string[] cols;
		if (!dicDef.TryGetValue(key, out cols))
			cols = dicDef["*"];
		float length = cols.Length > 1 ? float.Parse(cols[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
		clip = new AnimationClip();
		clip.name = key;
		clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 0f, length, 0f));
		clip.wrapMode = (cols.Length > 2 && cols[2] == "loop") ? WrapMode.Loop : WrapMode.Once;
		dicClip.Add(key, clip);
		return clip;
	}
}
