/// <summary>
/// Slots of UnitBattle.buffVal, in the order of Stat.BuffType (AtkX ... Stern).
/// </summary>
public enum EUnitBuffType
{
	eATK_X = 0,
	eATK_RATE,
	eNOR_RATE,
	eDMG_X,
	eDMG_RATE,
	eCRI_PROB,
	eCRI_POWER,
	eCOOL_SPEED_UNIT,
	eHP_CHANGE_GRADUAL,
	eHP_CHANGE_MO,
	eMAX_HP,
	eAVOID,
	eREFLECT,
	eABSORB,
	eCOOL_START,
	eMAX
}
