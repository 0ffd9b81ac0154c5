// Stand-in for NGUI's UIWidget (the NGUI plug-in): a rectangle on screen holding its colour, alpha, size, depth
// and pivot, so a test can read what a screen would show. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public int width
	{
		get { return mWidth; }
		set { if (mWidth != value) { mWidth = value; MarkAsChanged(); } }
	}

	public int height
	{
		get { return mHeight; }
		set { if (mHeight != value) { mHeight = value; MarkAsChanged(); } }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	internal Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public GameObject dependentAnchor;

	protected Material mMaterial;

	public virtual Material material
	{
		get { return BlankMaterialIfPrefab(mMaterial); }
		set { mMaterial = value; MarkAsChanged(); }
	}

	// The prefabs are not here: a widget of a blank prefab (StandIn.IsFromBlankPrefab) that was given no material
	// answers a blank one of its own, as the prefab would have set it.
	protected Material BlankMaterialIfPrefab(Material material)
	{
		if (material == null && StandIn.IsFromBlankPrefab(gameObject))
		{
			mMaterial = new Material((Shader)null);
			return mMaterial;
		}
		return material;
	}

	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// Gives the widget the size of what it shows.
	public virtual void MakePixelPerfect() { }

	public virtual void MarkAsChanged() { }
}
