/*
 * Provides a single component instance, created with its own GameObject the first time Obj is
 * read.
 */
using UnityEngine;

class JSkInAppPurchase : MonoBehaviour 
{
	static JSkInAppPurchase m_jInstance = null;
	static public JSkInAppPurchase Obj
	{
		get{
			if(m_jInstance == null)
			{
				GameObject loObj = new GameObject("JSkInAppPurchase");
				m_jInstance = loObj.AddComponent<JSkInAppPurchase>();
			}

			return m_jInstance;
		}
	}


}
