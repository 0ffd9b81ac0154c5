namespace Share
{
	public class PvpGetRankingPostData
	{
	}
}
