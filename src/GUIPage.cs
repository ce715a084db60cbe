using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every page and popup. GUIPageMgr drives the lifecycle: OnOpen and OnFocus when the page
/// opens, OnHide when another popup covers it, OnFocus again when that popup closes, OnHide and
/// OnClose when it closes. The escape key runs keyEscape as an event key.
/// </summary>
public class GUIPage : Frame
{
	[HideInInspector]
	public string keyEscape = "popup_close";

	// Counted by GUIPageMgr.enableTutorial as a tutorial popup, so a running tutorial is not paused.
	[HideInInspector]
	public bool m_bTutorialPopup = false;

	// Colliders a page switched off in OnHide; OnFocus switches them on again.
	protected List<BoxCollider> m_colliderState = new List<BoxCollider>();

	internal int m_nFrameOpen;

	public virtual void OnOpen()
	{
	}

	public virtual void OnFocus()
	{
		foreach (BoxCollider col in m_colliderState)
		{
			if (col != null)
				col.enabled = true;
		}
		m_colliderState.Clear();
	}

	public virtual void OnHide()
	{
	}

	public virtual void OnClose()
	{
	}

	public virtual void OnEscapeKey()
	{
		if (string.IsNullOrEmpty(keyEscape))
			return;

		EventSys.EventKey key = new EventSys.EventKey();
		key.key = keyEscape;
		key.Run(transform);
	}

	// End of a combine/upgrade animation: the buttons locked while it played are released.
	public virtual void OnFinishDirecting()
	{
		Info.lockAllBtn = false;
	}

	public virtual void SetPanelDepth(int nCurDepth)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.depth = nCurDepth;
	}

	// Pauses (true) or resumes (false) the battle world; only the Battle scene is affected.
	protected void StopBattle(bool bStop)
	{
		if (Application.loadedLevelName != "Battle")
			return;

		Time.timeScale = bStop ? 0f : Info.timeScaleWorld;
	}
}
