// Stand-in for NGUI's UIScrollBar (the NGUI plug-in): a slider whose value is a scroll position, with a bar size.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { float v = Mathf.Clamp01(value); if (mSize != v) { mSize = v; ForceUpdate(); } }
	}
}
