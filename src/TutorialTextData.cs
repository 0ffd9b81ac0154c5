using UnityEngine;

/// <summary>
/// The tutorial's speech texts, numbered per tutorial step from 1: an asset in the GameData bundle, like
/// TipsTextData, loaded again on each call; no text when it cannot be loaded.
/// </summary>
public class TutorialTextData : ScriptableObject
{
	public static string AssetPath = "GameData/TutorialTextDataAsset";

	// アセットデータ
	public TutorialTextParam[] param;

	[System.Serializable]
	public class TutorialTextParam
	{
		public int step;
		public int no;
		[MultilineAttribute(4)]
		public string text;
	}

	public static TutorialTextData LoadAsset()
	{
		return TelretiaAssetBundle.Load(AssetPath, "GameData", false) as TutorialTextData;
	}

	/// <summary>The texts of one step in their order, or null when there are none.</summary>
	public static TutorialTextParam[] GetTutorialTextParamsByStepNo(int step)
	{
		TutorialTextData inst = TutorialTextData.LoadAsset();
		if (inst == null || inst.param == null)
		{
			return null;
		}
		TutorialTextParam[] found = System.Array.FindAll(inst.param, p => p.step == step);
		return found.Length > 0 ? found : null;
	}

	/// <summary>Text number no of the step, or null when the data has none.</summary>
	public static string GetTutorialText(int step, int no)
	{
		TutorialTextParam[] textParams = GetTutorialTextParamsByStepNo(step);
		if (textParams == null)
		{
			return null;
		}
		TutorialTextParam found = System.Array.Find(textParams, p => p.no == no);
		return found != null ? found.text : null;
	}
}
