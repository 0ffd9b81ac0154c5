/*
 * Holds game-wide tuning values in a Unity ScriptableObject asset and exposes them through static
 * properties that all read from one lazily loaded instance. OBJ_INSTANCE loads the asset through
 * LoadAsset on first access and caches it. If the load yields null, it builds a dummy once and
 * returns that, and it tries the load again on every later access until one succeeds. The static
 * accessors forward a field of the instance or of its nested FIRST_USER_DATA object, or wrap
 * minute and second counts in TimeSpan values. The nested CombineGetExpProperties turns rarity,
 * combine order and success grade into experience multipliers, and uses 1 when its tables are
 * empty.
 */
using UnityEngine;

/// <summary>
/// ムゲンナイツ記憶領域
/// </summary>
public partial class CommonData : ScriptableObject
{
    /// <summary>
    /// デフォルト匿名ユーザー名（＊＊＊＊＊）
    /// </summary>
    public const string DEFALUT_ANONYMOUS_NAME = "＊＊＊＊＊";

    /// <summary>
    /// バトルユーザー所持武器 最大所持数の上限値
    /// </summary>
    public const int LIMIT_USER_MAX_WEAPON_NUM = 900;

    /// <summary>
    /// バトルユーザー最大所持数 最大数の上限値
    /// </summary>
    public const int LIMIT_USER_MAX_TROOPS_NUM = 900;

    /// <summary>
    /// バトルユーザー最大所持守護獣数 最大数の上限値
    /// </summary>
    public const int LIMIT_USER_MAX_GUARDIAN_NUM = 900;

    /// <summary>
    /// STATIC LOAD INSTANCE
    /// </summary>
	private static CommonData OBJ_STATIC_INSTANCE = null;

    /// <summary>
    /// ダミー生成したインスタンス
    /// </summary>
    private static CommonData OBJ_DUMMY_INSTANCE = null;

	/// <summary>
	/// 初期ユーザー情報
	/// </summary>
	public DefaultProperties FIRST_USER_DATA;

	/// <summary>
	/// 合成の獲得経験値パラメータ
	/// </summary>
	public CombineGetExpProperties COMBINE_GET_EXP_PARAMS;

    /// <summary>
    /// 匿名ユーザー 最大所持数
    /// </summary>
    [Range(1, LIMIT_USER_MAX_TROOPS_NUM)]
    public int MAX_ANONYMOUS_TROOPS_NUM = 500;

    /// <summary>
    /// 匿名ユーザー アイテム所持数
    /// </summary>
    [Range(1, LIMIT_USER_MAX_WEAPON_NUM)]
    public int MAX_ANONYMOUS_ITEM_NUM = 500;

    /// <summary>
    /// 匿名ユーザー 守護獣所持数
    /// </summary>
    [Range(1, LIMIT_USER_MAX_GUARDIAN_NUM)]
    public int MAX_ANONYMOUS_GUARDIAN_NUM = 100;

    /// <summary>
    /// ガチャの再度引けるまでの時間
    /// </summary>
    public int TIME_ALLOW_AGAIN_PLAY_GACHA_MINUTES = 30;

    /// <summary>
    /// 全員出撃機能のクールタイム時間
    /// </summary>
    public int COOLTIME_COMBINE_ALL_TROOPS_MINUTES = 60;
    
    /// <summary>
    /// ソロ合成(すれ違い通信合成)のクールタイム時間(秒)
    /// </summary>
    public int SOLO_COMBINE_COOLTIME_SECONDS = 30;

    /// <summary>
    /// 武器使用回数リセット値
    /// </summary>
    public int USAGE_LIMIT_COUNT_FPC = 100;

    /// <summary>
    /// 使用回数のリセット時間(分)
    /// </summary>
    public int USAGE_LIMIT_RESET_MINUTES_FPC = 30;

    /// <summary>
    /// テンカウントを超えたときに付ける、合成成功値の補正値
    /// </summary>
    public int TEN_COUNT_OVER_SUCCESS_CORRECT_VALUE = 100;

    /// <summary>
    /// GUIに表示されるマーカーの拡大率
    /// </summary>
    public float PARAM_GUI_MARKER_SCALE = 30f;

    /// <summary>
    /// マップスクロールの拡大されたPIXEL値
    /// </summary>
    public float PARAM_SCROLL_MAX_OFFSET = 100f;

