// Stand-in for NGUI's UIButtonScale (the NGUI plug-in): the component that scales a button while it is hovered
// or pressed. It holds its scales and duration; nothing is pressed here, so it scales nothing.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}
