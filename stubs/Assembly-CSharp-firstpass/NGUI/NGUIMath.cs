// Stand-in for NGUI's NGUIMath (the NGUI plug-in): index wrapping, pivot offsets and widget bounds.
using UnityEngine;

/// <summary>
/// The bounds take only two opposite corners of each widget, so a widget rotated against relativeTo
/// can lie partly outside them, whereas NGUI encloses all four world corners.
/// </summary>
public static class NGUIMath
{
	public static int ClampIndex(int val, int max)
	{
		return (val < 0) ? 0 : (val < max ? val : max - 1);
	}

	internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// The bounds of the widgets under content, in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		bool first = true;
		Bounds b = new Bounds();
		foreach (UIWidget w in widgets)
		{
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * w.width;
			float y0 = -po.y * w.height;
			Vector3[] corners =
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0 + w.width, y0 + w.height, 0f),
			};
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				if (first) { b = new Bounds(p, Vector3.zero); first = false; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}
