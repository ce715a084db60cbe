/*
 * Fills one row of an achievement list from a PageAchieve.AchieveListInfo: a title with step
 * progress, a description with goal values filled in, an icon, up to two rewards, a progress gauge
 * and the reward button. Awake caches child widgets by name. Start lets the reward button drag the
 * list's scroll view. SetData, which can run more than once on the same row, reads everything for
 * the current step from m_dictStep[m_byStep]. CheckCoupon chooses the reward-text style,
 * RefreshRewardBtn toggles the button, and ClearAchieve switches the row to its finished look once
 * the final-step conditions hold.
 */
using UnityEngine;

public class AchieveListItem : Frame
{
	UILabel m_uiTitle = null;
	UILabel m_uiDesc = null;
	UILabel m_uiRewardVal = null;
    UILabel m_uiRewardVal_2 = null;
    UILabel m_uiAchieveGaugeVal = null;

    DynamicProduct product = null;
    DynamicProduct product_2 = null;
    UISprite m_uiAchieveGauge = null;
	UITexture m_uiAchieveIcon = null;

	UIButtonMessage m_uiBtnMsg = null;
	Transform m_transBtnReward = null;
    Transform m_transGaugeBar = null;
    Transform m_transBlock = null;

	/// <summary>
	/// Children are looked up by name once. The gauge widgets are searched only under the "Count"
	/// child, so they stay null when it is absent, and SetData then skips the gauge.
	/// </summary>
	void Awake()
	{
		m_uiTitle = Any.GetChild<UILabel>( transform, "Title" );
		m_uiDesc = Any.GetChild<UILabel>( transform, "Desc" );

        product = Any.GetChild<DynamicProduct>(transform, "RewardIcon");
        product_2 = Any.GetChild<DynamicProduct>(transform, "RewardIcon_2");

		m_uiAchieveIcon = Any.GetChild<UITexture>( transform, "AchieveIcon" );

		m_uiBtnMsg = Any.GetChild<UIButtonMessage>( transform, "BtnGetReward" );
		m_transBtnReward = transform.FindChild( "BtnGetReward" );
        m_transBlock = transform.FindChild("Block");

		m_transGaugeBar = transform.FindChild( "Count" );
		if ( m_transGaugeBar != null )
		{
			m_uiAchieveGauge = Any.GetChild<UISprite>( m_transGaugeBar, "Gauge" );
			m_uiAchieveGaugeVal = Any.GetChild<UILabel>( m_transGaugeBar, "Msg" );
		}

        m_uiRewardVal = Any.GetChild<UILabel>(transform, "RewardVal");
        m_uiRewardVal_2 = Any.GetChild<UILabel>(transform, "RewardVal_2");
    }

	public override void Start()
	{
		// Copies the row's own scroll-view binding onto the reward button, so a drag that starts
		// on the button still scrolls the list. The row must already carry a UIDragScrollView.
		var dragScroll = GetComponent<UIDragScrollView>().scrollView;
		m_transBtnReward.gameObject.AddComponent<UIDragScrollView>().scrollView = dragScroll;
	}

