// Stand-in for NGUI's UISprite (the NGUI plug-in): a widget holding its atlas and sprite name. Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	private UIAtlas mAtlas;
	private string mSpriteName;

	public int spriteOffsetX = 0;

	public override Material material
	{
		get { return BlankMaterialIfPrefab(mMaterial != null ? mMaterial : (mAtlas != null ? mAtlas.spriteMaterial : null)); }
		set { mMaterial = value; MarkAsChanged(); }
	}

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override void MakePixelPerfect()
	{
		UISpriteData sd = GetAtlasSprite();
		if (sd == null) return;
		width = sd.width + sd.paddingLeft + sd.paddingRight;
		height = sd.height + sd.paddingTop + sd.paddingBottom;
	}

	// Fits a BoxCollider on the object to the sprite's rectangle.
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector2 po = pivotOffset;
		box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, box.center.z);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	private float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; MarkAsChanged(); }
	}
}
