using UnityEngine;

/// <summary>
/// Sets a sprite to a troops icon: the atlas and sprite name that GUI_TroopsIconAtlasMgr gives for
/// the id (0 the empty icon, below 0 the unknown icon). Before the icon atlases are ready the
/// sprite is left as it is.
/// </summary>
public static class GUI_UISpriteExtension
{
	public static void setTroopsIcon(this UISprite sprite, int id)
	{
		UIAtlas atlas;
		string spriteName;
		Gui.SingletonBase<GUI_TroopsIconAtlasMgr>.Instance.getSpriteInfo(id, out atlas, out spriteName);
		if (atlas == null)
		{
			return;
		}
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
	}
}
