/*
 * Declares the shared integer enumerations used across the game code, grouped by namespace,
 * together with one event delegate in EventSys. Most enums number their members implicitly from 0
 * in declaration order. Inserting or reordering a member therefore shifts every later value and
 * changes what a previously stored integer would mean; ELogActive, ELogRewardType and EReward pin
 * their values explicitly instead. Many enums end in an eMAX or eMax member whose value equals the
 * count of the members before it. Several add alias names that share a value with an earlier
 * member, so two aliased names cannot both label cases in one switch, and Enum.ToString on such a
 * value may return either name. The UnityEngine import is needed only for the Transform parameter
 * of CallEvent.
 */
using UnityEngine;

#region DICT_DEFINE

namespace JDict
{
    /// <summary>
    /// Colors take values 0 to 4 and eNONE is 5, the same numbering as the first six members of
    /// EUnitAttr, so a cast between the two enums keeps the color; for example,
    /// (EUnitAttr)EDungeonAttr.eGREEN is EUnitAttr.eGREEN (2).
    /// </summary>
    public enum EDungeonAttr
    {
        eRED = 0,
        eBLUE,
        eGREEN,
        eWHITE,
        eBLACK,
        eNONE
    };
    
    /// <summary>
    /// eInit is -1 and the others count up from eGN at 0 to eBOSS at 6. default(EUnitClass) is
    /// therefore eGN, not eInit, so a field that must start unset needs eInit assigned explicitly.
    /// eNM is an alias carrying ePR's value 4.
    /// </summary>
    public enum EUnitClass
    {
        eInit = -1,
        eGN = 0,
        eFT,
        eHN,
        eMG,
        ePR,
        eMON,
        eBOSS,
        eNM = ePR
    };

    /// <summary>
    /// eMAX is 6, counting the five colors plus eNONE, so an array sized by it has a slot for eNONE
    /// too. The mixed-case names on the last line are aliases with the same values, so
    /// EUnitAttr.eRed == EUnitAttr.eRED.
    /// </summary>
    public enum EUnitAttr
    {
        eRED = 0,
        eBLUE,
        eGREEN,
        eWHITE,
        eBLACK,
        eNONE,
        eMAX,
        eRed = eRED, eBlue = eBLUE, eGreen = eGREEN, eWhite = eWHITE, eBlack = eBLACK, eNone = eNONE, eMax = eMAX
    };

    /// <summary>
    /// eMAX is 2, the count of the members before it.
    /// </summary>
    public enum EEquipType
    {
        eITEM_WEAPON = 0,
        eITEM_ACCESSORY,
        eMAX
    };

    /// <summary>
    /// Values 0 to 2 line up with eBOSS_PLAY, eBOSS_FINISH and eBOSS_TIME_OUT in JClass.EBossState,
    /// so a cast between the two keeps the meaning; eBP_MAX is 3.
    /// </summary>
    public enum EBossPlay
    {
		eBP_PLAY,
		eBP_FINISH,
		eBP_TIME_OUT,
		eBP_MAX
    };

    /// <summary>
    /// eNone is -1 and falls outside the range 0 to eMAX - 1; eMAX is 3, the count of eNormal,
    /// eTanker and eSpecial.
    /// </summary>
    public enum EMonPattType
    {
        eNone = -1,
        eNormal = 0,
        eTanker,
        eSpecial,
        eMAX
    };

    /// <summary>
    /// Eight dungeon kinds run from eDunAdv (0) to eDunChallenge (7), and eMAX is 8. The three
    /// aliases on the last line all equal eDunAdv (0), so a check such as type == EDunType.eDunMain
    /// is true for every eDunAdv value.
    /// </summary>
    public enum EDunType
    {
        eDunAdv = 0,
        eDunBoss,
        eDunDim,
		eDunGuildRaid,
		eDunWorldBoss,
        eDunTower,
		eDunElite,
        eDunChallenge,
        eMAX,
        eDunNormal = eDunAdv, eDunMain = eDunAdv, eDunNagnejang = eDunAdv
    };

    /// <summary>
    /// Grades take 0 to 3 with eGuildMaster at 0, which is also the default, and eMax is 4.
    /// </summary>
    public enum eGuildUserGrade
    {
        eGuildMaster = 0,
        eGuildElder,
        eGuildNormal,
        eGuildReq,
        eMax
    }

    /// <summary>
    /// eINIT is -1, the six levels run 0 to 5, and eMAX is 6.
    /// </summary>
    public enum EDunLv
    {
        eINIT = -1,
        
        eDUN_EASY = 0,
        eDUN_NORMAL,
        eDUN_DIFFICULT,
        eDUN_VERYDIFFICULT,
        eDUN_MASTER,
        eDUN_ELITE,

