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
		TICKET,
		// the count of the kinds above (banner loops end here)
		MAX,
		// the beginners' draw (rolls N to R)
		NEW_DANMACH,
		// a single draw, as the draw animation is told (its ten-draw is any other kind)
		ONE
	}
	public enum GACHA_CONSUME_PT_TYPE
	{
		FRIEND_POINT,
		JEWEL,
		TICKET
	}
}
