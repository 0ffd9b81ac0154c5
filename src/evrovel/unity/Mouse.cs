/*
 * Names the mouse button indices 0, 1 and 2 as left, right and center, the button numbers Unity's
 * Input mouse queries take.
 */
using UnityEngine;


namespace evrovel.unity
{
    //------------------------------------------------------------------------------------------------------------------------
	// Mouse
	//------------------------------------------------------------------------------------------------------------------------
    public class Mouse
    {
        public const int LEFT_BUTTON = 0;
        public const int RIGHT_BUTTON = 1;
        public const int CENTER_BUTTON = 2;
    }
}
