// Stand-in for NGUI's UILabel (the NGUI plug-in): a widget holding its text and text settings. Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public UIFont bitmapFont;
	public int spacingX = 0;
	public bool shrinkToFit = false;
	public int localOffetX = 0;
	public int xMinus = 0;
	public bool isSecretArea = false;

	private string mText = "";
	private Overflow mOverflow = Overflow.ShrinkContent;
	private int mFontSize = 16;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; MarkAsChanged(); }
	}

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public string display_text
	{
		get { return text; }
		set { text = value; }
	}

	// The size the text takes: nothing is typeset here, so each character counts as fontSize wide
	// (plus spacingX) and each line fontSize high.
	public Vector2 ActualSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return new Vector2(longest * (mFontSize + spacingX), lines.Length * mFontSize);
		}
	}

	public void AssumeNaturalSize()
	{
		Vector2 size = ActualSize;
		width = Mathf.RoundToInt(size.x);
		height = Mathf.RoundToInt(size.y);
	}

	public override void MakePixelPerfect() { AssumeNaturalSize(); }

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}
}
