using System.Collections;

namespace Gui
{
	/// <summary>
	/// A content screen that needs a preparing coroutine run before it is shown
	/// (GUI_TownB_MainContentController steps prepare until isCompleted before opening the screen).
	/// </summary>
	public interface IRequirePrepared
	{
		IEnumerator prepare ();
		bool isCompleted { get; }
	}
}
