namespace Share
{
	/// <summary>
	/// Which side a special attack's effect reaches: the player's units, the enemy's, or both.
	/// </summary>
	public enum TARGET_TYPE
	{
		ALL,
		PLAYER,
		ENEMY
	}
}
