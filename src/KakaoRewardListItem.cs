/*
 * Shows one invite reward row: DynamicProduct draws the icon and amount, and the label text
 * combines a star-grade range, the money type text and the amount. That text is then wrapped in
 * one of two localized strings depending on the invite count.
 */
using UnityEngine;


using DictSys;
using JDict;

using JClass;

public class KakaoRewardListItem : Frame {

	private DynamicProduct m_product;
	private UILabel m_uiRewardDesc;

	void Awake()
	{
		m_product = Any.GetChild<DynamicProduct>(transform, "RewardIcon");
		m_uiRewardDesc = Any.GetChild<UILabel>(transform, "Desc");
	}

	public void SetData(byte byInviteCnt, JDict.JDictRewardBaseInfo jInfo)
	{
		m_product.SetMaterial(jInfo.m_eMoneyType, jInfo.m_nValue);
		
		string strGrade = string.Empty;
		
		// Generic coupon types show the range 3~6, and numbered coupon types show their own grade
		// or range. Any other money type gets no star prefix.
		if(jInfo.m_eMoneyType == EMoneyType.eItemCoupon ||
		   jInfo.m_eMoneyType == EMoneyType.eUnitCoupon)
		{
			strGrade += "★ 3~6 ";
		}
		else switch(jInfo.m_eMoneyType)
		{
		case EMoneyType.eUnitCounpon_1:
		case EMoneyType.eItemCounpon_1:
			strGrade += "★ 1 "; break;
			
		case EMoneyType.eUnitCounpon_2:
		case EMoneyType.eItemCounpon_2:
			strGrade += "★ 2 "; break;
			
		case EMoneyType.eUnitCounpon_3:
		case EMoneyType.eItemCounpon_3:
			strGrade += "★ 3 "; break;
			
		case EMoneyType.eUnitCounpon_4:
		case EMoneyType.eItemCounpon_4:
			strGrade += "★ 4 "; break;
			
		case EMoneyType.eUnitCounpon_5:
		case EMoneyType.eItemCounpon_5:
			strGrade += "★ 5 "; break;
			
		case EMoneyType.eUnitCounpon_6:
		case EMoneyType.eItemCounpon_6:
			strGrade += "★ 6 "; break;
			
		case EMoneyType.eUnitCounpon_1_3:
		case EMoneyType.eItemCounpon_1_3:
			strGrade += "★ 1~3 "; break;
			
		case EMoneyType.eUnitCounpon_2_4:
		case EMoneyType.eItemCounpon_2_4:
			strGrade += "★ 2~4 "; break;
			
		case EMoneyType.eUnitCounpon_2_5:
		case EMoneyType.eItemCounpon_2_5:
			strGrade += "★ 2~5 "; break;
			
		case EMoneyType.eUnitCounpon_4_6:
		case EMoneyType.eItemCounpon_4_6:
			strGrade += "★ 4~6 "; break;
		}
		
		string szReward = strGrade + JData.GetMoneyTypeText(jInfo.m_eMoneyType);
		// E.g. a grade-2 coupon worth 5 yields "★ 2 " + type text + " x 5".
		szReward += " x " + jInfo.m_nValue.ToString();
		
		// Zero invites uses UI0867 with only the reward text; otherwise UI0868 also receives the
		// invite count.
		if(byInviteCnt == 0)
			szReward = Strings.GetSTR("UI0867", szReward);
		else
			szReward = Strings.GetSTR("UI0868", byInviteCnt.ToString(), szReward);
		
		m_uiRewardDesc.text = szReward;
	}
}
