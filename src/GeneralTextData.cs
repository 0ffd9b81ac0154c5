using UnityEngine;

/// <summary>
/// The commanders' description texts, by the troop master data's GeneralTextNo: the description shown on the
/// troop's detail and the lines it says in PvP. An asset in the GameData bundle, like TipsTextData, loaded again
/// on each call; no text when it cannot be loaded.
/// </summary>
public class GeneralTextData : ScriptableObject
{
	public static string AssetPath = "GameData/GeneralTextDataAsset";

	// アセットデータ
	public GeneralTextParam[] param;

	[System.Serializable]
	public class GeneralTextParam
	{
		public int No;
		[MultilineAttribute(4)]
		public string Message;
		public string[] PvPMessage;
	}

	public static GeneralTextData LoadAsset()
	{
		return TelretiaAssetBundle.Load(AssetPath, "GameData", false) as GeneralTextData;
	}

	/// <summary>The text numbered no, or null when the data has none.</summary>
	public static GeneralTextParam GetGeneralTextParamByNo(int no)
	{
		GeneralTextData inst = GeneralTextData.LoadAsset();
		if (inst == null || inst.param == null)
		{
			return null;
		}
		return System.Array.Find(inst.param, p => p != null && p.No == no);
	}
}
