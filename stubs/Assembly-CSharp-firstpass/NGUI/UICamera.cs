// Stand-in for NGUI's UICamera (the NGUI plug-in): the camera that turns touches into OnPress/OnClick messages.
// No touches come in here; the messages are sent by the caller (a test) to the touched object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	public static Camera mainCamera
	{
		get
		{
			UICamera c = Object.FindObjectOfType<UICamera>();
			return c != null ? c.GetComponent<Camera>() : null;
		}
	}

	public static void RemoveTouch(int id) { }
}
