/*
 * Base for GUI frames. Start calls Refresh with objInfo once and, if useTopLayer is set, claims
 * the top layer. Later enables and disables claim and release it again.
 */
using UnityEngine;

public class Frame : MonoBehaviour
{
	[HideInInspector]
	public GameObject objInfo;
    public bool useTopLayer = false;

    private bool started = false;
	//----------------------------------------------

	public virtual void Start() { Refresh(objInfo); started = true; if (useTopLayer) GUIMgr.single.UseTopLayer(true); }
    void OnEnable() { if (!started) return; if (useTopLayer) GUIMgr.single.UseTopLayer(true); }
    void OnDisable() { if (useTopLayer) GUIMgr.single.UseTopLayer(false); }
	public virtual void Refresh(GameObject obj) { }
}
