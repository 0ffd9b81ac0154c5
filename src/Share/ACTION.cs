namespace Share
{
	/// <summary>
	/// What the player did, as told to ShareAction.GameAction.
	/// </summary>
	public enum ACTION
	{
		TAP,
		LONG_PRESS,
		SELECT,
		OK,
		CANCEL,
		CLOSE,
		BACK,
		BACK_TOWN,
		REMOVE,
		BUY,
		START,
		SUCCESS,
		EXPLORE,
		SSA03_OPEN,
		OTHER
	}
}
