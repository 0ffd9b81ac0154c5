/// <summary>
/// Frame-rate presets for FrameRate.Set; BASIC is 30 and BEST is 60.
/// </summary>
public enum FPS
{
	BASIC = 30,
	BEST = 60,
	MAXIMUM = -1,
}
