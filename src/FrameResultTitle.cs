using UnityEngine;

/// <summary>
/// Title banner of the result popups ("frameresulttitle"): shows the title and grows to
/// final_height.
/// </summary>
public class FrameResultTitle : Frame
{
	private const float GROW_TIME = 0.3f;

	[HideInInspector]
	public float final_height = 0f;

	private UILabel uiTitle;
	private UIWidget uiFrame;
	private float m_fTime = 0f;

	void Awake()
	{
		uiTitle = Any.GetChild<UILabel>(transform, "Title");
		uiFrame = GetComponent<UIWidget>();
	}

	public string title
	{
		get { return uiTitle != null ? uiTitle.text : string.Empty; }
		set
		{
			if (uiTitle != null)
				uiTitle.text = value;
		}
	}

	void Update()
	{
		if (uiFrame == null || m_fTime >= GROW_TIME)
			return;

		m_fTime += Time.deltaTime;
		uiFrame.height = (int)Mathf.Lerp(0f, final_height, Mathf.Clamp01(m_fTime / GROW_TIME));
	}
}