        eMAX,
        /// <summary>
        /// These aliases equal existing levels: eDUN_HARD is 2, eDUN_VERYHARD is 3, eDUNME is 4,
        /// and both MAX and eMax are 5, the value of eDUN_ELITE. eMax and eMAX therefore differ by
        /// one. A loop that runs while lv &lt; EDunLv.eMax covers levels 0 to 4 and skips
        /// eDUN_ELITE, whereas lv &lt; EDunLv.eMAX covers all six.
        /// </summary>
        eDUN_HARD = eDUN_DIFFICULT, eDUN_VERYHARD = eDUN_VERYDIFFICULT, eDUNME = eDUN_MASTER, MAX = eDUN_ELITE, eMax = eDUN_ELITE
    }

	/// <summary>
	/// Three chapters are numbered 0 to 2, so eDUN_CHAP1 is 0 and eMAX is 3.
	/// </summary>
	public enum EDunChapter
	{
		eDUN_CHAP1 = 0,
		eDUN_CHAP2,
		eDUN_CHAP3,

		eMAX,
	}

    /// <summary>
    /// Levels are zero-based: eDUN_CHALL_LV_n has the value n - 1 (for example, eDUN_CHALL_LV_5 is
    /// 4), and eMAX is 7.
    /// </summary>
    public enum EDunChallengeLv
    {
        eDUN_CHALL_LV_1 = 0,
        eDUN_CHALL_LV_2,
        eDUN_CHALL_LV_3,
        eDUN_CHALL_LV_4,
        eDUN_CHALL_LV_5,
        eDUN_CHALL_LV_6,
        eDUN_CHALL_LV_7,

        eMAX,
    }

	/// <summary>
	/// Values are 0 to 2 with eMAX at 3. These do not match EDunType, where eDunGuildRaid is 3 and
	/// eDunWorldBoss is 4, so converting between the two needs a mapping rather than a cast.
	/// </summary>
	public enum EDunCollType
	{
		eDunCollAdv = 0,
		eDunCollGuildRaid,
		eDunCollWorldBoss,

		eMAX
	}
    

    /// <summary>
    /// Eighteen post kinds are numbered implicitly from eEvent (0) to eTutoComplete (17), with eMax
    /// at 18. Because nothing is pinned, inserting a member before eTutoComplete renumbers every
    /// later one; eWorldBossReward, for example, would move from 15 to 16.
    /// </summary>
    public enum EPostType
    {
        eEvent,
        eAttend,
        eLevelUp,
        eInvite,
        eInviteInstall,
        eReview,
        eGift,
        eGiftSend,
        ePVPReward,
        eFirstBuyCubic,
        eEventBuyCubic,
        eGuildRaidReward,
        eGuildMessage,
        ePrevCode,
        eRecommendUserLv,
        eWorldBossReward,
        eDailyCubicPackage,
        eTutoComplete,
        eMax
    }

    /// <summary>
    /// Explicit values run 0 to 5; eLOG_REWARD_TYPE_NONE is 0, so it is also the default value.
    /// </summary>
    public enum ELogRewardType
    {
        eLOG_REWARD_TYPE_NONE = 0,
        eLOG_REWARD_TYPE_UNIT = 1,
        eLOG_REWARD_TYPE_ITEM = 2,
        eLOG_REWARD_TYPE_EVL_STONE = 3,
        eLOG_REWARD_TYPE_SWEEP = 4,
        eLOG_REWARD_TYPE_UNKNOWN_FRAG = 5,
    }

    

