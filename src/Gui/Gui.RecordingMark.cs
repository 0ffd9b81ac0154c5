/*
 * An empty singleton component tied to a prefab path; it adds no members of its own.
 */
namespace Gui
{
	[PrefabPath("GUI/RecordingMark")]
	public class RecordingMark : SingletonMonoBehaviour<RecordingMark>
	{

	}
}
