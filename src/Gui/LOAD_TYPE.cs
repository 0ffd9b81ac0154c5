namespace Gui
{
	/// <summary>
	/// What the loading screen (Load.show) says it is doing; DOWNLOAD also shows the progress bar.
	/// </summary>
	public enum LOAD_TYPE
	{
		LOADING,
		LOGIN,
		CONNECTION,
		DOWNLOAD,
	}
}
