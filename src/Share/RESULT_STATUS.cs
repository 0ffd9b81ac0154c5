namespace Share
{
	/// <summary>
	/// Whether a raid's result is fixed: YET while no raid has been held (the event rests), so no
	/// reward can be shown.
	/// </summary>
	public enum RESULT_STATUS
	{
		YET,
		FIXED
	}
}
