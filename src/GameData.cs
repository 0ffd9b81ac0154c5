/*
 * Holds the game's balance tables as serialized arrays on a Unity component, along with the enums
 * and row classes that describe each table: generals and their level curves, soldier models,
 * special attacks, charge skills, offense and defense skills, towers, traps, walls and element
 * multipliers. Callers read rows through lookup methods. Each lookup scans its array in order and
 * returns the first row whose number field matches, or null when none does. Start and Update are
 * empty, so the component keeps no state at runtime beyond these arrays and multipliers. Two
 * lookups do more than match a number. The general-level lookup can sum the matching level rows up
 * to a target level. The offense and defense skill lookups can follow a skill's first effect to a
 * leader skill.
 */
using System;



using UnityEngine;



/// <summary>
/// Every table is a public array of a [Serializable] class, so Unity saves its contents with the
/// component, and nothing in this class writes to them. Each lookup walks its array with foreach,
/// so that array must be assigned: a null array throws rather than returning null.
/// </summary>
public class GameData : MonoBehaviour {

    //==============================================================================

    // データ構造

    //------------------------------------------------------------------------------

    public enum SPECIAL_ATTACK_TYPE {

        /// <summary>
        /// The values are explicit because Unity stores enum fields by their integer value.
        /// Changing or reusing a number would change the meaning of every
        /// SpecialAttackEffectParameter.Type already saved. GetSkillStatusIcon maps only some of
        /// these types to the UP icon, so a new buff type shows no icon until it is added there.
        /// </summary>
        NONE                                    = 0                                     , //何も効果なし(追撃専用)

        DAMAGE                                  = 1                                     , //攻撃力アップ

        STUN                                    = 2                                     , //スタン

        BLOWN                                   = 3                                     , //吹き飛び

        POWER                                   = 4                                     , //戦闘力アップ

        SPEED                                   = 5                                     , //攻撃速度アップ

        ELEMENT_REVISION                        = 6                                     , //属性補正値アップ

        COMBO_COUNT                             = 7                                     , //コンボ数アップ

        REPAIR                                  = 8                                     , //国王回復

        DAMAGE_REDUCTION                        = 9                                     , //ダメージ軽減(領地)

        ELEMENT_CHANGE                          = 10                                    , //属性変更(領地)

        SORTIE_REPAIR                           = 11                                    , //出撃ゲージ回復

        SORTIE_REPAIRSPEED                      = 12                                    , //出撃ゲージ回復速度アップ

        MOVEVELOCITY                            = 13                                    , //移動速度アップ

        POPULATION                              = 14                                    , //人口アップ

        ATTACK_INTERVAL                         = 15                                    , //攻撃間隔

        MOVEATTACK_DISTANCE                     = 16                                    , //移動攻撃距離増加

        POISON                                  = 17                                    , //毒

        SLEEP                                   = 18                                    , //術効果

        ACTION_COUNT                            = 19                                    , //返し刃

        RANGEATTACK_SIZE                        = 20                                    , //範囲攻撃増加

        CHARGE_MAX                              = 21                                    , //チャージ一気に最大

        AMBUSH_PENETRATE                        = 22                                    , //伏兵貫通

        ATTACK_RADIUS_DOWN                      = 23                                    , //範囲攻撃範囲減少

        DECOY_DESTRUCTION                       = 24                                    , //囮兵破壊

        BOMB_DESTRUCTION                        = 25                                    , //爆弾破壊

        LAND_DESTRUCTION                        = 26                                    , //餌場破壊

    };

    //------------------------------------------------------------------------------

    public enum SPECIAL_ATTACK_TARGET {

        /// <summary>
        /// Chooses the side that a special attack effect reaches. TargetUnitType on the same effect
        /// narrows the hit to kinds of unit. Keep the numbers fixed, since stored data refers to
        /// them by integer.
        /// </summary>
        NONE                                    = 0                                     , //無し

        ALL                                     = 1                                     , //全体　（領地及びユニット）

        PLAYER_ALL                              = 2                                     , //自軍　（領地及びユニット）

        ENEMY_ALL                               = 3                                     , //敵軍　（領地及びユニット）

        PLAYER_NEAR_KING                        = 4                                     , //国王に近い自軍陣営

        ENEMY_NEAR_KING                         = 5                                     , //国王に近い敵軍陣営

    };

    //------------------------------------------------------------------------------

    public enum TARGET_UNIT_TYPE {              //攻撃命中対象の判別用

        /// <summary>
        /// Combinations such as SOLDIER_BOSS and SOLDIER_BOSS_BATTERY are members of their own, not
        /// bit flags. The values run consecutively from 0, so they can't be OR-ed together, and
        /// each combination needs its own entry.
        /// </summary>
        NONE                                    = 0                                     ,

        ALL_UNIT                                = 1                                     , //兵士、砲台、ボス

        SOLDIER                                 = 2                                     , //兵士のみ

        BATTERY                                 = 3                                     , //砲台のみ

        BOSS                                    = 4                                     , //ボスのみ

        RAMPART                                 = 5                                     , //領地

        OBSTACLE                                = 6                                     , //障害物兵

        KING                                    = 7                                     , //国王

        SOLDIER_BOSS                            = 8                                     , //兵士とボス

        SOLDIER_BOSS_BATTERY                    = 9                                     , //兵士とボスと砲台

        USE_GENERAL_SOLDIER                     = 10                                    , //小中ボス出現中の武将の兵士

        DECOY                                   = 11                                    , //囮兵

    };

    //------------------------------------------------------------------------------

    public enum OFFENSE_SKILL_TYPE {

        /// <summary>
        /// Because this is the only member and it equals 0, a newly created OffenseSkillParameter
        /// already has PASSIVE as its SkillType.
        /// </summary>
        PASSIVE = 0 ,		//パッシブ

    };

    //------------------------------------------------------------------------------

    public enum OFFENSE_SKILL_TARGET {              //対象

        /// <summary>
        /// Stored per effect in OffenseSkillEffectParameter.Target, next to a numeric TargetValue.
        /// The integers are saved in data, so keep the existing numbers unchanged when adding
        /// kinds.
        /// </summary>
        NONE                                        = 0                                                         , //無し [OFFENSE_SKILL_EFFECT_TYPE.SORTIE_GAUGE_MAXは100固定]

        NEAR_UNIT                                   = 1                                                         , //近傍ユニット

        FAR_UNIT                                    = 2                                                         , //遠距離ユニット

        TYPE                                        = 3                                                         , //部隊タイプ

        ALL_GENERAL                                 = 4                                                         , //全武将（防御側は出撃中の全武将）

        ELEMENT                                     = 5                                                         , //属性

        UNIT_TYPE                                   = 6                                                         , //ユニットタイプ

        MYSELF                                      = 7                                                         , //自分

    };

    //------------------------------------------------------------------------------
    public enum OFFENSE_SKILL_EFFECT_TYPE {         //効果

        /// <summary>
        /// OffenseSkillParameter.IsEffective compares against these values exactly. A skill counts
        /// as having an effect only when one of its entries carries that exact member, and no
        /// member implies another.
        /// </summary>
        POWER                                       = 0                                                         , //戦闘力

        ATTACK_RANGE                                = 1                                                         , //近接攻撃範囲

