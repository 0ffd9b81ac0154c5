/*
 * Declares a RaidB_Info subtype with no members, reusing its behaviour unchanged.
 */
using UnityEngine;

namespace Gui
{
    public class RaidB_700000_Info : RaidB_Info
    {
    }
}
