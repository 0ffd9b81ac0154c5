/*
 * Pairs a background sprite with a text label so that text, size, depth and font size can be set
 * together through properties. Each setter stores the value in its serialized field and then
 * pushes it to the widgets. addPrefab hides the built-in text and adds a prefab instance as a
 * child in its place.
 */
using UnityEngine;

public class GUI_TownB_OverlapSimpleView : MonoBehaviour
{
    /// <summary>
    /// 前面に出す、テキストのバー.
    /// </summary>
    [SerializeField]
    private UILabel label;
    /// <summary>
    /// 背景の四角.
    /// </summary>
    [SerializeField]
    private UISprite sprite;
    /// <summary>
    /// 表示テキスト.
    /// </summary>
    [SerializeField]
    private string text;
    /// <summary>
    /// 幅.
    /// </summary>
    [SerializeField]
    private int _width;
    /// <summary>
    /// 高さ.
    /// </summary>
    [SerializeField]
    private int _height;
    /// <summary>
    /// 背景の四角の深度.
    /// </summary>
    [SerializeField]
    public int _depth;
    GameObject texthoister;
    /// <summary>
    /// フォントのサイズ.
    /// </summary>
    [SerializeField]
    public int _fontSize = 32;

    //---- ↓ 関数インターフェース .----

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            // Text, width and height skip the widgets when they are unassigned, while depth and
            // fontSize write to them without a check.
            if (label != null) label.display_text = value;
        }
    }

    public int width
    {
        get { return _width; }
        set
        {
            _width = value;
            if (sprite != null) sprite.width = value;
            if (label != null) label.width = value;
        }
    }
    public int height
    {
        get { return _height; }
        set
        {
            _height = value;
            if (sprite != null) sprite.height = value;
            if (label != null) label.height = value;
        }
    }
    public int depth
    {
        get { return _depth; }
        set
        {
            _depth = value;
            sprite.depth = value;
            // The label is placed 400 depth units above the sprite so the text draws in front of
            // the background; e.g. depth 10 gives label depth 410.
            label.depth = value + 400;
        }
    }
    public int fontSize
    {
        get { return _fontSize; }
        set
        {
            _fontSize = value;
            label.fontSize = value;
        }
    }

	/// <summary>
	/// プレハブを追加して返す
	/// </summary>
	public GameObject addPrefab(GameObject _prefab)
	{
		// The label is disabled so it does not draw with the added prefab; the new child instance
		// is returned.
		label.enabled = false;
		
        return NGUITools.AddChild(gameObject,_prefab);
	}
}
