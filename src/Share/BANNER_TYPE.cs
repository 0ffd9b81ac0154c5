namespace Share
{
	/// <summary>
	/// Where a banner list is shown; the number is sent as the banner type of the banner request.
	/// </summary>
	public enum BANNER_TYPE
	{
		HOME
	}
}
