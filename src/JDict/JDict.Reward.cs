/*
 * Loads nine reward sheets into separate lookup tables. Attendance, level-up, invite and Kakao
 * invite rewards are keyed by a count or level. Fixed rewards and type names are keyed by post
 * type, coupon box IDs by money type, referral rewards by step, and first-clear rewards are kept
 * per dungeon and grade. LoadInfo must run once before any lookup, and running it again on the
 * same instance throws at the first repeated key. PostRewardMinInfo routes a post type to the
 * matching table and copies its money type and amount into a caller's post entry; the other
 * methods look up a single table.
 */
using System;
using System.Collections.Generic;
using JClass;

namespace JDict
{
	//보상 정보
	public class JDictRewardBaseInfo
	{
		public JClass.EMoneyType	m_eMoneyType;
		public int					m_nValue;

		public JDictRewardBaseInfo()
		{
			// eMax marks a money type that LoadInfo has not yet set.
			m_eMoneyType	= JClass.EMoneyType.eMax;
			m_nValue		= 0;
		}
	}

	//출석 정보
	public class JDictRewardInfo
	{
		public byte					m_byCount;
		public JDictRewardBaseInfo	m_jDictRewardInfo;
		
		public JDictRewardInfo()
		{
			m_byCount		= 0;
			m_jDictRewardInfo= new JDictRewardBaseInfo();
		}
	}

	//고정 보상정보 PostType으로 불러옴.
	public class JDictRewardFiexdInfo
	{
		public EPostType			m_ePostType;
		public JDictRewardBaseInfo	m_jDictRewardInfo;
		
		public JDictRewardFiexdInfo()
		{
			m_ePostType		= JDict.EPostType.eMax;
			m_jDictRewardInfo= new JDictRewardBaseInfo();
		}
	}

	//쿠폰 보상정보
	public class JDictRewardCoupon
	{
		public JClass.EMoneyType	m_eMoneyType;
		public short				m_sRandomBoxID;
		
		public JDictRewardCoupon()
		{
			m_eMoneyType	= JClass.EMoneyType.eMax;
			// -1 means no box, the same default ID that JDictRandomBoxInfo uses.
			m_sRandomBoxID	= -1;
		}
	}

	//추천받아 레벨 유닛 온 유저에게 주는 보상
	public class JDictRewardRecommendInfo
	{
		public byte					m_byStep;
		public byte					m_byLv;
		public JDictRewardBaseInfo	m_jDictRewardInfo;
		
		public JDictRewardRecommendInfo()
		{
			m_byStep		= 0;
			m_byLv			= 0;
			m_jDictRewardInfo= new JDictRewardBaseInfo();
		}
	}

	// 첫 스테이지 클리어시 받는 보상
	public class JDictRewardFirstChapterInfo
	{
		public short				m_sDunID;			// 던전 ID
		public byte					m_byGrade;			// 난이도 (E_R_H)
		public short				m_sRandomBoxID;		// 랜덤 박스 ID
		public short				m_sCount;			// 반복 횟수
		
		public JDictRewardFirstChapterInfo()
		{
			m_sDunID		= -1;
			m_byGrade		= 0;
			m_sRandomBoxID	= -1;
			m_sCount		= -1;
		}
	}
	
