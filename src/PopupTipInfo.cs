/*
 * Shows a tip made of a prefab placed in the TipsPrefab panel, a text label, and a guide texture
 * loaded in Awake.
 */
using UnityEngine;

public class PopupTipInfo : GUIPage {
    UIPanel m_uiTipPrefab;
    UILabel m_uiTipText;
    UITexture m_uiFace;
    
    GameObject m_objPrefab;

    void Awake()
    {
        Info.puTipInfo = this;

        m_uiTipPrefab = Any.GetChild<UIPanel>(transform, "TipsPrefab");
        m_uiTipText = Any.GetChild<UILabel>(transform, "TipsText");
        m_uiFace = Any.GetChild<UITexture>(transform, "TipsGuide");
        m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex("tutorialguide");
    }

    /// <summary>
    /// Setting a tip name destroys any prefab from an earlier tip, then creates the new one under
    /// the panel at zero offset and unit scale. If nothing is created, no prefab is shown.
    /// </summary>
    public string tipPrefab
    {
        set {
            if (m_objPrefab != null)
            {
                Object.Destroy(m_objPrefab);
            }

            m_objPrefab = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetTip(value));
            if (m_objPrefab)
            {
                m_objPrefab.transform.parent = m_uiTipPrefab.transform;
                m_objPrefab.transform.localPosition = Vector3.zero;
                m_objPrefab.transform.localScale = Vector3.one;
            }
        }
    }

    public string tipText
    {
        set {
            m_uiTipText.text = value;
        }
    }
}
