using UnityEngine;

/// <summary>
/// Purchase confirmation of a shop or costume product. The ShopProduct on the same object shows the
/// product (Init) and writes its ID into the yes button, which sends "shop_buy_product_final".
/// </summary>
public class PopupMsgBoxBuy : GUIPageTiny
{
	void Awake()
	{
		// The same button ShopProduct.Init writes the product ID into.
		UIButtonMessage btnYes = GetComponent<UIButtonMessage>();
		if (btnYes == null)
			btnYes = Any.GetChild<UIButtonMessage>(transform, "btnYES");
		if (btnYes != null)
			btnYes.SetEventKey("shop_buy_product_final", new string[] { string.Empty }, null);

		UIButtonMessage btnNo = Any.GetChild<UIButtonMessage>(transform, "btnNO");
		if (btnNo != null && btnNo != btnYes)
			btnNo.SetEventKey("popup_close", null, null);
	}
}
