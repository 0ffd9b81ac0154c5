using UnityEngine;

/// <summary>
/// Tutorial highlight drawn as a sliced frame sprite around a rectangle; size is the rectangle's
/// size in UI units.
/// </summary>
public class GUI_Tutorial_SliceObject : GUI_Tutorial_Object
{
	[SerializeField] UISprite m_sprite;

	public Vector2 size
	{
		get { return new Vector2(m_sprite.width, m_sprite.height); }
		set
		{
			m_sprite.width = (int)value.x;
			m_sprite.height = (int)value.y;
		}
	}
}
