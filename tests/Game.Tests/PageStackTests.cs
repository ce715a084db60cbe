// Page stack rules of GUIPageMgr, run on the engine stand-in with the scene and prefab lists of src/Resources.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using EventSys;
using UnityEngine;
using Xunit;

public class PageStackTests
{
	// A default page that records the calls GUIPageMgr makes on it.
	class RecPage : GUIPage
	{
		public List<string> calls = new List<string>();
		public override void OnOpen() { calls.Add("open"); }
		public override void OnFocus() { base.OnFocus(); calls.Add("focus"); }
		public override void OnHide() { calls.Add("hide"); }
	}

	static string Res([CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../../src/Resources"));
	}

	// Once per process: the managers of the Login scene and the data scenes that its loading screen loads, left to finish
	// loading in the Item scene (the Login scene itself would go on to sign in). Every call starts a new account.
	internal static void StartGame()
	{
		PlayerLoop.Init(Res());
		JNetSys.JNetClient.Obj.SetServerIPPort("127.0.0.1", 1);	// requests that in-process tests make stay on this machine
		Info.jAccountInfo = new JClass.JAccountInfo();
		if (!SceneSys.SceneMgr.exist_single)
		{
			PlayerLoop.LoadFirstScene("Login");
			foreach (string s in new[] { "DataUITex", "DataMusic", "DataDict", "DataAnimation", "DataEffect", "DataUnit", "DataSound", "DataEvent" })
				Application.LoadLevelAdditive(s);
			PlayerLoop.LoadFirstScene("Item");
			Frames(30);
		}
		SceneSys.JPage.obj.CloseWait();
	}

	internal static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			PlayerLoop.Frame();
	}

	// The Item scene, whose dispatcher hands over rec as its default page.
	static GUIPageMgr Open(out RecPage rec)
	{
		StartGame();
		PlayerLoop.LoadFirstScene("Item");
		rec = new GameObject("RecPage").AddComponent<RecPage>();
		Object.FindObjectOfType<DispatcherPopup>().m_defaultPage = rec;
		PlayerLoop.Frame();
		return SceneSys.JPage.obj;
	}

	static void Escape()
	{
		PlayerLoop.PressKey(KeyCode.Escape);
		PlayerLoop.Frame();
	}

	[Fact]
	public void PopupTakesFocusAndClosingItFocusesTheOneBelow()
	{
		GUIPageMgr mgr = Open(out RecPage page);
		Assert.Equal(new[] { "open", "focus" }, page.calls);
		Assert.True(mgr.CheckDefPage());

		GUIPage popup = mgr.OpenPopup("PopupLevelup");
		Assert.Same(popup, mgr.GetCurPage());
		Assert.Equal("hide", page.calls.Last());
		Assert.Equal(10, popup.GetComponent<UIPanel>().depth);

		// The waiting popup on top: its OnFocus locks sending, the escape key cannot close it, a reply does.
		PopupWaiting wait = mgr.PopupWait();
		Assert.Equal(20, wait.GetComponent<UIPanel>().depth);
		Assert.True(Info.lockPacketSend);
		Escape();
		Assert.Same(wait, mgr.GetCurPage());
		mgr.CloseWait();
		Assert.False(Info.lockPacketSend);
		Assert.Same(popup, mgr.GetCurPage());
		Assert.Equal(3, page.calls.Count);

		// Escape goes to the top popup, which closes and gives focus back to the page.
		Escape();
		Assert.True(popup == null);
		Assert.Equal(new[] { "open", "focus", "hide", "focus" }, page.calls);
		Assert.True(mgr.CheckDefPage());
		Assert.Null(mgr.OpenPopup("NoSuchPopup"));
	}

	[Fact]
	public void MessageBoxButtonsCloseTheBoxThenRunTheirKey()
	{
		GUIPageMgr mgr = Open(out RecPage page);
		List<string> ran = new List<string>();
		EventKey.RegisterRunable("test_yes", (t, k) => ran.Add("yes:" + mgr.GetCurPageName()));
		EventKey.RegisterRunable("test_no", (t, k) => ran.Add("no"));
		try
		{
			mgr.MsgBoxYesorNo("sure?", "test_yes", "test_no");
			GUIPage box = mgr.GetCurPage();
			Assert.IsType<PopupMsgBoxOK>(box);
			box.transform.FindChild("btnYES").SendMessage("OnClick");
			Assert.Equal(new[] { "yes:RecPage" }, ran);
			Assert.Equal("focus", page.calls.Last());

			// The box is reused; a box without a No key does not keep the old one.
			mgr.MsgBoxYesorNo("again?", "test_yes");
			Assert.Same(box, mgr.GetCurPage());
			box.transform.FindChild("btnNO").SendMessage("OnClick");
			Assert.Single(ran);
			Assert.True(mgr.CheckDefPage());
		}
		finally
		{
			EventKey.UnregisterRunable("test_yes");
			EventKey.UnregisterRunable("test_no");
		}
	}

	[Fact]
	public void WaitingPopupTimesOutIntoAnErrorBox()
	{
		GUIPageMgr mgr = Open(out RecPage page);
		mgr.PopupWait(1f);
		Frames(25);
		Assert.IsType<PopupWaiting>(mgr.GetCurPage());
		Frames(10);
		Assert.IsType<PopupMsgBoxConfirm>(mgr.GetCurPage());
		Assert.False(Info.lockPacketSend);
		mgr.ClosePopup();

		// Without a time-out it waits for the reply.
		mgr.PopupWait();
		Frames(90);
		Assert.IsType<PopupWaiting>(mgr.GetCurPage());
		mgr.CloseWait();
		Assert.True(mgr.CheckDefPage());
	}

	[Fact]
	public void SceneChangeIsCoveredByTheWaitingPopupUntilTheNewPageIsSet()
	{
		GUIPageMgr mgr = Open(out RecPage page);
		GUIPage popup = mgr.OpenPopup("PopupLevelup");
		SceneSys.SceneMgr.single.OpenScene("Item");
		Assert.IsType<PopupWaiting>(mgr.GetCurPage());
		for (int i = 0; i < 300 && !(mgr.GetCurPage() is PageItem); i++)
			PlayerLoop.Frame();
		Assert.True(popup == null && page == null);
		Assert.True(mgr.CheckDefPage());
		Assert.False(Info.lockPacketSend);
	}
}
