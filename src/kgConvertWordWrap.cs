using UnityEngine;

/// <summary>
/// UILabel に文章を流し込む部品 (説明文・コメント・アイテム名など)。
/// The text set under any of its names (text, txt, originalText, mText) is kept as the original
/// and shown on the label of the same object, which does the wrapping; colour and depth go to
/// that label.
/// </summary>
public class kgConvertWordWrap : MonoBehaviour
{
	/// <summary>元の文章.</summary>
	public string mText = string.Empty;

	private UILabel mLabel;
	private string mShownText;

	public UILabel label
	{
		get
		{
			if (mLabel == null) mLabel = GetComponent<UILabel>();
			return mLabel;
		}
	}

	public string originalText
	{
		get { return mText; }
		set { mText = value; Apply(); }
	}

	public string text
	{
		get { return originalText; }
		set { originalText = value; }
	}

	public string txt
	{
		get { return originalText; }
		set { originalText = value; }
	}

	public Color color
	{
		get { return (label != null) ? label.color : Color.white; }
		set { if (label != null) label.color = value; }
	}

	public int addDepth
	{
		get { return (label != null) ? label.depth : 0; }
		set { if (label != null) label.depth = value; }
	}

	void Start()
	{
		Apply();
	}

	void LateUpdate()
	{
		// mText may be set directly; the label follows it.
		if (mShownText != mText) Apply();
	}

	void Apply()
	{
		if (label == null) return;
		mShownText = mText;
		label.text = mText ?? string.Empty;
	}
}
