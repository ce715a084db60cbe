/*
 * Fills one row of a friend list and wires its buttons. Awake caches whichever child widgets the
 * row prefab has, and Start lets each button drag the parent scroll view. SetData writes the nick,
 * last-connect time, platform profile, friend count and guild, and gives each button an event key
 * with the friend's account UID and nick. It also shifts labels into the slots of absent buttons.
 * RefreshSendPointBtn greys the gift button during its cooldown and keeps the seconds for
 * GetGiftRemainSec.
 */
using UnityEngine;

public class FriendListItem : Frame
{
	DynamicProduct	m_uiUnitFace		= null;
	UILabel			m_uiNick			= null;
	UILabel			m_uiConnectTime		= null;
	UILabel			m_uiFriendCnt		= null;
	UILabel 		m_uiGuildName		= null;
	UISprite		m_uiAttribute		= null;
	UIButtonMessage m_msgVisit			= null;

	UISprite		m_uiSendGiftSprite	= null;
	UISprite		m_uiSendGiftIcon	= null;
	UILabel			m_uiSendGiftLabel	= null;

	BoxCollider		m_uiSendGiftCollider	= null;
	UIButtonColor	m_uiSendGiftBtnColor = null;

	UILabel			m_uiSendGiftBlockLabel = null;

	UIButtonMessage m_msgGift			= null;
	UIButtonMessage m_msgDelete			= null;
	UIButtonMessage m_msgAccept			= null;
	UIButtonMessage m_msgReject			= null;
	UIButtonMessage m_msgCancel			= null;
	UIButtonMessage m_msgRequest		= null;

	ReplacerWebTex	m_uiKakaoImage = null;
	FBProfileTex	m_uiFBProfileImg = null;

	int				m_nGiftRemainSec;


	public void Awake()
	{
		m_uiUnitFace = Any.GetChild<DynamicProduct>(transform, "UnitFace");
		m_uiNick = Any.GetChild<UILabel>(transform, "Nick");
		m_uiConnectTime = Any.GetChild<UILabel>(transform, "LastConnectTime");
		m_uiFriendCnt = Any.GetChild<UILabel>(transform, "FriendCnt");
		m_uiGuildName = Any.GetChild<UILabel>(transform, "GuildName");
		m_msgVisit = Any.GetChild<UIButtonMessage>(transform, "BtnVisit");

		// The gift button's icon, label and remaining-time label are looked up only when a BtnGift
		// child exists, while the BtnGift lookups below run either way.
		Transform tfGiftBtn;
		tfGiftBtn =	transform.FindChild("BtnGift");
		if (tfGiftBtn)
		{
			m_uiSendGiftIcon = Any.GetChild<UISprite>(tfGiftBtn, "Icon");
			m_uiSendGiftLabel = Any.GetChild<UILabel>(tfGiftBtn, "Label");
			m_uiSendGiftBlockLabel = Any.GetChild<UILabel>(tfGiftBtn, "RemainTime");
		}

		m_uiSendGiftSprite = Any.GetChild<UISprite>(transform, "BtnGift");
		m_uiSendGiftBtnColor = Any.GetChild<UIButtonColor>(transform, "BtnGift");
        m_uiSendGiftCollider = Any.GetChild<BoxCollider>(transform, "BtnGift");
        
		m_msgGift = Any.GetChild<UIButtonMessage>(transform, "BtnGift");
		m_msgDelete = Any.GetChild<UIButtonMessage>(transform, "BtnDelete");
		m_msgAccept = Any.GetChild<UIButtonMessage>(transform, "BtnAccept");
		m_msgReject = Any.GetChild<UIButtonMessage>(transform, "BtnReject");
		m_msgCancel = Any.GetChild<UIButtonMessage>(transform, "BtnCancel");
		m_msgRequest = Any.GetChild<UIButtonMessage>(transform, "BtnRequest");
		m_uiKakaoImage = Any.GetChild<ReplacerWebTex>(transform, "UnitFace");
		m_uiFBProfileImg = Any.GetChild<FBProfileTex>(transform, "ProfileImg");
	    }

