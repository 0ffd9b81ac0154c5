/*
 * Sets up the enemy's defences for a PvP battle, then runs the chain of clear bonuses and
 * quest-unlock popups that follow a won stage. CheckDefenseSkill reads each enemy rampart's
 * generals and sums their stat bonuses per rampart. It also places field objects such as units,
 * traps and walls, and totals the effect-time modifiers that CalcDefenseEffectTime later applies.
 * CheckDefenseWeaponEffect raises rampart vitality from equipped weapons. After a win, each Show
 * method opens an alert whose OK handler calls GameSet with the next state: clear time, lost
 * population, quest clear, then technical quest unlocks, ending in QuestClear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Share;
using static GameData;


public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Runs only in PvP and makes two passes over PvPEnemyParameters, one entry per enemy rampart.
	/// The first pass merges stat-type skill effects into m_DefenseSkillEffect. The second pass
	/// places field objects around each rampart and totals the effect-time modifiers. Both passes
	/// look up the same skills, and the rampart and wave manager are matched by RampartNo, so
	/// ramparts and wave managers must already exist when this is called.
	/// </summary>
	private void CheckDefenseSkill()
	{
		if(!IsPvP())
		{
			return;
		}

		// These arrays are allocated only here, so outside PvP they stay null, and
		// CalcDefenseEffectTime relies on that.
		m_EffectTime = new float[PvPEnemyParameters.Length];
		m_EffectTime_Mul = new float[PvPEnemyParameters.Length];

		for(int rampart_i = 0; rampart_i < PvPEnemyParameters.Length; rampart_i++)
		{
			m_EffectTime[rampart_i] = 0;
			// The multiplier starts at 1 so that each skill's multiplier can be added on as a
			// (MulValue - 1) offset.
			m_EffectTime_Mul[rampart_i] =  1.0f;

			// Each call replaces the rampart's effect list, so effects from an earlier call never
			// pile up.
			m_DefenseSkillEffect[rampart_i] = new List<DefenseSkillEffect>();
			int Idx = 0;
			foreach (var gen in PvPEnemyParameters[rampart_i].RampartGenerals)
			{
				// Idx counts every slot, including generals skipped below, so it stays aligned
				// with DefenseLeaderIdx.
				bool isDefenseLeader = (PvPEnemyParameters[rampart_i].DefenseLeaderIdx == Idx);
				Idx ++;
					
				GameData.GeneralParameter general_parame = GameDataTable.GetGeneralParameter(gen.GeneralNo);
				if(general_parame == null) 
				{
					continue;
				}

				DefenseSkillParameter defense_skill_data = GameDataTable.GetDefenseSkillParameter(general_parame.DefenseSkillNo, isDefenseLeader);
				if(defense_skill_data == null)
				{
					continue;
				}

				foreach(var effect_parame in defense_skill_data.EffectParameter)
				{
					switch(effect_parame.EffectType)
					{
						// Only these stat-type effects are merged here; placement and effect-time
						// types fall through and are handled in the second pass.
						case DEFENSE_SKILL_EFFECT_TYPE.RAMPART_VITALITY:
						case DEFENSE_SKILL_EFFECT_TYPE.UNIT_VITALITY:
						case DEFENSE_SKILL_EFFECT_TYPE.UNIT_POWER:
						case DEFENSE_SKILL_EFFECT_TYPE.UNIT_SPEED:
						case DEFENSE_SKILL_EFFECT_TYPE.UNIT_ATTACKINTERVAL:
						case DEFENSE_SKILL_EFFECT_TYPE.UNIT_MOVEVELOCITY:
							bool isExistEffect = false;
							for(int i = 0; i < m_DefenseSkillEffect[rampart_i].Count; i++)
							{
								DefenseSkillEffect effect = m_DefenseSkillEffect[rampart_i][i];
								if(effect.Target != effect_parame.Target)
								{
									continue;
								}

								if(effect.EffectType != effect_parame.EffectType)
								{
									continue;
								}

								// Effects with the same Target and EffectType collapse into one
								// entry. AddValues are summed. Multipliers are combined
								// additively, with 0 meaning unset: 0 and then 1.2 gives 1 + 0.2 =
								// 1.2, and a further 1.1 gives 1.3, not 1.32.
								effect.AddValue += effect_parame.AddValue;
								if(effect_parame.MulValue != 0)
								{
									if(effect.MulValue == 0)
									{
										effect.MulValue = 1;
									}
									effect.MulValue += (effect_parame.MulValue - 1.0f);
								
								}
								// The changed copy is stored back, so the update sticks even if
								// DefenseSkillEffect is a value type.
								m_DefenseSkillEffect[rampart_i][i] = effect;

								isExistEffect = true;
								break;
							}

							if(!isExistEffect)
							{
								DefenseSkillEffect effect = new DefenseSkillEffect();
								effect.Target = effect_parame.Target;
								effect.EffectType = effect_parame.EffectType;
								effect.AddValue = effect_parame.AddValue;
								// The first entry keeps the raw MulValue, which may be 0 (unset)
								// until a later skill with a nonzero multiplier turns it into 1
								// plus offsets.
								effect.MulValue = effect_parame.MulValue;
								m_DefenseSkillEffect[rampart_i].Add(effect);
							}
							break;
					}
				}
			}
		}

		// Second pass: RampartNo is 1-based, so rampart index i pairs with the rampart and the
		// wave manager whose number is i+1.
		for(int i = 0; i < PvPEnemyParameters.Length; i++)
		{
			SwipeRampart rampart = null;
			List<SwipeRampart> list = GetRampartList();
			foreach(SwipeRampart rp in list)
			{
				if(rp.RampartNo == i+1)
				{
					rampart = rp;
					break;
				}
			}

			WaveManager wave_manager = null;
			foreach(WaveManager manager in m_WaveManagers)
			{
				if(manager.RampartNo == i+1)
				{
					wave_manager = manager;
					break;
				}
			}

			for(int r = 0; r < PvPEnemyParameters[i].RampartGenerals.Length; r++)
			{
				ButtonParameter gen = PvPEnemyParameters[i].RampartGenerals[r];
				var general_parame = GameDataTable.GetGeneralParameter(gen.GeneralNo);
				if(general_parame == null) 
				{
					continue;
				}

				bool isDefenseLeader = (PvPEnemyParameters[i].DefenseLeaderIdx == r);
				DefenseSkillParameter defense_skill_data = GameDataTable.GetDefenseSkillParameter(general_parame.DefenseSkillNo, isDefenseLeader);
				if(defense_skill_data == null)
				{
					continue;
				}

				// Field positions are relative to the rampart, moved along z by the general's
				// slot. Slot 1, for example, adds 20.
				Vector3 rampart_pos = rampart.transform.position;
				rampart_pos.z += GetRampartOffset(r);

				// Troops is indexed by the same slot r as RampartGenerals.
				Share.TroopsData troopsdata = PvPEnemyParameters[i].Troops[r];
				foreach(var effect_parame in defense_skill_data.EffectParameter)
				{
					switch(effect_parame.EffectType)
					{
						// A FIELD target spawns a soldier point at each configured position; any
						// other target stations the general on the rampart itself using Value and
						// Value2.
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.STATION_UNIT:
							if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
							{
								var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
								foreach (var pos in param.Position)
								{
									var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
									int point_idx = wave_manager.AddSpawnPointList(spwan_point);
									// The new point receives the index the wave manager gave it,
									// the general number as its parameter, the level, the slot r
									// and the troop data.
									spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, general_parame.GeneralNo, gen.Level, 0, r, troopsdata, 0);
								}
							}
							else
							{
								rampart.StationUnit(general_parame.GeneralNo, effect_parame.Value, effect_parame.Value2);
							}
							break;
						// This and the remaining placement types act only on FIELD targets; other
						// targets do nothing for them.
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.BATTERY:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.BATTERY, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.OBSTACLE:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.OBSTACLE, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.MARSHY:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.MARSHY, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.POISON_MARSHY:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.POISON_MARSHY, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.MINE:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										// MINE, CAPTURE, CONFUSION, SP_DOWN and SELECT_TROOPS_TRAP
										// pass the effect's Value as the last argument; the other
										// placement types pass 0.
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.MINE, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, effect_parame.Value);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.CAPTURE:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.CAPTURE, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, effect_parame.Value);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.AMBUSH:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										// AMBUSH is the only type that passes the general number
										// in the fifth argument; the rest pass 0 there.
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.AMBUSH, effect_parame.ParameterNo, gen.Level, general_parame.GeneralNo, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.BARBED_OBSTACLE:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.BARBED_OBSTACLE, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.CONFUSION:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.CONFUSION, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, effect_parame.Value);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.MUD_TRAP:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.MUD_TRAP, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						// Effect-time modifiers are summed per rampart. AddValues add up, and
						// multipliers stack as offsets from 1, so 1.5 and 1.2 give 1 + 0.5 + 0.2 =
						// 1.7.
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.EFFECT_TIME:
							m_EffectTime[i] += effect_parame.AddValue;
							if(effect_parame.MulValue != 0)
							{
								m_EffectTime_Mul[i] += (effect_parame.MulValue - 1.0f);
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.DECOY:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.DECOY, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.SP_DOWN:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SP_DOWN, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, effect_parame.Value);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.SELECT_TROOPS_TRAP:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SELECT_TROOPS_TRAP, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, effect_parame.Value);
									}
								}
							}
							break;
						case GameData.DEFENSE_SKILL_EFFECT_TYPE.WALL:
							{
								if (effect_parame.Target == GameData.DEFENSE_SKILL_TARGET.FIELD)
								{
									var param = GameDataTable.GetPositionParameter(effect_parame.PositionNo);
									foreach (var pos in param.Position)
									{
										var spwan_point = CreateSpawnPoint(pos + rampart_pos, wave_manager);
										int point_idx = wave_manager.AddSpawnPointList(spwan_point);
										spwan_point.StationInit(point_idx, SwipeSpawnPoint.SPAWN_UNIT_TYPE.WALL, effect_parame.ParameterNo, gen.Level, 0, r, troopsdata, 0);
									}
								}
							}
							break;
						}
				}
			}
		}
	}

	/// <summary>
	/// Applies the vitality bonuses of each enemy general's weapon to the rampart whose RampartNo
	/// is i+1. Generals whose weapon lookup returns null are skipped.
	/// </summary>
	private void CheckDefenseWeaponEffect()
	{
		for(int i = 0; i < PvPEnemyParameters.Length; i++)
		{
			SwipeRampart rampart = null;
			List<SwipeRampart> list = GetRampartList();
			foreach(SwipeRampart rp in list)
			{
				if(rp.RampartNo == i+1)
				{
					rampart = rp;
					break;
				}
			}

			for(int r = 0; r < PvPEnemyParameters[i].RampartGenerals.Length; r++)
			{
				var weapon_parame = ItemData.GetWeaponParam(PvPEnemyParameters[i].RampartGenerals[r].WeaponNo);
				if(weapon_parame == null) 
				{
					continue;
				}

				var advantage = weapon_parame.AdvantageParam;
				// Each weapon has two advantage slots. They are applied in order, and each change
				// resets the rampart's vitality to the new maximum.
				for(int n = 0; n < 2; n++)
				{
					WEAPON_ADVANTAGE_TYPE type = advantage.Type1;
					int value = advantage.Value1;
					if(n == 1)
					{
						type = advantage.Type2;
						value = advantage.Value2;
					}

					switch(type)
					{
						case WEAPON_ADVANTAGE_TYPE.RAMPART_VITALITY:	// 城内兵力増加
							rampart.MaxVitality += value;
							rampart.InitVitality(rampart.MaxVitality);
							break;
						case WEAPON_ADVANTAGE_TYPE.RAMPART_VITALITY_MUL:	// 城内兵力増加
							// Value is a percentage: 20 multiplies the maximum by 1.2. Order
							// matters. With a maximum of 1000, +200 and then +10% gives 1320,
							// while +10% and then +200 gives 1300.
							rampart.MaxVitality *= 1.0f + value * 0.01f;
							rampart.InitVitality(rampart.MaxVitality);
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes one spawn point from the prefab at a world position and ties it to the wave manager's
	/// rampart. The caller must still register it with AddSpawnPointList and initialise it.
	/// </summary>
	private SwipeSpawnPoint CreateSpawnPoint(Vector3 pos, WaveManager manager)
	{
		//スポーンポイントを作成
		GameObject obj = UnityEngine.Object.Instantiate(TelretiaAssetBundle.Load("GamePrefab/SpawnPoint/SpawnPoint_Obj")) as GameObject;
		obj.transform.position = pos;

		SwipeSpawnPoint spa = obj.GetComponent<SwipeSpawnPoint>();
		spa.rampartNo = manager.RampartNo;
		// Setting parent keeps the world position set above, so the point stays at pos under the
		// manager.
		spa.transform.parent = manager.transform;

		return spa;
	}

	/// <summary>
	/// rampart_no is 1-based: numbers from 1 to the array length return that rampart's merged
	/// effects, and larger numbers return null.
	/// </summary>
	public List<DefenseSkillEffect> GetDefenseSkillEffectList(int rampart_no)
	{
		if(m_DefenseSkillEffect.Length >= rampart_no)
		{
			return m_DefenseSkillEffect[rampart_no-1];
		}
		return null;
	}


	/// <summary>
	/// Maps a general's slot index to the z offset used when placing that slot's field objects.
	/// Slots 0 and 2 use constants, slots 1, 3 and 4 use 20, 40 and 50, and any other slot uses 0.
	/// </summary>
	public float GetRampartOffset(int index)
	{
		switch(index)
		{
			case 0:
				return(RAMPART_OFFSET_Y);
			case 1:
				return(20);
			case 2:
				return(RAMPART_OFFSET_Y1);
			case 3:
				return(40);
			case 4:
				return(50);
		}
		return(0);
	}

	/// <summary>
	/// Applies a sortie repair rate for a limited time and recalculates at once. A time of zero or
	/// less never starts the countdown, so the rate stays until it is set again.
	/// </summary>
	public void SetTrapSortieRepairRate(float value, float time)
	{
		m_SortieRepairRate = value;
		m_TrapTargetTime = time;

		CalcSortieRepair();
	}

	/// <summary>
	/// Counts the trap timer down each frame. When it reaches zero, it restores the rate to 1.0 and
	/// recalculates, once.
	/// </summary>
	private void UpdateTrap()
	{
		if(m_TrapTargetTime > 0)
		{
			m_TrapTargetTime -= Time.deltaTime;
			if(m_TrapTargetTime <= 0)
			{
				m_SortieRepairRate = 1.0f;
				m_TrapTargetTime = 0.0f;

				CalcSortieRepair();
			}
		}
	}

	/// <summary>
	/// Applies the rampart's summed effect-time modifiers: (value + add) * mul. Base 10, add 2 and
	/// mul 1.5 give 18. If the arrays were never allocated, value comes back unchanged.
	/// </summary>
	public float CalcDefenseEffectTime(int rampart_no, float value)
	{
		if(m_EffectTime != null)
		{
			value += m_EffectTime[rampart_no - 1];
			value *= m_EffectTime_Mul[rampart_no - 1];
		}
		return(value);
	}

	/// <summary>
	/// Only an ordinary stage qualifies: not PvP, no current boss, not a raid. Time is compared in
	/// whole milliseconds.
	/// </summary>
	private bool CheckClearTimeBonus()
	{
		if(!IsPvP())
		{
			if(m_CurrentBoss == null)
			{
				if(!IsRaid())
				{
					// The cast truncates, so 59.9996 s becomes 59999 ms and still meets a 60 s
					// target of 60000 ms.
					int finish_time = (int)(GetElapsedTime() * 1000);
					int target_time = m_StageInformation.TargetTime * 1000;
					if(finish_time <= target_time)
					{
						return(true);
					}
				}
			}
		}

		return(false);
	}

	/// <summary>
	/// Records the friendship points earned in GameDataHolder and shows them with the player's
	/// current total; the total is only read here. The bracketed colour tags mark the highlighted
	/// numbers.
	/// </summary>
	private void ShowClearTimeBonus()
	{
		int get_frd_pt = m_StageInformation.ClearReward.Piece;
		GameDataHolder.Instance.GetFriendshipPoint = get_frd_pt;

		int total_frd_pt = SharePlayerDB.Instance.GetPlayerData().FriendPoint;

		string message = "目標タイム以下のタイムでクリアしました！";
		message += "\nフレンドポイント [0066FF]" + get_frd_pt.ToString("#,0") + "[-] 獲得しました。";
		message += "\n現在のフレンドポイント [0066FF]" + total_frd_pt.ToString("#,0") + "[-]";

		// Every bonus popup switches the interface to result mode before it opens, so the alert
		// appears over the result screen.
		if(m_battle_properties.interfaceMode != GUI_BattleB_Properties.INTERFACE_MODE.RESULT)
		{
			m_battle_properties.interfaceMode = GUI_BattleB_Properties.INTERFACE_MODE.RESULT;
		}
		m_battle_properties.ShowAlertWindow("クリアタイムボーナス", message, OnPushClearTimeBonusOKButton);
	}

	/// <summary>
	/// Continues the bonus chain to the lost-population check once the player confirms.
	/// </summary>
	private void OnPushClearTimeBonusOKButton()
	{
		m_battle_properties.HideAlertWindow();

		GameSet(GameStat.LostPopulationBonusCheck);
	}

	/// <summary>
	/// Same stage gating as the clear-time check. The stage also needs a positive stamina reward,
	/// and the enemy population count must be no more than the stage's Population.
	/// </summary>
	private bool CheckLostPopulationBonus()
	{
		if(!IsPvP())
		{
			if(m_CurrentBoss == null)
			{
				if(!IsRaid())
				{
					if(m_EnemyPopulationNum <= m_StageInformation.Population && m_StageInformation.ClearReward.StaminaQuantity > 0)
					{
						return(true);
					}
				}
			}
		}
		return(false);
	}

	private void ShowLostPopulationBonus()
	{
		SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();
		// Stamina is clamped to 0 to 999, so 990 plus a reward of 20 stores 999; the message still
		// shows the full reward.
		int get_stamina = Mathf.Clamp(player_data.Stamina + m_StageInformation.ClearReward.StaminaQuantity, 0, 999);
		player_data.SetStamina(get_stamina);

		string message = "目標兵力以下の兵力でクリアしました！";
		message += "\nスタミナ [0066FF]" + m_StageInformation.ClearReward.StaminaQuantity + "[-] 獲得しました。";
		message += "\n現在のスタミナ [0066FF]" + player_data.Stamina.ToString("#,0") + "[-]";
		
		if(m_battle_properties.interfaceMode != GUI_BattleB_Properties.INTERFACE_MODE.RESULT)
		{
			m_battle_properties.interfaceMode = GUI_BattleB_Properties.INTERFACE_MODE.RESULT;
		}
		m_battle_properties.ShowAlertWindow("クリア兵力ボーナス", message, OnPushLostPopulationBonusOKButton);
	}

	private void OnPushLostPopulationBonusOKButton()
	{
		m_battle_properties.HideAlertWindow();

		GameSet(GameStat.AllStageClearBonusCheck);
	}

	/// <summary>
	/// Grants or announces the quest's clear bonus. Jewels are added to player data here. General
	/// and weapon bonuses only produce a message.
	/// </summary>
	private void ShowAllStageClearBonus()
	{
		SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();
		string message = string.Empty;
		
		QuestInformation info = ShareQuestDB.Instance.GetQuestInfo(m_StageInformation.QuestType, m_StageInformation.QuestNo);
		// GetQuestInfo is expected to return an entry; no null check is made here.
		if(info.ClearBonus == CLEAR_BONUS_TYPE.JEWEL)
		{
			player_data.SetJewel(player_data.Jewel + info.ClearBonusValue);

			message = "[0066FF]" + info.Name + "[-] をクリアしました！";
			message += "\n[0066FF]聖霊石 " + info.ClearBonusValue + " 個[-]を獲得しました。";
			message += "\n現在の聖霊石 [0066FF]" + player_data.Jewel.ToString("#,0") + "[-] 個";
		}
		else if(info.ClearBonus == CLEAR_BONUS_TYPE.GENERAL)
		{
			var gp = GameDataTable.GetGeneralParameter(info.ClearBonusValue);
			message = "[0066FF]" + info.Name + "[-] をクリアしました！";
			message += "\n[0066FF]" + gp.Rarity + " " + gp.GeneralName + "[-]";
			message += "\nを獲得しました。";
			message += "\n受信ボックスより報酬を受け取ってください。";
		}
		else if(info.ClearBonus == CLEAR_BONUS_TYPE.WEAPON)
		{
			var wp = ItemData.GetWeaponParam(info.ClearBonusValue);
			message = "[0066FF]" + info.Name + "[-] をクリアしました！";
			message += "\n[0066FF]" + wp.WeaponName + "[-]";
			message += "\nを獲得しました。";
			message += "\n受信ボックスより報酬を受け取ってください。";
		}
		else
		{
			// With no recognised bonus there is no popup, so the chain skips straight to the
			// technical quest check.
			GameSet(GameStat.OpenTechnicalQuestCheck);
		}

		if(message != string.Empty)
		{
			if(m_battle_properties.interfaceMode != GUI_BattleB_Properties.INTERFACE_MODE.RESULT)
			{
				m_battle_properties.interfaceMode = GUI_BattleB_Properties.INTERFACE_MODE.RESULT;
			}
			m_battle_properties.ShowAlertWindow("クエストクリアボーナス", message, OnPushAllStageClearBonusOKButton);

			// The state moves to AllStageClearBonus while the alert is open. Its OK handler then
			// advances to the technical quest check.
			GameSet(GameStat.AllStageClearBonus);
		}
	}
	
	private void OnPushAllStageClearBonusOKButton()
	{
		m_battle_properties.HideAlertWindow();

		GameSet(GameStat.OpenTechnicalQuestCheck);
	}

	/// <summary>
	/// Collects the normal stages GameDataHolder lists for the argument -1 that exist in
	/// ShareQuestDB and stores them as open stages. PvP and raids never open any.
	/// </summary>
	private bool CheckOpenNormalQuest()
	{
		if(IsPvP())
		{
			return(false);
		}

		if(IsRaid())
		{
			return(false);
		}

		List<int> open_list = new List<int>();
		int[] normal_stage_nos = GameDataHolder.Instance.GetNormalStageNosByClearStageNo (-1);
		foreach(var stage_no in normal_stage_nos)
		{
			StageInformation info = ShareQuestDB.Instance.GetStageInfoByNo(stage_no);
			if(info == null)
			{
				continue;
			}
		
			open_list.Add(stage_no);
		}
		// The clear stage number is reset whether or not anything opens.
		GameDataHolder.Instance.SetClearStageNo(-1);

		if(open_list.Count > 0)
		{
			GameDataHolder.Instance.SetOpenStageNos(open_list);
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// Adds every special stage whose conditions were met to m_OpenList. This method does not clear
	/// the list, so entries remain until the OK handler removes them.
	/// </summary>
	private bool CheckOpenTechnicalQuest()
	{
		if(IsPvP())
		{
			return(false);
		}

		if(IsRaid())
		{
			return(false);
		}

		int[] special_stage_nos = GameDataHolder.Instance.GetSpecialStageNosByClearStageNo (-1);
		foreach(var stage_no in special_stage_nos)
		{
			StageInformation info = ShareQuestDB.Instance.GetStageInfoByNo(stage_no);
			if(info == null)
			{
				continue;
			}

			// -1 turns off a condition. Otherwise the enemy population must be no more than
			// Population, and the finish time no more than TargetTime in milliseconds.
			if(info.Population != -1)
			{
				if(m_EnemyPopulationNum > info.Population)
				{
					continue;
				}
			}

			int finish_time = (int)(GetElapsedTime() * 1000);
			int target_time = info.TargetTime * 1000;
			if(info.TargetTime != -1)
			{
				if(finish_time > target_time)
				{
					continue;
				}
			}

			// m_OpenList drives the popup queue: ShowOpenTechnicalQuest shows its first entry, and
			// each OK removes that entry.
			m_OpenList.Add(stage_no);
		}

		if(m_OpenList.Count > 0)
		{
			GameDataHolder.Instance.SetOpenStageNos(m_OpenList);
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// Plays a UI sound and announces that the given stage and its quest are unlocked. It is meant
	/// to be called with m_OpenList[0].
	/// </summary>
	private void ShowOpenTechnicalQuest(int stage_no)
	{
		SoundPlayer.Instance.PlaySE_UI(73);

		QuestInformation info = ShareQuestDB.Instance.GetQuestInfoByStageNo(stage_no);
		StageInformation st_info = ShareQuestDB.Instance.GetStageInfoByNo(stage_no);
		string message = "[0066FF]" + info.Name + "[-]の\n[0066FF]" + st_info.StageName + "[-]が解放されました。";

		if(m_battle_properties.interfaceMode != GUI_BattleB_Properties.INTERFACE_MODE.RESULT)
		{
			m_battle_properties.interfaceMode = GUI_BattleB_Properties.INTERFACE_MODE.RESULT;
		}
		m_battle_properties.ShowAlertWindow("テクニカルクエストが解放されました", message, OnPushOpenTechnicalQuestOKButton);
	}
	
	private void OnPushOpenTechnicalQuestOKButton()
	{
		m_battle_properties.HideAlertWindow();

		// This walks the queue: for a list of [12, 15], the first OK shows 15, and the second
		// empties the list, shows the result and sets QuestClear.
		m_OpenList.RemoveAt(0);
		if(m_OpenList.Count > 0)
		{
			ShowOpenTechnicalQuest(m_OpenList[0]);
		}
		else
		{
			ShowResult();
			
			GameSet(GameStat.QuestClear);
		}
	}
}
