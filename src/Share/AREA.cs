namespace Share
{
	/// <summary>
	/// The home area; an area's index in the area selection ring is its value, NONE (-1) is unset.
	/// </summary>
	public enum AREA
	{
		NONE = -1,
		TOKYO,
		KYOTO,
		ICELAND
	}
}
