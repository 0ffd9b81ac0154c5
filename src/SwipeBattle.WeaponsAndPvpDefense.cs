/*
 * Applies weapon bonuses to per-team combat parameters and prepares the pooled troop objects
 * before a battle. It also sets up the three defended walls of a PvP match, records their makeup
 * for the end-of-battle results, and ticks the king's timed repairs and the temporary troop
 * selection locks each frame. CalcWeaponParam writes to both the parameter struct it is given and
 * shared fields (gold, king repair, SP skill time), which UpdateKingRepair later reads. The
 * boss-charge explanation window stores the current game state before pausing and restores it on
 * close, so Show must precede Close. Camera shake is armed by CameraShake and started after its
 * delay by CameraShakeUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Folds the weapon's two advantage slots into param: slot 1 (Type1/Value1) first, then slot 2,
	/// so order matters when one is additive and the other a multiplier. For example, attack 100
	/// with ATTACK 20 then ATTACK_MUL 10 gives (100+20)*1.1 = 132, while the reverse gives 110+20 =
	/// 130. Percent values become factors as 1 + value*0.01, so 25 means *1.25. Only expRate is
	/// reset here; every other field must be initialised by the caller.
	/// </summary>
	private void CalcWeaponParam(int teamIndex, ref WeaponCalcedParameter param, ItemData.WeaponParam weaponParam)
	{
		// expRate is reset before the null check, so even a team without a weapon gets a neutral
		// rate of 1.
		param.expRate = 1f;
		if (weaponParam == null)
		{
			return;
		}
		// Unlike param, the GOLD, KING_REPAIR and SPSKILL cases below change fields shared across
		// calls, so calling this twice for the same team adds those bonuses twice.
		ItemData.AdvantageParameter advantageParam = weaponParam.AdvantageParam;
		for (int i = 0; i < 2; i++)
		{
			Share.WEAPON_ADVANTAGE_TYPE type = advantageParam.Type1;
			int value = advantageParam.Value1;
			if (i == 1)
			{
				type = advantageParam.Type2;
				value = advantageParam.Value2;
			}
			switch (type)
			{
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK:
				// A flat attack bonus is only added to an attack kind the unit already has, so a
				// unit with zero range attack stays at zero.
				if (param.attack != 0f)
				{
					param.attack += value;
				}
				if (param.RangeAttack != 0f)
				{
					param.RangeAttack += value;
				}
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_MUL:
				param.attack *= 1f + value * 0.01f;
				param.RangeAttack *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE:
				param.SortieGauge += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE_MUL:
				param.SortieGauge *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SPEED:
				param.MaxMoveSpeed += value;
				param.moveVelocity += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SPEED_MUL:
				param.MaxMoveSpeed *= 1f + value * 0.01f;
				param.moveVelocity *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.MOVEVELOCITY:
				param.moveVelocity += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.MOVEVELOCITY_MUL:
				param.moveVelocity *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ACTION:
				param.ActionCount += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.COMBO:
				param.comboCount += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.COMBO_MUL:
				// Combo count stays an int and rounds up: 3 combos with value 50 gives ceil(4.5) =
				// 5.
				param.comboCount = (int)Math.Ceiling(param.comboCount * (1f + value * 0.01f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.EXP:
				param.expAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.EXP_MUL:
				param.expRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.GOLD:
				// Gold bonuses go to shared fields rather than to param, so they build up over
				// every call.
				goldAddValue += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.GOLD_MUL:
				goldRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.USE_POPULATION:
				param.UsePopulation += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.USE_POPULATION_MUL:
				param.UsePopulation *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_RANGE:
				param.AttackRadius += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_RANGE_MUL:
				param.AttackRadius *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.RANGE_ATTACK_RANGE:
				param.RangeAttackRadius += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.RANGE_ATTACK_RANGE_MUL:
				param.RangeAttackRadius *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.BASE_POPULATION:
				param.basePopulation += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.BASE_POPULATION_MUL:
				// Rounded up like comboCount: a base population of 7 with value 10 gives ceil(7.7)
				// = 8.
				param.basePopulation = (int)Math.Ceiling(param.basePopulation * (1f + value * 0.01f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.VITALITY:
				param.maxhp += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.VITALITY_MUL:
				param.maxhp *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_INTERVAL:
				param.AttackDuration += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_INTERVAL_MUL:
				param.AttackDuration *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ELEMENT_REVISION_GOOD:
				// These four element cases overwrite instead of accumulating, so if both slots
				// carry the same type the second slot's value wins.
				param.elementRevisionGood = value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ELEMENT_REVISION_BAD:
				param.elementRevisionBad = value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_ELEMENT_GOOD:
				param.damageElementGood = value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_ELEMENT_BAD:
				param.damageElementBad = value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_FIRE:
				// elementParams is indexed by element: 0 fire, 1 leaf, 2 water, 3 bright, 4 dark,
				// matching the case names.
				param.elementParams[0].attackAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_FIRE_MUL:
				param.elementParams[0].attackRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_LEAF:
				param.elementParams[1].attackAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_LEAF_MUL:
				param.elementParams[1].attackRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_WATER:
				param.elementParams[2].attackAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_WATER_MUL:
				param.elementParams[2].attackRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_BRIGHT:
				param.elementParams[3].attackAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_BRIGHT_MUL:
				param.elementParams[3].attackRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_DARK:
				param.elementParams[4].attackAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.ATTACK_TO_DARK_MUL:
				param.elementParams[4].attackRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_FIRE:
				param.elementParams[0].damageCutAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_FIRE_MUL:
				param.elementParams[0].damageCutRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_LEAF:
				param.elementParams[1].damageCutAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_LEAF_MUL:
				param.elementParams[1].damageCutRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_WATER:
				param.elementParams[2].damageCutAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_WATER_MUL:
				param.elementParams[2].damageCutRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_BRIGHT:
				param.elementParams[3].damageCutAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_BRIGHT_MUL:
				param.elementParams[3].damageCutRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_DARK:
				param.elementParams[4].damageCutAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.DAMAGE_CUT_DARK_MUL:
				param.elementParams[4].damageCutRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.CHARGE_TIME:
				// Charge time takes the value as hundredths: value 10 adds 0.1.
				param.chargeTime += value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SPGAUGE:
				param.spGaugeAdd += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SPGAUGE_MUL:
				param.spGaugeRate *= 1f + value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.KING_REPAIR:
				// King repair goes into the shared KingRepairDataD list, merged by interval, and
				// UpdateKingRepair applies it every interval. The flat form carries an amount and
				// no rate; the _MUL form carries a rate of value*0.01 of the king's max vitality.
				AddKingRepairList(ref KingRepairDataD, new KingRepairData(kingRepairInterval, value, 0f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.KING_REPAIR_MUL:
				AddKingRepairList(ref KingRepairDataD, new KingRepairData(kingRepairInterval, 0f, value * 0.01f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.LAND_EFFECT_REDUCTION_MUL:
				param.landEffectReduction += value * 0.01f;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.RAMPART_EFFICACIOUS_POWER:
				SwipeTeam.AddEfficaciousPower(ref param.EfficaciousPowerList, new SwipeTeam.EfficaciousPower(SwipeTeam.EFFICACIOUS_TARGET_TYPE.RAMPART, 0, value, 0f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.RAMPART_EFFICACIOUS_POWER_MUL:
				SwipeTeam.AddEfficaciousPower(ref param.EfficaciousPowerList, new SwipeTeam.EfficaciousPower(SwipeTeam.EFFICACIOUS_TARGET_TYPE.RAMPART, 0, 0f, 1f + value * 0.01f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.OBSTACLE_EFFICACIOUS_POWER:
				SwipeTeam.AddEfficaciousPower(ref param.EfficaciousPowerList, new SwipeTeam.EfficaciousPower(SwipeTeam.EFFICACIOUS_TARGET_TYPE.OBSTACLE, 0, value, 0f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.OBSTACLE_EFFICACIOUS_POWER_MUL:
				SwipeTeam.AddEfficaciousPower(ref param.EfficaciousPowerList, new SwipeTeam.EfficaciousPower(SwipeTeam.EFFICACIOUS_TARGET_TYPE.OBSTACLE, 0, 0f, 1f + value * 0.01f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.STUN:
				param.refAttackEffects.Add(new AttackEffectStun(value, 3f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.BLOWN:
				// The second argument is value divided by 0.2, so value 1 gives 5.
				param.refAttackEffects.Add(new AttackEffectBlow(0.2f, value / 0.2f));
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SPSKILL_EFFECT_TIME:
				// teamIndex is used only here, to choose which team's SP skill timing is extended.
				m_SPSkillEffectTimesD[teamIndex].seconds += value;
				break;
			case Share.WEAPON_ADVANTAGE_TYPE.SPSKILL_EFFECT_TIME_MUL:
				m_SPSkillEffectTimesD[teamIndex].timeRange *= 1f + value * 0.01f;
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the list of objects to create ahead of battle: keeps the enemy (playerNo 1)
	/// entries, adds the player's deck generals as player 0, then adds every enemy unit that any
	/// wave can spawn. Does nothing unless isUsePreInstancedObject is set.
	/// </summary>
	private void InitUsePreInstancedObject(bool immediate)
	{
		if (!isUsePreInstancedObject)
		{
			return;
		}
		List<int> enemyGeneralNoList = new List<int>();
		List<PreInstancedObjectList> enemyObjectList = new List<PreInstancedObjectList>();
		// Existing enemy entries are kept with their use count reset to 0, and every other entry
		// is dropped when the list is replaced below.
		foreach (PreInstancedObjectList preInstancedObject in preInstancedObjectList)
		{
			if (preInstancedObject.playerNo == 1)
			{
				enemyGeneralNoList.Add(preInstancedObject.param.GeneralNo);
				preInstancedObject.useCount = 0;
				enemyObjectList.Add(preInstancedObject);
			}
		}
		preInstancedObjectList = enemyObjectList;
		List<int> playerGeneralNoList = new List<int>();
		foreach (ButtonParameter buttonParameter in ButtonParameters)
		{
			GameData.GeneralParameter generalParameter = gameData.GetGeneralParameter(buttonParameter.GeneralNo);
			// Called even when generalParameter is null; only the number list below skips null
			// results.
			AddPreInstancedList(generalParameter, 0, false, 0);
			if (generalParameter != null)
			{
				playerGeneralNoList.Add(generalParameter.GeneralNo);
			}
		}
		// The pool gets the enemy general numbers with side 1 and the player's with side 0, then
		// resetbeforeall is called, all before the spawn walk adds the waves' units.
		TroopsPool.Single.destroyExclusionTroops(enemyGeneralNoList.ToArray(), 1);
		TroopsPool.Single.destroyExclusionTroops(playerGeneralNoList.ToArray(), 0);
		TroopsPool.Single.resetbeforeall();
		foreach (WaveManager waveManager in waveManagers)
		{
			for (int i = 0; i < waveManager.WaveParameters.Length; i++)
			{
				// Wave numbers passed to GetSpawnPointList start at 1, so index i maps to wave i +
				// 1.
				List<SwipeSpawnPoint> spawnPointList = waveManager.GetSpawnPointList(i + 1);
				foreach (SwipeSpawnPoint spawnPoint in spawnPointList)
				{
					foreach (SwipeSpawnPoint.SpawnParameter spawnParam in spawnPoint.SpawnParameters)
					{
						if (spawnParam.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER || spawnParam.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS)
						{
							bool isMiddleBoss = false;
							if (spawnParam.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS)
							{
								isMiddleBoss = true;
							}
							GameData.GeneralParameter generalParameter2 = gameData.GetGeneralParameter(spawnParam.ParameterNo);
							// Soldiers and middle bosses are added with a final argument of 1;
							// ambushes below pass their position count instead.
							AddPreInstancedList(generalParameter2, 1, isMiddleBoss, 1);
						}
						else if (spawnParam.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.AMBUSH)
						{
							GameData.AmbushParameter ambushParameter = gameData.GetAmbushParameter(spawnParam.ParameterNo);
							int generalNo = ambushParameter.GeneralNo;
							// An ambush whose GeneralNo is 0 takes its general from the spawn
							// parameter's GroupNo.
							if (generalNo == 0)
							{
								generalNo = spawnParam.GroupNo;
							}
							GameData.GeneralParameter generalParameter3 = gameData.GetGeneralParameter(generalNo);
							AddPreInstancedList(generalParameter3, 1, false, gameData.GetPositionParameter(ambushParameter.PositionNo).Position.Length);
						}
					}
				}
			}
		}
		// isPreInstancing is set before the coroutine starts, so code that checks it sees
		// instancing as running from the first frame. The coroutine is started by name with
		// immediate as its argument.
		isPreInstancing = true;
		StartCoroutine("CreatePreInstancedGenerals", immediate);
	}

	/// <summary>
	/// Builds the enemy side of a PvP battle: picks the defense data source, sets rampart vitality,
	/// removes the scene's spawn points, and fills PvPEnemyParameters for walls 1 to 3, each as a
	/// boss (guardian) wall or a five-general team wall. Returns at once outside PvP and in
	/// development mode.
	/// </summary>
	private void PvpDefenseSetting()
	{
		if (!IsPvP())
		{
			return;
		}
		if (battleSetting.IsDevelopmentMode())
		{
			return;
		}
		Share.VersusDefenseTeamData defenseTeamData = null;
		// In the tutorial, defenseTeamData stays null, so every later use of it is guarded by the
		// same tutorial check.
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
		{
			if (TelretiaOnlineProc.IsEnabled())
			{
				// With online enabled, local data reads team 0 from GameDataHolder; otherwise the
				// defense team and four plan product statuses come from the online process.
				if (battleSetting.isLocalData)
				{
					defenseTeamData = GameDataHolder.Instance.GetVersusDefenseTeamData(0);
				}
				else
				{
					onlineDefenseTeamData = TelretiaOnlineProc.getVersusDefenseTeamData();
					pvpPlan.planProduct1 = TelretiaOnlineProc.getPvPPlanProduct(1).PlanStatus;
					pvpPlan.planProduct2 = TelretiaOnlineProc.getPvPPlanProduct(2).PlanStatus;
					pvpPlan.planProduct3 = TelretiaOnlineProc.getPvPPlanProduct(3).PlanStatus;
					pvpPlan.planProduct4 = TelretiaOnlineProc.getPvPPlanProduct(4).PlanStatus;
					defenseTeamData = onlineDefenseTeamData;
				}
			}
			else
			{
				GameDataHolder gameDataHolder = GameDataHolder.Instance;
				int teamIndex;
				if (battleSetting.isLocalData)
				{
					teamIndex = 0;
				}
				else
				{
					// Offline, non-local data asks GameDataHolder for team -1.
					teamIndex = -1;
				}
				defenseTeamData = gameDataHolder.GetVersusDefenseTeamData(teamIndex);
			}
		}
		else
		{
			// Tutorial plan products are fixed at 40/20/20/20, a total of 100.
			pvpPlan.planProduct1 = 40;
			pvpPlan.planProduct2 = 20;
			pvpPlan.planProduct3 = 20;
			pvpPlan.planProduct4 = 20;
		}
		SwipeRampart[] ramparts;
		if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
		{
			PvPEnemyUserName = defenseTeamData.PlayerName;
			PvPEnemyRanking = defenseTeamData.ranking;
			PvPEnemyRank = defenseTeamData.rank;
			PvpRanking = defenseTeamData.pvpRanking;
			isPvPEnemyNpc = defenseTeamData.Cpu;
			ramparts = UnityEngine.Object.FindObjectsOfType(typeof(SwipeRampart)) as SwipeRampart[];
			for (int i = 0; i < ramparts.Length; i++)
			{
				ramparts[i].gameObject.SetActive(true);
				// Every rampart in the scene is activated and given the defender's home hit
				// points; the tutorial uses a fixed 15000 instead.
				ramparts[i].InitVitality(defenseTeamData.GetHomeHitPoints);
			}
			PvPLeaderTroops = defenseTeamData.LeaderTroops;
		}
		else
		{
			// The tutorial shows a fixed enemy name and ranking values and has no leader troops.
			PvPEnemyUserName = "チュートリアル";
			PvPEnemyRanking = 100;
			PvPEnemyRank = 1;
			PvpRanking = 100;
			isPvPEnemyNpc = false;
			ramparts = UnityEngine.Object.FindObjectsOfType(typeof(SwipeRampart)) as SwipeRampart[];
			for (int j = 0; j < ramparts.Length; j++)
			{
				ramparts[j].gameObject.SetActive(true);
				ramparts[j].InitVitality(15000f);
			}
			PvPLeaderTroops = null;
		}
		SwipeSpawnPoint[] spawnPoints = UnityEngine.Object.FindObjectsOfType(typeof(SwipeSpawnPoint)) as SwipeSpawnPoint[];
		for (int k = 0; k < spawnPoints.Length; k++)
		{
			// Each spawn point is deactivated before Destroy because Unity only destroys objects
			// at the end of the frame, so this stops it taking part in the current frame. Walls
			// that need a boss create their own spawn point below.
			spawnPoints[k].gameObject.SetActive(false);
			UnityEngine.Object.Destroy(spawnPoints[k].gameObject);
		}
		// Exactly three walls are set up; wall index l matches RampartNo l + 1 on both the wave
		// manager and the rampart.
		PvPEnemyParameters = new PvPDefenseParameter[3];
		for (int l = 0; l < 3; l++)
		{
			if (IsPvP() && !SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
			{
				// The end-of-battle record starts each wall at the defender's home hit points.
				m_EndTimeWork.rampartResults[l].rampartVitality = defenseTeamData.GetHomeHitPoints;
			}
			PvPEnemyParameters[l] = new PvPDefenseParameter();
			// Five general slots and five troop entries per wall. Boss walls replace
			// RampartGenerals with an empty array, so their Troops entries are never filled.
			PvPEnemyParameters[l].RampartGenerals = new ButtonParameter[5];
			PvPEnemyParameters[l].Troops = new Share.TroopsData[5];
			for (int m = 0; m < 5; m++)
			{
				PvPEnemyParameters[l].RampartGenerals[m] = new ButtonParameter();
			}
			Share.VersusDefenseTeamWallData wallData = null;
			if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
			{
				wallData = defenseTeamData.GetWallData(l);
			}
			WaveManager waveManager = null;
			foreach (WaveManager item in waveManagers)
			{
				if (item.RampartNo == l + 1)
				{
					waveManager = item;
					break;
				}
			}
			SwipeRampart rampart = null;
			for (int n = 0; n < ramparts.Length; n++)
			{
				if (ramparts[n].RampartNo == l + 1)
				{
					rampart = ramparts[n];
					break;
				}
			}
			if (m_Tutorial != null)
			{
				// A tutorial wall whose first general has a number but level 0 is treated as a
				// boss: it gets a BOSS spawn point in front of the wave manager and a DRAGON
				// battle type; any other tutorial wall copies all five generals.
				if (TutorialEnemyParameters[l].RampartGenerals[0].GeneralNo != 0 && TutorialEnemyParameters[l].RampartGenerals[0].Level == 0)
				{
					SwipeSpawnPoint spawnPoint = CreateSpawnPoint(waveManager.transform.position + new Vector3(0f, 0f, spawnPointOffsetZ), waveManager);
					spawnPoint.StationInit(1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS, TutorialEnemyParameters[l].RampartGenerals[0].GeneralNo, 0, 0, 0, null, 0f);
					rampart.mBattleType = BATTLE_TYPE.DRAGON;
					waveManager.AddSpawnPointList(spawnPoint);
					PvPEnemyParameters[l].RampartGenerals = new ButtonParameter[0];
					PvPEnemyParameters[l].DefenseLeaderIdx = -1;
				}
				else
				{
					rampart.mBattleType = BATTLE_TYPE.TEAM;
					for (int num = 0; num < 5; num++)
					{
						PvPEnemyParameters[l].RampartGenerals[num].GeneralNo = TutorialEnemyParameters[l].RampartGenerals[num].GeneralNo;
						PvPEnemyParameters[l].RampartGenerals[num].Level = TutorialEnemyParameters[l].RampartGenerals[num].Level;
						PvPEnemyParameters[l].RampartGenerals[num].LimitExceedCount = TutorialEnemyParameters[l].RampartGenerals[num].LimitExceedCount;
					}
					PvPEnemyParameters[l].DefenseLeaderIdx = -1;
				}
			}
			else if (wallData.IsGuardian)
			{
				// A guardian wall is offset along Z from its wave manager by spawnPointOffsetZ and
				// fought as a DRAGON battle with no generals or leader.
				SwipeSpawnPoint guardianSpawnPoint = CreateSpawnPoint(waveManager.transform.position + new Vector3(0f, 0f, spawnPointOffsetZ), waveManager);
				guardianData = wallData.Guardian.Param;
				guardianSpawnPoint.StationInit(1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS, wallData.Guardian.GuardianNo, 0, 0, 0, null, 0f);
				rampart.mBattleType = BATTLE_TYPE.DRAGON;
				waveManager.AddSpawnPointList(guardianSpawnPoint);
				PvPEnemyParameters[l].RampartGenerals = new ButtonParameter[0];
				PvPEnemyParameters[l].DefenseLeaderIdx = -1;
				if (IsPvP())
				{
					// defenseType 1 marks a guardian wall in the results and 2 a team wall.
					m_EndTimeWork.rampartResults[l].defenseType = 1;
					m_EndTimeWork.rampartResults[l].guardianNo = wallData.Guardian.GuardianNo;
					m_EndTimeWork.rampartResults[l].guardianLevel = guardianData.level;
					m_EndTimeWork.rampartResults[l].guardianGrade = guardianData.grade;
					m_EndTimeWork.rampartResults[l].guardianLimitBreak = guardianData.limitBreak;
					m_EndTimeWork.rampartResults[l].leaderIndex = -1;
					// The guardian has four skill slots; only numbers above 0 are recorded.
					for (int num2 = 0; num2 < 4; num2++)
					{
						int skillNo = guardianData.GetSkillNo(num2);
						if (skillNo > 0)
						{
							PvPEndGuardianSkill guardianSkill = new PvPEndGuardianSkill();
							guardianSkill.skillNo = skillNo;
							m_EndTimeWork.rampartResults[l].guardianSkills.Add(guardianSkill);
						}
					}
				}
			}
			else
			{
				rampart.mBattleType = BATTLE_TYPE.TEAM;
				if (IsPvP())
				{
					m_EndTimeWork.rampartResults[l].defenseType = 2;
				}
				for (int num3 = 0; num3 < 5; num3++)
				{
					Share.TroopsData troopsData = defenseTeamData.GetTroopsData(l, num3);
					int generalNo = 0;
					int level = 0;
					int limitExceedCount = 0;
					int weaponNo = 0;
					// A missing slot, or one with no PLVMaster, keeps general, level, limit count
					// and weapon at 0.
					if (troopsData != null && troopsData.PLVMaster != null)
					{
						generalNo = troopsData.TroopsNo;
						level = troopsData.Level;
						limitExceedCount = troopsData.LimitExceedCount;
						if (troopsData.WeaponPara != null)
						{
							weaponNo = troopsData.WeaponPara.WeaponId;
						}
					}
					PvPEnemyParameters[l].RampartGenerals[num3].GeneralNo = generalNo;
					PvPEnemyParameters[l].RampartGenerals[num3].Level = level;
					PvPEnemyParameters[l].RampartGenerals[num3].LimitExceedCount = limitExceedCount;
					PvPEnemyParameters[l].RampartGenerals[num3].WeaponNo = weaponNo;
					if (!IsPvP())
					{
						// Outside PvP, only the enemy parameters are filled and the result record
						// is skipped.
						continue;
					}
					m_EndTimeWork.rampartResults[l].troops[num3].generalNo = generalNo;
					m_EndTimeWork.rampartResults[l].troops[num3].level = level;
					// Written for each slot, but the value is the same wall-level leaderPos every
					// time.
					m_EndTimeWork.rampartResults[l].leaderIndex = wallData.leaderPos;
					if (troopsData != null)
					{
						m_EndTimeWork.rampartResults[l].troops[num3].troopsNum = troopsData.troopsNum;
						BattleEndTroops endTroops = m_EndTimeWork.rampartResults[l].troops[num3];
						int endWeaponNo;
						if (troopsData.WeaponPara == null)
						{
							endWeaponNo = 0;
						}
						else
						{
							endWeaponNo = troopsData.WeaponPara.WeaponId;
						}
						endTroops.weaponNo = endWeaponNo;
						// In the results, a weapon number of 0 is stored as -1.
						if (m_EndTimeWork.rampartResults[l].troops[num3].weaponNo == 0)
						{
							m_EndTimeWork.rampartResults[l].troops[num3].weaponNo = -1;
						}
						m_EndTimeWork.rampartResults[l].troops[num3].limitExceedCount = troopsData.LimitExceedCount;
					}
				}
				// The battle leader index comes from leaderInPos, while the result record above
				// uses leaderPos.
				PvPEnemyParameters[l].DefenseLeaderIdx = wallData.leaderInPos;
			}
			// Converts every general slot into troop data; a boss wall has no slots, so nothing is
			// converted.
			for (int num4 = 0; num4 < PvPEnemyParameters[l].RampartGenerals.Length; num4++)
			{
				PvPEnemyParameters[l].Troops[num4] = PvPEnemyParameters[l].RampartGenerals[num4].ConvertTroopsData();
			}
		}
	}

	/// <summary>
	/// Runs once per frame for both repair lists (KingRepairDataA and the weapon list
	/// KingRepairDataD). Each entry's timer grows by deltaTime; when it reaches its interval the
	/// king heals repairValue + repairRate * max vitality, e.g. 100 + 0.02 * 5000 = 200. The
	/// interval is then subtracted rather than the timer zeroed: timer 4.9 with interval 5 and
	/// delta 0.2 heals and keeps 0.1.
	/// </summary>
	private void UpdateKingRepair()
	{
		bool isRepaired = false;
		for (int i = 0; i < KingRepairDataA.Count; i++)
		{
			KingRepairData repairData = KingRepairDataA[i];
			repairData.timer += Time.deltaTime;
			if (repairData.timer >= repairData.interval)
			{
				float repairValue = repairData.repairValue;
				repairValue += repairData.repairRate * king.GetMaxVitality();
				king.RepairVitality(repairValue);
				isRepaired = true;
				// Only one heal per entry per frame, even if the timer has passed several
				// intervals.
				repairData.timer -= repairData.interval;
			}
			// The updated entry is stored back at the same index so the new timer is kept.
			KingRepairDataA[i] = repairData;
		}
		for (int j = 0; j < KingRepairDataD.Count; j++)
		{
			KingRepairData weaponRepairData = KingRepairDataD[j];
			weaponRepairData.timer += Time.deltaTime;
			if (weaponRepairData.timer >= weaponRepairData.interval)
			{
				float weaponRepairValue = weaponRepairData.repairValue;
				weaponRepairValue += weaponRepairData.repairRate * king.GetMaxVitality();
				king.RepairVitality(weaponRepairValue);
				isRepaired = true;
				weaponRepairData.timer -= weaponRepairData.interval;
			}
			KingRepairDataD[j] = weaponRepairData;
		}
		// One heal effect is emitted per frame at the king's position, however many entries fired.
		if (isRepaired)
		{
			ParticleSystem healEffect = HealEffect;
			healEffect.Emit(m_King.TransformComponent.position, m_King.TransformComponent.forward, healEffect.startSize, healEffect.startLifetime, healEffect.startColor);
		}
	}

	/// <summary>
	/// Merges repair entries that share an interval: adding value 50 to an existing entry at the
	/// same interval with value 100 gives one entry of 150, and rates add up the same way. New
	/// intervals are appended.
	/// </summary>
	private void AddKingRepairList(ref List<KingRepairData> list, KingRepairData data)
	{
		KingRepairData addData = data;
		int index = list.FindIndex((KingRepairData x) => x.interval == addData.interval);
		if (index >= 0)
		{
			KingRepairData repairData = list[index];
			repairData.repairValue += addData.repairValue;
			repairData.repairRate += addData.repairRate;
			list[index] = repairData;
		}
		else
		{
			list.Add(addData);
		}
	}

	/// <summary>
	/// Locks each listed troop number for time seconds. A number that is already locked is skipped,
	/// so its remaining time is not extended.
	/// </summary>
	public void StartCantSelectTroops(float time, List<int> troopsNoList)
	{
		foreach (int troopsNo in troopsNoList)
		{
			int no = troopsNo;
			if (!cantSelectTroopsList.Exists((CantSelectTroopsData x) => x.troopsNo == no))
			{
				CantSelectTroopsData cantSelectTroopsData = new CantSelectTroopsData(no, time);
				cantSelectTroopsList.Add(cantSelectTroopsData);
				// Locking the planned troop while planned uses remain raises
				// isPlanTroopsCantSelect.
				if (no == pvpPlan.planTroopsNo && planTroopsRemain > 0)
				{
					isPlanTroopsCantSelect = true;
				}
			}
		}
	}

	/// <summary>
	/// Advances every lock once and rebuilds the list with only those whose remaining time is still
	/// above 0; a lock at exactly 0 is dropped.
	/// </summary>
	private void UpdateCantSelectTroops()
	{
		if (cantSelectTroopsList.Count <= 0)
		{
			return;
		}
		List<CantSelectTroopsData> list = new List<CantSelectTroopsData>();
		foreach (CantSelectTroopsData cantSelectTroopsData in cantSelectTroopsList)
		{
			cantSelectTroopsData.Update();
			if (cantSelectTroopsData.remainTime > 0f)
			{
				list.Add(cantSelectTroopsData);
			}
		}
		cantSelectTroopsList = list;
	}

	/// <summary>
	/// True while the troop number has any lock in the list.
	/// </summary>
	private bool IsCantSelectTroops(int troopsNo)
	{
		int no = troopsNo;
		return cantSelectTroopsList.Exists((CantSelectTroopsData x) => x.troopsNo == no);
	}

	public void TutorialFinished(GameStat stat)
	{
		// If kill animations are queued, they play first instead of setting the final game state
		// here.
		if (KillAnimList.Count > 0)
		{
			StartKillAnimation();
		}
		else
		{
			GameSet(stat);
		}
	}

	/// <summary>
	/// Shown once per device: the PlayerPrefs key is written only when the window is closed, so it
	/// appears again if the battle ends before closing. The game state is saved before switching to
	/// TutorialExplain so the close handler can restore it.
	/// </summary>
	public void ShowBossChargeWindow()
	{
		if (PlayerPrefs.HasKey("BossChargeInfo"))
		{
			return;
		}
		if (tutorialWindow == null)
		{
			// The tutorial window is created on first use and then reused.
			tutorialWindow = Gui.Root.Instance.setupTutorial();
		}
		tutorialWindow.gameObject.SetActive(true);
		tutorialWindow.ShowBossChargeWindow(CloseBossChargeWindow);
		// All sounds pause except the environment sound and the current boss's die and appear
		// sounds.
		SingletonMonoBehaviour<SoundPlayer>.Instance.Pause(GetTutorialPauseIgnoreSEList());
		savedGameStat = GetGameStat();
		GameSet(GameStat.TutorialExplain);
	}

	public void CloseBossChargeWindow()
	{
		tutorialWindow.HideBossChargeWindow();
		tutorialWindow.gameObject.SetActive(false);
		SingletonMonoBehaviour<SoundPlayer>.Instance.Resume();
		GameSet(savedGameStat);
		PlayerPrefs.SetInt("BossChargeInfo", 1);
		PlayerPrefs.Save();
	}

	public string GetEnvironmentalSoundName()
	{
		// environmentType 1 selects the second sound; any other type, or a null battleSetting,
		// uses the default.
		string soundName = "SE_161";
		if (battleSetting != null && battleSetting.environmentType == 1)
		{
			soundName = "SE_162";
		}
		return soundName;
	}

	public string[] GetTutorialPauseIgnoreSEList()
	{
		// Always returns three entries; with no boss from GetBoss(1, true), the two boss names are
		// empty strings.
		SwipeBossBase boss = GetBoss(1, true) as SwipeBossBase;
		string dieSEName = string.Empty;
		string appearSEName = string.Empty;
		if (boss != null)
		{
			dieSEName = boss.GetDieSEName();
			appearSEName = boss.GetAppearSEName();
		}
		return new string[3] { GetEnvironmentalSoundName(), dieSEName, appearSEName };
	}

	/// <summary>
	/// A null param stops any running shake at once; otherwise the shake is armed and starts when
	/// its start delay runs out in CameraShakeUpdate.
	/// </summary>
	public void CameraShake(SwipeBossBase.CameraShakeParamData param)
	{
		cameraShakeParam = param;
		if (param == null)
		{
			iTween.Stop(cameraTransform.gameObject);
		}
		else
		{
			cameraShakeDelay = cameraShakeParam.startdelay;
		}
	}

	private void CameraShakeUpdate()
	{
		// Does nothing once the delay has gone negative, so each armed shake starts only once.
		if (cameraShakeParam == null || !(cameraShakeDelay >= 0f))
		{
			return;
		}
		cameraShakeDelay -= Time.deltaTime;
		if (cameraShakeDelay < 0f)
		{
			// Any running tween on the camera is stopped first so shakes don't stack. On
			// completion, iTween calls OnCompleteCameraShake on this object by name.
			iTween.Stop(cameraTransform.gameObject);
			iTween.ShakePosition(cameraTransform.gameObject, iTween.Hash("x", cameraShakeParam.x, "y", cameraShakeParam.y, "time", cameraShakeParam.time, "islocal", true, "oncomplete", "OnCompleteCameraShake", "oncompletetarget", gameObject));
		}
	}

	public void CameraShakePause(bool pause)
	{
		if (pause)
		{
			iTween.Pause(cameraTransform.gameObject);
		}
		else
		{
			iTween.Resume(cameraTransform.gameObject);
		}
	}

	private void OnCompleteCameraShake()
	{
		// Puts the camera back at its default local position after a shake moved it.
		cameraTransform.localPosition = cameraDefaultLocalPosition;
	}

	/// <summary>
	/// True when no boss in m_BossList belongs to a higher rampart number: with bosses on ramparts
	/// 1 to 3, rampart 3 gives true and rampart 2 false. An empty list gives true.
	/// </summary>
	public bool IsLastBoss(int rampartNo)
	{
		for (int i = 0; i < m_BossList.Count; i++)
		{
			if (m_BossList[i].RampartNo > rampartNo)
			{
				return false;
			}
		}
		return true;
	}
}
