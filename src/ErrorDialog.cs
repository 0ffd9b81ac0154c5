/// <summary>What an error dialog leads to; TITLE goes back to the title (TelretiaOnline.RETRY_TITLE).</summary>
public class ErrorDialog
{
	public enum ERROR_TYPE
	{
		TITLE = TelretiaOnline.RETRY_TITLE,
	}
}