	public class JDictReward
	{
		/// <summary>
		/// Maps a post type to its display name resolved through Strings.GetSTR.
		/// </summary>
		public	Dictionary<EPostType, string>							dictRewardTypeInfo			= new Dictionary<EPostType, string>();
		public	Dictionary<byte, JDictRewardBaseInfo>					dictRewardAttendInfo		= new Dictionary<byte, JDictRewardBaseInfo>();
		public	Dictionary<byte, JDictRewardBaseInfo>					dictRewardLvUpInfo			= new Dictionary<byte, JDictRewardBaseInfo>();
		public	Dictionary<byte, JDictRewardBaseInfo>					dictRewardInviteInfo		= new Dictionary<byte, JDictRewardBaseInfo>();
		public	Dictionary<EPostType, JDictRewardBaseInfo>				dictRewardFixedInfo			= new Dictionary<EPostType, JDictRewardBaseInfo>();
		/// <summary>
		/// Maps a money type to the random box ID that a coupon of that type opens.
		/// </summary>
		public	Dictionary<JClass.EMoneyType, short>					dictRewardCouponInfo		= new Dictionary<JClass.EMoneyType, short>();
		public	Dictionary<byte, JDictRewardRecommendInfo>				dictRewardRecommendInfo		= new Dictionary<byte, JDictRewardRecommendInfo>();
		public	Dictionary<byte, JDictRewardBaseInfo>					dictRewardKakaoInviteInfo	= new Dictionary<byte, JDictRewardBaseInfo>();
		/// <summary>
		/// Holds the first-chapter-clear rows in sheet order. Because it is a list, repeated
		/// dungeon and grade pairs are kept.
		/// </summary>
		public	List<JDictRewardFirstChapterInfo>						listRewardKakaoInviteInfo	= new List<JDictRewardFirstChapterInfo>();		
		
		public string ShowDataCount()
		{
			// Totals the eight dictionaries only; the first-chapter list is not counted.
			int nCount = dictRewardTypeInfo.Count + dictRewardAttendInfo.Count + dictRewardLvUpInfo.Count + dictRewardInviteInfo.Count
						+ dictRewardFixedInfo.Count + dictRewardCouponInfo.Count + dictRewardRecommendInfo.Count + dictRewardKakaoInviteInfo.Count;
			string str = "m_dictReward: " + nCount.ToString();
			return str;
		}
		