        SPEED                                       = 2                                                         , //移動速度

        SORTIE_GAUGE_MAX                            = 3                                                         , //出撃ゲージ最大

        SORTIE_GAUGE_REPAIRSPEED                    = 4                                                         , //出撃ゲージ回復速度

        MOVEVELOCITY                                = 5                                                         , //移動速度再生補正 (100 * 0.01) 100=100% -60=40%

        VITALITY                                    = 6                                                         , //最大 HP

        RANGEATTACK_SIZE                            = 7                                                         , //遠距離攻撃の大きさ

        BOSS_EFFICACIOUS_POWER                      = 8                                                         , //ボス戦に対する戦闘力補正

        BASE_POPULATION                             = 9                                                         , //基本人口補正値

        ACTION_COUNT                                = 10                                                        , //斬撃回数 返し刃

        ATTACK_INTERVAL                             = 11                                                        , //攻撃間隔

        COMBO_COUNT                                 = 12                                                        , //コンボ数

        CHARGE_SKILL_CHANGE                         = 13                                                        , //効果術を別の効果術に変更

        UNIT_EFFICACIOUS_POWER                      = 14                                                        , //ユニットタイプに対する戦闘力補正

        ELEMENT_EFFICACIOUS_POWER                   = 15                                                        , //属性に対する戦闘力補正

        RAMPART_EFFICACIOUS_POWER                   = 16                                                        , //領地に対する戦闘力補正

        OBSTACLE_EFFICACIOUS_POWER                  = 17                                                        , //障害物に対する戦闘力補正

        SPGAUGE                                     = 18                                                        , //SPゲージ

        MARSHY_REDUCTION                            = 19                                                        , //沼地 味方減速

        POISON_MARSHY_REDUCTION                     = 20                                                        , //毒沼 味方回避軽減

        POISON_REDUCTION                            = 21                                                        , //毒 ダメージ軽減

        STUN                                        = 22                                                        , //スタンによる攻撃の無効化(回避)

        KING_REPAIR                                 = 23                                                        , //国王回復量

        ELEMENT_IGNORE                              = 24                                                        , //属性ダメージ無視

        BLOWN                                       = 25                                                        , //吹き飛びによる攻撃の無効化(回避)

        SPSKILL_EFFECT_TIME                         = 26                                                        , //SPスキル持続時間延長

        UNIT_DAMAGE_REDUCTION                       = 27                                                        , //ユニットタイプのダメージ軽減

        ELEMENT_DAMAGE_REDUCTION                    = 28                                                        , //属性のダメージ軽減

        CHARGE_MAX                                  = 29                                                        , //チャージが一気に最大に

        MINE_DAMAGE_REDUCTION                       = 30                                                        , //地雷ダメージ軽減