	/// <summary>
	/// Every lookup below uses m_dictStep[byStep], so the current step number must be a key of that
	/// dictionary.
	/// </summary>
	public void SetData(PageAchieve.AchieveListInfo jInfo)
	{
		byte byStep = jInfo.m_byStep;

		// The title shows the step out of the step count, so step 2 of 5 gives "Name(2/5)".
		if (m_uiTitle != null) 
			m_uiTitle.text = jInfo.m_jDictInfo.m_strAchieveName + "(" + byStep + "/" + jInfo.m_jDictInfo.m_dictStep.Count + ")";
		
		if (m_uiDesc != null)
        {
            string strValue = string.Empty;

            // Goal type 30 uses two placeholders and no gauge. _1_ gets the goal value and _2_
            // gets that value plus JData.Statics.m_byDayCompReceiptTime, so goal 10 with offset 2
            // gives 10 and 12.
            if (jInfo.m_jDictInfo.m_byGoalType == 30)   // 시트에 하드코딩 한 곳이 있음;;(일일 이벤트 알림) gameValue.sheet => Key = 30
            {
                int nTimeCount = jInfo.m_jDictInfo.m_dictStep[byStep].m_nGoalValue;
                strValue = nTimeCount.ToString();
                string strTempDesc = jInfo.m_jDictInfo.m_strAchieveDesc.Replace("_1_", strValue);

                int nCreateTime = nTimeCount + JData.Statics.m_byDayCompReceiptTime;
                // A goal value of exactly 21 adds one more, so 21 with offset 2 gives 24.
                if (nTimeCount == 21)
                    nCreateTime = nCreateTime + 1;

                strValue = nCreateTime.ToString();
                m_uiDesc.text = strTempDesc.Replace("_2_", strValue);

                // This branch also moves the reward button to y = 0 and hides the gauge bar. The
                // other branch restores neither, so a reused row keeps that layout.
                var posTemp = new Vector3(m_uiBtnMsg.transform.localPosition.x, m_uiBtnMsg.transform.localPosition.y, m_uiBtnMsg.transform.localPosition.z);
                posTemp.y = 0;
                m_uiBtnMsg.transform.localPosition = posTemp;
                m_transGaugeBar.gameObject.SetActive(false);
            }
            else
            {
                // Other goal types replace only _1_, wrapping the goal value in NGUI color markup.
                strValue = "[ffff00]" + jInfo.m_jDictInfo.m_dictStep[byStep].m_nGoalValue + "[-]";
                m_uiDesc.text = jInfo.m_jDictInfo.m_strAchieveDesc.Replace("_1_", strValue);
            }
        }
			
		if (m_uiAchieveIcon != null)
        {
            // A new material is built on each call, and the same UITexContainer texture is set on
            // both the material and the widget.
            m_uiAchieveIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            m_uiAchieveIcon.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(jInfo.m_jDictInfo.m_strIconName);
            m_uiAchieveIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(jInfo.m_jDictInfo.m_strIconName);
		}

        if (product != null)
        {
            // The first reward icon comes from the first money type; the second icon is set inside
            // the block below.
            product.SetMaterial((JClass.EMoneyType)jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType1, 0, 60);
        }

		// Items show only the name, units and parts show the name and count, and coupons show only
		// the name, all in bold italic at size 30. Any other type shows just "x count" and keeps
		// whatever size and style the label already has.
		if (m_uiRewardVal != null)
        {
            if (jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType1 == (byte)JClass.EMoneyType.eItem)           // 보상 종류가 아이템인 경우
            {
                m_uiRewardVal.fontSize = 30;
                m_uiRewardVal.fontStyle = FontStyle.BoldAndItalic;
                m_uiRewardVal.text = jInfo.m_jDictInfo.m_dictStep[byStep].m_strMoneyName1;
            }
            else if (jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType1 == (byte)JClass.EMoneyType.eUnit         // 보상 종류가 유닛 또는 부품 파편인경우
                  || jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType1 == (byte)JClass.EMoneyType.eParts)
            {
                m_uiRewardVal.fontSize = 30;
                m_uiRewardVal.fontStyle = FontStyle.BoldAndItalic;
                string strValue = " x " + jInfo.m_jDictInfo.m_dictStep[byStep].m_nMoneyValue1.ToString();
                m_uiRewardVal.text = jInfo.m_jDictInfo.m_dictStep[byStep].m_strMoneyName1 + strValue;
            }
            else if (CheckCoupon(jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType1) == true)
            {
                m_uiRewardVal.fontSize = 30;
                m_uiRewardVal.fontStyle = FontStyle.BoldAndItalic;
                m_uiRewardVal.text = " " + jInfo.m_jDictInfo.m_dictStep[byStep].m_strMoneyName1;
            }
            else
            {
                m_uiRewardVal.text = "x " + jInfo.m_jDictInfo.m_dictStep[byStep].m_nMoneyValue1.ToString();
            }

            // This block assumes product_2 and m_uiRewardVal_2 exist whenever RewardVal exists.
            bool bActiveReward2 = false;
            if (jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType2 < (byte)JClass.EMoneyType.eNum)    // 보상 2번을 안 쓰고 있으면 00으로 채우기 때문에 44보다 작은면(보상1과 비교하기 애매할 땐 번호로 구별 추천)... 조건으로 변경
            {
                bActiveReward2 = true;
                // The second reward follows the same text rules as the first, using the second
                // money type, name and value.
                if (jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType2 == (byte)JClass.EMoneyType.eItem)        // 보상 종류가 아이템인 경우
                {
                    m_uiRewardVal_2.fontSize = 30;
                    m_uiRewardVal_2.fontStyle = FontStyle.BoldAndItalic;
                    m_uiRewardVal_2.text = jInfo.m_jDictInfo.m_dictStep[byStep].m_strMoneyName2;
                }
                else if (jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType2 == (byte)JClass.EMoneyType.eUnit     // 보상 종류가 유닛 또는 부품 파편인경우
                      || jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType2 == (byte)JClass.EMoneyType.eParts)
                {
                    m_uiRewardVal_2.fontSize = 30;
                    m_uiRewardVal_2.fontStyle = FontStyle.BoldAndItalic;
                    string strValue = " x " + jInfo.m_jDictInfo.m_dictStep[byStep].m_nMoneyValue2.ToString();
                    m_uiRewardVal_2.text = jInfo.m_jDictInfo.m_dictStep[byStep].m_strMoneyName2 + strValue;
                }
                else if (CheckCoupon(jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType2) == true)
                {
                    m_uiRewardVal_2.fontSize = 30;
                    m_uiRewardVal_2.fontStyle = FontStyle.BoldAndItalic;
                    m_uiRewardVal_2.text = " " + jInfo.m_jDictInfo.m_dictStep[byStep].m_strMoneyName2;
                }
                else
                {
                    m_uiRewardVal_2.text = "x " + jInfo.m_jDictInfo.m_dictStep[byStep].m_nMoneyValue2.ToString();
                }

                product_2.SetMaterial((JClass.EMoneyType)jInfo.m_jDictInfo.m_dictStep[byStep].m_byMoneyType2, 0, 60);
            }

            // Both second-reward widgets are active only when the second type is below eNum;
            // otherwise both are hidden.
            product_2.gameObject.SetActive(bActiveReward2);
            m_uiRewardVal_2.gameObject.SetActive(bActiveReward2);
        }

		if ( m_uiAchieveGauge != null && m_uiAchieveGaugeVal != null)
		{
			// Values are read as floats so the fill is a fraction: current 3 of goal 10 shows "3 /
			// 10" and fills 0.3 of the gauge. The label truncates to whole numbers.
			float fCurValue = jInfo.m_nCurValue;
            float fGoalValue = jInfo.m_jDictInfo.m_dictStep[byStep].m_nGoalValue;
			m_uiAchieveGaugeVal.text = ( (int)(fCurValue) ).ToString() + " / " + ( (int)(fGoalValue) ).ToString();
			m_uiAchieveGauge.fillAmount = fCurValue / fGoalValue;
		}

		// The button message carries the achievement ID as its only argument under the key
		// get_achieve_reward.
		m_uiBtnMsg.SetEventKey( "get_achieve_reward", new string[] { jInfo.m_jDictInfo.m_sAchieveID.ToString() },null );

		// 보상 가져가기 버튼
		bool bActive = false;
		// The button is enabled once progress reaches or passes the step goal, as with 10 of 10 or
		// 12 of 10.
		if ( jInfo.m_jDictInfo.m_dictStep[byStep].m_nGoalValue <= jInfo.m_nCurValue )	// 스텝끝
			bActive = true;
		
		RefreshRewardBtn( bActive );

        // The finished look applies only when the current step equals the step count, also equals
        // m_byRewardStep, and progress meets the goal. Otherwise the row stays as set above.
        if (jInfo.m_byStep == jInfo.m_jDictInfo.m_dictStep.Count && jInfo.m_byStep == jInfo.m_byRewardStep && jInfo.m_nCurValue >= jInfo.m_jDictInfo.m_dictStep[byStep].m_nGoalValue)
        {
            ClearAchieve();
        }
	}

