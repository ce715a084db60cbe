/*
 * A unit help popup that shows one topic panel at a time inside a scroll view. Awake registers the
 * page in Info.puHelpsUnit and maps each EMode to a named child of the scroll view. Setting the
 * category property picks a panel by keyword, shows it, hides the rest and resets the scroll
 * position. The section property recognizes only "unit", and setting it changes nothing.
 */
using UnityEngine;

public class PopupHelpsUnit : GUIPage
{
    /// <summary>
    /// Each value indexes categoryList, and eMax is the array's length.
    /// </summary>
    private enum EMode
    {
        ModeInfo,
        ModeParty,
        ModeLevelup,
        ModeUpgrade,
        ModeEvoltion,
        ModeOverlimit,
        ModeDecompose,
        ModeReincarnation,
        ModeSell,
        ModeSpecial,
        eMax
    }

    Transform[]  categoryList;
    UIScrollView  uiScrollView;

    public string category { set { ChangeCategory(value); } }
    public string section { set { ChangeSection(value); } }

    void Awake()
    {
        Info.puHelpsUnit = this;

        categoryList = new Transform[(int)EMode.eMax];

        Transform mainTrans     = transform.FindChild("Contents");
        Transform panelGroup    = mainTrans.FindChild("Group");
        Transform dragPanel     = panelGroup.FindChild("DraggablePanel");
        uiScrollView = Any.GetChild<UIScrollView>(dragPanel, "UIDraggablePanel");

        // The slots follow EMode order, so the child names here and the keywords in ChangeCategory
        // have to stay in step with the enum.
        categoryList[(int)EMode.ModeInfo]       = uiScrollView.transform.FindChild("Unit_Info");
        categoryList[(int)EMode.ModeParty]      = uiScrollView.transform.FindChild("Unit_Party");
        categoryList[(int)EMode.ModeLevelup]    = uiScrollView.transform.FindChild("Unit_Levelup");
        categoryList[(int)EMode.ModeUpgrade]    = uiScrollView.transform.FindChild("Unit_Upgrade");
        categoryList[(int)EMode.ModeEvoltion]   = uiScrollView.transform.FindChild("Unit_Evolution");
        categoryList[(int)EMode.ModeOverlimit]  = uiScrollView.transform.FindChild("Unit_Overlimit");
        categoryList[(int)EMode.ModeDecompose]  = uiScrollView.transform.FindChild("Unit_Decompose");
        categoryList[(int)EMode.ModeReincarnation]= uiScrollView.transform.FindChild("Unit_Reincarnation");
        categoryList[(int)EMode.ModeSell]       = uiScrollView.transform.FindChild("Unit_Sell");
        categoryList[(int)EMode.ModeSpecial]    = uiScrollView.transform.FindChild("Unit_Special");
    }

    private void SetCategory(EMode eMode)
    {
        // Exactly one panel ends up active. The scroll view is then returned to its reset
        // position, so the newly shown panel does not keep the previous panel's scroll offset.
        for (int i = 0; i < (int)EMode.eMax; ++i)
        {
            if (i == (int)eMode)
                categoryList[i].gameObject.SetActive(true);
            else
                categoryList[i].gameObject.SetActive(false);
        }

        uiScrollView.ResetPosition();
    }

    private void ChangeCategory(string strCategory)
    {
        switch (strCategory)
        {
            case "info":        SetCategory(EMode.ModeInfo); break;
            case "party":       SetCategory(EMode.ModeParty ); break;
            case "levelup":     SetCategory(EMode.ModeLevelup ); break;
            case "upgrade":     SetCategory(EMode.ModeUpgrade ); break;
            case "evolution":   SetCategory(EMode.ModeEvoltion ); break;
            case "overlimit":   SetCategory(EMode.ModeOverlimit ); break;
            case "decompose":   SetCategory(EMode.ModeDecompose ); break;
            case "reincarnation": SetCategory(EMode.ModeReincarnation); break;
            case "sell":        SetCategory(EMode.ModeSell ); break;
            case "special":     SetCategory(EMode.ModeSpecial ); break;
            // An unknown keyword only logs a warning and leaves the current panel showing.
            default:
                Debug.LogWarning("Invalid Cateogry! " + strCategory);
                break;
        }
    }

    private void ChangeSection(string strSection)
    {
        switch (strSection)
        {
            // "unit" is accepted but does nothing; any other value logs a warning.
            case "unit":
                break;
            default:
                Debug.LogWarning("Invalid Section! " + strSection);
                break;
        }
    }
}
