/*
 * Holds the game client's shared runtime state as static fields and answers queries over it. The
 * state covers the logged-in account record (jAccountInfo), UI selections, dungeon and PVP
 * context, chat, costume previews and server settings. Unit and item queries go through
 * UnitGetInfo/ItemGetInfo into the account dictionaries, then into static data tables (DictSys,
 * JData) for grade, level and ability rules. Party checks walk m_dictDequeUnit, which maps a party
 * index to that party's unit UID → slot map on a 3x3 grid; m_byteSelectedParty picks the party.
 * Most members dereference jAccountInfo without a null check, so it must be assigned before they
 * run. At login, InitCore and InitNotice parse tagged server strings, and InitScreen configures
 * the display once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JDict;
using StrTable;
using JClass;
using SceneSys;
using UtilSys;

public class Info
{
    /// <summary>
    /// The account snapshot that nearly every query below reads and several setters write. Only
    /// accountLv guards against it being null; the other members throw NullReferenceException if it
    /// is unset.
    /// </summary>
    public static JAccountInfo jAccountInfo;		// Save Account Infomation

    public static byte byArenaGrade;
    public static short sArenaPoint;

    public static string g_strTempMail = string.Empty;
	public static string g_strTempPass = string.Empty;
    public static int curTutoGroup = 99;

    public static bool saved_BattleBoost = false;       // first boost
    public static bool bLvUpState = false;

    /// <summary>
    /// Private backing flags written by the autoSkillForRec, maxSkill, minSkill and hideBattleUI
    /// setters.
    /// </summary>
    static bool _autoSkillforRecord = false;
    static bool _maxSkill = false;
    static bool _minSkill = false;
    static bool _hideBattleUI = false;	
    

    // Inventory Info.
    public static List<long> m_listMatItemUID = new List<long>();
    public static List<long> m_listRefreshQueue = new List<long>();
    public static EUnitAttr			m_eEvolStoneAttr = EUnitAttr.eRED;			// Item Enhance 할때 들어가는 Stone 속성

    // Selected Item Info.
    public static FrameItemSlot _selectedItem = null;                           // PageItem 에서 클릭된 단일 아이템
    public static long              matItemUID = CDefine.__INVALID_UID;          // 품게역할 유닛 UID

    public static long              ItemEvolMat1 = CDefine.__INVALID_UID;         // PopupItemEvol 에서 선택된 재료아이템 1
    public static long              ItemEvolMat2 = CDefine.__INVALID_UID;         // PopupItemEvol 에서 선택된 재료아이템 2

    public static long              ItemEvolResult = CDefine.__INVALID_UID;         // PopupItemEvol 에서 선택된 재료아이템 완료

    static FrameItemSlot.EState eItemSlotState = FrameItemSlot.EState.eNormal;   // ItemSlot 상태
    /// <summary>
    /// -99 is the "nothing selected" value, the same one _selectedItemUID falls back to when no
    /// slot is selected.
    /// </summary>
    public static long nSaveSelectedItemUID = -99;

    public static Queue<JItemInfo> m_qItemShowMsgBox = new Queue<JItemInfo>();
    public static Queue<JUnitInfo> m_qUnitShowMsgBox = new Queue<JUnitInfo>();

    public static byte DBUID = 0;

    public static bool bBoostEnable
    {
        get { return true; }
    }
    public static bool bGuildBuffEnable
    {
        // True only while the guild buff timer is positive. It reads through m_jGuildInfo, so both
        // the account and its guild info must be present.
        get { return jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime > 0; }
    }

	//────────────────────────────────────────
	// Account Info.
	//────────────────────────────────────────
	public static short accountLv { get { 
		// Returns -1 before an account is loaded, so callers can tell "no account" apart from a
		// real level. Otherwise the level is derived from total account experience by the settings
		// table and narrowed to short.
		if(jAccountInfo == null)
			return -1;
		return (short) JData.Settings.GetAccountLv(jAccountInfo.m_nExp); } }
	
	//────────────────────────────────────────
	// UnitInfo.
	//────────────────────────────────────────
	public static bool UnitGetInfo( long nUnitUID, out JUnitInfo jUnitInfo )
    {
		// Plain dictionary lookup. On a miss it returns false and jUnitInfo gets the type's
		// default value, so callers must check the result before using it.
		return jAccountInfo.m_dictUnit.TryGetValue( nUnitUID, out jUnitInfo );
    }		
		
	//────────────────────────────────────────
	// ItemInfo.
	//────────────────────────────────────────
	public static bool ItemGetInfo( long nItemUID, out JItemInfo jItemInfo )
    {
		// Same contract as UnitGetInfo, but over the account's item dictionary.
		return jAccountInfo.m_dictItem.TryGetValue( nItemUID, out jItemInfo );
    }
	
	// 장착된 무기,악세서리 UID 반환 => 단순 UID
	public static long ItemGetEquip( long nUnitUID, JDict.EEquipType eEquipType )
    {
		JItemEquipUID   jItemEquipUID = new JItemEquipUID();
		// Equipment is recorded per unit, not per item. A unit with no record has nothing
		// equipped, so the invalid UID comes back for either slot.
		if (!jAccountInfo.m_dictItemEquip.TryGetValue( nUnitUID, out jItemEquipUID ))
            return CDefine.__INVALID_UID;

		// Only weapon and accessory slots are stored. Any other equip type falls through to the
		// invalid UID.
		switch( eEquipType )
        {
		case EEquipType.eITEM_WEAPON:			return   jItemEquipUID.m_nWeaponUID;
		case EEquipType.eITEM_ACCESSORY:		return     jItemEquipUID.m_nAccessoryUID;
		}

		return CDefine.__INVALID_UID;
	}

    public static JItemMinInfo ItemGetPVPEnemyEquip(long nUnitUID, EEquipType eEquipType)
    {
        // Linear scan of the enemy's equipped items for the current PVP match. The first entry
        // whose unit UID and slot index both match is returned, and null means that slot is empty.
        // The list starts as null, so it must be assigned before this is called.
        for (int i = 0; i < m_listPVPEnemyItemInfo.Count; i++)
        {
            if (m_listPVPEnemyItemInfo[i].m_nEquipUnitUID != nUnitUID)
                continue;

            // The stored slot index is compared with the numeric value of EEquipType, so the two
            // encodings must agree.
            if (m_listPVPEnemyItemInfo[i].m_byEquipIdx != (int)eEquipType)
                continue;

            return m_listPVPEnemyItemInfo[i];
        }

        return null;
    }

	public static int UnitLineupCnt()
    {
        Dictionary<long, JUnitDequeInfo>  dicUnitDequeInfo = new Dictionary<long, JUnitDequeInfo>();
        // Counts the units in the party chosen by m_byteSelectedParty, which is the challenge
        // party while a challenge dungeon is active. A party with no entry counts as 0.
        if( jAccountInfo.m_dictDequeUnit.TryGetValue( m_byteSelectedParty, out dicUnitDequeInfo ) )
        {
            return dicUnitDequeInfo.Count;
        }

        return 0;
    }

	// 해당 유닛 능력 개방조건 확인
	public static int UnitCheckEnable(long nUnitUID, int eCheckFlag)
    {
		// Bit-mask query: eCheckFlag says which EChkFlag checks to run, and the return holds only
		// the bits that passed. E.g. passing Levelup|Evolution for a unit below max level can
		// return at most Levelup. A missing unit or dictionary entry yields 0.
		int retFlag = 0;

		JUnitInfo	jUnitInfo = new JUnitInfo();
		if (!UnitGetInfo( nUnitUID, out jUnitInfo ))
			return retFlag;

        JDictUnitInfo dictUnit = DictSys.DictUnity.single.InfoUnit.GetUnitInfo( (short)jUnitInfo.m_sUnitID );
		if( dictUnit == null )
			return retFlag;

		// The level cap comes from the unit's grade, and the current level is derived from
		// accumulated experience clamped against that cap.
		byte byMaxLevel = DictSys.DictUnity.single.InfoUnit.GetMaxUnitLv( dictUnit.m_byGrade );
		int nLevel = DictSys.DictUnity.single.InfoSettings.GetUnitLv( byMaxLevel, (int)jUnitInfo.m_nUnitExp );

		// Lv-Up
		if( (eCheckFlag & EChkFlag.Levelup) != 0 && nLevel < byMaxLevel )
        {
			retFlag |= EChkFlag.Levelup;
		}

		// Upgrade Event Check
		if( (eCheckFlag & EChkFlag.Upgrade) != 0 &&  DictSys.DictUnity.single.InfoUnit.GetCheckUpgrade(	(byte)jUnitInfo.m_byUpgLv, (byte)jUnitInfo.m_byOverLimit ) )
        {
			// Upgrade availability is judged from the upgrade level together with the over-limit
			// count, not from the upgrade level alone.
			retFlag |= EChkFlag.Upgrade;
        }

		// Evolution Check
		if( (eCheckFlag & EChkFlag.Evolution) != 0 && (byte)jUnitInfo.m_byUpgLv >= nMininumEvolutionUpg && nLevel >= byMaxLevel && (int)dictUnit.m_byGrade < nMaxGrade  )
        {
			// Evolution needs three things at once: upgrade level of at least nMininumEvolutionUpg
			// (5), the grade's max level reached, and a grade below nMaxGrade (6). E.g. a grade-6
			// unit never gets this bit, whatever its level.
			retFlag |= EChkFlag.Evolution;
        }

		// Overlimit Check
		if( (eCheckFlag & EChkFlag.Overlimit) != 0 )
        {
			// overlimit count in unitinfo
            JDictUnitGradeInfo   jGradeInfo = new JDictUnitGradeInfo();
            // A grade missing from the grade table leaves the Overlimit bit off. Otherwise the bit
            // is set while the unit's over-limit count is still below the grade's allowance.
            if (DictSys.DictUnity.single.InfoUnit.m_dictUnitGrade.TryGetValue(dictUnit.m_byGrade, out jGradeInfo))
            {
                if ((byte)jUnitInfo.m_byOverLimit < jGradeInfo.m_byOverLimitCount)
                {
                    retFlag |= EChkFlag.Overlimit;
                }
            }
            
		}

		// Returns only the checks that were both requested and satisfied.
		return retFlag;
	}
	// 해당 유닛 진화 on/off 여부.
	public static bool CheckEvolution(long nUnitUID)
    {
		// Runs the Evolution check of UnitCheckEnable first, then re-checks upgrade level and max
		// level through the JData tables. All conditions must pass for true.
		if ((UnitCheckEnable( nUnitUID, (int)EChkFlag.Evolution ) & EChkFlag.Evolution) == 0)
        {
			return false;
		}

        JUnitInfo jUnitInfo = new JUnitInfo();
        if (!UnitGetInfo(nUnitUID, out jUnitInfo))
        {
			return false;
		}

		if( (byte)jUnitInfo.m_byUpgLv < nMininumEvolutionUpg )
        {
			return false;
        }

		// The cap is looked up from the unit's grade by unit ID, and the current level comes from
		// JData by UID. This second path must agree with the level test in UnitCheckEnable.
		byte byMaxLevel       = JData.Unit.GetMaxUnitLv( JData.Unit.GetUnitGrade( (short)jUnitInfo.m_sUnitID ) );
		byte byCurLevel       = (byte)JData.UnitGetLevel( nUnitUID );
		
		if( byCurLevel < byMaxLevel )
        {
			return false;
        }

		return true;
	}

    // 해당 아이템 능력 개방조건 확인
	public static int ItemCheckEnable( long nItemUID, int eCheckFlag ) {
		// Item version of UnitCheckEnable, with the same mask-in, bits-out contract. A missing
		// item or item-dictionary entry gives 0.
		int retFlag = 0;

        JItemInfo jItemInfo = new JItemInfo();
        if( !ItemGetInfo( nItemUID, out jItemInfo ) )
			return retFlag;

		JDictItemInfo      dictItem = JData.Item.GetItemInfo( (short)jItemInfo.m_sItemID );
		if ( dictItem == null )
			return retFlag;


		// UpGrade Event Check
		if( (eCheckFlag & EChkFlag.Upgrade) != 0 &&  JData.Unit.GetCheckUpgrade( (byte) jItemInfo.m_byUpgLv, (byte) jItemInfo.m_byOverLimit ) ) {
			// Reuses the unit upgrade rule table for items, passing the item's upgrade level and
			// over-limit count.
			retFlag |= EChkFlag.Upgrade;
		}

		// Evolution Check
		if( (eCheckFlag & EChkFlag.Evolution) != 0 && (byte) jItemInfo.m_byUpgLv >= nMininumEvolutionUpg && 
            (int) dictItem.m_byGrade < nMaxGrade  ) {
			// Unlike units, items have no level requirement here: upgrade level ≥ 5 and a grade
			// below 6 are enough.
			retFlag |= EChkFlag.Evolution;
		}

		// Overlimit Check
		if( (eCheckFlag & EChkFlag.Overlimit) != 0 ) {
			JDictItemGradeInfo  jGradeInfo = new JDictItemGradeInfo();
			// Over-limit allowance comes from the item grade table. A grade absent from that table
			// never sets the bit.
			if( JData.Item.m_dicItemGradeInfo.TryGetValue( dictItem.m_byGrade, out jGradeInfo ) ) {
				if( (byte) jItemInfo.m_byOverLimit < jGradeInfo.m_byOverLimitCount ) {
					retFlag |= EChkFlag.Overlimit;
				}
			}

		}

		return  retFlag;
    }

	// 해당 아이템 진화 가능 여부.
	public static bool ItemCheckEvolution(long nItemUID)
	{
		// Looser than ItemCheckEnable's evolution test: it only requires the item to exist with
		// upgrade level of at least nMininumEvolutionUpg. It does not look at grade.
		JItemInfo jItemInfo = new JItemInfo();
		if (!ItemGetInfo(nItemUID, out jItemInfo))
		{
			return false;
		}

		if ((byte)jItemInfo.m_byUpgLv < nMininumEvolutionUpg)
		{
			return false;
		}

		return true;
	}


	//────────────────────────────────────────
    // Single Compare
	//────────────────────────────────────────
    public static bool IsSameAttribute(long nUnitUID1, long nUnitUID2)
    {
		// Both units must exist in the account, or the answer is false. The comparison itself is
		// delegated to the unit dictionary by unit ID.
		JUnitInfo   jUnitInfo1 = new JUnitInfo();
		JUnitInfo   jUnitInfo2 = new JUnitInfo();
		if( !UnitGetInfo( nUnitUID1, out jUnitInfo1 ) || 
            !UnitGetInfo( nUnitUID2, out jUnitInfo2 ) )
			return false;

		return DictSys.DictUnity.single.InfoUnit.IsSameAttribute( (short) jUnitInfo1.m_sUnitID, (short) jUnitInfo2.m_sUnitID );
    }
	
	public static bool IsSameGrade (long nUnitUID1, long nUnitUID2)
    {
		// Same pattern as IsSameAttribute, comparing grade instead of attribute.
		JUnitInfo   jUnitInfo1 = new JUnitInfo();
		JUnitInfo   jUnitInfo2 = new JUnitInfo();
		if( !UnitGetInfo( nUnitUID1, out jUnitInfo1 ) || 
            !UnitGetInfo( nUnitUID2, out jUnitInfo2 ) )
			return false;

		return DictSys.DictUnity.single.InfoUnit.IsSameGrade( (short) jUnitInfo1.m_sUnitID, (short) jUnitInfo2.m_sUnitID );
	}

	public static bool ItemIsSameGrade (long nItemUID1, long nItemUID2)
    {
		JItemInfo   itemInfo1 = new JItemInfo();
		JItemInfo   itemInfo2 = new JItemInfo();
		if( !ItemGetInfo( nItemUID1, out itemInfo1 ) || 
            !ItemGetInfo( nItemUID2, out itemInfo2 ) )
			return false;

		// Grade comparison for two owned items. A missing item yields false.
		return JData.Item.IsSameGrade( (short) itemInfo1.m_sItemID, (short) itemInfo2.m_sItemID );
	}

	public static bool ItemIsSameEquipType (long nItemUID1, long nItemUID2)
    {
		JItemInfo   itemInfo1 = new JItemInfo();
		JItemInfo   itemInfo2 = new JItemInfo();
		if( !ItemGetInfo( nItemUID1, out itemInfo1 ) || !ItemGetInfo( nItemUID2, out itemInfo2 ) )
			return false;

		// Despite the variable names, any two items are compared. Both must have dictionary
		// entries, or the result is false.
		JDictItemInfo      dictWeapon = JData.Item.GetItemInfo( (short) itemInfo1.m_sItemID );
		JDictItemInfo      dictAcc = JData.Item.GetItemInfo( (short) itemInfo2.m_sItemID );
		if( dictWeapon == null || dictAcc == null )
			return false;

		// True when both items share the same dictionary equip type.
		return dictWeapon.m_eType == dictAcc.m_eType;
	}

	public static bool ItemIsSameEquipType (long nItemUID, EEquipType eType)
    {
		JItemInfo   itemInfo = new JItemInfo();
		if( !ItemGetInfo( nItemUID, out itemInfo ) )
			return false;

		JDictItemInfo      dictItem = JData.Item.GetItemInfo( (short) itemInfo.m_sItemID );
		if( dictItem == null )
			return false;

		// Checks one owned item's dictionary type against a given equip type. A missing item or
		// dictionary entry yields false.
		return dictItem.m_eType == eType;
	}
	


	//────────────────────────────────────────
	// Returns
	//────────────────────────────────────────
	public static void	SetStone (EUnitAttr eAttr, short sVal) {
        // Insert-or-overwrite of the stone count for one attribute. The value replaces the old one
        // and is not added to it.
        if (jAccountInfo.m_dictEvlStone.ContainsKey(eAttr))
        {
            jAccountInfo.m_dictEvlStone[eAttr] = sVal;
        }
        else
        {
            jAccountInfo.m_dictEvlStone.Add(eAttr, sVal);
        }
	}

    public static short GetStoneCnt( EUnitAttr eAttr )
    {
        short nCount = 0;
        // On a miss TryGetValue leaves nCount at 0, so an attribute with no entry reads as zero
        // stones.
        if (!jAccountInfo.m_dictEvlStone.TryGetValue(eAttr, out nCount))
            return nCount;
		
		return nCount;
	}

	public static int GetMoney( EMoneyType eMoneyType ) {
		// Maps a currency type to the matching account field. Gold and cubic are narrowed from
		// their stored type to int, and the stones are read through GetStoneCnt.
		switch( eMoneyType ) {
		case EMoneyType.eGold :				return (int) jAccountInfo.m_nGold;
		case EMoneyType.eCubic :			return (int) jAccountInfo.m_nCubic;
		case EMoneyType.eAdvCompass :		return jAccountInfo.m_sAdvCompass;	
		case EMoneyType.eBossCompass :		return jAccountInfo.m_sBossCompass;	
		case EMoneyType.eDimCompass :		return jAccountInfo.m_sDIMCompass;	
		case EMoneyType.eFriendPoint :		return (short) jAccountInfo.m_sFriendPoint;	
		case EMoneyType.eFamePoint :		return 0;	// 사용하지 않는 머니	
		case EMoneyType.eRedStone :			return GetStoneCnt( EUnitAttr.eRED );		// charac 상시 보유
		case EMoneyType.eBlueStone :		return GetStoneCnt( EUnitAttr.eBLUE );		// charac 상시 보유	
		case EMoneyType.eGreenStone :		return GetStoneCnt( EUnitAttr.eGREEN );		// charac 상시 보유	
		case EMoneyType.eWhiteStone :		return GetStoneCnt( EUnitAttr.eWHITE );		// charac 상시 보유	
		case EMoneyType.eBlackStone :		return GetStoneCnt( EUnitAttr.eBLACK );		// charac 상시 보유
		case EMoneyType.eSweep :			return jAccountInfo.m_sSweep;	
		case EMoneyType.eUnknownFragment :		// 미확인 조각	
			short   sFragementCount;
			// The fragment dictionary is keyed by the byte value of the currency enum itself, so
			// the same key must be used when writing it in SetMoney.
			if( !jAccountInfo.m_dicFragmentCount.TryGetValue( (byte) EMoneyType.eUnknownFragment, out sFragementCount ) ) {
				return 0;
			}
			return sFragementCount;
		// Types with no case here, ePvpCompass among them, read as 0.
		default :							return  0;
		} 
	}

    public static void SetMoney(EMoneyType eMoneyType, int nValue)
    {
        // Writes split by type. Gold, cubic, the compasses and friend points are handed to GUIMgr
        // refresh calls, while stones, sweeps and fragments are written straight into
        // jAccountInfo. Fame points are ignored.
        switch(eMoneyType)
        {
            case EMoneyType.eGold:
                GUIMgr.single.RefreshGold(nValue);
                break;
            case EMoneyType.eCubic:
                GUIMgr.single.RefreshCubic(nValue);
                break;

            case EMoneyType.eAdvCompass:
                // Compass and friend-point values are narrowed to short before being passed on.
                GUIMgr.single.RefreshKeyAdv((short)nValue);
                break;
            case EMoneyType.eBossCompass:
                GUIMgr.single.RefreshKeyBoss((short)nValue);
				break;
			case EMoneyType.eDimCompass:
				GUIMgr.single.RefreshKeyDim( (short) nValue );
				break;
			case EMoneyType.ePvpCompass:
				GUIMgr.single.RefreshKeyPVP( (short) nValue );
                break;

            case EMoneyType.eFriendPoint:
				GUIMgr.single.RefreshFriendPoint( (short) nValue );
                break;
            case EMoneyType.eFamePoint:
				break;

            case EMoneyType.eRedStone:
				// Stones go through SetStone, so a first write creates the attribute's entry.
				SetStone( EUnitAttr.eRED, (short) nValue );
				break;
            case EMoneyType.eBlueStone:
				SetStone( EUnitAttr.eBLUE, (short) nValue );
				break;
            case EMoneyType.eGreenStone:
				SetStone( EUnitAttr.eGREEN, (short)nValue );
				break;
            case EMoneyType.eWhiteStone:
				SetStone( EUnitAttr.eWHITE, (short)nValue );
				break;
            case EMoneyType.eBlackStone:
				SetStone( EUnitAttr.eBLACK, (short) nValue );
				break;

            case EMoneyType.eSweep:
				// Sweep count is stored directly, truncated to short.
				jAccountInfo.m_sSweep = (short) nValue;
				break;
            case EMoneyType.eUnknownFragment://    미확인 조각 파편 갯수
            {
                // Insert-or-overwrite under the enum's byte value, matching the key GetMoney
                // reads.
                if (!jAccountInfo.m_dicFragmentCount.ContainsKey((byte)eMoneyType))
                {
                    jAccountInfo.m_dicFragmentCount.Add((byte)eMoneyType, (short)nValue);
                }
                else
                {
                    jAccountInfo.m_dicFragmentCount[(byte)eMoneyType] = (short)nValue;
                }
                break;
            }
		}
	}


	// Item Enhace시 진화석 몇개 필요한지.
	public static int ItemGetEvolStoneCount()
    {
		// Returns 0 when neither evolution material slot is filled.
		if (ItemEvolMat1 == CDefine.__INVALID_UID && ItemEvolMat2 == CDefine.__INVALID_UID)
        {
			return 0;
		}

		long nItemUID = CDefine.__INVALID_UID;
		// Mat1 takes priority, and Mat2 is used only when Mat1 is empty. The stone count then
		// follows from that one material's grade.
		if(ItemEvolMat1 != CDefine.__INVALID_UID)
        {
			nItemUID = ItemEvolMat1;
        }
        else
        {
			nItemUID = ItemEvolMat2;
		}

        JClass.JItemInfo jItemInfo = new JClass.JItemInfo();
        if(!ItemGetInfo( nItemUID, out jItemInfo ))
        {
			return 0;
		}

		JDictItemInfo      dictItem = JData.Item.GetItemInfo( (short) jItemInfo.m_sItemID );
		if (dictItem == null)
        {
			return 0;
		}

		// Stone cost is decided purely by the material item's dictionary grade.
		return JData.Item.GetUseStoneCountByItemGrade( dictItem.m_byGrade );
	}
	
	// 편성 확인.
	public static bool IsLeaderAnyParty(long nUnitUID)
    {
		// Treats party indexes as 0 through Count-1 and asks IsLeader for each. Party keys outside
		// that range are not visited.
		for (byte idx = 0; idx < jAccountInfo.m_dictDequeUnit.Count; ++idx)
        {
			if (IsLeader(nUnitUID, idx))
            {
				return true;
			}
		}

		return false;
	}
	
	public static bool IsLeader(long nUnitUID, byte byPartyIdx)
    {
		Dictionary< long, JUnitDequeInfo >		   dicUnitDequeInfo = new Dictionary< long, JUnitDequeInfo >();
		// A missing party, or a unit that is not in it, counts as not leader.
		if (!jAccountInfo.m_dictDequeUnit.TryGetValue( byPartyIdx, out dicUnitDequeInfo ))
        {
			return false;
		}
        
		JUnitDequeInfo     uniDequeInfo = new JUnitDequeInfo();
        if (!dicUnitDequeInfo.TryGetValue( nUnitUID, out uniDequeInfo ))
        {
			return false;
		}

		// The leader flag lives on the per-party slot entry, so a unit can be leader in one party
		// and not in another.
		return uniDequeInfo.m_bLeader;
	}


    public static void SetLeader(byte byPartyIdx, long nUnitUID)
    {
		// The tutorial is notified before any validation, so even an invalid UID still triggers
		// the leader-change check.
		JTuto.obj.Check( JDict.ETutoCheck.eLeaderChange, string.Empty );

		// An invalid UID leaves the party unchanged.
		if( nUnitUID == CDefine.__INVALID_UID ) return;


		bool       		bSetLeader = false;

        JUnitDequeInfo      jOriginLeader = new JUnitDequeInfo();
        Dictionary<long, JUnitDequeInfo>    dicUnitDequeInfo = new Dictionary<long, JUnitDequeInfo>();
        if (jAccountInfo.m_dictDequeUnit.TryGetValue( byPartyIdx, out dicUnitDequeInfo ))
        {
			Dictionary<long, JUnitDequeInfo>.Enumerator	enumer = dicUnitDequeInfo.GetEnumerator();
			while( enumer.MoveNext() ) {
				JUnitDequeInfo     unitDequeInfo = enumer.Current.Value;
				if (enumer.Current.Key == nUnitUID)
                {
					// Target is already leader, so there is nothing to swap.
					if( unitDequeInfo.m_bLeader ) return;

					unitDequeInfo.m_bLeader = true;
					bSetLeader = true;
				}
				else if (unitDequeInfo.m_bLeader)
                {
					// Returns without change when the current leader entry already carries the
					// target's UID under a different key.
					if (unitDequeInfo.m_nUnitUID == nUnitUID)
                        return;

					// Remembers the previous leader so its flag can be cleared only once the new
					// leader is confirmed.
					jOriginLeader = unitDequeInfo;
				}
			}
		}

		// The old leader is demoted only when the target was found in the party. A target outside
		// the party leaves leadership untouched.
		if (bSetLeader)
        {
			jOriginLeader.m_bLeader = false;
		}
	}

	public static long GetLeaderUID(byte byPartyIdx)
    {
		Dictionary< long, JUnitDequeInfo >      pDequeUnit = new Dictionary<long, JUnitDequeInfo>();
		// Returns the key of the first entry flagged as leader. A missing party or a party without
		// a leader gives the invalid UID.
		if (jAccountInfo.m_dictDequeUnit.TryGetValue( byPartyIdx, out pDequeUnit))
        {
			Dictionary<long, JUnitDequeInfo>.Enumerator	enumer = pDequeUnit.GetEnumerator();
			while( enumer.MoveNext() ) {
				JUnitDequeInfo     dequeInfo = enumer.Current.Value;
				if (dequeInfo.m_bLeader)
                {
					return enumer.Current.Key;
				}
			}
		}

		return CDefine.__INVALID_UID;
	}
	
	// 해당 던전 도전권 여부.
	public static bool CheckDungeonProgess(short sCurDunID, EDunLv eDunDiff) {
		JDictDungeonInfo   jDictDungeonInfo = new JDictDungeonInfo();
		// The dungeon must exist and must open at or below the requested difficulty. Only then
		// does the account's progress (stored level and dungeon ID) decide whether it can be
		// challenged.
		if( JData.Dungeon.GetDungeon( sCurDunID, out jDictDungeonInfo ) 
            && jDictDungeonInfo.m_eAppearDunDiff <= eDunDiff) 
        {
			return JData.Dungeon.CheckDuneonProgress( eDunDiff, sCurDunID, 
                (JDict.EDunLv) jAccountInfo.m_byDunProgressLv, jAccountInfo.m_sDunProgressID );
		} else {
            // Logged whenever the first test fails, including when the dungeon exists but its
            // appear difficulty is above the requested one.
            Debug.LogError("Cannot found dungeoninfo " + sCurDunID);
		}
		return false;
	}

    public static string GetCurPartyStr()
    {
        // Party 0 gets its own label key. Any other index is shown as a label plus the number,
        // e.g. party 3 → "<UI0030 text> 3".
        if (m_byteSelectedParty == 0)           // 일반 덱
            return Strings.GetSTR("UI0039");
        else                                    // 기타 덱
            return Strings.GetSTR("UI0030") + " " + m_byteSelectedParty;
    }

	
	// 유닛에 연결된 정보 삭제.
	public static void UnitRemove (long nDelUnitUID)
    {
		// Removes the unit and unlinks its equipment. The items stay in m_dictItem, but their
		// owner becomes the invalid UID. Party entries in m_dictDequeUnit are not touched here.
		jAccountInfo.m_dictUnit.Remove( nDelUnitUID );

        JItemEquipUID jItemEquip = new JItemEquipUID();
        if( jAccountInfo.m_dictItemEquip.TryGetValue( nDelUnitUID, out jItemEquip ) )
        {
            JItemInfo jItemInfo = new JItemInfo();
            // Each slot is cleared only if it holds a UID and the item still exists, so a
            // half-filled equip record is handled.
            if (jItemEquip.m_nWeaponUID != CDefine.__INVALID_UID && jAccountInfo.m_dictItem.TryGetValue(jItemEquip.m_nWeaponUID, out jItemInfo))
                jItemInfo.m_nEquipUnitUID = CDefine.__INVALID_UID;

            if (jItemEquip.m_nAccessoryUID != CDefine.__INVALID_UID && jAccountInfo.m_dictItem.TryGetValue(jItemEquip.m_nAccessoryUID, out jItemInfo))
                jItemInfo.m_nEquipUnitUID = CDefine.__INVALID_UID;

            // The equip record goes last, after both items were unlinked through it.
            jAccountInfo.m_dictItemEquip.Remove(nDelUnitUID);
        }
	}

	public static string GetResName(long nUnitUID, string strOriginRes)
    {
		// Resource names are compared lowercase, so both the default and the costume name are
		// lowercased on return.
		strOriginRes = strOriginRes.ToLower();

		// get costume id
		short	sCostumeID = -1;
		// Costume lookup order: preview first, then another player's costume, then the account's
		// own equipped costume. The first hit wins, and a unit found in none keeps its default
		// resource.
		if( !m_dicCostumePreview.TryGetValue( nUnitUID, out sCostumeID ) 
            && !m_dicCostumeOther.TryGetValue( nUnitUID, out sCostumeID ) 
            && !jAccountInfo.m_dicCostumeEquip.TryGetValue( nUnitUID, out sCostumeID )
            )
        {
			return strOriginRes;
		}

		// A stored -1 means no costume for that source, so the default resource is used.
		if(sCostumeID == -1)
        {
			return strOriginRes;
		}
        
		// A costume ID with no dictionary entry logs an error and falls back to the default
		// resource, not to a blank.
		JDictCostumeInfo   jCostumeInfo = JData.Unit.GetCostumeInfo( sCostumeID );
        if (jCostumeInfo == null)
        {
            Debug.LogError("Cannot found costume resource " + sCostumeID);
			return strOriginRes;
		}

		return jCostumeInfo.m_strResourceID.ToLower();
	}

	// nPartyPos를 포함하는 UnitInfo의 UID 반환. 없으면 CDefine.__INVALID_UID
	public static long GetExtendUnitUIDByPartyIdx(int nPartyPos)
    {
		// Works on the current party. Returns the UID of the unit occupying nPartyPos, either as
		// its anchor cell or through an extension from a neighbouring anchor.
		Dictionary<long, JUnitDequeInfo > dicUnitDequeInfo = null;
		if( !jAccountInfo.m_dictDequeUnit.TryGetValue( m_byteSelectedParty, out dicUnitDequeInfo ) ) {
			return CDefine.__INVALID_UID;
		}

		// 주변에 있는지 찾는다
		int[] nArrayNeighberPosIdx = new int[] {	(nPartyPos%3 < 2 ? nPartyPos+1 : -1), 
													(nPartyPos>2 ? nPartyPos-3 : -1)  };

		// 본인 또는 주변 곧 본인이 확장한 유닛을 반환
		Dictionary<long, JUnitDequeInfo>.Enumerator	enumer = dicUnitDequeInfo.GetEnumerator();
		// Neighbours checked: the cell to the right (nPartyPos+1, unless in the right column) and
		// the cell above (nPartyPos-3, unless in the top row). E.g. pos 4 → 5 and 1; pos 2 → none
		// and none is above row 0 so [-1, -1].
		while( enumer.MoveNext() ) {
			KeyValuePair< long, JUnitDequeInfo>		kvp = enumer.Current;

			// An exact anchor match wins immediately.
			if( kvp.Value.m_byUnitPosition == nPartyPos ) {
				return kvp.Value.m_nUnitUID;
			}
			for( int i=0; i<nArrayNeighberPosIdx.Length; ++i ) {
				if( nArrayNeighberPosIdx[i] == kvp.Value.m_byUnitPosition ) {
					JUnitInfo      jUnitInfo;
					// A deque entry whose unit is missing is skipped.
					if( !UnitGetInfo( kvp.Value.m_nUnitUID, out jUnitInfo ) )
						continue;

					JDictUnitInfo      jDictUnitInfo = JData.GetUnitInfo( (short) jUnitInfo.m_sUnitID );

					// A wide unit anchored to the right extends left into nPartyPos, and a tall
					// unit anchored above extends down into it. Only immediate neighbours are
					// tested, so this finds one-cell extensions. The dictionary entry is used
					// without a null check.
					if( jDictUnitInfo.fillWidth>1 && i==0 ) {			// 확장유닛가로
						return kvp.Value.m_nUnitUID;
					} else if( jDictUnitInfo.fillVertical>1 && i==1 ) {	// 확장유닛세로
						return kvp.Value.m_nUnitUID;
					}

				}
			}
		}

		return CDefine.__INVALID_UID;
	}

	// 유닛 편성 가능 여부
	public static bool IsPutDeque( int idxPut, long uidPut ) {
		if( idxPut<0 ) return true;		// Out 은 오류 아님.

		int fillV = 1;				// 세로 개방칸 1이상 확장 유닛인가
		int fillW = 1;				// 가로 개방칸 1이상 확장 유닛인가

		JUnitInfo      jUnitInfo;
		// The unit being placed must exist and have a dictionary entry. Its footprint extends
		// fillW cells leftward and fillV cells downward from idxPut.
		if( !UnitGetInfo( uidPut, out jUnitInfo ) ) return false;

		JDictUnitInfo      jDictUnitInfo = JData.GetUnitInfo( (short) jUnitInfo.m_sUnitID );
		if( jDictUnitInfo==null )
			return false;

		// These overwrite the defaults of 1 set above.
		fillW = jDictUnitInfo.fillWidth;
		fillV = jDictUnitInfo.fillVertical;

		// 기존 유닛 편성
		Dictionary< long, JUnitDequeInfo >	dicUnitDequeInfo = null;
		// The party may be missing. dicUnitDequeInfo then stays null, and only the board-edge test
		// applies.
		jAccountInfo.m_dictDequeUnit.TryGetValue( m_byteSelectedParty, out dicUnitDequeInfo );

		// ────────────────────────────────────────▶ x+
		// │      0    1    2  
		// │   ┌────┬────┬────┐
		// │ 0 │ 0  │ 1  │ 2  │
		// │   ┌────┬────┬────┐
		// │ 1 │ 3  │ 4  │ 5  │ ← refIdx
		// │   ┌────┬────┬────┐
		// │ 2 │ 6  │ 7  │ 8  │
		// ▽   ┌────┬────┬────┐
		// y+
		//
		int		xOfPut = idxPut%3;
		// Slot index to grid coordinates, e.g. idxPut 5 → x 2, y 1.
		int		yOfPut = idxPut/3;

		// Footprint is columns from_xOfPut..xOfPut and rows yOfPut..to_yOfPut. E.g. a 2-wide unit
		// at idx 3 gives from_x -1 and is rejected. A 2-tall unit at idx 7 gives to_y 3 and is
		// rejected.
		int			from_xOfPut = xOfPut	  - fillW + 1;			// x축 확장 시작점 from ~ to  __to 는 기준 위치
		int			to_yOfPut	=  yOfPut + fillV - 1;			// yOfPut; Y축 끝 포인트

		// 유닛을 놓아야 할 idx 범위 벗어날 경우
		if( from_xOfPut<0 || xOfPut>2 ||
			yOfPut<0 || to_yOfPut>2 ) 
			return false;
		

		int		check_xOfPut, check_yOfPut;
		int		check_from_xOfPut, check_to_yOfPut;

		int		xGapOver = 0;
		// Each other placed unit's footprint is tested for rectangle overlap with the new one.
		if( dicUnitDequeInfo != null ) {
			Dictionary<long, JUnitDequeInfo>.Enumerator	enumer = dicUnitDequeInfo.GetEnumerator();
			while( enumer.MoveNext() ) {
				KeyValuePair< long, JUnitDequeInfo >	kvp = enumer.Current;
				if( kvp.Key == uidPut )
				{
					continue;	// 순서 변경 체크 패스
				}

				JUnitInfo      jUnitInfo2;
				if( !UnitGetInfo( kvp.Key, out jUnitInfo2 ) )
				{
					continue;
				}

				JDictUnitInfo      jDictUnitInfo2 = JData.GetUnitInfo( (short) jUnitInfo2.m_sUnitID );
				if( jDictUnitInfo2==null ) continue;

				// Same footprint math for the existing unit: anchor cell, leftward width, downward
				// height.
				check_xOfPut = kvp.Value.m_byUnitPosition%3;
				check_yOfPut = kvp.Value.m_byUnitPosition/3;

				// Units whose unit or dictionary data is missing are skipped above, so they never
				// block a placement.
				check_from_xOfPut = check_xOfPut - jDictUnitInfo2.fillWidth + 1;			// x축 확장 시작점 from ~ to  __to 는 기준 위치
				check_to_yOfPut		= check_yOfPut + jDictUnitInfo2.fillVertical - 1;		// yOfPut; Y축 끝 포인트


				// 충돌 체크.
				if( check_from_xOfPut>xOfPut || from_xOfPut>check_xOfPut || 
					check_yOfPut>to_yOfPut || yOfPut>check_to_yOfPut ) continue;

				// Overlapping a multi-cell unit is allowed only when dropping exactly on its
				// anchor, which is a swap. Any partial overlap with a big unit fails.
				if( jDictUnitInfo2.fillWidth>1 || jDictUnitInfo2.fillVertical>1 ) {
                    if (idxPut != kvp.Value.m_byUnitPosition)
					{
						return false;
					}
				}

				// 두 칸 이상 겹칠 수 없음.
				++xGapOver;
				// One overlapping single-cell unit is allowed, since it can be displaced. A second
				// overlap means the new footprint would cover two units, so placement fails.
				if (xGapOver >= 2)
                {
					return false;
				}
               
			}
		}
		// No blocking overlap was found, including when the party is empty.
		return true;

	}



	public static int CalcUnitMaxHP(JClass.JUnitInfo jUnitInfo, JDictUnitInfo jDictInfo)
    {
		// Level comes from the grade and experience, and feeds the base HP lookup together with
		// unit ID and upgrade level.
		int nLevel = JData.UnitGetLevel( jDictInfo.m_byGrade, (int)jUnitInfo.m_nUnitExp );

		// base value
		int	retHP = JData.Unit.GetUnitHP( (short) jUnitInfo.m_sUnitID, (byte)jUnitInfo.m_byUpgLv, (byte)nLevel );

		// add item
		long[] nEquippedUID = new long[] {
			ItemGetEquip( jUnitInfo.m_nUnitUID, EEquipType.eITEM_WEAPON ),		// weapon uid
			ItemGetEquip( jUnitInfo.m_nUnitUID, EEquipType.eITEM_ACCESSORY )	// accessory uid
		};

		// Ability totals indexed by EAbility. Each equipped item adds its two effect values to the
		// slot of their effect type, and only the MaxHP total is used. E.g. base 1000 plus a
		// weapon giving 50.6 MaxHP → 1050 after truncation.
		float[] ratio = new float[(int) EAbility.Max];
		for (int i = 0; i < nEquippedUID.Length; ++i)
        {
            JItemInfo       jItemInfo = new JItemInfo();
            if (!ItemGetInfo(nEquippedUID[i], out jItemInfo))
            {
				continue;
			}

			JDictItemInfo      dictItem = JData.Item.GetItemInfo( (short) jItemInfo.m_sItemID );
			if (dictItem == null)
            {
				continue;
			}

			// Effect types are used directly as array indexes, so they must lie in 0 ..
			// EAbility.Max-1.
			int[]  nType = new int[] {
				dictItem.m_jEffect1.m_nType,
				dictItem.m_jEffect2.m_nType
			};
            
			float[] fValue = new float[]
            {
				JData.Item.CalcItemAbility( dictItem.m_jEffect1.m_nType, (float) jItemInfo.m_fValue1, (byte)dictItem.m_byGrade, (byte) jItemInfo.m_byUpgLv ),
				JData.Item.CalcItemAbility( dictItem.m_jEffect2.m_nType, (float) jItemInfo.m_fValue2, (byte)dictItem.m_byGrade, (byte) jItemInfo.m_byUpgLv )
			};

			// Both effects of an item are always added, including ones that do not affect HP.
			for (int j = 0; j < 2; ++j)
            {
				ratio[nType[j]] += fValue[j];
			}
		}

		// item value add
		retHP += (int)ratio[(int) EAbility.MaxHP];

		// Base HP plus the summed equipment MaxHP bonus, with the bonus truncated toward zero.
		return retHP;
	}


	public static byte eliteDunClearCurrent {
		get { return jAccountInfo.m_byEliteDunClearCount;	}
		set { jAccountInfo.m_byEliteDunClearCount = value;	}
	}

	public static byte eliteDunClearMax {
		get { return JData.Statics.m_byDayEliteDunMaxClear; }
	}

	public static byte eliteDunClearRemain {
		// Daily elite clears left: the table's daily maximum minus the account's count, e.g. max 5
		// and 2 done → 3.
		get { return (byte) ( eliteDunClearMax-eliteDunClearCurrent );	}
	}
	
	// 소탕 사용가능 체크
	public static bool CheckUseSweep (short sDunID)
    {
        List<byte>         lstDictDungeonInfo = new List<byte>();
        // Sweep is allowed when the dungeon's recorded difficulty list contains the currently
        // selected difficulty. That difficulty depends on m_eCurDunType. A dungeon with no record
        // cannot be swept.
        if (jAccountInfo.m_dictDunState.TryGetValue(sDunID, out lstDictDungeonInfo))
        {
			return lstDictDungeonInfo.Contains( (byte)m_eCurSelectedDunDiff );
		}

		return false;
	}	
	// 해당 파티 unitPosition에 배치 가능 한지 판단. 3x3 외곽 + 확장유닛 겹침까지 고려하여 체크
	public static bool isPartyEmptySlot() {
		// Convenience overload that uses the current party.
		return isPartyEmptySlot( m_byteSelectedParty );
	}	
	public static bool isPartyEmptySlot (byte byPartyIdx)
    {
		Dictionary< long, JUnitDequeInfo >       pDequeUnit = new Dictionary<long, JUnitDequeInfo>();
		// A missing party returns false.
		if (!jAccountInfo.m_dictDequeUnit.TryGetValue( byPartyIdx, out pDequeUnit  ))
        {
			return false;
		}
		
		// One flag per grid position, marking both anchors and cells covered by extensions.
		bool[]     pArrUnitUsed = new bool[JConstant.MAX_POS_SIZE];	

        Dictionary<long, JUnitDequeInfo>.Enumerator	enumer = pDequeUnit.GetEnumerator();
        while( enumer.MoveNext() ) {
			KeyValuePair< long, JUnitDequeInfo >		kvp = enumer.Current;
			int unitPos = kvp.Value.m_byUnitPosition;

			// The anchor is marked before the unit lookup, so even an entry whose unit data is
			// missing occupies its cell.
			pArrUnitUsed[unitPos] = true;

			JUnitInfo      jUnitInfo;
			if( !UnitGetInfo( kvp.Value.m_nUnitUID, out jUnitInfo ) ) {
				continue;
			}

			// Tall units also fill the cell below (pos+3, only when not in the bottom row). Wide
			// units also fill the cell to the left (pos-1, only when not in the left column).
			JDictUnitInfo  jDictUnitInfo = JData.GetUnitInfo( (short) jUnitInfo.m_sUnitID );
			if (jDictUnitInfo == null)
            {
				continue;
			}

			// 세로 확장이 있을 수 있으니까.
			if (jDictUnitInfo.fillVertical > 1 && unitPos < 6)
				pArrUnitUsed[unitPos + 3] = true;
			// 가로 확장이 있을 수 있으니까.
			if (jDictUnitInfo.fillWidth > 1 && unitPos % 3 > 0)
				pArrUnitUsed[unitPos - 1] = true;

		}

        // 편성된 곳에 배치할 수 없는지
		foreach (bool bSlotUsed in pArrUnitUsed)
        {
			// Returns true as soon as any position is marked, so the result is true for any party
			// with at least one entry and false for an empty one.
			if (bSlotUsed)
            {
				return true;
			}
		}

		return false;
	}

    // 소탕 가능 던전 갯수
    public static short dungeonSweepableCnt
    {
        get
        {
            short   count = 0;
            // Counts sweepable dungeons up to the account's progress. The break assumes
            // m_dicDungeon enumerates in ascending dungeon ID, so everything after the first ID
            // beyond progress is skipped.
            foreach (KeyValuePair<short, JDictDungeonInfo> p in JData.Dungeon.m_dicDungeon)
            {
                if (p.Value.m_sDungeonID > jAccountInfo.m_sDunProgressID)
                    break;

                if (CheckUseSweep(p.Value.m_sDungeonID))
                    ++count;
            }

            return count;
        }
    }

	// 업데이트시 사용할 자동 체크.
	public static bool autoSkillForRec 
	{
        get { return false; }
		set { _autoSkillforRecord  = value; }
	}
	public static bool maxSkill 
	{
        get { return false; }
        // maxSkill and minSkill setters keep the two backing flags opposite: setting one to true
        // sets the other to false.
        set { _maxSkill = value; _minSkill = !value; }
	}
	public static bool minSkill {
        get { return false; }
        set { _minSkill = value;  _maxSkill = !value; }
	}
	public static bool hideBattleUI 
	{
        get { return false; }
        set { _hideBattleUI = value;  }
	}	

	// get:
    public static FrameItemSlot.EState m_eItemSlotState { get { return eItemSlotState; } set { eItemSlotState = value; } }
	public static long		_selectedItemUID 	
    {
		get 
        {
			// When no slot is selected the live UID is -99. Whenever the saved UID differs, it
			// replaces the live one, so the result always equals nSaveSelectedItemUID.
			long nSelectedItemUID = Info._selectedItem != null ? Info._selectedItem.itemUID : -99;
            if (Info.nSaveSelectedItemUID != nSelectedItemUID)
            {
                nSelectedItemUID = Info.nSaveSelectedItemUID;
            }
			return nSelectedItemUID;
		} 
	}

	public static long	GetItemEquipUnitUID(long nItemUID)
    {
        JItemInfo       jItemInfo = new JItemInfo();
        // Owner UID of an item. A missing item is reported as unequipped (invalid UID).
        if (!ItemGetInfo(nItemUID, out jItemInfo))
			return CDefine.__INVALID_UID;

		return jItemInfo.m_nEquipUnitUID;
	}
	
	public static bool	IsEquipItem(long nItemUID)
    {
		return !(GetItemEquipUnitUID( nItemUID ) == CDefine.__INVALID_UID);
	}


    // ADD SERVER SELECT
    static bool mServerSelect = false;
    /// <summary>
    /// Server-select flag: set by ServerSelect, cleared by ServerSelectLogin.
    /// </summary>
    public static void   ServerSelect() { mServerSelect = true;     }
    public static void   ServerSelectLogin() { mServerSelect = false; }
    public static bool  isServerSelect { get { return mServerSelect; } }


    static bool mNewbee = false;
    /// <summary>
    /// Newbee flag is raised by SetNewbee and lowered once the tutorial battle is done.
    /// </summary>
    public static void SetNewbee() { mNewbee = true; }
    public static void TutoBattleDone() { mNewbee = false; }
    public static bool isNewbee { get { return mNewbee; } }

    // Server Remaining Times
    static float fAdvRemainSec = 0f;
    static float fBossRemainSec = 0f;
    static float fPVPRemainSec = 0f;
    static float fDimRemainSec = 0f;
    public static int m_nAdvRemainSec
    {
        // Remaining times are stored as absolute deadlines on the realtime clock. E.g. setting 60
        // at t=100 stores 160; reading at t=130 gives 30 and at t=200 gives 0, never negative.
        get { return (int)Mathf.Max(0f, fAdvRemainSec - Time.realtimeSinceStartup); }
        set { fAdvRemainSec = Time.realtimeSinceStartup + value; }
    }
    public static int m_nBossRemainSec
    {
        get { return (int)Mathf.Max(0f, fBossRemainSec - Time.realtimeSinceStartup); }
        set { fBossRemainSec = Time.realtimeSinceStartup + value; }
    }
    public static int m_nPVPRemainSec
    {
        get { return (int)Mathf.Max(0f, fPVPRemainSec - Time.realtimeSinceStartup); }
        set { fPVPRemainSec = Time.realtimeSinceStartup + value; }
    }
    public static int m_nDimRemainSec
    {
        get { return (int)Mathf.Max(0f, fDimRemainSec - Time.realtimeSinceStartup); }
        set { fDimRemainSec = Time.realtimeSinceStartup + value; }
    }

	public static bool				is_pvp = false;						// pvp 전투씬 여부.


	// Selected Dungeon Info. & Battle Script Info.
	public static bool 				first_tutorial = false;				// 첫 전투일 경우. 전투씬에서 대화시작 검사.
	public static bool 				first_chartboost = false;				// 간단로그인 최초 1회 CHARTBOOST 인스톨 로그를 위한 변수
	public static short 			m_sReserveDunID = -1;				// 예약된 Dungeon List에서 클릭된 ID를 저장
	public static short 			m_sReserveEliteDunID = -1;
	public static EDunLv 			m_eReserveDunDiff = EDunLv.eMAX;
    public static short    m_sCurSelectedDunID = CDefine.__INVALID_ID;
    public static short    m_sCurSelectedEliteDunID = CDefine.__INVALID_ID;
    //────────────────────────────────────────
    //    Dungeon Info.
    static EDunLv m_eDunDiffAdven = EDunLv.eMAX;
    static EDunLv m_eDunDiffBoss = EDunLv.eMAX;
    static EDunLv m_eDunDiffWeekly = EDunLv.eMAX;
	static EDunLv m_eDunDiffWorldBoss = EDunLv.eMAX;

    public static EDunLv m_eCurSelectedDunDiff
    {
        get
        {
            // Each dungeon type keeps its own selected difficulty, so switching type restores that
            // type's last choice. Types without a case share the adventure slot.
            switch (m_eCurDunType)
            {
                case EDunType.eDunAdv:          return m_eDunDiffAdven;
                case EDunType.eDunBoss:         return m_eDunDiffBoss;
                case EDunType.eDunDim:          return m_eDunDiffWeekly;
                case EDunType.eDunWorldBoss:    return m_eDunDiffWorldBoss;
                // Elite dungeons always report the fixed elite difficulty.
                case EDunType.eDunElite:        return EDunLv.eDUN_ELITE;
                default:                        return m_eDunDiffAdven;
            }
        }
        set
        {
            switch (m_eCurDunType)
            {
                case EDunType.eDunAdv:
                    m_eDunDiffAdven = value;
                    break;
                case EDunType.eDunBoss:
                    m_eDunDiffBoss = value;
                    break;
                case EDunType.eDunDim:
                    m_eDunDiffWeekly = value;
                    break;
                case EDunType.eDunWorldBoss:
                    m_eDunDiffWorldBoss = value;
                    break;
                // Writes while in elite mode are dropped, since its difficulty is fixed.
                case EDunType.eDunElite:
                    break;
                default:
                    m_eDunDiffAdven = value;
                    break;
            }
        }
    }

	//───────────────────────────────────────
	// Boss Info
	//───────────────────────────────────────
    		
    public static Dictionary<long, JBossListInfo> m_dicBossList = new Dictionary<long, JBossListInfo>();
    public static Dictionary<long, float> m_dicBossRemainTime = new Dictionary<long, float>();

    public static long m_nCurSelectedBossUID = CDefine.__INVALID_UID;
    public static short m_sCurSelectedBossDunID = CDefine.__INVALID_ID;
    public static float m_fCurSelectedBossChangeHp = 0;
    public static float m_fCurSelectedBossMyTotalDmg = 0f;

    public static JBossListInfo GetBossInList(long uidBoss)
    {
        JBossListInfo jBossInfo;
        // Returns the dictionary type's default value when the boss UID is unknown.
        m_dicBossList.TryGetValue(uidBoss, out jBossInfo);
        return jBossInfo;
    }

    public static float GetBossRemainTime(long uidBoss)
    {
        float fRemainTime;
        // Unknown bosses report 0 seconds remaining.
        if (!m_dicBossRemainTime.TryGetValue(uidBoss, out fRemainTime))
            return 0f;
        return fRemainTime;
    }

    //────────────────────────────────────────
    //   Challenege Info.
    public static        EDunType    m_eCurDunType = EDunType.eMAX;

    public static long          m_uidBossFocus = CDefine.__INVALID_UID;
    public static long          m_nReserveBossUID = CDefine.__INVALID_UID;
    public static short          m_sCurSelectedWeeklyDunID = CDefine.__INVALID_ID;

    public static short					m_sSelectTowerFloor = 0;

    public static short m_sCurTowerFloor
    {
        // Tower floor reads and writes go straight to the account record.
        get { return jAccountInfo.m_sTowerFloor; }
        set { jAccountInfo.m_sTowerFloor = value; }
    }

    public static bool					m_bNextChallenge = false;			// 다음 문제 풀기 버튼 클릭여부
    public static JChallengeMonInfo m_jChallengeMonInfo = new JChallengeMonInfo();

    public static Dictionary<long, JChallengeUnitInfo> m_dictChallengeUnitInfo = 
        new Dictionary<long, JChallengeUnitInfo>();
        
	
	//────────────────────────────────────────
	// Deque & Lineup Info.
	static byte			m_byNormalParty = 0;
	/// <summary>
	/// Party index reserved for challenge dungeons. It is not settable through m_byteSelectedParty.
	/// </summary>
	static byte			m_byChallengeParty = 5;
	
	
	//────────────────────────────────────────
	public static byte		m_byteSelectedParty
    {
		get
        {
			byte	byParty = m_byNormalParty;
            // While the current dungeon type is challenge, the fixed challenge party is used
            // whatever normal party was chosen.
            if (m_eCurDunType == EDunType.eDunChallenge)
                byParty = m_byChallengeParty;
			return byParty;
		}
		// Setting always changes the normal party, so a write made during a challenge takes effect
		// only after leaving challenge mode.
		set { m_byNormalParty = value; }
	}


	//────────────────────────────────────────
	// Unit Slot Info
	//────────────────────────────────────────
	public static FramePartySlot _selectedUnit = null;	
	public static List<long> m_listMatUnitUID = new List<long>();
	public static long m_nMatUnitUID = CDefine.__INVALID_UID;	

	// Unit-Evolution Info	
	public static long	UnitEvolMat1 = CDefine.__INVALID_UID;
	public static long	UnitEvolMat2 = CDefine.__INVALID_UID;
    public static long UnitEvolResult = CDefine.__INVALID_UID;

    public static short UnitEvolMat1_showID = CDefine.__INVALID_ID;
    public static short UnitEvolMat2_showID = CDefine.__INVALID_ID;
    public static short UnitEvolResult_showID = CDefine.__INVALID_ID;

    public static bool m_bReincarnationUnit = false;

    //────────────────────────────────────────
    static FrameUnitSelector m_fragmentSelectUnit = null;
    static short m_sFragmentSelectedUnitID = CDefine.__INVALID_ID;
    public static short fragmentSelectUnitID { get { return m_sFragmentSelectedUnitID; } }
    public static FrameUnitSelector _fragmentSelectUnit
    {
        set
        {
            // The new ID is stored before the old selector refreshes, so the old selector redraws
            // against the new selection and can show itself as deselected. value must not be null.
            m_sFragmentSelectedUnitID = value.sUnitID;
            if (null != m_fragmentSelectUnit)
                m_fragmentSelectUnit.RefreshUISelected();
            m_fragmentSelectUnit = value;
            // The new selector refreshes last, after it became current.
            value.RefreshUISelected();
        }
    }

	//────────────────────────────────────────
	// 우편함 
	public static long	m_nCurrentPostUID = CDefine.__INVALID_UID;		// 현재 거래중 우체국 UID. 수령과 같이 사용.	

	//───────────────────────────────────────
	// Visit Info
	//────────────────────────────────────────
	public static string m_strVisitNick = string.Empty;		// visit 할 대상 닉네임.
	public static byte m_byVisitLevel = 1;		// visit 할 대상 레벨.
	public static List<JUnitInfo> m_listVisitUnitInfo = new List<JUnitInfo>();		// visit 할 대상 유닛 JUnitInfo리스트
	public static List<JUnitDequeInfo> m_listVisitUnitDequeInfo = new List<JUnitDequeInfo>();		// visit 할 대상 유닛 JUnitDequeInfo리스트

	//────────────────────────────────────────
	//  Event Info
	//────────────────────────────────────────
	public static GroupEventInfo groupEventInfo;
	public static List<JEventGoalInfo>	m_listEventGoalInfo = new List<JEventGoalInfo>();

    public static void RefreshEventList()
    {
        // Event actions go to whichever event UIs are registered, the popup, the group view or
        // both. Missing ones are skipped.
        if (puEventInfo != null)
            puEventInfo.RefreshList();
        if (groupEventInfo != null)
            groupEventInfo.RefreshList();
    }

    public static void ShowEventInfo(int nEventUID)
    {
        if (puEventInfo != null)
            puEventInfo.ShowEventInfo(nEventUID);
        if (groupEventInfo != null)
            groupEventInfo.ShowEventInfo(nEventUID);
    }

    public static void ShowEventList()
    {
        if (puEventInfo != null)
            puEventInfo.ShowEventList();
        if (groupEventInfo != null)
            groupEventInfo.ShowEventList();
    }

    public static void ReceiptEventReward(int nEventUID)
    {
        if (puEventInfo != null)
            puEventInfo.ReceiptReward(nEventUID);
        if (groupEventInfo != null)
            groupEventInfo.ReceiptReward(nEventUID);
    }

    //────────────────────────────────────────
    //  Popup & Page Info
    //────────────────────────────────────────
    public static PopupUnitUpgrade puUnitUpg;
    public static PopupUnitLevelup puUnitLvUp;
    public static PopupUnitEvolution puUnitEvol;
    public static PopupUnitOverlimit puUnitOver;
    public static PopupItemUpgrade puItemUpg;
    public static PopupItemEvolution puItemEvol;
    public static PopupItemOverlimit puItemOver;
    public static PopupPVPReady puPVPReady;
    public static PopupPVPReadyUI puPVPReadyUI;
    public static PopupPVPHistory puPVPHistory;
    public static PopupPVPResult puPVPResult;
    public static PopupShopItemBuy puShopItemBuy;
    public static PopupPVEStart puPVEStart;
    public static PopupPVEResult puPVEResult;
    public static PopupBossResult puBossResult;
    public static PopupSceneGUITalk puGUITalk;
    public static PopupTipInfo puTipInfo;
    public static PopupPostList puPostList;
    public static PopupChatLargeBox puChatLargeBox;
    public static PopupGuildRaidBoss puGuildRaidBoss;
    public static PopupBuyUnit puBuyUnit;
    public static PopupGuildRaidResult puGuildRaidResult;
    public static PopupOption puOption;
    public static PopupBossReady puBossReady;
    public static PopupWeeklyResult puWeeklyResult;
    public static PopupRecommendUser puRecommendUser;
    public static PopupChangeChatChannel puChangeChatChannel;
    public static PopupTowerReady puTowerReady;
    public static PopupTowerResult puTowerResult;
    public static PopupWorldBossResult puWorldBossResult;
    public static PopupChangeRepresent puChangeRepresent;
    public static PopupDonateGold puDonateGold;
    public static PopupBuyGuildBuff puBuyGuildBuff;
    public static PopupSellByGrade puSellByGrade;
    public static PopupDailyCubicInfo puDailyCubicInfo;
    public static PopupDecompose puDecompose;
    public static PopupEventInfo puEventInfo;
    public static PopupSeveralSweep puSeveralSweep;
    public static PopupFragmentInfo puFragmentInfo;
    public static PopupHelpsUnit puHelpsUnit;
    public static PopupUnitSelector puUnitSelector;
    public static PopupChallengeReward puChallengeReward;
    public static PopupChallengeGrade puChallengeGrade;
    public static PopupServerSelect puServerSelect;
    public static PagePVPList pgPVPList;
    public static PageIntro pgIntro;
    public static PageShopCostume pgCostume;
    public static PagePVEList pgPVEList;
    public static PageBattle pgBattle;
    public static PageFriendList pgFriendList;
    public static PageAchieve pgAchieve;
    public static PageGuildRaid pgGuildRaid;
    public static PageUnit pgUnitList;
    public static PageItem pgItemList;
    public static PageHome pgHome;
    public static PageBook pgBook;
    public static PageGuild pgGuild;
    public static PageTower pgTower;
    public static PageShop pgShop;
    public static PageChallenge pgChallenge;
    public static FrameWaitAbilityUp frmWaitAbtUp;

    //────────────────────────────────────────
	//   Price Info.
	//────────────────────────────────────────
    public static bool lockAllBtn = false;
    public static bool lockPacketSend = false;

    public static int shop_category = 0;// 상점 메인메뉴+ 스페셜아이템 카테고리
    public static string shop_buying = "-1";     // 구매중인 아이템
    protected static float m_fSaleInfoRefreshTime = 0f;
    public static float saleListRefreshSec { get { return Time.realtimeSinceStartup - m_fSaleInfoRefreshTime; } set { m_fSaleInfoRefreshTime = value; } }

    //────────────────────────────────────────
	//  Costume Info
	//────────────────────────────────────────  
    public static long _selectedCosUnitUID = CDefine.__INVALID_UID;
    public static short _selectedCosUnitID = CDefine.__INVALID_ID;
    public static short _selectedCostumeID = CDefine.__INVALID_ID;
    public static string _selectedCosInitial = "-1";

    public static Dictionary<long, short> m_dicCostumeOther = new Dictionary<long, short>();
    public static Dictionary<long, short> m_dicCostumePreview = new Dictionary<long, short>();	// UnitUID, CostumeID
    public static void PreviewCostume(short sCostume)
    {
        // Stores the preview costume for the unit picked in _selectedCosUnitUID as an
        // insert-or-overwrite. GetResName checks this dictionary before any other costume source.
        _selectedCostumeID = sCostume;
        if (!m_dicCostumePreview.ContainsKey(_selectedCosUnitUID))
        {
            m_dicCostumePreview.Add(_selectedCosUnitUID, _selectedCostumeID);
        }
        else
        {
            m_dicCostumePreview[_selectedCosUnitUID] = _selectedCostumeID;
        }
    }

	//────────────────────────────────────────
	//  PVE Info
	//────────────────────────────────────────  
    public static int _selectPVEFriendAccountUID = CDefine.__INVALID_UID;		// 어카운트 uid
	public static List<JCollegueInfo> m_listPVECollegueList = new List<JCollegueInfo>();
	public static JCollegueUnitInfo m_jCollegeUnit = new JCollegueUnitInfo();
	
	public static bool IsBigFriendUnit(long nFriendAccount)
    {
		// True if any colleague entry for that account has a leader unit wider or taller than one
		// cell. Entries whose unit is missing from the dictionary are skipped.
		for (int i = 0; i < m_listPVECollegueList.Count; ++i)
        {
			if (m_listPVECollegueList[i].m_nAccountUID == nFriendAccount)
            {
                JDictUnitInfo dictUnit = JData.GetUnitInfo(m_listPVECollegueList[i].m_sLeaderUnitID);
				if( dictUnit!=null ) {
					if (dictUnit.fillVertical > 1 || dictUnit.fillWidth > 1) {
						return true;
					}
				}
			}
		}
		return false;
	}

    //────────────────────────────────────────
    //   Friend Info.
    //────────		
    
    public static string    nickHelper = string.Empty;

    public static List<long> m_listFriendUID = new List<long>();
    public static List<long> m_listFriendRequestUID = new List<long>();

    //───────────────────────────────────────
    //   PVP Info
    //────────  
    public static PagePVPList.EState m_ePVPState = PagePVPList.EState.eDefault;
    public static List<JItemMinInfo> m_listPVPEnemyItemInfo = null;			// 적 유닛들이 장착한 아이템(
	static Dictionary< long, JPVPUnitInfo > mDicPVPEnemyUnitList = null;			// 적 유닛들(장착된 장비 정보 포함)
	static JPVPUnitInfo mPVPEnemyLeaderUnit = null;
	public static Dictionary< long, JPVPUnitInfo > m_dicPVPEnemyUnitList
    {
		get { return mDicPVPEnemyUnitList; }
		set
        {
			// Assigning the enemy unit map also recomputes the cached leader. The value must not
			// be null.
			mDicPVPEnemyUnitList = value;
			mPVPEnemyLeaderUnit = null;
			Dictionary<long, JPVPUnitInfo>.Enumerator	enumer = mDicPVPEnemyUnitList.GetEnumerator();
			while( enumer.MoveNext() ) {
				KeyValuePair< long, JPVPUnitInfo >		kvp = enumer.Current;
				// If several units are flagged, the last one enumerated becomes the leader.
				if (kvp.Value.m_bLeader)
                {
					mPVPEnemyLeaderUnit = kvp.Value;
				}
			}

			// 없으면 만들어냄.
			if (mPVPEnemyLeaderUnit == null)
            {
				// With no flagged leader, an empty placeholder is created and an error is logged,
				// so m_jPVPEnemyLeaderUnit is non-null after any assignment.
				mPVPEnemyLeaderUnit = new JPVPUnitInfo();
				Debug.LogError( "PVP Enemy has noLeader!");
			}
		}
	}
	public static JClass.JPVPUnitInfo m_jPVPEnemyLeaderUnit {
		get { return mPVPEnemyLeaderUnit; }
	}

	public static string m_strArenaEnemyNick = string.Empty;				// arena 전투시 적 닉네임
	public static short m_sArenaEnemyUnitID = 0;							// arena 전투시 적 대표 유닛
	public static long m_nArenaEnemyUnitUID = CDefine.__INVALID_UID;			// arena 전투시 적 대표 유닛
	public static short m_sArenaEnemyPoint = 0;							// arena 전투시 적 점수



	//────────────────────────────────────────
	//  Achieve Info
	//────────────────────────────────────────  
    public static bool newPost = false;
    public static bool newCoupon = false;
    public static bool newReqFriend = false;
    public static bool newDailyAchieve = false;
    public static bool newNormalAchieve = false;
    public static bool newNotice = false;
    public static bool newNoticeSendREQ = false;	

    public static List<KeyValuePair<short, byte>> m_listAchComList = new List<KeyValuePair<short, byte>>();

    public static string strCurtainObj = string.Empty;
    public static Transform trCurtainObj = null;

	public struct UnableMSG {
        public string key;
        public string desc;
    }

    //────────────────────────────────────────
    //   World Objs Info.
    //────────────────────────────────────────
	public static void AddWorldUnit(    Transform transParent, JUnitInfo        infoUnit, 
                                        JDictUnitInfo    infoDictUnit, GameObject    prefabShadow  )
	{
		// With no unit info, the invalid UID is passed to GetResName, so only costume entries
		// stored under that UID can change the resource.
		long			nUnitUID = ( infoUnit != null )? infoUnit.m_nUnitUID : CDefine.__INVALID_UID;
		string			strRes   = infoDictUnit.m_strRes;

		// The costume-resolved name selects the model. An unknown name logs both names and spawns
		// nothing.
		GameObject		resObj = ContainerSys.UnitContainer.single.GetUnitRes( Info.GetResName(nUnitUID, strRes ) );
		if( resObj == null ) {
			Debug.LogError("Requested wrong unit '"+strRes+"', Res "+ Info.GetResName( nUnitUID, strRes ) );
            return;
		}

		// The object is named after the base resource even when a costume model was loaded.
		GameObject modelObj = (GameObject)GameObject.Instantiate(resObj);
		modelObj.name				= strRes;
		modelObj.transform.parent	= transParent;
		// Copies the parent's world position and rotation so the model sits at the container's
		// origin and orientation.
		modelObj.transform.position = modelObj.transform.parent.position;	// 컨테이너 0,0,0 으로
		modelObj.transform.rotation = modelObj.transform.parent.rotation;	// 회전. ( -90, 0, 0 )

		// 유닛 AI 제어 클래스 추가.
		UnitSys.UnitBuilder unitCtrlClass = modelObj.AddComponent< UnitSys.UnitBuilder >();
		// The builder gets both the owned-unit data (may be null) and the dictionary data.
		unitCtrlClass.useStandMotion = true;
		unitCtrlClass.infoUnit = infoUnit;
		unitCtrlClass.infoDicUnit = infoDictUnit;

		// 그림자
		if ( !Any.IsHighShadow() && prefabShadow != null)
        {
			// A blob shadow is attached only when high-quality shadows are off and a prefab was
			// given.
			GameObject shadowObj = (GameObject) GameObject.Instantiate( prefabShadow );
			shadowObj.name = "LinkShadow";
			shadowObj.transform.parent = modelObj.transform;
		}
	}

	public static bool IsLineupUnit( long nUnitUID )
    {
        // True if the unit sits in any party. Each party's value is cast back to its unit map for
        // the key test.
        System.Collections.IDictionaryEnumerator itr = jAccountInfo.m_dictDequeUnit.GetEnumerator();
        itr.Reset();
        while ( itr.MoveNext() )
        {
            if( ((Dictionary<long, JUnitDequeInfo>)itr.Value).ContainsKey(nUnitUID) )
            {
				return true;
			}
        }
		return false;
	}

	public static bool IsCurLineupUnit( long nUnitUID )
    {
		Dictionary<long, JUnitDequeInfo>      jUnitDequeInfo = new Dictionary<long, JUnitDequeInfo>();
        // Checks only the current party chosen by m_byteSelectedParty.
        if (jAccountInfo.m_dictDequeUnit.TryGetValue( m_byteSelectedParty, out jUnitDequeInfo ))
        {
			if ( jUnitDequeInfo.ContainsKey( nUnitUID ))
            {
				return true;
			}
		}
		return false;
	}
    
    public static string GetVersionString() { 
        // Formats a three-digit version as major.minor+patch, e.g. 119 → "1" + "." + "1" + "9" =
        // "1.19".
        return (APPLICATION_VERSION / 100).ToString() + "." +
                 ((APPLICATION_VERSION % 100)/10).ToString() + (APPLICATION_VERSION % 10).ToString();
    }

    /// <summary>
    /// Must stay a three-digit number for GetVersionString. InitCore compares it against the
    /// server's AppVer.
    /// </summary>
    public static int  APPLICATION_VERSION = 119;  // 3 자 리 숫 자 로
    public static int  KAKAO_APPLICATION_VERSION = 100;
    public static bool _IsPubService = true;
    
    // widget cmddef.
    public static int frmWidgetName = -1;

    public static float timeScaleWorld = 1f;        // 배속

    public static float timeToChangeExternHelperSec
    {
        get
        {
            float sec = 0f;
            // Guild raid and world boss use a 30-second helper swap interval, and every other type
            // uses 0.
            if (m_eCurDunType == EDunType.eDunGuildRaid) sec = 30f;
            else if (m_eCurDunType == EDunType.eDunWorldBoss) sec = 30f;

            return sec;
        }
    }

    //────────────────────────────────────────
    // GetSet
    //────────────────────────────────────────
    public static long _selectedUnitUID
    {
        get
        {
            // Same fallback rule as _selectedItemUID, so the result always equals
            // nSaveSelectedUnitUID.
            long nSelectedUnitUID = Info._selectedUnit != null ? Info._selectedUnit.GetUnitUID() : -99;
            if (Info.nSaveSelectedUnitUID != nSelectedUnitUID)
            {
                nSelectedUnitUID = Info.nSaveSelectedUnitUID;
            }
            return nSelectedUnitUID;
        }
    }
    public static long nSaveSelectedUnitUID = -99;
    public static bool admin_pass = false;
    public static bool overVersion = false;

    public static bool autoSkill
    {
        get
        {
            bool is_auto = m_autoSkill;
            // PVP battles always report auto-skill on, without changing the stored preference.
            if (is_pvp) is_auto = true;
            return is_auto;
        }
        set
        {
            m_autoSkill = value;
        }
    }
    private static bool m_autoSkill = false;
    public static List<string> defines = new List<string>();

    public static string defines_test
    {
        set
        {
            // 중복되지 않는다.
            if (!defines.Contains(value))
            {
                defines.Add(value);
                Debug.LogWarning(value + " is Added");
            }
            else
            {
                defines.Remove(value);
                Debug.LogWarning(value + " is Removed");
            }
        }
    }

    public static bool _bIsServerdown = false;
    public static int _nSelServer = 0;
    public static int _nVolPack = 0;

    public static Dictionary<byte, List<ServerInfo>> _dictServers = new Dictionary<byte, List<ServerInfo>>();
    public static string _strLinkweb = string.Empty;
    public static bool  _bRepairServer = false;
    public static bool _bShowNotice = false;

    public static string _strPathPack = string.Empty;
    public static string _strPathReview = string.Empty;
    public static Dictionary<byte, ServerInfo> _dictChatServers = new Dictionary<byte, ServerInfo>();
    public static byte _byRecommendServerUID = 1;
    
    public static bool god_mode = false;
    public static bool god_mode_enemy = false;
    public static bool fase_cool = false;
    public static bool hold_fire = false;
    public static bool enemy_control = false;
    public static bool do_not_check_complete = false;
    public static bool movie_capture_mode = false;
    public static bool pass_loading_onetime = false;

    public static float rate_clip_scr = 0f;
    public static bool show_opening_subtitle = true;

    public static bool google_logout = false;
    public static bool change_scene_usa = false;

    private static bool initScreen = false;
    public static void InitScreen()
    {
        if (initScreen)
            return;
        initScreen = true;

        // Runs once per process. The frame cap is 40 when option 4 is on, otherwise 60.
        Application.targetFrameRate = (Any.options[4].on ? 40 : 60);
        // vSync is turned off because Unity ignores targetFrameRate while vSyncCount is above
        // zero.
        QualitySettings.vSyncCount = 0;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Auto-rotation is allowed only between the two landscape orientations.
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        // 최초 10:16 비율 세팅.
        GUIMgr.origin_widthScreen = Screen.width;
        GUIMgr.origin_heightScreen = Screen.height;
        float floatH = Screen.height;
        // floatW is the height a 16:10 frame of the current width would have. E.g. width 1920 →
        // 1200.
        float floatW = (float)Screen.width / 16.0f * 10.0f;

        if (floatH > Mathf.Ceil(floatW))
        {
            // Fraction of screen height left over beyond 16:10. E.g. 1280×1024 → (1024−800)/1024 ≈
            // 0.219. Screens at or wider than 16:10 keep 0.
            rate_clip_scr = (floatH - floatW) / Screen.height;
        }
    }
    
    public static bool CheckVirtualDevice()
    {
        string sGraphicsDeviceName = SystemInfo.graphicsDeviceName.ToString();
        string sGraphicsDeviceVendor = SystemInfo.graphicsDeviceVendor.ToString();

        // Reports an emulator when the GPU name or vendor contains one of a few fixed marker
        // substrings.
        if (sGraphicsDeviceName.Contains("Emulator")) 
            return true;
        else if (sGraphicsDeviceName.Contains("Emulated")) 
            return true;
        else if (sGraphicsDeviceName.Contains("BlueStack")) 
            return true;
        else
            if (sGraphicsDeviceVendor.Contains("BlueStack")) 
                return true;

        return false;
    }
    public static bool IsDefined(string str)
    {
        return defines.Contains(str);
    }

    public static bool InitCore(string str, out string strDescription)
    {
        // strDescription starts as the generic failure text. Every false return keeps it unless
        // the server-off branch replaces it with the server's message.
        strDescription = BundleHelperStr.GetSTR("UI0406");
        {
            string strTemp = str;
            string sTempLink = string.Empty;

            string strPreKey = "AppVer";
            string strTagTemp = "";
            // Keys are read from the tagged string in a fixed sequence through the by-ref strTemp.
            // A missing required key aborts with false, and numeric tags are parsed with
            // int.Parse, which throws on malformed text.
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, strPreKey + "<", ">", false))
                return false;

            int nServerAppVer = int.Parse(strTagTemp);
            // overVersion means this client is newer than the server's published version. It
            // switches the volume, server and chat keys to their alternate names below.
            overVersion = (APPLICATION_VERSION - nServerAppVer) > 0;
            if ((APPLICATION_VERSION - nServerAppVer) < 0) // 과거버전
            {
                // An older client needs a store link for its store. The link is kept and acted on
                // after the server-off and server-count keys are read.
                string sKeyLinkH = "Link_" + BundleHelper.GetStoreFullName() + "<";
                if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, sKeyLinkH, ">", false))
                    return false;

                sTempLink = strTagTemp;
            }

            strPreKey = "PackVolume";

            if (true == overVersion)
                strPreKey = "QAckVolume";


            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, strPreKey + "<", ">", false))
                return false;
            _nVolPack = int.Parse(strTagTemp);

            strPreKey = "PackPath";
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, strPreKey + "<", ">"))
                return false;
            _strPathPack = strTagTemp;

            // An empty ServerOff tag means the servers are up. A non-empty one is the maintenance
            // message.
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "ServerOff<", ">")) // 신규, 점검 없는 경우 ""로 온다
                return false;

            {
                string[] admPass = new string[]{"ADMIN_DEVICE_ID_01", "ADMIN_DEVICE_ID_02",
                "ADMIN_DEVICE_ID_03", "ADMIN_DEVICE_ID_04", "ADMIN_DEVICE_ID_05", "ADMIN_DEVICE_ID_06",
                "ADMIN_DEVICE_ID_07", "ADMIN_DEVICE_ID_08" , "ADMIN_DEVICE_ID_09", "ADMIN_DEVICE_ID_10", "ADMIN_DEVICE_ID_11", "ADMIN_DEVICE_ID_12",
                    "ADMIN_DEVICE_ID_13", "ADMIN_DEVICE_ID_14", "ADMIN_DEVICE_ID_15", "ADMIN_DEVICE_ID_16",
                    "ADMIN_DEVICE_ID_17"
                };

                // A device ID in the list sets admin_pass and blanks the maintenance message, so
                // these devices continue past a server-off state.
                string devID = GetDeviceID();
                for (int i = 0; i < admPass.Length; i++)
                {
                    if (devID == admPass[i])
                    {
                        admin_pass = true;
                        if (strTagTemp.Length > 0)
                            strTagTemp = "";
                        break;
                    }
                }
                // A remaining message marks maintenance, becomes the description shown to the
                // user, and stops the parse.
                if (strTagTemp.Length > 0)
                {
                    _bRepairServer = true;
                    strDescription = strTagTemp;
                    return false;
                }
            }

            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "NumServer<", ">"))
                return false;

            // An older client with a usable store link stores it and returns false here, before
            // any server list is built.
            if (sTempLink.Length > 8 )
            {
                _strLinkweb = sTempLink;

                return false;
            }

            int nNumberServer = int.Parse(strTagTemp);
            Debug.Log("Found " + nNumberServer.ToString() + " of Server ");

            if ( false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "RecommendServer<", ">"))
                return false;

            _byRecommendServerUID = byte.Parse(strTagTemp);
            // The server map is rebuilt from scratch on each successful pass this far.
            _dictServers.Clear();

            string strMultiTemp = "";

            string sTemp = "Server";
            if (true == overVersion)
                sTemp = "QArver";

            for (int i = 0; i < nNumberServer; i++)
            {
                if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, sTemp + strMultiTemp + "<", ">"))
                    return false;

                // Entries are "world:host:port". E.g. "2:host:9000" adds (host, 9000) to world 2's
                // list, and several hosts can share a world.
                string[] saServer = strTagTemp.Split(':');
                if (nNumberServer > 1)
                {
                    if (saServer.Length < 3) return false;
                }
                else
                {
                    // With exactly one server, a bare host is also accepted. It is filed under
                    // world 1 with port 9995 and the loop ends.
                    if (saServer.Length == 1 )
                    {
                        List<ServerInfo> serverList = new List<ServerInfo>();
                        serverList.Add(new ServerInfo(saServer[0], 9995));
                        _dictServers.Add(1, serverList);
                        break;
                    }
                    else if (saServer.Length != 3)
                        return  false;

                }

                // Port and world index are parsed from the first and last fields. A bad number
                // throws instead of returning false.
                int nPort = int.Parse(saServer[2]);

                byte worldIdx = System.Convert.ToByte(saServer[0]);
                if ( _dictServers.ContainsKey(worldIdx))
                    _dictServers[worldIdx].Add(new ServerInfo(saServer[1], nPort));
                else
                {
                    List<ServerInfo> newList = new List<ServerInfo>();
                    newList.Add(new ServerInfo(saServer[1], nPort));
                    _dictServers.Add(worldIdx, newList);
                }
                Debug.Log(saServer[0] + " / " + saServer[1] + " / " + nPort.ToString() + " Server Added ");
            }
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "NumChatServer<", ">"))
                        return false;

            int nNumberChatServer = int.Parse(strTagTemp);
            Debug.Log("Found " + nNumberChatServer.ToString() + " of ChatServer ");

            string chatservKey = "ChatServer";
            if (true == overVersion)
                chatservKey = "QAatServer";
            
            for (int i = 0; i < nNumberChatServer; i++)
            {
                if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, chatservKey + strMultiTemp + "<", ">"))
                    return false;

                string[] saChatServer = strTagTemp.Split(':');
                // Chat entries need all three fields. Unlike game servers, the chat map is not
                // cleared first, and a repeated index is logged and skipped.
                if (saChatServer.Length == 3)
                {
                    byte chatIdx = byte.Parse(saChatServer[0]);
                    if (!_dictChatServers.ContainsKey(chatIdx))
                        _dictChatServers.Add(chatIdx, new ServerInfo(saChatServer[1], int.Parse(saChatServer[2])));
                    else
                        Debug.Log("overlap chatserver : " + chatIdx + "|" + saChatServer[1] + "|" + saChatServer[2]);
                }
                else
                    return false;

            }

            string sKeyReview = "Review_" + BundleHelper.GetStoreFullName() + "<";
            // The review path is optional: its result is ignored, and the out value is whatever
            // Load_Keyword leaves on a miss.
            UtilSys.JUtil.Load_Keyword(ref strTemp, out _strPathReview, sKeyReview, ">", false);

            if (true == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "Define<", ">"))
            {
                // Define names are '/'-separated and appended to defines without removing
                // duplicates.
                string[] defs = strTagTemp.Split('/');
                defines.AddRange(defs);
            }

        }
            // Reached only when every required key parsed and no early exit applied.
            return true;
    }

    static List<Notice> _listNotice = new List<Notice>();
    public static List<Banner> _listBanner = new List<Banner>();
    public static void InitNotice(string str)
    {
         string strTemp = str;
        string strTagTemp = "";

        // Both lists are cleared first, so a failed parse leaves only the entries read before the
        // failure.
        _listNotice.Clear();
        _listBanner.Clear();

        if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "NumNotice<", ">"))
            return;

        int numNotice = int.Parse(strTagTemp);
        for (int i = 0; i < numNotice; ++i)
        {
            // A missing Filter tag ends the whole parse. Missing fields later in an entry only
            // drop that entry.
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "Filter<", ">"))
                return;

            bool isAbleStore = false;
            // An entry is kept only if one of its comma-separated filters, lowercased, equals this
            // build's store name.
            string[] datas = strTagTemp.Split(',');
            for (int j = 0; j < datas.Length; ++j)
            {
                string filterStr = datas[j].ToLower();
                if (filterStr == BundleHelper.GetStoreFullName())
                    isAbleStore = true;
            }
            if (!isAbleStore)
                continue;

            Notice ntc;
            ntc = new Notice();
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out ntc.category, "Category<", ">"))
                continue;
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out ntc.date, "Date<", ">"))
                continue;
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out ntc.title, "Title<", ">"))
                continue;
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out ntc.contents, "Contents<", ">"))
                continue;
            _listNotice.Add(ntc);
        }
        if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "NumBanner<", ">"))
            return;
        int numBanner = int.Parse(strTagTemp);
        for (int i = 0; i < numBanner; ++i)
        {
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out strTagTemp, "Filter<", ">"))
                return;

            bool isAbleStore = false;
            string[] datas = strTagTemp.Split(',');
            for (int j = 0; j < datas.Length; ++j)
            {
                string filterStr = datas[j].ToLower();
                if (filterStr == BundleHelper.GetStoreFullName())
                    isAbleStore = true;
            }
            if (!isAbleStore)
                continue;
            Banner bnr;
            bnr = new Banner();
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out bnr.addrImg, "Img<", ">"))
                continue;
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out bnr.link, "Link<", ">"))
                continue;
            bnr.contents = "";
            if (false == UtilSys.JUtil.Load_Keyword(ref strTemp, out bnr.contents, "Contents<", ">"))
                continue;
            // The image texture starts empty. Only the image address comes from the string.
            bnr.img = null;
            _listBanner.Add(bnr);
        }

    }
    public static bool ReadNotice(int idx, out Notice ntc)
    {
        ntc = new Notice();
        // Out-of-range indexes return false with an empty Notice rather than throwing.
        if (idx < 0 || idx > _listNotice.Count - 1)
            return false;

        ntc = _listNotice[idx];
        return true;
    }

    public static bool ReadBanner(int idx, out Banner bnr)
    {
        bnr = new Banner();
        if (idx < 0 || idx > _listBanner.Count - 1)
            return false;

        bnr = _listBanner[idx];
        return true;
    }

    /// <summary>
    /// Change-detection value: sums the character codes of all notice titles and banner links. E.g.
    /// a single title "AB" → 65+66 = 131. Reordering entries gives the same sum.
    /// </summary>
    public static int GetNoticeHash()
    {
        int i_hash = 0;
        for (int i = 0; i < _listNotice.Count; ++i)
        {
            Notice ntc = _listNotice[i];
            for (int j = 0; j < ntc.title.Length; ++j)
            {
                i_hash += ntc.title[j];
            }
        }
        for (int i = 0; i < _listBanner.Count; ++i)
        {
            Banner bnr = _listBanner[i];
            for (int j = 0; j < bnr.link.Length; ++j)
            {
                i_hash += bnr.link[j];
            }
        }
        return i_hash;
    }

    //────────────────────────────────────────
    // Native (Android)
    //────────────────────────────────────────
    public static void InstallAPK(string strDir, string strFileName)
    {
        // Android-only bridge: calls a method with this name on the current Unity activity through
        // JNI.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("InstallAPK", strDir, strFileName);
    }

    public static string GetDeviceID()
    {
        string strDeviceID = "-";
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // The ID comes from the activity's own GetDeviceID method. InitCore compares it with the
        // admin list.
        strDeviceID = activity.Call<string>("GetDeviceID");
        return strDeviceID;
    }

    public static string GetCountryCode()
    {
        string strCountryCode = "-";
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        strCountryCode = activity.Call<string>("GetCountryCode");
        return strCountryCode;
    }

    public static string GetMyPushID()
    {
        string strPushID = "-";
        // Delegates to the login system object; the "-" default is overwritten by its result.
        strPushID = WeldatoLoginSystem.Obj.GetPushID();
        return strPushID;
    }

    /// <summary>
    /// Host and port pair produced by InitCore for game and chat servers.
    /// </summary>
    public struct ServerInfo
    {
        public string ip;
        public int port;
        public ServerInfo(string ipTo, int portTo) { ip = ipTo; port = portTo; }
    }

    public enum ChatFrom
    {
        None = -1,
        Echo = 0,
        Others = 1,
        OthersGuild = 2,
        OthersReward = 3,
        System = 4,
        Max = 5
    }

    /// <summary>
    /// One chat line. The two-argument constructor stamps the local current time, and the other
    /// takes an explicit timestamp.
    /// </summary>
    public class ChatContent
    {
        public Info.ChatFrom from;
        public string text;
        public bool init_final;
        public string final;
        public DateTime date_time;
        public ChatContent(ChatFrom fromTo, string textTo)
        {
            from = fromTo; text = textTo; date_time = DateTime.Now;
        }
        public ChatContent(ChatFrom fromTo, string textTo, DateTime date_timeTo)
        {
            from = fromTo; text = textTo; date_time = date_timeTo;
        }
    }

    public enum EChatTabType
    {
        eChatNormal = 0,
        eChatGuild = 1,
        eMax = 2,
    }

    //────────────────────────────────────────
    //  Chat Info
    //────────────────────────────────────────
    public static short sCurChatChannel = -1;
    public static short sMaxChatChannel = 0;
    public static short sMaxChatContent = 100;
    public static EChatTabType eCurChatTabType = EChatTabType.eMax;
    public static List<ChatContent> listChatContent = new List<ChatContent>();
    public static List<ChatContent> listGuildChatContent = new List<ChatContent>();
    public static List<string> listChatSystem = new List<string>();
    /// <summary>
    /// Five chat colours, the same count as the ChatFrom values from Echo to System.
    /// </summary>
    public static Color[] colChat = new Color[] {
        new Color(0.6f, 1f, 0.9f, 1f),
        new Color(1f, 0.72f, 0.35f, 1f),
        new Color(0.5f, 1f, 0.4f, 1f),
        new Color(0.85f, 0.5f, 1f, 1f),
        new Color(0.33f, 0.58f, 1f, 1f)
    };

    public struct Banner {
        public string addrImg;
        public Texture img;
        public string link;
        public string contents;
    }

    public struct Notice {
        public string category;
        public string date;
        public string title;
        public string contents;
    }
    public static int nMaxPartyUnitCnt = CDefine.__MAX_LINEUP_CNT;

    public static int nMaxGrade = 6;

    public static int nMaxLevelupMaterial = 5;
    /// <summary>
    /// Minimum upgrade level for unit and item evolution, read by UnitCheckEnable, CheckEvolution,
    /// ItemCheckEnable and ItemCheckEvolution.
    /// </summary>
    public static int nMininumEvolutionUpg = 5;
    public static byte byMaxLineupCount = CDefine.__MAX_LINEUP_CNT;

    public static int nMaxPostCnt = 100;            // 100개를 넘을 경우 삭제. 서버도 동일한 개수 지정 필요.

    public static byte byLimitReincarnationUnitUpgLv = 5;    // 환생 가능한 유닛 레벨
    public static byte byLimitReincarnationUnitGrade = 5;    // 환생 가능한 유닛 등급
    public static byte byLimitDecomposeGrade = 2;    // 분해 가능한 아이템 등급
    public static EOptionTabType eCurOptionTabType = EOptionTabType.eOption;      //옵션 현재 탭
    
    public static bool bFirstOpenOption = false;
    public static bool bFirseOpenCalendar = true;

    // ADD SERV
    public static bool bFirstSkillCooldown = true;

    public enum EOptionTabType
    {
        eOption = 0,
        eNotice = 1,
        eComm = 2,
        eEvent = 3,
        eMax = 4
    }

    // TUTORIAL
    public static bool bOnTutorialUnitBuyReq = false;       // 유닛 구입 튜토리얼 요청
    public static bool bOnTutorialUnitBuyAck = false;       // 유닛 구입 튜토리얼 통과


    public static bool bIsGuildJoinReqList = false;         // 우편 목록에서 길드 가입 요청을 눌러서 길드 API를 사용하는 중인지
    public static bool bClickVisitGuildByJoinReqList = false;// 우편 목록에서 길드 가입 요청을 눌러서 방문시 길드 탭을 눌로한 상태유지 

    public static bool bJoinGuild = false;                  // 길드에 가입했지 검사  
    public static bool bEnableGuildRaid = false;            // 길드 레이드가 켜졌는지 여부
    public static string strGuildEventMsg = string.Empty;   // 길드 메시지
    public static bool bEnableWorldBoss = false;            // 월드 보스가 켜졌는지 여부

    //외부영웅
    public static short sExternBossID = -1;             // 이번 월드 보스의 유닛아이디
    public static JInt nExternBossAtkUp = (JInt)56;
    public static float fExternAtkUpLimitTime = 300f;    // 몇초을 체크해야하는지?
    public static List<int> m_listSelExternUserUID = new List<int>(); // 선택한 random uid의 리스트
    public static List<JCollegueUnitInfo> m_listExternCollegeUnit = new List<JCollegueUnitInfo>();
}
