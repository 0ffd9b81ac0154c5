/*
 * Starts an endless iTween ping-pong move of two units along x.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour
{
    private void Start()
    {
        iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
    }
}
