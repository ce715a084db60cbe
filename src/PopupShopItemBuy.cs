/*
 * Shows the items queued in Info.m_qItemShowMsgBox one at a time, each with grade, name,
 * description and an item slot. Each focus or escape press dequeues the next item; when the queue
 * is already empty, the popup closes instead. Awake builds the slot once under Info/Slot, with
 * equipping and its collider turned off.
 */
using UnityEngine;
using JDict;
using JClass;

public class PopupShopItemBuy : GUIPageTiny {
    UILabel m_uiConfirm;
    UILabel m_uiRemain;

    GUIGradeSprite m_uiGrade;
    UILabel m_uiItemName;

    UILabel m_uiInfo;

    FrameItemSlot frmItemSlot;
    
    public void Awake()
    {
        Info.puShopItemBuy = this;

        m_uiRemain = Any.GetChild<UILabel>(transform, "Remain");
        Transform trBtnConfirm = transform.FindChild("btnConfirm");
        m_uiConfirm = Any.GetChild<UILabel>(trBtnConfirm, "Label");

        Transform trTitle = transform.FindChild("Title");
        m_uiItemName = Any.GetChild<UILabel>(trTitle, "Name");
        m_uiGrade = Any.GetChild<GUIGradeSprite>(trTitle, "grade");

        Transform trInfo = transform.FindChild("Info");
        m_uiInfo = Any.GetChild<UILabel>(trInfo, "Effect");

        Transform trTowerSlot = trInfo.FindChild("Slot");
        GameObject obj = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));
        obj.transform.parent = trTowerSlot;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        frmItemSlot = obj.GetComponent<FrameItemSlot>();
        frmItemSlot.DisableEquip();

        frmItemSlot.m_bIsInven = false;
        frmItemSlot.m_bColliderOff = true;
    }

    public override void OnFocus() { base.OnFocus();

        ShowNextItem();
    }

    public override void OnEscapeKey()
    {
        ShowNextItem();
    }

    /// <summary>
    /// The texts follow the queue size after the dequeue. The last item gets UI0391 and UI0009;
    /// otherwise UI0390 shows the remaining count with UI0389. For example, three queued items show
    /// a remaining count of 2, then 1, then the last-item texts.
    /// </summary>
    public void ShowNextItem()
    {
        if (Info.m_qItemShowMsgBox.Count == 0)
        {
            SceneSys.JPage.obj.ClosePopup();
            return;
        }

        JItemInfo jDropItem = Info.m_qItemShowMsgBox.Dequeue();

        if (Info.m_qItemShowMsgBox.Count == 0)
        {
            m_uiRemain.text = Strings.GetSTR("UI0391");
            m_uiConfirm.text = Strings.GetSTR("UI0009");
        }
        else
        {
            m_uiRemain.text = Strings.GetSTR("UI0390", Info.m_qItemShowMsgBox.Count.ToString());
            m_uiConfirm.text = Strings.GetSTR("UI0389");
        }
        
        JDictItemInfo jDictItemData = JData.Item.GetItemInfo((short)jDropItem.m_sItemID);
        if (jDictItemData != null)
        {
            ContainerSys.SoundContainer.single.Play("equip");
            
            // Grade
            m_uiGrade.SetGrade(jDictItemData.m_byGrade);

            string strUpgLv = string.Empty;
            // An upgraded item's name gets a prefix such as "+3 ".
            if (jDropItem.m_byUpgLv > 0)
            {
                strUpgLv = "+" + jDropItem.m_byUpgLv + " ";
            }

            // Item Name Text                        
            m_uiItemName.text = strUpgLv + jDictItemData.m_strName;

            // Info
            m_uiInfo.text = JData.GetItemDesc(jDropItem);		

            frmItemSlot.SetItem( jDropItem.m_nItemUID );


            EffectSys.EffGUICreator creator = frmItemSlot.GetComponent<EffectSys.EffGUICreator>();
            if (creator)
            {                
                // Sets clickenter as the effect and turns the creator off and on again for each
                // shown item.
                creator.eff_name = "clickenter";
                creator.enabled = false;
                creator.enabled = true;
            }
        }
        else
        {
            // For an unknown item ID, the error is logged and the name, grade and slot keep the
            // previous item, while the remaining texts are already updated.
            Debug.LogError("Invalid Item! " + jDropItem.m_sItemID + " UID: " + jDropItem.m_nItemUID);
        }
    }
}
