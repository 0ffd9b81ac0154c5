namespace Share
{
	public class PvpFilter
	{
	}
}
