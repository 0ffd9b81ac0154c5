namespace Share
{
	public class PvpRankingType
	{
	}
}
