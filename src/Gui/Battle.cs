/*
 * Empty component that only ties the battle GUI object to its prefab path.
 */
using UnityEngine;

namespace Gui
{
    [PrefabPath("GUI/Battle/Battle")]
    public class Battle : MonoBehaviour
    {
    }
}
