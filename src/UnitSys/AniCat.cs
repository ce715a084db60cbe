namespace UnitSys
{
	/// <summary>
	/// Animation categories of a unit; the value indexes UnitBuilder.ani_names/evt_names/aniEvent.
	/// Nor is the normal attack and the slots after it are the skills (Nor + skill index), so A1
	/// (attack 1) names the same slot as Nor.
	/// </summary>
	public enum AniCat
	{
		None = 0,
		Pain,
		Victory,
		Idle,
		Show,
		Die,
		Stop,
		Run,
		Nor,
		A1 = Nor,
		Skill1,
		Skill2,
		Skill3,
		Skill4,
		Skill5,
		Max
	}
}
