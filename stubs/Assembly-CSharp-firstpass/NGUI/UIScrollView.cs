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

	// Whether the content (the widgets under the scroll view) is taller than the panel that shows it.
	public bool shouldMoveVertically
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel == null) return false;
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			return b.size.y > panel.height;
		}
	}

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	// Puts the content where the scroll bars say.
	public void UpdatePosition() { }

	// Puts the scroll bars where the content is.
	public void UpdateScrollbars(bool recalculateBounds) { }
	private UIScrollBar m_HorizontalScrollBar;
	private UIScrollBar m_VerticalScrollBar;

	// The prefabs are not here: a scroll view that a blank prefab's part answers a lookup with has its two scroll
	// bars, as the prefab would set them, from the start (before it wakes).
	public UIScrollBar horizontalScrollBar
	{
		get
		{
			if (m_HorizontalScrollBar == null && StandIn.IsFromBlankPrefab(gameObject)) m_HorizontalScrollBar = ScrollBar("Horizontal Scroll Bar");
			return m_HorizontalScrollBar;
		}
		set { m_HorizontalScrollBar = value; }
	}
	public UIScrollBar verticalScrollBar
	{
		get
		{
			if (m_VerticalScrollBar == null && StandIn.IsFromBlankPrefab(gameObject)) m_VerticalScrollBar = ScrollBar("Vertical Scroll Bar");
			return m_VerticalScrollBar;
		}
		set { m_VerticalScrollBar = value; }
	}

	private UIScrollBar ScrollBar(string name)
	{
		GameObject bar = new GameObject(name);
		bar.transform.parent = transform;
		return bar.AddComponent<UIScrollBar>();
	}

	public void ResetPosition() { transform.localPosition = Vector3.zero; }
}