    /// <summary>
    /// Values are laid out in fixed blocks, with colors in EUnitAttr order (red 0 to black 4) and
    /// grades 1 to 6. A per-color unit entry is base + color * 6 + (grade - 1). For plain units the
    /// base is 0, so eGREEN_UNIT_3 is 0 + 2 * 6 + 2 = 14.
    /// </summary>
    public enum EReward
    {
        eRED_UNIT_1 = 0,
        eRED_UNIT_2 = 1,
        eRED_UNIT_3 = 2,
        eRED_UNIT_4 = 3,
        eRED_UNIT_5 = 4,
        eRED_UNIT_6 = 5,
        eBLUE_UNIT_1 = 6,
        eBLUE_UNIT_2 = 7,
        eBLUE_UNIT_3 = 8,
        eBLUE_UNIT_4 = 9,
        eBLUE_UNIT_5 = 10,
        eBLUE_UNIT_6 = 11,
        eGREEN_UNIT_1 = 12,
        eGREEN_UNIT_2 = 13,
        eGREEN_UNIT_3 = 14,
        eGREEN_UNIT_4 = 15,
        eGREEN_UNIT_5 = 16,
        eGREEN_UNIT_6 = 17,
        eWHITE_UNIT_1 = 18,
        eWHITE_UNIT_2 = 19,
        eWHITE_UNIT_3 = 20,
        eWHITE_UNIT_4 = 21,
        eWHITE_UNIT_5 = 22,
        eWHITE_UNIT_6 = 23,
        eBLACK_UNIT_1 = 24,
        eBLACK_UNIT_2 = 25,
        eBLACK_UNIT_3 = 26,
        eBLACK_UNIT_4 = 27,
        eBLACK_UNIT_5 = 28,
        eBLACK_UNIT_6 = 29,
        /// <summary>
        /// Weapons occupy 30 to 35 and accessories 36 to 41, one entry per grade, so eWEAPON_n is
        /// 29 + n.
        /// </summary>
        eWEAPON_1 = 30,
        eWEAPON_2 = 31,
        eWEAPON_3 = 32,
        eWEAPON_4 = 33,
        eWEAPON_5 = 34,
        eWEAPON_6 = 35,
        eACCESSORY_1 = 36,
        eACCESSORY_2 = 37,
        eACCESSORY_3 = 38,
        eACCESSORY_4 = 39,
        eACCESSORY_5 = 40,
        eACCESSORY_6 = 41,
        /// <summary>
        /// There is one evolution stone per color at 42 + color index, so eBLACK_EVOLUTION_STONE is
        /// 42 + 4 = 46.
        /// </summary>
        eRED_EVOLUTION_STONE = 42,
        eBLUE_EVOLUTION_STONE = 43,
        eGREEN_EVOLUTION_STONE = 44,
        eWHITE_EVOLUTION_STONE = 45,
        eBLACK_EVOLUTION_STONE = 46,
        /// <summary>
        /// This block uses the same color-by-grade layout with base 47; for example,
        /// eBLUE_ONLY_UPG_UNIT_2 is 47 + 1 * 6 + 1 = 54.
        /// </summary>
        eRED_ONLY_UPG_UNIT_1 = 47,
        eRED_ONLY_UPG_UNIT_2 = 48,
        eRED_ONLY_UPG_UNIT_3 = 49,
        eRED_ONLY_UPG_UNIT_4 = 50,
        eRED_ONLY_UPG_UNIT_5 = 51,
        eRED_ONLY_UPG_UNIT_6 = 52,
        eBLUE_ONLY_UPG_UNIT_1 = 53,
        eBLUE_ONLY_UPG_UNIT_2 = 54,
        eBLUE_ONLY_UPG_UNIT_3 = 55,
        eBLUE_ONLY_UPG_UNIT_4 = 56,
        eBLUE_ONLY_UPG_UNIT_5 = 57,
        eBLUE_ONLY_UPG_UNIT_6 = 58,
        eGREEN_ONLY_UPG_UNIT_1 = 59,
        eGREEN_ONLY_UPG_UNIT_2 = 60,
        eGREEN_ONLY_UPG_UNIT_3 = 61,
        eGREEN_ONLY_UPG_UNIT_4 = 62,
        eGREEN_ONLY_UPG_UNIT_5 = 63,
        eGREEN_ONLY_UPG_UNIT_6 = 64,
        eWHITE_ONLY_UPG_UNIT_1 = 65,
        eWHITE_ONLY_UPG_UNIT_2 = 66,
        eWHITE_ONLY_UPG_UNIT_3 = 67,
        eWHITE_ONLY_UPG_UNIT_4 = 68,
        eWHITE_ONLY_UPG_UNIT_5 = 69,
        eWHITE_ONLY_UPG_UNIT_6 = 70,
        eBLACK_ONLY_UPG_UNIT_1 = 71,
        eBLACK_ONLY_UPG_UNIT_2 = 72,
        eBLACK_ONLY_UPG_UNIT_3 = 73,
        eBLACK_ONLY_UPG_UNIT_4 = 74,
        eBLACK_ONLY_UPG_UNIT_5 = 75,
        eBLACK_ONLY_UPG_UNIT_6 = 76,
        /// <summary>
        /// This block uses the same layout with base 77; for example, eWHITE_ONLY_EXP_UNIT_5 is 77
        /// + 3 * 6 + 4 = 99.
        /// </summary>
        eRED_ONLY_EXP_UNIT_1 = 77,
        eRED_ONLY_EXP_UNIT_2 = 78,
        eRED_ONLY_EXP_UNIT_3 = 79,
        eRED_ONLY_EXP_UNIT_4 = 80,
        eRED_ONLY_EXP_UNIT_5 = 81,
        eRED_ONLY_EXP_UNIT_6 = 82,
        eBLUE_ONLY_EXP_UNIT_1 = 83,
        eBLUE_ONLY_EXP_UNIT_2 = 84,
        eBLUE_ONLY_EXP_UNIT_3 = 85,
        eBLUE_ONLY_EXP_UNIT_4 = 86,
        eBLUE_ONLY_EXP_UNIT_5 = 87,
        eBLUE_ONLY_EXP_UNIT_6 = 88,
        eGREEN_ONLY_EXP_UNIT_1 = 89,
        eGREEN_ONLY_EXP_UNIT_2 = 90,
        eGREEN_ONLY_EXP_UNIT_3 = 91,
        eGREEN_ONLY_EXP_UNIT_4 = 92,
        eGREEN_ONLY_EXP_UNIT_5 = 93,
        eGREEN_ONLY_EXP_UNIT_6 = 94,
        eWHITE_ONLY_EXP_UNIT_1 = 95,
        eWHITE_ONLY_EXP_UNIT_2 = 96,
        eWHITE_ONLY_EXP_UNIT_3 = 97,
        eWHITE_ONLY_EXP_UNIT_4 = 98,
        eWHITE_ONLY_EXP_UNIT_5 = 99,
        eWHITE_ONLY_EXP_UNIT_6 = 100,
        eBLACK_ONLY_EXP_UNIT_1 = 101,
        eBLACK_ONLY_EXP_UNIT_2 = 102,
        eBLACK_ONLY_EXP_UNIT_3 = 103,
        eBLACK_ONLY_EXP_UNIT_4 = 104,
        eBLACK_ONLY_EXP_UNIT_5 = 105,
        eBLACK_ONLY_EXP_UNIT_6 = 106,
        /// <summary>
        /// Three grade-indexed runs of six follow at 107, 113 and 119, so eALL_UNIT_n is 112 + n.
        /// </summary>
        eITEM_ONLY_UPG_1 = 107,
        eITEM_ONLY_UPG_2 = 108,
        eITEM_ONLY_UPG_3 = 109,
        eITEM_ONLY_UPG_4 = 110,
        eITEM_ONLY_UPG_5 = 111,
        eITEM_ONLY_UPG_6 = 112,
        eALL_UNIT_1 = 113,
        eALL_UNIT_2 = 114,
        eALL_UNIT_3 = 115,
        eALL_UNIT_4 = 116,
        eALL_UNIT_5 = 117,
        eALL_UNIT_6 = 118,
        eALL_ITEM_1 = 119,
        eALL_ITEM_2 = 120,
        eALL_ITEM_3 = 121,
        eALL_ITEM_4 = 122,
        eALL_ITEM_5 = 123,
        eALL_ITEM_6 = 124,
        /// <summary>
        /// The last three values are 125, 126 and 127. eNONE is 127 rather than 0, so
        /// default(EReward) is eRED_UNIT_1, not eNONE.
        /// </summary>
        eSWEEP = 125,
        eUNKNOWN_FRAGMENT,
        eNONE,
        
    }

