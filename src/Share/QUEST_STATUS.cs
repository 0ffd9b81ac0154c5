namespace Share
{
	/// <summary>A quest's status worked out from its stages by ShareQuestDB.</summary>
	public enum QUEST_STATUS
	{
		ALL_CLEARED,
		ALL_OPENED,
		PARTS_CLOSED
	}
}
