/*
 * Places an overlay that blocks a target button until the account level reaches m_nMinLv. Awake
 * draws it ten depth steps above the target and puts the level into the button's message values.
 * CheckUnlock, which Start runs and which can be called again, either re-enables the target and
 * hides the lock, or disables the target and fits this BoxCollider over it.
 */
using UnityEngine;

public class GUILocker : MonoBehaviour 
{
	public int              m_nMinLv = -1;
	public UIButtonMessage  m_uiTarget;
	private UIWidget        m_uiWidget;
	private UIButtonMessage m_uiBtnLock;
	
	public void Awake()
	{
		m_uiWidget = GetComponent<UIWidget>();
		if(m_uiTarget != null)
		{
			UIWidget target = m_uiTarget.GetComponent<UIWidget>();
			if(target != null)
			{
				m_uiWidget.depth = target.depth + 10;
			}
		}

		m_uiBtnLock = transform.GetComponent<UIButtonMessage>();
		m_uiBtnLock.vals = new float[1];
		m_uiBtnLock.vals[0] = m_nMinLv;
	}

	public void Start()
	{
		CheckUnlock();
	}
		
	public void CheckUnlock()
	{
		if (m_nMinLv <= Info.accountLv) 
		{
			if(m_uiTarget) m_uiTarget.collider.enabled = true;
			gameObject.SetActive(false);
		} else {
			if(m_uiTarget)
			{
				m_uiTarget.collider.enabled = false;
				var uiWidget = m_uiTarget.GetComponent<UIWidget>();
				if(uiWidget)
				{
					BoxCollider collider = GetComponent<BoxCollider>();
					// The centre is the target's offset from this object, with z set to zero so
					// the collider lies flat over the target.
					Vector3 center = m_uiTarget.transform.localPosition - transform.localPosition;
					center.z = 0;
					collider.center = center;
					collider.size = new Vector3(uiWidget.width, uiWidget.height, 0);
				}
			}
		}
	}
}