    /// <summary>
    /// Returns true only for the unit and item coupon types listed. Any other value, including one
    /// outside the enum, falls through to false.
    /// </summary>
    private bool CheckCoupon(byte byMoneyType)
    {
        bool bReturn = false;

        switch ((JClass.EMoneyType)byMoneyType )
        {
            case JClass.EMoneyType.eUnitCounpon_1 :
            case JClass.EMoneyType.eUnitCounpon_2 :
            case JClass.EMoneyType.eUnitCounpon_3 :
            case JClass.EMoneyType.eUnitCounpon_4 :
            case JClass.EMoneyType.eUnitCounpon_5 :
            case JClass.EMoneyType.eUnitCounpon_6 :
            case JClass.EMoneyType.eUnitCounpon_1_3 :
            case JClass.EMoneyType.eUnitCounpon_2_4 :
            case JClass.EMoneyType.eUnitCounpon_2_5 :
            case JClass.EMoneyType.eUnitCounpon_4_6 :
            
            case JClass.EMoneyType.eItemCounpon_1 :
            case JClass.EMoneyType.eItemCounpon_2 :
            case JClass.EMoneyType.eItemCounpon_3 :
            case JClass.EMoneyType.eItemCounpon_4 :
            case JClass.EMoneyType.eItemCounpon_5 :
            case JClass.EMoneyType.eItemCounpon_6 :
            case JClass.EMoneyType.eItemCounpon_1_3 :
            case JClass.EMoneyType.eItemCounpon_2_4 :
            case JClass.EMoneyType.eItemCounpon_2_5 :
            case JClass.EMoneyType.eItemCounpon_4_6 :

                {
                    bReturn = true;
                }
                break;
        }

        return bReturn;
    }



    private void RefreshRewardBtn( bool bActive )
	{
		m_uiBtnMsg.ButtonEnable( bActive );		
	}

    /// <summary>
    /// Shows the Block child and hides the gauge and reward button. SetData never turns these back
    /// on, so they stay hidden for this row afterwards.
    /// </summary>
    private void ClearAchieve()
    {
        m_transBlock.gameObject.SetActive(true);
        m_transGaugeBar.gameObject.SetActive(false);
        m_transBtnReward.gameObject.SetActive(false);
    }
	
}
