/*
 * Reveals a localized line one visible character every 0.02 s, like typing, playing a throttled
 * typing sound and showing a sibling "next" marker once all text is out. `SetText` or
 * `SetTextWithUserNick` wraps the text and resets the index, and `Update` appends characters from
 * then on. Until one of them is called, the text is empty and `Update` does nothing.
 */
using System;
using UnityEngine;

public class TypingChar : MonoBehaviour
{
	private void _set_next(bool on)
	{
		if (this.objNext == null)
		{
			// The "next" object is looked up once under the label's parent and cached.
			this.objNext = this.transform.parent.FindChild("next").gameObject;
		}
		this.objNext.SetActive(on);
	}

	private UILabel _get_label()
	{
		if (this.label == null)
		{
			this.label = base.GetComponent<UILabel>();
		}
		return this.label;
	}

	public void SetText(string str)
	{
		this.idxChar = 0;
		this.timeLastTyping = Time.realtimeSinceStartup;
		// Angle brackets in the source become an NGUI color tag and its closing tag before
		// wrapping.
		this._get_label().Wrap(Strings.GetSTR(str).Replace("<", "[FFAA00]").Replace(">", "[-]"), out this.text);
		this._get_label().text = string.Empty;
		this._set_next(false);
	}

	public void SetTextWithUserNick(string str)
	{
		this.idxChar = 0;
		this.timeLastTyping = Time.realtimeSinceStartup;
		this._get_label().Wrap(Strings.GetSTR(str, new string[]
		{
			Info.jAccountInfo.m_strNick
		}), out this.text);
		this._get_label().text = string.Empty;
		this._set_next(false);
	}

	private void _play_sound()
	{
		// Limits the sound to one play per 0.05 s even though Update runs every frame.
		if (Time.realtimeSinceStartup < this.timeToPlaySound + 0.05f)
		{
			return;
		}
		this.timeToPlaySound = Time.realtimeSinceStartup;
		ContainerSys.SoundContainer.single.Play("typing");
	}

	private void Update()
	{
		if (this.idxChar >= this.text.Length)
		{
			return;
		}
		this._play_sound();
		if (Time.realtimeSinceStartup < this.timeLastTyping + 0.02f)
		{
			return;
		}
		this.timeLastTyping = Time.realtimeSinceStartup;
		// Each tick appends up to and including one visible character; spaces and newlines go out
		// with it, and a whole "[...]" tag is appended at once, e.g. "[-]" appears in a single
		// tick.
		bool bInTag = false;
		while (this.idxChar < this.text.Length)
		{
			char c = this.text[this.idxChar];
			this._get_label().text += c.ToString();
			this.idxChar++;
			if (bInTag)
			{
				if (c == ']')
				{
					break;
				}
			}
			else if (c == '[')
			{
				bInTag = true;
			}
			else if (c != '\n' && c != ' ')
			{
				break;
			}
		}
		if (this.idxChar == this.text.Length)
		{
			this._set_next(true);
		}
	}

	private UILabel label;

	private string text = string.Empty;

	private GameObject objNext;

	private int idxChar;

	private float timeLastTyping;

	private float timeToPlaySound;
}
