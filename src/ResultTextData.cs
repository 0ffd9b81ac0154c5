/*
 * Holds result texts and PvP history texts in a Unity asset, with static lookups that reload it
 * through TelretiaAssetBundle on each call. Result texts are found by id, history texts by PvP
 * type plus the int value of an attack or defense result.
 */
using System.Linq;
using UnityEngine;

public class ResultTextData : ScriptableObject
{
	/// <summary>
	/// Passed to TelretiaAssetBundle.Load together with the "GameData" bundle name.
	/// </summary>
	public static string AssetPath = "GameData/ResultTextDataAsset";

	// アセットデータ
	public ResultTextParam[] param;
	public PvpResultHistoryParam[] pvpHistoryParam;

	[System.Serializable]
	public class ResultTextParam
	{
		public int id;
		[MultilineAttribute(4)]
		public string text;

		public ResultTextParam()
		{
		}
	};

	[System.Serializable]
	public class PvpResultHistoryParam
	{
		public string Text;
		public Share.PVP_TYPE Type;
		/// <summary>
		/// Compared with the int value of a PVP_ATTACK_RESULT or PVP_DEFENSE_RESULT, depending on
		/// Type.
		/// </summary>
		public int ResultValue;
	}

	public static ResultTextData LoadAsset()
	{
		return TelretiaAssetBundle.Load(AssetPath, "GameData", false) as ResultTextData;
	}

	/// <summary>
	/// Every call reloads the asset through TelretiaAssetBundle; returns an empty array instead of null
	/// when loading fails, so callers can query it directly.
	/// </summary>
	public static ResultTextParam[] GetResultTextParams()
	{
		ResultTextData	inst = ResultTextData.LoadAsset();
		if(inst != null)
		{
			return inst.param;
		}
		else
		{
			return new ResultTextParam[0];
		}
	}

	public static ResultTextParam GetResultTextParam(int id)
	{
		// Gives the first entry with this id, so duplicates resolve to the earliest one; gives
		// null when none matches.
		return ResultTextData.GetResultTextParams().FirstOrDefault(x => x.id == id);
	}

	public static PvpResultHistoryParam[] GetPvpResultHistoryParams()
	{
		ResultTextData	inst = ResultTextData.LoadAsset();
		if(inst != null)
		{
			return inst.pvpHistoryParam;
		}
		else 
		{
			return new PvpResultHistoryParam[0];
		}
	}

	public static string GetPvpResultHistoryText(Share.PVP_DEFENSE_RESULT val)
	{
		// Both result kinds share one list, so checking Type keeps equal numbers from the two
		// enums apart.
		var hist = ResultTextData.GetPvpResultHistoryParams().FirstOrDefault(x => x.Type == Share.PVP_TYPE.DEFENSE && x.ResultValue == (int)val);
		if(hist != null)
		{
			return hist.Text;
		}
		else
		{
			// Gives an empty string rather than null when nothing matches.
			return string.Empty;
		}
	}

	public static string GetPvpResultHistoryText(Share.PVP_ATTACK_RESULT val)
	{
		var hist = ResultTextData.GetPvpResultHistoryParams().FirstOrDefault(x => x.Type == Share.PVP_TYPE.ATTACK && x.ResultValue == (int)val);
		if(hist != null)
		{
			return hist.Text;
		}
		else
		{
			return string.Empty;
		}
	}
}
