/*
 * Fills a loading-tip panel once at Start. It sets the guide face texture, picks a random tip, and
 * shows the tip's prefab, its localized text or both, hiding whichever part the tip leaves empty.
 */
using UnityEngine;
using JDefine;

public class PopupWaitingTips : MonoBehaviour
{
    UIPanel m_uiTipPrefab;

    UILabel m_uiTipText;

    UITexture m_uiFace;


    void Awake()
    {
        m_uiTipPrefab = Any.GetChild<UIPanel>(transform, "TipsPrefab");

        m_uiTipText = Any.GetChild<UILabel>(transform, "TipsText");

        m_uiFace = Any.GetChild<UITexture>(transform, "TipsGuide");
    }

    // Use this for initialization
    public void Start ()
    {
        m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex("tutorialguide");

        JDict.JDictTipInfo jTip = JData.GetRandomTip();
        if (jTip == null)
            return;

        // An ID of "-1" is treated like an empty one, so the holder is hidden.
        if (!string.IsNullOrEmpty(jTip.m_strPrefabID) && jTip.m_strPrefabID != "-1")
        {
            m_uiTipPrefab.gameObject.SetActive(true);

            GameObject objTip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetTip(jTip.m_strPrefabID));
            // The holder stays active even if instantiation yields nothing.
            if (objTip)
            {
                objTip.transform.parent = m_uiTipPrefab.transform;
                objTip.transform.localPosition = Vector3.zero;
                objTip.transform.localScale = Vector3.one;
            }
        }
        else
        {
            m_uiTipPrefab.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(jTip.m_strTipText) && jTip.m_strTipText != "-1")
        {
            m_uiTipText.gameObject.SetActive(true);
            m_uiTipText.text = Strings.GetSTR(jTip.m_strTipText);
        }
        else
        {
            m_uiTipText.gameObject.SetActive(false);
        }
    }

}