		public bool LoadInfo(string path)
		{
			List<List<Dictionary<string, string>>> listDict;
			List<string> userlistString = new List<string>();
			userlistString.Add("xls.RewardType");
			userlistString.Add("xls.RewardAttend");
			userlistString.Add("xls.RewardLvUp");
			userlistString.Add("xls.RewardInvite");
			userlistString.Add("xls.RewardFixed");
			userlistString.Add("xls.RewardCoupon");
			userlistString.Add("xls.RewardRecommend");
			userlistString.Add("xls.RewardKakaoInvite");
			userlistString.Add("xls.RewardFirstChapClear");
			
			// listDict is indexed below by each sheet's position in userlistString, so adding or
			// reordering names shifts every index.
			if (UtilSys.JUtil.ReadTabTxt(path, userlistString, out listDict) == false)
				return false;
			
			var dictRewardType = listDict[0];
			int count = 0;
			foreach (Dictionary<string, string> dict in dictRewardType)
			{				
				// The PostType column is read as a byte and cast, so a number with no EPostType
				// member is stored as is.
				EPostType eType	= (EPostType)Convert.ToByte(dict["PostType"]);
				string strName 	= Strings.GetSTR(dict["Name"]);
				
				++count;
				dictRewardTypeInfo.Add(eType, strName);//이곳에 보상 Type을 저장시키고, Post에 BYTE로 저장
			}

			count = 0;
			var dictRewardAttend = listDict[1];
			foreach (Dictionary<string, string> dict in dictRewardAttend)
			{
				JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();
				byte byCount			= Convert.ToByte(dict["AttendDay"]);
				jInfo.m_eMoneyType		= (JClass.EMoneyType)Convert.ToByte(dict["Reward"]);
				jInfo.m_nValue			= Convert.ToInt32(dict["Value"]);

				++count;
				// Keyed by attendance day. This table and the other keyed tables throw on a
				// repeated key.
				dictRewardAttendInfo.Add(byCount, jInfo);
			}

			count = 0;
			var dictRewardLvUp = listDict[2];
			foreach (Dictionary<string, string> dict in dictRewardLvUp)
			{
				JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();
				byte byLevel			= Convert.ToByte(dict["Level"]);
				jInfo.m_eMoneyType		= (JClass.EMoneyType)Convert.ToByte(dict["Reward"]);
				jInfo.m_nValue			= Convert.ToInt32(dict["Value"]);
				
				++count;
				dictRewardLvUpInfo.Add(byLevel, jInfo);
			}

			count = 0;
			var dictRewardInvite = listDict[3];
			foreach (Dictionary<string, string> dict in dictRewardInvite)
			{
				JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();
				byte byCount			= Convert.ToByte(dict["InviteCount"]);
				jInfo.m_eMoneyType		= (JClass.EMoneyType)Convert.ToByte(dict["Reward"]);
				jInfo.m_nValue			= Convert.ToInt32(dict["Value"]);
				
				++count;
				dictRewardInviteInfo.Add(byCount, jInfo);
			}

			count = 0;
			var dictRewardFixed = listDict[4];
			foreach (Dictionary<string, string> dict in dictRewardFixed)
			{
				JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();
				EPostType ePostType		= (EPostType)Convert.ToByte(dict["PostType"]);
				jInfo.m_eMoneyType		= (JClass.EMoneyType)Convert.ToByte(dict["Reward"]);
				jInfo.m_nValue			= Convert.ToInt32(dict["Value"]);
				
				++count;
				dictRewardFixedInfo.Add(ePostType, jInfo);
			}

			count = 0;
			var dictRewardCoupon = listDict[5];
			foreach (Dictionary<string, string> dict in dictRewardCoupon)
			{
				// Each coupon money type maps to one box ID, so a second row for the same type
				// throws.
				JClass.EMoneyType	eMoneyType= (JClass.EMoneyType)Convert.ToByte(dict["MoneyType"]);
				short				sBoxId	= Convert.ToInt16(dict["RandomBoxID"]);
				
				++count;
				dictRewardCouponInfo.Add(eMoneyType, sBoxId);
			}

			count = 0;
			var dictRewardRecommend = listDict[6];
			foreach (Dictionary<string, string> dict in dictRewardRecommend)
			{
				JDictRewardRecommendInfo jInfo = new JDictRewardRecommendInfo();
				jInfo.m_byStep							= Convert.ToByte(dict["Step"]);
				jInfo.m_byLv							= Convert.ToByte(dict["Lv"]);
				// Referral rewards are always paid in cubic, with the amount taken from the Cubic
				// column. Rows are keyed by Step, not by Lv.
				jInfo.m_jDictRewardInfo.m_eMoneyType	= JClass.EMoneyType.eCubic;
				jInfo.m_jDictRewardInfo.m_nValue		= Convert.ToInt32(dict["Cubic"]);
				
				++count;
				dictRewardRecommendInfo.Add(jInfo.m_byStep, jInfo);
			}

			count = 0;
			var dictRewardKakaoInvite = listDict[7];
			foreach (Dictionary<string, string> dict in dictRewardKakaoInvite)
			{
				JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();
				byte byCount			= Convert.ToByte(dict["InviteCount"]);
				jInfo.m_eMoneyType		= (JClass.EMoneyType)Convert.ToByte(dict["Reward"]);
				jInfo.m_nValue			= Convert.ToInt32(dict["Value"]);
				
				++count;
				dictRewardKakaoInviteInfo.Add(byCount, jInfo);
			}

			count = 0;
			var dictRewardFirstChapterClear = listDict[8];
			foreach (Dictionary<string, string> dict in dictRewardFirstChapterClear)
			{
				JDictRewardFirstChapterInfo info = new JDictRewardFirstChapterInfo();
				info.m_sDunID			= Convert.ToInt16(dict["DunID"]);
				info.m_byGrade			= Convert.ToByte(dict["Grade"]);
				info.m_sRandomBoxID		= Convert.ToInt16(dict["RandomBoxId"]);
				info.m_sCount			= Convert.ToInt16(dict["Count"]);
				
				++count;
				// First-chapter-clear rows go into listRewardKakaoInviteInfo, not into a Kakao
				// invite dictionary.
				listRewardKakaoInviteInfo.Add(info);
			}
			return true;
		}
		
