// Stand-in for NGUI's UITexture (the NGUI plug-in): a widget holding its texture. Nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	private Texture mTexture;
	private Rect mRect = new Rect(0f, 0f, 1f, 1f);
	private Material mInstance;

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; MarkAsChanged(); }
	}

	// A copy of material that belongs to this texture alone, made on first use.
	public Material materialInstance
	{
		get
		{
			if (mInstance == null && material != null) mInstance = new Material(material);
			return mInstance;
		}
	}

	public override void MakePixelPerfect()
	{
		if (mTexture == null) return;
		width = mTexture.width;
		height = mTexture.height;
	}

	// The draw call that renders this texture: nothing is rendered here, so there never is one.
	public UIDrawCall drawCall { get { return null; } }

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; MarkAsChanged(); }
	}
}
