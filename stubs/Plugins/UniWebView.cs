// Stand-in for the UniWebView plugin: there is no browser, so Load logs the URL and fetches it with
// the engine's WWW; when that ends the game's OnLoadComplete hears whether it loaded. While shown, the
// back key (Escape) asks the game's OnWebViewShouldClose, as the native view does.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;

	/// <summary>
	/// Holds the game's UniWebViewEdgeInsets (declared in the game's Any.cs, which this assembly cannot see).
	/// </summary>
	public object insets;

	private WWW m_www;
	private bool m_bShown;

	public void Load()
	{
		Debug.Log("UniWebView load " + url);
		m_www = new WWW(url);
	}

	public void Show()
	{
		Debug.Log("UniWebView show " + url);
		m_bShown = true;
	}

	public void Hide()
	{
		Debug.Log("UniWebView hide");
		m_bShown = false;
	}

	private void Update()
	{
		if (m_www != null && m_www.isDone)
		{
			WWW www = m_www;
			m_www = null;
			bool bSuccess = string.IsNullOrEmpty(www.error);
			if (OnLoadComplete != null)
				OnLoadComplete(this, bSuccess, www.error);
		}

		if (m_bShown && Input.GetKeyDown(KeyCode.Escape) && OnWebViewShouldClose != null)
		{
			if (OnWebViewShouldClose(this))
				m_bShown = false;
		}
	}
}
