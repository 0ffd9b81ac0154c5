namespace Share
{
	public class BannerData
	{
	}
}