		/// <summary>
		/// Returns 0 for an unknown post type, which looks the same as a configured value of 0.
		/// </summary>
		public int GeteFixedValueByPostType(EPostType ePostType)
		{
			JDictRewardBaseInfo jReward;
			if(dictRewardFixedInfo.TryGetValue(ePostType, out jReward) == false)
			{
				return 0;
			}
			
			return jReward.m_nValue;
		}
		
		/// <summary>
		/// Returns the stored instance, so any change a caller makes to it changes the table.
		/// </summary>
		public JDictRewardBaseInfo GeteFixedRewardInfoByPostType(EPostType ePostType)
		{
			JDictRewardBaseInfo jReward;
			if(dictRewardFixedInfo.TryGetValue(ePostType, out jReward) == false)
			{
				return null;
			}
			
			return jReward;
		}

		/// <summary>
		/// Picks the table by ePostType. Attendance, level-up, invite and referral rows are looked
		/// up by byKey, while the four fixed post types use ePostType itself and ignore byKey. Any
		/// other type, or a missing row, returns false and leaves jInfo untouched. On success,
		/// strPostType is copied verbatim as the entry's type name.
		/// </summary>
		public bool PostRewardMinInfo(EPostType ePostType, byte byKey, string strPostType, ref JClass.JPostListMinInfo jInfo)
		{
			string strTypeName = strPostType;
			JDictRewardBaseInfo jRewardInfo = null;
			
			switch(ePostType)
			{
			case EPostType.eAttend :
			{
				if(dictRewardAttendInfo.TryGetValue(byKey, out jRewardInfo) == false) 
				{
					return false;
				}
				break;
			}
				
			case EPostType.eLevelUp :
			{
				if(dictRewardLvUpInfo.TryGetValue(byKey, out jRewardInfo) == false) 
				{
					return false;
				}
				break;
			}
				
			case EPostType.eInvite :
			{
				if(dictRewardInviteInfo.TryGetValue(byKey, out jRewardInfo) == false) 
				{
					return false;
				}
				break;
			}
				
			case EPostType.eInviteInstall :
			case EPostType.eReview :
			case EPostType.eGift :
			case EPostType.eTutoComplete :
			{
				if(dictRewardFixedInfo.TryGetValue(ePostType, out jRewardInfo) == false) 
				{
					return false;
				}
				break;
			}
				
			case EPostType.eRecommendUserLv :
			{
				JDictRewardRecommendInfo jRecommendInfo;
				if(dictRewardRecommendInfo.TryGetValue(byKey, out jRecommendInfo) == false) 
				{
					return false;
				}
				// Referral rows keep their reward inside JDictRewardRecommendInfo, so the nested
				// base info is taken out here for the shared copy below.
				jRewardInfo = jRecommendInfo.m_jDictRewardInfo;
				break;
			}
				
				
			default : 
			{
				return false;
			}
			}
			
			jInfo.m_ePostType		= ePostType;
			jInfo.m_strPostType		= strTypeName;
			jInfo.m_eMoneyType		= jRewardInfo.m_eMoneyType;
			jInfo.m_nValue			= jRewardInfo.m_nValue;
			
			return true;
		}
		
		/// <summary>
		/// Returns the live dictionary, not a copy.
		/// </summary>
		public Dictionary<EMoneyType, short> GetRewardCouponInfo()
		{
			return dictRewardCouponInfo;
		}
		
		/// <summary>
		/// Scans in sheet order and returns the first row that matches both dungeon and grade.
		/// jRewardInfo is written only on a match.
		/// </summary>
		public bool CheckFirstChapterClear(short sDunId, byte byGrade, ref JDictRewardFirstChapterInfo jRewardInfo)
		{
			foreach(var info in listRewardKakaoInviteInfo)
			{
			  	if(info.m_sDunID == sDunId && info.m_byGrade == byGrade)
				{
					jRewardInfo = info;
					return true;
				}
			}
			
			return false;
		}
	}
}
