namespace Gui
{
	/// <summary>
	/// A screen that Root.setupPrefab initialises each time it is set up (first time or reused).
	/// </summary>
	public interface IInitialize
	{
		void init ();
	}
}
