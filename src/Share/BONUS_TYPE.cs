namespace Share
{
	/// <summary>
	/// What an NPC bonus gives.
	/// </summary>
	public enum BONUS_TYPE
	{
		NONE,
		GOLD,
		CUT_PLANT_TIME,
		PRODUCTION_GRADE_RATE_UP,
		GET_GOLD,
		GET_EXP,
		GENERAL,
		JEWEL,
		WEAPON
	}
}
