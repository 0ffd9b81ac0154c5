namespace Share
{
	/// <summary>
	/// A stage's status as the server gives it (1 is a new stage); a negative status hides the stage.
	/// NORMAL and CLEAR sit below NOT_CLEAR, as ShareQuestDB's "0 up to NOT_CLEAR" check reads them.
	/// </summary>
	public enum STAGE_STATUS
	{
		NORMAL = 0,
		CLEAR = 2,
		NOT_CLEAR = 3
	}
}
