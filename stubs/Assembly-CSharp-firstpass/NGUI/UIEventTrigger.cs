// Stand-in for NGUI's UIEventTrigger (the NGUI plug-in): EventDelegate lists executed when its object gets the
// input messages (OnClick, OnPress...) that UICamera or a test sends it.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	private void Fire(List<EventDelegate> list)
	{
		UIEventTrigger before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}

	void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }
	void OnSelect(bool selected) { Fire(selected ? onSelect : onDeselect); }
	void OnClick() { Fire(onClick); }
	void OnDrag(Vector2 delta) { Fire(onDrag); }
}