	public override void Start()
	{
		// The parent must carry a UIDragScrollView. Each button present gets its own one bound to
		// the same scroll view, so a drag that starts on a button still scrolls the list.
		UIScrollView uiScrollView = transform.parent.GetComponent<UIDragScrollView>().scrollView;

		if (m_msgVisit)
		{
			m_msgVisit.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}

		if (m_msgGift)
		{
			m_msgGift.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}

		if(m_msgDelete)
		{
			m_msgDelete.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}

		if(m_msgAccept)
		{
			m_msgAccept.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}

		if(m_msgReject)
		{
			m_msgReject.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}

		if(m_msgCancel)
		{
			m_msgCancel.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}

		if(m_msgRequest)
		{
			m_msgRequest.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
		}
	}

	public void JoinFriendSet(short sUnitID, string name)
	{
	}

	public void SetTutorialButton()
	{
		if (m_msgRequest != null)
		{
			SceneSys.JTuto.obj.setTutoBtn = m_msgRequest.transform;
		}
	}

	public void SetData(JClass.JFriendInfo jInfo, GroupFriendMgr.ListType eType)
	{
		if (m_uiNick != null)
		{
			m_uiNick.text = jInfo.m_strNick;
		}

		// Facebook rows append the Facebook friend name in brackets and load that friend's profile
		// picture, and this branch uses m_uiNick without a null check.
		if (eType == GroupFriendMgr.ListType.eFacebook)
		{
			string strFacebookId = jInfo.m_strFacebookID;
			m_uiNick.text += " ( "  + ExternalFBMgr.obj.FacebookFriendName( strFacebookId )+ " ) ";

			m_uiFBProfileImg.ReplaceProfileTex(strFacebookId);
		}
		
		
		if (m_uiConnectTime != null)
		{
			string strTime = Strings.GetSTR("UI0301") + " ";

			// Last connect time is in hours and capped at 168, which is seven days. For example,
			// 50 gives 2 days and 2 hours, and 200 is capped to 7 days with the zero hour part
			// left out. Zero or less uses a separate string.
			int nHour = jInfo.m_sLastConnectTime;

			int MAX_TIME = 168;

			if (nHour > 0)
			{
				if(nHour >= MAX_TIME)
				{
					nHour = MAX_TIME;
				}

				int nDay = nHour / 24;
				int nOtherHour = nHour % 24;

				if (nDay > 0)
				{
					strTime += nDay + Strings.GetSTR("UI0302") + " ";
				}

				if (nOtherHour > 0)
				{
					strTime += nOtherHour + Strings.GetSTR("UI0303") + " ";
				}

				strTime += Strings.GetSTR("UI0304");
			}
			else
			{
				strTime += Strings.GetSTR("UI0326");
			}
			// The colour runs from green at 0 hours to red at the cap, so 50 hours gives about
			// 0.30 red and 0.70 green.
			float fIndex = (float)Mathf.Clamp(nHour, 0, MAX_TIME) / MAX_TIME;
			Color cTimeColor = new Color(1.0f, 0, 0, 1.0f) * fIndex + new Color(0, 1.0f, 0, 1.0f) * (1.0f - fIndex);
			m_uiConnectTime.color = cTimeColor;
			m_uiConnectTime.text = strTime;
		}

		RefreshSendPointBtn(jInfo.m_nGiftRemainSec);

		string strKakaoContent = string.Empty;
		string strKakaoFriend = string.Empty;
		string strKakaoUID = string.Empty;

		// Kakao rows map the account UID to a hashed ID, then scan the app friends for one whose
		// userid equals it, skipping entries with an empty hashedTalkUserId. With no match, the
		// message keeps the UI0879 text and the friend flag and UID stay empty.
		if (eType == GroupFriendMgr.ListType.eKakao)
		{
			if (m_uiKakaoImage != null)
			{
				if(Info.pgFriendList != null && Info.pgFriendList.GetKakaoFriends() != null)
				{
					strKakaoContent = Strings.GetSTR("UI0337", jInfo.m_strNick) + "\n\n";
					strKakaoContent += Strings.GetSTR("UI0879");

					string hashedId;

					Info.pgFriendList.GetKakaoFriends().TryGetValue(jInfo.m_nAccountUID, out hashedId);

					if(hashedId != null && hashedId.Length > 0)
					{
						foreach(KakaoFriends.Friend p in KakaoFriends.Instance.appFriends)
						{
							if(p.hashedTalkUserId == null || 
							   p.hashedTalkUserId.Length < 1)
							{
								continue;
							}

							if(p.userid == hashedId)
							{
								strKakaoUID = hashedId;

								m_uiNick.text += "( "+p.nickname+" )";

								// Long nicks are cut to 15 characters plus "...)", so a
								// 20-character text becomes 19.
								if(m_uiNick.text.Length > 15)
								{
									string strMsg = m_uiNick.text.Substring(0, 15);
									strMsg += "...)";
									m_uiNick.text = strMsg;
								}

								m_uiKakaoImage.web_url = p.profileImageUrl;
								m_uiKakaoImage.ReplaceTo();

								strKakaoContent = Strings.GetSTR("UI0337", jInfo.m_strNick) + "\n\n";
								// If the Kakao friend blocks messages, or the friend info says it
								// does not receive them, the UI0878 text and flag false are used;
								// otherwise UI0879 and true.
								if(p.messageBlocked == true || jInfo.m_bKakaoReceive == false)
								{
									strKakaoContent += Strings.GetSTR("UI0878");
									strKakaoFriend = "false";
								}
								else 
								{
									strKakaoContent += Strings.GetSTR("UI0879");
									strKakaoFriend = "true";
								}

								break;
							}
						}
					}		
				}
			}
		}
		else
		{
			if (m_uiUnitFace != null)
			{
				m_uiUnitFace.SetUnitRes(jInfo.m_sUnitID);
			}
		}

		// Counts the buttons present in this row prefab. Every button's event carries the account
		// UID and nick, and confirm_msgbox buttons add an action name as the third value.
		int count = 0;
		if (m_msgGift != null)
		{
			count++;
			// The gift event also carries the Kakao message, friend flag and UID, which stay empty
			// for non-Kakao rows, plus one float value of 100.
			m_msgGift.SetEventKey("confirm_msgbox", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick, "send_point", strKakaoContent, strKakaoFriend, strKakaoUID }, new float[] { 100.0f });
		}

