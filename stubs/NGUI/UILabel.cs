// Replaces NGUI: UILabel, a widget holding text (what the player's `screen` command prints).
// There is no font: a glyph is taken as fontSize high, fontSize wide for CJK/Hangul and half that
// otherwise; [RRGGBB] and [-] colour tags take no room.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public int fontSize = 16;
	public FontStyle fontStyle;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	private string m_strText = string.Empty;

	public string text
	{
		get { return m_strText; }
		set { m_strText = value ?? string.Empty; }
	}

	public void AssumeNaturalSize()
	{
		string[] lines = m_strText.Split('\n');
		int w = 0;
		foreach (string line in lines)
			w = Mathf.Max(w, Mathf.CeilToInt(LineWidth(line)));
		width = Mathf.Max(w, 2);
		height = Mathf.Max(lines.Length * fontSize, 2);
	}

	// Breaks lines that are wider than the label; false when the result is taller than the label.
	public bool Wrap(string text, out string final)
	{
		StringBuilder sb = new StringBuilder();
		int nLines = 1;
		float x = 0f;
		for (int i = 0; i < text.Length; i++)
		{
			int nTag = TagLength(text, i);
			if (nTag > 0)
			{
				sb.Append(text, i, nTag);
				i += nTag - 1;
				continue;
			}
			char c = text[i];
			if (c == '\n')
			{
				x = 0f;
				nLines++;
			}
			else
			{
				float cw = CharWidth(c);
				if (x > 0f && x + cw > width)
				{
					int nSpace = SpaceToBreak(sb);
					if (nSpace >= 0)
					{
						sb[nSpace] = '\n';
						x = LineWidth(sb.ToString(nSpace + 1, sb.Length - nSpace - 1));
					}
					else
					{
						sb.Append('\n');
						x = 0f;
					}
					nLines++;
				}
				x += cw;
			}
			sb.Append(c);
		}
		final = sb.ToString();
		return nLines * fontSize <= height;
	}

	private static int SpaceToBreak(StringBuilder sb)
	{
		for (int i = sb.Length - 1; i >= 0 && sb[i] != '\n'; i--)
		{
			if (sb[i] == ' ')
				return i;
		}
		return -1;
	}

	private float LineWidth(string line)
	{
		float w = 0f;
		for (int i = 0; i < line.Length; i++)
		{
			int nTag = TagLength(line, i);
			if (nTag > 0)
				i += nTag - 1;
			else
				w += CharWidth(line[i]);
		}
		return w;
	}

	private float CharWidth(char c)
	{
		return c >= '\u2E80' ? fontSize : fontSize * 0.5f;
	}

	private static int TagLength(string s, int i)
	{
		if (s[i] != '[')
			return 0;
		if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']')
			return 3;
		if (i + 7 < s.Length && s[i + 7] == ']')
		{
			for (int k = 1; k < 7; k++)
			{
				if (!System.Uri.IsHexDigit(s[i + k]))
					return 0;
			}
			return 8;
		}
		return 0;
	}
}
