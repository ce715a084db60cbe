/*
 * Displays a guild grade as an icon texture with a grade label, both looked up by grade byte in
 * the guild info table. A grade missing from the table leaves both widgets unchanged.
 */
using UnityEngine;

using static JData;

public class FrameGuildGrade : Frame
{
	private UILabel				m_uiGrade;
	private UITexture			m_uiIcon;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		m_uiGrade		= Any.GetChild<UILabel>(transform, "Grade");
		m_uiIcon		= transform.GetComponent<UITexture>();
	}

	public void SetData(byte byGrade)
	{
		JDict.JDictGuildInfo jInfo;
		if(false == JData.Guild.m_dictGuildInfo.TryGetValue(byGrade, out jInfo))
			return;

		// SetData may run before Awake, for example on an inactive object, so the widgets are
		// fetched here on demand.
		if(null == m_uiIcon || null == m_uiGrade)
			Init();

		// Each call creates a new material and assigns the same texture to both the material and
		// the widget.
		m_uiIcon.material		= new Material(Shader.Find("Unlit/Transparent Colored"));
		m_uiIcon.material.mainTexture		= ContainerSys.UITexContainer.single.GetTex(jInfo.m_strIconName);
		m_uiIcon.mainTexture	= ContainerSys.UITexContainer.single.GetTex(jInfo.m_strIconName);
		m_uiIcon.depth			= 20;

		m_uiGrade.text			= Guild.GetGuildGrade(byGrade);
		m_uiGrade.depth			= 21;
	}
}
