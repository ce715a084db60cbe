/*
 * Builds the shop's horizontal product strip for the current Info.shop_category and keeps its
 * icons and free-product flags up to date. Awake caches the strip container and sets up the guide
 * texture. Start restores the tab the player last viewed, and the first LateUpdate then builds the
 * list once through Refresh. OnFocus reruns the per-product refreshers on each focus. Refresh
 * fills m_listProduct in display order and m_listFreeProduct with the items marked free, and
 * RefreshShowFreeProduct applies that mark again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageShop : GUIPage
{
	public  Transform		m_trProductItemList;    
    /// <summary>
    /// Makes LateUpdate call Refresh only once, after Start has had a chance to switch the category
    /// through the tab toggle.
    /// </summary>
    private bool            bInit = false;

    List<ShopProduct> m_listProduct;
    List<ShopProduct> m_listFreeProduct;

    public void Awake()
    {        
        Info.pgShop = this;

        keyEscape =             "page_close";
        m_trProductItemList =	this.transform.FindChild("DraggablePanel").FindChild("UIDraggablePanel");

        Transform trGuide = transform.FindChild("PanelGuide");
        UITexture GuideTex = Any.GetChild<UITexture>(trGuide, "Guide");
        Texture tex = ContainerSys.UITexContainer.single.GetTex("ShopGuide");
        // Builds a new material with the unlit transparent shader and puts the guide texture on
        // both the widget and the material.
        GuideTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        GuideTex.mainTexture = tex;
        GuideTex.material.mainTexture = GuideTex.mainTexture;

        m_listProduct = new List<ShopProduct>();
        m_listFreeProduct = new List<ShopProduct>();
    }

    public override void Start()
    {
        // The currency buttons send "change_category" with values 1, 2 and 3, the same category
        // numbers used by the tab toggles below.
        GUIMgr.single.SetCubicEvent("change_category", 1);
        GUIMgr.single.SetGoldEvent("change_category", 2);
        GUIMgr.single.SetAdvKeyEvent("change_category", 3);
        GUIMgr.single.showKeyAdvOnly();

        // 튜토리얼때는 강제 탭이동
        if( SceneSys.JTuto.obj.isShopTutorial )
        {
            // Forcing category 0 during the shop tutorial also skips the tab restore below,
            // because that only runs for categories above 0.
            Info.shop_category = 0;
        }        
			
        // 상점에서 상세 나갔을 때 어떤 탭을 보다가 나왔는지
        if (Info.shop_category > 0)
        {
            string[] strCategoryPageObjs = new string[4] { "ModeCubic", "ModeGold", "ModeKey", "ModeEtc" };
            // Category n maps to array slot n-1: 1 is "ModeCubic" and 4 is "ModeEtc". A category
            // above 4 would index past the array.
            UIToggle toggle = Any.GetChild<UIToggle>(transform, strCategoryPageObjs[Info.shop_category - 1]);
            toggle.value = true;            
        }        
    }

    void LateUpdate()
    {
        if(!bInit)
        {
            bInit = true;

            Refresh();            
        }
    }

    public override void OnFocus()
    {
        base.OnFocus();

        RefreshFirstUnitTenBuyIcon();
        RefreshSaleEventIcon();
        RefreshBuyInfo();
        RefreshShowFreeProduct();
        
        if (SceneSys.JTuto.obj.isShopTutorial && Info.bOnTutorialUnitBuyAck)
        {
            SceneSys.JTuto.obj.Check(JDict.ETutoCheck.eGetCubicUnit);

            if( SceneSys.JTuto.obj.onTutorial )
            {
                // The acknowledgement flag is cleared only while the tutorial is still running.
                Info.bOnTutorialUnitBuyAck = false;
            }
        }
    }


    //! 갱신
    public void Refresh()
    {        
        // Removes the old product objects and empties both lists, so each Refresh starts from
        // nothing and creates no duplicates.
        Any.DestroyChilds(m_trProductItemList);
        m_listProduct.Clear();
        m_listFreeProduct.Clear();

        // The first product sits 176 units right of the panel's left edge: a panel 1000 wide gives
        // x = -500 + 176 = -324.
        float fPositionX = -(m_trProductItemList.GetComponent<UIPanel>().width / 2) + 176;

        foreach (KeyValuePair<string, JDict.JDictShopInfo> pair in DictSys.DictUnity.single.InfoShop.m_dicShopInfo)
        {
            //! 탭 별로 보여주기
            if (!pair.Value.m_bShowList)
            {
                continue;
            }

            if (pair.Value.m_nCategory != Info.shop_category)
            {
                continue;
            }

            // Category 3 products are left out when their compass price at index 0 is 0.
            if (pair.Value.m_nCategory == 3 &&
                JData.Shop.GetCompassBuyPrice(pair.Value.m_strProductID, 0) == 0)
            {
                continue;
            }

            // Facebook products disappear once the account has received its Facebook reward.
            if (pair.Value.m_strProductID.Contains("Facebook") && Info.jAccountInfo.m_bFBReward)
            {
                continue;
            }

            GameObject goShopProduct = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ShopProduct"));
            goShopProduct.transform.parent = m_trProductItemList.transform;
            goShopProduct.AddComponent<UIDragScrollView>().scrollView = m_trProductItemList.GetComponent<UIScrollView>();
            ShopProduct obj = goShopProduct.GetComponent<ShopProduct>();
            obj.Init(pair.Value);

            if (pair.Value.m_strProductID.Contains("Facebook"))
            {
                // Facebook products are put at the front of the strip and also marked free.
                m_listProduct.Insert(0, obj);
                m_listProduct[0].setFreeProduct = true;
                m_listFreeProduct.Add(obj);                
            }
            else 
            {
                m_listProduct.Add(obj);
            }
        }

        foreach (ShopProduct obj in m_listProduct)
        {
            if (obj == null)
            {
                continue;
            }

            // Products are laid out left to right, and each one moves x on by its own widget
            // width.
            obj.transform.localPosition = new Vector3(fPositionX, m_trProductItemList.transform.localPosition.y, 0);
            fPositionX += obj.GetComponent<UIWidget>().width;

            if( obj.isCubicbox )
            {
                // The cubic box product becomes the tutorial's target button; if several match,
                // the last one wins. During the shop tutorial it is also marked free.
                SceneSys.JTuto.obj.setTutoBtn = obj.transform;

                if (SceneSys.JTuto.obj.isShopTutorial)
                {
                    obj.setFreeProduct = true;
                    m_listFreeProduct.Add(obj);
                }
            }
            
            if(obj.isFreeCubic)
            {
                obj.setFreeProduct = true;
                m_listFreeProduct.Add(obj);
            }
        }
    }

    public void RefreshFirstUnitTenBuyIcon()
    {
        // An empty list returns at once, for example when OnFocus runs before the first LateUpdate
        // has built the strip.
        if (m_listProduct.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_listProduct.Count; ++i)
        {
            m_listProduct[i].RefreshFirstUnitTenBuyIcon();
        }
    }

    public void RefreshSaleEventIcon()
    {
        if (m_listProduct.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_listProduct.Count; ++i)
        {
            m_listProduct[i].RefreshSaleEventIcon();
        }
    }

    public void RefreshBuyInfo()
    {
        if (m_listProduct.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_listProduct.Count; ++i)
        {
            m_listProduct[i].RefreshBuyInfo();
        }
    }

    public void RefreshShowFreeProduct()
    {
        if (m_listFreeProduct.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_listFreeProduct.Count; ++i)
        {
            // Marks every free product again on each focus; Refresh is what fills this list.
            m_listFreeProduct[i].setFreeProduct = true;
        }
    }
}
