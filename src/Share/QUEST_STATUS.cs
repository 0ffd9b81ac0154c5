namespace Share
{
	/// <summary>A quest's status worked out from its stages by ShareQuestDB, as its button's sprite (GUI_SpriteName.GetQuestStatus: 1 new, 2 cleared) and GameDataHolder.IsAllStageClearQuest (2) read it.</summary>
	public enum QUEST_STATUS
	{
		ALL_OPENED,
		PARTS_CLOSED,
		ALL_CLEARED
	}
}
