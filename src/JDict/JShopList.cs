/*
 * Plain data records for shop entries: one for listed products and one for cash packages. Each
 * constructor sets starting values, and other code fills in the fields.
 */
using JClass;

namespace JDict
{
    public class JDictShopInfo
    {
        public string m_strProductID;
        public string m_strName;
        public string m_strRes;
        public string m_strDesc;
        public bool m_bShowList;

        public EShopType m_eShopType;
        public EMoneyType m_eRequireType;
        public int m_nRequirePrice;
        public float m_fRequirePrice;

        public EMoneyType m_eProductType;
        public int m_nProductValue;

        public int m_nCategory;

        public EEventSaleType m_eSaleType;

        public JDictShopInfo()
        {
            m_strProductID = string.Empty;
            m_strName = string.Empty;

            // The enum fields start at eMax and the category starts at -1, so an entry that was
            // never filled can be told apart. m_strRes and m_strDesc are not set here and stay
            // null, and m_bShowList stays false.
            m_eShopType = EShopType.eMax;

            m_eRequireType = EMoneyType.eMax;
            m_nRequirePrice = 0;
            m_fRequirePrice = 0.0f;

            m_eProductType = EMoneyType.eMax;
            m_nProductValue = 0;

            m_nCategory = -1;

            m_eSaleType = EEventSaleType.eNone;
        }
    }

    public class JDictShopCashInfo
    {
        public string m_strProductID;
        public float m_fCash;

        public int m_nPayCubic;
        public int m_nBaseCubic;
        public int m_nBonusCubic;
        public int m_nIndex;

        /// <summary>
        /// Sets the product ID to an empty string and every number to zero.
        /// </summary>
        public JDictShopCashInfo()
        {
            m_strProductID = string.Empty;
            m_fCash = 0.0f;

            m_nPayCubic = 0;
            m_nBaseCubic = 0;
            m_nBonusCubic = 0;
            m_nIndex = 0;
        }
    }
}
