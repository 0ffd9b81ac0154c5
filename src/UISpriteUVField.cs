/*
 * Lets the inspector drive the texture offset and scale of the material taken from a UISprite's
 * atlas, and reapplies both whenever values are edited.
 */
using UnityEngine;

public class UISpriteUVField : MonoBehaviour
{
    [SerializeField] private UISprite m_uiSprite;
	[SerializeField] private Material m_atlasSpriteMat;	// from Atlas
	[SerializeField] private UISpriteData m_spriteData;
	[SerializeField] private Vector2 m_uvOffset ;
	[SerializeField] private Vector2 m_uvScale;
	[SerializeField] private Rect m_changedSpriteRect;

	/// <summary>
	/// Sprite's UV Offset, You can adjust Almost auto.
	/// </summary>
	public Vector2 UVOffset
	{
		set {
			m_uvOffset = value;
			// This writes to the material itself, so every object drawn with that material shows
			// the change.
			m_atlasSpriteMat.SetTextureOffset ("_MainTex", value);
		}
	}
	
	public Vector2 UVScale
	{
		set {
			m_uvScale = value;
			m_atlasSpriteMat.SetTextureScale ("_MainTex", value);	
		}
	}

    public Rect ChangedSpriteRect
    {
        set
        {
            // Only x and y are used, as width and height truncated to int; Rect(120.7, 64.2, 0, 0)
            // gives 120 by 64.
            m_uiSprite.SetDimensions((int)value.x, (int)value.y);
        }
    }

    void OnValidate()
	{
		if (m_uiSprite == null)
			m_uiSprite = GetComponent<UISprite> ();		//자기 자신, 잘못 들어갔을 경우 다시 쳐줌
				
		if (m_uiSprite != null)
		{
			if(m_atlasSpriteMat == null)
				m_atlasSpriteMat = m_uiSprite.atlas.spriteMaterial;
		}

        UVOffset = m_uvOffset;
        UVScale = m_uvScale;
    }

}
