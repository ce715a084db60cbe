using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Page stack of the open scene, reached as SceneSys.JPage.obj: the scene's default page at the
/// bottom and the popups opened by prefab name above it. The top one is the current page; it gets
/// the escape key, and closing it gives focus back to the one below. Message boxes and the waiting
/// popup are made once and reused.
/// </summary>
public class GUIPageMgr : MonoBehaviour
{
	private const int DEPTH_STEP = 10;		// panel depth between two stacked pages

	private GUIPage m_pgDefault = null;
	private List<GUIPage> m_listPopup = new List<GUIPage>();
	private Dictionary<string, GUIPage> m_dicReuse = new Dictionary<string, GUIPage>();
	private PopupWaiting m_puWaiting = null;
	private bool m_bTutoReserved = false;
	private bool m_bSceneChecked = true;

	// Set by a popup that wants the chat box kept up while it is open; cleared by CloseChatBox.
	[HideInInspector]
	public bool bShowChatBox = false;

	// False from Reset (scene change) until the new scene hands over its default page.
	public bool pageEnable
	{
		get { return m_pgDefault != null; }
	}

	// A tutorial step may run unless the scene is changing, the waiting popup is up or a dialog box
	// (GUIPageTiny) that is not a tutorial popup is on top.
	public bool enableTutorial
	{
		get
		{
			if (!pageEnable)
				return false;

			GUIPage page = GetCurPage();
			if (page == m_puWaiting)
				return false;

			return page.m_bTutorialPopup || !(page is GUIPageTiny);
		}
	}

	/// <summary>
	/// Forgets the pages of the scene that is left; popups still alive are destroyed. The waiting
	/// popup stays (it covers the scene change and is faded out by the next SetDefaultPage).
	/// </summary>
	public void Reset()
	{
		foreach (GUIPage page in m_listPopup)
		{
			if (page != null && page != m_puWaiting)
				Destroy(page.gameObject);
		}
		m_listPopup.RemoveAll(page => page == null || page != m_puWaiting);
		m_dicReuse.Clear();

		m_pgDefault = null;
		bShowChatBox = false;
	}

	public void SetDefaultPage(GUIPage page)
	{
		m_pgDefault = page;

		page.OnOpen();

		_clean();
		if (m_listPopup.Count == 0)
			page.OnFocus();
		else if (m_puWaiting != null && m_listPopup.Contains(m_puWaiting) && m_puWaiting.timeToWait == 0)
			m_puWaiting.StartFadeout();

		m_bSceneChecked = false;
		_check_tuto_reserve();
	}

	public bool CheckDefPage()
	{
		return m_pgDefault != null && GetCurPage() == m_pgDefault;
	}

	public GUIPage GetCurPage()
	{
		_clean();
		if (m_listPopup.Count > 0)
			return m_listPopup[m_listPopup.Count - 1];

		return m_pgDefault;
	}

	public string GetCurPageName()
	{
		GUIPage page = GetCurPage();
		return (page != null) ? page.name : string.Empty;
	}

	// The first page from the top of the stack down to the default page that has a T.
	public T GetPageComponent<T>() where T : Component
	{
		_clean();
		for (int i = m_listPopup.Count - 1; i >= 0; --i)
		{
			T cmp = m_listPopup[i].GetComponent<T>();
			if (cmp != null)
				return cmp;
		}

		if (m_pgDefault != null)
			return m_pgDefault.GetComponent<T>();

		return null;
	}

	#region Popup stack
	/// <summary>
	/// Creates the popup from the GUI prefab of that name and puts it on top; null when the prefab
	/// is unknown or has no GUIPage.
	/// </summary>
	public GUIPage OpenPopup(string strName)
	{
		GameObject prefab = ContainerSys.GUIContainer.single.GetGUI(strName);
		if (prefab == null)
			return null;

		GameObject objPopup = GUIMgr.single.Create(prefab);
		GUIPage page = objPopup.GetComponent<GUIPage>();
		if (page == null)
		{
			Debug.LogError("'" + strName + "' is not a GUIPage");
			Destroy(objPopup);
			return null;
		}

		_push(page);
		return page;
	}

	public void ClosePopup()
	{
		_clean();
		if (m_listPopup.Count == 0)
			return;

		_close(m_listPopup[m_listPopup.Count - 1], false);
	}

	// Closes and destroys every open or kept popup of that name.
	public void DestroyPopup(string strName)
	{
		_clean();
		for (int i = m_listPopup.Count - 1; i >= 0; --i)
		{
			if (i < m_listPopup.Count && m_listPopup[i].name == strName)
				_close(m_listPopup[i], true);
		}

		GUIPage page;
		if (m_dicReuse.TryGetValue(strName, out page))
		{
			m_dicReuse.Remove(strName);
			if (page != null)
				Destroy(page.gameObject);
		}
	}

