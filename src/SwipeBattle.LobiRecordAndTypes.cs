/*
 * Sets up the battle's data shapes and three routines that run around a battle. The nested structs
 * and enums hold per-general, skill, effect and weapon data, plus the battle state machine values
 * used by the rest of the class. CreatePreInstance collects the 2D unit models a stage will need
 * and loads them in one batch. lobi_record_start runs after a battle: it stops recording and
 * builds a JSON-style meta tag string from the mode, result and party. It then may offer to post
 * or play recorded videos, and finally hands control back to the city scene. The two
 * IsSpecialAttackTargetUnit overloads answer whether any lock-on unit matches a special attack
 * effect's conditions.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Kayac.Lobi.SDK;

public partial class SwipeBattle : MonoBehaviour {
#region	STRUCT

    // =============================================================================
    // スキルエフェクトタイマーデータ構造体
    // =============================================================================
    partial struct SPSkillEffectTimeData {
        public float seconds;
        public float timeRange;
    }

    // =============================================================================
    // 被登録エフェクトリスト構造体
    // =============================================================================
    partial struct HitEffectList {
        public Vector3 position;
        public float seconds;
        public int count;
    };

    // =============================================================================
    // 防御スキル効果構造体
    // =============================================================================
    public partial struct DefenseSkillEffect {
        public GameData.DEFENSE_SKILL_TARGET            Target;                 // 対象
        public GameData.DEFENSE_SKILL_EFFECT_TYPE       EffectType;             // 効果タイプ
        public float                                    Value;                  // 効果値
        public float                                    ChangeValueBase;        // 状態変化での効果値
        public float                                    ChangeValuePerAtk;      // 状態変化での攻撃力に応じた効果値
    };

    // =============================================================================
    // 防御スキル被撃効果構造体
    // =============================================================================
    public partial struct PassiveSkillEffect {
        public int                                      SkillNo;                // パッシブスキルNo
        public GameData.OFFENSE_SKILL_TARGET            Target;                 // 対象
        public float                                    BreakPer;               // 自身の隙ゲージ上昇値
        public GameData.OFFENSE_SKILL_EFFECT_TYPE       EffectType;             // 効果タイプ
        public float                                    ChangeValueBase;        // 状態変化での効果値
        public float                                    ChangeValuePerAtk;      // 状態変化での攻撃力に応じた効果値
        public float                                    Value;                  // 効果値
    };

    // 表示するスキルのデータ構造体
    public partial struct SkillStatusIconData {
        public Share.SKILL_STATUS_ICON_TYPE     status;     // スキルエフェクト状態
        public float                            time;       // 表示時間
    };

    // =============================================================================
    // プレイヤー武将データ構造体
    // =============================================================================
    public partial struct PlayerGeneralData {
        public int                              RangeType;          // 射程タイプ (GameData.General.RangeTypeの値と対応)
        public GameData.GeneralParameter        General;            // UnitParameterData内の武将データ
        public GameData.GeneralLevelParameter   GeneralLevel;       // UnitParameterData内の武将レベルデータ
        public GameData.SoldierParameter        Soldier;            // UnitParameterData内の兵士データ
        public GameData.ChargeSkillParameter    chargeSkill;        // 必殺スキルデータ
        public GameData.OffenseSkillParameter   OffenseSkill;       // 攻撃スキルデータ
        public GameData.DefenseSkillParameter   DefenseSkill;       // 防御スキルデータ
        public GameData.SpecialAttackParameter  SpecialAttack;      // 必殺技データ
        public int                              order;              // 出陣順番
        public ItemData.WeaponParam             enchantWeaponParam; // 武将が装備している強化武器
        public WeaponCalcedParameter            calbedWeaponPram;   // 強化した武器のパラメータを計算したもの

        /// <summary>
        /// Arrays are reference types, so copying a PlayerGeneralData value copies only the array
        /// references and both copies share the same GameObject arrays.
        /// </summary>
        public GameObject[]                     chargeSkillList;    // 必殺スキルエフェクトリスト
        public GameObject[]                     strikeEffectList;   // 必殺スキル攻撃GO配列
        
        public Share.TroopsData                 i_troopsData;       // 参加武将データS
        public Share.HelperTroopsData           i_helperData;       // 助っ人武将データ
    };

    // =============================================================================
    // 強化武器の計算済みパラメータ
    // =============================================================================
    public partial struct  WeaponCalcedParameter {
        public float                                                power;              // 個体差考慮後の基礎攻撃力
        public float                                                ac;                 // 有効攻撃
        public float                                                am;                 // 軍備

        public float                                                pa;                 // 先陣攻撃力アップ
        public float                                                sa;                 // 殿攻撃力アップ

        public float                                                maxhp;              // 体力

        public int                                                  cost;               // コスト
        public int                                                  armament;           // 軍備コスト
        public int                                                  efficaciousNum;     // 有効化数

        public float                                                gagePowerD;          // 攻撃のゲージ上昇
        public float                                                gagePowerS;          // 必殺のゲージ上昇
        public float                                                gageSpeed;          // ゲージ上昇速度

        // 対応属性のフィールドパワー
        public ItemData.EfficaciousParameter    elem;
        public int                              elemRank; // 対応属性

        // 和属性考慮ままのフィールドパワー
        public float pow;

        public float                            elemPow; // 属性値による増分
        public float                            ewPow;   // 強化兵器による増分

        public float            milvMul;        // ミルフィーパワー倍率
        public float            milhMul;        // ミルフィーHP倍率

        public float            charge;     // 必殺ゲージ1秒あたり上昇

        /// <summary>
        /// As with the lists below, copying this struct copies only the references, so every copy
        /// reads and writes the same element array and lists.
        /// </summary>
        public WeaponElementParameter[] elements;

        public float            attack;     // 攻撃ゲージ上昇１回数あたり上昇
        public float            weaponPow;  // 強化兵器によって倍率で増加

        public float            weaponHp;
        public float            weaponMilH;

        public List<SwipeTeam.EfficaciousPower> EfficaciousPowerList;

        public List<AttackEffect>   refAttackEffects;       // 参照
    };
#endregion



    // バトルタイプ
    public enum BATTLE_TYPE {
        /// <summary>
        /// Only TEAM gets its own value (1); DRAGON is 0.
        /// </summary>
        DRAGON = 0,     // ドラゴンモード
        TEAM,           // チームモード
        /// <summary>
        /// BOSS is an alias with the same value as DRAGON, so at runtime the two cannot be told
        /// apart and a switch cannot have separate cases for both.
        /// </summary>
        BOSS = DRAGON,  // ボスモード
    }

    // =============================================================================
    // スワイプバトルステータス列挙
    // =============================================================================
    public enum GameStat {
        /// <summary>
        /// Values are implicit and sequential from 0, so inserting a member anywhere shifts every
        /// later number, including Pause, WaitLoading and BattleWait placed after End.
        /// </summary>
        None = 0,               //＊ ダミーステータス
        Start,                  // バトル開始登録
        StartProduction,        // バトル開始演出
        Battle,                 //＊ バトル中
        WaitCallBack,           //＊ アクションバック待ち
        SpecialAttack,          // 必殺技演出中
        TroopsCutIn,            // 出陣カットイン
        Win,                    // 勝ち確定(タワー攻略)
        Lose,                   // 負け確定
        WinSeq,                 // 勝ち演出中
        LoseSeq,                // 負け演出中
        Escape,                 // 逃げた
        WaitForEscape,          // 逃げる演出終了待機
        TimeOver,               // 時間切れ
        GameOver,               // ゲームオーバー決定
        GameOverShowed,         // ゲームオーバー演出後の処理待ち
        ClearTimeBonusCheck,    // クリアタイムボーナスの結果取得
        ClearTimeBonus,         // クリアタイムボーナス報酬での結果表示
        LostPopulationBonusCheck,   // 兵数減少ボーナスの結果取得
        LostPopulationBonus,        // 兵数減少ボーナス報酬での結果表示
        AllStageClearBonusCheck,    // 全クエストクリアボーナスの結果取得
        AllStageClearBonus,         // 全クエストクリアボーナス報酬での結果表示
        OpenTechnicalQuestCheck,        // 技巧クエスト開放報酬の結果取得
        OpenTechnicalQuest,             // 技巧クエスト開放報酬での結果表示
        QuestClear,             // クエスト成功
        FriendPoint,            // 友情ポイント獲得アニメーション
        PreviewResult,          //ドライブレベルアップ処理のための暫定的な結果表示
        TutorialExplain,        // チュートリアル用の説明表示
        End,                    // バトル終了

        /// <summary>
        /// These three come after End numerically, so any comparison such as "state &gt;= End"
        /// would also include them.
        /// </summary>
        Pause,                  //レックス演習用のポーズ
        WaitLoading,            //ロードシーンに切り替わっている最中
        BattleWait,             //バトル開始待ち
    };

    // =============================================================================
    // ヒットエフェクト種別列挙
    // =============================================================================
    public enum HitEffectType {
        Hit01,
        Hit02,
        Hit03,
    };

    // =============================================================================
    // カメラ移動フェーズ列挙
    // =============================================================================
    private enum AUTO_CAMERA_PHASE { 
        NONE = 0, 
        STANDBY,    // 特殊移動前
        MOVE,       // カメラ移動中
    }

    // =============================================================================
    // 破棄する演出のエフェクトリストの構造体
    // =============================================================================
    private struct  DestroyEffectStruct {
        public    float     timeDestroy;        // 
        public    GameObject      effect;   // エフェクト
    }

    // ----------------------------------------------------------------------------
    // プリインスタンス生成
    // ----------------------------------------------------------------------------
    private IEnumerator CreatePreInstance()
    {
        // Collects distinct resource paths; Contains checks keep each model once, so several
        // spawns of the same unit cause a single load request.
        List<string> list = new List<string>();

        // When pre-instancing is off, the list stays empty and the final load is skipped, so the
        // coroutine finishes immediately.
        if (isUsePreInstancedObject)
        {
            // スポーン兵士
            WaveManager[] waves = m_WaveManagers;
            for (int i = 0; i < waves.Length; ++i)
            {
                var pWaveManager = waves[i];
                for (int j = 0; j < pWaveManager.WaveParameters.Length; ++j)
                {
                    // Wave numbers passed to GetSpawnPointList are 1-based, hence j + 1 for the
                    // 0-based WaveParameters index.
                    var pSpawnPointList = pWaveManager.GetSpawnPointList(j + 1);
                    foreach (var pSpawnPoint in pSpawnPointList)
                    {
                        var spawnParam = pSpawnPoint.SpawnParameters;
                        for (int k = 0; k < spawnParam.Length; ++k)
                        {
                            var param = spawnParam[k];
                            // Soldiers and middle bosses share one path: both look up their
                            // soldier model at level 1, with isMiddleBoss telling the table which
                            // variant to return.
                            if ((int)param.UnitType == (int)SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER || param.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS)
                            {
                                bool isMiddleBoss = false;

                                if (param.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS)
                                {
                                    isMiddleBoss = true;
                                }

                                var genParam = GameDataTable.GetGeneralParameter(param.ParameterNo);

                                GameData.SoldierParameter soldierParam = GameDataTable.GetSoldierParameter(genParam.UnitType, 1, isMiddleBoss, (Share.SOLDIER_MODEL_TYPE)genParam.ModelType, genParam.SoldierParamSubIndex);

                                string modelPath = "Models/2D/" + soldierParam.GetModelName(genParam.ElementType);

                                if (!list.Contains(modelPath))
                                {
                                    list.Add(modelPath);
                                }
                            }
                            else if (param.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.AMBUSH)
                            {
                                GameData.AmbushParameter ambushParam = GameDataTable.GetAmbushParameter(param.ParameterNo);

                                var generalNo = ambushParam.GeneralNo;
                                // An ambush parameter with GeneralNo 0 falls back to the spawn
                                // entry's GroupNo as the general number, so the model still
                                // resolves from a general record.
                                if (generalNo == 0)
                                {
                                    generalNo = param.GroupNo;
                                }

                                var genParam = GameDataTable.GetGeneralParameter(generalNo);

                                // Ambush units always request the non-middle-boss soldier model at
                                // level 1, whatever the spawn entry's unit type.
                                GameData.SoldierParameter soldierParam = GameDataTable.GetSoldierParameter(genParam.UnitType, 1, false, (Share.SOLDIER_MODEL_TYPE)genParam.ModelType, genParam.SoldierParamSubIndex);

                                string modelPath = "Models/2D/" + soldierParam.GetModelName(genParam.ElementType);

                                if (!list.Contains(modelPath))
                                {
                                    list.Add(modelPath);
                                }
                            }
                        }
                    }
                }
            }

            // 必殺技ボタン
            var buttonParams = ButtonParameters;
            for (int i = 0; i < buttonParams.Length; ++i)
            {
                var btnParam = buttonParams[i];
                // Button generals are null-checked and skipped when missing, unlike spawn
                // generals; their soldier model is looked up at level 0.
                var genParam = GameDataTable.GetGeneralParameter(btnParam.GeneralNo);
                if (genParam != null)
                {
                    GameData.SoldierParameter soldierParam = GameDataTable.GetSoldierParameter(genParam.UnitType, 0, false, (Share.SOLDIER_MODEL_TYPE)genParam.ModelType, genParam.SoldierParamSubIndex);

                    string modelPath = "Models/2D/" + soldierParam.GetModelName(genParam.ElementType);

                    if (!list.Contains(modelPath))
                    {
                        list.Add(modelPath);
                    }
                }

            }

            // This fixed model is always added when pre-instancing is on, even if no wave or
            // button references it.
            if (!list.Contains("Models/2D/0201_Knight_Mu")) // とーやす出撃エフェクト用モデル
            {
                list.Add("Models/2D/0201_Knight_Mu");
            }
        }

        if (list.Count > 0)
        {
            // All paths are handed to the asset bundle loader in a single call, and this coroutine
            // waits until that loader coroutine completes.
            yield return TelretiaAssetBundle.Instance.StartCoroutine(TelretiaAssetBundle.Instance.LoadAsset(list.ToArray(), "2D", null, null, false, true));
        }
    }

    IEnumerator	lobi_record_start( float recordWait )
    {
        // 上が開いていたら閉じる
        SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(true);
        // isExitGuide and the two menu flags are reset first, since the battle may end while a
        // menu or loupe view is open.
        isExitGuide	= true;

        // バトル中にメニュー開いてる可能性もある
        inMenu		= false;
        inLoupe		= false;
        // 録画終了
        SingletonMonoBehaviour<TelretiaStayProc>.Instance.StopLobiRecording();

        // A positive recordWait delays everything after the recording stop; zero or a negative
        // value continues at once.
        if( 0 < recordWait ) { yield return new WaitForSeconds( recordWait ); }

        // metaTag is built by hand as a JSON object string. gameMode becomes the video title and
        // Kstr keeps the "stage" pair for reuse in the play guidance later.
        string	gameMode = string.Empty, 
            Kstr	= string.Empty, 
                metaTag		= "{";

        // 開発モードでなければメタタグを作成
        if( !StayProc.IsDevelopmentMode() && 
            !StayProc.IsDevelopmentMenu() )
        {
            // The meta tag content is chosen by mode, in this order: PvP, then raid, then
            // everything else is treated as a story quest.
            if( IsPvP() )
            {
                gameMode	= "対戦";
                Kstr		= "\"mode\" : \"対戦\"";
                metaTag		+= Kstr;
                if( isSuccess )
                {
                    SwipeKing	k = GetKing();
                    // The "king" tag is added only on a win where GetKing returns a unit that has
                    // never been damaged.
                    if( k != null && !k.IsDamaged )
                    {
                        metaTag	+= ",\"king\" : \"ノーダメ\"";
                    }
                }
            }
            else if( IsRaid() )
            {
                // RAID
                var	raidData	= ShareRaid.Instance.GetRaidInfo();
                metaTag			+= "\"mode\" : \"レイド\"";
                // Every name written into the tag has both ASCII and full-width spaces turned into
                // underscores, so each tag value is a single token.
                metaTag			+= ",\"quest\" : \"" + raidData.Name.Replace(" ", "_").Replace("　", "_") + "\"";

                // In raids the raid name serves as the quest, the stage and the video title.
                gameMode		= raidData.Name;
                Kstr			= "\"stage\" : \"" + gameMode.Replace(" ", "_").Replace("　", "_") + "\"";
                metaTag			+= "," + Kstr;

                if(raidData.RaidMode == Share.RAID_MODE.NORMAL)
                {
                    if( isSuccess )
                    {
                        // 経過時間
                        int	time		= (int)(TimeLimit * 1000.0) - (int)(remainTime * 1000.0) + mPauseTime;
                        time			/= 1000;	// 秒単位
                        string	ClearTimeStr = string.Empty;
                        // Picks the first TIME_RECORD entry, in array order, that is at least the
                        // elapsed seconds. If none qualifies, ClearTimeStr stays empty and no time
                        // tag is written.
                        for (int i = 0; i < CommonData.TIME_RECORD.Length; i++)
                        {
                            if (CommonData.TIME_RECORD[i] >= time)
                            {
                                ClearTimeStr	= "討伐タイム" + CommonData.TIME_RECORD[i] + "秒以内";
                                break;
                            }
                        }
                        if( !string.IsNullOrEmpty( ClearTimeStr ) )
                        {
                            metaTag		+= ",\"time\" : \"" + ClearTimeStr + "\"";
                        }
                    }
                }
                else
                {
                    string	DamageStr	= string.Empty;

                    for (int i = 0; i < CommonData.DAMAGE_RECORD.Length; i++)
                    {
                        // totalDamage is divided by 10000 before comparing, so DAMAGE_RECORD
                        // entries are counted in units of 10,000. The first entry, in array order,
                        // that the damage reaches is used.
                        if ( CommonData.DAMAGE_RECORD[i] <= (int)(m_BattleEndParam.totalDamage / 10000) )
                        {
                            // Splits an entry into the 億 part (entry / 10000) and the 万 part
                            // (remainder). Example: 25000 gives 2 and 5000, producing
                            // "最高ダメージ2億5000万pt超え". A zero part is left out.
                            int	oku		= CommonData.DAMAGE_RECORD[i]/ 10000;
                            int	man		= CommonData.DAMAGE_RECORD[i] % 10000;

                            DamageStr	= "最高ダメージ";

                            if (oku > 0) DamageStr += oku + "億";
                            if (man > 0) DamageStr += man + "万";

                            DamageStr	+= "pt超え" ;
                            break;
                        }
                    }
                    if( !string.IsNullOrEmpty( DamageStr ) )
                    {
                        metaTag		+= ",\"damage\" : \"" + DamageStr + "\"";
                    }
                }

                // The raid's event tags come from the boss guardian number and a flag for level
                // above 1. They are a semicolon-separated string; empty pieces are dropped by
                // RemoveEmptyEntries.
                string	eventMetaTags	= QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, (ShareRaid.Instance.GetRaidInfo().Level > 1)).MetaTags;
                if( !string.IsNullOrEmpty( eventMetaTags ) )
                {
                    string[]	tags	= eventMetaTags.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    metaTag				+= ",\"tags\" : [";
                    // Writes a JSON array of quoted tags, with a comma before every element except
                    // the first.
                    for( int i = 0 ; i < tags.Length ; i++ )
                    {
                        if( i != 0 )
                        {
                            metaTag		+= ",";
                        }
                        metaTag		+= "\"" + tags[i].Replace(" ", "_").Replace("　", "_") + "\"";
                    }
                    metaTag	+= "]";
                }
            }
            else
            {
                // ストーリー
                //	Kメタタグロビに送信
                metaTag		+= "\"quest\" : \"" + ShareQuestDB.Instance.GetQuestInfoByStageNo(GameDataHolder.Instance.StageNo).Name.Replace(" ", "_").Replace("　", "_") + "\"";

                			gameMode	= ShareQuestDB.Instance.GetStageInfoByNo(GameDataHolder.Instance.StageNo).StageName;

                Kstr			= "\"stage\" : \"" + gameMode.Replace(" ", "_").Replace("　", "_") + "\"";
                metaTag			+= "," + Kstr;
                if( isSuccess )
                {
                    // The "continue" tag needs a win with m_comboCount at 0 and a stage name
                    // containing "極級".
                    if(m_comboCount == 0 && (!IsRaid()) && gameMode.IndexOf("極級") != -1 )
                    {	// ノーコン
                        metaTag	+= ",\"continue\" : \"極級_ノーコン\"";
                    }

                    // 消費兵力の算出 50000	25000	15000	
                    long	soul	= (((long)this.SumSatisfaction / 50000)+1) * 5;
                    if( 15 >= soul )
                    {
                        metaTag	+= ",\"used\" : \"消費兵力" + soul.ToString() + "万人以下クリア\"";
                    }

                    // Same elapsed-seconds and TIME_RECORD lookup as in raids, but with the story
                    // wording for the time tag.
                    int	time	= (int)(TimeLimit * 1000.0)-(int)(remainTime*1000.0) + mPauseTime;
                    time		/= 1000;	// 秒単位
                    string	ClearTimeStr	= string.Empty;
                    for( int i = 0 ; i < CommonData.TIME_RECORD.Length ; i++ )
                    {
                        if( CommonData.TIME_RECORD[i] >= time )
                        {
                            ClearTimeStr = CommonData.TIME_RECORD[i] + "秒以内クリア";
                            break;
                        }
                    }
                    if( !string.IsNullOrEmpty( ClearTimeStr ) )
                    {
                        metaTag		+= ",\"time\" : \"" + ClearTimeStr + "\"";
                    }
                }

                // クエストのイベントメタタグを得る
                string	eventMetaTags	= ShareQuestDB.Instance.GetStageInfoByNo(GameDataHolder.Instance.StageNo).MetaTag;
                if( !string.IsNullOrEmpty( eventMetaTags ) )
                {
                    string[]	tags	= eventMetaTags.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    metaTag				+= ",\"tags\" : [";
                    for( int i = 0 ; i < tags.Length ; i++ )
                    {
                        if( i != 0 )
                        {
                            metaTag		+= ",";
                        }
                        metaTag		+= "\"" + tags[i].Replace(" ", "_").Replace("　", "_") + "\"";
                    }
                    metaTag	+= "]";
                }
            }
            if( bossNameList.Count > 0 )
            {
                // One boss gives a plain string value; two or more give an array. An empty
                // bossNameList adds no boss key.
                if( bossNameList.Count > 1 )
                {
                    metaTag		+= ",\"boss\" : [";
                    for( int i = 0 ; i < bossNameList.Count ; i++ )
                    {
                        if( i != 0 )
                        {
                            metaTag		+= ",";
                        }
                        metaTag	+= "\"" + bossNameList[i].Replace(" ", "_").Replace("　", "_") + "\"";
                    }
                    metaTag		+= "]";
                }
                else
                {
                    metaTag		+= ",\"boss\" : \"" + bossNameList[0].Replace(" ", "_").Replace("　", "_") + "\"";
                }
            }

            // 出陣メンバー
            metaTag		+= ",\"party\" : [";
            // The loop stops before the last PlayerGeneralDataList entry. That slot is handled
            // below and only for story quests with a helper present.
            for (int i = 0; i < PlayerGeneralDataList.Count - 1; ++i)
            {
                // Entries whose General is null are skipped. The comma is decided by index, not by
                // how many names were already written.
                if(PlayerGeneralDataList[i].General != null)
                {
                    if(i != 0)
                    {
                        metaTag	+= ",";
                    }
                    metaTag	+= "\"" + PlayerGeneralDataList[i].General.GeneralName.Replace(" ", "_").Replace("　", "_") + "\"";
                }
            }
            // Indexing Count-1 requires PlayerGeneralDataList to be non-empty here. The helper's
            // name comes from a general lookup by its troops number, not from the entry's General
            // field.
            if( !IsPvP() && !IsRaid() 
                && PlayerGeneralDataList[PlayerGeneralDataList.Count-1].i_helperData != null )
            {
                GameData.GeneralParameter	gen_param	= GameDataTable.GetGeneralParameter( PlayerGeneralDataList[PlayerGeneralDataList.Count-1].i_troopsData.TroopsNo ) ;
                if( gen_param != null )
                {
                    metaTag		+= ",\"" + gen_param.GeneralName.Replace(" ", "_").Replace("　", "_")  + "\"";
                }
            }
            metaTag		+= "]";

            metaTag	+= "}";
        }

        // Posting is considered only when both recording options are on, the stay process still
        // has recording enabled, and neither development flag is set.
        bool	isOnlyRecording	= ( OptionData.IsLobiRecEnabled() 
                && OptionData.IsLobiRecordingEnabled() 
                && SingletonMonoBehaviour<TelretiaStayProc>.Instance.isRecEnabled
                && !StayProc.IsDevelopmentMode()
                && !StayProc.IsDevelopmentMenu() )	;	// 録画機能のみを使うか？

        // High-difficulty quests and multi-player PvP never reach the post step, whatever the
        // options say.
        if ((IsHighDifficulty || (IsPvP() && scoreData.battleType == ScoreData.BATTLE_TYPE.MULTI)))
        {	// 送信エラーが出たので、極級クエスト及び、複数対戦だったら録画しないように！
            isOnlyRecording = false ;
        }

        bool	movie_post	= false ;
        // If recording was stopped partway, the user gets a notice instead of the post prompt.
        // Back and input are disabled, and the coroutine spins until the dialog callback clears
        // movie_post.
        if( isOnlyRecording && StayProc.lobiRecordingStopped )
        {	// 中断時の通知
            movie_post	 	= true ;

            isOnlyRecording	= false ;
            GUI_TownB_AlertBasic	ab				= Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC ;
            GUI_TownB_AlertWindowEx	ab_win			= Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance ;
            ab_win.isActiveBackButton	= false;
            ab_win.enableInput	= false;
            ab.show( "撮影が中断されました", 
                    "バトルを中断したため\n動画の撮影が中断されました。\n今回のプレイ内容は撮影できませんでした。", 
                    () =>{ movie_post = false ; }
            );
            while( movie_post )
            {
                yield return null ;
            }
        }

        if( isOnlyRecording )
        {	// ロビ動画のポスト
            GUI_TownB_AlertConfirmBasicV	lc_c			= Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmMini ;
            bool response = false;
            // The coroutine waits for the confirm dialog's callback through response. Callbacks
            // for upload success, upload error and dismissal are registered by GameObject name
            // only when the user accepts and a movie exists; after that the post view opens with
            // the built meta tag.
            lc_c.postPlayMovie( ( b ) => {		// ポスト終了のコールバック
                if( b )
                {	// ポスト準備呼び出し（録画ポブシノウキを使わない場合はRex本体は不要）
                    if( LobiRecBridge.HasMovie() )
                    {
                        LobiRecBridge.RegisterMovieUploadedNotification( name, "LobiRecMovieUpCB" ) ;
                        LobiRecBridge.RegisterDismissingPostVideoViewNotification(this.gameObject.name, "DismissingPostCallback");
                        LobiRecBridge.RegisterMovieUploadedErrorNotification( name, "LobiRecMovieErrCB" ) ;
                        // isExitGuide is cleared only when the post view is actually presented.
                        isExitGuide	= false ;
                        // Telretia 1.4.5対応
                        LobiRecBridge.PresentLobiPost(gameMode, string.Empty, 0, string.Empty, metaTag);
                    }
                }
                response = true;
            } );
            while( ! response )
            {
                yield return null ;
            }

            // Short pause after the post prompt closes, before recording is disabled and the
            // guidance step runs.
            yield return new WaitForSeconds( 0.5f ) ;
        }

        // Recording is turned off for the stay process on every path, whether or not anything was
        // posted.
        SingletonMonoBehaviour<TelretiaStayProc>.Instance.isRecEnabled	= false;

        string          link_key;
        bool            is_first_play   = true;

        // One save key holds the date of the last raid guidance. It is shared by the read below
        // and the write in the guidance block.
        link_key    = "RaidDate";

        if ( IsRaid())
        {
            var raidInfo = ShareRaid.Instance.GetRaidInfo();

            // 最初のプレイの場合、案内を出さないで敵チュートリアルに持ち込む処理判定
            if( raidInfo.IsPlayed )
            {
                is_first_play   = false;
            }


            // レイド敵チュートリアル済みの場合、チュートリアル表示を行わない処理判定
            if( raidInfo.RaidMode == Share.RAID_MODE.RAID )
            {
                if( SELDANOR.Save.chkKV( link_key ) )
                {
                    string  tmpDate     = SELDANOR.Save.getKV( link_key );
                    string  nowDate     = Share.ShareTime.Now.ToShortDateString();

                    if( tmpDate == nowDate    )
                    {
                        is_first_play   = false;
                    }
                }
            }
        }

        bool is_playable_movie = true;

        // Only story stages can opt out; their NoRecording flag blocks the play guidance. Raids
        // and PvP stay playable.
        if (!this.IsRaid() && !this.IsPvP())
        {
            var stage = ShareQuestDB.Instance.GetStageInfoByNo(GameDataHolder.Instance.StageNo);
            if (stage != null)
            {
                is_playable_movie = !stage.NoRecording;
            }
        }

        // The "watch videos" guidance appears only after a loss, outside development mode, on a
        // playable stage, with the option on, and on a first play by the rules above.
        if( is_first_play && OptionData.IsLobiGuidanceEnabled() && !StayProc.IsDevelopmentMode() && !StayProc.IsDevelopmentMenu() && is_playable_movie && !isSuccess)
        {
            GUI_TownB_AlertConfirmBasicV	lc_c			= Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmMini ;
            bool response = false;

            // 再リスタートのみお知らせ案内に入る！
            if ( IsRaid())
            {
                var raidInfo = ShareRaid.Instance.GetRaidInfo();
                if( raidInfo.RaidMode == Share.RAID_MODE.RAID )
                {
                    // Saving today's date before the dialog opens means later raid attempts the
                    // same day skip the guidance, even if the user declines it.
                    SELDANOR.Save.setKV( link_key, Share.ShareTime.Now.ToShortDateString()   );
                }
            }

            lc_c.showPlayMovies( (b) => { 
                if( b )
                {
                    // For playback the meta tag is cut down to just the stage pair held in Kstr.
                    // In PvP Kstr holds the mode pair instead, and in development mode it is
                    // empty.
                    metaTag	= "{" + Kstr + "}";
                    LobiRecBridge.PresentLobiPlay(string.Empty, string.Empty, false, metaTag);
                }
                response = true;
            } );

            while ( ! response )
            {
                yield return null;
            }
        }

        // Outside development mode the story-win and wipeout flags are reset and tactics power-up
        // is turned off. The city scene load then starts, and the battle moves to WaitLoading so
        // its state machine waits during the switch.
        if (StayProc != null && !StayProc.IsDevelopmentMode())
        {
            GameDataHolder.Instance.isWinFromStoryQuest = false;
            GameDataHolder.Instance.isQuestWipeout = false;
            this.SetEnableTacticsPowerUp(false);
            StayProc.ChangeScene(TelretiaStayProc.SceneType.City, 0, null);
            this.GameSet(GameStat.WaitLoading);
        }
    }

    // ----------------------------------------------------------------------------
    // 必殺スキル効果演出で対象となるUnitの条件(AND)の確認
    // ----------------------------------------------------------------------------
    private bool IsSpecialAttackTargetUnit( int rangType ,GameData.SpecialAttackEffectParameter param )
    {

        // True when at least one lock-on unit passes the unit's own check for this range type and
        // effect parameter.
        return GetLockUnits( x => x.IsSpecialAttackTargetUnit( rangType , param  ) ).Length > 0;
    }

    
    private bool IsSpecialAttackTargetUnit( int rangType ,GameData.SpecialAttackEffectParameter param ,TroopsSlot slot , MAP_PARTS pos)
    {

        // Same check, narrowed to units whose GroupNo equals the given troops slot.
        var units = GetLockUnits( x => x.IsSpecialAttackTargetUnit( rangType, param ) && x.GroupNo == slot );

        return units.Length > 0;
    }
}
