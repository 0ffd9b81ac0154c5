namespace Share
{
	public class BonusNpcData
	{
	}
}
