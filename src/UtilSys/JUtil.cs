// Text helpers of the project: "Key<value>" config reading and the tab-separated game tables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UtilSys
{
	public static partial class JUtil
	{
		/// <summary>
		/// Finds strStart in strSrc and returns the text up to the next strEnd. With speedUp the
		/// text up to and including that strEnd is cut from strSrc, so later keys are searched
		/// after it.
		/// </summary>
		public static bool Load_Keyword(ref string strSrc, out string strWord, string strStart, string strEnd, bool speedUp = true)
		{
			strWord = string.Empty;
			if (string.IsNullOrEmpty(strSrc))
			{
				return false;
			}
			int nStart = strSrc.IndexOf(strStart, StringComparison.Ordinal);
			if (nStart < 0)
			{
				return false;
			}
			nStart += strStart.Length;
			int nEnd = strSrc.IndexOf(strEnd, nStart, StringComparison.Ordinal);
			if (nEnd < 0)
			{
				return false;
			}
			strWord = strSrc.Substring(nStart, nEnd - nStart);
			if (speedUp)
			{
				strSrc = strSrc.Substring(nEnd + strEnd.Length);
			}
			return true;
		}

		/// <summary>
		/// Drops the trailing '\r' that a CRLF line keeps after splitting on '\n'.
		/// </summary>
		public static void RemoveLast(ref string strSrc)
		{
			if (!string.IsNullOrEmpty(strSrc) && strSrc[strSrc.Length - 1] == '\r')
			{
				strSrc = strSrc.Substring(0, strSrc.Length - 1);
			}
		}

		/// <summary>
		/// Reads each named sheet, the TextAsset path + name from Resources (path is a Resources
		/// folder, "" for the top), into one list per sheet of rows mapping column name to cell.
		/// Row 0 is the header; columns end at the first empty header cell; empty lines are
		/// skipped. False when a sheet is missing.
		/// </summary>
		public static bool ReadTabTxt(string path, List<string> listSheetName, out List<List<Dictionary<string, string>>> listSheet)
		{
			listSheet = new List<List<Dictionary<string, string>>>();
			foreach (string strSheetName in listSheetName)
			{
				string strFullName = string.IsNullOrEmpty(path) ? strSheetName : path.TrimEnd('/') + "/" + strSheetName;
				TextAsset txAsset = Resources.Load(strFullName) as TextAsset;
				if (txAsset == null)
				{
					Debug.LogError("ReadTabTxt: can't find " + strFullName);
					return false;
				}

				List<Dictionary<string, string>> listRow = new List<Dictionary<string, string>>();
				string[] strLines = txAsset.text.Split('\n');
				string[] strNames = strLines[0].TrimEnd('\r').Split('\t');
				int nMaxName = 0;
				while (nMaxName < strNames.Length && strNames[nMaxName].Length > 0)
				{
					nMaxName++;
				}
				for (int nLine = 1; nLine < strLines.Length; nLine++)
				{
					string strLine = strLines[nLine].TrimEnd('\r');
					if (strLine.Length == 0)
					{
						continue;
					}
					string[] strCells = strLine.Split('\t');
					Dictionary<string, string> dictRow = new Dictionary<string, string>();
					for (int nCol = 0; nCol < nMaxName; nCol++)
					{
						dictRow[strNames[nCol]] = nCol < strCells.Length ? strCells[nCol] : string.Empty;
					}
					listRow.Add(dictRow);
				}
				listSheet.Add(listRow);
			}
			return true;
		}
	}
}