    /// <summary>
    /// Goal kinds are numbered implicitly from ePVEGetGold (0) to eEliteFinish (32), and eMaxType
    /// is 33, the member count.
    /// </summary>
    public enum EAchiGoalType
    {
        ePVEGetGold = 0,
        ePVEKillBoss,
        eUnitUpgrade,
        eUnitEvolution,

        eItemUpgrade,
        eItemEvolution,

        eBossSummon,
        eAwaBossSummon,
        eBossAtk,

        ePVPFinish,

        eWeekPVEFinish,

        /// <summary>
        /// These five sit at 11 to 15 in EUnitAttr color order, so adding (int)attr to
        /// eUnitMaxLv_RED selects that color's member; for example, 11 plus green's 2 gives
        /// eUnitMaxLv_GREEN at 13.
        /// </summary>
        eUnitMaxLv_RED,
        eUnitMaxLv_BLUE,
        eUnitMaxLv_GREEN,
        eUnitMaxLv_WHITE,
        eUnitMaxLv_BLACK,

        eUnitOverLimit_4th,
        eUnitOverLimit_5th,
        eUnitOverLimit_6th,

        eItemOverLimit_4th,
        eItemOverLimit_5th,
        eItemOverLimit_6th,

        eReincarnation_5th,
        eReincarnation_6th,
        eUnitDecompose,
        eItemDecompose,


        eNormalUnitBuy,
        eNormalItemBuy,
        ePremiumUnitBuy,
        ePremiumItemBuy,

        /// <summary>
        /// This member has no e prefix but still takes the next implicit value, 30.
        /// </summary>
        DayCompReceiptTime,

        eTowerFinish,
        eEliteFinish,

        eMaxType
    }

    /// <summary>
    /// Three kinds take 0 to 2, with eMAX at 3.
    /// </summary>
    public enum ETutoType
    {
        eCurtainClick,
        eHelpInfo,
        eGUITalk,
    
        eMAX,
    }

    /// <summary>
    /// Conditions run from eSceneChange (0) to eGetCubicUnit (21), and eMAX is 22; appending new
    /// members just before eMAX leaves earlier values unchanged.
    /// </summary>
    public enum ETutoCheck
    {
        eSceneChange,
        ePopupOpen,
        eUseSkill,
        ePVEBattle,
        ePVEClear,
        eTutoComplete,
        eSkillCool,
        ePartyJoin,
        eItemGet,
        eItemEquip,
        eFriendReq,
        eDiffAttrPVE,
        eFriendPVE,
        eBossSummon,
        ePartyIdxChange,
        ePVPEnter,
        eLeaderChange,
        eArriveBossArea,
        eButtonClick,

        eUnkwonFragmentGet,

