using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Story text master data: the lines of each scenario, stage and download-screen story, and the
/// characters that speak them. ScenarioScene plays a text set line by line; the town asks first
/// whether a set has any lines. A set looked up once is kept until its Damp call.
/// </summary>
public class StoryTextData : ScriptableObject
{
	public static string AssetPath = "GameData/StoryTextDataAsset";

	// アセットデータ
	public TextSet[] scenarioTexts;
	public TextSet[] stageTexts;
	public TextSet[] downloadTexts;
	public CharecterBasicInfo[] charecters;

	[System.Serializable]
	public class TextParam
	{
		/// <summary>Speaker; -1 marks a line made only of [COMMAND]s.</summary>
		public int CharecterNo;
		public string CharecterName;
		/// <summary>Character shown on the left, 0 for none.</summary>
		public int FairyVisible;
		/// <summary>Character shown on the right, 0 for none.</summary>
		public int CharecterVisible;
		[MultilineAttribute(4)]
		public string Text;
	}

	[System.Serializable]
	public class TextSet
	{
		public int TextNo;
		public TextParam[] param;
	}

	[System.Serializable]
	public class CharecterBasicInfo
	{
		public int CharecterNo;
		public string CharecterName;
		public int ImageNo;
	}

	static Dictionary<int, TextParam[]> s_scenarioCache = new Dictionary<int, TextParam[]>();
	static Dictionary<int, TextParam[]> s_stageCache = new Dictionary<int, TextParam[]>();

	/// <summary>
	/// Yields null if the loaded object is not a StoryTextData.
	/// </summary>
	public static StoryTextData LoadAsset()
	{
		return TelretiaAssetBundle.Load(AssetPath, "GameData", false) as StoryTextData;
	}

	/// <summary>
	/// The lines of a set, or an empty array when the set or the asset is missing.
	/// </summary>
	static TextParam[] Find(System.Func<StoryTextData, TextSet[]> sets, int textNo)
	{
		StoryTextData inst = LoadAsset();
		if (inst == null || sets(inst) == null)
		{
			return new TextParam[0];
		}
		TextSet set = sets(inst).FirstOrDefault(x => x.TextNo == textNo);
		return (set != null && set.param != null) ? set.param : new TextParam[0];
	}

	static TextParam[] FindCached(Dictionary<int, TextParam[]> cache, System.Func<StoryTextData, TextSet[]> sets, int textNo)
	{
		TextParam[] result;
		if (!cache.TryGetValue(textNo, out result))
		{
			result = Find(sets, textNo);
			cache[textNo] = result;
		}
		return result;
	}

	public static TextParam[] GetScenarioTextParamsByTextNo(int textNo)
	{
		return FindCached(s_scenarioCache, x => x.scenarioTexts, textNo);
	}

	public static TextParam[] GetStageTextParamsByTextNo(int textNo)
	{
		return FindCached(s_stageCache, x => x.stageTexts, textNo);
	}

	public static TextParam[] GetDownLoadTextParamByTextNo(int textNo)
	{
		return Find(x => x.downloadTexts, textNo);
	}

	/// <summary>
	/// Drops the kept lines of a scenario that will not be played.
	/// </summary>
	public static void DampScenarioText(int textNo)
	{
		s_scenarioCache.Remove(textNo);
	}

	/// <summary>
	/// Drops the kept lines of a stage story that will not be played.
	/// </summary>
	public static void DampStageText(int textNo)
	{
		s_stageCache.Remove(textNo);
	}

	/// <summary>
	/// Returns null when no character has this number.
	/// </summary>
	public static CharecterBasicInfo GetCharecterBasicInfoByNo(int charecterNo)
	{
		StoryTextData inst = LoadAsset();
		if (inst == null || inst.charecters == null)
		{
			return null;
		}
		return inst.charecters.FirstOrDefault(x => x.CharecterNo == charecterNo);
	}
}
