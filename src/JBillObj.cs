/*
 * Declares abstract initialization, readiness check and purchase operations that concrete
 * subclasses must implement.
 */
using System.Collections.Generic;

abstract class JBillObj
{
    abstract public void    Init(JBillingMgr parent, Dictionary<string, string> dictProduct);
    abstract public bool    IsInit();
    abstract public void    Purchase(string strBillingProductID, string strAuthNum, float fPrice);
}