        eBattleLoaded,

        eGetCubicUnit,

        eMAX
    }

    /// <summary>
    /// Forty-four entries take 0 to 43, with eMAX at 44. The first thirteen, up to
    /// eGOAL_ACHIEVE_COUNT (12), match EGoogleAchieveList by name and value. From 13 on, each list
    /// entry is split here into tiers: four for eUPGRADE_UNIT and three for every other group.
    /// </summary>
    public enum EGoogleAchieve
    {
        eADV_DUN_EASY_CLEAR = 0,
        eADV_DUN_NORMAL_CLEAR,
        eADV_DUN_HARD_CLEAR,
        eADV_DUN_VERYHARD_CLEAR,
        eHOLD_GOLD,
        eHOLD_UNIT,
        eHOLD_ITEM,
        ePARTY_CREATE,
        eFIND_UNIT,
        eFRIEND_COUNT,
        eGUILD_CREATE,
        eGUILD_USER_COUNT,
        eGOAL_ACHIEVE_COUNT,
        /// <summary>
        /// From here the numbering departs from EGoogleAchieveList. eUPGRADE_UNIT_15 to _200 take
        /// 13 to 16 and eUPGRADE_ITEM_10 is 17, while in the list eUPGRADE_ITEM is 14 and 17 is
        /// eMAX_LV_UNIT. A plain cast between the two enums therefore yields a different name for
        /// any value past 12.
        /// </summary>
        eUPGRADE_UNIT_15,
        eUPGRADE_UNIT_50,
        eUPGRADE_UNIT_100,
        eUPGRADE_UNIT_200,
        eUPGRADE_ITEM_10,
        eUPGRADE_ITEM_30,
        eUPGRADE_ITEM_80,
        eBATTLE_PVP_10,
        eBATTLE_PVP_30,
        eBATTLE_PVP_100,
        eDAILY_DUN_CLEAR_35,
        eDAILY_DUN_CLEAR_75,
        eDAILY_DUN_CLEAR_100,
        eMAX_LV_UNIT_1,
        eMAX_LV_UNIT_5,
        eMAX_LV_UNIT_15,
        eSPEND_CUBIC_50,
        eSPEND_CUBIC_100,
        eSPEND_CUBIC_200,
        eSPEND_GOLD_5000,
        eSPEND_GOLD_20000,
        eSPEND_GOLD_100000,
        eSHOP_BUY_UNIT_10,
        eSHOP_BUY_UNIT_25,
        eSHOP_BUY_UNIT_75,
        eSHOP_BUY_ITEM_20,
        eSHOP_BUY_ITEM_50,
        eSHOP_BUY_ITEM_100,
        eTOWER_CLEAR_30,
        eTOWER_CLEAR_75,
        eTOWER_CLEAR_134,
        eMAX
    }

    /// <summary>
    /// Twenty-three grouped entries take 0 to 22, with eMax at 23. Each group from eUPGRADE_UNIT
    /// (13) to eTOWER_CLEAR (22) covers the tiered EGoogleAchieve members with the same prefix.
    /// </summary>
    public enum EGoogleAchieveList
    {
        eADV_DUN_EASY_CLEAR = 0,
        eADV_DUN_NORMAL_CLEAR,
        eADV_DUN_HARD_CLEAR,
        eADV_DUN_VERYHARD_CLEAR,
        eHOLD_GOLD,
        eHOLD_UNIT,
        eHOLD_ITEM,
        ePARTY_CREATE,
        eFIND_UNIT,
        eFRIEND_COUNT,
        eGUILD_CREATE,
        eGUILD_USER_COUNT,
        eGOAL_ACHIEVE_COUNT,
        eUPGRADE_UNIT,
        eUPGRADE_ITEM,
        eBATTLE_PVP,
        eDAILY_DUN_CLEAR,
        eMAX_LV_UNIT,
        eSPEND_CUBIC,
        eSPEND_GOLD,
        eSHOP_BUY_UNIT,
        eSHOP_BUY_ITEM,
        eTOWER_CLEAR,
        eMax
    }
}
#endregion

namespace JClass
{
    /// <summary>
    /// Four key kinds take 0 to 3, with no count member.
    /// </summary>
    public enum EKeyType
    {
        eKeyAdv = 0,
        eKeyBoss,
        eKeyWeekly,
        eKeyPVP
    };

    /// <summary>
    /// eSummonWait aliases eBOSS_PLAY (0) and eFinish aliases eBOSS_FINISH (1). The values 0 to 2
    /// match JDict.EBossPlay, so a cast between them keeps the state.
    /// </summary>
    public enum EBossState
    {
        eBOSS_PLAY = 0,
        eBOSS_FINISH,
        eBOSS_TIME_OUT,
        eSummonWait = eBOSS_PLAY, eFinish = eBOSS_FINISH
    }

