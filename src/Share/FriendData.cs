namespace Share
{
	public class FriendData
	{
	}
}
