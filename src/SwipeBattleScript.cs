/*
 * Turns the end of a battle into result reports, spawns boss and troop units, keeps a pool of
 * pre-instanced troop objects, runs the coroutine that prepares and starts a battle, and handles
 * the continue flow after a loss. BattleEndCheck decides win or loss and calls
 * BattleEndSetEndParam, which writes per-wall figures into either the PvP or the quest result
 * object and starts the server coroutine. CreatePreInstancedGenerals fills preInstancedObjectList
 * before the fight. CreateTeam later takes objects from that pool through GetTeamInstance when
 * pooling is on, or builds them through CreateTeamInstance. deathPoint and rampartDamage carry
 * running totals between walls, so each report records only the change since the previous one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using static GameData;
using Share;
using Gui;
using MasterCamera = SwipeCamera;

public partial class SwipeBattle : MonoBehaviour
{
    // 戦闘終了
    public void BattleEndSetEndParam(int endType)
    {
        // Replays never produce a report; everything below, including the running totals
        // deathPoint and rampartDamage, is left untouched when battle is null or a replay.
        if (battle != null && !battle.isReplay)
        {
            // 使用した部隊の情報を取得
            for (int i = 0; i < swipeTroops.Count; i++)
            {
                // Slots whose unit never sortied are skipped, so nothing is written for them in
                // this loop.
                if (swipeTroops[i].sortieUnitInfo != null)
                {
                    // Both branches pass the same seven values, with the level falling back to 0
                    // when the unit has no level data; only the destination object differs between
                    // PvP and other battles.
                    if (IsPvP())
                    {
                        pvPEndParam.SetTroops(
                            i,
                            PlayerGeneralDataList[i].i_troopsData.TroopsNo,
                            swipeTroops[i].sortieUnitInfo.ConsumeDP,
                            swipeTroops[i].sortieUnitInfo.Element,
                            swipeTroops[i].sortieUnitInfo.ExpAddition,
                            (swipeTroops[i].sortieUnitInfo.LevelData != null) ? swipeTroops[i].sortieUnitInfo.LevelData.Level : 0,
                            PlayerGeneralDataList[i].i_troopsData.SpecialAttackParam
                        );
                    }
                    else
                    {
                        // BattleEndParamに設定
                        battleEndParam.SetTroops(
                            i, 
                            PlayerGeneralDataList[i].i_troopsData.TroopsNo,
                            swipeTroops[i].sortieUnitInfo.ConsumeDP,
                            swipeTroops[i].sortieUnitInfo.Element,
                            swipeTroops[i].sortieUnitInfo.ExpAddition,
                            (swipeTroops[i].sortieUnitInfo.LevelData != null) ? swipeTroops[i].sortieUnitInfo.LevelData.Level : 0,
                            PlayerGeneralDataList[i].i_troopsData.SpecialAttackParam
                        );
                    }
                }
            }

            // 使用したヘルパーの情報を取得
            HelperTroopsData selectedHelper;
            // In PvP the helper comes from the arena member held by GameDataHolder; otherwise the
            // helper is read from the last entry of PlayerGeneralDataList, and only when that
            // entry carries helper data.
            if (IsPvP())
            {
                if (TelretiaOnlineProc.IsEnabled() && !battle.isReplay && !battle.isArenaPvPEnable)
                {
                    // The defending team data is recorded only for an online, non-arena PvP
                    // battle.
                    m_EndTimeWork.member = onlineDefenseTeamData;
                }
                m_EndTimeWork.memberHelper = GameDataHolder.Instance.arenaMemberHelper;    // ヘルパー情報
            }
            else if (PlayerGeneralDataList[PlayerGeneralDataList.Count - 1].i_helperData != null)
            {
                selectedHelper = GameDataHolder.Instance.GetSelectedHelper();

                // Only the tag category comes from the selected helper in GameDataHolder; helper
                // index, cost, element, aid skill and janken all come from the last entry of
                // PlayerGeneralDataList.
                battleEndParam.generalTagCategoryID = selectedHelper.generalTagCategoryID;  // タグカテゴリ
                m_BattleEndParam.m_nHelperIndex = PlayerGeneralDataList[PlayerGeneralDataList.Count - 1].i_helperData.HelperIndex;
                m_BattleEndParam.cost = PlayerGeneralDataList[PlayerGeneralDataList.Count - 1].i_troopsData.PLVMaster.Cost;    // 消費DP
                m_BattleEndParam.element = PlayerGeneralDataList[PlayerGeneralDataList.Count - 1].i_troopsData.PLVMaster.ElementType;    // 属性
                m_BattleEndParam.aidSkill = PlayerGeneralDataList[PlayerGeneralDataList.Count - 1].i_helperData.LeaderSkillId; // 補助スキル=助力
                // The helper level is read from the last swipeTroops entry, and a missing level
                // (0) is stored as -1 instead.
                battleEndParam.helperLevel = (swipeTroops[swipeTroops.Count - 1].sortieUnitInfo.LevelData != null) ? swipeTroops[swipeTroops.Count - 1].sortieUnitInfo.LevelData.Level : 0;
                if (battleEndParam.helperLevel == 0)
                {
                    battleEndParam.helperLevel = -1;
                }
                m_BattleEndParam.janken = PlayerGeneralDataList[PlayerGeneralDataList.Count - 1].i_helperData.Janken;// じゃんけんID
            }

            // レポートを作る
            if (IsPvP())
            {
                // Per-wall arrays are indexed by PvP_battleIndex - 1, so the first wall (index 1)
                // writes slot 0; each troop slot records its troop number, or 0 when it never
                // spawned.
                for (int i = 0; i < swipeTroops.Count; i++)
                {
                    if (swipeTroops[i].sortieUnitInfo != null)
                    {
                        m_EndTimeWork.wallParams[PvP_battleIndex - 1].troops[i].generalNo = PlayerGeneralDataList[i].i_troopsData.TroopsNo;
                    }
                    else
                    {
                        // 生成できなかったスロットは0で埋める
                        pvPEndParam.wallParams[PvP_battleIndex - 1].troops[i].generalNo = 0;
                    }
                }

                // Castle damage for this wall is the vitality at the previous wall end minus the
                // current one, and deathPoint then moves to the current value: with deathPoint
                // 1000 and vitality 850 the wall records 150 and the next wall starts from 850.
                pvPEndParam.wallParams[PvP_battleIndex - 1].castleDamage = deathPoint - (int)playerCastle.GetVitality();
                deathPoint = (int)playerCastle.GetVitality();
                // rampartDamage holds the elapsed milliseconds at the previous wall end; the
                // stored value is that figure minus the current elapsed milliseconds, after which
                // it is reset. Example: rampartDamage 20000 and elapsedTime 35.5 give 20000 -
                // 35500 = -15500, and rampartDamage becomes 35500.
                pvPEndParam.wallParams[PvP_battleIndex - 1].rampartDamage = rampartDamage - (int)(elapsedTime * 1000d);
                // wallStatus is 1 when endType is 1 (a win passed by BattleEndCheck) and 2 for
                // every other end type.
                pvPEndParam.wallParams[PvP_battleIndex - 1].wallStatus = (endType == 1) ? 1 : 2;
                rampartDamage = (int)(elapsedTime * 1000d);
                // The remaining rampart hit points are read for the current wall index.
                pvPEndParam.wallParams[PvP_battleIndex - 1].restRampartHp = GetRampartVitality(PvP_battleIndex);
                // Remaining time in milliseconds, each term truncated separately: TimeLimit 180
                // and elapsedTime 45.25 give 180000 - 45250 = 134750.
                pvPEndParam.battleTime = (int)(TimeLimit * 1000d) - (int)(elapsedTime * 1000d);    // 残り時間
                pvPEndParam.takeVitality = endType;
                // Unlike castleDamage, this total is measured from the castle's maximum vitality,
                // not from the previous wall.
                pvPEndParam.totalCastleDamage = (int)(playerCastle.GetMaxVitality() - playerCastle.GetVitality());

                // Only a won wall increments battleCount; the retire branch below overrides it
                // with 0.
                if (endType == 1) { pvPEndParam.battleCount++; }
                
                // isSendServerReportFinish is cleared before the end coroutine is started, and the
                // result callback is handed to that coroutine. In arena PvP, offline play or a
                // replay nothing is sent and the flag is set at once.
                if (!battle.isArenaPvPEnable && TelretiaOnlineProc.IsEnabled() && !battle.isReplay)
                {
                    isSendServerReportFinish = false;
                    // リタイアの時は、endTypeが4かつcount=0
                    if (endType == 4)
                    {
                        // End type 4 is the retire case: the count is zeroed and the retire
                        // request is sent instead of the normal end request, both with the same
                        // work data, defending team and callback.
                        pvPEndParam.battleCount = 0;
                        TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc._RetirePvpBattle(m_EndTimeWork, onlineDefenseTeamData, PvpEndResultCallback));
                    }
                    else
                    {
                        TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc._EndPvpBattle(m_EndTimeWork, onlineDefenseTeamData, PvpEndResultCallback));
                    }
                }
                else
                {
                    isSendServerReportFinish = true;
                }
            }
            else
            {
                // 使われた部隊のIDとスロット位置をセット
                for (int i = 0; i < swipeTroops.Count; i++)
                {
                    // id 0 marks an empty slot. The last slot belongs to the helper and records
                    // the helper index when helper data exists; every other slot records its troop
                    // number.
                    int id = 0;

                    if (swipeTroops[i].sortieUnitInfo != null)
                    {
                        if (i == swipeTroops.Count - 1)
                        {
                            // ヘルパーが使われていたらヘルパー
                            if (PlayerGeneralDataList[i].i_helperData != null)
                                id = PlayerGeneralDataList[i].i_helperData.HelperIndex;
                            else
                                id = 0;
                        }
                        else
                        {
                            // 兵が使われていたら兵
                            id = PlayerGeneralDataList[i].i_troopsData.TroopsNo;
                        }
                    }
                    else
                        id = 0;

                    battleEndParam.battleWordData[PvP_battleIndex - 1].troops[i].id = id;
                }

                // Same running-total scheme as the PvP branch: dp is the castle vitality lost
                // since the previous wall end, and additionalPoint is the previous elapsed
                // milliseconds minus the current ones.
                battleEndParam.battleWordData[PvP_battleIndex - 1].dp = deathPoint - (int)playerCastle.GetVitality();
                deathPoint = (int)playerCastle.GetVitality();
                battleEndParam.battleWordData[PvP_battleIndex - 1].additionalPoint = rampartDamage - (int)(elapsedTime * 1000d);
                rampartDamage = (int)(elapsedTime * 1000d);
                // battleAddTime is added on top of the remaining milliseconds, so TimeLimit 120,
                // elapsedTime 30 and battleAddTime 5000 give 120000 - 30000 + 5000 = 95000.
                battleEndParam.battleTime = (int)(TimeLimit * 1000d) - (int)(elapsedTime * 1000d) + battleAddTime;
                // endType is stored unchanged as the win/lose value; BattleEndCheck passes 0 both
                // for a quest win and for a raid-mode loss.
                m_BattleEndParam.m_nWinOrLose = endType;

                // In normal raid mode the time figures are rebuilt from debugTimeLimit and
                // overwrite the values just computed: TimeLimit 120 and debugTimeLimit 30 give
                // additionalPoint 90000, rampartDamage 30000 and battleTime 90000 plus
                // battleAddTime.
                if (IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == RAID_MODE.NORMAL)
                {
                    battleEndParam.battleWordData[PvP_battleIndex - 1].additionalPoint = (int)((TimeLimit - debugTimeLimit) * 1000d);
                    rampartDamage = (int)(debugTimeLimit * 1000d);
                    battleEndParam.battleTime = (int)((TimeLimit - debugTimeLimit) * 1000d) + battleAddTime;
                }

                // Raids send battleEndParam through the raid end request, and other quests send
                // m_BattleEndParam through the normal end request; offline, the report counts as
                // finished immediately.
                if (TelretiaOnlineProc.IsEnabled())
                {
                    isSendServerReportFinish = false;

                    if (IsRaid())
                    {
                        TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.Raid_EndBattle(battleEndParam, RaidEndResultCallback));
                    }
                    else
                    {
                        TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.EndBattle(m_BattleEndParam, BattleEndResultCallback));
                    }
                }
                else
                {
                    isSendServerReportFinish = true;
                }
            }
        }
    }
    
    // バトルでの破壊ポイントを追加
    public void SetUnitDamage( int playerNo, int damage )
    {
        // Raids sum all damage into one battle total and refresh the on-screen figure only in RAID
        // mode. Elsewhere the damage goes to the current wall's troop slot with playerNo used as
        // the slot index, so playerNo must lie within that wall's troop array.
        if (IsRaid())
        {
            battleEndParam.totalDamage += damage;

            if (ShareRaid.Instance.GetRaidInfo().RaidMode == RAID_MODE.RAID)
            {
                gui.UpdateRaidDamage(battleEndParam.totalDamage);
            }
        }
        else
        {
            pvPEndParam.wallParams[PvP_battleIndex - 1].troops[playerNo].damage += damage;
        }
    }

    // 戦闘中にカウントされているか
    public bool IsTimeProgress()
    {
        // True only in the Battle state, once bStart is set, and while m_isPaused is false;
        // CreatePreInstancedGenerals sets bStart just before entering Battle, so time does not
        // count during preparation.
        if (gameStat == GameStat.Battle &&      // バトルか
            bStart &&                           // 開始している
            !m_isPaused)                           // ポーズ中でない
            return true;

        return false;
    }

    // GUIから呼ばれるポーズ
    public void GUIPause()
    {
        // Only records the request in isPauseByGUI; nothing here changes m_isPaused, which is what
        // IsTimeProgress reads.
        isPauseByGUI = true;
    }

    // GUIから呼ばれるポーズ解除
    public void GUIResume()
    {
        isPauseByGUI = false;
    }

    // ボス生成
    public GameObject CreateBoss( int bossID, Vector3 pos, int playerNo = 0 )
	{
        // In a raid the requested bossID is always replaced by the raid's boss guardian number, so
        // a caller's ID matters only outside raids.
        if (IsRaid())
        {
            bossID = ShareRaid.Instance.GetRaidInfo().BossGuardianNo;
        }
        // An unknown ID leaves boss null, and the method returns null without instantiating
        // anything.
        BossData.BossParam boss = bossData.GetBossParam(bossID);

        if (boss != null)
        {
            // The model asset named by the boss data is loaded, instantiated and placed at pos.
            GameObject go = Instantiate(TelretiaAssetBundle.Load(boss.Model)) as GameObject;
            go.transform.position = pos;
            // In raid big-boss mode the spawn point is pushed along Z by BossPosZ from the raid
            // event info, which is chosen by the boss guardian and by whether the raid level is
            // above 1.
            if (IsRaid() && isBigBossMode == true)
            {
                go.transform.position += new Vector3(0, 0, QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).BossPosZ);
            }

            // The loaded model must carry a SwipeBossBase component; its element is overridden
            // from the boss data only in raid big-boss mode.
            SwipeBossBase bossBase = go.GetComponent<SwipeBossBase>();
            bossBase.SetBossID(bossID);
            if (IsRaid() && isBigBossMode == true)
            {
                bossBase.ElementType = boss.ElementType;
            }

            // InitBoss runs after the ID and, where it applies, the element have been set.
            InitBoss(bossBase, playerNo);

            // bossNameList keeps each boss name once, however many times the same boss spawns.
            if (!bossNameList.Contains(boss.BossName))
            {
                bossNameList.Add(boss.BossName);
            }

            return go;
        }

        return null;
    }

    /// <summary>
    /// Returns the boss model path followed by its element material names, or null when the ID is
    /// unknown.
    /// </summary>
    public string[] GetBossResourceName(int bossID)
    {
        List<string> used = new List<string>();

        // Unlike CreateBoss, the raid substitution here also requires isBigBossMode.
        if (IsRaid() && isBigBossMode == true)
        {
            bossID = ShareRaid.Instance.GetRaidInfo().BossGuardianNo;
        }
        BossData.BossParam boss = bossData.GetBossParam( bossID );

        if ( boss != null )
        {
		    used.Add( boss.Model );

            // Ordinary bosses use two element materials and XL bosses six; the count is passed on
            // as matCount.
            int matCount = 2;
            if (boss.BossSize == BossData.BossParam.BOSS_SIZE.XL)
            {
                matCount = 6;
            }
            // The material names follow the model path in the returned array.
            used.AddRange(GetBossElementMaterialAssetNameList(boss.Model, boss.ElementType, boss.Variation, matCount));

            return used.ToArray();
        }

        return null;
    }
    /// <summary>
    /// Builds matCount material paths under Models/3D/ElmMat. Each path joins the first four
    /// characters of the model's file name, the element name taken from elementArray one slot after
    /// the enum value, the variation plus one as two digits, and the material number starting from
    /// 01.
    /// </summary>
    public string[] GetBossElementMaterialAssetNameList(string asset, ELEMENT_TYPE elementType, int bossModelVariation, int matCount = 2)
    {
        List<string> list = new List<string>();
        // Path.GetFileName drops the directories; Substring(0, 4) throws
        // ArgumentOutOfRangeException when the file name is shorter than four characters.
        asset = Path.GetFileName(asset).Substring(0, 4);
        for (int i = 0; i < matCount; i++)
        {
            // Example with a file name starting "ABCD", variation 0 and matCount 2:
            // "Models/3D/ElmMat/M_ABCD_" + element + "01_01", then the same path ending in
            // "01_02".
            string name = string.Concat(new object[] { "Models/3D/ElmMat/M_", asset, "_", elementArray[((int)elementType) + 1], (bossModelVariation + 1).ToString("D2"), "_", (i + 1).ToString("D2") });
            list.Add(name);
        }
        return list.ToArray();
    }


    // チーム生成
    public GameObject CreateTeam(int playerNo, bool isEnemy, PlayerGeneralData param, Vector3 pos, bool isDefenseMove = false, int RampartNo = 0, int enemyIndex = 0)
    {
        // Builds one unit. It picks or creates the GameObject, then applies soldier defaults, then
        // level stats, then for player 0 the general's own stats, so each later step overrides the
        // earlier ones. Finally it registers the unit and applies any special attacks still
        // running. A defense-move unit always uses general parameter 1 and is never taken from the
        // pool.
        GeneralParameter generalParam = param.generalParam;

        if (isDefenseMove)
        {
            generalParam = generalData.GetGeneralParameter(1);
        }

        GeneralLevelParameter level = param.GeneralLevel;

        // Soldier parameters are looked up from the possibly replaced generalParam, so a defense
        // move gets the soldiers of general 1.
        SoldierParameter soldierParam = generalData.GetSoldierParameter(generalParam.UnitType, playerNo, isEnemy, generalParam.ModelType, generalParam.SoldierParamSubIndex);

        GameObject go;

        // 事前生成済みのインスタンスを再利用
        if (isUsePreInstancedObject && !isDefenseMove)
        {
            // Reuse needs a pool entry for this general and player. When every pooled object is in
            // use, go stays null and the setup below is skipped; null is then returned after the
            // forbidden-area and sortie-limit steps.
            go = GetTeamInstance(generalParam, playerNo, pos);
        }
        else
        {
            // 新規生成
            go = CreateTeamInstance(generalParam, soldierParam, pos, isDefenseMove);
        }

        if (go != null)
        {
            // The counters rise only when an object was obtained; aliveAllyUnitCount counts player
            // 0 units that are not defense moves.
            battleTeamCount++;

            if (playerNo == 0 && !isDefenseMove) { aliveAllyUnitCount++; }

			SwipeTeam team = go.GetComponent<SwipeTeam>();
            team.unitType = generalParam.UnitType;
			team.PlayerNumber = playerNo;
            team.TeamTroopsData = param.i_troopsData;

            // Player 0 takes its spawn number from the start slot chosen in the battle properties;
            // other players use enemyIndex.
            if (playerNo == 0)
            {
                team.spawnNum = m_battle_properties.BattleStartSlotIndex;
            }
            else
            {
                // NPCなので部隊の挿入位置をスポーン番号として設定
                team.spawnNum = enemyIndex;

                // 防衛の時は、PvPEnemyParametersを参照するのでspawnNumが必要
                if (IsPvP())
                {
                    // RampartNo counts from 1 here, so PvP enemies need RampartNo of at least 1;
                    // an enemy on wall 1 reads PvPEnemyParameters[0].
                    team.TeamTroopsData = PvPEnemyParameters[RampartNo - 1].Troops[enemyIndex];
                }
            }


            // Soldier defaults go first so that the level and general values below can overwrite
            // them.
            InitSoldierParameter(ref team, soldierParam);

            // Level data adds its bonuses to the general's base values: MaxVitality 500 with
            // MaxVitalityAdd 120 gives 620. The PvP defender on player 1 also gets
            // DefenseMaxVitalityAdd.
            if (level != null)
            {
                team.generalParam = generalParam;
                team.GeneralLevel = level.Level;

                team.MaxVitality = generalParam.MaxVitality + level.MaxVitalityAdd;
                team.AttackPower = generalParam.Attack + level.AttackAdd;
                team.RangeAttackPower = generalParam.RangeAttack + level.RangeAttackAdd;
                team.SoldierCount = level.SoldierCount;
                team.TargetType = generalParam.TargetType;
                team.ElementType = generalParam.ElementType;
                team.DefenseTargetType = generalParam.DefenseTargetType;
                if (IsPvP() && playerNo == 1)
                {
                    team.MaxVitality = team.MaxVitality + level.DefenseMaxVitalityAdd;
                }
            }

            // 武将のステータス設定
            if( team.PlayerNumber == 0 )
            {
                // Player 0 units replace the attack, range, speed and action figures set above
                // with values from the player's general and the calculated weapon. Squared radii
                // are stored next to them, as InitSoldierParameter does.
                team.AttackPower = param.playerGeneralData.Attack;
                team.RangeAttackPower = param.calbedWeaponPram.RangeAttack;
                team.MaxMoveSpeed = param.calbedWeaponPram.MaxMoveSpeed;
                team.MoveVelocity = param.playerGeneralData.MoveVelocity;
                team.ActionCount = param.playerGeneralData.ActionCount;
                team.MoveInertiaDist = param.playerGeneralData.MoveInertiaDist;

                team.AttackRadius = param.playerGeneralData.AttackRadius;
                team.attackSqrRadius = team.AttackRadius * team.AttackRadius;
                team.RangeAttackRadius = param.playerGeneralData.RangeAttackRadius;
                team.rangeAttackSqrRadius = team.RangeAttackRadius * team.RangeAttackRadius;
                // Vitality is initialized from the calculated weapon's maxhp.
                team.InitVitality(param.calbedWeaponPram.maxhp);

                team.AttackDuration = param.playerGeneralData.AttackDuration;

                // ゲーム開始時の武将ステータス
                team.WeaponElementRevisionGood = param.calbedWeaponPram.elementRevisionGood;
                team.WeaponElementRevisionBad = param.calbedWeaponPram.elementRevisionBad;
                team.WeaponDamageElementGood = param.calbedWeaponPram.damageElementGood;
                team.WeaponDamageElementBad = param.calbedWeaponPram.damageElementBad;
                team.WeaponMulLandEffectReduction = param.calbedWeaponPram.landEffectReduction;
                // As many element entries are copied as the weapon provides, so
                // WeaponElementParams must be at least that long.
                for (int i = 0; i < param.calbedWeaponPram.elements.Length; i++)
                {
                    team.WeaponElementParams[i] = param.calbedWeaponPram.elements[i];
                }
                // The efficacious power list is copied into a new List, so adding to or removing
                // from the team's list leaves the weapon data's list as it was.
                team.WeaponEfficaciousPowerList = new List<SwipeTeam.EfficaciousPower>(param.calbedWeaponPram.EfficaciousPowerList);

                // エフェクト
                if (param.playerGeneralData.WeaponEffParam != null)
                {
                    team.WeaponEffParam = param.playerGeneralData.WeaponEffParam;
                }
                else
                {
                    team.WeaponEffParam = null;
                }
            }

            // 敵は1人しか生成しない
            if (isEnemy)
            {
                // Enemies are set to one member whatever the soldier data says.
                team.SetMemberCount(1);
            }

            // 敵はマップを拡張したときに、移動不能なら敵も移動できないように
            if (playerNo == 1 && extendMap != null)
            {
                // After a map extension that forbids enemy movement, player 1 units get zero speed
                // and velocity, overriding every value set above.
                if (extendMap.IsInvalidEnemyMove())
                {
                    team.MaxMoveSpeed = 0f;
                    team.MoveVelocity = 0f;
                }
            }

            team.SpawnStat = SwipeTeam.TeamStat.Spawned;
            team.RampartNo = RampartNo;
            // TargetRampartNo falls back to the current PvP wall when no rampart number was given.
            team.TargetRampartNo = (RampartNo > 0) ? RampartNo : PvP_battleIndex;
            team.isAmbushUnit = false;

			// InitStat runs after all stats are assigned and before AddUnit registers the team.
			team.InitStat();

			AddUnit( team );

            if (team.PlayerNumber == 0)
            {
                // Each attack effect of the weapon is attached to the team; StartCharge then
                // applies the sortied unit's special ability with the current SE and UI settings.
                List<AttackEffect> attackEffectList = param.calbedWeaponPram.refAttackEffects;
                if (attackEffectList.Count > 0)
                {
                    foreach (AttackEffect attackEffect in attackEffectList)
                    {
                        team.AddAttackEffectDataList(attackEffect);
                    }
                }

                // 出撃された兵の特殊能力を適用
                team.StartCharge(playSE, uiInvalid);
            }

            // 発動中スキルを付与
            foreach (UseSpecialAttack attack in mUseSpecialAttackList)
            {
                // Special attacks still in progress also reach the new unit. Effects aimed at
                // units near a king or at all enemies are left out, and the rest apply only when
                // IsSpecialAttackTargetUnit accepts the team.
                if (attack.IsEnd())
                    continue;

                for (int ei = 0; ei < attack.parameter.EffectParameter.Length; ei++)
                {
                    SpecialAttackEffectParameter effectParam = attack.parameter.EffectParameter[ei];
                    if (effectParam.Target == SPECIAL_ATTACK_TARGET.PLAYER_NEAR_KING)
                        continue;
                    if (effectParam.Target == SPECIAL_ATTACK_TARGET.ENEMY_NEAR_KING)
                        continue;
                    if (effectParam.Target == SPECIAL_ATTACK_TARGET.ENEMY_ALL)
                        continue;

                    if (team.IsSpecialAttackTargetUnit(attack.general, effectParam) == false)
                        continue;

                    List<UnitBase> teamUnitBaseList = new List<UnitBase>();
                    teamUnitBaseList.Add(team);

                    // The effect lasts only for the rest of the attack's time: spEffectTime 10
                    // with elapsedTime 4 gives a duration of 6.
                    float duration = attack.spEffectTime - attack.elapsedTime;

                    ExecSpecialAttackEffect(teamUnitBaseList, attack, effectParam, duration, ei);
                    AddSpecialAttackParticle(team, attack, effectParam, duration, ei);
                }
            }
        }

        // 進軍されてきたら、侵入禁止エリアを解除
        if (playerNo == 1)
        {
            // When an enemy spawns while battle time is not running, the forbidden area is reset
            // and the king is returned to its start, except in the tutorial explanation state.
            if (forbiddenArea && IsTimeProgress() == false)
            {
                if (GetGameStat() != SwipeBattle.GameStat.TutorialExplain)
                {
                    forbiddenArea.ChangeForbiddenPosition(forbiddenArea.myTransform.position, null, true);
                    GetKing().InitPosition();
                }
            }
        }

        if (playerNo == 0)
        {
            // Sortie limits are checked again after every player 0 spawn, even when no object was
            // obtained.
            CheckSortieLimit();
        }

        return go;
    }

    /// <summary>
    /// Creates a fresh unit object. Defense moves load a knight model chosen by the battle's player
    /// general, an assigned debug prefab replaces the model for its unit type, and otherwise the
    /// soldier model for the general's element is loaded. Returns null when either parameter is
    /// null.
    /// </summary>
    public GameObject CreateTeamInstance(GeneralParameter generalParam, SoldierParameter soldierParam, Vector3 vPos, bool isDefenseMove = false)
    {
        GameObject go = null;
        SwipeTeam team = null;

        if( generalParam == null || soldierParam == null )
            return null;

        if (isDefenseMove)
        {

            string modelName;
            if (battle != null && battle.playerGeneralID != -1)
            {
                modelName = "Models/2D/02" + battle.playerGeneralID.ToString() + "1_Knight_Mu";
            }
            else
            {
                modelName = "Models/2D/0201_Knight_Mu";
            }
            go = Instantiate(TelretiaAssetBundle.Load(modelName)) as GameObject;
        }
        else if (DebugKnightPref != null && generalParam.UnitType == Share.UNIT_TYPE.KNIGHT)
        {
            go = Instantiate(DebugKnightPref) as GameObject;
        }
        else if (DebugArcherPref != null && generalParam.UnitType == Share.UNIT_TYPE.ARCHER)
        {
            go = Instantiate(DebugArcherPref) as GameObject;
        }
        else if (DebugCavalryPref != null && generalParam.UnitType == Share.UNIT_TYPE.CAVALRY)
        {
            go = Instantiate(DebugCavalryPref) as GameObject;
        }
        else if (DebugTankPref != null && generalParam.UnitType == Share.UNIT_TYPE.TANK)
        {
            go = Instantiate(DebugTankPref) as GameObject;
        }
        else if (DebugHeavyTankPref != null && generalParam.UnitType == Share.UNIT_TYPE.HEAVY_TANK)
        {
            go = Instantiate(DebugHeavyTankPref) as GameObject;
        }
        else if (DebugBomberPref != null && generalParam.UnitType == Share.UNIT_TYPE.BOMBER)
        {
            go = Instantiate(DebugBomberPref) as GameObject;
        }
        else if (DebugWizardPref != null && generalParam.UnitType == Share.UNIT_TYPE.WIZARD)
        {
            go = Instantiate(DebugWizardPref) as GameObject;
        }
        else if (DebugGunnerPref != null && generalParam.UnitType == Share.UNIT_TYPE.GUNNER)
        {
            go = Instantiate(DebugGunnerPref) as GameObject;
        }
        else
        {
            go = Instantiate(TelretiaAssetBundle.Load("Models/2D/" + soldierParam.GetModelName(generalParam.ElementType))) as GameObject;
        }


        // The component added decides the unit's behaviour class; for a unit type not listed here
        // team stays null, and the object is returned without a SwipeTeam and without being
        // positioned.
        switch( generalParam.UnitType )
        {
            case Share.UNIT_TYPE.KNIGHT:
                team = go.AddComponent<SwipeTeam_Knight>();
                break;

            case Share.UNIT_TYPE.ARCHER:
                team = go.AddComponent<SwipeTeam_Archer>();
                break;

            case Share.UNIT_TYPE.CAVALRY:
                team = go.AddComponent<SwipeTeam_Cavalry>();
                break;

            case Share.UNIT_TYPE.TANK:
                team = go.AddComponent<SwipeTeam_Tank>();
                break;

            case Share.UNIT_TYPE.HEAVY_TANK:
                team = go.AddComponent<SwipeTeam_HeavyTank>();
                break;

            case Share.UNIT_TYPE.BOMBER:
                team = go.AddComponent<SwipeTeam_Bomber>();
                break;
            case Share.UNIT_TYPE.WIZARD:
                team = go.AddComponent<SwipeTeam_Wizard>();
                break;
            case Share.UNIT_TYPE.GUNNER:
                team = go.AddComponent<SwipeTeam_Gunner>();
                break;
            case Share.UNIT_TYPE.FLYING:
                team = go.AddComponent<SwipeTeam_Flying>();
                break;
			}

		if( team != null )
		{
            team.transform_.position = vPos;
			team.transform_.rotation = Quaternion.identity;

            team.unitType = generalParam.UnitType;
            // PlayerNumber comes from the soldier parameters here; CreateTeam sets it again from
            // its own playerNo.
            team.PlayerNumber = soldierParam.PlayerNumber;
		}

        return go;
    }

    // 兵士パラメータの設定
    private void InitSoldierParameter( ref SwipeTeam team, SoldierParameter soldierParam )
    {
        // Copies the soldier data's movement, attack, sound and size values and caches squared
        // radii, so AttackRadius 3 stores 9. It also zeroes the weapon element figures and clears
        // each WeaponElementParams entry. A null soldierParam leaves the team untouched.
        if( soldierParam != null )
        {
            team.MaxMoveSpeed = soldierParam.MaxMoveSpeed;
            team.MoveVelocity = soldierParam.MoveVelocity;
            team.AttackDuration = soldierParam.AttackDuration;
            team.attackSqrRadius = soldierParam.AttackRadius * soldierParam.AttackRadius;
            team.AttackRadius = soldierParam.AttackRadius;

            team.rangeAttackSqrRadius = soldierParam.RangeAttackRadius * soldierParam.RangeAttackRadius;
            team.RangeAttackRadius = soldierParam.RangeAttackRadius;

            team.ActionCount = soldierParam.ActionCount;
            team.MoveInertiaDistSqr = soldierParam.MoveInertiaDist * soldierParam.MoveInertiaDist;
            team.MoveInertiaDist = soldierParam.MoveInertiaDist;
            team.MoveSpeedPenalty = soldierParam.MoveSpeedPenalty;
            team.UnitRadius = soldierParam.UnitRadius;

            team.unitRadiusSqr = soldierParam.UnitRadius * soldierParam.UnitRadius;

            team.isPassObstacleAttack = soldierParam.isPassObstacleAttack;

            team.AttackSEName = soldierParam.AttackSEName;
            team.MoveSEName   = soldierParam.MoveSEName;
            team.ShoutSEName  = soldierParam.ShoutSEName;

            team.WeaponElementRevisionGood = 0f;
            team.WeaponElementRevisionBad = 0f;
            team.WeaponDamageElementGood = 0f;
            team.WeaponDamageElementBad = 0f;
            for (int i = 0; i < team.WeaponElementParams.Length; i++)
            {
                team.WeaponElementParams[i].Clear();
            }

            // PvP defenders on player 1 switch to the defense speed values after the normal ones
            // have been set.
            if (IsPvP() && team.PlayerNumber == 1)
            {
                team.MaxMoveSpeed = soldierParam.DefenseMaxMoveSpeed;
                team.MoveVelocity = soldierParam.DefenseMoveVelocity;
            }
        }
    }

    // 武将ボタン更新
    private void UpdateGeneralButton()
    {
        // A troop slot is enabled only when the unit has level data, the rounded-up sortie count
        // has reached the weapon's cool time, and the slot is not blocked. Example: nSortie 2.3
        // rounds up to 3, which meets a CoolTime of 3. The loop runs over troopsSlots, so
        // swipeTroops must have at least as many entries.
        for (int i = 0; i < m_battle_properties.troopsSlots.Length; i++)
        {
            PlayerGeneralData generalData = swipeTroops[i];

            // ボタンが使用可能か更新
            if (generalData.GeneralLevel != null &&
                (Mathf.Ceil(nSortie) >= generalData.calbedWeaponPram.CoolTime) &&
                !cantSelectTroopsList.Exists(a => a.troopsNo == i))
            {
                m_battle_properties.troopsSlots[i].isEnabled = true;
            }
            else
            {
                m_battle_properties.troopsSlots[i].isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Takes the first unused object from the pool for this general and player, marks it used,
    /// re-enables its members, renderers and collider, and moves it to pos. Returns null when every
    /// object is in use. The pool entry must exist, because a missing entry makes the list null.
    /// </summary>
    private GameObject GetTeamInstance(GeneralParameter param, int playerNo, Vector3 pos)
    {
        GameObject go = null;

        // ゲーム中に生成された兵士オブジェクトリストからリサイクルできるオブジェクトを取得する
        List<PreInstancedObject> list = GetPreInstanedObjectList(param, playerNo);
        for (int i = 0; i < list.Count; i++)
        {
            // 未使用のオブジェクト
            if (list[i].isUsed == false)
            {
                // The element is copied, changed and written back, which keeps the used flag even
                // when the list holds a value type.
                PreInstancedObject obj = list[i];
                obj.isUsed = true;
                list[i] = obj;

                go = list[i].obj;

                go.GetComponent<SwipeTeam>().MemberSetEnabled(true);
                SkinnedMeshRenderer[] skinmrArr = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                for (int mrIndex = 0; mrIndex < skinmrArr.Length; mrIndex++)
                {
                    skinmrArr[mrIndex].enabled = true;
                }
                MeshRenderer[] mrArr = go.GetComponentsInChildren<MeshRenderer>();
                for (int mrIndex = 0; mrIndex < mrArr.Length; mrIndex++)
                {
                    mrArr[mrIndex].enabled = true;
                }

                go.GetComponent<SphereCollider>().enabled = true;
                go.transform.position = pos;

                break;
            }
        }
        
        return go;
    }

    // 同じタイプの兵士オブジェクトが未使用で存在しているか
    private bool CheckFreeTeamInstance(GeneralParameter param, int playerNo)
    {
        // With pooling off a new instance can always be made, so the answer is true.
        if (isUsePreInstancedObject == false) 
            return true;

        List<PreInstancedObject> list = GetPreInstanedObjectList(param, playerNo);
        for (int i = 0; i < list.Count; i++)
        {
            // 未使用のオブジェクト
            if (list[i].isUsed == false)
            {
                return true;
            }
        }

        return false;
    }

    // ゲーム開始前に生成する兵リストに追加
    private void AddPreInstancedList(GeneralParameter generalParam, int playerNo, bool isEnemy, int num = 0)
    {
        // Registers how many pooled objects a general needs for one player, using the soldier
        // data's PreInstanceTeamCount unless num is positive. Entries are keyed by GeneralNo and
        // player, so adding 2 to an entry that already holds 3 gives 5 rather than a second entry.
        // A null general is ignored.
        GeneralParameter param = generalParam;
        int playerN = playerNo;
        if (param == null)
            return;

        SoldierParameter soldierParam = generalData.GetSoldierParameter(param.UnitType, playerN, isEnemy, param.ModelType, param.SoldierParamSubIndex);

        int addCount = soldierParam.PreInstanceTeamCount;
        if (num > 0)
            addCount = num;

        // 存在するか
        if (preInstancedObjectList.Exists(l => (l.param.GeneralNo == param.GeneralNo && l.playerNo == playerN)))
        {
            for (int i = 0; i < preInstancedObjectList.Count; i++)
            {
                if (preInstancedObjectList[i].param.GeneralNo == param.GeneralNo && preInstancedObjectList[i].playerNo == playerN)
                {
                    preInstancedObjectList[i].count += addCount;
                    break;
                }
            }
        }
        else    // 存在しない場合はリストに追加
        {
            PreInstancedObjectList l = new PreInstancedObjectList();
            l.param         = param;
            l.soldierParam  = soldierParam;
            l.count         = addCount;
            l.playerNo      = playerN;
            preInstancedObjectList.Add(l);
        }
    }

    // 事前にオブジェクトを生成する
    IEnumerator CreatePreInstancedGenerals( bool bDefenceMode )
    {
        // オブジェクト非表示用GO
        GameObject mGO   = GameObject.Find("Managers");
        // Pooled troops are parented under Managers/Place, and effect objects go directly under
        // Managers at local x -100; both objects must exist, or the coroutine throws.
        Transform  place = mGO.transform.Find("Place");

        // エフェクトリソース生成済みフラグ
        HashSet<string> effectResName = new HashSet<string>();

        // useObj collects the name of everything instantiated so the names can be registered with
        // GameDataHolder later.
        List<string> useObj = new List<string>();

        // ここで司令官のモデルを差し替える
        PlayerGeneralData troopData = GetTroops(0);
        if (troopData.General != null)
        {
            // In defence mode the commander uses general 1 and four copies; otherwise it uses the
            // troop's own general and the soldier data's PreInstanceTeamCount.
            GeneralParameter generalParam = bDefenceMode ? generalData.GetGeneralParameter(1) : troopData.generalParam;

            if (generalParam != null)
            {
                SoldierParameter soldierParam = generalData.GetSoldierParameter(generalParam.UnitType, 0, false, generalParam.ModelType, generalParam.SoldierParamSubIndex);

                // This first instance serves only as the template for the copies below.
                GameObject preFab = Instantiate(TelretiaAssetBundle.Load("Models/2D/" + soldierParam.GetModelName(generalParam.ElementType))) as GameObject;

                // モデルの仮想配置数
                int generalNum = bDefenceMode ? 4 : soldierParam.PreInstanceTeamCount;

                for (int i = 0; i < generalNum; i++)
                {
                    GameObject go = Instantiate(preFab) as GameObject;
                    SwipeTeam team = null;
                    switch( generalParam.UnitType )
                    {
                        case UNIT_TYPE.KNIGHT:
                            team = go.AddComponent<SwipeTeam_Knight>();
                            break;

                        case UNIT_TYPE.ARCHER:
                            team = go.AddComponent<SwipeTeam_Archer>();
                            break;

                        case UNIT_TYPE.CAVALRY:
                            team = go.AddComponent<SwipeTeam_Cavalry>();
                            break;

                        case UNIT_TYPE.TANK:
                            team = go.AddComponent<SwipeTeam_Tank>();
                            break;

                        case UNIT_TYPE.HEAVY_TANK:
                            team = go.AddComponent<SwipeTeam_HeavyTank>();
                            break;

                        case UNIT_TYPE.BOMBER:
                            team = go.AddComponent<SwipeTeam_Bomber>();
                            break;
                        case UNIT_TYPE.WIZARD:
                            team = go.AddComponent<SwipeTeam_Wizard>();
                            break;
                        case UNIT_TYPE.GUNNER:
                            team = go.AddComponent<SwipeTeam_Gunner>();
                            break;
                        case UNIT_TYPE.FLYING:
                            team = go.AddComponent<SwipeTeam_Flying>();
                            break;
                    }

                    if (team != null)
                    {
                        // Each copy is parked at the far map edge with one member and its members
                        // disabled; its SwordEffectOBJ and forward children are aligned with
                        // same-named children of its parent transform.
                        team.transform_.position = new Vector3( 0f, 0f, playMapSize.y );
                        team.transform_.rotation = Quaternion.identity;

                        team.unitType = generalParam.UnitType;
                        team.PlayerNumber = soldierParam.PlayerNumber;
                        team.SetMemberCount(1);

                        team.transform.Find("SwordEffectOBJ").transform.position = team.transform.parent.transform.Find("SwordEffectOBJ").transform.position;
                        team.transform.Find("forward").transform.position = team.transform.parent.transform.Find("forward").transform.position;
                        team.MemberSetEnabled(false);
                    }
                    go.transform.parent = place;
                    useObj.Add(go.name);
                    // Commander copies go into the first pool entry, so preInstancedObjectList
                    // must already hold at least one entry.
                    preInstancedObjectList[0].preTroopList.Add(go);

                    // Waiting for the end of the frame after each instance spreads the loading
                    // cost over many frames.
                    yield return new WaitForEndOfFrame();
                }
            }

            // 攻撃エフェクトのリソースを生成
            List<AttackEffect> attackEffectList = troopData.calbedWeaponPram.refAttackEffects;
            if (attackEffectList.Count > 0)
            {
                foreach (AttackEffect attackEffect in attackEffectList)
                {
                    // An effect resource is instantiated once, however many attack effects name
                    // it; effectResName is shared with the effect-list loop below.
                    if (attackEffect.EffectData.EffectResourceName != "")
                    {
                        // 生成済みなら生成しない
                        if (effectResName.Contains(attackEffect.EffectData.EffectResourceName))
                        {
                            continue;
                        }

                        GameObject preFab = TelretiaAssetBundle.Load("Models/Effects/" + attackEffect.EffectData.EffectResourceName) as GameObject;
                        GameObject go = Instantiate(preFab) as GameObject;

                        go.transform.parent = mGO.transform;
                        Vector3 pos = go.transform.localPosition;
                        pos.x = -100f;
                        go.transform.localPosition = pos;

                        useObj.Add(go.name);
                        effectResName.Add(attackEffect.EffectData.EffectResourceName);

                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            // 武器エフェクトのリソースを生成
            if (troopData.playerGeneralData.WeaponEffParam != null)
            {
                List<WeaponEffectData.WEParam> wep = new List<WeaponEffectData.WEParam>();
                wep.Add( troopData.playerGeneralData.WeaponEffParam );

                List<GameObject> useWeaponOBJ = new List<GameObject>();
                List<GameObject> useWeaponParticleOBJ = new List<GameObject>();
                // The weapon effect objects are built through SwipeTeam.MakeWeaponEffGO and parked
                // at local x -100 like the attack effects.
                SwipeTeam.MakeWeaponEffGO("-10000", wep, ref useWeaponOBJ, ref useWeaponParticleOBJ);

                foreach (var weaponOBJ in useWeaponOBJ)
                {
                    weaponOBJ.transform.parent = mGO.transform;
                    Vector3 pos = weaponOBJ.transform.localPosition;
                    pos.x = -100f;
                    weaponOBJ.transform.localPosition = pos;
                    useObj.Add(weaponOBJ.name);
                }
                foreach (var particleOBJ in useWeaponParticleOBJ)
                {
                    particleOBJ.transform.parent = mGO.transform;
                    Vector3 pos = particleOBJ.transform.localPosition;
                    pos.x = -100f;
                    particleOBJ.transform.localPosition = pos;
                    useObj.Add(particleOBJ.name);
                }
            }
        }

        // その他のエフェクトリソースを生成
        if (!bDefenceMode)
        {

            // Each of the two jewel effect generals gets a pool entry of six GUNNER-type objects
            // for player 0, unless an entry with that general number already exists.
            if (preInstancedObjectList.Exists(l => (l.param.GeneralNo == EventData.jewel3_effect_baseid))) { }
            else
            {
                PreInstancedObjectList l = new PreInstancedObjectList();
                l.param = generalData.GetGeneralParameter(EventData.jewel3_effect_baseid);
                l.soldierParam = generalData.GetSoldierParameter(UNIT_TYPE.GUNNER, 0, false, l.param.ModelType, l.param.SoldierParamSubIndex);
                l.count = 6;
                l.playerNo = 0;
                preInstancedObjectList.Add(l);
            }

            if (preInstancedObjectList.Exists(l => (l.param.GeneralNo == EventData.jewel4_effect_baseid))) { }
            else
            {
                PreInstancedObjectList l = new PreInstancedObjectList();
                l.param = generalData.GetGeneralParameter(EventData.jewel4_effect_baseid);
                l.soldierParam = generalData.GetSoldierParameter(UNIT_TYPE.GUNNER, 0, false, l.param.ModelType, l.param.SoldierParamSubIndex);
                l.count = 6;
                l.playerNo = 0;
                preInstancedObjectList.Add(l);
            }


            // Named resources in the effect list are instantiated once each and parked at local x
            // -100; names already loaded as attack effects are skipped.
            foreach (var param in effectParameterList.EFFECT_LIST)
            {
                if (string.IsNullOrEmpty(param.EffectResourceName))
                    continue;
                if (effectResName.Contains(param.EffectResourceName))
                    continue;
                effectResName.Add(param.EffectResourceName);

                GameObject preFab = TelretiaAssetBundle.Load("Prefabs/Effects/" + param.EffectResourceName) as GameObject;
                GameObject go = Instantiate(preFab) as GameObject;

                go.transform.parent = mGO.transform;
                Vector3 pos = go.transform.localPosition;
                pos.x = -100f;
                go.transform.localPosition = pos;

                useObj.Add(go.name);

                yield return new WaitForEndOfFrame();
            }
        }


        // 兵生成の仮想兵リストに必要なモデルを入れる
        foreach (var l in preInstancedObjectList)
        {
            // Fills every pool entry with count copies. Only six unit types get a SwipeTeam
            // component here; objects of other types are still instantiated, parented and pooled
            // without one.
            GameObject preFab = TelretiaAssetBundle.Load("Models/2D/" + l.soldierParam.GetModelName(l.param.ElementType)) as GameObject;

            for (int i = 0; i < l.count; i++)
            {
                GameObject go = Instantiate(preFab) as GameObject;
                SwipeTeam team = null;
                switch (l.param.UnitType)
                {
                    case UNIT_TYPE.KNIGHT:
                        team = go.AddComponent<SwipeTeam_Knight>();
                        break;

                    case UNIT_TYPE.ARCHER:
                        team = go.AddComponent<SwipeTeam_Archer>();
                        break;

                    case UNIT_TYPE.CAVALRY:
                        team = go.AddComponent<SwipeTeam_Cavalry>();
                        break;

                    case UNIT_TYPE.TANK:
                        team = go.AddComponent<SwipeTeam_Tank>();
                        break;

                    case UNIT_TYPE.HEAVY_TANK:
                        team = go.AddComponent<SwipeTeam_HeavyTank>();
                        break;

                    case UNIT_TYPE.BOMBER:
                        team = go.AddComponent<SwipeTeam_Bomber>();
                        break;
                }

                if (team != null)
                {
                    team.transform_.position = new Vector3(0f, 0f, playMapSize.y);
                    team.transform_.rotation = Quaternion.identity;

                    team.unitType = l.param.UnitType;
                    team.PlayerNumber = l.soldierParam.PlayerNumber;
                    team.SetMemberCount(1);

                    team.transform.Find("SwordEffectOBJ").transform.position = team.transform.parent.transform.Find("SwordEffectOBJ").transform.position;
                    team.transform.Find("forward").transform.position = team.transform.parent.transform.Find("forward").transform.position;
                    team.MemberSetEnabled(false);
                }
                go.transform.parent = place;
                useObj.Add(go.name);
                l.preTroopList.Add(go);

                yield return new WaitForEndOfFrame();
            }
        }

        // usedassets
        GameDataHolder.Instance.ClearEffectAsset();
        // The effect asset registry is cleared and then given every name collected so far.
        foreach (var usedAsset in useObj)
        {
            GameDataHolder.Instance.AddEffectAsset(usedAsset);
        }

        // Pool entries never flagged bUse are dropped. Then, in the two invasion modes, the
        // invasion generals are added only when at least one of them already has a pool entry.
        if (bDefenceMode == false)
        {
            // 使われていない兵リソースを消しておく
            preInstancedObjectList.RemoveAll(l => (l.bUse == false));

            // 追加兵のモデルをセット
            if (GetInvasionGameInfo().InvasionMode == INVASION_MODE.TANO_KINGDOM || GetInvasionGameInfo().InvasionMode == INVASION_MODE.DEFENSE_BATTLE)
            {
                bool bAdd = false;
                foreach (var param in quest_maindata.InvasiondPlayerGeneralId)
                {
                    GeneralParameter generalParam = generalData.GetGeneralParameter( param.Id );
                    if (generalParam == null)
                        continue;

                    // bAdd becomes true when any invasion general with valid parameters already
                    // has a pool entry; IDs without parameters are skipped.
                    if (preInstancedObjectList.Exists(l => (l.param.GeneralNo == param.Id)))
                    {
                        bAdd = true;
                    }
                }

                // Only entries appended after this index are visited below, so count increases on
                // existing entries are not instantiated in this loop.
                int baseIndex = preInstancedObjectList.Count;

                // 追加兵のモデルを事前にセット
                foreach (var swipeGeneral in quest_maindata.InvasiondPlayerGeneralId)
                {
                    if (bAdd == false)
                        break;

                    AddPreInstancedList(generalData.GetGeneralParameter(swipeGeneral.Id), 0, false, swipeGeneral.Num);
                }
                for (int preIndex = baseIndex; preIndex < preInstancedObjectList.Count; preIndex++)
                {
                    GeneralParameter generalParam = preInstancedObjectList[preIndex].param;
                    // Only new entries whose unit type value is 10 or above are instantiated, and
                    // the switch attaches a component only for the six listed types.
                    if (generalParam.UnitType >= (UNIT_TYPE) 10)
                    {
                        SoldierParameter soldierParam = preInstancedObjectList[preIndex].soldierParam;

                        GameObject preFab = Instantiate(TelretiaAssetBundle.Load("Models/2D/" + soldierParam.GetModelName(generalParam.ElementType))) as GameObject;

                        for (int i = 0; i < preInstancedObjectList[preIndex].count; i++)
                        {
                            GameObject go = Instantiate(preFab) as GameObject;
                            SwipeTeam team = null;
                            switch (generalParam.UnitType)
                            {
                                case UNIT_TYPE.KNIGHT:
                                    team = go.AddComponent<SwipeTeam_Knight>();
                                    break;

                                case UNIT_TYPE.ARCHER:
                                    team = go.AddComponent<SwipeTeam_Archer>();
                                    break;

                                case UNIT_TYPE.CAVALRY:
                                    team = go.AddComponent<SwipeTeam_Cavalry>();
                                    break;

                                case UNIT_TYPE.TANK:
                                    team = go.AddComponent<SwipeTeam_Tank>();
                                    break;

                                case UNIT_TYPE.HEAVY_TANK:
                                    team = go.AddComponent<SwipeTeam_HeavyTank>();
                                    break;

                                case UNIT_TYPE.BOMBER:
                                    team = go.AddComponent<SwipeTeam_Bomber>();
                                    break;
                            }

                            if (team != null)
                            {
                                team.transform_.position = new Vector3(0f, 0f, playMapSize.y);
                                team.transform_.rotation = Quaternion.identity;

                                team.unitType = generalParam.UnitType;
                                team.PlayerNumber = soldierParam.PlayerNumber;
                                team.SetMemberCount(1);
                            }

                            go.transform.parent = place;
                            preInstancedObjectList[preIndex].preTroopList.Add(go);

                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
            }
        }

        // Battle time is held by keeping bStart false and pausing the world-time object;
        // battle_Init and battle_Awake then run one frame apart.
        GameObject worldTime = worldTimeOB;
        bStart = false;
        List<GameObject> ls = new List<GameObject>();
        ls.Add(worldTime);
        InformPauseObjects(true, ls);
        worldTime.SetActive(true);
        battle_Init();

        yield return new WaitForEndOfFrame();

        battle_Awake();

        yield return new WaitForEndOfFrame();

        // デバッグ検証モード時
        if (debugViewMode)
        {
            // Debug view mode shows both kings with fixed settings, starts the battle at once and
            // falls back to BattleWait; the flag is cleared so this block runs only once.
            Debug.Log( "検証モードで起動。" );
            // 司令官の表示
            if (prefKing)
            {
                King king = prefKing.GetComponent<King>();
                king.bFinish = false;
                languageDrop.Learned = true;
                battle.ChangeKing( languageDrop, 0 );
            }

            // 敵司令官の表示
            if (prefPlayerKing)
            {
                King king = prefPlayerKing.GetComponent<King>();
                king.SetPlayerNumber(1);
                king.InitVitality(999999);
                king.bFinish = false;
                battle.ChangeKing(languageDrop, 1);
            }

            debugViewMode = false;
            battle_Start();
            if (GetGameStat() == GameStat.Battle)
            {
                SetGameStat(GameStat.BattleWait);
            }

            if (GetInvasionGameInfo() != null && GetInvasionGameInfo().InvasionMode == INVASION_MODE.DEFENSE_BATTLE)
            {
                battle.SetHideEffectEnable(true);
            }
        }

        BattleSettingScript bSetting = GetComponent<BattleSettingScript>();
        // The ally language drop uses ID 0, and the enemy one is searched with ID 1, or 999 in
        // defence mode.
        battle.language = GetLanguageDropItem(0);
        int searchLanguageDropID = 1;
        if (bDefenceMode)
        {
            searchLanguageDropID = 999;
        }
        battle.enemyLanguage = GetLanguageDropItem(searchLanguageDropID);

        if (GetInvasionGameInfo() != null && GetInvasionGameInfo().InvasionMode == INVASION_MODE.DEFENSE_BATTLE)
        {
            if (bSetting != null)
            {
                bSetting.Init();
            }
        }

        // 味方司令官を再生成しないとアタッチしているチームが全滅するとき、司令官はインスタンスIDが前と同じになるので
        // キングのパーティクルが残ってしまうので
        {
            // The ally king is reset with large vitality and reassigned through ChangeKing, and
            // every player base is moved to kingPos, whose y value becomes the Z coordinate.
            if (prefKing)
            {
                King king = prefKing.GetComponent<King>();
                king.InitVitality(999999);
                king.bFinish = false;
                battle.ChangeKing( null, 0 );
                King.xxDebugModeOn_isMustLose = false;
            }

            for (int i = 0; i < playerBaseArray.Length; i++)
            {
                playerBaseArray[i].transform.position = new Vector3(kingPos.x, 0, kingPos.y);
            }
        }

        // The forbidden area is reset at its own position before the battle begins.
        if (forbiddenArea)
        {
            forbiddenArea.ChangeForbiddenPosition( forbiddenArea.myTransform.position, null, true );
        }

        // The camera's movable rect is centred on the origin and sized to the extended map: a 40
        // by 60 map gives Rect(-20, -30, 40, 60).
        MasterCamera camera = GetComponentInChildren<MasterCamera>();
        if (camera == null)
            yield return null;
        
        // 敵がマップ端に落ちないように、マップ拡張で広がった分に合わせてカメラのパラメータを変更
        camera.MovableRect = new Rect(extendMapData.mapSize.x * 0.5f * -1, extendMapData.mapSize.y * 0.5f * -1, extendMapData.mapSize.x, extendMapData.mapSize.y);

        if (!bDefenceMode)
        {
            WaveManager waveManager;
            if (GetQuestData() != null)
            {
                waveManager = GetQuestData().GetWaveManager();
            }
            else
            {
                waveManager = GetQuestData().GetWaveManager();
            }
            if(waveManager != null)
            {
                // The wave manager is told whether the LV2 decision is active, and invasion
                // battles with a positive DecisionBossXCount set the boss total and the time of
                // the next decision.
                waveManager.SetActiveLV2Decision(battleData.IsActiveLV2Decision());

                WaveManager.Boss waveBoss = waveManager.GetBossData();
                if (IsInvasionBattle() && battleData.DecisionBossXCount > 0)
                {
                    waveBoss.totalCount = battleData.DecisionBossXCount;
                    waveBoss.nextDecisionTime = GetInvasionBossTime(battleData.DecisionBossXCount);
                }

                // The boss models of each wave and of the wave boss, and in invasion battles the
                // enemy soldier models, are added to useObj once each.
                List<WaveManager.RuntimeData> wave = waveManager.GetRuntimeData();
                for (int i = 0; i < wave.Count; i++)
                {
                    BossData.BossParam param = bossData.GetBossParam(wave[i].BossID);
                    if (param == null)
                        continue;

                    string bossResourceName = param.Model;
                    if (useObj.Contains(bossResourceName))
                        continue;
                    useObj.Add(bossResourceName);
                }

                if (waveBoss != null)
                {
                    BossData.BossParam param = bossData.GetBossParam(waveBoss.id);
                    if (param != null)
                    {
                        string bossResourceName = param.Model;
                        if (!useObj.Contains(bossResourceName))
                            useObj.Add(bossResourceName);
                    }
                }
            }

            if (IsInvasionBattle())
            {
                foreach (TroopData enemyTroop in battleData.TroopData)
                {
                    GeneralParameter param = generalData.GetGeneralParameter(enemyTroop.Pid);
                    if (param == null) continue;

                    SoldierParameter soldierParam = generalData.GetSoldierParameter(param.UnitType, 1, true, param.ModelType, param.SoldierParamSubIndex);
                    if (soldierParam == null) continue;

                    string unitModelName = soldierParam.GetModelName(param.ElementType);
                    if (!useObj.Contains(unitModelName))
                        useObj.Add(unitModelName);
                }
            }
        }

        if (TelretiaOnlineProc.IsEnabled() && !battle.isReplay)
        {
            // The BGM is loaded and started only when online and outside replays.
            m_battle_properties.LoadBattleBGM(GetBattleBGMName().ToString());
            gui.StartBattleBGM();
        }

        // The world-time object stays active only in defence mode.
        if (!bDefenceMode)
        {
            worldTime.SetActive(false);
        }

        // bStart turns true just before the Battle state is set.
        bStart = true;
		// bStart and the Battle state together make IsTimeProgress true, so battle time starts
		// counting from this point.
		SetGameStat( GameStat.Battle );

            //回復スクロールの作成
            scroolData.CreateHealScroolObject();
            // One heal scroll is available at the start of the battle.
            healScroolNum = 1;

        if (TelretiaOnlineProc.IsEnabled() && !battle.isReplay)
        {
            // サーバーに報告
            gui.battleServer.startSendData = new Share.Battle_StartBattle_SendData();

            // The quest IDs sent depend on the battle kind: the con quest's parameter ID with its
            // con quest ID, the PvP quest ID, or the normal quest ID, with a con quest ID of 0 in
            // the last two cases.
            if (QuestParameterData.IsConQuest())
            {
                gui.battleServer.startSendData.questId = GetConParameterInfo().ID;
                gui.battleServer.startSendData.conQuestId = GetConQuestID(ConQuestData.CON_ACTION_TYPE_BATTLE);
            }
            else if (IsPvP())
            {
                gui.battleServer.startSendData.questId = pvpQuestID;
                gui.battleServer.startSendData.conQuestId = 0;
            }
            else
            {
                gui.battleServer.startSendData.questId = GetQuestID();
                gui.battleServer.startSendData.conQuestId = 0;
            }

            // 通常のメインのクエストならソフトフラグが立つ
            QuestParameter questParam = QuestParameterData.GetQuestParam(GetQuestID());
            if (questParam != null)
            {
                // questLevel is 1 when the quest's Question value is 2 or more outside invasion
                // battles, and 0 otherwise, including when the quest is unknown.
                if (questParam.Question >= 2 && IsInvasionBattle() == false)
                {
                    gui.battleServer.startSendData.questLevel = 1;   // soft
                }
                else
                {
                    gui.battleServer.startSendData.questLevel = 0;   // normal
                }
            }
            else
            {
                gui.battleServer.startSendData.questLevel = 0;   // normal
            }

            // There is one general entry per troop slot; slots without a general keep default
            // values.
            gui.battleServer.startSendData.generalInfos = new Share.BATTLE_GENERAL_INFO[swipeTroops.Count];
            for (int i = 0; i < swipeTroops.Count; i++)
            {
                if (swipeTroops[i].generalParam != null)
                {
                    gui.battleServer.startSendData.generalInfos[i].generalNo = swipeTroops[i].generalParam.GeneralNo;
                    m_battle_properties.battleServer.startSendData.generalInfos[i].level = PlayerGeneralDataList[i].GeneralLevel.Level;
                }
            }

            GameDataHolder gameData = GameDataHolder.Instance;
            // The helper entries follow GameDataHolder's helper list and store only troop numbers.
            gui.battleServer.startSendData.helperInfos = new Share.BATTLE_GENERAL_INFO[gameData.GetHelperTroopsList().Count];

            for (int i = 0; i < gui.battleServer.startSendData.helperInfos.Length; i++)
            {
                m_battle_properties.battleServer.startSendData.helperInfos[i].generalNo = gameData.GetHelperTroopsList()[i].TroopsNo;
            }
            gui.battleServer.startSendData.instanceID = gui.battleServer.instanceId;   // TelretiaOnlineProcでスレッドで設定する

            if (IsEvilStatusBattle() == true)
            {
                gui.battleServer.startSendData.evilStatus = 1;
            }
            else
            {
                gui.battleServer.startSendData.evilStatus = 0;
            }

            if (IsRaid())
            {
                // The raid HP, current charge and boss HP figures are sent halved, so an Hp of
                // 10000 is sent as 5000; phase data is added only when the raid has a boss.
                m_battle_properties.battleServer.startSendData.festivalInfo.raidId = ShareRaid.Instance.GetRaidInfo().BossGuardianNo;
                m_battle_properties.battleServer.startSendData.festivalInfo.participantCount = ShareRaid.Instance.GetRaidInfo().ParticipantCount;
                m_battle_properties.battleServer.startSendData.festivalInfo.raidType = ShareRaid.Instance.GetRaidInfo().RaidMode;
                m_battle_properties.battleServer.startSendData.festivalInfo.raidHp = ShareRaid.Instance.GetRaidInfo().Hp / 2;
                m_battle_properties.battleServer.startSendData.festivalInfo.powerLevel = ShareRaid.Instance.GetRaidInfo().Level;
                if (ShareRaid.Instance.GetRaidInfo().IsBoss())
                {
                    m_battle_properties.battleServer.startSendData.festivalInfo.spGaugeMax = ShareRaid.Instance.GetRaidInfo().BossPhaseDefineData.ChargeMax;
                    m_battle_properties.battleServer.startSendData.festivalInfo.spGaugeCurrent = ShareRaid.Instance.GetRaidInfo().BossPhaseDefineData.ChargeCurrent / 2;
                    m_battle_properties.battleServer.startSendData.festivalInfo.spPhaseCurrent = ShareRaid.Instance.GetRaidInfo().BossPhaseDefineData.Phase;
                    m_battle_properties.battleServer.startSendData.festivalInfo.spPhaseMax = ShareRaid.Instance.GetRaidInfo().BossPhaseDefineData.PhaseMax;
                    m_battle_properties.battleServer.startSendData.festivalInfo.bossCurrentHp = ShareRaid.Instance.GetRaidInfo().BossPhaseDefineData.BossCurrentHp / 2;
                }
            }

            if (GetInvasionGameInfo() != null)
            {
                gui.battleServer.startSendData.invasionMode = (int)GetInvasionGameInfo().InvasionMode;	// 何の侵略モードか
            }

            // The first string returned by EncodeGeneralInfo must parse as an int, or int.Parse
            // throws.
            gui.battleServer.startSendData.encodedCommander = int.Parse(gui.battleServer.EncodeGeneralInfo(gui.battleServer.startSendData.generalInfos)[0]); //司令官の番号を暗号化してサーバーに送る

            // Handles the server's start result. On success it stores the instance ID, marks the
            // battle verified, sets heirloomHit to 1 only for SUCCESS_KEY, and starts the battle
            // GUI and settings. On failure it shows an error whose two buttons both return to
            // BootScene. It is invoked right below with OK, so the success branch runs with
            // heirloomHit 0.
            Action<SERVER_BATTLE_CODE, Share.SERVER_CODE> started =
                (SERVER_BATTLE_CODE resultCode, Share.SERVER_CODE code) => {
                    if (resultCode != SERVER_BATTLE_CODE.SERVER_START_BATTLE_FAILED)
                    {
                        gui.battleServer.instanceId = gui.battleServer.startSendData.instanceID;
                        battle.instanceID = gui.battleServer.startSendData.instanceID;
                        battle.isServerVerified = true;
                        if (resultCode == SERVER_BATTLE_CODE.SUCCESS_KEY)
                        {
                            gui.battleServer.startSendData = null;
                            // 保存家宝が当たった
                            gui.battleServer.heirloomHit = 1;
                        }
                        else
                        {
                            gui.battleServer.startSendData = null;
                            gui.battleServer.heirloomHit = 0;
                        }
                        StartBattleGUI(); // QuestMenuのボタンとかからこれたどる
                        gui.InitBronze();

                        ButtonInfoVariables.SetIsQuestBattle(true);

                        BattleSettingScript setting = battleSetting;
                        if (setting != null)
                        {
                            Share.Battle_StartBattle_RecvData res = new Share.Battle_StartBattle_RecvData();
                            // GetInvasionGameInfo is read here without a null check. In a defense
                            // battle the boss ID comes from the king, and the AI table is changed
                            // when it is still unset (-1).
                            res.ChangedType = GetInvasionGameInfo().InvasionMode;
                            if (res.ChangedType == INVASION_MODE.DEFENSE_BATTLE)
                            {
                                res.BossID = m_King.GetBossID();
                                if (setting.GetAITableData() == -1)
                                {
                                    setting.TableChange();
                                }
                            }
                            else
                            {
                                res.ChangedAITableID = 0;
                            }

                            setting.SetDataFromServer(res);
                            setting.firstIsDown = IsTeamAIFirstIsDown();
                        }
                    }
                    else
                    {
                        StartCoroutine(gui.battleServer.ShowErrorDialog(gui.battleServer.GetErrorMessage(code),
                            () => { //OK
                                Destroy(gui.tapEffectCanvas);
                                SceneManager.ChangeScene("BootScene");
                            },
                            () => { //NG
                                Destroy(gui.tapEffectCanvas);
                                SceneManager.ChangeScene("BootScene");
                            }
                        ));
                    }
                    // Two result codes also show a notice. For the spirit mithril code, the
                    // mithril window data is refreshed with isWindowOpened briefly false when it
                    // was true or unset, and then set to true.
                    if (resultCode == SERVER_BATTLE_CODE.OPEN_DA_SOUKO || resultCode == SERVER_BATTLE_CODE.OPEN_SEIREI_MITHRIL)
                    {
                        switch (resultCode)
                        {
                            case SERVER_BATTLE_CODE.OPEN_DA_SOUKO:
                                gui.ShowNotice(NOTICE_TYPE.DA_SOUKO, null);
                                break;
                            case SERVER_BATTLE_CODE.OPEN_SEIREI_MITHRIL:
                                //バトル開始処理に入ってしまうため一時的にGUI_Mithril系の処理を引っ張ってきた
                                bool? seireiMithrilOpen = GUI_HatenaMark_Mithril.isWindowOpened;

                                if (seireiMithrilOpen == true || seireiMithrilOpen == null)
                                {
                                    //ミスリル団開放
                                    GUI_HatenaMark_Mithril.isWindowOpened = false;
                                    GUI_HatenaMark_Mithril.UpdateOpenData();
                                    GUI_HatenaMark_Mithril.isWindowOpened = true;
                                }
                                gui.battleServer.mithrilOpenData = null;

                                gui.ShowNotice(NOTICE_TYPE.SEIREI_MITHRIL, null);
                                break;
                        }
                    }
                };
            // The start was sent with the scene change (TelretiaStayProc.ServerCommProc): the battle scene loads only
            // after it succeeded.
            started(SERVER_BATTLE_CODE.OK, Share.SERVER_CODE.OK);
        }
        else
        {
            // Offline or in a replay the instance ID is 0.
            gui.battleServer.instanceId = 0;
        }
        
    }

    /// <summary>
    /// Returns the object list of the pool entry for this general and player, or null when there is
    /// none; the overload below matches by general number in the same way.
    /// </summary>
    private List<PreInstancedObject> GetPreInstanedObjectList(GeneralParameter param, int playerNo)
    {
        foreach (PreInstancedObjectList l in preInstancedObjectList)
        {
            if (l.param.GeneralNo == param.GeneralNo && l.playerNo == playerNo)
            {
                return l.objectList;
            }
        }

        return null;
    }

    private List<PreInstancedObject> GetPreInstanedObjectList(int generalNo, int playerNo)
    {
        PreInstancedObjectList found = preInstancedObjectList.Find(l => (l.param.GeneralNo == generalNo && l.playerNo == playerNo));
        return found != null ? found.objectList : null;
    }

    // 戦闘シーケンスが終了した時に勝敗を状態遷移する
    public void BattleEndCheck()
    {
        // 侵略バトル
        if (IsInvasionBattle())
        {
            // An invasion battle is won once no players remain, and a team battle once every wave
            // manager reports its waves ended; both outcomes stop the swipe effects and move the
            // king.
            if (players.Count == 0)
            {
                GameSet(GameStat.WinSeq);
                WinSeqKingMove();
                UpdateSwipeChargeEffect(false, Vector3.zero);
                UpdateSwipeEffect(false, Vector3.zero, false);
            }
        }
        // チームVSチーム戦
        else if (IsTeamBattle())
        {
            bool bGameEnd = true;
            foreach (WaveManager waveManager in waveManagers)
            {
                if (waveManager.IsWaveEnd() == false)
                {
                    bGameEnd = false;
                    break;
                }
            }
            
            if (bGameEnd)
            {
                GameSet(GameStat.WinSeq);
                WinSeqKingMove();
                UpdateSwipeChargeEffect(false, Vector3.zero);
                UpdateSwipeEffect(false, Vector3.zero, false);
            }
        }

        // 負けになった。
        if (IsBattleEnded() == false && playerCastle.GetVitality() == 0f)
        {
            // A loss is declared when the castle reaches zero and no end has been set yet; in raid
            // RAID mode the report is sent right here with end type 0.
            GameSet(GameStat.Lose);

	    if (IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == RAID_MODE.RAID)
            {
                BattleEndSetEndParam(0);
            }
        }

        // 勝敗が決まったら、戦果を算出して報告する
        if (gameStat == SwipeBattle.GameStat.WinSeq
            || gameStat == SwipeBattle.GameStat.Lose)
        {
            // PvP reports both outcomes, with 1 for a win and 2 for a loss; other battles report
            // only wins at this point, with end type 0.
            if (IsPvP())
            {
                int endType;
                if (gameStat == GameStat.WinSeq)
                {
                    endType = 1;
                }
                else
                {
                    endType = 2;
                }
                BattleEndSetEndParam(endType);
            }
            else
            {
                if (gameStat == GameStat.WinSeq)
                {
                    BattleEndSetEndParam(0);
                }
            }
        }
    }

    // 敗北アニメ終了時に実行される
    public void OnCompleteWinLoseAnim()
    {
        // The state advances only from GameOver, so a repeated call after GameOverShowed does
        // nothing.
        if (GetGameStat() == GameStat.GameOver)
        {
            GameSet(GameStat.GameOverShowed);
        }
    }

    // コンティニューのUIを出す
    private void ShowContinueWindow()
    {
        // The jewel cost is the server value when online and 10 offline or in a replay; the lose
        // animation is hidden when the window opens.
        if (TelretiaOnlineProc.IsEnabled() && !battle.isReplay)
        {
            gui.coninueJewelCost = TelretiaOnlineProc.ContinueJewelCost;
        }
        else
        {
            gui.coninueJewelCost = 10;
        }
        gui.isVisibleContinueWindow = true;
		gui.HideLoseAnim();
    }

    // コンティニューボタンが押された時
    public void OnClickContinueButton()
    {
        // The cost stored when the window opened is checked here, and BattleContinue receives the
        // outcome.
        ContinueAsync(gui.coninueJewelCost, BattleContinue);
    }

    // 断念するが押された時
    public void OnClickGiveupButton()
    {
        BattleGiveup();
    }

    // コンティニューしても大丈夫か聞く
    public void ContinueAsync(int needJewelCnt, Action<bool> callback)
    {
        // Fails at once when the player lacks the jewels. Online, it shows the communicating
        // indicator and asks the server with continueCount, passing the callback on. Offline, it
        // deducts the jewels locally and succeeds immediately: 30 jewels and a cost of 10 leave
        // 20.
        SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();

        // コンティニューに必要な分のジュエルを持っているかチェック
        if (data.IsLackJewel(needJewelCnt))
        {
            callback.Invoke(false);
        }
        else
        {
            // サーバーの場合は、サーバーに問い合わせる
            if (TelretiaOnlineProc.IsEnabled() && !battle.isReplay)
            {
                if (GUI_ServerCommunicate.Instance != null)
                {
                    GUI_ServerCommunicate.Instance.show = true;
                }

                // サーバーに問い合わせ
                TelretiaOnlineProc.instance.StartCoroutine(TelretiaOnlineProc.ReqContinue(continueCount, callback));
            }
            // オフラインの場合はすぐにコンティニューできる
            else
            {
                data.SetJewel(data.jewel - needJewelCnt);

                callback.Invoke(true);
            }
        }
    }

    // コンティニューする
    public void BattleContinue(bool isContinue)
    {
        // Hides the communicating indicator shown by ContinueAsync, then either starts the
        // continue coroutine or shows the not-enough-jewels alert.
        if (TelretiaOnlineProc.IsEnabled() && !battle.isReplay)
        {
            if (GUI_ServerCommunicate.Instance != null)
            {
                GUI_ServerCommunicate.Instance.show = false;
            }
        }

        // コンティニューする
        if (isContinue)
        {
            // The coroutine is started by its string name with an argument of 1f, so renaming
            // StartContinue breaks this call without a compile error.
            StartCoroutine("StartContinue", 1f);
        }
        else
        {
            // コンティニューするのに必要なデータを持っていない場合はエラーを表示
            gui.ShowAlertWindow("聖霊石が足りません", "聖霊石が不足しているため\nコンティニューすることができません。", OnPushCantContinueOKButton);
        }

    }
}
