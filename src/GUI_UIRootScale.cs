using UnityEngine;

/// <summary>
/// Sits on the UI root and gives the design width its screens are laid out for (the root's
/// manualWidth); headers scale their contents by screen width over this width.
/// </summary>
public class GUI_UIRootScale : MonoBehaviour
{
	public int manualWidth
	{
		get { return GetComponent<UIRoot>().manualWidth; }
	}
}
