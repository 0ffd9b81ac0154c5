/*
 * Marker widget that wraps the UISprite on its own object plus a label. The size and depth helpers
 * act through the lazily fetched sprite.
 */
using UnityEngine;


public class GUI_TownB_SelectionMarker : MonoBehaviour {

    UISprite sprite;
    [SerializeField] UILabel label;

    /// <summary>
    /// 本体の UISprite を取得するプロパティ
    /// </summary>
    public UISprite uiSpriteBody
    {
        get
        {
            if ( sprite == null )
                sprite = this.GetComponent<UISprite>();
            return sprite;
        }
    }

    
    public void setText(string text, int size = 32)
    {
        label.text = text;
        label.fontSize = size;
    }
    public void setTextColor(Color color)
    {
        label.color = color;
    }

    public void setSize(Vector2 size)
    {
        // The int cast truncates fractional sizes, so 120.7 becomes 120.
        uiSpriteBody.width = (int) size.x;
        uiSpriteBody.height = (int) size.y;
    }

    public int width
    {
        get
        {
            return uiSpriteBody.width;
        }
        set
        {
            uiSpriteBody.width = value;
        }
    }

    public int height
    {
        get
        {
            return uiSpriteBody.height;
        }
        set
        {
            uiSpriteBody.height = value;
        }
    }

    public void addDepth( int addValue )
    {
        // The sprite and the label shift by the same amount, which keeps their relative drawing
        // order.
        uiSpriteBody.depth += addValue;
        label.depth += addValue;
    }
}
