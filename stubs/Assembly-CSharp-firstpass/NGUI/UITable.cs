// Stand-in for NGUI's UITable (the NGUI plug-in): Reposition lays its active children out in `columns` columns
// (0: one column), each row below the last, each cell as big as the widgets of its child plus padding.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	public virtual void Reposition()
	{
		Transform t = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) children.Add(child);
		}
		float x = 0f;
		float y = 0f;
		float rowHeight = 0f;
		int col = 0;
		foreach (Transform child in children)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child, child);
			Vector3 pos = child.localPosition;
			pos.x = x + padding.x - b.min.x;
			pos.y = -(y + padding.y) - b.max.y;
			child.localPosition = pos;
			x += b.size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, b.size.y + padding.y * 2f);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				x = 0f;
				y += rowHeight;
				rowHeight = 0f;
			}
			else if (columns <= 0)
			{
				x = 0f;
				y += rowHeight;
				rowHeight = 0f;
			}
		}
	}
}
