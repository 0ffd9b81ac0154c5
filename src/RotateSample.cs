/*
 * Starts an endless eased iTween ping-pong rotation about x after a delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour
{
    private void Start()
    {
        iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
    }
}