	private void _push(GUIPage page)
	{
		GUIPage pgPrev = GetCurPage();
		if (pgPrev != null)
			pgPrev.OnHide();

		int nDepth = 0;
		if (m_pgDefault != null && m_pgDefault.GetComponent<UIPanel>() != null)
			nDepth = m_pgDefault.GetComponent<UIPanel>().depth;

		m_listPopup.Add(page);
		page.m_nFrameOpen = Time.frameCount;
		page.SetPanelDepth(nDepth + DEPTH_STEP * m_listPopup.Count);

		page.OnOpen();
		page.OnFocus();
	}

	// Takes the page out of the stack; a reused page is only switched off unless bDestroy.
	private void _close(GUIPage page, bool bDestroy)
	{
		int idx = m_listPopup.IndexOf(page);
		if (idx < 0)
			return;

		bool bTop = (idx == m_listPopup.Count - 1);
		m_listPopup.RemoveAt(idx);

		if (bTop)
			page.OnHide();
		page.OnClose();

		if (!bDestroy && (page == m_puWaiting || m_dicReuse.ContainsValue(page)))
			page.gameObject.SetActive(false);
		else
			Destroy(page.gameObject);

		if (bTop)
		{
			GUIPage pgCur = GetCurPage();
			if (pgCur != null)
				pgCur.OnFocus();
		}

		_check_tuto_reserve();
	}

	// Opens the kept instance of that popup again (or makes it); an open one is brought to the top.
	private GUIPage _open_reuse(string strName)
	{
		GUIPage page;
		if (m_dicReuse.TryGetValue(strName, out page) && page != null)
		{
			if (GetCurPage() == page)
				return page;

			m_listPopup.Remove(page);
			page.gameObject.SetActive(true);
			_push(page);
			return page;
		}

		page = OpenPopup(strName);
		if (page != null)
			m_dicReuse[strName] = page;

		return page;
	}

	// Message box: every button closes the box, then runs its key ("nothing" until setInfo sets one).
	private T _open_box<T>(string strName, string strDefKey) where T : GUIPage
	{
		GUIPage page = _open_reuse(strName);
		if (page == null)
			return null;

		foreach (UIButtonMessage btn in page.GetComponentsInChildren<UIButtonMessage>(true))
		{
			btn.autoClose = true;
			btn.SetEventKey(strDefKey, null, null);
		}

		return page.GetComponent<T>();
	}

	private void _clean()
	{
		m_listPopup.RemoveAll(page => page == null);
	}
	#endregion

	#region Message boxes
	public void MsgBoxConfirm(string strMsg)
	{
		MsgBoxConfirm(strMsg, null);
	}

	public void MsgBoxConfirm(string strMsg, string key)
	{
		MsgBoxConfirm(strMsg, 0, key, null, null);
	}

	// nAddHeight is not used: the confirm box has no background to grow.
	public void MsgBoxConfirm(string strMsg, int nAddHeight, string key, string[] cmds, float[] vals)
	{
		PopupMsgBoxConfirm box = _open_box<PopupMsgBoxConfirm>("PopupMsgBoxConfirm", "nothing");
		if (box != null)
			box.setInfo(strMsg, key, cmds, vals);
	}

	public void MsgBoxYesorNo(string strMsg, string keyYes)
	{
		MsgBoxYesorNo(strMsg, keyYes, (string)null);
	}

	public void MsgBoxYesorNo(string strMsg, string keyYes, string keyNo)
	{
		PopupMsgBoxOK box = _open_box<PopupMsgBoxOK>("PopupMsgBoxOK", "nothing");
		if (box != null)
			box.setInfo(strMsg, keyYes, keyNo);
	}

	public void MsgBoxYesorNo(string strMsg, string keyYes, string[] cmds)
	{
		MsgBoxYesorNo(strMsg, keyYes, cmds, null);
	}

	public void MsgBoxYesorNo(string strMsg, string keyYes, string[] cmds, float[] vals)
	{
		PopupMsgBoxOK box = _open_box<PopupMsgBoxOK>("PopupMsgBoxOK", "nothing");
		if (box != null)
			box.setInfo(strMsg, keyYes, cmds, vals);
	}

	public void MsgBoxYesorNo(string strMsg, string keyYes, int nAddHeight, string[] cmds, float[] vals)
	{
		PopupMsgBoxOK box = _open_box<PopupMsgBoxOK>("PopupMsgBoxOK", "nothing");
		if (box != null)
			box.setInfo(strMsg, keyYes, nAddHeight, cmds, vals);
	}

