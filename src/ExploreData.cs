/*
 * Holds the exploration tables as a Unity asset: explore lists, spots, UI texts, base-parameter
 * formulas, success rates, rate-up values and time reductions. Each static getter loads the asset
 * through LoadAsset and returns one table. If loading yields null, the getter returns a new empty
 * array instead, so callers can loop over the result without a null check. GetSpotInfo builds on
 * GetExploreSpots to find one spot by its id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploreData : ScriptableObject{

	public enum EXPLORE_BASE
	{
		DIFFICULTY,			// 難易度
		RARITY,				// レアリティ
		LEVEL,				// レベル
		LEVEL_100,			// レベル/100
		ELEMENT,			// ユニットの属性とエリアの属性が同じときに1、違うときに0
		FRIEND_REQUEST,		// 未1、要請中に1
		FRIEND_POINT,		// つながり数
		FRIEND_CHEER,		// 応援レベル
		POST_BONUS,			// SNS投稿ボーナス
		SNS_NUMBER,			// 件数
		CAMPAIGN,			// キャンペーン
	};

	[System.Serializable]
	public class ExploreList
	{
		/// <summary>
		/// The constructor sizes Places to this count, so a new ExploreList holds ten zero entries.
		/// </summary>
		public const int MAX_PLACE_NUM = 10;
		
		public int ExploreId;
		public int Difficulty;
		public int[] Places;
		
		public ExploreList()
		{
			Places = new int[MAX_PLACE_NUM];
		}
	}

	[System.Serializable]
	public class ExploreSpot
	{
		public int ExploreSpotId;			// 探索場所ID
		public Share.EXPLORE_TYPE Type;		// 指定しない / 冒険、イメージボード、戦闘計画、オフィス
		public string				Name;				// 探索場所名
		public Share.ELEMENT_TYPE		Element;	// ボーナスで適用される属性
		public int			WindowId;			// 選択画面　ギルドメニューの時は 10001 10002 10003 ... 対応するのは  ExploreList.[]
		public int			Minutes;			// 何分
		public int			MaxCheerUp;			// 応援レベル上限
		public List<ExploreRequirement> Require;	// 出発条件
		public ExploreSpot()
		{
			Require = new List<ExploreRequirement>();
		}
	}

	[System.Serializable]
	public class ExploreRequirement
	{
		public int Rank;						// ランク
		public Share.RARITY	Rarity;				// レアリティ
		public int Level;						// レベル /50 のため、式で計算しない
		public Share.ELEMENT_TYPE	Element;	// 属性 遺跡に適用されないならNONEを設定
		public Share.UNIT_TYPE		UnitType;	// 種類
		public Share.TROOPS_TYPE	TroopsType;	// 部隊行動
		public Share.AREA			LivingArea;	// 居住地  遺跡に適用されないならMAX
		public Share.AREA			HomeArea;	// 出身地  遺跡に適用されないならMAX
	}

	// UI用の文章	
	[System.Serializable]
	public class ExploreText
	{
		public int		No;
		public string	Message;
	}

	// 基本パラメータの計算式
	public enum EXPLORE_SUCCESS_TYPE
	{
		NORMAL,				// 通常
		GOOD,				// 良好
		EXCELLENT,			// 絶好調
	}

	[System.Serializable]
	public class ExploreBaseParam
	{
		public Share.EXPLORE_TYPE Type;
		public EXPLORE_BASE BaseType;
		public int Param;		// 使わない場合は0
		public float Base;
	}

	[System.Serializable]
	public class ExploreRateParam
	{
		public EXPLORE_SUCCESS_TYPE SuccessType;
		public int SuccessRate;
		public int SecretSuccessRate;
	}

	[System.Serializable]
	public class ExploreRateUpParam
	{
		public int Difficulty;
		public int FriendPoint;
	}

	[System.Serializable]
	public class ExploreReduceTime
	{
		public int MinMinutes;
		public int MaxMinutes;
		public int ShortenMinutes;
	}

	/// <summary>
	/// The asset's tables. Each one is read by the static getter of the same name below.
	/// </summary>
	public ExploreList[] ExploreLists;
	public ExploreSpot[] ExploreSpots;
	public ExploreText[] ExploreTexts;
	public ExploreBaseParam[] ExploreBaseParams;
	public ExploreRateParam[] ExploreRateParams;
	public ExploreRateUpParam[] ExploreRateUpParams;
	public ExploreReduceTime[] ExploreReduceTimes;

	// The names ShareExploreDB reads the tables by.
	public ExploreBaseParam[] exploreBaseParam { get { return ExploreBaseParams; } }

	/// <summary>
	/// Starts with empty arrays. When Unity deserializes
	/// the asset, the stored values replace these.
	/// </summary>
	public ExploreData()
	{
		ExploreLists = new ExploreList[0];
		ExploreSpots = new ExploreSpot[0];
		ExploreTexts = new ExploreText[0];
		ExploreBaseParams = new ExploreBaseParam[0];
        ExploreRateParams = new ExploreRateParam[0];
		ExploreRateUpParams = new ExploreRateUpParam[0];
		ExploreReduceTimes = new ExploreReduceTime[0];
	}

	// アセットのパス
	public static string AssetPath = "GameData/ExploreDataAsset";
 
	/// <summary>
	/// The result is cast with as, so any loaded object that isn't ExploreData becomes null rather
	/// than throwing.
	/// </summary>
	public static ExploreData LoadAsset(){
		return TelretiaAssetBundle.Load(AssetPath, "GameData", false) as ExploreData;
	}
	
	/// <summary>
	/// Calls LoadAsset on every call and returns the stored array itself, not a copy, so changing
	/// its elements changes the loaded object's data.
	/// </summary>
	public static ExploreList[] GetExploreLists()
	{
		ExploreData data = LoadAsset();
		ExploreList[] result;
        if(data != null)
		{
			result = data.ExploreLists;
		}
		else
		{
			result = new ExploreList[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Same pattern as GetExploreLists for the spot table. GetSpotInfo searches its result.
	/// </summary>
	public static ExploreSpot[] GetExploreSpots()
	{
		ExploreData data = LoadAsset();
		ExploreSpot[] result;
        if(data != null)
		{
			result = data.ExploreSpots;
		}
		else
		{
			result = new ExploreSpot[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Same load-or-empty pattern as the other getters, for the UI texts.
	/// </summary>
	public static ExploreText[] GetExploreTexts()
	{
		ExploreData data = LoadAsset();
		ExploreText[] result;
        if(data != null)
		{
			result = data.ExploreTexts;
		}
		else
		{
			result = new ExploreText[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Same load-or-empty pattern, for the formula parameters.
	/// </summary>
	public static ExploreBaseParam[] GetExploreBaseParams()
	{
		ExploreData data = LoadAsset();
		ExploreBaseParam[] result;
        if(data != null)
		{
			result = data.ExploreBaseParams;
		}
		else
		{
			result = new ExploreBaseParam[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Same load-or-empty pattern, for the success rates.
	/// </summary>
	public static ExploreRateParam[] GetExploreRateParams()
	{
		ExploreData data = LoadAsset();
		ExploreRateParam[] result;
        if(data != null)
		{
			result = data.ExploreRateParams;
		}
		else
		{
			result = new ExploreRateParam[0];
		}		
		return result;
	}	
	
	/// <summary>
	/// Same load-or-empty pattern, for the rate-up values.
	/// </summary>
	public static ExploreRateUpParam[] GetExploreRateUpParams()
	{
		ExploreData data = LoadAsset();
		ExploreRateUpParam[] result;
        if(data != null)
		{
			result = data.ExploreRateUpParams;
		}
		else
		{
			result = new ExploreRateUpParam[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Same load-or-empty pattern, for the time reductions.
	/// </summary>
	public static ExploreReduceTime[] GetExploreReduceTimes()
	{
		ExploreData data = LoadAsset();
		ExploreReduceTime[] result;
        if(data != null)
		{
			result = data.ExploreReduceTimes;
		}
		else
		{
			result = new ExploreReduceTime[0];
		}
		
		return result;
	}
	
	/// <summary>
	/// Does a linear search, and each call loads the asset again through GetExploreSpots. It
	/// returns the first spot whose id matches: for ids 3, 5, 5 and spotId 5, it returns the second
	/// entry. It returns null when no spot matches or when loading failed and the array is empty.
	/// </summary>
	public static ExploreData.ExploreSpot GetSpotInfo(int spotId)
	{
		foreach(ExploreData.ExploreSpot spot in GetExploreSpots() ){
			if( spot.ExploreSpotId == spotId){                
                return spot;
			}
		}
		
		return null;
	}
}
