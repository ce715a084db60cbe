namespace JDict
{
	// The evolution stone of an attribute: its money type (eRedStone + attribute), sprite and name.
	public class JAttrStone
	{
		public JClass.EMoneyType	moneyType;
		public string				spriteName;
		public string				text;

		public JAttrStone(EUnitAttr eAttr)
		{
			moneyType	= (JClass.EMoneyType)EMoneyTypeList.eEvolutionAttrCrystalRed + (int)eAttr;
			spriteName	= JData.GetMoneyTypeSpriteName(moneyType);
			text		= JData.GetMoneyTypeText(moneyType);
		}
	}

	// Money types counted from, in attribute order (eRED = 0).
	public enum EMoneyTypeList
	{
		eEvolutionAttrCrystalRed = (int)JClass.EMoneyType.eRedStone,
	}

	// Tutorial history bits (2^GroupID of xls.Tutorial) that other code tests.
	public enum ETutoHistory : ulong
	{
		eBattleAuto = 1UL << 3,
	}
}