	/// <summary>
	/// Values are 0 to 3, with eNormal at 0, which is also the default.
	/// </summary>
	public enum EChatType
	{
		eNormal = 0,
		eOperNotice,
		eUserMsgNotice,
        eShowReward
	}
    
    
    #region Login
    /// <summary>
    /// Eight login kinds take 0 to 7 in declaration order; none is pinned, so reordering changes
    /// the number each one maps to.
    /// </summary>
    public enum ELoginType
    {
        eLoginWeldato = 0,
        eLoginGoogle,
        eLoginFacebook,
        eLoginNaver,
        eLoginKakao,
        eLoginKBand,
        eLoginGuest,
        eLoginGameCenter
    };
    #endregion

    #region MONEY
    /// <summary>
    /// Forty-four money kinds take 0 to 43, ending with eUnitSelector_4 at 43.
    /// </summary>
    public enum EMoneyType
    {
        eGold = 0,
        eCubic,
        eAdvCompass,
        eBossCompass,
        eDimCompass,
        eUnitCoupon,
        eItemCoupon,
        eFriendPoint,
        eFamePoint,
        /// <summary>
        /// The five stones sit at 9 to 13 in EUnitAttr color order, so eRedStone + (int)attr gives
        /// that color's stone; for example, (EMoneyType)(9 + 3) is eWhiteStone.
        /// </summary>
        eRedStone,
        eBlueStone,
        eGreenStone,
        eWhiteStone,
        eBlackStone,
        eRandomBox,
        eCash,
        eCostume,
        eSpeakerItem,
        eGuildMessage,
        /// <summary>
        /// Grade coupons run 19 to 24 for grades 1 to 6, and range coupons take 25 to 28; the item
        /// coupons repeat this pattern at 29 to 38.
        /// </summary>
        eUnitCounpon_1,
        eUnitCounpon_2,
        eUnitCounpon_3,
        eUnitCounpon_4,
        eUnitCounpon_5,
        eUnitCounpon_6,
        eUnitCounpon_1_3,
        eUnitCounpon_2_4,
        eUnitCounpon_2_5,
        eUnitCounpon_4_6,
        eItemCounpon_1,
        eItemCounpon_2,
        eItemCounpon_3,
        eItemCounpon_4,
        eItemCounpon_5,
        eItemCounpon_6,
        eItemCounpon_1_3,
        eItemCounpon_2_4,
        eItemCounpon_2_5,
        eItemCounpon_4_6,
        eSweep,
        ePvpCompass,
        eUnknownFragment,
        eEliteDunInit,
        eUnitSelector_4, 

        /// <summary>
        /// eMin is pinned at 44, one past eUnitSelector_4, so it equals the member count. A member
        /// added after eUnitSelector_4 without a value would also take 44, the same as eMin. eMax
        /// is a separate fixed 100, not a count, and eNum aliases eMin.
        /// </summary>
        eMin = 44,
        eMax = 100,
        /// <summary>
        /// Every name here is an alias. For instance, eUnit and COUPON_TICKET both equal
        /// eUnitCoupon (5), eParts equals eUnknownFragment (41), and eUnitCounpon_1,
        /// eUnitCoupon_Devil and COUPON_GOLD all share 19.
        /// </summary>
        eNum = eMin, eItem = eItemCoupon, eUnit = eUnitCoupon, eParts = eUnknownFragment, eMT_FragmentOfUnknown = eUnknownFragment,
        eUnitCoupon_Devil = eUnitCounpon_1, eUnitCoupon_Priest = eUnitCounpon_4_6, eItemCoupon_Armor = eItemCounpon_1, eItemCoupon_Wand = eItemCounpon_4_6,
        BOX_ITEM = eRandomBox, COUPON_TICKET = eUnitCoupon, COUPON_ITEM = eItemCoupon, COUPON_GOLD = eUnitCounpon_1, COUPON_EVOL_MAT_RANK7 = eItemCounpon_4_6, COUPON_UNIT_SELECT = eUnitSelector_4,
    };
    #endregion //MONEY

    /// <summary>
    /// There are two kinds, eUNIT at 0 and eITEM at 1, with eMAX at 2.
    /// </summary>
    public enum ERewardType
    {
        eUNIT = 0,
        eITEM,
        eMAX
    }

    /// <summary>
    /// Seven shop kinds take 0 to 6, with eMax at 7.
    /// </summary>
    public enum EShopType
    {
        eUnitRandomBox = 0,
        eItemRandomBox,
        eAnyRandomBox,
        eMoneyBuy,
        eSpeedBattle,
        eCashCharge,
        eCostumeBuy,

        eMax
    }

    #region Event

    /// <summary>
    /// eNone is 0 and the default. Purchases run 1 to 4 and gold charges 5 to 10. Compass and
    /// fast-battle charges come in runs of three from 11 to 19, and the two speaker entries are 20
    /// and 21. There is no count member.
    /// </summary>
    public enum EEventSaleType
    {
        eNone = 0,

        eEventUnitBuy,
        eEventUnitTenBuy,

