// Stand-in for NGUI's UIScrollView (the NGUI plug-in): a panel's scrolled content, holding its movement and offset.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool isMovable = true;

	// Whether a person is dragging the content: nobody drags here.
	public bool isDragging { get { return false; } }

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	// Puts the content where the scroll bars say.
	public void UpdatePosition() { }

	// Puts the scroll bars where the content is.
	public void UpdateScrollbars(bool recalculateBounds) { }
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	public void ResetPosition() { transform.localPosition = Vector3.zero; }
}
