namespace Share
{
	/// <summary>
	/// The error number that the error dialog reads in place of an all-gacha error: allGachaErrorCode
	/// (0 until one is set).
	/// </summary>
	public class PlayerDB
	{
		private static PlayerDB instance = new PlayerDB();
		public static PlayerDB Instance { get { return instance; } }

		public int allGachaErrorCode = 0;
	}
}
