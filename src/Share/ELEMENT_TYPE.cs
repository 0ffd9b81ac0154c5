namespace Share
{
	/// <summary>
	/// NONE is -1, so FIRE is 0: a server element number n (from 1) is (ELEMENT_TYPE)(n - 1), as UnitBase reads it. LEAF is 1 and WATER 2: OrderVal swaps the two so that WATER sorts before LEAF.
	/// </summary>
	public enum ELEMENT_TYPE
	{
		NONE = -1,
		FIRE,
		LEAF,
		WATER,
		BRIGHT,
		DARK,
		FIRE_LEAF,
		LEAF_WATER,
		WATER_FIRE,
		BRIGHT_DARK,
		DARK_BRIGHT,
		ALL
	}
}
