namespace Share
{
	public enum GACHA_TYPE
	{
		/// <summary>
		/// NONE is -1 so FRIEND takes 0 and the later members follow from it.
		/// </summary>
		NONE = -1,
		FRIEND,
		RARE,
		EVENT,
		TUTORIAL,
		TICKET
	}
	public enum GACHA_CONSUME_PT_TYPE
	{
		FRIEND_POINT,
		JEWEL,
		TICKET
	}
}
