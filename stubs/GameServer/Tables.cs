// Stand-in for the game server: the game-data tables it needs (src/Resources/Dict xls.*), read with
// the game's own JUtil.ReadTabTxt.
using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

static class Tables
{
	static readonly Dictionary<string, List<Dictionary<string, string>>> s_dictSheet = new Dictionary<string, List<Dictionary<string, string>>>();
	static readonly Random s_rand = new Random();

	public static List<Dictionary<string, string>> Sheet(string strName)
	{
		lock (s_dictSheet)
		{
			List<Dictionary<string, string>> listRow;
			if (!s_dictSheet.TryGetValue(strName, out listRow))
			{
				List<List<Dictionary<string, string>>> listSheet;
				listRow = JUtil.ReadTabTxt(DictSys.DictUnity.PATH, new List<string> { "xls." + strName }, out listSheet)
					? listSheet[0] : new List<Dictionary<string, string>>();
				s_dictSheet[strName] = listRow;
			}
			return listRow;
		}
	}

	/// <summary>First row of the sheet whose column has the value (as numbers when both are numbers).</summary>
	public static Dictionary<string, string> Row(string strSheet, string strCol, object value)
	{
		foreach (Dictionary<string, string> row in Sheet(strSheet))
		{
			if (Same(Str(row, strCol), value.ToString()))
			{
				return row;
			}
		}
		return null;
	}

	public static List<Dictionary<string, string>> Rows(string strSheet, string strCol, object value)
	{
		List<Dictionary<string, string>> listRow = new List<Dictionary<string, string>>();
		foreach (Dictionary<string, string> row in Sheet(strSheet))
		{
			if (Same(Str(row, strCol), value.ToString()))
			{
				listRow.Add(row);
			}
		}
		return listRow;
	}

	static bool Same(string strA, string strB)
	{
		double dA, dB;
		if (double.TryParse(strA, NumberStyles.Float, CultureInfo.InvariantCulture, out dA) && double.TryParse(strB, NumberStyles.Float, CultureInfo.InvariantCulture, out dB))
		{
			return dA == dB;
		}
		return strA == strB;
	}

	public static string Str(Dictionary<string, string> row, string strCol)
	{
		string strValue;
		return row != null && row.TryGetValue(strCol, out strValue) ? strValue.Trim() : string.Empty;
	}

	public static int Int(Dictionary<string, string> row, string strCol, int nDefault = 0)
	{
		return (int)Float(row, strCol, nDefault);
	}

	public static float Float(Dictionary<string, string> row, string strCol, float fDefault = 0)
	{
		float fValue;
		return float.TryParse(Str(row, strCol), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) ? fValue : fDefault;
	}

	/// <summary>A StaticInfo value; env GAME_STATIC_&lt;column&gt; overrides it on this server.</summary>
	public static int Static(string strCol)
	{
		string strSet = Environment.GetEnvironmentVariable("GAME_STATIC_" + strCol);
		if (!string.IsNullOrEmpty(strSet))
		{
			return int.Parse(strSet, CultureInfo.InvariantCulture);
		}
		List<Dictionary<string, string>> listRow = Sheet("StaticInfo");
		return listRow.Count > 0 ? Int(listRow[0], strCol) : 0;
	}

	public static int Rand(int nMax)
	{
		lock (s_rand)
		{
			return s_rand.Next(nMax);
		}
	}

	public static float RandF()
	{
		lock (s_rand)
		{
			return (float)s_rand.NextDouble();
		}
	}

	public static T Pick<T>(List<T> list)
	{
		return list.Count == 0 ? default(T) : list[Rand(list.Count)];
	}
}
