/// <summary>The money side of the game's settings.</summary>
public static class Money
{
	/// <summary>On: the home banners, notices and sale information are fetched at login.</summary>
	public static bool IsEnableLanriTix = true;
}
