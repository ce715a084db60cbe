/*
 * Shows one costume entry, either the default look or a shop product. It marks the entry as
 * selected, owned or equipped, and sets its button to buy or change. SetDefault and SetProduct
 * fill the name, icon, product ID and costume ID, and both end in RefreshEquip. RefreshEquip
 * compares the costume ID with Info._selectedCostumeID and with the account's owned costumes. It
 * also checks the costume equipped on the unit in Info._selectedCosUnitUID, so it must be called
 * again whenever any of those change. Awake must run first, because every method uses the children
 * it caches.
 */
using JDict;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FrameCostumeSlot : Frame
{
    private string m_strProductID;

    private short m_sCostumeID;

    private UILabel uiName;

    private UITexture uiIcon;

    private UILabel uiIsEquip;

    private UISprite uiSelected;

    private UIButtonMessage uiMessage;

    private UIButtonMessage uiBtnBuy;

    private UILabel uiPrice;

    private UILabel uiChange;

    public FrameCostumeSlot()
    {
        this.m_strProductID = string.Empty;
        this.m_sCostumeID = -1;
    }

    public void Awake()
    {
        this.uiName = Any.GetChild<UILabel>(base.transform, "name");
        this.uiIcon = Any.GetChild<UITexture>(base.transform, "icon");
        this.uiIsEquip = Any.GetChild<UILabel>(base.transform, "equiped");
        this.uiSelected = Any.GetChild<UISprite>(base.transform, "selected");
        this.uiMessage = base.GetComponent<UIButtonMessage>();
        this.uiBtnBuy = Any.GetChild<UIButtonMessage>(base.transform, "btnBuy");
        this.uiPrice = Any.GetChild<UILabel>(this.uiBtnBuy.transform, "price");
        this.uiChange = Any.GetChild<UILabel>(this.uiBtnBuy.transform, "change");
    }

    /// <summary>
    /// Stacks the parts above the parent: widget +1, icon +2, name +3, the equip label's "label"
    /// backing sprite +5, the equip text +6, and the selection frame on top at +10.
    /// </summary>
    public void SetDepth(int nParentDepth)
    {
        base.GetComponent<UIWidget>().depth = nParentDepth + 1;
        this.uiIcon.depth = nParentDepth + 2;
        this.uiName.depth = nParentDepth + 3;
        this.uiIsEquip.depth = nParentDepth + 6;
        UISprite uiEquipBack = Any.GetChild<UISprite>(this.uiIsEquip.transform, "label");
        uiEquipBack.depth = nParentDepth + 5;
        this.uiSelected.depth = nParentDepth + 10;
    }

    public short GetCostumeID()
    {
        return this.m_sCostumeID;
    }

    public void SetDefault()
    {
        this.uiName.text = "Default";
        this.uiIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        this.uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex("Face_default");
        this.uiIcon.material.mainTexture = this.uiIcon.mainTexture;
        // Costume ID -1 stands for the default look, which RefreshEquip always treats as owned.
        this.m_strProductID =  "-1";
        this.m_sCostumeID =  -1;
        this.RefreshEquip();
    }

    public void SetProduct(string strProductID)
    {
         JDict.JDictShopInfo info = new JDict.JDictShopInfo();
        if (JData.ShopList.TryGetValue(strProductID, out info))
        {
            this.m_strProductID = strProductID;
            this.uiIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            this.uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(info.m_strRes);
            this.uiIcon.material.mainTexture = this.uiIcon.mainTexture;
            this.uiName.text = Strings.GetSTR(info.m_strName);
            // The shop entry's product value is taken as the costume ID after a cast to short.
            this.m_sCostumeID = (short) info.m_nProductValue;
            JDict.JDictCostumeInfo customInfo = JData.Unit.GetCostumeInfo(this.m_sCostumeID);
            // With an unknown costume ID, the product ID, icon, name and ID stay set but
            // RefreshEquip is skipped, so the buy button and markers keep their earlier state.
            if (customInfo == null)
            {
                Debug.LogError( "Invalid CostumeID!");
            }
            else
            {
               this.RefreshEquip();
            }
        }
        else
        {
            Debug.LogError( "Invalid Shop product!");
        }
    }

    public void RefreshEquip()
    {
        if (Info._selectedCostumeID == this.m_sCostumeID)
        {
            this.uiSelected.gameObject.SetActive(true);
        }
        else if (this.uiSelected.gameObject.activeSelf)
        {
            this.uiSelected.gameObject.SetActive(false);
        }
        bool bEquipped = false;
        // This writes into the message's existing value array, which must already hold at least
        // one element.
        this.uiMessage.vals[0] = this.m_sCostumeID;
        if (Info.jAccountInfo.m_listCostume.Contains(this.m_sCostumeID) || (this.m_sCostumeID == -1))
        {
            this.uiPrice.gameObject.SetActive(false);
            this.uiChange.gameObject.SetActive(true);
            short sEquippedID = -1;
            // A unit with no equip entry falls back to -1, so the default slot counts as equipped
            // for it.
            if (!Info.jAccountInfo.m_dicCostumeEquip.TryGetValue(Info._selectedCosUnitUID, out sEquippedID))
            {
                sEquippedID = -1;
            }
            if (sEquippedID == this.m_sCostumeID)
            {
                bEquipped = true;
            }
            string[] strArray = new string[1];
            float[] numArray = new float[1];
            strArray[0] = this.m_strProductID;
            numArray[0] = this.m_sCostumeID;
            // Both branches send the product ID and costume ID. Only the event key differs:
            // "costume_change" for owned costumes and the default, "costume_buy" otherwise.
            this.uiBtnBuy.SetEventKey("costume_change", strArray, numArray);
        }
        else
        {
            this.uiPrice.gameObject.SetActive(true);
            this.uiChange.gameObject.SetActive(false);
            string[] strArray2 = new string[1];
            float[] numArray2 = new float[1];
            strArray2[0] = this.m_strProductID;
            numArray2[0] = this.m_sCostumeID;
            this.uiBtnBuy.SetEventKey("costume_buy", strArray2, numArray2);
        }
        // The equipped costume's button is disabled and the "equiped" label shown; all other slots
        // keep the button enabled.
        if (bEquipped)
        {
            this.uiBtnBuy.ButtonEnable(false);
            this.uiIsEquip.gameObject.SetActive(true);
        }
        else
        {
            this.uiBtnBuy.ButtonEnable(true);
            this.uiIsEquip.gameObject.SetActive(false);
        }
    }
}