        eEventItemBuy,
        eEventItemTenBuy,

        eEventGoldCharge_1,
        eEventGoldCharge_2,
        eEventGoldCharge_3,
        eEventGoldCharge_4,
        eEventGoldCharge_5,
        eEventGoldCharge_6,

        eEventAdvCompassCharge_1,
        eEventAdvCompassCharge_2,
        eEventAdvCompassCharge_3,

        eEventDimCompassCharge_1,
        eEventDimCompassCharge_2,
        eEventDimCompassCharge_3,

        eEventFastBattleCharge_1,
        eEventFastBattleCharge_2,
        eEventFastBattleCharge_3,

        eEventSpeakerBuy_1,
        eEventSpeakerBuy_2
    };

    /// <summary>
    /// Values are 0 to 2, with eNone as the default.
    /// </summary>
    public enum EEventBonusType
    {
        eNone = 0,
        eEventBonusGold,
        eEventBonusExp,
    };

    
    /// <summary>
    /// eNone is 0, the accrual and one-time goals take 1 to 7, and eEventAccrueConsumeUnit_1 to _5
    /// take 8 to 12.
    /// </summary>
    public enum EEventGoalType
    {
        eNone = 0,

        eEventAccrueChargeCash,

        eEventOneTimeChargeCash,

        eEventAccrueConsumeCubic,
        eEventOneTimeConsumeCubic,

        eEventAccrueAdvFinish,

        eEventAccrueConsumeGold,
        eEventAccrueConsumeFriendPoint,

        eEventAccrueConsumeUnit_1,
        eEventAccrueConsumeUnit_2,
        eEventAccrueConsumeUnit_3,
        eEventAccrueConsumeUnit_4,
        eEventAccrueConsumeUnit_5,
        /// <summary>
        /// This is an alias of eNone (0), so both names test equal and only one of them can label a
        /// switch case.
        /// </summary>
        eEventNone = eNone,
    }

    #endregion

    #region SYSTEM
    /// <summary>
    /// Every value is pinned explicitly, and the run is contiguous from eNONE (0) to eLA_LOVIN_FREE
    /// (90). A new entry given 91 keeps all existing numbers unchanged and the run gap-free.
    /// </summary>
    public enum ELogActive
    {
        eNONE = 0,
        eLA_CUBIC_CHARGE = 1,
        eLA_UNIT_PAY_1 = 2,
        eLA_UNIT_PAY_10 = 3,
        eLA_UNIT_PAY_GMTOOL = 4,
        eLA_ITEM_PAY_1 = 5,
        eLA_ITEM_PAY_10 = 6,
        eLA_ITEM_PAY_GMTOOL = 7,
        eLA_GOLD_BY_CUBIC = 8,
        eLA_ADV_COMPASS = 9,
        eLA_FAST_BATTLE = 10,
        eLA_UNIT_GROWTH = 11,
        eLA_UNIT_UPGRADE = 12,
        eLA_UNIT_OVERLIMIT = 13,
        eLA_UNIT_EVOLUTION = 14,
        eLA_UNIT_SELL = 15,
        eLA_ITEM_UPGRADE = 16,
        eLA_ITEM_OVERLIMIT = 17,
        eLA_ITEM_EVOLUTION = 18,
        eLA_ITEM_SELL = 19,
        eLA_FRIEND_POINT_SEND_REWARD = 20,
        eLA_SPEAKER_PAY = 21,
        eLA_POST_INSERT = 22,
        eLA_POST_RECEIPT = 23,
        eLA_ACHIEVE_REWARD = 24,
        eLA_PVE_START = 25,
        eLA_PVE_FINISH = 26,
        eLA_DIM_FINISH = 27,
        eLA_BOSS_RENEW = 28,
        eLA_BOSS_SUMMON = 29,
        eLA_BOSS_START = 30,
        eLA_BOSS_DAMAGE_UPDATE = 31,
        eLA_BOSS_REWARD = 32,
        eLA_PVP_READY = 33,
        eLA_PVP_START = 34,
        eLA_PVP_FINISH = 35,
        eLA_GUILD_RAID_START = 36,
        eLA_GUILD_RAID_FINISH = 37,
        eLA_GUILD_CREATE = 38,
        eLA_GUILD_MESSAGE = 39,
        eLA_GUILD_JOIN_REQ = 40,
        eLA_GUILD_JOIN_CANCEL = 41,
        eLA_GUILD_JOIN_ACCEPT = 42,
        eLA_GUILD_JOIN_REJECT = 43,
        eLA_GUILD_KICK = 44,
        eLA_GUILD_BRAKUP = 45,
        eLA_GUILD_WITHDRAWAL = 46,
        eLA_RECOMMEND_USER = 47,
        eLA_UNIT_SLOT_EXTEND = 48,
        eLA_ITEM_SLOT_EXTEND = 49,
        eLA_WORLD_BOSS_START = 50,
        eLA_WORLD_BOSS_FINISH = 51,
        eLA_TOWER_START = 52,
        eLA_TOWER_FINISH = 53,
        eLA_DIM_COMPASS = 54,
        eLA_GUILD_DONATE_POINT_BUY = 55,
        eLA_GUILD_BUFF_BUY = 56,
        eLA_GUILD_BUFF_CLEAR = 57,
        eLA_DAILY_CUBIC_PACKAGE_BUY = 58,
        eLA_UNIT_REINCARNATION = 59,
        eLA_UNIT_DECOMPOSE = 60,
        eLA_ITEM_DECOMPOSE = 61,
        eLA_EVENT_GOAL_REWARD = 62,
        eLA_EVENT_GOAL_VALUE = 63,
        eLA_PVE_IMMEDIATE_FINISH = 64,
        eLA_BOSS_COMPASS = 65,
        eLA_PVP_COMPASS = 66,
        eLA_SWEEP_PAY = 67,
        eLA_FRIENDREQ = 68,
        eLA_FRIENDREQ_DELETE = 69,
        eLA_FRIENDREQ_REJECT = 70,
        eLA_FRIENDREQ_ACCEPT = 71,
        eLA_FRIEND_DELETE = 72,
        eLA_ACHIEVE_INCREASE = 73,
        eLA_USE_UNIT_FRAG_5 = 74,
        eLA_ELITE_DUN_PLAY_COUNT_INIT = 75,
        eLA_DUN_CHALL_LV_SELECT = 76,
        eLA_DUN_CHALL_MON_SET = 77,
        eLA_DUN_CHALL_FINISH = 78,
        eLA_DUN_CHALL_REWARD = 79,
        eLA_FACEBOOK_LIKE_REWARD = 80,
        eLA_TUTO_REWARD = 81,
        eLA_ITEM_EQUIP_DELETE = 82,
        eLA_UNIT_PAY_1_SALE = 83,
        eLA_UNIT_PAY_10_SALE = 84,
        eLA_ITEM_PAY_1_SALE = 85,
        eLA_ITEM_PAY_10_SALE = 86,
        eLA_GOLD_BY_CUBIC_SALE = 87,
        eLA_SPEAKER_PAY_SALE = 88,

