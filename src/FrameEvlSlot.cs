/*
 * Shows an evolution-stone reward slot. Awake caches the name, icon and background widgets,
 * SetDepth stacks them above a parent depth, and SetEvlStone fills the icon sprite and name from
 * attribute data built from the reward's attribute.
 */
using UnityEngine;

using JDict;

using JClass;

public class FrameEvlSlot : Frame
{
	private UILabel				m_uiName;
	private UISprite			m_uiIcon;
	private UISprite			m_uiBack;

	private void Awake()
	{
		m_uiName = Any.GetChild<UILabel>(transform, "name");
		m_uiIcon = Any.GetChild<UISprite>(transform, "icon");
		m_uiBack = Any.GetChild<UISprite>(transform, "background");
	}

	public void SetDepth(int nParentDepth)
	{
		// The background sits one above the slot widget, and the name and icon one above that. For
		// example, parent depth 10 gives 11, 12, 13 and 13.
		GetComponent<UIWidget>().depth		= nParentDepth + 1;
		m_uiName.depth						= nParentDepth + 3;
		m_uiIcon.depth						= nParentDepth + 3;
		m_uiBack.depth						= nParentDepth + 2;
	}

	public void SetEvlStone(JRewardEvlStone jInfo)
	{
		if(null == jInfo)
			return;

		JAttrStone jData = new JAttrStone(jInfo.m_eAttr);
		if(null == jData)
			return;

		if(null != m_uiIcon)
			m_uiIcon.spriteName				= jData.spriteName;

		if(null != m_uiName)
			m_uiName.text					= jData.text;
	}
}
