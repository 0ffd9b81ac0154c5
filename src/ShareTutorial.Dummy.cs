/// <summary>The dummy data a test scene sets in place of the server's (kept apart: ShareDummyData reaches the whole game).</summary>
public partial class ShareTutorial
{
	public ShareDummyData dummyData;
}
