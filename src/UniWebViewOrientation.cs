/// <summary>
/// Two orientation values: portrait as zero, landscape as one.
/// </summary>
public enum UniWebViewOrientation
{
	Portrait = 0,
	LandScape = 1,
}
