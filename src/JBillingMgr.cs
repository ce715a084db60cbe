/*
 * Runs a purchase from product choice to server confirmation. SetPurchaseID picks the game product
 * and whether it is a daily package. StartPurchase checks readiness and the publish-service flag,
 * maps the product to a billing ID and a price, and hands them to the JBillObj. The billing object
 * later calls OnPurchased, which maps the billing ID back, fills the MATBinding.m_cLastMATItem
 * fields and sends one of two finish requests. Init must run first, since only Init fills the
 * product map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MATSDK;

internal class JBillingMgr : MonoBehaviour
{
    /// <summary>
    /// Runs when AddComponent in Obj builds the component; the billing object is always a
    /// JAnBilling.
    /// </summary>
    private JBillingMgr()
    {
        m_strPlatformID = BundleHelper.GetPlatformID();
        m_jBill = new JAnBilling();
    }

    public static JBillingMgr Obj
    {
        get
        {
            if (m_jInstance == null)
            {
                m_jInstance = new GameObject("JBillingMgr").AddComponent<JBillingMgr>();
            }
            return m_jInstance;
        }
    }

    private static bool created = false;

    void Awake()
    {
        // Any later copy is destroyed, and the first copy is kept across scene loads.
        if (created)
        {
            Destroy(this.gameObject);
            return;
        }

        created = true;
        DontDestroyOnLoad(this.gameObject);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void Init()
    {
        if (m_jBill == null)
            return;

        // Fills m_dictProduct, which maps game product ID to billing product ID;
        // GetBillingProductID and OnPurchased read it.
        JData.Shop.GetBillingData(m_strPlatformID, out m_dictProduct);
        m_jBill.Init(this, m_dictProduct);
    }

    public bool IsInit()
    {
        if (m_jBill == null)
            return false;

        return m_jBill.IsInit();
    }

    public void GetBillingProductID(string strProductID, out string strBillingProductID, out float fValue)
    {
        fValue = 0f;
        // A missing product leaves strBillingProductID null and fValue 0. A product that has a
        // billing ID but no price entry returns that ID with 0, and StartPurchase rejects both
        // cases.
        if (m_dictProduct.TryGetValue(strProductID, out strBillingProductID) == false)
            return;

        if (JData.Shop.m_dictBillingPrice.TryGetValue(strProductID, out fValue) == false)
            return;
    }

    public void SetPurchaseID(string strPurID, bool bDailyPackage)
    {
        m_strPurchingProductID = strPurID;
        m_bDailyPackage = bDailyPackage;
    }

    public bool StartPurchase(string strAuthID)
    {
        if (m_jBill == null)
            return false;

        if (m_jBill.IsInit() == false)
        {
            Debug.LogError("StartPurchase Error : Not Init");
            return false;
        }

        // Goes on only when the activity's publish-service flag equals Info._IsPubService.
        if (WeldatoLoginSystem.Obj.CheckPubService() == false)
        {
            Debug.LogError("CheckPubService : fail - " + Info._IsPubService);
            return false;
        }

        float fValue = 0f;
        string strBillingProductID = string.Empty;
        GetBillingProductID(m_strPurchingProductID, out strBillingProductID, out fValue);

        if (string.IsNullOrEmpty(strBillingProductID) || fValue <= 0f)
            return false;

        // True only means the request was handed over; the result comes later through OnPurchased.
        m_jBill.Purchase(strBillingProductID, strAuthID, fValue);

        return true;
    }

    void OnWeldatoBillingChecker(string strResult)
    {
    }

    public void OnPurchased(bool bSuccess, string strBillingProductID, string strAppID, string strReceipt, string strSign, string strAuthID, string strOrderID, string strPlay_PurchaseTime, string strPlay_PurchaseState)
    {
        m_strLastOrderID = strOrderID;

        if(!bSuccess)
        {
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0339"));
            return;
        }

        string strKey = string.Empty;
        // This is a reverse lookup by value, and the first matching key wins.
        foreach(var dict in m_dictProduct)
        {
            if(dict.Value == strBillingProductID)
            {
                strKey = dict.Key;
                break;
            }
        }

        if (strKey.Length <= 0)
        {
            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0340", "4"));
            return;
        }

        m_strLastPurBillingProductID = strKey;

        MATBinding.m_cLastMATItem.attribute2 = strReceipt;  // 영수증
        MATBinding.m_cLastMATItem.attribute3 = strSign;     // 영수증 보안코드 
        MATBinding.m_cLastMATItem.unitPrice = 0; // 가격
        MATBinding.m_cLastMATItem.name = m_strLastPurBillingProductID;

        // The price is looked up by the game product key; without an entry, unitPrice and revenue
        // stay 0.
        float fPurchasePrice = 0f;
        if(JData.Shop.m_dictBillingPrice.TryGetValue(m_strLastPurBillingProductID, out fPurchasePrice) == true)
        {
            MATBinding.m_cLastMATItem.unitPrice = fPurchasePrice;
            Debug.Log("MATSDK - Price : " + fPurchasePrice);
        }
        else
        {
            Debug.Log("MATSDK - Price fail ");
        }

        MATBinding.m_cLastMATItem.quantity = 1;
        MATBinding.m_cLastMATItem.revenue = MATBinding.m_cLastMATItem.unitPrice;
        MATBinding.m_cLastMATItem.attribute1 = m_strLastOrderID;

        // m_bDailyPackage from the last SetPurchaseID call picks the request. Convert.ToInt32
        // throws if the auth ID is not an integer string.
        if (m_bDailyPackage)
        {
            JNetSys.JNetClient.Obj.DailyCubicPackageBuyFinish_REQ(m_strLastPurBillingProductID, Convert.ToInt32(strAuthID), m_strLastOrderID, strReceipt, strSign, strPlay_PurchaseTime, strPlay_PurchaseState, strAppID);
        }
        else
        {
            JNetSys.JNetClient.Obj.CubicChargeFinish_REQ(m_strLastPurBillingProductID, Convert.ToInt32(strAuthID), m_strLastOrderID, strReceipt, strSign, strPlay_PurchaseTime, strPlay_PurchaseState, strAppID);
        }

        // Cleared only on this path; the early returns leave the last order ID in place.
        m_strLastOrderID = string.Empty;
    }

    

    private static JBillingMgr m_jInstance = null;

    private JBillObj m_jBill;

    public string m_strPlatformID = string.Empty;
    private string m_strPurchingProductID = string.Empty;
    private string m_strLastPurBillingProductID = string.Empty;
    private string m_strLastOrderID = string.Empty;

    private Dictionary<string, string> m_dictProduct;
    private Dictionary<string, int> m_dictBillingPrice;

    bool m_bDailyPackage;
    AndroidJavaObject mActivity = null;
}