	// Yes opens the shop scene on that category ("shop_open" reads values[0]).
	public void MsgBoxYesorNoShop(string strMsg, int nShopCategory)
	{
		MsgBoxYesorNo(strMsg, "shop_open", null, new float[] { nShopCategory });
	}

	// The game cannot go on: the box's buttons and the escape key quit the app.
	public void PopupShutdown(string strMsg)
	{
		PopupMsgBoxShutdown box = _open_box<PopupMsgBoxShutdown>("PopupMsgBoxShutdown", "app_quit");
		if (box == null)
			return;

		box.setInfo(strMsg);
		box.keyEscape = "app_quit";
	}
	#endregion

	#region Waiting popup
	public PopupWaiting PopupWait()
	{
		return PopupWait(0f, false, true);
	}

	public PopupWaiting PopupWait(float fTimeOut)
	{
		return PopupWait(fTimeOut, false, true);
	}

	/// <summary>
	/// Shows the waiting popup. A time-out above 0 closes it after that many seconds with an error
	/// box (bLogin: a retry/quit box); 0 waits until CloseWait. bShowDark shows its dark backdrop.
	/// The popup lives under this manager so that it survives a scene change.
	/// </summary>
	public PopupWaiting PopupWait(float fTimeOut, bool bLogin, bool bShowDark)
	{
		if (m_puWaiting == null)
		{
			GameObject prefab = ContainerSys.GUIContainer.single.GetGUI("PopupWaiting");
			if (prefab == null)
				return null;

			GameObject objWait = GUIMgr.single.Create(prefab);
			objWait.transform.parent = transform;
			m_puWaiting = objWait.GetComponent<PopupWaiting>();
		}

		m_puWaiting.timeToWait = (fTimeOut > 0f) ? Time.realtimeSinceStartup + fTimeOut : 0f;
		m_puWaiting.waitLogin = bLogin;

		Transform trDark = m_puWaiting.transform.FindChild("Dark");
		if (trDark != null)
			trDark.gameObject.SetActive(bShowDark);

		_clean();
		if (!m_listPopup.Contains(m_puWaiting))
		{
			m_puWaiting.gameObject.SetActive(true);
			_push(m_puWaiting);
		}

		return m_puWaiting;
	}

	public void CloseWait()
	{
		if (m_puWaiting != null)
			_close(m_puWaiting, false);
	}
	#endregion

	// Account level-up notice (content unlocks).
	public void PopupLevelup()
	{
		OpenPopup("PopupLevelup");
	}

	public void CloseChatBox()
	{
		bShowChatBox = false;

		_clean();
		for (int i = m_listPopup.Count - 1; i >= 0; --i)
		{
			if (i < m_listPopup.Count && m_listPopup[i].name == "PopupChatLargeBox")
				_close(m_listPopup[i], false);
		}
	}

	#region Tutorial
	/// <summary>
	/// Closes the click curtain after its target was clicked. A curtain opened in this same frame
	/// belongs to the next tutorial step and stays.
	/// </summary>
	public void CloseCurtain()
	{
		GUIPage page = GetCurPage();
		if (page != null && page != m_pgDefault && page.name == "PopupClickCurtain" && page.m_nFrameOpen != Time.frameCount)
			_close(page, false);
	}

	// A paused tutorial asks to be resumed; it is, once enableTutorial allows it again.
	public void TutoReserve()
	{
		m_bTutoReserved = true;
	}

	// The scene-change tutorials start once the new scene's page is usable (the waiting popup gone).
	private void _check_tuto_reserve()
	{
		if (!m_bSceneChecked && enableTutorial)
		{
			m_bSceneChecked = true;
			SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eSceneChange);
		}

		if (!m_bTutoReserved || !enableTutorial)
			return;

		m_bTutoReserved = false;
		SceneSys.JTuto.obj.CheckPause();
	}
	#endregion

	#region Unit pages
	public void PageParty_State(FramePartySlot.EState eState)
	{
		if (Info.pgUnitList)
			Info.pgUnitList.ChangeState(eState);
	}

	public void PageParty_Refresh()
	{
		if (Info.pgUnitList)
			Info.pgUnitList.OnFocus();
	}

	public void PageUnitLevelupRefresh()
	{
		if (Info.puUnitLvUp)
			Info.puUnitLvUp.RefreshUnitLevelup();
	}

	public void PageUnitUpgradeRefresh()
	{
		if (Info.puUnitUpg)
			Info.puUnitUpg.RefreshUnitUpgrade();
	}

	public void PageUnitEvolutionRefresh()
	{
		if (Info.puUnitEvol)
			Info.puUnitEvol.RefreshUnitEvolution();
	}

	public void PageUnitOverlimitRefresh()
	{
		if (Info.puUnitOver)
			Info.puUnitOver.RefreshUnitOverlimit();
	}
	#endregion
}
