/*
 * Extends the popup dispatcher for the shop scene. It adds six shop keys after the base ones,
 * removes them after the base keys on destroy, and plays shop music once the default page is set.
 * Buying has two stages. shop_buy_product looks up the product by cmds[0], checks the daily buy
 * limit in category 3, and either routes special product ids to their own flows or opens
 * PopupMsgBoxBuy set up with the product. shop_buy_product_final closes the popup, checks
 * inventory space by shop type, and sends the matching network request or starts the inherited
 * billing coroutine.
 */
using UnityEngine;
using Message_Info;
using System;

namespace EventSys
{
    public class DispatcherShop : DispatcherPopup
    {
		protected override void Awake()
        {
            base.Awake();
            _init();
        }

        /// <summary>
        /// Shop-only keys, added after the base keys; OnDestroy removes the same six.
        /// </summary>
        private void _init()
        {
            EventKey.RegisterRunable("change_category", EventChangeCategory);
            EventKey.RegisterRunable("shop_buy_product", EventShopBuyProduct);
            EventKey.RegisterRunable("shop_buy_product_final", EventShopBuyProductFinal);
            EventKey.RegisterRunable("facebook_login", EventFacebookLogin);
            EventKey.RegisterRunable("show_applovin", EventShowApplovin);
            EventKey.RegisterRunable("show_tapjoy", EventShowTapjoy);
        }

        protected override void Start()
        {
            base.Start();
			ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Shop);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("change_category");
            EventKey.UnregisterRunable("shop_buy_product");
            EventKey.UnregisterRunable("shop_buy_product_final");
            EventKey.UnregisterRunable("facebook_login");
            EventKey.UnregisterRunable("show_applovin");
            EventKey.UnregisterRunable("show_tapjoy");
        }

        private void EventChangeCategory(Transform transUnit, EventKey key)
        {
            // The current page is cast directly to PageShop; a null page ends the handler.
            PageShop pageShop = (PageShop)SceneSys.JPage.obj.GetCurPage();
            if (pageShop == null) return;
            // Choosing the category already shown refreshes nothing and keeps the scroll position.
            if (Info.shop_category == (int)key.values[0]) return;

            Info.shop_category = (int)key.values[0];
            pageShop.Refresh();

            // After the refresh, the product list's scroll view goes back to its start position.
            UIScrollView sv = pageShop.m_trProductItemList.GetComponent<UIScrollView>();
            sv.ResetPosition();
        }

        private void EventShopBuyProduct(Transform transUnit, EventKey key)
        {
            JDict.JDictShopInfo jInfo;
            // An unknown product id ends the handler without a message.
            if (DictSys.DictUnity.single.InfoShop.m_dicShopInfo.TryGetValue(key.cmds[0], out jInfo) == false)
                return;


            // Only category 3 gets the daily buy limit check, after showing the key display for
            // that compass type. Example: 5 boss compasses bought of a max of 5 gives a message
            // and stops. Any other product type leaves both counts at 0, so 0 >= 0 also stops it.
            if (Info.shop_category == 3)
            {
                byte curBuyCount = 0, maxBuyCount = 0;
                switch (jInfo.m_eProductType)
                {
                    case JClass.EMoneyType.eAdvCompass:
                        GUIMgr.single.showKeyAdvOnly();
                        curBuyCount = Info.jAccountInfo.m_byAdvCompBuyCount;
                        maxBuyCount = JData.Statics.m_byDayAdvCompMaxBuy;
                        break;
                    case JClass.EMoneyType.eBossCompass:
                        GUIMgr.single.showKeyBossOnly();
                        curBuyCount = Info.jAccountInfo.m_byBossCompBuyCount;
                        maxBuyCount = JData.Statics.m_byDayBossCompMaxBuy;
                        break;
                    case JClass.EMoneyType.eDimCompass:
                        GUIMgr.single.showKeyDimOnly();
                        curBuyCount = Info.jAccountInfo.m_byDimCompBuyCount;
                        maxBuyCount = JData.Statics.m_byDayDimCompMaxBuy;
                        break;
                    case JClass.EMoneyType.ePvpCompass:
                        GUIMgr.single.showKeyPVPOnly();
                        curBuyCount = Info.jAccountInfo.m_byPvpCompBuyCount;
                        maxBuyCount = JData.Statics.m_byDayPvpCompMaxBuy;
                        break;
                }

                if (curBuyCount >= maxBuyCount)
                {
                    
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_BUY_COUNT_NOT_ENOUGH"));
                    return;
                }
            }

            // Refreshes the sale icon only while the shop page is recorded in Info.
            if (Info.pgShop != null) { Info.pgShop.RefreshSaleEventIcon(); }

            // Special product ids each go to their own flow; only the final else opens the buy
            // popup.
            if (jInfo.m_strProductID == "ChargeCubic_7")
            {
                SceneSys.JPage.obj.OpenPopup("PopupDailyCubicInfo");
            }
            else if (jInfo.m_strProductID == "EliteDunInit_1")
            {
                // Starts the base dispatcher's elite reset flow by raising its key on a fresh
                // EventKey with only the key set.
                EventKey goKey = new EventKey();
                goKey.key = "elite_dun_clear_cnt_init";
                goKey.Run(transUnit);
            }
            else if (jInfo.m_strProductID.Contains("Facebook"))
            {
                // Three cases: not logged in gives a yes/no box whose yes raises facebook_login;
                // logged in without a stored id requests the id with call_like set; otherwise the
                // like is sent directly.
                if (FB.IsLoggedIn == false)
                {
                    SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0960"), "facebook_login");
                }
                else if (string.IsNullOrEmpty(Info.jAccountInfo.m_strFacebookID))
                {
                    ExternalFBMgr.obj.call_like = true;
                    ExternalFBMgr.obj.FacebookIdREQ();
                }
                else
                {
                    ExternalFBMgr.obj.FacebookLike();
                }
            }
            else if (jInfo.m_strProductID == "ChargeCubic_8")
            {
                WeldatoLoginSystem.Obj.Applovin_PlayRewarded();
            }
            else if (jInfo.m_strProductID == "ChargeCubic_9")
            {
                WeldatoLoginSystem.Obj.Tapjoy_showOffers();
            }
            else
            {
                GUIPage goMsgBoxBuy = SceneSys.JPage.obj.OpenPopup("PopupMsgBoxBuy");
                ShopProduct cpProduct = goMsgBoxBuy.GetComponent<ShopProduct>();
                cpProduct.Init(jInfo);
                
                // In the shop tutorial a cubic box product is marked free.
                if (SceneSys.JTuto.obj.isShopTutorial && cpProduct.isCubicbox == true)
                {
                    cpProduct.setFreeProduct = true;
                }
            }
        }

