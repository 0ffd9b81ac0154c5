namespace Share
{
	/// <summary>
	/// The castle's rank a new player's CastleData starts at (its first constructor argument).
	/// </summary>
	public enum CASTLE
	{
		NORMAL = 1
	}
}
