using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The string table: text by key, read once from the Resources text "Strings" (one line per key:
/// key, a tab, the text; "\n" in the text stands for a line break). An unknown key comes back as
/// the key itself, an empty key as an empty string. Arguments replace {0}, {1} ... in order.
/// </summary>
public class Strings : MonoBehaviour
{
	public const string TABLE		= "Strings";
	public const string BAN_WORD	= "BanWord";
	public const string BAN_CHAT	= "BanChat";

	static Dictionary<string, string>	s_dicText;
	static List<string>					s_listBanWord;
	static List<string>					s_listBanChat;

	static Dictionary<string, string> table
	{
		get
		{
			if (s_dicText == null)
			{
				s_dicText = new Dictionary<string, string>();
				Read(Resources.Load(TABLE) as TextAsset, s_dicText);
			}
			return s_dicText;
		}
	}

	// Adds the key/text lines of a table to dicText; a later line for the same key wins.
	public static void Read(TextAsset ta, Dictionary<string, string> dicText)
	{
		if (ta == null)
		{
			Debug.LogError("Strings: string table not found");
			return;
		}

		foreach (string strLine in ta.text.Split('\n'))
		{
			string strRow = strLine.TrimEnd('\r');
			int nTab = strRow.IndexOf('\t');
			if (nTab <= 0)
				continue;
			dicText[strRow.Substring(0, nTab)] = strRow.Substring(nTab + 1).Replace("\\n", "\n");
		}
	}

	public static string GetSTR(string key)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		string strText;
		return table.TryGetValue(key, out strText) ? strText : key;
	}

	public static string GetSTR(string key, params string[] args)
	{
		string strText = GetSTR(key);
		for (int i = 0; i < args.Length; ++i)
			strText = strText.Replace("{" + i + "}", args[i]);
		return strText;
	}

	// True when the nickname holds a word of the BanWord list (case ignored).
	public static bool IsBanWord(string str)
	{
		return Contains(str, ref s_listBanWord, BAN_WORD);
	}

	// True when the chat message holds a word of the BanChat list (case ignored).
	public static bool IsBanChat(string str)
	{
		return Contains(str, ref s_listBanChat, BAN_CHAT);
	}

	static bool Contains(string str, ref List<string> listWord, string strAsset)
	{
		if (listWord == null)
		{
			listWord = new List<string>();
			TextAsset ta = Resources.Load(strAsset) as TextAsset;
			if (ta != null)
			{
				foreach (string strLine in ta.text.Split('\n'))
				{
					string strWord = strLine.Trim();
					if (strWord.Length > 0)
						listWord.Add(strWord);
				}
			}
		}

		if (string.IsNullOrEmpty(str))
			return false;

		foreach (string strWord in listWord)
		{
			if (str.IndexOf(strWord, StringComparison.OrdinalIgnoreCase) >= 0)
				return true;
		}
		return false;
	}
}

/// <summary>
/// The launcher's string table (BundleHelperStr): the tables in taList, or the Resources table
/// "Strings" when none is set. An unknown key comes back as the key itself.
/// </summary>
public class StringsMono
{
	public TextAsset[] taList;

	Dictionary<string, string> m_dicText = new Dictionary<string, string>();

	public void Init()
	{
		m_dicText.Clear();
		if (taList == null || taList.Length == 0)
		{
			Strings.Read(Resources.Load(Strings.TABLE) as TextAsset, m_dicText);
			return;
		}

		foreach (TextAsset ta in taList)
			Strings.Read(ta, m_dicText);
	}

	public string GetSTR(string key)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		string strText;
		return m_dicText.TryGetValue(key, out strText) ? strText : key;
	}
}
