// Stand-in for NGUI's UIAtlas (the NGUI plug-in): a named list of sprites (UISpriteData). The atlases' art is not
// here: a sprite the list lacks is answered as a blank one of that name, kept in the list.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;

	public void MarkAsChanged() { }

	private List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}

	internal UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in mSprites)
		{
			if (sd.name == name) return sd;
		}
		UISpriteData blank = new UISpriteData { name = name };
		mSprites.Add(blank);
		return blank;
	}
}
