/*
 * Empty component tagged with the prefab path GUI/Novel/Novel; it holds no fields or behaviour.
 */
using UnityEngine;


using Share;

namespace Gui
{
    [PrefabPath("GUI/Novel/Novel")]
	public class Novel : MonoBehaviour
	{
	
	}
}
