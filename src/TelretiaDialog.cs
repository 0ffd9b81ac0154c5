/// <summary>The buttons of the game's dialogs; TYPE.OK is the one-button dialog (no retry).</summary>
public class TelretiaDialog
{
	public class Button
	{
		public enum TYPE
		{
			OK = TelretiaOnline.RETRY_OFF,
		}
	}
}
