/*
 * Exposes one lazily created component instance through the static Obj property.
 */
using UnityEngine;

class JNaverIAP : MonoBehaviour 
{
	static JNaverIAP m_jInstance = null;
    static public JNaverIAP Obj
	{
		get{
			// A destroyed instance also compares equal to null here, so reading Obj creates a new
			// one.
			if(m_jInstance == null)
			{
				GameObject loObj = new GameObject("JNaverIAP");
				m_jInstance = loObj.AddComponent<JNaverIAP>();
			}
				
			return m_jInstance;
		}
	}
}