		if (m_msgVisit != null)
		{
			count++;
			m_msgVisit.SetEventKey("visit_friend", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick }, null);
		}

		if(m_msgDelete != null)
		{
			count++;
			m_msgDelete.SetEventKey("confirm_msgbox", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick, "delete_friend" }, null);
		}

		if(m_msgRequest != null)
		{
			count++;
			m_msgRequest.SetEventKey("confirm_msgbox", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick, "request_friend" }, null);
		}

		if(m_msgAccept != null)
		{
			count++;
			m_msgAccept.SetEventKey("confirm_msgbox", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick, "request_accept_friend" }, null);
		}
		if(m_msgReject != null)
		{
			count++;
			m_msgReject.SetEventKey("confirm_msgbox", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick, "request_reject_friend" }, null);
		}
		if(m_msgCancel != null)
		{
			count++;
			m_msgCancel.SetEventKey("confirm_msgbox", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick, "request_cancel_friend" }, null);
		}

		// The layout assumes three button slots, each 160 units wide. A row with one button shifts
		// the labels 320 units right, while four buttons give -160 and shift them left.
		int nEmptyBtnCount = 3 - count;

		float fOffsetX = nEmptyBtnCount * 160;

		if (m_uiFriendCnt != null)
		{
			byte byFriendCnt = jInfo.m_byFriendCount;
			byte byMax = JData.Statics.m_byFriendMaxCount;

			// At or above the statics maximum, the count and its Desc and Desc2 labels turn red;
			// nothing here sets another colour below it.
			if (byFriendCnt >= byMax)
			{
				Color cLabel = new Color(1.0f, 0, 0);

				m_uiFriendCnt.color = cLabel;

				UILabel uiDesc = Any.GetChild<UILabel>(m_uiFriendCnt.transform, "Desc");

				if(uiDesc != null) uiDesc.color = cLabel;

				uiDesc = Any.GetChild<UILabel>(m_uiFriendCnt.transform, "Desc2");

				if(uiDesc != null) uiDesc.color = cLabel;
			}

			m_uiFriendCnt.text = byFriendCnt + " / " + byMax;

            if (eType != GroupFriendMgr.ListType.eFacebook)
            {
                // The offset is added to the current position, so each SetData call on the same
                // row moves the label again; Facebook rows are never shifted.
                float fMoveX = m_uiFriendCnt.transform.localPosition.x + fOffsetX;
                Vector3 vMove = new Vector3(fMoveX
                , m_uiFriendCnt.transform.localPosition.y, m_uiFriendCnt.transform.localPosition.z);
                m_uiFriendCnt.transform.localPosition = vMove;
            }
		}
		
		if (m_uiGuildName != null)
		{
			// An empty guild name hides the label, which is still shifted, and this check assumes
			// m_strGuildName is not null.
			if (jInfo.m_strGuildName.Length > 0)
			{
				m_uiGuildName.text = jInfo.m_strGuildName;
			}
			else
			{
				m_uiGuildName.gameObject.SetActive(false);
			}

            if (eType != GroupFriendMgr.ListType.eFacebook)
            {
                float fMoveX = m_uiGuildName.transform.localPosition.x + fOffsetX;
                Vector3 vMove = new Vector3(fMoveX
                    , m_uiGuildName.transform.localPosition.y, m_uiGuildName.transform.localPosition.z);

                m_uiGuildName.transform.localPosition = vMove;
            }
		}
	}

	public void RefreshSendPointBtn(int nTime)
	{
		// The seconds are stored on every call, but only a positive value changes the button. At
		// zero or less, its collider, colour script and colours are left as they were.
		m_nGiftRemainSec = nTime;

		if(nTime > 0)
		{
			if (m_uiSendGiftCollider != null)
			{
				m_uiSendGiftCollider.enabled = false;
			}
			if (m_uiSendGiftBtnColor != null)
			{
				m_uiSendGiftBtnColor.enabled = false;
			}

			Color c = new Color(0.2f, 0.2f, 0.2f);

			if (m_uiSendGiftSprite != null)
			{
				m_uiSendGiftSprite.color = c;
			}

			if (m_uiSendGiftIcon != null)
			{
				m_uiSendGiftIcon.color = c;
			}

			if (m_uiSendGiftLabel != null)
			{
				m_uiSendGiftLabel.color = c;
			}

			int nSec =  nTime;

			// Only the largest whole unit is shown: 3725 seconds gives 1 hour, 125 gives 2 minutes
			// and 45 gives 45 seconds.
			int nMin = nSec/60; 
			int nLastSec = nSec%60; 

			int nLastHour = nMin/60; 
			nMin = nMin%60; 

			string strBlockTime = string.Empty;

			if(nLastHour >= 1)
			{
				strBlockTime = nLastHour.ToString() + Strings.GetSTR("UI0303");
			}
			else if(nLastHour <1 && nMin >= 1)
			{
				strBlockTime = nMin.ToString() + Strings.GetSTR("UI0649");
			}
			else
			{
				strBlockTime = nLastSec.ToString() + Strings.GetSTR("UI0650");
			}

			// The remaining time sits above a fixed UI0523 line in the block label, which is then
			// made visible.
			string strMessageWithBlockTime = strBlockTime + "\n"+ Strings.GetSTR("UI0523");

			if (m_uiSendGiftBlockLabel != null)
			{
				m_uiSendGiftBlockLabel.text = strMessageWithBlockTime;
				m_uiSendGiftBlockLabel.gameObject.SetActive(true);
			}
		}
	}

	public int GetGiftRemainSec()
	{
		// Returns the value last given to RefreshSendPointBtn, either directly or through SetData.
		return m_nGiftRemainSec;
	}
}
