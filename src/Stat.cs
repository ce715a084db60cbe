/*
 * Static lookup tables and enums for unit classes, attributes and buffs. The five-entry arrays
 * match UnitAttr Red through Black in count, and the two fifteen-entry buff arrays match BuffType
 * AtkX through Stern, so lengths and order must be kept in step by hand.
 */
using UnityEngine;

public class Stat {
	static public string[] codeClassName = new string[] {
		"UI0071",
		"UI0072",
		"UI0073",
		"UI0074",
		"UI0075"
	};
	static public string[] codeAttr   = new string[]	{
		"UI0273",
		"UI0274",
		"UI0275",
		"UI0276",
		"UI0277"
	};
	static public string[] classIntial = new string[]	{
		"GN",
		"FT",
		"HN",
		"MG",
		"PR"
	};
	
	/// <summary>
	/// White and Black share the same white.
	/// </summary>
	static public Color[] colAttr = {
		new Color(1.0f, 1.0f, 0.5f),
		new Color(0.5f, 1.0f, 1.0f),
		new Color(0.25f, 1.0f, 0.25f),
		new Color(1.0f, 1.0f, 1.0f),
		new Color(1.0f, 1.0f, 1.0f),
	};
	
	/// <summary>
	/// Six letters, one more than the attributes before UnitAttr.Max.
	/// </summary>
	static public char[] colInitial = { 'r', 'b', 'g', 'w', 'd', 'n' };
	static public char[] colInitialUpper = { 'R', 'B', 'G', 'W', 'D', 'N' };
	
	static public string[] colFull  = { "RED", "BLUE", "GRN", "WHT", "BLK" };
	static public string[] colColor = {
		"[FF3737]",
		"[0497F8]",
		"[049715]",
		"[FFFF80]",
		"[BB1FDD]"
	};
	
	static public bool[]	IsBuffRate = {
		false,  true,  true, false,  true,
		 true,  true,  true,  true, false,
		false,  true,  true,  true, false
	};
	static public string[] BuffDesc = {
		"UI0134", "UI0134", "UI0135", "UI0136", "UI0136",
		"UI0137", "UI0138", "UI0139", "UI0140", "UI0141",
		"UI0142", "UI0143", "UI0144", "UI0145", "UI0146"
	};
	
	public enum UnitAttr
	{
		/// <summary>
		/// None is -1 and cannot index the arrays; Max, 5, counts real attributes.
		/// </summary>
		None = -1,
		Red = 0,
		Blue,
		Green,
		White,
		Black,
		Max
	};
	
	public enum TargetFilter {
		None = -1,
		All = 0,
		SameAttr,
		Max
	};
	
	public enum BuffType {
		Unknown = -1,
		
		AtkX,
		AtkR,
		NorR,
		DmgX,
		DmgR,
		CriProbR,
		CriPoweR,
		NorCoolR,
		HPG,
		HPX,
		MaxHPX,
		AvoidR,
		Reflect,
		AbsorbR,
		Stern,
		
		Max
	}
	
	/// <summary>
	/// The first fifteen values equal BuffType's, then two follow, so eBuff.Max is 17.
	/// </summary>
	public enum eBuff {
		AtkX, AtkR, NorR, DmgX, DmgR, CriProbR, CriPoweR, NorCoolR, HPG, HPX, MaxHPX, AvoidR, Reflect, AbsorbR, Stern,
		DurationUP, DeBuffReturn, Max
	}
	
	public enum AutoTargeting : int {
		None = -1,
		Simple = 0,
		Center,
		CenterSameZ,
		FeedBack,
		LowHP,
		HighAtker,
		Healer,
		All,
		Rand,
		Max
	};
}
