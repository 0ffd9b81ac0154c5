// Stand-in for NGUI's UIDragScrollView (the NGUI plug-in): passes drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
