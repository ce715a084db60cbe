// Constant sets the game code reads: invalid ids, board size, ability slots, tutorial history bits.

public static class CDefine
{
	public const short		__INVALID_ID		= -1;
	public const int		__INVALID_UID		= -1;
	public const byte		__MAX_LINEUP_CNT	= 3;		// parties a player can line up
}

// The battle board: 3 columns by 3 rows, 9 positions.
public static class JConstant
{
	public const int		MAX_COL_SIZE		= 3;
	public const int		MAX_ROW_SIZE		= 3;
	public const int		MAX_POS_SIZE		= MAX_COL_SIZE * MAX_ROW_SIZE;
}

public static class JGlobal
{
	// Attributes that have a colour (and a "Base" sprite): red to black.
	public enum ECharAttr
	{
		E_STONELESS		= (int)JDict.EUnitAttr.eRED,
		E_WIND			= (int)JDict.EUnitAttr.eBLACK,
	}
}

// Item effect types index the ability sums; they are the buff types of Stat.BuffType.
public enum EAbility
{
	MaxHP			= (int)Stat.BuffType.MaxHPX,
	Max				= (int)Stat.BuffType.Max,
}

// Dungeon level byte of the sweep request; the hard (elite) level goes by the elite request.
public enum EDunLevel
{
	eHard			= (int)JDict.EDunLv.eDUN_ELITE,
}

namespace JClass
{
	public enum EDunBattle
	{
		eSLOT_MAX		= 5,		// monster slots of a battle (JChallengeMonInfo holds five)
	}
}

namespace JDefine
{
	// Bits of the tutorial history (2^GroupID of the tutorial table).
	public enum Tutorial : ulong
	{
		ADVENTURE_STAGE	= 1UL << 7,		// beginner tutorial finished (TutorialMgr: go to town)
		ENTER_MAP		= 1UL << 28,	// sweep tutorial (TutorialMgr.isSweepTutorial)
	}
}

// Imported by JAccountInfo.cs and Info.cs; nothing is taken from it.
namespace StrTable { }
