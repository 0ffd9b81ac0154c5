// Stand-in for NGUI's UIRoot (the NGUI plug-in): the top of the UI, holding its design size.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	public int ManualHeight { get { return manualHeight; } }

	// Screen pixels to UI units.
	public float ScreentRatio { get { return pixelSizeAdjustment; } }
	public float ScaleFactor { get { return pixelSizeAdjustment; } }

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	public float GetPixelSizeAdjustment(int height)
	{
		if (height <= 0) return 1f;
		return (float)manualHeight / height;
	}
}
