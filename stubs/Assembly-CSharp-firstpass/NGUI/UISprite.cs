// Stand-in for NGUI's UISprite (the NGUI plug-in): a widget holding its atlas and sprite name. Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	private UIAtlas mAtlas;
	private string mSpriteName;

	public int spriteOffsetX = 0;

	public override Material material
	{
		get { return BlankMaterialIfPrefab(mMaterial != null ? mMaterial : (atlas != null ? atlas.spriteMaterial : null)); }
		set { mMaterial = value; MarkAsChanged(); }
	}

	// With no sprite name, the atlas's first sprite is taken and named (as NGUI does).
	public UISpriteData GetAtlasSprite()
	{
		if (atlas == null) return null;
		if (string.IsNullOrEmpty(mSpriteName) && atlas.spriteList.Count > 0) mSpriteName = atlas.spriteList[0].name;
		return atlas.GetSprite(mSpriteName);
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

	// The prefabs are not here: a sprite of a blank prefab that was never given an atlas answers a blank one of its
	// own (with its material), as the prefab would have set it.
	private bool mAtlasSet;

	public UIAtlas atlas
	{
		get
		{
			if (mAtlas == null && !mAtlasSet && StandIn.IsFromBlankPrefab(gameObject))
			{
				mAtlas = gameObject.AddComponent<UIAtlas>();
				mAtlas.spriteMaterial = new Material((Shader)null);
			}
			return mAtlas;
		}
		set { mAtlas = value; mAtlasSet = true; }
	}

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	private float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; MarkAsChanged(); }
	}
}