        /// <summary>
        /// Returns false and shows the matching message when the balance in the required currency
        /// is below the price. Example: 80 gold against a price of 100 gives -20, so false. Other
        /// currencies, and CubicBox_Unit during the shop tutorial, return true.
        /// </summary>
        private bool CheckMoney(JDict.JDictShopInfo jInfo)
        {
            if (SceneSys.JTuto.obj.isShopTutorial && jInfo.m_strProductID == "CubicBox_Unit")
            {
                return true;
            }

            bool bCondition = true;
            string strText = string.Empty;

            switch (jInfo.m_eRequireType)
            {
                case JClass.EMoneyType.eCubic:
                    if ((int)Info.jAccountInfo.m_nCubic - jInfo.m_nRequirePrice < 0)
                    {
                        bCondition = false;
                        strText = "UI0449";
                    }
                    break;
                case JClass.EMoneyType.eGold:
                    if ((int)Info.jAccountInfo.m_nGold - jInfo.m_nRequirePrice < 0)
                    {
                        bCondition = false;
                        strText = "UI0195";
                    }
                    break;
                case JClass.EMoneyType.eFriendPoint:
                    if ((short)Info.jAccountInfo.m_sFriendPoint - jInfo.m_nRequirePrice < 0)
                    {
                        bCondition = false;
                        strText = "UI0611";
                    }
                    break;
            }

            if (bCondition == false)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR(strText));
            }

            return bCondition;
        }

        /// <summary>
        /// The popup closes before the lookup, so it is closed even when the product id is unknown.
        /// </summary>
        private void EventShopBuyProductFinal(Transform transUnit, EventKey key) {
            SceneSys.JPage.obj.ClosePopup();

            JDict.JDictShopInfo jInfo;
            if (DictSys.DictUnity.single.InfoShop.m_dicShopInfo.TryGetValue(key.cmds[0], out jInfo) == false)
                return;

            // 구매하려고 하는 아이테에 대한 저장
            Info.shop_buying = Strings.GetSTR(jInfo.m_strName);
            switch (jInfo.m_eShopType)
            {
                case JClass.EShopType.eUnitRandomBox:
                    // The ten-pull needs at least 11 free unit slots. Example: a max of 100 with
                    // 90 units leaves 10, so it is refused.
                    if (jInfo.m_strProductID == "CubicBox_Unit10X") {
                        if ((JData.MAX_UNIT_INVEN - Info.jAccountInfo.m_dictUnit.Count) < 11) {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                            return;
                        }

                        JNetSys.JNetClient.Obj.UnitRandomBuyTen_REQ(key.cmds[0]);
                    }
					else if (jInfo.m_strProductID.Contains("Facebook"))
                    {
                        // Single pulls are refused only when the unit inventory is full.
                        if (JData.MAX_UNIT_INVEN <= Info.jAccountInfo.m_dictUnit.Count) {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                            return;
                        }

                        JNetSys.JNetClient.Obj.FacebookLikeReward_REQ(key.cmds[0]);
                    }
                    else {
                        if (JData.MAX_UNIT_INVEN <= Info.jAccountInfo.m_dictUnit.Count) {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                            return;
                        }

                        // In the shop tutorial only the first unit buy is sent as the tutorial
                        // request; setting the flag sends later buys through the normal request.
                        if (SceneSys.JTuto.obj.isShopTutorial && Info.bOnTutorialUnitBuyReq == false)
                        {
                            JNetSys.JNetClient.Obj.UnitRandomBuyTuto_REQ(key.cmds[0]);
                            Info.bOnTutorialUnitBuyReq = true;
                        }
                        else
                        {
                            JNetSys.JNetClient.Obj.UnitRandomBuy_REQ(key.cmds[0]);
                        }
                    }
                    break;

                case JClass.EShopType.eItemRandomBox:
                    if (jInfo.m_strProductID == "CubicBox_Weapon10X") {
                        // The item ten-pull has the same 11-slot rule against the item inventory.
                        if ((JData.MAX_ITEM_INVEN - Info.jAccountInfo.m_dictItem.Count) < 11) {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0025")));
                            return;
                        }

                        JNetSys.JNetClient.Obj.ItemRandomBuyTen_REQ(key.cmds[0]);
                    }
                    else {
                        if (JData.MAX_ITEM_INVEN <= Info.jAccountInfo.m_dictItem.Count) {
                            SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0392", Strings.GetSTR("UI0025")));
                            return;
                        }

                        JNetSys.JNetClient.Obj.ItemRandomBuy_REQ(key.cmds[0]);
                    }
                    break;

                case JClass.EShopType.eAnyRandomBox:
                    // For this shop type only ids containing Speaker send a request; any other id
                    // does nothing.
                    if (jInfo.m_strProductID.Contains("Speaker")) {
                        JNetSys.JNetClient.Obj.SpeakerItemBuy_REQ(jInfo.m_strProductID);
                    }
                    break;

                case JClass.EShopType.eMoneyBuy:
                    if (jInfo.m_eProductType == JClass.EMoneyType.eAdvCompass ||
                        jInfo.m_eProductType == JClass.EMoneyType.eBossCompass ||
                        jInfo.m_eProductType == JClass.EMoneyType.eDimCompass ||
                        jInfo.m_eProductType == JClass.EMoneyType.ePvpCompass )
                    {
                        JNetSys.JNetClient.Obj.CompassCharge_REQ(key.cmds[0]);
                    }
                    else if ((int)jInfo.m_eProductType == (int)JClass.EMoneyType.eGold) {
                        JNetSys.JNetClient.Obj.GoldCharge_REQ(key.cmds[0]);
                    }
                    else if (jInfo.m_eProductType == JClass.EMoneyType.eSpeakerItem) {
                        JNetSys.JNetClient.Obj.SpeakerItemBuy_REQ(key.cmds[0]);
                    }
                    else if (jInfo.m_eProductType == JClass.EMoneyType.eSweep) {
                        JNetSys.JNetClient.Obj.SweepItemBuy_REQ(key.cmds[0]);
                    }
                    else {
                        // An unhandled product type is only logged and no request is sent.
                        Debug.LogError("Invalid Type " + jInfo.m_eProductType.ToString());
                    }
                    
                    break;

                case JClass.EShopType.eSpeedBattle:
                    JNetSys.JNetClient.Obj.FastBattleCharge_REQ(key.cmds[0]);
                    break;

                case JClass.EShopType.eCashCharge:
                    // Cash products go through billing with bDailyPackage false, which leads to
                    // the cubic charge start request.
                    StartCoroutine(StartBilling(jInfo, false));
                    break;
            }
        }

        private void EventFacebookLogin(Transform transUnit, EventKey key)
        {
            ExternalFBMgr.obj.FacebookLogin();
        }

        /// <summary>
        /// These two handlers only write a debug log.
        /// </summary>
        private void EventShowApplovin(Transform transUnit, EventKey key)
        {
            Debug.Log("EventShowApplovin");
        }

        private void EventShowTapjoy(Transform transUnit, EventKey key)
        {
            Debug.Log("EventShowTapjoy");
        }
    }
}
