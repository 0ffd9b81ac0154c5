using UnityEngine;

/// <summary>
/// The tips shown on the loading and download screens: an asset in the GameData bundle, like
/// ResultTextData, loaded again on each call; an empty list when it cannot be loaded.
/// </summary>
public class TipsTextData : ScriptableObject
{
	public static string AssetPath = "GameData/TipsTextDataAsset";

	// アセットデータ
	public TipsTextParam[] param;

	[System.Serializable]
	public class TipsTextParam
	{
		[MultilineAttribute(4)]
		public string text;
	}

	public static TipsTextData LoadAsset()
	{
		return TelretiaAssetBundle.Load(AssetPath, "GameData", false) as TipsTextData;
	}

	public static TipsTextParam[] GetTipsTextParam()
	{
		TipsTextData inst = TipsTextData.LoadAsset();
		if (inst != null && inst.param != null)
		{
			return inst.param;
		}
		return new TipsTextParam[0];
	}
}