		eLA_TAPJOY_FREE = 89,
		eLA_LOVIN_FREE	= 90
    };
    #endregion //SYSTEM
}

namespace ChartboostSDK
{
    //
    // Level Types
    //
    public enum CBLevelType : int
    {
        /// <summary>
        /// Values start at 1, so 0 is not a named member even though default(CBLevelType) is 0; the
        /// remaining entries take 2 to 5.
        /// </summary>
        HIGHEST_LEVEL_REACHED = 1,  // Used when a new game mode has been achieved
        CURRENT_AREA,               // Used when an area or stage of a game has been reached
        CHARACTER_LEVEL,            // Used when a player has increased an ability, stat, etc.
        OTHER_SEQUENTIAL,           // Used when the player has advanced to another sequential event that doesn't fit in the above categories.
        OTHER_NONSEQUENTIAL         // Used when the player has advanced to another nonsequential event that doesn't fit in the above categories.
    };
    
    //
    // Préférence de StatusBar pour iOS7 et au dessus. appearedUnderStatusBar est automatiquement détecté sur iOS6.
    //
    public enum CBStatusBarBehavior : int
    {
        /// <summary>
        /// Implicit values run 0 to 2, making Ignore the default.
        /// </summary>
        Ignore,						// Ignore StatusBar
        RespectButtons,			// Respect une StatusBar visible en réservant de l'espace pour les buttons. StatusBar du dessus et barre de navigation en bas.
        Respect			 		// Respect une StatusBar visible en ajustant le contenu de Chartboost. La vue entière est sous la StatusBar.
    };
}

namespace EffectSys
{
    /// <summary>
    /// Seventeen members run from Pos (0) to Max (16), and Max equals the count of the others. Pos
    /// and Scale are each followed by their X, Y and Z members at offsets 1 to 3, so ScaleY is
    /// Scale + 2 = 6. Rot has no per-axis members.
    /// </summary>
    public enum AniType
    {
        Pos,
        PosX,
        PosY,
        PosZ,
        Scale,
        ScaleX,
        ScaleY,
        ScaleZ,
        Rot,
        Rate,
        Alpha,
        UV,
        TexScale,
        TexOffset,
        Active,
        Event,
        Max
    };
}

namespace EventSys
{
    /// <summary>
    /// Four members take 0 to 3, with Lin as the default and no count member.
    /// </summary>
    public enum Alg
    {
        Lin,
        Inc,
        Dec,
        Bnc
    };
    
    /// <summary>
    /// Any void method taking a UnityEngine Transform and an EventKey, in that order, can be
    /// assigned to or combined in this delegate; it is the only use of UnityEngine here.
    /// </summary>
    public delegate void CallEvent(Transform transUnit, EventKey key);
}
