/*
 * Computes a party's base population from its passive offense skills, builds castle-wall defense
 * layouts and versus-defense team data, and tracks stage and quest progress. For population, troop
 * slots are mapped to skill parameters, merged into passive effects, and then the matching effects
 * are applied to a base value. Versus teams come from a preset list addressed by uid, from random
 * dummy layouts, or from the player's own data. The preset list, the rotating debug team index and
 * the shield values are loaded by LoadPresetDefenseSettings. Stage status is an integer per stage:
 * 0 open, 1 new, 2 cleared. ChangeStageStatus gates every change between them, and callers refresh
 * the world map only when a change succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Share;
using PassiveSkillEffect = SwipeBattle.PassiveSkillEffect;
using UnityEngine;

public partial class GameDataHolder
{
	/// <summary>
	/// Merges the passive effects of all skills into one entry per target, target value and effect
	/// type. MYSELF-targeted effects merge only within the same skill index. Add values are summed.
	/// Multipliers are combined additively around 1: effects of 1.2 and then 1.1 give 1.2 + (1.1 -
	/// 1) = 1.3. A first effect stored with MulValue 0 means no multiplier, so a later 1.5 starts
	/// from 1 and yields 1.5.
	/// </summary>
	public List<PassiveSkillEffect> CreatePassiveSkillEffectList(GameData.OffenseSkillParameter[] skillParams)
	{
		List<PassiveSkillEffect> list = new List<PassiveSkillEffect>();
		for (int i = 0; i < skillParams.Length; i++)
		{
			GameData.OffenseSkillParameter offenseSkillParameter = skillParams[i];
			// Null entries and non-passive skills contribute nothing, so the array index i still
			// matches the caller's troop slot order.
			if (!(offenseSkillParameter == null) && offenseSkillParameter.SkillType == GameData.OFFENSE_SKILL_TYPE.PASSIVE)
			{
				foreach (GameData.OffenseSkillEffectParameter effectParameter in offenseSkillParameter.EffectParameter)
				{
					bool flag = false;
					for (int j = 0; j < list.Count; j++)
					{
						PassiveSkillEffect value = list[j];
						if (value.Target == effectParameter.Target && value.EffectTargetValue == effectParameter.TargetValue && value.EffectType == effectParameter.EffectType && (value.Target != GameData.OFFENSE_SKILL_TARGET.MYSELF || value.SkillParamIndex == i))
						{
							value.SkillAddValue += effectParameter.AddValue;
							if (effectParameter.MulValue != 0f)
							{
								if (value.SkillMultipleValue == 0f)
								{
									value.SkillMultipleValue = 1f;
								}
								value.SkillMultipleValue += effectParameter.MulValue - 1f;
							}
							// The entry is a struct copy, so it must be written back or the
							// accumulated values are lost.
							list[j] = value;
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						PassiveSkillEffect passiveSkillEffect = default(PassiveSkillEffect);
						passiveSkillEffect.SkillParamIndex = i;
						passiveSkillEffect.Target = effectParameter.Target;
						passiveSkillEffect.EffectTargetValue = effectParameter.TargetValue;
						passiveSkillEffect.EffectType = effectParameter.EffectType;
						passiveSkillEffect.SkillAddValue = effectParameter.AddValue;
						passiveSkillEffect.SkillMultipleValue = effectParameter.MulValue;
						list.Add(passiveSkillEffect);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// PartyからBasePopulation取得(敗北ボーナス加算済み)
	/// </summary>
	public void GetBasePopulationInParty(TroopsPartyInformation party, out int basePopulation, out bool isChanged)
	{
		// The outputs are set before the null check, so a null party yields 0 and false.
		basePopulation = 0;
		isChanged = false;
		if (party == null)
		{
			return;
		}
		// num includes the HQ check and num2 does not. A difference between them, or a change made
		// by the skills, sets isChanged.
		int num = basePopulation = party.GetBasePopulation() + DefeatBonusPopulation;
		int num2 = party.GetBasePopulation(checkHQ: false) + DefeatBonusPopulation;
		basePopulation = CalcBasePopulationByOffenseSkills(party, party.GetBasePopulation() + DefeatBonusPopulation);
		isChanged = (num != basePopulation || num2 != num);
	}

	/// <summary>
	/// オフェンススキル補正による総部隊人口(BasePopulation)
	/// 効果値適用前の値をbaseValueへ渡す
	/// </summary>
	public int CalcBasePopulationByOffenseSkills(TroopsPartyInformation party, int baseValue)
	{
		// Without game data no skills can be resolved, so the base value passes through unchanged.
		if (GameData == null)
		{
			return baseValue;
		}
		return CalcBasePopulationByOffenseSkillParams(GetOffenseSkillParams(party), baseValue);
	}

	/// <summary>
	/// オフェンススキル補正による総部隊人口(BasePopulation)
	/// 効果値適用前の値をbaseValueへ渡す
	/// </summary>
	public int CalcBasePopulationByOffenseSkillParams(GameData.OffenseSkillParameter[] skillParams, int baseValue)
	{
		// Each BASE_POPULATION entry adds first and then multiplies, in list order. For example, a
		// base of 100 with add 10 and multiplier 1.2 gives (100 + 10) * 1.2 = 132.
		float num = baseValue;
		List<PassiveSkillEffect> list = CreatePassiveSkillEffectList(skillParams);
		foreach (PassiveSkillEffect item in list)
		{
			if (item.EffectType == GameData.OFFENSE_SKILL_EFFECT_TYPE.BASE_POPULATION)
			{
				num += (float)item.SkillAddValue;
				if (item.SkillMultipleValue != 0f)
				{
					num *= item.SkillMultipleValue;
				}
			}
		}
		// The cast truncates toward zero, so 131.9 becomes 131.
		return (int)num;
	}

	private GameData.OffenseSkillParameter[] GetOffenseSkillParams(TroopsPartyInformation info)
	{
		TroopsPartyInformation partyData = info;
		TroopsData[] troopsDataSet = partyData.GetTroopsDataSet();
		// Produces one parameter per troop slot in slot order. Empty slots use skill number 0, and
		// the flag marks the party leader's troop.
		return (from x in troopsDataSet
			select (x == null || x.Detail == null) ? GameData.GetOffenseSkillParameter(0, false) : GameData.GetOffenseSkillParameter(x.Detail.OffenseSkillNo, x.UID == partyData.LeaderTroopsUid)).ToArray();
	}

	public void ResetDefenseInfo()
	{
		CommonData_Defense.DefenseInfo = GetDefaultDefenseInformation();
	}

	public DefenseInformation GetDefaultDefenseInformation()
	{
		return GetDefaultDefenseInformation(0, 0);
	}

	public DefenseInformation GetDefaultDefenseInformation(int idGuardian, int castleWallIndex)
	{
		int num = castleWallIndex;
		int num2 = idGuardian;
		// An unknown guardian uid falls back to the first guardian with a non-zero GuardianNo, or
		// to 0 when there is none.
		if (num2 != 0 && CommonData_Defense.GetGuardianDataByUid(num2) == null)
		{
			num2 = 0;
		}
		if (num2 == 0)
		{
			GuardianData guardianData = CommonData_Defense.FirstGuardianData((GuardianData data) => data != null && data.GuardianNo != 0);
			num2 = ((guardianData != null) ? guardianData.id : 0);
		}
		// Builds three walls with five zeroed troop slots each. Only the wall whose index equals
		// castleWallIndex receives the guardian, and an index outside 0..2 leaves every wall
		// without one.
		CastleWallInformation[] wallInfos = Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 3), (int index) => new CastleWallInformation(index, (index == num) ? num2 : 0, new int[5], -1)));
		return new DefenseInformation(wallInfos[0], wallInfos[1], wallInfos[2]);
	}

	public VersusDefenseTeamData GetVersusDefenseTeamData(int exceptUid = -1)
	{
		// With no explicit uid, the debug team index is used and then advanced cyclically. With a
		// count of 3, team 2 is used and the next call uses 0.
		if (exceptUid < 0 && DebugPvPEnemyTeam >= 0 && DebugPvPEnemyTeamCount > 0)
		{
			exceptUid = DebugPvPEnemyTeam;
			if (DebugPvPEnemyTeamCount > 1)
			{
				DebugPvPEnemyTeam = (exceptUid + 1) % DebugPvPEnemyTeamCount;
			}
		}
		// If creating the requested team returns null, the method falls back to the player's own
		// data.
		if (exceptUid >= 0)
		{
			VersusDefenseTeamData versusDefenseTeamData = CreateVersusDefenseTeamData(exceptUid);
			if (versusDefenseTeamData != null)
			{
				return versusDefenseTeamData;
			}
		}
		return CreateVersusDefenseTeamDataFromMyDefenseInfo();
	}

	public VersusDefenseTeamData CreateVersusDefenseTeamData(int uid)
	{
		if (uid == 0)
		{
			return CreateVersusDefenseTeamDataFromMyDefenseInfo();
		}
		// Uids are 1-based into DebugPvPEnemyTeams, so uid 1 reads index 0. Indexes outside the
		// list produce a dummy team built from that index.
		int num = uid - 1;
		if (0 <= num && num < DebugPvPEnemyTeamsCount)
		{
			VersusDefenseTeamData versusDefenseTeamData = new VersusDefenseTeamData();
			VersusDefenseTeamData src = DebugPvPEnemyTeams[num];
			versusDefenseTeamData.SetMatchedPlayerProperties(src);
			for (int i = 0; i < 3; i++)
			{
				versusDefenseTeamData.SetWallData(i, src.GetWallData(i));
			}
			// VIP protection is on if either the debug flag or the source team has it set.
			bool protect_vIP_PVP = debugVersusVIPProtect || src.Protect_VIP_PVP;
			versusDefenseTeamData.Protect_VIP_PVP = protect_vIP_PVP;
			return versusDefenseTeamData;
		}
		return GenDummyVersusDefenseTeamData(num, debugVersusVIPProtect);
	}

	public VersusDefenseTeamData CreateVersusDefenseTeamDataFromMyDefenseInfo()
	{
		VersusDefenseTeamData versusDefenseTeamData = new VersusDefenseTeamData();
		// Fills the matched-player fields with fixed values plus the debug rank, level and VIP
		// flag.
		versusDefenseTeamData.SetMatchedPlayerProperties(0L, "対戦相手名", 0, 180, debugVersusEnemyRank, debugVersusEnemyLevel, 6789, 1234, debugVersusVIPProtect);
		versusDefenseTeamData.SetMyData(null);
		return versusDefenseTeamData;
	}

	public VersusDefenseTeamData GenDummyVersusDefenseTeamData(int dummyIdBase, bool vip, int castleWallIndex = -1)
	{
		VersusDefenseTeamData versusDefenseTeamData = new VersusDefenseTeamData();
		// dummyIdBase is passed on as the wall index that selects where the guardian goes.
		DefenseInformation dummyDefenseInfo = GenDummyDefenseInfo(dummyIdBase);
		versusDefenseTeamData.SetMyData(dummyDefenseInfo);
		return CheckVersusDefenseTeamData(versusDefenseTeamData, castleWallIndex);
	}

	public DefenseInformation GenDummyDefenseInfo(int castleWallIndex = -1)
	{
		// Takes one random guardian and reads array[0] from the result.
		GuardianData[] array = GetAnyRandom(CommonData_Defense.GetGuardianDataSet(), 1);
		int idGuardian = array[0].id;
		// The guardian goes on wall 2 by default. Any non-negative index maps to wall 0 or 1, so 5
		// % 2 selects wall 1.
		int num = 2;
		if (castleWallIndex >= 0)
		{
			num = castleWallIndex % 2;
		}
		DefenseInformation defaultDefenseInformation = GetDefaultDefenseInformation(idGuardian, num);
		for (int i = 0; i < 3; i++)
		{
			CastleWallInformation castelWallInfo = defaultDefenseInformation.GetCastelWallInfo(i);
			if (!castelWallInfo.IsFilled)
			{
				// Only the returned troops are assigned. If fewer than five come back, the
				// remaining slots keep their zero uids.
				TroopsData[] array2 = GetAnyRandom(CommonData_Troops.GetDataSet(), 5);
				for (int j = 0; j < array2.Length; j++)
				{
					int idPlayer = array2[j].UID;
					castelWallInfo.SetTroopsUid(j, idPlayer);
				}
			}
		}
		return defaultDefenseInformation;
	}

	private void LoadPresetDefenseSettings()
	{
		PresetDefenseData presetDefenseData = LoadPresetDefenseData();
		if (presetDefenseData != null && presetDefenseData.IsSpecial)
		{
			// _ShieldInfo must be set before SetShieldParameter(0, 0), because zero arguments make
			// that call read the stored values.
			_ShieldInfo = presetDefenseData.CommonParameter;
			SetShieldParameter(0, 0);
			debugVersusVIPProtect = presetDefenseData.VipProtect;
			SetDebugPvPEnemyTeam(presetDefenseData.DefenseAreaTime, presetDefenseData.ExCounterMax);
			SetDebugPvPEnemyTeamData(presetDefenseData.TroopsDataset);
		}
		else
		{
			_ShieldInfo = new ShieldParameter();
			debugVersusVIPProtect = false;
		}
	}

	public static PresetDefenseData LoadPresetDefenseData()
	{
		PresetDefenseData presetDefenseData = Resources.Load<PresetDefenseData>("GameData/PresetDefenseData");
		if (presetDefenseData != null)
		{
			return presetDefenseData;
		}
		return null;
	}

	public void SetDebugPvPEnemyTeamData(VersusDefenseTeamData[] presetTeamDatas)
	{
		// The existing list is replaced only when at least one preset team is non-null. Null
		// entries stay null at their index, so the 1-based uid mapping still holds.
		if (presetTeamDatas != null && Enumerable.Count(presetTeamDatas, (VersusDefenseTeamData d) => d != null) > 0)
		{
			DebugPvPEnemyTeams = Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, presetTeamDatas.Length), delegate(int index)
			{
				VersusDefenseTeamData versusDefenseTeamData = presetTeamDatas[index];
				return (versusDefenseTeamData == null) ? null : CheckVersusDefenseTeamData(versusDefenseTeamData, 0);
			}));
		}
	}

	public VersusDefenseTeamData CheckVersusDefenseTeamData(VersusDefenseTeamData srcTeamData, int castleWallIndex)
	{
		if (srcTeamData == null)
		{
			return null;
		}
		VersusDefenseTeamData versusDefenseTeamData = new VersusDefenseTeamData();
		// num holds the number of the first accepted guardian. Because of the num == 0 check,
		// later walls cannot take another guardian.
		int num = 0;
		if (castleWallIndex == 0)
		{
			castleWallIndex = debugVersusCastleWallIndex;
		}
		int num2 = 0;
		for (int i = 0; i < 3; i++)
		{
			VersusDefenseTeamWallData versusDefenseTeamWallData = new VersusDefenseTeamWallData();
			VersusDefenseTeamWallData wallData = srcTeamData.GetWallData(i);
			if (wallData == null)
			{
				wallData = new VersusDefenseTeamWallData();
			}
			bool flag = false;
			if (wallData.IsGuardian && num == 0)
			{
				GuardianData guardian = wallData.Guardian;
				GuardianInformation guardianInfoByNo = CommonData_Defense.GetGuardianInfoByNo(guardian.GuardianNo);
				// A guardian is accepted only if its master entry exists with a rarity above 0.
				// Otherwise the wall is filled with troops.
				if (guardianInfoByNo != null && guardianInfoByNo.Rarity > 0)
				{
					PlayerData.GuardianDataMini guardianDataMini = new PlayerData.GuardianDataMini();
					num = (guardianDataMini.GuardianNo = guardian.GuardianNo);
					PlayerData.GuardianDataMini.AdditionalParameter additionalParameter = new PlayerData.GuardianDataMini.AdditionalParameter();
					GuardianParameterInformation additionalParameter2 = guardian.GuardianParameter;
					// Stats are stored as deltas from the master base values. For example, a
					// current HP of 1500 against a base of 1000 stores 500.
					additionalParameter.Hp = additionalParameter2.CurrentHp - guardianInfoByNo.baseHp;
					additionalParameter.Attack = additionalParameter2.CurrenAttack - guardianInfoByNo.baseAttackNum;
					additionalParameter.Speed = (int)additionalParameter2.CurrentSkillCoolTime - (int)guardianInfoByNo.BaseSkillCoolTime;
					guardianDataMini.AdditionalParam = additionalParameter;
					for (int j = 0; j < 4; j++)
					{
						int skillNo = guardian.GuardianParameter.GetSkillNo(j);
						// Each of the four skill slots keeps its number only when that skill's
						// master entry exists with a rarity above 0. Otherwise the slot becomes 0.
						GuardianSkillParameterInformation guardianSkillParameterInformation = ((skillNo <= 0) ? null : CommonData_Skill.GetGuardianParamInfoByNo(skillNo));
						GuardianSkillParameterInformation guardianSkillParameterInformation2 = guardianSkillParameterInformation;
						if (guardianSkillParameterInformation2 == null || guardianSkillParameterInformation2.Rarity <= 0)
						{
							skillNo = 0;
						}
						guardianDataMini.SkillNos[j] = skillNo;
					}
					versusDefenseTeamWallData.Guardian = ConvertGuardianData(guardianDataMini, 0, false);
					flag = true;
				}
			}
			if (flag)
			{
				versusDefenseTeamWallData.TroopsSet = null;
			}
			else
			{
				versusDefenseTeamWallData.Guardian = null;
				// Troops are taken cyclically from troopsData, and num2 continues across walls.
				// With 7 entries, wall 0 gets 0 to 4 and wall 1 gets 5, 6, 0, 1, 2. An empty list
				// yields new TroopsData objects.
				versusDefenseTeamWallData.TroopsSet = Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, 5), (int __) => (troopsData.Count > 0) ? troopsData[num2++ % troopsData.Count] : new TroopsData()));
			}
			versusDefenseTeamData.SetWallData(i, versusDefenseTeamWallData);
		}
		versusDefenseTeamData.Protect_VIP_PVP = srcTeamData.Protect_VIP_PVP;
		return versusDefenseTeamData;
	}

	public void SetShieldParameter(int vitalityUp, int cutTime)
	{
		// When both arguments are non-positive, the stored shield values are used instead, and the
		// store is created on demand. Vitality is clamped to 0 or more, but cut time is not: (-5,
		// 3) gives 0 and 3.
		if (vitalityUp <= 0 && cutTime <= 0)
		{
			if (_ShieldInfo == null)
			{
				_ShieldInfo = new ShieldParameter();
			}
			vitalityUp = _ShieldInfo.VitalityUp;
			cutTime = _ShieldInfo.CutTime;
		}
		debugVersusBattleShieldTimeVitalityUpValue = Mathf.Max(vitalityUp, 0);
		debugVersusBattleShieldTimeCutValue = cutTime;
	}

	private void UpdateShareQuestDBFromMasterData()
	{
	}

	public void SetServerQuestList(int[] ids)
	{
		// The list is always rebuilt from ids. ids must be non-null, because List.AddRange throws
		// on null.
		ClearServerQuestList();
		if (serverQuestList == null)
		{
			serverQuestList = new List<int>();
		}
		serverQuestList.AddRange(ids);
	}

	public void ClearServerQuestList()
	{
		// Setting the list to null sends SetupShareQuestDBFromSaveData down its local-generation
		// branch.
		if (serverQuestList != null)
		{
			serverQuestList.Clear();
			serverQuestList = null;
		}
	}

	/// <summary>
	/// Returns at most one stage number and an empty array when there is no next stage.
	/// </summary>
	public int[] GetNormalStageNosByClearStageNo(int clearStageNo = -1)
	{
		int nextStageNo = GetNextStageNo(clearStageNo);
		if (nextStageNo > 0)
		{
			return new int[1] { nextStageNo };
		}
		return new int[0];
	}

	public int GetNextStageNo(int clearStageNo = -1)
	{
		// -1 means the current stage. Stage 0, or a stage with no info, yields 0.
		if (clearStageNo < 0)
		{
			clearStageNo = _StageNo;
		}
		if (clearStageNo != 0)
		{
			StageInformation stageInfoByNo = CommonData_Quest.GetStageInfoByNo(clearStageNo);
			if (stageInfoByNo != null)
			{
				return stageInfoByNo.NextStageNo;
			}
		}
		return 0;
	}

	public int[] GetSpecialStageNosByClearStageNo(int clearStageNo = -1)
	{
		// Technical stages unlocked by clearing the given stage, excluding those already open.
		StageInformation[] source = GetStageInfosByClearStageNo(QUEST_TYPE.TECHNICAL, clearStageNo).Where((StageInformation x) => !IsOpenStage(x.StageNo)).ToArray();
		StageInformation[] source2 = source;
		return Enumerable.ToArray(Enumerable.Select(source2, (StageInformation s) => s.StageNo));
	}

	private StageInformation[] GetStageInfosByClearStageNo(QUEST_TYPE questType, int clearStageNo)
	{
		QUEST_TYPE questType2 = questType;
		if (clearStageNo < 0)
		{
			clearStageNo = _StageNo;
		}
		if (clearStageNo != 0)
		{
			return CommonData_Quest.GetStageInfosByClearStageNo(clearStageNo).Where((StageInformation d) => d.QuestType == questType2).ToArray();
		}
		return new StageInformation[0];
	}

	private void SetupShareQuestDBFromSaveData()
	{
		Dictionary<int, int> statusDictionary = new Dictionary<int, int>();
		List<QuestBonusData> list = new List<QuestBonusData>();
		List<QuestBonusData> list2 = new List<QuestBonusData>();
		List<int> list3 = new List<int>();
		List<int> list4 = new List<int>();
		List<int> list5 = new List<int>();
		// Online with a server list, only those stages become open. Otherwise progress is
		// generated locally.
		if (TelretiaOnlineProc.IsEnabled() && serverQuestList != null)
		{
			list3.AddRange(serverQuestList.ToArray());
		}
		else
		{
			// Normal stages in quests up to 2 whose next stage is also in a quest up to 2 are
			// marked cleared, and their next stages are opened.
			StageInformation[] source = CommonData_Quest.GetStageInfos().Where((StageInformation a) => a.QuestType == QUEST_TYPE.NORMAL && a.QuestNo <= 2 && CommonData_Quest.GetStageInfoByNo(a.NextStageNo).QuestNo <= 2).ToArray();
			list5.AddRange(Enumerable.ToArray(Enumerable.Select(source, (StageInformation a) => a.StageNo)));
			list3.AddRange(Enumerable.ToArray(Enumerable.Select(source, (StageInformation x) => x.NextStageNo)));
			DayOfWeek dayOfWeek = ShareTime.Now.DayOfWeek;
			List<int> list6 = new List<int>();
			QuestInformation[] array = Enumerable.ToArray(Enumerable.Where(CommonData_Quest.GetQuestInfos(), (QuestInformation a) => a.Type == QUEST_TYPE.SPECIAL));
			foreach (QuestInformation questInformation in array)
			{
				int questLinkNo = questInformation.QuestLinkNo;
				// Only the first special quest of each QuestLinkNo group is used. A link of -1
				// means unlinked and is never skipped.
				if (questLinkNo != -1 && list6.Contains(questLinkNo))
				{
					continue;
				}
				DateTime endTimePoint = GenDummyQuestBonusEndTime(questInformation);
				if (questInformation.HasConditionDayOfWeek && !questInformation.CheckConditionDayOfWeek(dayOfWeek))
				{
					continue;
				}
				QuestBonusData questBonusData = new QuestBonusData(questInformation.Type, questInformation.No, QUEST_BONUS_TYPE.NONE, 0f, endTimePoint);
				list.Add(questBonusData);
				StageInformation[] source2 = CommonData_Quest.GetStageInfos().Where((StageInformation a) => a.QuestType == QUEST_TYPE.SPECIAL && a.QuestNo == questInformation.No).ToArray();
				list3.AddRange(Enumerable.ToArray(Enumerable.Select(source2, (StageInformation a) => a.StageNo)));
				list6.Add(questInformation.QuestLinkNo);
			}
		}
		// Later loops overwrite earlier ones, so a stage that is both opened and cleared ends as
		// 2.
		foreach (int item in list3)
		{
			statusDictionary[item] = 0;
		}
		foreach (int item2 in list4)
		{
			statusDictionary[item2] = 1;
		}
		foreach (int item3 in list5)
		{
			statusDictionary[item3] = 2;
		}
		CommonData_Quest.UpdateStageDataSetByQuestListResult(statusDictionary);
		List<QuestBonusData> list7 = new List<QuestBonusData>();
		if (list.Count > 0)
		{
			list7.AddRange(list);
		}
		if (list2.Count > 0)
		{
			list7.AddRange(list2);
		}
		CommonData_Quest.UpdateQuestBonusDataSet(list7.ToArray());
		ChangeWorldMap();
	}

	public void ChangeWorldMap()
	{
		CommonData_Quest.UpdateWorldMapData();
	}

	/// <summary>
	/// ShareDB.changedQuestBonusDatasをランダムで作って更新
	/// </summary>
	public void RandQuestBonus()
	{
		QuestInformation[] questInfos = CommonData_Quest.GetQuestInfos();
		List<QuestBonusData> list = new List<QuestBonusData>();
		QuestInformation[] array = questInfos;
		foreach (QuestInformation questInformation in array)
		{
			QuestBonusData questBonusData = CommonData_Quest.GetQuestBonusData(questInformation.Type, questInformation.No);
			if (questBonusData == null || !(questBonusData.CurrentLeftTime > TimeSpan.Zero))
			{
				QUEST_BONUS_TYPE enumAny = ShareUtils.GetEnumAny<QUEST_BONUS_TYPE>();
				// A NONE roll gives non-special quests no entry, while special quests keep a NONE
				// entry. Bonuses with time left are kept as they are.
				if (enumAny == QUEST_BONUS_TYPE.NONE && questInformation.Type != QUEST_TYPE.SPECIAL)
				{
					continue;
				}
				// Random.Range with integers excludes its upper bound, so effectiveness is 1.1 to
				// 2.0 in steps of 0.1. NONE gives 0.
				float effectiveness = ((enumAny != QUEST_BONUS_TYPE.NONE) ? ((float)UnityEngine.Random.Range(11, 21) * 0.1f) : 0f);
				DateTime endTimePoint = GenDummyQuestBonusEndTime(questInformation);
				questBonusData = new QuestBonusData(questInformation.Type, questInformation.No, enumAny, effectiveness, endTimePoint);
			}
			list.Add(questBonusData);
		}
		CommonData_Quest.UpdateQuestBonusDataSet(list.ToArray());
	}

	public DateTime GenDummyQuestBonusEndTime(QuestInformation _info, int seed = 0)
	{
		// The default end time is the start of tomorrow, which is also used by special quests with
		// a day-of-week condition.
		DateTime result = ShareTime.Today.AddDays(1.0);
		if (_info != null)
		{
			if (_info.Type == QUEST_TYPE.SPECIAL)
			{
				if (!_info.HasConditionDayOfWeek)
				{
					// This is the start of the current hour plus 1 to 167 hours.
					result = ShareTime.Today.AddHours(ShareTime.Now.Hour).AddHours(UnityEngine.Random.Range(1, 168));
				}
			}
			else
			{
				// Non-special quests end 5 to 2879 minutes from now.
				result = ShareTime.Now.AddMinutes(UnityEngine.Random.Range(5, 2880));
			}
		}
		return result;
	}

	/// <summary>
	/// ShareDB.worldMapDataを更新
	/// ShareDB.changedStageDatasをランダム性の無い開放状態で更新
	/// </summary>
	public void ChangeWorldMapAllOpenStage(bool flag = true)
	{
		StageInformation[] infos = CommonData_Quest.GetStageInfos();
		List<int> list = Enumerable.ToList(Enumerable.Select(infos, (StageInformation a) => a.StageNo));
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		foreach (int item in list)
		{
			// Every stage is set to cleared, or to open when flag is false. Quest bonuses are then
			// re-rolled and the map refreshed.
			dictionary[item] = (flag ? 2 : 0);
		}
		CommonData_Quest.UpdateStageDataSetByQuestListResult(dictionary);
		RandQuestBonus();
		CommonData_Quest.UpdateWorldMapData();
	}

	private int SetClearStages(List<int> stageNos)
	{
		if (stageNos == null)
		{
			return 0;
		}
		int num = 0;
		foreach (int stageNo in stageNos)
		{
			// Stage 0 is skipped, and the count includes only stages whose status actually
			// changed.
			if (stageNo != 0 && SetClearStage(stageNo))
			{
				num++;
			}
		}
		return num;
	}

	private bool SetClearStage(int stageNo)
	{
		return ChangeStageStatus(stageNo, 2);
	}

	private int SetOpenStages(List<int> stageNos, List<int> newStageNos)
	{
		List<int> newStages = newStageNos;
		int num = 0;
		if (newStages != null)
		{
			num += SetOpenStages(newStages, isNew: true);
			if (stageNos != null)
			{
				// New stages are marked 1 first. The rest are marked 0, with entries already
				// handled as new left out so they keep status 1.
				num += SetOpenStages(Enumerable.ToList(Enumerable.Where(stageNos, (int a) => !newStages.Contains(a))), isNew: false);
			}
		}
		else
		{
			num = SetOpenStages(stageNos, isNew: false);
		}
		return num;
	}

	private int SetOpenStages(List<int> stageNos, bool isNew)
	{
		if (stageNos == null)
		{
			return 0;
		}
		int num = 0;
		foreach (int stageNo in stageNos)
		{
			if (stageNo != 0 && SetOpenStage(stageNo, isNew))
			{
				num++;
			}
		}
		return num;
	}

	private bool SetOpenStage(int stageNo, bool isNew)
	{
		if (stageNo < 0)
		{
			stageNo = _StageNo;
		}
		// Openness is captured before the change, so condition flags are set only when the stage
		// opens for the first time.
		bool flag = IsOpenStage(stageNo);
		if (ChangeStageStatus(stageNo, isNew ? 1 : 0))
		{
			if (!flag)
			{
				CheckOpenStageConditionFlags(stageNo);
			}
			return true;
		}
		return false;
	}

	private void CheckOpenStageConditionFlags(int stageNo)
	{
		StageInformation stageInfoByNo = CommonData_Quest.GetStageInfoByNo(stageNo);
		if (stageInfoByNo == null || stageInfoByNo.QuestType != QUEST_TYPE.TECHNICAL)
		{
			return;
		}
		// For a technical stage, a condition value of -1 means none. Each existing condition marks
		// the matching flag on the prerequisite stage's data.
		int conditionClearQuestStageNo = stageInfoByNo.ConditionClearStageNo;
		StageData stageDataByStageNo = CommonData_Quest.GetStageDataByStageNo(conditionClearQuestStageNo);
		if (stageDataByStageNo != null)
		{
			if (stageInfoByNo.conditionTime != -1)
			{
				stageDataByStageNo.isConditionTimeClear = true;
			}
			if (stageInfoByNo.conditionPopulation != -1)
			{
				stageDataByStageNo.isConditionPopulationClear = true;
			}
		}
	}

	public bool ChangeStageStatus(int stageNo, int status, bool noCheck = false)
	{
		if (stageNo < 0)
		{
			stageNo = _StageNo;
		}
		// noCheck writes any status directly and bypasses the transition rules below.
		if (noCheck)
		{
			CommonData_Quest.SetStageDataStatus(stageNo, status);
			return true;
		}
		switch (status)
		{
		case 0:
			// Status 0 is allowed for stages that are not open or are new. A cleared stage cannot
			// drop back to 0.
			if (!IsOpenStage(stageNo) || IsNewStage(stageNo))
			{
				CommonData_Quest.SetStageDataStatus(stageNo, status);
				return true;
			}
			break;
		case 1:
			// Status 1 is allowed only for stages not yet open.
			if (!IsOpenStage(stageNo))
			{
				CommonData_Quest.SetStageDataStatus(stageNo, status);
				return true;
			}
			break;
		case 2:
			// Status 2 requires the stage to be open, and re-clearing an already cleared stage
			// still returns true.
			if (IsOpenStage(stageNo))
			{
				CommonData_Quest.SetStageDataStatus(stageNo, status);
				return true;
			}
			break;
		}
		return false;
	}

	public bool IsOpenStage(int stageNo)
	{
		int stageDataStatus = CommonData_Quest.GetStageDataStatus(stageNo);
		// Only statuses 0 to 2 count as open, so any other value reads as not open.
		return stageDataStatus >= 0 && stageDataStatus < 3;
	}

	public bool IsNewStage(int stageNo)
	{
		return CommonData_Quest.GetStageDataStatus(stageNo) == 1;
	}

	public bool IsClearStage(int stageNo)
	{
		return CommonData_Quest.GetStageDataStatus(stageNo) == 2;
	}

	public bool IsAllStageClearQuest(int stageNo = 0)
	{
		int num = stageNo;
		QUEST_TYPE qUEST_TYPE = QUEST_TYPE.NORMAL;
		// Stage 0 means the current selection's quest type and stage. Otherwise the type comes
		// from the stage info and defaults to NORMAL.
		if (num == 0)
		{
			qUEST_TYPE = QuestType;
			num = _StageNo;
		}
		else
		{
			StageInformation stageInfoByNo = CommonData_Quest.GetStageInfoByNo(num);
			if (stageInfoByNo != null)
			{
				qUEST_TYPE = stageInfoByNo.QuestType;
			}
		}
		if (num > 0)
		{
			QuestData[] array = ShareQuestDB.CreateQuestsByStagetData(qUEST_TYPE, CommonData_Quest.GetStageDataSet(), CommonData_Quest.GetQuestInfos());
			QuestData[] array2 = array.Where((QuestData a) => a.stages != null).ToArray();
			foreach (QuestData questData in array2)
			{
				// The result is the cleared state (status 2) of the first quest containing the
				// stage. If no quest contains it, or the stage number is not positive, the result
				// is false.
				if (!Enumerable.Any(questData.stages, (StageData s) => s.stageNo == num))
				{
					continue;
				}
				return questData.status == 2;
			}
		}
		return false;
	}

	public bool ClearNewStageNo(int stageNo = -1)
	{
		if (stageNo < 0)
		{
			stageNo = _StageNo;
		}
		// This succeeds only for stages that are new or not yet open, and the map is refreshed
		// only on success.
		if (ChangeStageStatus(stageNo, 0))
		{
			CommonData_Quest.UpdateWorldMapData();
			return true;
		}
		return false;
	}

	public bool SetClearStageNo(int stageNo = -1)
	{
		if (stageNo < 0)
		{
			stageNo = _StageNo;
		}
		if (SetClearStage(stageNo))
		{
			CommonData_Quest.UpdateWorldMapData();
			return true;
		}
		return false;
	}

	public void SetOpenStageNos(List<int> stageNos)
	{
		if (stageNos != null)
		{
			SetOpenStageNos(stageNos.ToArray());
		}
	}

	public void SetOpenStageNos(int[] stageNos)
	{
		if (stageNos != null)
		{
			// Numbers are buffered in openStageNos, applied as new, and the buffer is cleared. The
			// map is refreshed only if at least one stage changed.
			openStageNos.AddRange(stageNos);
			if (openStageNos.Count > 0)
			{
				int num = SetOpenStages(openStageNos, isNew: true);
				if (num > 0)
				{
					CommonData_Quest.UpdateWorldMapData();
				}
				openStageNos.Clear();
			}
		}
	}

	public void InitSelectStage(bool initOpenStage)
	{
		QuestType = QUEST_TYPE.NORMAL;
		quest = 0;
		select = 0;
		// Without initOpenStage, the resolved quest and stage numbers, the bonus cache and the
		// cleared flags keep their previous values.
		if (initOpenStage)
		{
			_QuestNo = 0;
			_StageNo = 0;
			QuestBonusDataCache = null;
			IsQuestCleared = false;
			isAllClearQuest = false;
		}
	}

	public void SetSelectStage(QUEST_TYPE qt, int q, int s, bool calcEffectiveQuestBonusData = true)
	{
		QuestType = qt;
		quest = q;
		select = s;
		int result = 0;
		int result2 = 0;
		// A world-map position that does not resolve leaves the quest and stage numbers at 0.
		StageInformation stageInfoInWorldMap = CommonData_Quest.GetStageInfoInWorldMap(QuestType, quest, select);
		if (stageInfoInWorldMap != null)
		{
			result = stageInfoInWorldMap.QuestNo;
			result2 = stageInfoInWorldMap.StageNo;
		}
		_QuestNo = result;
		_StageNo = result2;
		QuestBonusData questBonusData = CommonData_Quest.GetQuestBonusData(QuestType, _QuestNo);
		// Expired bonuses are dropped, so the cache holds only a bonus that still has time left.
		if (questBonusData != null && questBonusData.CurrentLeftTime <= TimeSpan.Zero)
		{
			questBonusData = null;
		}
		QuestBonusDataCache = questBonusData;
		// When this is false, IsQuestCleared and isAllClearQuest keep the values from the previous
		// selection.
		if (calcEffectiveQuestBonusData)
		{
			IsQuestCleared = IsClearStage(_StageNo);
			isAllClearQuest = IsAllStageClearQuest(_StageNo);
		}
	}
}
