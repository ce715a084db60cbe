using UnityEngine;

using JClass;

public class PostListItem : Frame
{
	private DynamicProduct product;
	private UILabel m_uiPostDesc;
	private UILabel m_uiRemainTime;
	private UIButtonMessage m_uiBtnMsg;
	private UILabel m_uiBtnMsgText;


	void Awake()
	{
		product = Any.GetChild<DynamicProduct>(transform, "PostIcon");

		m_uiPostDesc = Any.GetChild<UILabel>(transform, "PostDesc");

		m_uiRemainTime = Any.GetChild<UILabel>(transform, "RemainTime");

		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnGetReward");
		m_uiBtnMsgText = Any.GetChild<UILabel>(m_uiBtnMsg.transform, "Label");
	}

	public override void Start()
	{
		// The button gets its own drag handler so drags that start on it still scroll the list.
		m_uiBtnMsg.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
	}

	// 우편을 받을 때 서버로부터 받은 jPost로부터 정보를 설정한다.
	public void SetData(JPostList jPost, PopupPostList popupPost)
	{
		//------ 타입별 아이콘 설정
		product.SetMaterial((EMoneyType)jPost.m_byRewardType, (int)jPost.m_nValue);

		// 우편 설명 재 설정
		// 선물 케이스의 경우 타입이 아이템으로 잡히고 있어서 송신자 이름이 하드 코딩되어 있음
		// 정상적인 방법이 있기 전까지는 임시로 이런 방식을 사용함
		string strPostDesc = string.Empty;
		// Box items show the post type in green and use a different button label.
		if(jPost.m_byRewardType == (byte)EMoneyType.BOX_ITEM)
		{
			strPostDesc = "[22ff44]"+jPost.m_strPostType+"[-]";
			m_uiBtnMsgText.text = Strings.GetSTR("UI0305");
		}
		else
		{
			// Text for the reward type and amount, used by every description format below.
			string strRewardTypeVal = popupPost.MakePostNameVal(jPost.m_byRewardType, (int)jPost.m_nValue);

			//----- 우편 설명 타입을 인게임으로 출력 가능하도록 문자열 텍스트를 조합한다.
			if(jPost.m_strPostType.Length > 0)
			{
				// 발송 타입(설명)이 비어있지 않다면 우선시 한다.
				// 발송 타입을 쓰지 않고서는 facebook 우편 염두해 두고 작성
				strPostDesc = jPost.m_strPostType + "\n" + 
					Strings.GetSTR("UI0353", strRewardTypeVal);
			}
			else if(jPost.m_strSenderNick.Length > 0)
			{
				// 송신자 닉네임이 있는 우편도 발송 타입을 쓰지 않음
				strPostDesc = Strings.GetSTR("UI0471", jPost.m_strSenderNick, strRewardTypeVal);
			}
			else
			{
				// When the post type is not in the dictionary, the description stays empty.
				string strPostType = string.Empty;
				if(true == JData.Reward.dictRewardTypeInfo.TryGetValue((JDict.EPostType)jPost.m_byPostType, out strPostType))
				{
					strPostDesc = Strings.GetSTR("UI0346", strPostType, strRewardTypeVal);
				}
			}

			m_uiBtnMsgText.text = Strings.GetSTR("UI0349");
		}

		m_uiPostDesc.text = strPostDesc;


		// 우편 남은 일 수를 설정하고 출력
		string strRemainAndInfo = string.Empty;

		// Remaining time is given in hours; for example, 50 becomes 2 days 2 hours.
		int nTotalHour = jPost.m_nRemainTime;
		int nDay = nTotalHour / 24;
		int nHour = nTotalHour % 24;
		//UI0347_"우편 보상이 [ffcc00]{0}일 {1}시간[-] 뒤에 [ff0000]자동[-]으로 지급됩니다."
		if( nTotalHour == 0 )
			nHour = 1;
		// Zero hours is shown as 1 hour, so the label never reads 0 days 0 hours.
		strRemainAndInfo = Strings.GetSTR("UI0347", nDay.ToString(), nHour.ToString());
		m_uiRemainTime.text = strRemainAndInfo;

		//--- 버튼에 이벤트 파라미터 셋팅
		string receiveTypeText = "item";
		string[] eventKeys = new string[2];
		eventKeys[0] = jPost.m_nPostUID.ToString();
		// Coupon kinds, including every enum value from COUPON_GOLD to COUPON_EVOL_MAT_RANK7, are
		// claimed as "coupon"; the handler receives the post UID and the claim kind.
		if( jPost.m_byRewardType == (byte)EMoneyType.COUPON_TICKET ||
			jPost.m_byRewardType == (byte)EMoneyType.COUPON_ITEM ||
			(jPost.m_byRewardType >= (byte)EMoneyType.COUPON_GOLD && jPost.m_byRewardType <= (byte)EMoneyType.COUPON_EVOL_MAT_RANK7) )
		{
			receiveTypeText = "coupon";
		}
		else if(jPost.m_byRewardType == (byte)EMoneyType.COUPON_UNIT_SELECT)
		{
			receiveTypeText = "unitselect";
		}
		eventKeys[1] = receiveTypeText;
		m_uiBtnMsg.SetEventKey("receive_post", eventKeys, null);
	}
}