    /// <summary>
    /// マップoffsetの取得するためのUIMapへの相対ファイル名
    /// </summary>
    public string PARAM_MAP_OFFSET_FILE_NAME = string.Empty;

    /// <summary>
    /// ガチャのリロールによるモンスター判定数
    /// </summary>
    public int PARAM_GACHA_REROLL_TO_MONSTER_COUNT = 3;

    /// <summary>
    /// ダイスの待機時間
    /// </summary>
    public float PARAM_GACHA_ROLL_DICE_WAIT_TIME = 1.0f;

    /// <summary>
    /// ダイスが止まるまでの時間
    /// </summary>
    public float PARAM_GACHA_ROLL_DICE_STOP_SEC = 0.2f;

    /// <summary>
    /// ダイステーブル
    /// </summary>
    public int[] PARAM_GACHA_ROLL_DICE_TABLE = new[]
    {
        5,
        10,
        30,
        60,
        90
    };

    /// <summary>
    /// 守護獣の進化テーブル
    /// </summary>
    public int[] PARAM_GUARDIAN_EQUIPMENT_LEVEL_TABLE = new[]
                                                  {
                                                      200, 
                                                      150,
                                                      100,
                                                      90,
                                                      80,
                                                      70,
                                                      60,
                                                      50
                                                  };

    /// <summary>
    /// 守護獣チュートリアルOpenフラグ
    /// </summary>
    public bool PARAM_CREATE_GUARDIAN_TUTORIAL_OPEN = true;

    /// <summary>
    /// ユーザーデフォルトパラメータ定義クラス
    /// </summary>
    [System.Serializable]
    public class DefaultProperties
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string UserName = "ムゲンナイツ";

        /// <summary>
        /// ゲーム内通貨
        /// </summary>
        public int Jewel = 100;

        /// <summary>
        /// 所持ゴールド
        /// </summary>
        public int Gold = 0 ;

        /// <summary>
        /// カード所持枚数最大数
        /// </summary>
        [Range(1, LIMIT_USER_MAX_TROOPS_NUM)]
        public int MaxTroopsNum = 10 ;

        /// <summary>
        /// FPC のデフォルト値
        /// </summary>
        [Range(1, LIMIT_USER_MAX_WEAPON_NUM)]
        public int MaxItemyStoreNum = 10 ;

        /// <summary>
        /// 守護獣 最大所持枚数
        /// </summary>
        [Range(1, LIMIT_USER_MAX_GUARDIAN_NUM)]
        public int MaxGuardianNum = 2 ;

        /// <summary>
        /// パーティー最大所持数
        /// </summary>
        public int MaxPartyNum = 5 ;

        /// <summary>
        /// パーティ
        /// </summary>
	    public TroopsPartyParam TroopsParty;
	    /// <summary>
	    /// Starting friend point count, read by FRIEND_POINT; it has no initializer, so a
	    /// DefaultProperties built with new holds 0 here.
	    /// </summary>
	    public int FriendPoint;

	    /// <summary>
	    /// バトル中に呼び出した助太刀からのフレンドポイント取得量
	    /// </summary>
	    public int GetFriendPointFromHelper = 10;

	    /// <summary>
	    /// あなたを助太刀として使用した人からのフレンドポイント取得量
	    /// </summary>
	    public int GetFriendPointFromFriend = 50;

	    /// <summary>
	    /// Jewel cost read by GACHA_USE_JEWEL; 500 applies unless the asset's serialized value
	    /// replaces it.
	    /// </summary>
	    public int GachaUseJewel = 500;

