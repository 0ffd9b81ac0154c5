namespace Share
{
	/// <summary>
	/// Where an NPC bonus stands: NONE, UNTAKEN (offered), DOING / ACTIVE (running), STOP.
	/// </summary>
	public enum BONUS_STATUS
	{
		NONE,
		UNTAKEN,
		DOING,
		ACTIVE,
		STOP
	}
}
