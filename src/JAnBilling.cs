/*
 * Turns store billing results into the nine-argument JBillingMgr.OnPurchased call. For Android,
 * Init registers products and listeners and loads the store. The setup-finished event then
 * requests product details, and IsInit turns true only when that request succeeds. A purchase
 * leaves through Purchase and returns through OnPlay_ProductPurchased, which consumes the item and
 * forwards its fields. The OnOlleh, OnNaver and OnSK methods map other stores' results the same
 * way. JIOSBilling fills the same JBillObj contract.
 */
using System.Collections.Generic;
using UnityEngine;

internal class JAnBilling : JBillObj
{
    /// <summary>
    /// Init passes this value through UtilSys.JUtil.DecryptString before loadStore receives it.
    /// </summary>
    private const string m_strPlayStorePubKey = "PLAY_STORE_PUBLIC_KEY_PLACEHOLDER";

    public override bool IsInit()
    {
        // Stays false until OnPlay_RetriveProductsFinised sees a successful result; a failed setup
        // or retrieval leaves it false, and this class never tries again.
        return m_bInit;
    }

    public override void Init(JBillingMgr parent, Dictionary<string, string> dictProduct)
    {
        m_parent = parent;

        // Only the values, the billing product IDs, are registered; the keys are the game's own
        // product IDs, which JBillingMgr maps back in OnPurchased.
        foreach (KeyValuePair<string, string> pair in dictProduct)
        {
            AndroidInAppPurchaseManager.instance.addProduct(pair.Value);
        }

        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnPlay_ProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnPlay_ProductConsumed);

        // This listener must exist before loadStore, because loadStore starts the connection whose
        // result arrives as this event.
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnPlay_BillingConnected);
        AndroidInAppPurchaseManager.instance.loadStore(UtilSys.JUtil.DecryptString(m_strPlayStorePubKey));
    }

    public override void Purchase(string strBillingProductID, string strAuthNum, float fPrice)
    {
        // The outcome arrives later through OnPlay_ProductPurchased, not from this call.
        AndroidInAppPurchaseManager.instance.purchase(strBillingProductID, strAuthNum); // 게임 구입ID, 인증 ID
    }

    public void OnOlleh_Purchased(bool bSuccess, string strAuthNum, string strReceipt, string strSigndata, string strBillingProductID)
    {
        if (m_parent == null)
        {
            Debug.LogError("OnOlleh_Purchased Error : parent null ");
            return;
        }

        // Argument order is: success, billing product ID, app ID, receipt, signature, auth ID,
        // order ID, purchase time, purchase state. Here the order ID is fixed to "-".
        m_parent.OnPurchased(bSuccess, strBillingProductID, string.Empty, strReceipt, strSigndata, strAuthNum, "-", string.Empty, string.Empty);     
    }

    public void OnNaver_Purchased(bool bSuccess, string strReceipt, string strSigndata, string strBillingProductID)
    {
        if (m_parent == null)
        {
            Debug.LogError("OnNaver_Purchased Error : parent null ");
            return;
        }

        m_parent.OnPurchased(bSuccess, strBillingProductID, string.Empty, strReceipt, strSigndata, string.Empty, "-", string.Empty, string.Empty);
    }
    #region SK
    public void OnSK_Purchased(bool bSuccess, string strProductID, string strTxID, string strReceipt, string strAuthID)
    {
        if (m_parent == null)
        {
            Debug.LogError("OnSK_Purchased Error : parent null ");
            return;
        }

        // The transaction ID goes in the signature slot, and a fixed app ID string fills the app
        // ID slot.
        m_parent.OnPurchased(bSuccess, strProductID, "STORE_APP_ID_PLACEHOLDER", strReceipt, strTxID, strAuthID, "-", string.Empty, string.Empty);
    }
    #endregion

    // Play MARKET
    void OnPlay_ProductPurchased(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        Debug.Log("Purchased Responce start ");
        if (m_parent == null)
        {
            Debug.LogError("OnPlay_ProductPurchased Error : parent null ");
            return;
        }

        // The SKU is consumed before the manager is told, so the consumable can be bought again.
        // developerPayload goes in the auth ID slot, which JBillingMgr parses as an integer.
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
            m_parent.OnPurchased(result.isSuccess, result.purchase.SKU, result.purchase.packageName, result.purchase.originalJson, result.purchase.signature, result.purchase.developerPayload,
                result.purchase.orderId, result.purchase.time.ToString(), result.purchase.state.ToString());
            Debug.Log("Purchased Responce : " + result.response + " " + result.message);
        }
        else
        {
            // JBillingMgr shows its failure message and returns before it reads any of these empty
            // strings.
            m_parent.OnPurchased(result.isSuccess,string.Empty, string.Empty, string.Empty, string.Empty,string.Empty, string.Empty,string.Empty,string.Empty);
            Debug.Log("Purchased Responce : " + result.isSuccess);
        }
    }

    void OnPlay_ProductConsumed(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        if (result.isSuccess)
        {
        }

        Debug.Log("Cousume Responce: " + result.response + " " + result.message);
    }


    void OnPlay_BillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        // The listener removes itself so the setup result is handled once; the product-details
        // listener is added only on success.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnPlay_BillingConnected);
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnPlay_RetriveProductsFinised);
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private void OnPlay_RetriveProductsFinised(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnPlay_RetriveProductsFinised);

        if (result.isSuccess)
        {
            Debug.Log("Success Billing init complete inventory contains: " + AndroidInAppPurchaseManager.instance.inventory.purchases.Count + " products");
            // Only the first owned purchase is consumed here; any others in the inventory are left
            // as they are.
            if(AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0)
            {
                AndroidInAppPurchaseManager.instance.consume(AndroidInAppPurchaseManager.instance.inventory.purchases[0].SKU);
            }

            // StartPurchase refuses to buy until this line has run.
            m_bInit = true;
        }
        else
        {
            Debug.Log("Connection Responce " + result.response.ToString() + " " + result.message);
        }

        Debug.Log("Connection Responce: " + result.response + " " + result.message);
    }

    

    private bool m_bInit;
    private JBillingMgr m_parent;
}

internal class JIOSBilling : JBillObj
{
    public override bool IsInit()
    {
        if (m_bInit == false)
            return false;

        return false;
    }

    public override void Init(JBillingMgr parent, Dictionary<string, string> dictProduct)
    {
        m_parent = parent;
        List<string> dicKey = new List<string>();
        foreach (KeyValuePair<string, string> pair in dictProduct)
        {
            dicKey.Add(pair.Value);
        }
    }

    public override void Purchase(string strBillingProductID, string strAuthNum, float fPrice)
    {
        m_strLastAuthNum = strAuthNum;
    }


    private bool m_bInit;
    private JBillingMgr m_parent;
    private string m_strLastAuthNum = "-";
}
