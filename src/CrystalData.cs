/*
 * Holds the crystal master tables in a ScriptableObject asset and answers lookups through static
 * methods that load the asset again on each call. When that load yields nothing, they return an
 * empty array. Crystal rows link to guardian stat rows through GuardianParameterId and to material
 * drop-rate rows through MaterialDropId, and price rows are keyed by rarity. On a miss, the Safe
 * lookups step the level down or fall back to the first table row instead of returning null
 * straight away. GuadianParam reports the lowest MinValue across its weighted ranges for vitality,
 * attack and move speed.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// クリスタルデータ
/// ソーシャルの遊戯水晶マスタ
/// </summary>
public partial class CrystalData : ScriptableObject
{
    /// <summary>
    /// 水晶
    /// </summary>
    public CrystalParam[] CrystalParams;

    /// <summary>
    /// クリスタル登録時に生成される守護獣の強さを決める設定
    /// </summary>
    public GuadianParam[] GuadianParams;

    /// <summary>
    /// クリスタル登録時に生成される守護獣のスキルの選択確率
    /// </summary>
    public GuadianSkillSelectRateParam[] GuardiianSkillSelectRateParams;

    /// <summary>
    /// 原料の数
    /// </summary>
    public WeaponMaterialSelectCountParam[] WeaponMaterialSelectCountParams;

    /// <summary>
    /// 原料の抽選確率
    /// </summary>
    public WeaponMaterialSelectRateParam[] WeaponMaterialSelectRateParams;

    /// <summary>
    /// クリスタル登録時間
    /// </summary>
    public IntParameterToProductTimeParam[] CrystalBreedingTimeParams;
    /// <summary>
    /// These product-time tables pair a Key with an int Value; the Key type is an int parameter, a
    /// float parameter, a skill type or a rarity, set by the ProductTimePair subclasses declared
    /// below.
    /// </summary>
    public IntParameterToProductTimeParam[] GuardianProductTimeParams;
    public FloatParameterToProductTimeParam[] MoveSpeedProductTimeParams;
    public SkillTypeToProductTimeParam[] SkillProductTimeParams;
    public RarityToProductTimeParam[] RarityProductTimeParams;
    /// <summary>
    /// Sell prices per rarity, searched by GetCrystalPriceParam. The first row with a matching
    /// Rarity wins, so later rows with the same rarity are never reached.
    /// </summary>
    public CrystalPriceParam[] CrystalPriceParams;

    /// <summary>
    /// One crystal row: No is the key used by GetCrystalParam, GuardianParameterId selects
    /// GuadianParam rows and MaterialDropId selects WeaponMaterialSelectRateParam rows.
    /// </summary>
    [System.Serializable]
    public class CrystalParam
    {
        public int No;
        public Share.RARITY Rarity;
        public int GuardianParameterId;
        public int MaterialDropId ;
    }

    [System.Serializable]
    public class CrystalPriceParam
    {
        public Share.RARITY Rarity;
        public int CrystalSellingPrice;
        public int GuardianSellingPrice;
    }

    /// <summary>
    /// 守護獣パラメータ
    /// 守護獣 強さに運要素を付与するための設定のクラス
    /// </summary>
    [System.Serializable]
    public partial class GuadianParam
    {
        /// <summary>
        /// Rows share a ParameterId across levels. GetGuadianParam needs an exact match on both
        /// ParameterId and Level, and GetGuadianParamByCrystalNo walks Level downward on a miss.
        /// </summary>
        public int ParameterId;

        public int Level;
        public VitarityParam[] VitarityParams;
        public AttackParam[] AttackParams;
        public MoveSpeedParam[] MoveSpeedParams;
        public SkillParam[] SkillParams;

        /// <summary>
        /// Each range spans MinValue to MaxValue and carries a SelectRate weight; only MinValue
        /// feeds the minimum properties below.
        /// </summary>
        [System.Serializable]
        public class VitarityParam
        {
            public int MinValue;
            public int MaxValue;
            public int SelectRate;
        }

        [System.Serializable]
        public class AttackParam
        {
            public int MinValue;
            public int MaxValue;
            public int SelectRate;
        }

        [System.Serializable]
        public class MoveSpeedParam
        {
            public float MinValue;
            public float MaxValue;
            public int SelectRate;
        }

        [System.Serializable]
        public class SkillParam
        {
            public int SkillNum;
            public int SelectRate;
        }


        /// <summary>
        /// 体力下限値
        /// </summary>
        public int VitarityMinValue
        {
            get
            {
                // Starts at 0, so a null or empty table returns 0.
                var minValue = 0;

                if (VitarityParams != null &&
                    0 < VitarityParams.Length)
                {
                    for (var i = 0; i < VitarityParams.Length; i++)
                    {
                        var vitParam = VitarityParams[i];

                        // The i == 0 test seeds the minimum from the first row, so a positive
                        // lowest MinValue is not masked by the starting 0; MinValue 40, 25 and 60
                        // give 25.
                        if (i == 0 || minValue > vitParam.MinValue)
                        {
                            minValue = vitParam.MinValue;
                        }
                    }
                }

                return minValue ;
            }
        }

        /// <summary>
        /// 攻撃力下限値
        /// </summary>
        public int AttackMinValue
        {
            get
            {
                var minValue = 0;

                if (AttackParams != null &&
                    0 < AttackParams.Length)
                {
                    for (var i = 0; i < AttackParams.Length; i++)
                    {
                        var atkParam = AttackParams[i];

                        // Uses the same first-row seeding as VitarityMinValue: MinValue 5 and 3
                        // give 3, and an empty table gives 0.
                        if (i == 0 || minValue > atkParam.MinValue)
                        {
                            minValue = atkParam.MinValue;
                        }
                    }
                }

                return minValue ;
            }
        }

        /// <summary>
        /// 移動スピード下限値
        /// </summary>
        public float MoveSpeedMinValue
        {
            get
            {
                var minValue = 0f ;

                if (MoveSpeedParams != null &&
                    0 < MoveSpeedParams.Length)
                {
                    for (var i = 0; i < MoveSpeedParams.Length; i++)
                    {
                        var mvSpeedParam = MoveSpeedParams[i];

                        // Same rule with floats: MinValue 1.2 and 0.8 give 0.8, and a missing or
                        // empty table gives 0f.
                        if (i == 0 || minValue > mvSpeedParam.MinValue)
                        {
                            minValue = mvSpeedParam.MinValue;
                        }
                    }
                }

                return minValue ;
            }
        }
    }

    /// <summary>
    /// クリスタル登録時に生成される守護獣のスキルを選択する確率のテーブル
    /// </summary>
    [System.Serializable]
    public class GuadianSkillSelectRateParam
    {
        /// <summary>
        /// スキルNo
        /// </summary>
        public int SkillNo;

        /// <summary>
        /// スキル選択確率
        /// </summary>
        public int Rate;
    }

    /// <summary>
    /// 原料カウント
    /// </summary>
    [System.Serializable]
    public class WeaponMaterialSelectCountParam
    {
        /// <summary>
        /// The level key for GetWeaponMaterialCountParam. Levels need not be contiguous because
        /// SafeGetWeaponMaterialCountParam searches downward to the nearest level that exists.
        /// </summary>
        public int Level;

        public int Count;
    }

    /// <summary>
    /// 原料抽選確率
    /// </summary>
    [System.Serializable]
    public class WeaponMaterialSelectRateParam
    {
        /// <summary>
        /// Groups rows: all rows that share a MaterialDropId form the set returned by
        /// GetWeaponMaterialRateParams(int) for a crystal with that id.
        /// </summary>
        public int MaterialDropId;

        /// <summary>
        /// 守護獣種に加える原料の原料No
        /// </summary>
        public int WeaponMaterialNo;

        /// <summary>
        /// 原料確率
        /// </summary>
        public int Rate;

        /// <summary>
        /// 原料の回数制限
        /// </summary>
        public int SelectCountLimt;
    }

    /// <summary>
    /// 生成時間のパラメータ値に対する値
    /// </summary>
    public class ProductTimePair<T>
    {
        /// <summary>
        /// 守護獣獣種の各パラメータの値
        /// </summary>
        public T Key;

        /// <summary>
        /// 繁殖時間
        /// </summary>
        public int Value;
    }

    /// <summary>
    /// 生成時間の文字型パラメータに対する倍率
    /// </summary>
    [System.Serializable]
    public class StringToProductTimeParam : ProductTimePair<string>
    {
    }

    /// <summary>
    /// 生成時間の数値型パラメータに対する倍率
    /// </summary>
    [System.Serializable]
    public class IntParameterToProductTimeParam : ProductTimePair<int>
    {
    }

    /// <summary>
    /// 生成時間の数値型パラメータに対する倍率
    /// </summary>
    [System.Serializable]
    public class FloatParameterToProductTimeParam : ProductTimePair<float>
    {
    }

    /// <summary>
    /// 生成時間のスキルタイプ型パラメータに対する倍率
    /// </summary>
    [System.Serializable]
    public class SkillTypeToProductTimeParam : ProductTimePair<Share.GUARDIAN_SKILL_TYPE>
    {
    }

    /// <summary>
    /// 生成時間のレアリティに対する倍率
    /// </summary>
    [System.Serializable]
    public class RarityToProductTimeParam : ProductTimePair<Share.RARITY>
    {
    }

    /// <summary>
    /// This is the bundle path passed to TelretiaAssetBundle.Load.
    /// </summary>
    public static string ASSET_BUNDLE_LOAD_NAME = "GameData/CrystalDataAsset";

    /// <summary>
    /// CrystalData.asset アセットバンドルロード
    /// </summary>
    /// <returns></returns>
    public static CrystalData LoadAsset()
    {
        // The as cast gives null for a missing object or one of another type, and the table
        // getters turn that null into an empty array.
        return TelretiaAssetBundle.Load(ASSET_BUNDLE_LOAD_NAME, "GameData", false) as CrystalData;
    }

    /// <summary>
    /// 水晶パラメータを安全に取得する処理
    /// </summary>
    /// <param name="no">水晶No</param>
    /// <returns>水晶パラメータ</returns>
    public static CrystalParam SafeGetCrystalParam(int no)
    {
        // Tries an exact No match first and uses the fallback below only on a miss.
        var param = GetCrystalParam(no);

        if (param != null)
        {
            return param;
        }

        // An unknown No resolves to the first crystal row; the result is null when the table has
        // no rows.
        return GetCrystalParams().FirstOrDefault();
    }

    /// <summary>
    /// 水晶No のパラメータ取得処理
    /// </summary>
    /// <param name="crystalNo">水晶No</param>
    /// <returns>水晶パラメータ</returns>
    public static CrystalParam GetCrystalParam(int crystalNo)
    {
        // Returns null when no row matches; when several rows share a No, the first one wins.
        return GetCrystalParams().FirstOrDefault(p => p.No == crystalNo);
    }

    /// <summary>
    /// 水晶パラメータ取得
    /// </summary>
    /// <returns>水晶パラメータの配列</returns>
    public static CrystalParam[] GetCrystalParams()
    {
        // Every table getter reloads the asset through TelretiaAssetBundle on each call. Nothing is
        // cached in this class.
        var data = LoadAsset();

        // UnityEngine.Object's implicit bool is false both for null and for a destroyed object,
        // and both cases fall through to the empty array.
        if (data)
        {
            return data.CrystalParams;
        }

        return new CrystalParam[0];
    }


    /// <summary>
    /// 水晶を売却してゲットできるゴールド値を取得する
    /// </summary>
    /// <returns>水晶を売却してゲットできるゴールド値</returns>
    public static int GetGoldSellCrystal(int no, Share.RARITY rarity)
    {
        // The lookup uses rarity alone and returns 0 when no price row exists for that rarity.
        var crystalPriceParam = GetCrystalPriceParam(rarity);

        return crystalPriceParam != null ? crystalPriceParam.CrystalSellingPrice : 0;
    }

    /// <summary>
    /// 守護獣を売却してゲットできるゴールド値を取得する
    /// </summary>
    /// <returns>守護獣を売却してゲットできるゴールド値</returns>
    public static int GetGoldSellGuardian(int no, Share.RARITY rarity)
    {
        // Uses the same rarity row as GetGoldSellCrystal but reads the guardian price column.
        var crystalPriceParam = GetCrystalPriceParam(rarity);

        return crystalPriceParam != null ? crystalPriceParam.GuardianSellingPrice : 0;
    }

    /// <summary>
    /// レアリティによる価格パラメータを取得する処理
    /// </summary>
    /// <param name="rarity">レアリティ</param>
    /// <returns>価格パラメータ取得</returns>
    public static CrystalPriceParam GetCrystalPriceParam(Share.RARITY rarity)
    {
        return GetCrystalPriceParams().FirstOrDefault(p => p.Rarity == rarity);
    }

    /// <summary>
    /// レアリティによる価格パラメータを取得する処理
    /// </summary>
    /// <returns>レアリティによる価格パラメータ</returns>
    public static CrystalPriceParam[] GetCrystalPriceParams()
    {
        var data = LoadAsset();

        if (data)
        {
            return data.CrystalPriceParams;
        }

        return new CrystalPriceParam[0];
    }

    /// <summary>
    /// 水晶Noとレベルから守護獣パラメータを取得
    /// </summary>
    /// <param name="crystalNo">水晶No</param>
    /// <param name="level">レベル</param>
    /// <returns>守護獣パラメータ</returns>
    public static GuadianParam GetGuadianParamByCrystalNo(int crystalNo, int level)
    {
        var crystal = GetCrystalParam(crystalNo);
        // An unknown crystal No yields id 0, which then goes through the same fallback as any
        // other id.
        var guadianParameterId = crystal != null ? crystal.GuardianParameterId : 0;

        var guadianParam = GetGuadianParam(guadianParameterId, level);

        // Example: rows for id 3 exist at levels 1, 2 and 5, and level 4 is requested. The exact
        // lookup misses, the search resumes at level 3, misses again, and then returns the level-2
        // row.
        if( guadianParam == null )
        {
            // もし見つからなかったら

            // 水晶にひもづいているパラメータＩＤで検索して、あったらレベルを下げていく
            var guadianParams = GetGuadianParams();
            var guadianCount = guadianParams.Count(g => g.ParameterId == guadianParameterId);

            // For a known id the requested level has just been tried, so the search starts one
            // level lower. In the other branch the id changes, so the original level is tried
            // first.
            if( guadianCount > 0 )
            {
                // レベルを下げながら
                level--;
            }
            else
            {
                // なかったら最初から

                var guadian = guadianParams.FirstOrDefault();
                // With an empty guardian table the id stays unchanged, the loop below finds
                // nothing, and null is returned.
                if( guadian != null )
                {
                    guadianParameterId = guadian.ParameterId;
                }
            }

            // The search goes down to level 1. A starting level of 0 or less skips the loop, so
            // the result of the exact lookup, possibly null, is returned.
            while( level > 0 )
            {
                // 見つかるまでレベルを下げていく
                guadianParam = GetGuadianParam(guadianParameterId, level);

                if( guadianParam != null )
                {
                    // 守護獣を見つけたら守護獣を返す
                    return guadianParam;
                }

                level--;
            }


            // レベルが０になってしまった場合は
            // パラメータを取得できない
        }

        // At this point the value is either the exact match or null after the downward search
        // found nothing.
        return guadianParam;
    }

    /// <summary>
    /// パラメータＩＤ、レベルでパラメータを取得する処理
    /// </summary>
    /// <param name="parameterId">パラメータＩＤ</param>
    /// <param name="level">レベル</param>
    /// <returns></returns>
    private static GuadianParam GetGuadianParam(int parameterId, int level)
    {
        // Exact pair match; when a pair repeats, the first matching row wins.
        return GetGuadianParams().FirstOrDefault(g => g.ParameterId == parameterId && g.Level == level);
    }

    /// <summary>
    /// 守護獣パラメータ取得
    /// </summary>
    /// <returns>守護獣パラメータ配列</returns>
    public static GuadianParam[] GetGuadianParams()
    {
        var data = LoadAsset();

        if (data)
        {
            return data.GuadianParams;
        }

        return new GuadianParam[0];
    }

    /// <summary>
    /// 原料の数取得
    /// </summary>
    /// <returns>原料の数配列</returns>
    public static WeaponMaterialSelectCountParam[] GetWeaponMaterialCountParams()
    {
        var data = LoadAsset();

        if (data)
        {
            return data.WeaponMaterialSelectCountParams;
        }

        return new WeaponMaterialSelectCountParam[0];
    }

    /// <summary>
    /// 原料の数を安全に取得する処理
    /// </summary>
    /// <param name="level">レベル</param>
    /// <returns>原料数</returns>
    public static WeaponMaterialSelectCountParam SafeGetWeaponMaterialCountParam(int level)
    {
        // Steps the level down until a row matches. With rows for levels 1, 3 and 6, a request for
        // 5 returns the level-3 row.
        while (0 < level)
        {
            var param = GetWeaponMaterialCountParam(level);

            if (param != null)
            {
                return param;
            }

            level--;
        }

        // Reached for a level of 0 or less, or when no row matched down to level 1; the first row
        // is returned, or null for an empty table.
        return GetWeaponMaterialCountParams().FirstOrDefault();
    }

    /// <summary>
    /// 原料の数取得
    /// </summary>
    /// <param name="lv">レベル</param>
    /// <returns>原料数</returns>
    public static WeaponMaterialSelectCountParam GetWeaponMaterialCountParam(int lv)
    {
        return GetWeaponMaterialCountParams().FirstOrDefault(a => a.Level == lv);
    }

    /// <summary>
    /// 水晶登録時に原料を追加する確率パラメータを取得する
    /// </summary>
    /// <returns>原料抽選確率</returns>
    public static WeaponMaterialSelectRateParam[] GetWeaponMaterialRateParams()
    {
        var data = LoadAsset();

        if (data)
        {
            return data.WeaponMaterialSelectRateParams;
        }

        return new WeaponMaterialSelectRateParam[0];
    }

    /// <summary>
    /// 水晶Noによる抽選確率を安全に取得する
    /// </summary>
    /// <param name="crystalNo">水晶No</param>
    /// <param name="materialDropId">unused</param>
    /// <returns>抽選確率</returns>
    [System.Obsolete("Use SafeGetWeaponMaterialRateParamsByCrystalNo(int) instead.")]
    public static WeaponMaterialSelectRateParam[] SafeGetWeaponMaterialRateParamsByCrystalNo(int crystalNo, int materialDropId)
    {
        // Forwards only crystalNo to the single-argument overload, which derives the drop id from
        // the crystal row.
        return SafeGetWeaponMaterialRateParamsByCrystalNo(crystalNo);
    }

    /// <summary>
    /// 水晶Noによる抽選確率を安全に取得する
    /// </summary>
    /// <param name="crystalNo">水晶No</param>
    /// <returns>抽選確率</returns>
    public static WeaponMaterialSelectRateParam[] SafeGetWeaponMaterialRateParamsByCrystalNo( int crystalNo )
    {
        var crystalParam = SafeGetCrystalParam(crystalNo);
        // An unknown crystalNo has already resolved to the first crystal row here, so the drop id
        // comes from that row.
        var param = crystalParam != null ? GetWeaponMaterialRateParamsByCrystalNo(crystalParam.No) : null;

        // If the crystal's drop id has no rate rows, the rows that share the first rate row's
        // MaterialDropId are used instead. For example, drop id 7 with no rows, where the first
        // rate row has id 2, returns every row with id 2.
        if (param == null || param.Length == 0)
        {
            var item = GetWeaponMaterialRateParams().FirstOrDefault();

            if (item != null)
            {
                param = GetWeaponMaterialRateParams(item.MaterialDropId);
            }
        }

        // The result is null when both the crystal and rate tables are empty, and an empty array
        // when crystals exist but the rate table is empty.
        return param;
    }

    /// <summary>
    /// 水晶Noから抽選確率取得
    /// </summary>
    /// <param name="crystalNo">水晶No</param>
    /// <returns>抽選確率</returns>
    public static WeaponMaterialSelectRateParam[] GetWeaponMaterialRateParamsByCrystalNo(int crystalNo)
    {
        var crystal = GetCrystalParam(crystalNo);
        // A missing crystal maps to drop id 0, so the result is whatever rows carry MaterialDropId
        // 0, possibly none.
        var materialDropId = crystal != null ? crystal.MaterialDropId : 0;

        return GetWeaponMaterialRateParams(materialDropId);
    }

    /// <summary>
    /// 材料抽選確率取得
    /// </summary>
    /// <param name="materialDropId">マテリアルドロップID</param>
    /// <returns>材料抽選確率</returns>
    public static WeaponMaterialSelectRateParam[] GetWeaponMaterialRateParams(int materialDropId)
    {
        // Builds a new array in table order, which is empty rather than null when nothing matches.
        return GetWeaponMaterialRateParams().Where(a => a.MaterialDropId == materialDropId).ToArray();
    }
}
