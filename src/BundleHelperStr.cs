/*
 * Keeps one shared string table. The first instance to wake builds a StringsMono from its text
 * assets and sets bInit, and later duplicates destroy themselves. Other code waits for bInit
 * before it calls the static GetSTR lookups.
 */
using UnityEngine;

public class BundleHelperStr : MonoBehaviour {

    static 	 Strings _instance = null;
    static bool bCreated = false;
    public static bool bInit   = false;

    public static StringsMono m_strData;
    public TextAsset[] taList;
    
    public void Awake() {
        if (bCreated) {
            Destroy(gameObject);
            return;
        }

        bCreated = true;

        Init();
    }

    public void Init() {
        if (bInit)
            return;

        bInit       = true;
        
        m_strData   = new StringsMono();
        m_strData.taList    = taList;
        m_strData.Init();
    }

    public static string GetSTR(string key) {
        return m_strData.GetSTR(key);
    }

    public static string GetSTR(string key, string param) {
        // Puts param in place of every "_1_" marker in the looked-up text.
        return m_strData.GetSTR(key).Replace("_1_", param);
    }

    public static string GetStory(string key) {
        // Returns the looked-up text with all newline characters removed.
        return m_strData.GetSTR(key).Replace("\n", string.Empty);
    }

    public static Strings single 
	{
        get { 
            // Searches the scene for a Strings object once and caches it; if none is found, it
            // logs an error and returns null.
            if(!_instance)  { 
                _instance = FindObjectOfType(typeof(Strings)) as Strings;

                if (!_instance) {
					Debug.LogError("Can not found object 'Strings unity'");
					return null;
				}
            }

            return _instance; 
        }
    }
}