        /// <summary>
        /// 匿名ユーザーの名前
        /// </summary>
        public string AnonymousName = "＊＊＊＊＊";
    }
    
    /// <summary>
    /// パーティ作成の設定データ
    /// </summary>
    [System.Serializable]
    public class TroopsPartyParam
    {
        /// <summary>
        /// No defaults are assigned in this class, so on an object built with new this array and
        /// FriendName are null and the numbers are 0.
        /// </summary>
        public int[] TroopsNos;
        public int FriendTroopsNo;
        public string FriendName;
        public int FriendRank;
    }


    /// <summary>
    /// 合成の基礎獲得経験値パラメータ
    /// </summary>
    [System.Serializable]
    public class CombineGetExpProperties
    {
        /// <summary>
        /// 合成の基本獲得経験値
        /// </summary>
        public int BaseExp = 1000;

        /// <summary>
        /// レアリティレート
        /// </summary>
        public float[] Rate_Rarity = new[]
        { 
            1.0f,
	        1.5f,
	        3.0f,
	        5.0f,
	        10.0f
        };

        /// <summary>
        /// 何体目の合体か
        /// </summary>
	    public float[] Rate_CombineTroops = new[]
	    {
		    8f
	    };

        /// <summary>
        /// 同じエレメントタイプだった場合、倍率をかける
        /// </summary>
        public float Rate_SameElemetType = 1.5f;

        /// <summary>
        /// 成功グレードによる倍率
        /// </summary>
        public float[] Rate_SuccessGrade = new[]
        {
	        1.0f,
	        1.5f,
	        2.0f
        };

        /// <summary>
        /// レアリティによるレート倍率取得
        /// </summary>
        public float GetRateByRarity(Share.RARITY rarity)
        {
            // Starts at a neutral 1, so a missing or empty table leaves experience unscaled
            // instead of failing.
            var rate = 1f;

            if ((Rate_Rarity != null) &&
                (0 < Rate_Rarity.Length))
            {
                // The rarity's integer value is the table position, passed through
                // ShareUtils.ClampIndex together with the table length before indexing; with the
                // default table, position 2 holds 3.0 and position 4 holds 10.0.
                var index = ShareUtils.ClampIndex((int)rarity, Rate_Rarity.Length);
                rate = Rate_Rarity[index];
            }

            return rate;
        }

        /// <summary>
        /// 何体目かによる倍率取得
        /// </summary>
        public float GetRateByCombineTroopsFlag(int combineTroopsFlag)
        {
            var rate = 1f;

            // The flag counts from 1: a value of 0 or less skips the lookup and keeps the neutral
            // 1.
            if ((Rate_CombineTroops != null) &&
                (0 < Rate_CombineTroops.Length) &&
                (0 < combineTroopsFlag))
            {
                // Flag 1 maps to position 0, so with the default single-entry table a first
                // combine reads 8.
                var index = ShareUtils.ClampIndex(combineTroopsFlag - 1, Rate_CombineTroops.Length);
                rate = Rate_CombineTroops[index];
            }

            return rate;
        }

        /// <summary>
        /// 合成成功グレードによるレート倍率取得
        /// </summary>
        public float GetRateBySuccessGrade(Share.SUCCESS_GRADE successGrade)
        {
            var rate = 1f;

            if ((Rate_SuccessGrade != null) &&
                (0 < Rate_SuccessGrade.Length))
            {
                // The success grade's integer value picks the multiplier; with the default table
                // positions 0, 1 and 2 give 1.0, 1.5 and 2.0.
                var index = ShareUtils.ClampIndex((int)successGrade, Rate_SuccessGrade.Length);
                rate = Rate_SuccessGrade[index];
            }

            return rate;
        }
    }


    /// <summary>
    /// 静的インスタンスアクセス
    /// </summary>
    public static CommonData OBJ_INSTANCE
    {
        get
        {
            // An empty cache starts a load attempt. Because the cache stays null when the load
            // fails, every access made while the asset is unavailable runs LoadAsset again before
            // falling back to the dummy.
            if (OBJ_STATIC_INSTANCE == null)
            {
                // The result is stored even when it is null, so the check below decides between
                // the real asset and the dummy.
                OBJ_STATIC_INSTANCE = LoadAsset();

                if (OBJ_STATIC_INSTANCE == null)
                {
                    // The dummy is created once and reused. Values changed on it persist across
                    // accesses until a real asset loads, and from then on the loaded asset is
                    // returned instead.
                    if (OBJ_DUMMY_INSTANCE == null)
                    {
                        // This dummy is built with new on a ScriptableObject rather than
                        // ScriptableObject.CreateInstance, and holds the field initializers
                        // declared here plus a default user-data object.
                        OBJ_DUMMY_INSTANCE = new CommonData();
                        OBJ_DUMMY_INSTANCE.FIRST_USER_DATA = new DefaultProperties();
                    }

                    // The dummy is not written into OBJ_STATIC_INSTANCE, which is what makes the
                    // next access try the real asset again.
                    return OBJ_DUMMY_INSTANCE;
                }
            }

            return OBJ_STATIC_INSTANCE;
        }
    }

    /// <summary>
    /// プレイヤー所持武器限界数
    /// </summary>
    public static int TROOPS_MAX
    {
        get
        {
            // The three *_MAX limits read the anonymous-user fields, not FIRST_USER_DATA. Their
            // Range attributes keep the Inspector values between 1 and 900 but do not check values
            // at run time.
            return OBJ_INSTANCE.MAX_ANONYMOUS_TROOPS_NUM;
        }
    }

    /// <summary>
    /// FPC 所持限界値
    /// </summary>
    public static int ITEM_MAX
    {
        get
        {
            return OBJ_INSTANCE.MAX_ANONYMOUS_ITEM_NUM;
        }
    }

    /// <summary>
    /// 守護獣 所持限界値
    /// </summary>
    public static int GUARDIAN_MAX
    {
        get
        {
            return OBJ_INSTANCE.MAX_ANONYMOUS_GUARDIAN_NUM;
        }
    }

    /// <summary>
    /// Maps a shop frame type to the matching anonymous-user limit. Any FRAME_TYPE value without a
    /// case leaves result at 0, so callers receive a zero limit rather than an error.
    /// </summary>
    public static int GetLimitStoreFrameNum( Share.ShopStoreFrameData.FRAME_TYPE type )
    {
        int result = 0;

        switch (type)
        {
            case Share.ShopStoreFrameData.FRAME_TYPE.TROOPS:
                result = TROOPS_MAX;
                break;
            case Share.ShopStoreFrameData.FRAME_TYPE.ITEM:
                result = ITEM_MAX;
                break;
            case Share.ShopStoreFrameData.FRAME_TYPE.GUARDIAN:
                result = GUARDIAN_MAX;
                break;
        }

        return result;
    }

    /// <summary>
    /// ユーザー名
    /// </summary>
    public static string USER_NAME
    {
        get
        {
            // Like all FIRST_USER_DATA reads, this depends on the serialized object being present.
            // The dummy instance is given a default one when it is built.
            return OBJ_INSTANCE.FIRST_USER_DATA.UserName;
        }
    }

    /// <summary>
    /// プレイヤー所持ゴールド
    /// </summary>
    public static int GOLD
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.Gold;
        }
    }

    /// <summary>
    /// ゲーム内通貨
    /// </summary>
	public static int JEWEL
	{
		get
		{
            return OBJ_INSTANCE.FIRST_USER_DATA.Jewel;
		}
	}

    /// <summary>
    /// プレイヤー 所持カード数
    /// </summary>
	public static int USER_MAX_TROOPS_NUM
	{
		get
		{
            // This is the per-user starting limit from FIRST_USER_DATA, which is separate from
            // TROOPS_MAX and its anonymous-user field; the defaults are 10 and 500.
            return OBJ_INSTANCE.FIRST_USER_DATA.MaxTroopsNum;
		}
	}

    /// <summary>
    /// プレイヤー 最大所持FPC数
    /// </summary>
    public static int USER_MAX_ITEM_NUM
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.MaxItemyStoreNum;
        }
    }

    /// <summary>
    /// プレイヤー 最大所持守護獣数
    /// </summary>
    public static int USER_MAX_GUARDIAN_NUM
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.MaxGuardianNum;
        }
    }

    /// <summary>
    /// パーティ最大作成数
    /// </summary>
    public static int USER_MAX_PARTY_NUM
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.MaxPartyNum;
        }
    }

    /// <summary>
    /// On the dummy instance, FIRST_USER_DATA is built with new and TroopsParty has no initializer,
    /// so this returns null there.
    /// </summary>
    public static TroopsPartyParam TROOPS_PARTY
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.TroopsParty;
        }
    }

    /// <summary>
    /// フレンドポイント
    /// </summary>
    public static int FRIEND_POINT
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.FriendPoint;
        }
    }

    /// <summary>
    /// バトル中に呼び出した助太刀からのフレンドポイント取得量
    /// </summary>
    public static int GET_FRIENDPOINT_FROM_HELPER
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.GetFriendPointFromHelper;
        }
    }

    /// <summary>
    /// あなたを助太刀として使用した人からのフレンドポイント取得量
    /// </summary>
    public static int GET_FRIENDPOINT_FROM_FRIEND
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.GetFriendPointFromFriend;
        }
    }

    public static int GACHA_USE_JEWEL
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.GachaUseJewel;
        }
    }

    /// <summary>
    /// 匿名の識別名
    /// </summary>
    public static string ANONYMOUS_NAME
    {
        get
        {
            return OBJ_INSTANCE.FIRST_USER_DATA.AnonymousName;
        }
    }
    
    /// <summary>
    /// ガチャ再遊技時間 (分)
    /// </summary>
    public static int COOLTIME_CARD_GACHA_MINUTES
    {
        get
        {
            return OBJ_INSTANCE.TIME_ALLOW_AGAIN_PLAY_GACHA_MINUTES;
        }
    }

    /// <summary>
    /// Converts the minute count into a TimeSpan; the default of 30 gives 00:30:00.
    /// </summary>
    public static System.TimeSpan ALLOWED_GACHA_AGAIN
    {
        get
        {
            return System.TimeSpan.FromMinutes(COOLTIME_CARD_GACHA_MINUTES);
        }
    }

    /// <summary>
    /// クールタイムステップ計算用
    /// </summary>
    public static System.TimeSpan COOLTIME_RECOVER_STEP_FPC
    {
        get
        {
            // Built from COOLTIME_COMBINE_ALL_TROOPS_MINUTES, so the default of 60 gives a
            // one-hour step.
            return System.TimeSpan.FromMinutes((double)OBJ_INSTANCE.COOLTIME_COMBINE_ALL_TROOPS_MINUTES);
        }
    }

    /// <summary>
    /// 最後のソロ合成からクールタイム判定
    /// </summary>
    public static System.TimeSpan ALLOWED_SOLO_COMBINE_AGAIN
    {
        get
        {
            // This value is in seconds, not minutes: the default of 30 gives a 30-second interval
            // after the last solo combine.
            return System.TimeSpan.FromSeconds((double)OBJ_INSTANCE.SOLO_COMBINE_COOLTIME_SECONDS);
        }
    }
    /// <summary>
    /// 武器使用回数リセット値
    /// </summary>
    public static int COOLTIME_LIMIT_FPC
    {
        get
        {
            // Returns a count, the usage reset value of 100 by default, not a time span.
            return OBJ_INSTANCE.USAGE_LIMIT_COUNT_FPC;
        }
    }

    /// <summary>
    /// 守護獣の使用回数リセット値
    /// </summary>
    public static int GUARDIAN_USAGE_COUNT_RESET
    {
        get
        {
            // Returns the minute field USAGE_LIMIT_RESET_MINUTES_FPC, which
            // GUARDIAN_USAGE_COUNT_RESET_TIME then converts to a TimeSpan; the default of 30
            // yields 30 minutes.
            return OBJ_INSTANCE.USAGE_LIMIT_RESET_MINUTES_FPC;
        }
    }

    /// <summary>
    /// 守護獣の使用回数リセット時間
    /// </summary>
    public static System.TimeSpan GUARDIAN_USAGE_COUNT_RESET_TIME
    {
        get
        {
            return System.TimeSpan.FromMinutes(GUARDIAN_USAGE_COUNT_RESET);
        }
    }

    /// <summary>
    /// 合成で得られる経験値の基礎値
    /// </summary>
    public static int COMBINE_GET_EXP
    {
        get
        {
            // Base experience, 1000 by default, before the rarity, combine-order, same-element and
            // success-grade multipliers exposed below are applied.
            return OBJ_INSTANCE.COMBINE_GET_EXP_PARAMS.BaseExp ;
        }
    }
    
    /// <summary>
    /// 合成の獲得経験値倍率
    /// </summary>
    /// <param name="rarity">レアリティ</param>
    /// <returns>倍率</returns>
    public static double GetCombineGetExpRateByRarity(Share.RARITY rarity)
    {
        // Forwards to the nested table, so a missing or empty rarity table yields 1.0; the float
        // rate is widened to double.
        return OBJ_INSTANCE.COMBINE_GET_EXP_PARAMS.GetRateByRarity(rarity);
    }

    /// <summary>
    /// 合成の獲得経験値倍率
    /// </summary>
    /// <param name="combineTroopsFlag">何体目の合成か</param>
    /// <returns>倍率</returns>
    public static double GetCombineGetExpRateByCombineTroopsFlag( int combineTroopsFlag )
    {
        // A combineTroopsFlag of 0 or less yields 1.0 from the nested lookup without touching the
        // table.
        return OBJ_INSTANCE.COMBINE_GET_EXP_PARAMS.GetRateByCombineTroopsFlag(combineTroopsFlag);
    }

    /// <summary>
    /// 合成の獲得経験値倍率(同じエレメントにかかる場合の倍率)
    /// </summary>
    public static double RATE_GET_EXP_BY_ELEMENT_TYPE
    {
        get
        {
            // A single multiplier with no table, 1.5 by default; it is returned as stored, and no
            // lookup or bounds step is involved.
            return OBJ_INSTANCE.COMBINE_GET_EXP_PARAMS.Rate_SameElemetType;
        }
    }

    /// <summary>
    /// 合成の獲得経験値倍率
    /// </summary>
    /// <param name="successGrade">成功グレード</param>
    /// <returns>倍率</returns>
    public static double GetCombineGetExpRateBySuccessGrade(Share.SUCCESS_GRADE successGrade)
    {
        return OBJ_INSTANCE.COMBINE_GET_EXP_PARAMS.GetRateBySuccessGrade(successGrade);
    }

    /// <summary>
    /// テンカウントを超えたときに付ける成功値の補正値
    /// </summary>
    public static int COOL_TEN_COUNT_OVER_SUCCESS_CORRECT_VALUE
    {
        get
        {
            return OBJ_INSTANCE.TEN_COUNT_OVER_SUCCESS_CORRECT_VALUE;
        }
    }

    public static CommonData LoadAsset()
    {
        // The as cast yields null when the loader returns nothing or an object of another type,
        // and OBJ_INSTANCE treats that null as a failed load and falls back to the dummy.
        return TelretiaAssetBundle.Load(ASSET_BUNDLE_LOAD_NAME, "GameData", false) as CommonData ;
    }

    /// <summary>
    /// CommonData.asset アセットバンドルロードパス
    /// </summary>
    public static string ASSET_BUNDLE_LOAD_NAME = "GameData/CommonDataAsset" ;

    /// <summary>
    /// GUIに表示されるマーカーの拡大率
    /// </summary>
    public static float GUI_MARKER_SCALE
    {
        get
        {
            return OBJ_INSTANCE.PARAM_GUI_MARKER_SCALE ;
        }
    }

    /// <summary>
    /// マップスクロールの拡大されたPIXEL値
    /// </summary>
    public static float SCROLL_MAX_OFFSET
    {
        get
        {
            return OBJ_INSTANCE.PARAM_SCROLL_MAX_OFFSET ;
        }
    }

    public static string MAP_OFFSET_FILE_NAME
    {
        get
        {
            return OBJ_INSTANCE.PARAM_MAP_OFFSET_FILE_NAME ;
        }
    }

    /// <summary>
    /// ガチャのリロールによるモンスター判定数
    /// </summary>
    public static int GACHA_REROLL_TO_MONSTER_COUNT
    {
        get
        {
            return OBJ_INSTANCE.PARAM_GACHA_REROLL_TO_MONSTER_COUNT ;
        }
    }

    /// <summary>
    /// ダイスの待機時間
    /// </summary>
    public static float GACHA_ROLL_DICE_WAIT_TIME
    {
        get
        {
            return OBJ_INSTANCE.PARAM_GACHA_ROLL_DICE_WAIT_TIME ;
        }
    }

    public static float GACHA_ROLL_DICE_STOP_SEC
    {
        get
        {
            return OBJ_INSTANCE.PARAM_GACHA_ROLL_DICE_STOP_SEC ;
        }
    }

    /// <summary>
    /// Returns the instance's own array rather than a copy, so anything written through it changes
    /// the shared table for every later reader.
    /// </summary>
    public static int[] GACHA_ROLL_DICE_TABLE
    {
        get
        {
            return OBJ_INSTANCE.PARAM_GACHA_ROLL_DICE_TABLE ;
        }
    }

    public static int[] GUARDIAN_EQUIPMENT_LEVEL_TABLE
    {
        get
        {
            // Like the dice table, this is the live serialized array; with the default values,
            // position 0 holds 200 and position 7 holds 50.
            return OBJ_INSTANCE.PARAM_GUARDIAN_EQUIPMENT_LEVEL_TABLE;
        }
    }

    public static bool CREATE_GUARDIAN_TUTORIAL_OPEN
    {
        get
        {
            return OBJ_INSTANCE.PARAM_CREATE_GUARDIAN_TUTORIAL_OPEN ;
        }
    }
}
