namespace Share
{
	public class PvpRankingFilter
	{
	}
}
