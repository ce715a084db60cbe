/// <summary>
/// Three purchase-result callback signatures, each with a success flag plus receipt, signature or
/// transaction data and product identifiers.
/// </summary>
public delegate void CallbackNaverPay(bool bSuccess, string strReceipt, string strSigndata, string strBillingProductID);

public delegate void CallbackOllehPay(bool bSuccess, string strAuthNum, string strReceipt, string strSigndata, string strBillingProductID);

public delegate void CallbackPay(bool bSuccess, string strProductID, string strTxID, string strReceipt, string strAuthID);
