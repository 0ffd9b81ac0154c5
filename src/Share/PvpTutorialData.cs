namespace Share
{
	public class PvpTutorialData
	{
	}
}
