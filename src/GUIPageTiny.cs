/// <summary>
/// Small dialog popup (message boxes, confirmations). While one is on top, GUIPageMgr holds a
/// running tutorial back unless the dialog is marked as a tutorial popup.
/// </summary>
public class GUIPageTiny : GUIPage
{
}
