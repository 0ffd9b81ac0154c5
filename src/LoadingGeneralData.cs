/*
 * ScriptableObject holding two lists of loading-general numbers, regular and tutorial, fetched
 * from the asset bundle on every call. A missing asset yields empty arrays. The random pickers
 * avoid repeating the index chosen on the previous call; that index is remembered in a static
 * field for each list.
 */
using System;
using UnityEngine;

public class LoadingGeneralData : ScriptableObject
{
	[Serializable]
	public class LoadingGeneralParam
	{
		public int No;
	}

	public LoadingGeneralData.LoadingGeneralParam[] LoadingGeneralTutorialParams;
	public LoadingGeneralData.LoadingGeneralParam[] LoadingGeneralParams;
	/// <summary>
	/// These store array indices, not No values. -1 means no pick has been made yet, so the first
	/// pick is never rejected.
	/// </summary>
	private static int _lastNo = -1;
	private static int _lastNoLoadingGeneralTutorialNo = -1;
	public static string DataBundlePath = "GameData/LoadingGeneralDataAsset";

	public static LoadingGeneralData LoadAsset()
	{
		return TelretiaAssetBundle.Load( LoadingGeneralData.DataBundlePath, "GameData", true) as LoadingGeneralData;
	}

	public static LoadingGeneralData.LoadingGeneralParam[] GetLoadingGeneralParams()
	{
		LoadingGeneralData loadingGeneralData = LoadingGeneralData.LoadAsset();
		LoadingGeneralData.LoadingGeneralParam[] result;
		if (loadingGeneralData != null)
		{
			result = loadingGeneralData.LoadingGeneralParams;
		}
		else
		{
			result = new LoadingGeneralData.LoadingGeneralParam[0];
		}
		return result;
	}

	public static int GetLoadingGeneralNo()
	{
		int num = -1;
		do
		{
			// The int overload of Random.Range excludes its upper bound. With 3 entries num is 0
			// to 2, and a draw equal to the last index is redrawn. With one entry the loop exits
			// at once, and with none the final indexing has no element to read.
			num = UnityEngine.Random.Range(0, LoadingGeneralData.GetLoadingGeneralParams().Length);
			if (LoadingGeneralData.GetLoadingGeneralParams().Length <= 1)
			{
				break;
			}
		}
		while (num == LoadingGeneralData._lastNo);
		LoadingGeneralData._lastNo = num;
		return LoadingGeneralData.GetLoadingGeneralParams()[num].No;
	}

	public static LoadingGeneralData.LoadingGeneralParam[] GetLoadingGeneralTutorialParams()
	{
		LoadingGeneralData loadingGeneralData = LoadingGeneralData.LoadAsset();
		LoadingGeneralData.LoadingGeneralParam[] result;
		if (loadingGeneralData != null)
		{
			result = loadingGeneralData.LoadingGeneralTutorialParams;
		}
		else
		{
			result = new LoadingGeneralData.LoadingGeneralParam[0];
		}
		return result;
	}

	public static int GetLoadingGeneralTutorialNo()
	{
		int num = -1;
		do
		{
			// Same scheme as the regular list, tracked in its own last-index field.
			num = UnityEngine.Random.Range(0, LoadingGeneralData.GetLoadingGeneralTutorialParams().Length);
			if (LoadingGeneralData.GetLoadingGeneralTutorialParams().Length <= 1)
			{
				break;
			}
		}
		while (LoadingGeneralData._lastNoLoadingGeneralTutorialNo == num);
		LoadingGeneralData._lastNoLoadingGeneralTutorialNo = num;
		return LoadingGeneralData.GetLoadingGeneralTutorialParams()[num].No;
	}
}
