// Stand-in for the Google Play in-app billing plugin (AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate, GoogleProductInventory, CEvent). The store connects, but it takes no
// payment: every purchase ends in a failed "on_product_purchased" result. Only a test may set
// AllowTestPurchase to make purchases succeed. Results are dispatched on a later frame, as the
// native store does. The store key passed to loadStore is not read.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CEvent
{
	public CEvent(object data)
	{
		this.data = data;
	}

	public object data { get; private set; }
}

public class GooglePurchaseTemplate
{
	public string orderId;
	public string packageName;
	public string SKU;
	public string developerPayload;
	public string signature;
	public string originalJson;
	public long time;
	public GooglePurchaseState state;
}

public class GoogleProductInventory
{
	public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
	public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public int response { get; private set; }
	public string message { get; private set; }
	public GooglePurchaseTemplate purchase { get; private set; }
	public bool isSuccess { get { return response == BILLING_RESPONSE_RESULT_OK; } }
}

public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager();

	/// <summary>
	/// Set only by tests: while true, purchase succeeds (an unsigned test purchase). Game code never sets it.
	/// </summary>
	public static bool AllowTestPurchase = false;

	private readonly List<string> m_listProduct = new List<string>();
	private readonly Dictionary<string, List<Action<CEvent>>> m_dictListener = new Dictionary<string, List<Action<CEvent>>>();
	private bool m_bConnected;
	private int m_nOrderSeq;

	public readonly GoogleProductInventory inventory = new GoogleProductInventory();

	public void addProduct(string SKU)
	{
		if (!m_listProduct.Contains(SKU))
			m_listProduct.Add(SKU);
	}

	public void addEventListener(string eventName, Action<CEvent> handler)
	{
		List<Action<CEvent>> list;
		if (!m_dictListener.TryGetValue(eventName, out list))
			m_dictListener[eventName] = list = new List<Action<CEvent>>();
		list.Add(handler);
	}

	public void removeEventListener(string eventName, Action<CEvent> handler)
	{
		List<Action<CEvent>> list;
		if (m_dictListener.TryGetValue(eventName, out list))
			list.Remove(handler);
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		m_bConnected = true;
		Dispatch("on_billing_setup_finished", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Setup successful.", null));
	}

	public void retrieveProducDetails()
	{
		if (m_bConnected)
			Dispatch("on_retrieve_produc_finished", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, m_listProduct.Count + " products", null));
		else
			Dispatch("on_retrieve_produc_finished", Unavailable("store not loaded"));
	}

	public void purchase(string SKU, string developerPayload)
	{
		Debug.Log("Billing purchase " + SKU);
		if (!m_bConnected || !m_listProduct.Contains(SKU))
		{
			Dispatch("on_product_purchased", Unavailable("unknown product " + SKU));
			return;
		}
		if (!AllowTestPurchase)
		{
			Dispatch("on_product_purchased", Unavailable("no payment taken by the stand-in store"));
			return;
		}

		GooglePurchaseTemplate pur = new GooglePurchaseTemplate();
		pur.orderId = "TEST." + (++m_nOrderSeq);
		pur.packageName = string.Empty;
		pur.SKU = SKU;
		pur.developerPayload = developerPayload;
		pur.signature = string.Empty;
		pur.time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		pur.state = GooglePurchaseState.PURCHASED;
		JsonData json = new JsonData();
		json["orderId"] = pur.orderId;
		json["productId"] = pur.SKU;
		json["purchaseTime"] = pur.time;
		json["purchaseState"] = (int)pur.state;
		json["developerPayload"] = pur.developerPayload;
		pur.originalJson = json.ToJson();
		inventory.purchases.Add(pur);
		Dispatch("on_product_purchased", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Purchase successful.", pur));
	}

	public void consume(string SKU)
	{
		GooglePurchaseTemplate pur = inventory.purchases.Find(p => p.SKU == SKU);
		if (pur == null)
		{
			Dispatch("on_product_consumed", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "not owned " + SKU, null));
			return;
		}
		inventory.purchases.Remove(pur);
		Dispatch("on_product_consumed", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Consumed " + SKU, pur));
	}

	private static BillingResult Unavailable(string strMessage)
	{
		return new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, strMessage, null);
	}

	private void Dispatch(string eventName, BillingResult result)
	{
		SdkCallbacks.Post(() =>
		{
			List<Action<CEvent>> list;
			if (!m_dictListener.TryGetValue(eventName, out list))
				return;
			CEvent e = new CEvent(result);
			foreach (Action<CEvent> handler in list.ToArray())
				handler(e);
		});
	}
}
