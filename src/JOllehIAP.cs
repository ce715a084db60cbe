/*
 * Obj builds a host GameObject with this component on first access and then keeps returning it.
 */
using UnityEngine;

class JOllehIAP : MonoBehaviour 
{
	static JOllehIAP m_jInstance = null;
	static public JOllehIAP Obj
	{
		get{
			if(m_jInstance == null)
			{
				GameObject loObj = new GameObject("JOllehIAP");
				m_jInstance = loObj.AddComponent<JOllehIAP>();
			}

			return m_jInstance;
		}
	}
}