        WALL_EFFICACIOUS_POWER                      = 31                                                        , //壁に対する戦闘力補正

    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class OffenseSkillParameter {            //攻撃力増加固有能力
        /// <summary>
        /// One row of OffenseSkillParameters, found by Info.SkillNo in GetOffenseSkillParameter.
        /// The order of EffectParameter matters: the inherit lookup reads only element 0 to decide
        /// whether to switch to a leader skill.
        /// </summary>
        public Share.OffenseSkillParameterInfomation Info       ;         //スキル能力を表示するための情報
        public OFFENSE_SKILL_TYPE SkillType                     ;         //スキルタイプ
        public OffenseSkillEffectParameter[] EffectParameter    ;         //効果パラメータ

        //----------------------------------------------------------------------------
        public bool IsEffective(OFFENSE_SKILL_EFFECT_TYPE target) {
            // Stops at the first entry with the requested type, so duplicates are harmless. An
            // empty array yields false. Example: effects [POWER, SPEED] asked for SPEED return
            // true on the second entry.
            foreach( OffenseSkillEffectParameter par in EffectParameter) {
                if ( par.EffectType == target ) {
                    return true;
                }
            }
            return false;
        }

    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class OffenseSkillEffectParameter {      //攻撃スキルの効果個別パラメータ
        /// <summary>
        /// Value, AddValue and MulValue are kept as three separate numbers, and this class never
        /// combines them. LeaderSkillNo matters only on a skill's first entry, where
        /// GetOffenseSkillParameter reads it when isInherit is set.
        /// </summary>
        public OFFENSE_SKILL_TARGET Target                       ;               //ターゲット
        public float TargetValue                                ;               //ターゲットの対象値
        public OFFENSE_SKILL_EFFECT_TYPE EffectType             ;               //効果タイプ
        public float Value                                      ;               //設定値
        public float AddValue                                   ;               //加算値
        public float MulValue                                   ;               //乗算値
        public int LeaderSkillNo                                ;               //スキルNo
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class DefenseSkillParameter {            //防御力増加条件固有能力
        /// <summary>
        /// Found by Info.SkillNo in GetDefenseSkillParameter. As with offense skills, only
        /// EffectParameter[0].LeaderSkillNo decides inheritance, and an empty array turns
        /// inheritance off.
        /// </summary>
        public Share.DefenseSkillParameterInfomation Info       ;                   //スキル能力を表示するための情報

        public DefenseSkillEffectParameter[] EffectParameter;                     //効果パラメータ
    };

    //------------------------------------------------------------------------------
    public enum DEFENSE_SKILL_TARGET {              //対象
        NONE                        = 0         ,   //無し
        RAMPART                     = 1         ,   //防御ゲート（城）
        FIELD                       = 2         ,   //領土全て
    };

    //------------------------------------------------------------------------------
    public enum DEFENSE_SKILL_EFFECT_TYPE {         //効果
        /// <summary>
        /// Saved as integers in DefenseSkillEffectParameter.EffectType, so the explicit numbers
        /// must stay as they are. Add new placements at the end rather than renumbering.
        /// </summary>
        RAMPART_VITALITY            = 0         ,   //城HP
        STATION_UNIT                = 1         ,   //領地配置兵
        UNIT_VITALITY               = 2         ,   //配置兵HP
        UNIT_POWER                  = 3         ,   //配置兵戦闘力
        UNIT_SPEED                  = 4         ,   //配置兵攻撃速度
        UNIT_ATTACKINTERVAL         = 5         ,   //配置兵攻撃間隔
        BATTERY                     = 6         ,   //タワー配置
        OBSTACLE                    = 7         ,   //障害物配置
        MARSHY                      = 8         ,   //沼地配置
        POISON_MARSHY               = 9         ,   //毒沼配置
        MINE                        = 10        ,   //地雷配置
        CAPTURE                     = 11        ,   //捕獲罠配置
        AMBUSH                      = 12        ,   //伏兵配置
        UNIT_MOVEVELOCITY           = 13        ,   //配置兵移動速度
        BARBED_OBSTACLE             = 14        ,   //鉄条網配置
        CONFUSION                   = 15        ,   //混乱の罠配置
        MUD_TRAP                    = 16        ,   //足止めの罠配置
        EFFECT_TIME                 = 17        ,   //領地の罠の持続時間延長
        DECOY                       = 18        ,   //囮兵配置
        SP_DOWN                     = 19        ,   //SP減少の罠配置
        SELECT_TROOPS_TRAP          = 20        ,   //兵種指定罠配置
        WALL                        = 21        ,   //壁配置
    };

    //------------------------------------------------------------------------------
	[Serializable]
    public class DefenseSkillEffectParameter {      //防御スキルの効果個別パラメータ
        /// <summary>
        /// One defense effect row. The first entry's LeaderSkillNo drives the isInherit switch in
        /// GetDefenseSkillParameter, and the LeaderSkillNo of later entries is not read by this
        /// class.
        /// </summary>
        public DEFENSE_SKILL_TARGET Target                      ;               //ターゲット
        public DEFENSE_SKILL_EFFECT_TYPE EffectType             ;               //効果タイプ
        public int ParameterNo                                  ;               //効果対象No
        public int Level                                        ;               //効果タワーレベル
        public int PositionNo                                   ;               //効果タワー配置ポジション番号
        public float Value                                      ;               //設定値
        public float Value2                                     ;               //設定値
		public float AddValue									;               //加算値
		public float MulValue									;               //乗算値
		public int LeaderSkillNo								;               //スキルNo
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class SpecialAttackParameter {           //特殊攻撃構造体
        /// <summary>
        /// Looked up by Info.no (lower-case) in GetSpecialAttackParameter, whereas offense and
        /// defense skills match Info.SkillNo. EffectTime belongs to the attack as a whole, because
        /// its effect entries carry no duration of their own.
        /// </summary>
        public Share.SpecialAttackParameterInfomation Info      ;
        public float EffectTime                                 ;           //効果時間（単位＝秒）

        public SpecialAttackEffectParameter[] EffectParameter   ;

        /// <summary>
        /// Returns true if any entry's Type equals target, and false for an empty array. Asking for
        /// NONE returns true only when an entry is explicitly NONE.
        /// </summary>
        public bool IsEffective(SPECIAL_ATTACK_TYPE target) {
            foreach( SpecialAttackEffectParameter par in EffectParameter) {
                if ( par.Type == target ) {
                    return true;
                }
            }
            return false;
        }
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class SpecialAttackEffectParameter {     //特殊攻撃効果個別パラメータ
        /// <summary>
        /// Type decides which icon GetSkillStatusIcon returns. Target and TargetUnitType together
        /// choose who is affected. ElementType is kept per entry, so one special attack can list
        /// entries with different elements.
        /// </summary>
        public SPECIAL_ATTACK_TYPE Type                         ;
        public SPECIAL_ATTACK_TARGET Target                     ;
        public TARGET_UNIT_TYPE TargetUnitType                  ;       //対象ユニットタイプ
        public Share.ELEMENT_TYPE ElementType                   ;
        public float AddValue                                   ;       //加算値
        public float MulValue                                   ;       //乗算値
        public float EffectValue                                ;       //効果値　特殊攻撃のタイプごとに用意してある専用の変数です。
        public float EffectValue2                               ;       //効果値
        public float EffectValue3                               ;
        public string UnitEffectResourse                        ;       //特殊攻撃再生エフェクトリソース名(ユニット)
        public string BossEffectResourse                        ;       //特殊攻撃再生エフェクトリソース名(大ボス)

        public int LevelUpID                                    ;       //特殊技レベルUPのID

        /// <summary>
        /// Returns UP for the ten buff types stacked as cases and NONE for every other type,
        /// including NONE, DAMAGE, STUN, BLOWN, REPAIR, POISON and SLEEP. Example: SPEED falls
        /// through the stacked cases to UP, while POISON matches no case and reaches the final
        /// NONE.
        /// </summary>
        public Share.SKILL_STATUS_ICON_TYPE GetSkillStatusIcon() {
            switch( Type ) {
            case SPECIAL_ATTACK_TYPE.POWER:					//戦闘力アップ
            case SPECIAL_ATTACK_TYPE.SPEED:					//攻撃速度アップ
            case SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:		//属性補正値アップ
            case SPECIAL_ATTACK_TYPE.COMBO_COUNT:			//コンボ数アップ
            case SPECIAL_ATTACK_TYPE.DAMAGE_REDUCTION:      //ダメージ軽減(領地)
            case SPECIAL_ATTACK_TYPE.ELEMENT_CHANGE:        //属性変更(領地)
            case SPECIAL_ATTACK_TYPE.MOVEVELOCITY:          //移動速度アップ
            case SPECIAL_ATTACK_TYPE.ATTACK_INTERVAL:       //攻撃間隔
            case SPECIAL_ATTACK_TYPE.ACTION_COUNT:          //返し刃
            case SPECIAL_ATTACK_TYPE.RANGEATTACK_SIZE:      //範囲攻撃増加
                return Share.SKILL_STATUS_ICON_TYPE.UP;
            }
            return Share.SKILL_STATUS_ICON_TYPE.NONE;
        }
    };

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------
    [Serializable]
    public class ChargeSkillParameter {         //チャージスキル構造体
        /// <summary>
        /// Every stage query here (TimeToIndex, GetPopupIconType, IsChargeStageMax, GetEffectColor)
        /// reads EffectParameter[0].EffectStageParameter. The first effect therefore sets the
        /// number of charge stages for the whole skill, and it must exist. A later effect with
        /// fewer stages just repeats its last stage, through the clamp in GetEffectStageParameter.
        /// </summary>
        public int SkillNo                      ;
        public CHARGE_SKILL_SYSTEM_TYPE SystemType                        ;
        public ChargeSkillEffectParameter[] EffectParameter     ;

        public bool IsEffective(CHARGE_SKILL_EFFECT_TYPE target) {
            // Matches on EffectType. An empty EffectParameter gives false here, whereas the stage
            // methods below would throw on it.
            foreach( ChargeSkillEffectParameter par in EffectParameter) {
                if ( par.EffectType == target ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns a charge time into a stage index by truncating toward zero and then clamping to
        /// the first effect's stage range, so each whole unit of time moves up one stage. Example
        /// with 3 stages: 0.9 gives 0, 1.7 gives 1, 5.2 clamps to 2, and -0.5 truncates to 0.
        /// </summary>
        public int TimeToIndex(float time) {
            return Mathf.Clamp( (int)time, 0, EffectParameter[0].EffectStageParameter.Length-1 );
        }

        /// <summary>
        /// Unlike TimeToIndex, this does not clamp, so an index at or past the stage count throws.
        /// Pass an index obtained from TimeToIndex.
        /// </summary>
        public Share.CHARGE_STATUS_ICON_TYPE GetPopupIconType(int index) {
            return EffectParameter[0].EffectStageParameter[index].IconType;
        }

        /// <summary>
        /// True only for the exact last index. An index past the end returns false, not true.
        /// Example with 3 stages: index 2 is max, index 3 is not.
        /// </summary>
        public bool IsChargeStageMax(int index) {
            if ( index + 1 == EffectParameter[0].EffectStageParameter.Length ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks a colour from two facts: whether the stage is the last one, and the skill's
        /// SystemType. The last stage gets the strong colour and any earlier stage above 0 gets the
        /// light one, while stage 0 stays NONE. The max check runs first, so a one-stage skill
        /// shows its strong colour at index 0. An index past the end is not max, so it gets the
        /// light colour. Example with 3 stages and ASSIST: 0 gives NONE, 1 gives LIGHTBLUE, 2 gives
        /// BLUE.
        /// </summary>
        public CHARGE_COLOR_TYPE GetEffectColor(int index) {
			CHARGE_COLOR_TYPE ret = CHARGE_COLOR_TYPE.NONE;
			if ( IsChargeStageMax(index) ) { 
				switch(SystemType) {
				case CHARGE_SKILL_SYSTEM_TYPE.ATTACK:
					ret = CHARGE_COLOR_TYPE.ORANGE;
					break;
				case CHARGE_SKILL_SYSTEM_TYPE.ASSIST:
					ret = CHARGE_COLOR_TYPE.BLUE;
					break;
				case CHARGE_SKILL_SYSTEM_TYPE.SPECIAL:
					ret = CHARGE_COLOR_TYPE.WHITE;
					break;
				}
				return ret;
			}
			if ( index > 0 ) { 
				switch(SystemType) {
				case CHARGE_SKILL_SYSTEM_TYPE.ATTACK:
					ret = CHARGE_COLOR_TYPE.YELLOW;
					break;
				case CHARGE_SKILL_SYSTEM_TYPE.ASSIST:
					ret = CHARGE_COLOR_TYPE.LIGHTBLUE;
					break;
				case CHARGE_SKILL_SYSTEM_TYPE.SPECIAL:
					ret = CHARGE_COLOR_TYPE.LIGHTWHITE;
					break;
				}
				return ret;
			}
            return ret;
        }
    };

	//------------------------------------------------------------------------------
	public enum CHARGE_COLOR_TYPE {
		/// <summary>
		/// The members have implicit values 0 to 6 in declaration order. Inserting one in the
		/// middle shifts every later value and changes what any stored integer means.
		/// </summary>
		NONE			,		// 透明
		YELLOW			,		// 黄色		
		ORANGE			,		// 橙色		
		LIGHTBLUE		,		// 水色		
		BLUE			,		// 青色		
		LIGHTWHITE		,		// うすいアイボリー
		WHITE			,		// アイボリー
	};
    //------------------------------------------------------------------------------
    public enum CHARGE_SKILL_EFFECT_TYPE {          //効果
        /// <summary>
        /// ChargeSkillParameter.IsEffective compares against these values. The explicit numbers
        /// keep stored values stable when members are added.
        /// </summary>
        POWER                                       = 0     ,   //戦闘力アップ
        ATTACK_RANGE                                = 1     ,   //攻撃距離アップ
        SPEED                                       = 2     ,   //攻撃速度アップ
        FIXED_DAMAGE                                = 3     ,   //固定ダメージ
        MOVEVELOCITY                                = 4     ,   //移動速度アップ
        DAMAGE_REDUCTION                            = 5     ,   //ダメージ軽減
        ACTION_COUNT                                = 6     ,   //斬撃回数増加（返し刃発動）
        VITALITY                                    = 7     ,   //攻撃によるHP回復
        RANGEATTACK_SIZE                            = 8     ,   //遠距離攻撃の範囲拡大
        DAMAGE_INVALID                              = 9     ,   //ダメージ無効
    };

    //------------------------------------------------------------------------------
    public enum CHARGE_SKILL_SYSTEM_TYPE {          //チャージ特殊技システムタイプ 
        /// <summary>
        /// GetEffectColor handles only these three values. Any other integer leaves the colour at
        /// NONE, even at the last stage.
        /// </summary>
        ATTACK      =   0                           ,       //攻撃
        ASSIST      =   1                           ,       //補助
        SPECIAL     =   2                           ,       //特殊
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class ChargeSkillEffectParameter {     //チャージ特殊技効果個別パラメータ
        /// <summary>
        /// Each effect keeps its own list of stage values, indexed the same way as
        /// ChargeSkillParameter.TimeToIndex.
        /// </summary>
        public CHARGE_SKILL_EFFECT_TYPE EffectType              ;   //エフェクトタイプ
        public SkillEffectStageParameter[] EffectStageParameter ;   //チャージステージごとの強化情報

        public SkillEffectStageParameter GetEffectStageParameter(int stage) {
            // Clamps the stage to this effect's own range, so an out-of-range stage reads an end
            // entry instead of throwing. Example on a 3-entry array: stage -1 reads entry 0 and
            // stage 9 reads entry 2. The array needs at least one entry for the read to succeed.
            int index = Mathf.Clamp(stage, 0, EffectStageParameter.Length-1);
            return EffectStageParameter[index];
        }
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class SkillEffectStageParameter {
        /// <summary>
        /// IconType is what ChargeSkillParameter.GetPopupIconType returns, and that method reads
        /// only the stages of the skill's first effect.
        /// </summary>
        public float Value                                      ;       //効果値
        public float AddValue                                   ;       //加算値
        public float MulValue                                   ;       //乗算値
        public Share.CHARGE_STATUS_ICON_TYPE IconType           ;                               
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class GeneralParameter {                 //武将能力構造体
        /// <summary>
        /// A row of GeneralParameters keyed by GeneralNo, which GetGeneralParameter matches
        /// exactly. LevelType and LvTypeSubIndex have the same types as the keys
        /// GetGeneralLevelParameter takes. UnitType, ModelType and SoldierParamSubIndex have the
        /// same types as the keys GetSoldierParameter takes.
        /// </summary>
        public string GeneralName                               ;       //武将名
        public string NickName                                  ;       //愛称（ニックネーム）
        public int GeneralNo                                    ;       //武将No（ここで設定した順番が画面に表示される）
        public Share.TROOPS_TYPE Type                           ;       //配置タイプ
        public Share.UNIT_TYPE UnitType                         ;       //兵士タイプ
        public Share.SOLDIER_MODEL_TYPE ModelType               ;       //兵士モデルタイプ
        public int SoldierParamSubIndex							;       //兵士モデルタイプ用のサブインデックス
        public Share.RARITY Rarity                              ;       //レアリティ
        public int Cost                                         ;       //武将配置コスト
        public float MaxVitality                                ;       //HP
        public float Attack                                     ;       //攻撃力初期値
        public float RangeAttack                                ;       //遠距離攻撃力（兵士生成時の移送と遠距離に適用）
        public int SortieGauge                                  ;       //出撃ゲージ消費量
        public float UsePopulation                              ;       //人口初期使用量
        public SwipeTeam.TARGET_TYPE TargetType                 ;       //狙う相手のタイプ
        public int SpecialAttackNo                              ;       //固有の特殊技番号
        public int OffenseSkillNo                               ;       //固有の攻撃スキル番号
        public int DefenseSkillNo                               ;       //固有の防御スキル番号
        public Share.ELEMENT_TYPE ElementType                   ;       //この武将がもっている属性
        public Share.LEVEL_TYPE LevelType                       ;       //レベルアップのタイプ
        public int LvTypeSubIndex                               ;       //レベルアップのタイプ別サブインデックス
        public int Sell                                         ;       //武将を売却する時の価格
        public int EvolutionGeneralNo                           ;       //進化後の武将No
        public int EvolutionMaterial1                           ;       //進化必要素材1
        public int EvolutionMaterial2                           ;       //進化必要素材2
        public int EvolutionMaterial3                           ;       //進化必要素材3
        public int EvolutionMaterial4                           ;       //進化必要素材4
        public int EvolutionMaterial5                           ;       //進化必要素材5
        public int EvolutionMaterial6                           ;       //進化必要素材6
        public int EvolutionCost                                ;       //進化に必要なコイン
        public bool isTrainingGeneral                           ;       //修行用武将か

        public int GeneralTextNo                                ;       //武将解説TextのNo

        public int     BasePopulation                           ;       //基本人口増加量
        public float   AttackAddMax                             ;       //最大レベルでの攻撃力増加値
        public int     SortieGaugeAddMax                        ;       //最大レベルでの出撃ゲージ増加値
        public float   UsePopulationSubMax                      ;       //最大レベルでの消費人口増加値
        public int     BasePopulationAddMax                     ;       //最大レベルでの基本人口増加値
        public int     RecastComboSubMax                        ;       //最大レベルでの再出撃可能までの陣取りセット可能回数減少値

        public SwipeTeam.TARGET_TYPE DefenseTargetType          ;       //防御側の武将が狙う相手タイプ
        public bool NoRecording                                 ;       //記録しない武将
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class GeneralLevelParameter {            //武将毎のレベル上限値
        /// <summary>
        /// Rows are matched on LevelType, LvTypeSubIndex and Level. In the summing mode of
        /// GetGeneralLevelParameter, the ...Add fields are treated as per-level steps and summed,
        /// while SoldierCount and Exp are taken from the last row reached. For that mode, each
        /// type's rows must be listed in ascending level order.
        /// </summary>
        public Share.LEVEL_TYPE LevelType                       ;       //武将タイプ
        public int LvTypeSubIndex                               ;       //武将タイプ内の枝番
        public int Level                                        ;       //武将レベル
        public int UsePopulationAdd                             ;       //人口増加量
        public int SortieGaugeAdd                               ;       //SP値増加量
        public float AttackAdd                                  ;       //攻撃力増加量
        public float RangeAttackAdd                             ;       //遠距離攻撃力（兵士生成時の移送と遠距離に適用）
        public float MaxVitalityAdd                             ;       //攻撃時の最大HP増加量
        public float DefenseMaxVitalityAdd                      ;       //防御時の最大HP増加量
        public int SoldierCount                                 ;       //兵数
        public int Exp                                          ;       //この武将レベルに必要な経験値

        public int BasePopulationAdd                            ;       //基本人口増加量
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class SoldierParameter {                 //兵士情報構造体
        /// <summary>
        /// Looked up by a five-part key: UnitType, PlayerNumber, isMiddleBoss, ModelType and
        /// SubIndex. A row that differs in any one of them is not found, so each combination a
        /// caller asks for needs its own row.
        /// </summary>
        public Share.UNIT_TYPE UnitType                         ;       //兵士タイプ
        public Share.SOLDIER_MODEL_TYPE ModelType               ;       //兵士モデルタイプ
        public int SubIndex                                     ;       //兵士モデルタイプ用のサブインデックス
        public int PlayerNumber                                 ;       //プレイヤー番号
        public bool isMiddleBoss                                ;       //中ボス用の兵士か
        public UnitBase.RANGE_TYPE RangeType                    ;       //遠距離タイプ
        public string ModelName                                 ;       //モデル名
        public int ChargeSkillNo                                ;       //持っている特殊技番号

        public float MaxMoveSpeed                               ;       //最大移動速度（配置地点までの移動速度）
        public float MoveVelocity                               ;       //移動速度（毎秒の移動距離）
        public float AttackDuration                             ;       //攻撃間隔
        public float AttackRadius                               ;       //攻撃範囲（近距離）
        public float RangeAttackRadius                          ;       //遠距離攻撃当たり判定半径
        public int ActionCount                                  ;       //攻撃アクションの数
        public float MoveInertiaDist                            ;       //惰性による止まるまでの移動距離（メートル）
        public float MoveSpeedPenalty                           ;       //行動速度ペナルティ 0.0f ～ 1.0f
        public bool isPassObstacleAttack                        ;       //障害物貫通攻撃か
        public float DefenseMaxMoveSpeed                        ;       //防衛時の最大移動速度（配置地点までの移動速度）
        public float DefenseMoveVelocity                        ;       //防衛時の移動速度（毎秒の移動距離）

        public string AttackSEName                              ;       //攻撃音SE
        public string MoveSEName                                ;       //移動音SE
        public string ShoutSEName                               ;       //掛け声SE

        public int PreInstanceTeamCount                         ;       //プリインスタンス時のチームのローテ数

        
        public float UnitRadius                                 ;       //ユニットの当たり判定半径
        public float VsObstacleAttackRevision                   ;       //障害物を攻撃した時の攻撃力補正
        public float VsObstacleComboRevision                    ;       //障害物を攻撃した時のコンボカウント補正
        public float VsBatteryAttackRevision                    ;       //タワーを攻撃した時の攻撃力補正
        public float VsBatteryComboRevision                     ;       //タワーを攻撃した時のコンボカウント補正
        public float VsRampartAttackRevision                    ;       //領地を攻撃した時の攻撃力補正
        public float VsRampartComboRevision                     ;       //領地を攻撃した時のコンボカウント補正

        //----------------------------------------------------------------------------
        public Share.ATTACK_ICON_TYPE GetAttackIconType() {
            // Maps eight unit types to their icons. Any other UNIT_TYPE falls back to SWORD, the
            // same icon as KNIGHT, so an unlisted type shows a sword instead of failing.
            switch( UnitType ) {
            case Share.UNIT_TYPE.KNIGHT       :         //兵士タイプ：剣士
                return Share.ATTACK_ICON_TYPE.SWORD ;   
            case Share.UNIT_TYPE.ARCHER       :         //兵士タイプ：弓兵
                return Share.ATTACK_ICON_TYPE.BOW   ;   
            case Share.UNIT_TYPE.CAVALRY      :         //兵士タイプ：騎兵
                return Share.ATTACK_ICON_TYPE.CAVALRY ; 
            case Share.UNIT_TYPE.HEAVY_TANK   :         //兵士タイプ：戦車
                return Share.ATTACK_ICON_TYPE.ARMS;     
            case Share.UNIT_TYPE.BOMBER       :         //兵士タイプ：爆弾兵
                return Share.ATTACK_ICON_TYPE.BOMB;     
            case Share.UNIT_TYPE.WIZARD       :         //兵士タイプ：魔術師
                return Share.ATTACK_ICON_TYPE.MAGIC;    
            case Share.UNIT_TYPE.GUNNER       :         //兵士タイプ：砲手
                return Share.ATTACK_ICON_TYPE.GUN;      
            case Share.UNIT_TYPE.FLYING       :         //兵士タイプ：飛行系
                return Share.ATTACK_ICON_TYPE.FLYING;   
            }
            return Share.ATTACK_ICON_TYPE.SWORD;        
        }

		//----------------------------------------------------------------------------
		//属性を考慮したモデル名を返す
		public string GetModelName( Share.ELEMENT_TYPE elementType )
		{
            // Appends a suffix to ModelName according to the element. Example: ModelName "X" with
            // FIRE gives "X_Re". An element outside the six cases leaves mdlName as the empty
            // string, not the bare ModelName.
            string mdlName = string.Empty;

            switch (elementType)
            {
            case Share.ELEMENT_TYPE.NONE:	mdlName = ModelName + "_Mu"; break;	//モデル名_属性
            case Share.ELEMENT_TYPE.FIRE:	mdlName = ModelName + "_Re"; break;
            case Share.ELEMENT_TYPE.LEAF:	mdlName = ModelName + "_Gr"; break;
            case Share.ELEMENT_TYPE.WATER:	mdlName = ModelName + "_Bl"; break;
            case Share.ELEMENT_TYPE.BRIGHT:	mdlName = ModelName + "_Ye"; break;
            case Share.ELEMENT_TYPE.DARK:	mdlName = ModelName + "_Pu"; break;
            }

			return mdlName;
		}
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class BatteryParameter {                 //タワー情報構造体
        /// <summary>
        /// Keyed by BatteryNo in GetBatteryParameter. ElementType is set per tower, and
        /// EffectParameter holds optional effects that are checked through IsEffective.
        /// </summary>
        public int BatteryNo                                    ;       //タワーNo
        public Share.ELEMENT_TYPE ElementType                   ;       //属性
        public float MaxVitality                                ;       //最大HP

        public float AttackRadius                               ;       //攻撃範囲
        public float AttackInvalidRadius                        ;       //攻撃効果が無くなる範囲
        public float AttackDuration                             ;       //攻撃間隔
        public float Attack                                     ;       //攻撃力
        public float ExplosionRadius                            ;       //爆発範囲
        public float RangeAttack                                ;       //遠距離攻撃力
        public float BulletSpeed                                ;       //弾の速度

        public SwipeBattery.TARGET_TYPE TargetType              ;       //射線タイプ
        public Vector3[] TargetAreaList                         ;       //対象エリアのリスト
        public bool isTargetAreaRandom                          ;       //対象エリアのリストからランダムで選択するかどうか。
        public bool isBulletHitCheck                            ;       //弾の当たり判定をするかどうか。
        public bool isGroundHitCheck                            ;       //地面に当たった時に爆発するかどうか。
        public SwipeBattery.BALLISTIC_TYPE BallisticType        ;       //弾道タイプ

        public float ArchArrivalTime                            ;       //弾が対象エリアに到達するまでの時間（目安）

        public SwipeBattery.BATTERY_EFFECT_USE_TYPE EffectUseType ;     //エフェクトズレ防止（攻撃していない時だけエフェクト有効のタイプ）

        public BatteryEffectParameter[] EffectParameter         ;

        public bool IsEffective(SwipeBattery.BATTERY_EFFECT_TYPE target) {
            // Same any-match rule as the skill versions. A tower with an empty EffectParameter
            // reports no effects.
            foreach( BatteryEffectParameter par in EffectParameter) {
                if ( par.EffectType == target ) {
                    return true;
                }
            }
            return false;
        }
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class BatteryEffectParameter {           //タワーの効果個別パラメータ
        /// <summary>
        /// Value1 to Value3 have no fixed meaning in this class; which slots matter depends on
        /// EffectType.
        /// </summary>
        public SwipeBattery.BATTERY_EFFECT_TYPE EffectType      ;
        public float EffectTime                                 ;       //効果時間（秒）
        public float Value1                                     ;       //設定値１
        public float Value2                                     ;       //設定値２
        public float Value3                                     ;       //設定値３
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class ObstacleParameter {            //障害物情報構造体
        public int ObstacleNo                                   ;       //障害物No
        public float MaxVitality                                ;       //最大HP
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class MarshyParameter {              //沼地情報構造体
        /// <summary>
        /// MulSpeed is a factor on movement speed, so 1.0 leaves speed unchanged and 0.5 halves it.
        /// </summary>
        public int MarshyNo                                     ;       //沼地No
        public float MulSpeed                                   ;       //移動速度に乗算する値
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class PoisonMarshyParameter {        //毒沼情報構造体
        public int PoisonMarshyNo                               ;       //毒沼No
        public float Damage                                     ;       //与えるダメージ値
        public float DamageInterval                             ;       //ダメージを与える間隔
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class MineParameter {                //地雷情報構造体
        public int MineNo                                       ;       //地雷No
        public float Damage                                     ;       //与えるダメージ値
        public float ExplosionRange                             ;       //地雷爆発範囲
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class CaptureParameter {             //捕獲罠情報構造体
        public int CaptureNo                                    ;
        public float EffectTime                                 ;       //効果時間（秒）
        public float ExplosionRange                             ;
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class AmbushParameter {              //伏兵構造体
        public int AmbushNo                                     ;       //伏兵No
        public int GeneralNo                                    ;       //伏兵に配置する武将No
        public int PositionNo                                   ;       //伏兵配置位置設定参照No
        public int ColliderType                                 ;       //当たり判定タイプ（0:円、1:矩形）
        public SwipeTeam.TARGET_TYPE TargetType                 ;       //攻撃タイプ
        /// <summary>
        /// The ...MulValue fields are factors, so 1.0 leaves the matching stat unchanged.
        /// SpeedAddValue is the one additive term in the row.
        /// </summary>
        public float AttackMulValue                             ;       //攻撃力乗算値
        public float SpeedMulValue                              ;       //攻撃速度乗算値
        public float VitalityMulValue                           ;       //HP乗算値
        public float AttackRadiusMulValue                       ;       //攻撃範囲乗算値
        public float SpeedAddValue                              ;       //移動速度加算値
        public float MoveVelocityMulValue                       ;       //移動速度乗算値
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class PositionParameter {            //配置位置構造体
        public int PositionNo                                   ;       //配置位置設定No
        /// <summary>
        /// One PositionNo stands for a whole array of points. GetPositionParameter returns the row,
        /// not a chosen point.
        /// </summary>
        public Vector3[] Position                               ;       //配置位置
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class BarbedObstacleParameter {      //鉄条網情報構造体
        public int BarbedObstacleNo                             ;       //鉄条網No
        public int MaxVitality                                  ;       //最大HP
        public int Damage                                       ;       //ダメージ
        public float DamageInterval                             ;       //ダメージ間隔
    }

    //------------------------------------------------------------------------------
    [Serializable]
    public class ConfusionParameter {           //混乱の罠情報構造体
        public int ConfusionNo                                  ;       //混乱の罠No
        public float EffectTime                                 ;       //効果時間（秒）
        public float ExplosionRange                             ;       //効果範囲
        public float AttackReduction                            ;       //攻撃頻度下降率(100%-攻撃頻度下降で適応される)
    }

    //------------------------------------------------------------------------------
    [Serializable]
    public class MudTrapParameter {             //足止めの罠情報構造体
        public int MudTrapNo                                    ;       //足止めの罠No
        public float EffectTime                                 ;       //効果時間（秒）
    }

    //------------------------------------------------------------------------------
    [Serializable]
    public class DecoyParameter {               //囮兵情報構造体
        public int DecoyNo                                      ;       //囮兵No
        public float MaxVitality                                ;       //最大HP
        public SwipeDecoy.DECOY_TYPE DecoyType                  ;       //囮兵タイプ
        public SwipeDecoy.TARGET_TYPE TargetType                ;       //狙う相手のタイプ
        public float Reduction                                  ;       //ダメージ軽減
        public int EffectCount                                  ;       //効果時間(ＭＡＸ個)、減らすのは攻撃を受けたとき
        public bool isCanAttackTarget                           ;       //攻撃対象にできるか
    }

    //------------------------------------------------------------------------------
    [Serializable]
    public class SPDownParameter {              //SP減少罠情報構造体
        public int SPDownNo                                     ;       //SP減少罠No
        public int Down                                         ;       //SP減少量
        public float ExplosionRange                             ;       //効果範囲
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class SelectTroopsTrapParameter {    //兵種指定罠情報構造体
        public int TrapNo                                       ;       //罠No
        public float EffectTime                                 ;       //効果時間(秒）
        public float ExplosionRange                             ;       //効果範囲
    };

    //------------------------------------------------------------------------------
    [Serializable]
    public class WallParameter {                //壁情報構造体
        public int WallNo                                       ;       //壁No
        public float MaxVitality                                ;       //最大HP
        public SwipeWall.WALL_TYPE WallType                     ;       //壁タイプ
        public bool isForbidPassAttack                          ;       //通過攻撃禁止
        /// <summary>
        /// Unlike the battery and skill rows, no IsEffective helper is defined here for this
        /// EffectParameter array.
        /// </summary>
        public WallEffectParameter[] EffectParameter            ;
    }

    //------------------------------------------------------------------------------
    [Serializable]
    public class WallEffectParameter {          //壁効果個別パラメーター
        public SwipeWall.WALL_EFFECT_TYPE EffectType            ;
        public int TargetNo                                     ;       //対象No
        public float Value1                                     ;       //値１
        public float Value2                                     ;       //値２
        public float Value3                                     ;       //値３
    }

    //------------------------------------------------------------------------------
    // パラメータ
    //------------------------------------------------------------------------------
    public GameData.GeneralParameter[]          GeneralParameters           ;       //武将能力
    /// <summary>
    /// These arrays, together with GeneralParameters, are each searched from the start by the
    /// Get... method for their row type, and the first match wins. If a key appears twice, the
    /// later row can never be returned.
    /// </summary>
    public GameData.GeneralLevelParameter[]     GeneralLevelParameters      ;       //武将レベルアップ能力
    public GameData.SoldierParameter[]          SoldierParameters           ;       //兵種、及びモデル情報
    public GameData.SpecialAttackParameter[]    SpecialAttackParameters     ;       //攻撃力アップ特殊技能
    public GameData.ChargeSkillParameter[]      ChargeSkillParameters       ;       //チャージスキルパラメータ
    public GameData.OffenseSkillParameter[]     OffenseSkillParameters      ;       //攻撃力増加固有能力
    public GameData.DefenseSkillParameter[]     DefenseSkillParameters      ;       //防御力増加条件固有能力
    public GameData.BatteryParameter[]          BatteryParameters           ;       //タワー情報
    public GameData.ObstacleParameter[]         ObstacleParameters          ;       //障害物情報
    public GameData.MarshyParameter[]           MarshyParameters            ;       //沼地情報
    public GameData.PoisonMarshyParameter[]     PoisonMarshyParameters      ;       //毒沼情報
    public GameData.MineParameter[]             MineParameters              ;       //地雷情報
    public GameData.CaptureParameter[]          CaptureParameters           ;       //捕獲罠情報
    public GameData.AmbushParameter[]           AmbushParameters            ;       //伏兵情報
    public GameData.PositionParameter[]         PositionParameters          ;       //伏兵配置位置
    public GameData.BarbedObstacleParameter[]   BarbedObstacleParameters    ;       //鉄条網情報
    public GameData.ConfusionParameter[]        ConfusionParameters         ;       //混乱の罠情報
    public GameData.MudTrapParameter[]          MudTrapParameters           ;       //足止めの罠情報
    public GameData.DecoyParameter[]            DecoyParameters             ;       //囮兵情報
    public GameData.SPDownParameter[]           SPDownParameters            ;       //SP減少の罠情報
    public GameData.SelectTroopsTrapParameter[] SelectTroopsTrapParameters  ;       //兵種指定の罠情報
    public GameData.WallParameter[]             WallParameters              ;       //壁情報

    /// <summary>
    /// Field initializers are only defaults. Unity replaces them with any saved value, so editing a
    /// number here does not change components that already saved one.
    /// </summary>
    public float ElementRevisionGood        = 1.5f;	//属性補正値
    public float ElementRevisionBad         = 0.5f;	//属性補正値
    public float ElementRevisionNormal      = 1.0f;	//属性補正値

    /// <summary>
    /// All three default to 1.0, so the good, bad and normal cases start out equal until data sets
    /// them apart.
    /// </summary>
    public float ComboElementRevisionGood   = 1.0f;	//属性ごとの陣取りゲージ補正値
    public float ComboElementRevisionBad    = 1.0f;	//属性ごとの陣取りゲージ補正値
    public float ComboElementRevisionNormal = 1.0f;	//属性ごとの陣取りゲージ補正値

    //==============================================================================
    // 機能（メソッド）
    //------------------------------------------------------------------------------

    //--------------------------------------------------------------------------------
    private void Start()  {
    }

    //--------------------------------------------------------------------------------
    private void Update() {
    }


    //--------------------------------------------------------------------------------
    public GeneralParameter GetGeneralParameter(int GeneralNo)  {
        // Returns the first row whose GeneralNo matches, or null when none does, so callers must
        // check for null before reading fields. Each call scans from the start, so the cost grows
        // with the size of the table.
        foreach( GeneralParameter par in GeneralParameters ) {
            if ( par.GeneralNo == GeneralNo ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public bool GetGeneralLevelParameter(Share.LEVEL_TYPE levelType, int level, out GeneralLevelParameter o_parameter, bool isManyLevel, int lvTypeSubIndex) {
        //--------------------
        o_parameter = new GeneralLevelParameter();
        // The out value starts as a new object stamped with the requested keys, and in summing
        // mode the matching rows are added into it. If no row has the requested level, it is
        // replaced with null at the end, so a partial sum is never returned.
        o_parameter.LevelType       = levelType;
        o_parameter.Level           = level;
        o_parameter.LvTypeSubIndex  = lvTypeSubIndex;
        //--------------------
		foreach( GeneralLevelParameter par in GeneralLevelParameters ) {
            // isManyLevel chooses between two modes: summing every matching row up to the target
            // level, or returning the single row for that level.
            if( isManyLevel ){
                //--------------------
                if ( par.LevelType == levelType && par.LvTypeSubIndex == lvTypeSubIndex ) 
                {
                    // The additive fields build up from 0 in the new object. Example: rows for
                    // levels 1, 2 and 3 with AttackAdd 2, 3 and 4, and a request for level 2, give
                    // AttackAdd 5 and stop; level 3's row is never read.
                    o_parameter.UsePopulationAdd    +=  par.UsePopulationAdd            ;
                    o_parameter.SortieGaugeAdd      +=  par.SortieGaugeAdd              ;
                    o_parameter.AttackAdd           +=  par.AttackAdd                   ;
                    o_parameter.RangeAttackAdd      +=  par.RangeAttackAdd              ;
                    o_parameter.MaxVitalityAdd      +=  par.MaxVitalityAdd              ;
                    o_parameter.DefenseMaxVitalityAdd   +=  par.DefenseMaxVitalityAdd          ;
                    // SoldierCount and Exp are overwritten, not summed, so they end up holding the
                    // values of the target level's own row.
                    o_parameter.SoldierCount        =   par.SoldierCount                ;
                    o_parameter.Exp                 =   par.Exp                         ;
                    o_parameter.BasePopulationAdd   +=  par.BasePopulationAdd           ;

                    // The return comes after the target row has been added, so the result includes
                    // it. Rows are taken in array order, so a higher level listed before the
                    // target would also be summed.
                    if ( par.Level == level ) {
                        return true;
                    }
                }
            }
            else {
                // Returns the table row itself, not a copy, because GeneralLevelParameter is a
                // class. Writing to the result changes the shared table for every later caller.
                if ( par.LevelType == levelType && par.Level == level && par.LvTypeSubIndex == lvTypeSubIndex) {
                    o_parameter = par;
                    return true;
                }
            }
        }
        // Reached in either mode when no row has the requested level for that type and sub-index.
        o_parameter = null;
        return false;
    }
    //--------------------------------------------------------------------------------
    public SoldierParameter GetSoldierParameter(Share.UNIT_TYPE UnitType, int PlayerNumber, bool isMiddleBoss, Share.SOLDIER_MODEL_TYPE SoldierModelType, int SubIndex )  {
        // All five keys must match, with no fallback to a looser match. A request for a
        // middle-boss variant that has no middle-boss row returns null rather than the ordinary
        // soldier.
        foreach( SoldierParameter par in SoldierParameters ) {
            if ( par.UnitType == UnitType && par.PlayerNumber == PlayerNumber && par.isMiddleBoss == isMiddleBoss && par.ModelType == SoldierModelType && par.SubIndex == SubIndex) {
                return par;
            }
        }

        return null;
    }
    //--------------------------------------------------------------------------------
    public SpecialAttackParameter GetSpecialAttackParameter(int Info)  {
        // The parameter named Info is a number, compared with each row's Info.no. Returns the
        // first match, or null.
        foreach( SpecialAttackParameter par in SpecialAttackParameters ) {
            if ( par.Info.no == Info ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public ChargeSkillParameter GetChargeSkillParameter(int SkillNo ) {
        foreach( ChargeSkillParameter par in ChargeSkillParameters ) {
            if ( par.SkillNo == SkillNo ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public OffenseSkillParameter GetOffenseSkillParameter(int SkillNo, bool isInherit = false)  {
        // Finds the row by Info.SkillNo. With isInherit set and a non-empty effect list, if the
        // row's first effect names a different LeaderSkillNo, that leader's row is returned
        // instead. Example: asking for 105, whose first LeaderSkillNo is 100, returns row 100.
        // Asking for 100, whose LeaderSkillNo is 100, returns row 100 directly.
        foreach( OffenseSkillParameter par in OffenseSkillParameters ) {
            if ( par.Info.SkillNo == SkillNo ) {
                if ( isInherit && par.EffectParameter.Length > 0 && SkillNo != par.EffectParameter[0].LeaderSkillNo ) {
                    // The recursive call passes false, so at most one hop is taken, and a chain of
                    // leaders, or two skills naming each other, cannot recurse further. If the
                    // leader number has no row, the result is null even though the requested row
                    // existed.
                    return GetOffenseSkillParameter(par.EffectParameter[0].LeaderSkillNo, false);
                }
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public DefenseSkillParameter GetDefenseSkillParameter(int Info, bool isInherit = false)  {
        // Same lookup and one-hop leader switch as GetOffenseSkillParameter, applied to
        // DefenseSkillParameters.
        foreach( DefenseSkillParameter par in DefenseSkillParameters ) {
            if ( par.Info.SkillNo == Info ) {
                if ( isInherit && par.EffectParameter.Length > 0 && Info != par.EffectParameter[0].LeaderSkillNo ) {
                    return GetDefenseSkillParameter(par.EffectParameter[0].LeaderSkillNo, false);
                }
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public BatteryParameter GetBatteryParameter(int Battery)  {
        // The scan compares BatteryNo, not array positions, so rows can be listed in any order and
        // the numbering may have gaps. The same holds for every keyed getter below.
        foreach( BatteryParameter par in BatteryParameters ) {
            if ( par.BatteryNo == Battery ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public ObstacleParameter GetObstacleParameter(int Obstacle)  {
        foreach( ObstacleParameter par in ObstacleParameters ) {
            if ( par.ObstacleNo == Obstacle ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public MarshyParameter GetMarshyParameter(int Marshy)  {
        foreach( MarshyParameter par in MarshyParameters ) {
            if ( par.MarshyNo == Marshy ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public PoisonMarshyParameter GetPoisonMarshyParameter(int PoisonMarshy)  {
        foreach( PoisonMarshyParameter par in PoisonMarshyParameters ) {
            if ( par.PoisonMarshyNo == PoisonMarshy ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public MineParameter GetMineParameter(int Mine)  {
        foreach( MineParameter par in MineParameters ) {
            if ( par.MineNo == Mine ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public CaptureParameter GetCaptureParameter(int Capture)  {
        foreach( CaptureParameter par in CaptureParameters ) {
            if ( par.CaptureNo == Capture ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public AmbushParameter GetAmbushParameter(int Ambush)  {
        // Returns the ambush row only; its GeneralNo and PositionNo are not resolved here.
        foreach( AmbushParameter par in AmbushParameters ) {
            if ( par.AmbushNo == Ambush ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public PositionParameter GetPositionParameter(int PositionNo)  {
        // Returns the whole set of points for PositionNo; choosing one of them is left to the
        // caller.
        foreach( PositionParameter par in PositionParameters ) {
            if ( par.PositionNo == PositionNo ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public BarbedObstacleParameter GetBarbedObstacleParameter(int BarbedObstacleNo)  {
        foreach( BarbedObstacleParameter par in BarbedObstacleParameters ) {
            if ( par.BarbedObstacleNo == BarbedObstacleNo ) {
                return par;
            }
        }
        return null;
    }
    //--------------------------------------------------------------------------------
    public ConfusionParameter GetConfusionParameter(int ConfusionNo)  {
        foreach( ConfusionParameter par in ConfusionParameters ) {
            if ( par.ConfusionNo == ConfusionNo ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public MudTrapParameter GetMudTrapParameter(int MudTrapNo)  {
        foreach( MudTrapParameter par in MudTrapParameters ) {
            if ( par.MudTrapNo == MudTrapNo ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public DecoyParameter GetDecoyParameter(int DecoyNo)  {
        // Returns null when no DecoyNo matches, like every getter here.
        foreach( DecoyParameter par in DecoyParameters ) {
            if ( par.DecoyNo == DecoyNo ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public SPDownParameter GetSPDownParameter(int SPDownNo)  {
        foreach( SPDownParameter par in SPDownParameters ) {
            if ( par.SPDownNo == SPDownNo ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public SelectTroopsTrapParameter GetSelectTroopsTrapParameter(int TrapNo)  {
        foreach( SelectTroopsTrapParameter par in SelectTroopsTrapParameters ) {
            if ( par.TrapNo == TrapNo ) {
                return par;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    public WallParameter GetWallParameter(int WallNo)  {
        // Like every getter here, this returns the shared row object itself. A change made through
        // the result is seen by every later lookup.
        foreach( WallParameter par in WallParameters ) {
            if ( par.WallNo == WallNo ) {
                return par;
            }
        }
        return null;
    }
}
