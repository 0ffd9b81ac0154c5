// Stand-in for NGUI's NGUIJson (the NGUI plug-in): reads a sprite list in the JSON form
// {"frames": {"name.png": {"frame": {"x":..,"y":..,"w":..,"h":..}}, ...}} into an atlas.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only each entry's frame rectangle is read; the trim and source-size fields that NGUI's loader
/// turns into sprite padding are ignored here, and missing fields become zero.
/// </summary>
public static class NGUIJson
{
	public static void LoadSpriteData(UIAtlas atlas, TextAsset asset)
	{
		if (asset == null || atlas == null) return;
		Dictionary<string, object> decoded = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
		if (decoded == null) return;
		Dictionary<string, object> frames = null;
		object f;
		if (decoded.TryGetValue("frames", out f)) frames = f as Dictionary<string, object>;
		if (frames == null) return;
		List<UISpriteData> list = new List<UISpriteData>();
		foreach (KeyValuePair<string, object> item in frames)
		{
			Dictionary<string, object> table = item.Value as Dictionary<string, object>;
			UISpriteData sd = new UISpriteData();
			sd.name = item.Key.Replace(".png", "").Replace(".tga", "");
			object fr;
			if (table != null && table.TryGetValue("frame", out fr))
			{
				Dictionary<string, object> frame = fr as Dictionary<string, object>;
				if (frame != null)
				{
					sd.x = ToInt(frame, "x");
					sd.y = ToInt(frame, "y");
					sd.width = ToInt(frame, "w");
					sd.height = ToInt(frame, "h");
				}
			}
			list.Add(sd);
		}
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		atlas.spriteList = list;
	}

	private static int ToInt(Dictionary<string, object> d, string key)
	{
		object v;
		if (!d.TryGetValue(key, out v) || v == null) return 0;
		return System.Convert.ToInt32(v);
	}
}
