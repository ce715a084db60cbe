/*
 * Shows the unit picked by Info.fragmentSelectUnitID for confirmation: its name, face, grade,
 * class and attribute, read from the unit table. The YES button's event key depends on the
 * selector popup. Awake only looks up child widgets; OnFocus fills them each time the popup gains
 * focus.
 */
using UnityEngine;

public class PopupUnitSelectorConfirm : GUIPageTiny
{
    Transform m_trUnitInfo;
    UILabel m_uiName;
    UITexture m_uiFace;
    UISprite m_uiFaceBg;
    GUIGradeSprite m_uiGrade;
    UITexture m_uiClassIcon;
    UILabel m_uiClassName;
    UILabel m_uiAttrName;
    UISprite m_uiAttrIcon;
    UIButtonMessage m_uiBtnYES;

    public void Awake()
    {
        m_trUnitInfo = transform.FindChild("unitInfo");
        m_uiName = Any.GetChild<UILabel>(m_trUnitInfo, "unitName");
        var itFrame = m_trUnitInfo.FindChild("frame");
        m_uiFace = Any.GetChild<UITexture>(itFrame, "face");
        m_uiFaceBg = Any.GetChild<UISprite>(itFrame, "background");
        m_uiGrade = Any.GetChild<GUIGradeSprite>(m_trUnitInfo, "grade");
        m_uiClassName = Any.GetChild<UILabel>(m_trUnitInfo, "classname");
        m_uiClassIcon = Any.GetChild<UITexture>(m_uiClassName.transform, "icon");
        m_uiAttrName = Any.GetChild<UILabel>(m_trUnitInfo, "attrname");
        m_uiAttrIcon = Any.GetChild<UISprite>(m_uiAttrName.transform, "icon");

        m_uiBtnYES = Any.GetChild<UIButtonMessage>(transform, "btnYES");
    }

    public override void OnFocus()
    {
        base.OnFocus();

        var dict = JData.GetUnitInfo(Info.fragmentSelectUnitID);

        // With no table entry, the whole unit info block is hidden and nothing else is filled.
        m_trUnitInfo.gameObject.SetActive(dict != null);

        if (dict == null)
        {
            return;
        }

        m_uiName.text = dict.m_strName;

        // The attribute value indexes several Stat tables for the face background, icon and
        // colored name. The class value indexes the class tables the same way.
        int attrIdx = (int)dict.m_eAttribute;
        // A new material is created on each focus and given the face texture directly.
        m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(dict.m_strIcon);
        m_uiFace.material.mainTexture = m_uiFace.mainTexture;
        m_uiFaceBg.spriteName = "Base" + Stat.colInitialUpper[attrIdx];
        m_uiGrade.SetSize(50, 50);
        m_uiGrade.SetGrade(dict.m_byGrade,false);

        string classIntial = Stat.classIntial[(int)dict.m_eClass];
        m_uiClassIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClassTiny" + classIntial);
        m_uiClassName.text = Strings.GetSTR(Stat.codeClassName[(int)dict.m_eClass]);

        string attrIcon = "ELM_" + Stat.colFull[(int)dict.m_eAttribute];
        m_uiAttrIcon.spriteName = attrIcon.ToUpper();
        // "[-]" closes the color tag opened by the Stat.colColor prefix.
        m_uiAttrName.text = Stat.colColor[attrIdx] + Strings.GetSTR(Stat.codeAttr[attrIdx]) + "[-]";

		string eventKey = string.Empty;
		// If no selector page is registered, or it has been destroyed, the event key stays empty.
		if( Info.puUnitSelector )
		{
			// isPostReceive on the selector decides which of the two event keys the YES button
			// sends.
			if( Info.puUnitSelector.isPostReceive )
			{
				eventKey = "post_unit_select";
			}
			else
			{
				eventKey = "use_fragment_unit_select";
			}
		}

        m_uiBtnYES.SetEventKey(eventKey);
    }
}
