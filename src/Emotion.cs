/// <summary>
/// Face state of a unit with swappable eye and face textures (UnitBuilder).
/// </summary>
public enum Emotion
{
	Nor,
	Wink,
	Pain
}
