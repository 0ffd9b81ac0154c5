// Stand-in for NGUI's UIPanel (the NGUI plug-in): the holder of widgets, with an alpha and a depth. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	public int sortingOrder = 0;

	// The clipping region (centre x, centre y, width, height); a width or height of 0 means the screen's.
	public Vector4 clipRange = Vector4.zero;

	public float width
	{
		get { return clipRange.z > 0f ? clipRange.z : Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject); }
	}

	public float height
	{
		get { return clipRange.w > 0f ? clipRange.w : Screen.height * UIRoot.GetPixelSizeAdjustment(gameObject); }
	}

	/// <summary>The panel's window: the clip region's size, or the screen's (in UI units) for an unclipped panel.</summary>
	public Vector2 GetWindowSize()
	{
		return new Vector2(width, height);
	}

	private float mAlpha = 1f;
	private int mDepth = 0;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}
