namespace Share
{
	/// <summary>
	/// The error numbers of the last server answer that the error dialog reads: serverErrorId is the
	/// answer's error number (0 when it had none); allGachaErrorCode is the code shown in place of an
	/// all-gacha error (0 until one is set).
	/// </summary>
	public class PlayerDB
	{
		private static PlayerDB instance = new PlayerDB();
		public static PlayerDB Instance { get { return instance; } }

		public int allGachaErrorCode = 0;

		public int serverErrorId
		{
			get { return SELDANOR.SelvaTec.WebAPI.ErrorResult; }
		}
	}
}
