namespace Share
{
	public class PvpRankingData
	{
	}
}
