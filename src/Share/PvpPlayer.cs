namespace Share
{
	public class PvpPlayer
	{
	}
}
