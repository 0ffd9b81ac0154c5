/*
 * A gate that can only be damaged while it is the active rampart and no other attackable enemy
 * unit is left in its rampart group. Its HP is shown on the shared boss gauge, and a hit taken at
 * full HP spawns its group's ambush units. InitDefenseSkill builds station entries from the
 * defense skill, spawns one-member defender teams at its SoldierPoint children and applies rampart
 * buffs. Once the battle starts, DefenseSkillUpdate sums each entry's power on its own timer and
 * deals that total to enemy soldiers inside the defense line. Crash plays the break effects,
 * disables the gate and vanishes every defender.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>バトルキャラ城壁</summary>
public partial class SwipeRampart : SwipeCharBase
{
    private const int DefenceRangeNum = 5;

    /// <summary>モデルのPrefabファイルへのパス。相対パスでResource以下</summary>
    public const string PrefabPath = "GamePrefab/BG_PvP_Gate_0002_01_Obj";
    public const string PrefabPath_Team = "GamePrefab/BG_PvP_Gate_0001_01_Obj";

    public int DefenseSkillID;

    public GameObject DestroyObstacleModel;
    public GameObject RampartHPGaugeModel;
    public GameObject WallCrashModel;
    public GameObject m_originalBattleUnitBase;     // 門ごとに複製して置く土台のPrefab(StageManager)

    /// <summary>
    /// Depth of the defended band in front of the gate along z from its position; it also sets the
    /// defenders' fight line.
    /// </summary>
    public float mDefenseLine = 10f;

    /// <summary>
    /// Instantiated in ChildAwake, parked far above the field and moved onto the gate in Crash.
    /// </summary>
    private GameObject mRampartHPGaugeObject = null;
    public SwipeBattle.BATTLE_TYPE mBattleType;

    /// <summary>
    /// Station entries in the order StationUnit added them; InitDefenseSkill maps soldier points
    /// onto these indices, and as structs they must be written back after edits.
    /// </summary>
    private List<StationUnitData> mDefenseUnitList = new List<StationUnitData>();

    /// <summary>
    /// Reset by InitDefenseSkill; DefenseSkillUpdate switches every defender to Attack on the first
    /// frame this gate is active and then sets it.
    /// </summary>
    private bool mFoundInit = false;    // 防衛スキル発動時にユニット配置を行ったかどうか

    protected override void ChildAwake()
    {
        base.ChildAwake();

        // HPゲージの初期化
        mRampartHPGaugeObject = Instantiate(RampartHPGaugeModel) as GameObject;
        mRampartHPGaugeObject.transform.position = new Vector3(0f, 10000f, 0f);

        // 防御部隊リスト
        mDefenseUnitList.Clear();

        // 固定オブジェクト
        UnitType = Share.UNIT_TYPE.RAMPART;
    }

    protected override void StartAfter()
    {
        CharStart();
    }

    void Update()
    {
        CharUpdate();

        // Defense attacks only run once the battle has started.
        if (SwipeBattleScript.bStart)
        {
            DefenseSkillUpdate();
        }
    }

    public override float AddDamage(UnitBase.DamageData atk)
    {
        // After the battle ends hits are ignored and the current vitality is returned; an inactive
        // or dead gate returns 0 without damage.
        if (BattleParameter.IsBattleEnded())
        {
            return GetVitality();
        }

        if (!(IsActiveRampartNo(BattleParameter.mRampartNo)) || IsDead())
        {
            return 0f;
        }

        float restVit = 0f;
        List<UnitBase> list = null;
        
        // Blockers are units of this rampart group that are not ramparts, are living enemies of
        // player 0 and can be attacked; unless the forbidden area checks obstacles, obstacles and
        // walls do not block.
        if (SwipeBattleScript.forbiddenArea.isCheckObstacle)
        {
            list = BattleParameter.GetUnitList(unit => unit.RampartNo == RampartNo && !unit.IsRampart() && unit.IsAliveEnemy(0) && unit.IsCanAttackTargetUnit());
        }
        else
        {
            list = BattleParameter.GetUnitList(unit => unit.RampartNo == RampartNo && !unit.IsRampart() && unit.IsAliveEnemy(0) && unit.IsCanAttackTargetUnit() && !unit.IsObstacle() && !unit.IsWall());
        }

        // While any blocker remains the hit is discarded and 0 is returned.
        if (list.Count == 0)
        {   // 生存しているユニットが自身とプレイヤー城壁だけ
            bool rampart = false;
            // Marks a hit taken at full HP, which decides the ambush spawn below.
            if (GetVitality() == GetMaxVitality())
            {
                rampart = true;
            }

            // On the tutorial's final rampart a killing hit is cut to leave exactly 1 HP, e.g.
            // vitality 30 with damage 50 becomes 29.
            if (SwipeBattleScript.tutorial != null && SwipeBattleScript.mLastRampartNo == RampartNo && SwipeBattleScript.tutorial.IsLastRampartNotDie() && atk.EDamage >= GetVitality())
            {
                atk.EDamage = GetVitality() - 1;
            }

            restVit = base.AddDamage(atk);
            UpdateHPGauge();
            // Crashing cancels the ambush spawn and reports the fall to BattleParameter.
            if (restVit <= 0f)
            {
                // 崩壊
                Crash();

                // 壊れたかどうかの判定とイベント時に破壊されるかを通知する
                BattleParameter.CrashedRampart();
                rampart = false;
            }

            if (rampart)
            {
                // 城壁に到達時、伏兵が出現していなければ出現させる 
                var list_unit = BattleParameter.GetUnitList(unit => unit.RampartNo == RampartNo && unit.IsAmbush());
                foreach (var unit in list_unit)
                {
                    // Units matching IsAmbush are cast to SwipeAmbush and spawned with no delay
                    // and no element.
                    SwipeAmbush swipeambush = unit as SwipeAmbush;
                    swipeambush.SpawnAmbush(0f, Share.ELEMENT_TYPE.NONE);
                }
            }
        }

        return restVit;
    }

    public override float GetHitEffectOffset()
    {
        return 8f;
    }

    // 崩壊処理
    private void Crash()
    {
        // パーティクル
        ParticleSystem ps = WallCrashModel.GetComponent<ParticleSystem>();
        // A crash model carrying a ParticleSystem is cloned and burst once, then freed after its
        // lifetime; any other model is spawned at the gate and freed after 3 seconds.
        if (ps)
        {
            ParticleSystem effect = Instantiate(ps) as ParticleSystem;
            effect.Emit(Position, Vector3.zero, effect.startSize, effect.startLifetime, effect.startColor);
            BattleParameter.DestroyEffectObject(effect.gameObject, effect.startLifetime);
        }
        else
        {
            GameObject go = Instantiate(WallCrashModel, Position, Quaternion.identity) as GameObject;
            BattleParameter.DestroyEffectObject(go, 3.0f);
        }

        mRampartHPGaugeObject.transform.position = Position;
        SoundPlayer.Instance.PlaySE("SE_160", false, true);

        BattleParameter.CheckRemoveAllTarget(this);
        // The gate is disabled before FinishDefenseSkill vanishes its defenders and empties the
        // station list.
        SetEnable(false);

        FinishDefenseSkill();
    }

    public override void SetHPGauge()
    {
        BattleParameter.ShowBossLifeGauge(true, HPGaugeCallBack);
    }

    void HPGaugeCallBack()
    {
        // Gauge fill is the vitality fraction, e.g. 450 of 1000 gives 0.45; the name is the
        // last-rampart label or is built from RampartNo.
        SwipeBattleScript.m_battle_properties.bossGaugeLerp   = GetVitality() / MaxVitality;
        SwipeBattleScript.m_battle_properties.bossGaugeType = GUI_BattleB_Properties.LifeGaugeType.NORMAL;
        SwipeBattleScript.m_battle_properties.bossElement     = ElementType;

        if (BattleParameter.mLastRampartNo == RampartNo)
        {
            SwipeBattleScript.m_battle_properties.bossName = "最終城壁";
        }
        else
        {
            SwipeBattleScript.m_battle_properties.bossName = "第" + RampartNo + "城壁";
        }

        SwipeBattleScript.m_battle_properties.ShowLifeGauge(true, () => { });
    }

    public override void UpdateHPGauge()
    {
        // The fill is refreshed only in team battles or when GetBoss(1, false) finds no living
        // boss, so a boss's gauge is left alone.
        SwipeCharBase boss = BattleParameter.GetBoss(1, false);
        if (BattleParameter.IsTeamBattle() || boss == null || boss.IsDead())
        {
            SwipeBattleScript.m_battle_properties.bossGaugeLerp = GetVitality() / MaxVitality;
        }
    }

    public override void DestroyHPGauge()
    {
    }

    /// <summary>
    /// OverrideableIsFixPositionの実装
    /// </summary>
    /// <returns>trueならユニット配置値を移動させない</returns>
    public override bool IsFixPosition()
    {
        return true;
    }

    /// <summary>
    /// One station entry: general parameter number, power, attack interval, countdown to the next
    /// attack and the defender teams spawned for it; reads copy the struct, but Soldier stays a
    /// shared list.
    /// </summary>
    private struct StationUnitData
    {
        public int ParameterNo;
        public float SoldierPower;
        public float AttackInterval;
        public float DeleteTimer;
        public List<SwipeTeam> Soldier;
    }

    /// <summary>
    /// バフ効果を反映させます。
    /// </summary>
    private void RefDefenseSkillEffect()
    {
        // Only effects aimed at RAMPART apply; each adds AddValue, then multiplies by MulValue
        // when it is non-zero, e.g. 1000 HP with +200 and ×1.5 gives 1800 and refills vitality.
        List<SwipeBattle.DefenseSkillEffect> effect = BattleParameter.GetDefenseSkillEffectList(RampartNo);
        if (effect == null) return;
        foreach (var e in effect)
        {
            if ((e.Target != GameData.DEFENSE_SKILL_TARGET.RAMPART)) continue;
            switch (e.EffectType)
            {
                // 城壁HP
                case GameData.DEFENSE_SKILL_EFFECT_TYPE.RAMPART_VITALITY:
                    MaxVitality += e.AddValue;
                    if (e.MulValue != 0.0f) MaxVitality *= e.MulValue;
                    vitality = MaxVitality;
                    break;

                // 配置部隊攻撃力
                case GameData.DEFENSE_SKILL_EFFECT_TYPE.UNIT_POWER:
                    // Power and interval buffs touch only existing entries, so they must follow
                    // the StationUnit calls; an interval change also restarts the countdown.
                    for (int i = 0, length = mDefenseUnitList.Count; i < length; i++)
                    {
                        StationUnitData tmp = mDefenseUnitList[i];
                        tmp.SoldierPower += e.AddValue;
                        if (e.MulValue != 0.0f) tmp.SoldierPower *= e.MulValue;
                        mDefenseUnitList[i] = tmp;
                    }
                    break;
                // 配置部隊攻撃間隔
                case GameData.DEFENSE_SKILL_EFFECT_TYPE.UNIT_ATTACKINTERVAL:
                    for (int i = 0, length = mDefenseUnitList.Count; i < length; i++)
                    {
                        StationUnitData tmp = mDefenseUnitList[i];
                        tmp.AttackInterval += e.AddValue;
                        if (e.MulValue != 0.0f) tmp.AttackInterval *= e.MulValue;
                        tmp.DeleteTimer = tmp.AttackInterval;
                        mDefenseUnitList[i] = tmp;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 配置ユニットの追加。
    /// </summary>
    /// <param name="pamaNo">Param NO</param>
    /// <param name="power">基礎攻撃力</param>
    /// <param name="intv">ユニット毎の攻撃間隔</param>
    public void StationUnit(int pamaNo, float power, float intv)
    {
        // The countdown starts at one full interval, so an entry first attacks intv seconds after
        // DefenseSkillUpdate begins counting.
        StationUnitData stationUnitData;
        stationUnitData.ParameterNo    = pamaNo;
        stationUnitData.SoldierPower   = power;
        stationUnitData.AttackInterval = intv;
        stationUnitData.DeleteTimer    = intv;
        stationUnitData.Soldier        = new List<SwipeTeam>();
        mDefenseUnitList.Add(stationUnitData);
    }

    /// <summary>
    /// 防衛スキルの処理を初期化する。
    /// </summary>
    public void InitDefenseSkill()
    {
        // Only STATION_UNIT effects targeting RAMPART add entries, with Value as power and Value2
        // as interval; a DefenseSkillID of zero or less adds none.
        if (DefenseSkillID > 0)
        {
            var defense_skill_parameter = SwipeBattleScript.GameDataTable.GetDefenseSkillParameter(DefenseSkillID);
            foreach (var effectParam in defense_skill_parameter.EffectParameter)
            {
                if (effectParam.EffectType != GameData.DEFENSE_SKILL_EFFECT_TYPE.STATION_UNIT) continue;
                if (effectParam.Target != GameData.DEFENSE_SKILL_TARGET.RAMPART) continue;
                StationUnit(effectParam.ParameterNo, effectParam.Value, effectParam.Value2);
            }
        }
        
        // With no entries no soldiers are spawned, though buffs are still applied.
        if ( mDefenseUnitList.Count > 0 )
        {
            List<UnityEngine.Component>[] information = new List<UnityEngine.Component>[DefenceRangeNum];
            for (int i = 0; i < DefenceRangeNum; ++i)
            {
                information[i] = new List<UnityEngine.Component>();
            }
            // Children named SoldierPoint_1 to SoldierPoint_5 go into buckets 0 to 4; other names
            // are skipped.
            foreach (var unitObj in gameObject.GetComponentsInChildren<UnityEngine.Component>())
            {
                switch (unitObj.name)
                {
                    case "SoldierPoint_1":
                        information[0].Add(unitObj);
                        break;
                    case "SoldierPoint_2":
                        information[1].Add(unitObj);
                        break;
                    case "SoldierPoint_3":
                        information[2].Add(unitObj);
                        break;
                    case "SoldierPoint_4":
                        information[3].Add(unitObj);
                        break;
                    case "SoldierPoint_5":
                        information[4].Add(unitObj);
                        break;
                }
            }

            // UseData maps each point bucket to an entry index; e.g. with three entries points 1
            // to 5 use entries 0, 1, 1, 2, 2, and with more than five no case matches, so every
            // point uses entry 0.
            int[] UseData = new int[5];
            switch (mDefenseUnitList.Count)
            {
                case 1:
                    UseData[3] = 0;
                    UseData[1] = 0;
                    UseData[0] = 0;
                    UseData[2] = 0;
                    UseData[4] = 0;
                    break;
                case 2:
                    UseData[3] = 0;
                    UseData[1] = 1;
                    UseData[0] = 0;
                    UseData[2] = 1;
                    UseData[4] = 0;
                    break;
                case 3:
                    UseData[3] = 2;
                    UseData[1] = 1;
                    UseData[0] = 0;
                    UseData[2] = 1;
                    UseData[4] = 2;
                    break;
                case 4:
                    UseData[3] = 2;
                    UseData[1] = 0;
                    UseData[0] = 1;
                    UseData[2] = 0;
                    UseData[4] = 3;
                    break;
                case 5:
                    UseData[3] = 3;
                    UseData[1] = 1;
                    UseData[0] = 0;
                    UseData[2] = 2;
                    UseData[4] = 4;
                    break;
            }

            for (int ui = 0; ui < DefenceRangeNum; ++ui)
            {
                // Each point takes its entry's general and soldier parameters, and one
                // single-member defender team is created per collected point, parented to the
                // gate.
                var defUnit = mDefenseUnitList[UseData[ui]];
                var param = SwipeBattleScript.GameDataTable.GetGeneralParameter(defUnit.ParameterNo);
                var soldier = SwipeBattleScript.GameDataTable.GetSoldierParameter(param.UnitType, PlayerNumber, false, param.ModelType, param.SoldierParamSubIndex);
                
                foreach (var currentSPObj in information[ui])
                {
                    var newUnit = BattleParameter.CreateTeamInstance(param, soldier, currentSPObj.transform.position, false);

                    // 親の設定
                    newUnit.transform.parent = gameObject.transform;

                    // コンポーネント保存
                    SwipeTeam swipeTeam = newUnit.GetComponent<SwipeTeam>();
                    swipeTeam.mGeneralParameter = param;
                    swipeTeam.SetMemberCount(1);
                    swipeTeam.SetMemberPosition(0, new Vector3(0.0f, 0.0f, 0.0f));
                    swipeTeam.PlayerNumber = PlayerNumber;

                    // 防御兵士をキング化
                    swipeTeam.IsDefenseTeam = true;
                    swipeTeam.DefenseTeamInitStat();

                    // パラメータ格納
                    swipeTeam.mFightPos = new Vector3(currentSPObj.transform.position.x, 0.0f, Position.z + mDefenseLine);
                    swipeTeam.mDefenceLineDist = mDefenseLine;

                    defUnit.Soldier.Add(swipeTeam);
                }
                mDefenseUnitList[UseData[ui]] = defUnit;
            }
            
            mFoundInit = false;
        }

        // バフ効果を反映
        RefDefenseSkillEffect();
    }

    /// <summary>
    /// 防御スキル処理
    /// </summary>
    private void DefenseSkillUpdate()
    {
        // Returns when there are no entries or the first has no defenders, e.g. after
        // FinishDefenseSkill emptied the list.
        if(mDefenseUnitList.Count == 0 || mDefenseUnitList[0].Soldier.Count == 0)
        {
            return;
        }
        
        // Inactive gates neither count down nor attack.
        if (BattleParameter.mRampartNo != RampartNo)
        {   // チェックが必要なのは最初の城壁だけ
            return;
        }

        if (!mFoundInit)
        {
            foreach (var unit in mDefenseUnitList)
            {
                foreach (var soldier in unit.Soldier)
                {
                    soldier.ChangeStat( SwipeTeam.TeamStat.Attack );
                }
            }

            mFoundInit = true;
        }

        float Damage = 0f;
        for (int i = 0; i < mDefenseUnitList.Count; ++i )
        {
            var unit = mDefenseUnitList[i];
            // Each entry counts down alone; at zero its power joins this frame's total and the
            // interval is added back, keeping overshoot, e.g. interval 2 and power 30 add 30 every
            // 2 seconds, and entries firing together deal their sum.
            unit.DeleteTimer -= Time.deltaTime;
            if (unit.DeleteTimer <= 0f)
            {
                Damage += unit.SoldierPower;

                foreach (var soldier in unit.Soldier)
                {
                    soldier.PlayAnimAgan();
                }
                
                unit.DeleteTimer += unit.AttackInterval;
            }

            // 値だけ変更するするとコピーされるので書き戻す
            mDefenseUnitList[i] = unit;
        }

        if (Damage > 0)
        {
            Vector3 SwipeRampartPos = Position;
            float DefenceLine = SwipeRampartPos.z + mDefenseLine;
            // 攻撃
            var list = BattleParameter.GetUnitList(unit => unit.IsAliveEnemy(PlayerNumber) && unit.IsSoldier());
            foreach (var unit in list)
            {
                // 範囲内にいるか
                if (SwipeRampartPos.z <= unit.Position.z + unit.UnitRadius)
                {
                    if (DefenceLine >= unit.Position.z - unit.UnitRadius)
                    {
                        // ダメージ
                         UnitBase.DamageData dmg  = new UnitBase.DamageData(Damage, 0, Vector3.zero, this, Share.ELEMENT_TYPE.NONE, false, false, unit.IsShowDamagePop(), false);
                         unit.AddDamage(dmg);
                    }
                }
            }
        }
    }

    // 防御処理のあと処理
    private void FinishDefenseSkill()
    {
        foreach (var unit in mDefenseUnitList)
        {
            foreach (var soldier in unit.Soldier)
            {
                // Each defender is unparented from the gate before vanishing; emptying the list
                // then makes DefenseSkillUpdate return early.
                soldier.transform_.parent = null;
                soldier.ChangeStat( SwipeTeam.TeamStat.Vanish );
            }
        }
        mDefenseUnitList.Clear();
    }

    public void SetStationUnitEnable(bool a)
    {
        // Turns every spawned defender on or off together.
        foreach (var unit in mDefenseUnitList)
        {
            foreach (var soldier in unit.Soldier)
            {
                soldier.SetEnable(a);
            }
        }
    }
}
