namespace RSEnums
{
	/// <summary>
	/// How many waves a defense line-up has; the server's waveListCnt is 3.
	/// </summary>
	public enum WaveListCnt
	{
		THREE = 3
	}
}
