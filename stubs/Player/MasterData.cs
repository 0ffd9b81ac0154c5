// Stand-in for the master-data assets of the Unity player's Resources folder (the game's tables are not here): the
// plainest tables with which a new game runs, a few rows each. GameData/GameDataPrefab holds ten troop kinds
// (2001-2010) and their level table (an empty kind table would make GameDataHolder.Init fill it from
// ShareDummyData, which calls Init again); TownParameterData the first levels of the castle rank (with the party
// cost it allows), barracks, plant and defense; CommonData's first user a party of five of those troops (its leader
// the one the tutorial gacha's commander takes the place of, its subs the first troops the server stand-in hands out);
// GameData/BossDataPrefab and GameData/CrystalDataAsset one guardian (1) with its crystal and parameters a level;
// GameData/StoryTextDataAsset story 1 of each kind and stage and download story 2, one line each; GameData/TutorialData the tutorial's party, reward troops and guardian;
// the quest tables (QuestParameterData) the normal quests 1 and 2 with three stages each and quest 3 of one (the server stand-in's too);
// StageData/Stage_nnnn each stage's file: one wave with one soldier; Information/AvailableLetters the letters a name may hold.
using System;
using System.Linq;
using System.Reflection;
using Share;
using UnityEngine;

namespace Player
{
	public static class MasterData
	{
		public const int FirstTroop = 2001;
		public const int TroopKinds = 10;
		public const int Levels = 20;
		public const int TownLevels = 10;

		/// <summary>The gold a facility level-up costs a level (the server stand-in's World.LvlUpGold).</summary>
		public const int LevelUpGold = 500;
		public const int Guardian = 1;

		/// <summary>The exp a troop's level takes (the server stand-in's World.TroopsExpPerLvl).</summary>
		public const int ExpPerLevel = 100;

		/// <summary>The gold a troop sells for, times its rarity plus one, a guardian and a crystal (the server stand-in's
		/// World.TroopsSellGold, GuardianSellGold and CrystalSellGold).</summary>
		public const int TroopsSellGold = 100;
		public const int GuardianSellGold = 500;
		public const int CrystalSellGold = 100;
		public const string SoldierModel = "Soldier";

		/// <summary>The troops are knights (the battle makes its pooled teams of the kinds KNIGHT to BOMBER).</summary>
		public const UNIT_TYPE TroopUnit = UNIT_TYPE.KNIGHT;
		public const int Quests = 3;
		public const int StagesPerQuest = 3;

		/// <summary>The first quest's third stage, the tutorial's boss battle, and its stage data number.</summary>
		public const int BossStage = 3;
		public const int BossStageData = 8;

		/// <summary>The stamina a stage's sortie takes (the server stand-in's World.StageStamina).</summary>
		public const int StageStamina = 2;

		public static void Register(Assembly game)
		{
			// the first normal quests and their stages (the first battle is stage 1), as the server stand-in's: replaced, not
			// added twice; every stage of quests 1 and 2 leads to a stage (the offline set-up looks each next stage up)
			QuestParameterData.QuestInfos.RemoveAll(q => q.Type == QUEST_TYPE.NORMAL && q.No <= Quests);
			QuestParameterData.StageInfos.RemoveAll(st => st.QuestType == QUEST_TYPE.NORMAL && st.QuestNo <= Quests);
			for (int quest = 1; quest <= Quests; quest++)
			{
				int first = (quest - 1) * StagesPerQuest + 1;
				int[] stages = Enumerable.Range(first, quest < Quests ? StagesPerQuest : 1).ToArray();
				QuestParameterData.QuestInfos.Add(new QuestInformation("Quest " + quest, QUEST_TYPE.NORMAL, quest, quest, stages, CLEAR_BONUS_TYPE.GENERAL, 0, WORLD_TYPE.JAPAN, first));
				QuestParameterData.StageInfos.AddRange(stages.Select(no => new StageInformation(no, QUEST_TYPE.NORMAL, quest, no == 1 ? 1 : 0, false, ELEMENT_TYPE.NONE,
					"Stage " + no, quest < Quests ? no + 1 : 0, no == BossStage ? BossStageData : no, 1, 1000, 180, 0, 60, new StageClearReward(100, 0, 0, 0, 0, 0), StageStamina, 0, false, false)));
			}
			ShareQuestDB.RemoveInstance();
			StageStories();
			// each stage's file (StageManager.Load reads "StageData/Stage_nnnn" as lines): an invasion (battle type 1) of one
			// gate (vitality 100, a team battle), won when the gate falls; one wave that starts with the battle and ends when
			// its enemies are gone, one spawn point before the gate sending one soldier
			for (int no = 1; no <= (Quests - 1) * StagesPerQuest + 1; no++)
			{
				RegisterStage(no, no, 1, SwipeBattle.BATTLE_TYPE.TEAM, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, FirstTroop);
			}
			// the first quest's third stage (the tutorial's battle 6): a boss battle (battle type 2), its one wave sending
			// the boss (the guardian) at the start and ending when he is gone; its own file, stage data 3 being the raid's
			RegisterStage(BossStageData, BossStage, 2, SwipeBattle.BATTLE_TYPE.BOSS, SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS, Guardian);
			RegisterVersusStage();
			RegisterRaid();

			StandIn.ResourceBuilders["GameData/GameDataPrefab"] = () =>
			{
				GameObject prefab = new GameObject("GameDataPrefab");
				GameData data = prefab.AddComponent<GameData>();
				Boot.Wire(data, prefab.transform);
				data.GeneralParameters = Enumerable.Range(FirstTroop, TroopKinds).Select(no => new GameData.GeneralParameter
				{
					GeneralNo = no, GeneralName = "General " + no, Rarity = Rarity(no), Cost = 3 + no % 4, BasePopulation = 100,
					MaxVitality = 100, Attack = 10, LevelType = LEVEL_TYPE.N_KNIGHT, UnitType = TroopUnit, Sell = TroopsSellGold * ((int)Rarity(no) + 1),
				}).Concat(new[] { JewelEffectGeneral(SwipeBattle.EventData.jewel3_effect_baseid), JewelEffectGeneral(SwipeBattle.EventData.jewel4_effect_baseid) }).ToArray();
				// a level past the first adds 10 to a troop's attack (the PvP tutorial's walls hold 15000 each); a level's row
				// holds the exp from the level before it
				data.GeneralLevelParameters = Enumerable.Range(1, Levels).Select(level => new GameData.GeneralLevelParameter
				{
					LevelType = LEVEL_TYPE.N_KNIGHT, Level = level, Exp = level > 1 ? ExpPerLevel : 0, SoldierCount = 10, AttackAdd = 10 * (level - 1),
				}).ToArray();
				// the soldiers of those troops (their unit and model type: the first of each), on either side
				data.SoldierParameters = new[] { 0, 1 }.Select(player => Soldier(TroopUnit, player)).ToArray();
				TroopSkills(data);
				return prefab;
			};
			// the soldiers' models (Models/2D/<ModelName>_<element>): no art, a blank object each
			foreach (string element in new[] { "Mu", "Re", "Gr", "Bl", "Ye", "Pu" })
			{
				string model = SoldierModel + "_" + element;
				StandIn.ResourceBuilders["Models/2D/" + model] = () => new GameObject(model);
			}
			// the town table loaded before is dropped: the next use loads this one
			TownParameterData.Current = null;
			StandIn.ResourceBuilders[TownParameterData.RESOURCE_PATH] = () =>
			{
				TownParameterData town = ScriptableObject.CreateInstance<TownParameterData>();
				// a rank's stamina: up to 20, a point every three minutes (the server stand-in's World.StaminaMax and StaminaRecoverSeconds)
				town.castleRankInfos = Enumerable.Range(1, TownLevels).Select(rank => new CastleRankInformation(rank, rank, 20, 10, 100 * rank, 1, 1 + rank, 3, rank)
				{
					costUnitHold = 20 + 5 * rank, costUnitHoldDef = 20 + 5 * rank, friendMax = 10 + 5 * rank, castlePeopleMax = 1000 * rank, staminaRecover = 1,
				}).ToArray();
				// a facility's level L row, as the server stand-in levels it up (World: from L-1 it needs castle rank L-1,
				// costs (L-1) x LevelUpGold and takes L-1 minutes; no player level is asked)
				town.barracksLevelInfos = Enumerable.Range(1, TownLevels).Select(level => new BarracksLevelInformation(level, level - 1, 0, TimeSpan.FromMinutes(level - 1), level) { NeedGold = (level - 1) * LevelUpGold }).ToArray();
				town.plantLevelInfos = Enumerable.Range(1, TownLevels).Select(level => new PlantLevelInformation(level, level - 1, 0, TimeSpan.FromMinutes(level - 1), level, 1 + level) { NeedGold = (level - 1) * LevelUpGold }).ToArray();
				town.defenseLevelInfos = Enumerable.Range(1, TownLevels).Select(level => new DefenseLevelInformation(level, level - 1, 0, TimeSpan.FromMinutes(level - 1), level, 100 * level) { NeedGold = (level - 1) * LevelUpGold }).ToArray();
				// a level-up ended at once takes a jewel a started minute left (as the server stand-in's skip charges)
				town.factoryLevelUpRequireJewelInfos = new[] { new TimeToRequireJewelInformation(0, 24 * 60, 1) };
				// a product ended at once the same (as the server stand-in's product skip charges)
				town.productCompleteRequireJewelInfos = town.factoryLevelUpRequireJewelInfos;
				return town;
			};
			// one guardian (boss 1) and its crystal, with a parameter row a level
			StandIn.ResourceBuilders["GameData/BossDataPrefab"] = () =>
			{
				GameObject prefab = new GameObject("BossDataPrefab");
				BossData data = prefab.AddComponent<BossData>();
				Boot.Wire(data, prefab.transform);
				data.BossParamData = new[] { new BossData.BossParam { BossID = Guardian, Model = "0500_Dragon_Mu", MaxVitality = 1000 } };
				data.RoutineParams = BossRoutines();
				return prefab;
			};
			StandIn.ResourceBuilders["GameData/CrystalDataAsset"] = () =>
			{
				CrystalData crystal = ScriptableObject.CreateInstance<CrystalData>();
				Boot.Wire(crystal, null);
				crystal.CrystalParams = new[] { new CrystalData.CrystalParam { No = Guardian, Rarity = RARITY.N, GuardianParameterId = 1 } };
				crystal.CrystalPriceParams = new[] { new CrystalData.CrystalPriceParam { Rarity = RARITY.N, CrystalSellingPrice = CrystalSellGold, GuardianSellingPrice = GuardianSellGold } };
				crystal.WeaponMaterialSelectRateParams = new[] { new CrystalData.WeaponMaterialSelectRateParam { WeaponMaterialNo = 1, Rate = 100, SelectCountLimt = 2 } };
				// a crystal of level L gives L materials, as the server stand-in's product
				crystal.WeaponMaterialSelectCountParams = Enumerable.Range(1, TownLevels).Select(level => new CrystalData.WeaponMaterialSelectCountParam { Level = level, Count = level }).ToArray();
				// a material of rarity N takes two minutes, as the server stand-in's product (World.ProductSeconds a crystal level)
				crystal.RarityProductTimeParams = new[] { new CrystalData.RarityToProductTimeParam { Key = RARITY.N, Value = 2 } };
				// a guardian of level L has 1000 HP and 100 attack a level, as the server stand-in's (World.AddGuardian)
				crystal.GuadianParams = Enumerable.Range(1, TownLevels).Select(level => new CrystalData.GuadianParam
				{
					ParameterId = 1, Level = level,
					VitarityParams = new[] { new CrystalData.GuadianParam.VitarityParam { MinValue = 1000 * level, MaxValue = 1000 * level } },
					AttackParams = new[] { new CrystalData.GuadianParam.AttackParam { MinValue = 100 * level, MaxValue = 100 * level, SelectRate = 100 } },
					MoveSpeedParams = new[] { new CrystalData.GuadianParam.MoveSpeedParam { MinValue = 1, MaxValue = 1, SelectRate = 100 } },
					SkillParams = new CrystalData.GuadianParam.SkillParam[0],
				}).ToArray();
				// and takes two minutes a level, as the server stand-in's product: its HP and its attack read one table, HP 1000 L
				// the row 1000 L; the attack reads none below level 10, and at level 10 the row 1000 (two minutes), which the
				// row of that level's HP leaves out
				crystal.GuardianProductTimeParams = Enumerable.Range(1, TownLevels).Select(level => new CrystalData.IntParameterToProductTimeParam { Key = 1000 * level, Value = 2 * level - (level == TownLevels ? 2 : 0) }).ToArray();
				return crystal;
			};
			// the stories played by number (scenario, stage and download texts 1 and 2): one line each, by character 1
			StandIn.ResourceBuilders[StoryTextData.AssetPath] = () =>
			{
				StoryTextData story = ScriptableObject.CreateInstance<StoryTextData>();
				Boot.Wire(story, null);
				story.scenarioTexts = new[] { Story(1, "The story begins.") };
				story.stageTexts = new[] { Story(1, "The first battle."), Story(2, "The stage is cleared.") };
				story.downloadTexts = new[] { Story(1, "The download begins."), Story(2, "The town awaits.") };
				story.charecters = new[] { new StoryTextData.CharecterBasicInfo { CharecterNo = 1, CharecterName = "Guide", ImageNo = 1 } };
				return story;
			};
			StandIn.ResourceBuilders["GameData/CommonDataAsset"] = () =>
			{
				CommonData common = ScriptableObject.CreateInstance<CommonData>();
				Boot.Wire(common, null);
				common.FIRST_USER_DATA.TroopsParty.TroopsNos = new[] { FirstTroop + 6, FirstTroop, FirstTroop + 1, FirstTroop + 2, FirstTroop + 3 };
				return common;
			};
			StandIn.ResourceBuilders["GameData/TutorialData"] = () =>
			{
				TutorialData tutorial = ScriptableObject.CreateInstance<TutorialData>();
				Boot.Wire(tutorial, null);
				tutorial.ࢫ.TroopsNos = new[] { FirstTroop + 3, FirstTroop + 4, FirstTroop + 5 };
				tutorial.gxp = new[] { FirstTroop + 4, FirstTroop + 5, FirstTroop + 6, FirstTroop + 7, FirstTroop + 8 };
				tutorial.gxq = Guardian;
				tutorial.TutorialCrystalNo = Guardian;
				tutorial.TutorialWeaponNo = 101;
				tutorial.TutorialRecipeNo = 101;
				return tutorial;
			};
			FirstBattle();
			BattleTutorialTexts();
			RegisterExplore();
			Letters();
			Items();
		}

		/// <summary>A troop kind's rarity: 2008-2010 are rare (R, SR, UR), as the server stand-in's tutorial gacha draws them
		/// (World.Gachas), so the tutorial's combine of its quest's troops (2005-2009) asks first; the others N.</summary>
		private static RARITY Rarity(int troopsNo)
		{
			return troopsNo >= FirstTroop + 7 ? RARITY.R + (troopsNo - (FirstTroop + 7)) : RARITY.N;
		}

		/// <summary>The kind that evolves into the next kind, whose row holds what the evolution takes: two of evolution
		/// material 201 and 1,000 gold.</summary>
		public const int EvolvingTroop = FirstTroop + 8;

		/// <summary>GameData/ItemDataAsset and the evolution as the server stand-in has them (World.Recipes, World.Evolutions,
		/// the sale's prices): weapon 101 made of two of weapon material 1 for 300 gold, weapon 102 (barracks level 2) of two
		/// of material 1 and one of 2 for 600; evolution material 201; a weapon of any rank sells for 200 gold, a material for 20.</summary>
		private static void Items()
		{
			StandIn.ResourceBuilders[ItemData.ASSET_BUNDLE_LOAD_NAME] = () =>
			{
				ItemData items = ScriptableObject.CreateInstance<ItemData>();
				Boot.Wire(items, null);
				items.WeaponParams = new[]
				{
					new ItemData.WeaponParam { WeaponNo = 101, WeaponName = "Sword", IsRecipe = true, MaterialNos = new[] { 1, 1 }, ProductGold = 300, BarrackLevel = 1 },
					new ItemData.WeaponParam { WeaponNo = 102, WeaponName = "Spear", IsRecipe = true, MaterialNos = new[] { 1, 1, 2 }, ProductGold = 600, BarrackLevel = 2 },
				};
				items.WeaponMaterialParams = new[] { new ItemData.MaterialParam { No = 1, Name = "Iron" }, new ItemData.MaterialParam { No = 2, Name = "Silver" } };
				items.EvolutionMaterialParams = new[] { new ItemData.MaterialParam { No = 201, Name = "Spirit" } };
				items.SellPriceParams = Enumerable.Range((int)RARITY.N, (int)RARITY.UR + 1).Select(rank => new ItemData.SellPriceParam
				{
					Rank = rank, WeaponSellingPrice = 200, WeaponMaterialSellingPrice = 20, EvolutionMaterialSellingPrice = 20,
				}).ToArray();
				return items;
			};
			Func<UnityEngine.Object> troops = StandIn.ResourceBuilders["GameData/GameDataPrefab"];
			StandIn.ResourceBuilders["GameData/GameDataPrefab"] = () =>
			{
				UnityEngine.Object prefab = troops();
				GameData.GeneralParameter[] generals = ((GameObject)prefab).GetComponent<GameData>().GeneralParameters;
				generals.First(g => g.GeneralNo == EvolvingTroop).EvolutionGeneralNo = EvolvingTroop + 1;
				GameData.GeneralParameter evolved = generals.First(g => g.GeneralNo == EvolvingTroop + 1);
				evolved.EvolutionMaterial1 = 201;
				evolved.EvolutionMaterial2 = 201;
				evolved.EvolutionCost = 1000;
				return prefab;
			};
		}

		/// <summary>The first battle's own entries: each troop kind's sortie gauge, the teams the battle makes of each
		/// soldier kind before it starts and the attacks a soldier makes before it is spent, the gunners of the event jewels' effect (SwipeBattle.EventData), the first quests' clear bonus (the first troop kind).</summary>
		private static void FirstBattle()
		{
			Func<UnityEngine.Object> troops = StandIn.ResourceBuilders["GameData/GameDataPrefab"];
			StandIn.ResourceBuilders["GameData/GameDataPrefab"] = () =>
			{
				UnityEngine.Object prefab = troops();
				foreach (GameData.GeneralParameter general in ((GameObject)prefab).GetComponent<GameData>().GeneralParameters.Where(g => g.GeneralNo >= FirstTroop && g.GeneralNo < FirstTroop + TroopKinds))
				{
					general.SortieGauge = 10;
				}
				GameData data = ((GameObject)prefab).GetComponent<GameData>();
				data.SoldierParameters = data.SoldierParameters.Concat(new[] { Soldier(UNIT_TYPE.GUNNER, 0) }).ToArray();
				foreach (GameData.SoldierParameter soldier in data.SoldierParameters)
				{
					soldier.PreInstanceTeamCount = 3;
					soldier.ActionCount = 10;
				}
				return prefab;
			};
			for (int i = 0; i < QuestParameterData.QuestInfos.Count; i++)
			{
				QuestInformation q = QuestParameterData.QuestInfos[i];
				if (q.Type == QUEST_TYPE.NORMAL && q.No <= Quests)
				{
					QuestParameterData.QuestInfos[i] = new QuestInformation(q.Name, q.Type, q.No, q.ImageNo, q.StageNoArray, q.ClearBonus, FirstTroop, q.WorldType, q.StartStageNo);
				}
			}
		}

		/// <summary>Each stage's stories (QuestParameterData.MessegeTimingParams): stage text 1 before it, stage text 2 once it
		/// is first cleared, no scenario.</summary>
		private static void StageStories()
		{
			QuestParameterData.MessegeTimingParams.Clear();
			QuestParameterData.MessegeTimingParams.AddRange(Enumerable.Range(1, (Quests - 1) * StagesPerQuest + 1).Select(no => new QuestParameterData.MessegeTimingParam
			{
				StageNo = no, StageTextNo = 1, ClearTextNo = 2,
			}));
		}

		/// <summary>Stage data file dataNo (StageManager.Load reads "StageData/Stage_nnnn" as lines): stage no of the battle
		/// type, one wall (vitality 100) of the wall type, one wave from the battle's start to its enemies' end, its one spawn
		/// point sending one unit of the kind.</summary>
		private static void RegisterStage(int dataNo, int no, int battleType, SwipeBattle.BATTLE_TYPE wallType, SwipeSpawnPoint.SPAWN_UNIT_TYPE unitType, int unit)
		{
			string[] lines =
			{
				no.ToString(), battleType.ToString(), "180", "1", "1",
				"1", "100", ((int)wallType).ToString(), "0",
				"1", "1", "1", ((int)WaveManager.START_CONDITION.BATTLE_START).ToString(), "0", ((int)WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION).ToString(), "0",
				"1", "1", "0", "0", "20", "0",
				"1", "1", ((int)unitType).ToString(), unit.ToString(), "1", "1", "1",
			};
			string text = string.Join(Environment.NewLine, lines);
			StandIn.ResourceBuilders[string.Format("StageData/Stage_{0:0000}", dataNo)] = () => new TextAsset(text);
		}

		/// <summary>The PvP stage's file (StageData/Stage_PvP, battle type 1, an invasion: its three gates are the defender's
		/// walls): three waves, one before each wall, that start with the battle; the defender's troops are placed on them
		/// by the battle (SwipeBattle.PvpDefenseSetting); the history's result texts.</summary>
		private static void RegisterVersusStage()
		{
			var lines = new System.Collections.Generic.List<string> { "0", "1", "180", "3", "0" };
			for (int wall = 1; wall <= 3; wall++)
			{
				lines.AddRange(new[] { wall.ToString(), "1", "1", ((int)WaveManager.START_CONDITION.BATTLE_START).ToString(), "0", ((int)WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION).ToString(), "0", "0" });
			}
			string text = string.Join(Environment.NewLine, lines);
			StandIn.ResourceBuilders["StageData/Stage_PvP"] = () => new TextAsset(text);
			// the history's result texts (GameData/ResultTextDataAsset): those of the results the server stand-in's battles end in
			StandIn.ResourceBuilders["GameData/ResultTextDataAsset"] = () =>
			{
				ResultTextData texts = ScriptableObject.CreateInstance<ResultTextData>();
				texts.param = new ResultTextData.ResultTextParam[0];
				texts.pvpHistoryParam = new[]
				{
					new ResultTextData.PvpResultHistoryParam { Type = PVP_TYPE.ATTACK, ResultValue = (int)PVP_ATTACK_RESULT.SOLID_VICTORY, Text = "Victory" },
					new ResultTextData.PvpResultHistoryParam { Type = PVP_TYPE.ATTACK, ResultValue = (int)PVP_ATTACK_RESULT.DRUBBING, Text = "Defeat" },
					new ResultTextData.PvpResultHistoryParam { Type = PVP_TYPE.DEFENSE, ResultValue = (int)PVP_DEFENSE_RESULT.IMPREGNABLE, Text = "Held" },
					new ResultTextData.PvpResultHistoryParam { Type = PVP_TYPE.DEFENSE, ResultValue = (int)PVP_DEFENSE_RESULT.BAD_BETTER, Text = "Fallen" },
				};
				return texts;
			};
		}

		/// <summary>The raid boss the server stand-in holds (World.RaidBoss: boss 1 of event level 1): its event entry
		/// (QuestParameterData.RaidEventInfos, the battle's time limit and its start camera's move in seconds, the default
		/// raid map) and the raid's stage file: a boss below XL is fought on stage data 3 (CityMain.StartBattle). Battle type
		/// 3 (the raid map), no gates, one wave that starts with the battle and ends when the boss is gone, its spawn point
		/// sending the boss (its guardian number).</summary>
		private static void RegisterRaid()
		{
			QuestParameterData.RaidEventInfos.RemoveAll(e => e.EventID == 1);
			QuestParameterData.RaidEventInfos.Add(new QuestParameterData.RaidEventInfo { EventID = 1, IsHigh = false, TimeLimit = 180, StartCameraTime = 2 });
			string[] lines =
			{
				"3", "3", "180", "1", "0",
				"1", "1", "1", ((int)WaveManager.START_CONDITION.BATTLE_START).ToString(), "0", ((int)WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION).ToString(), "0",
				"1", "1", "0", "0", "20", "0",
				"1", "1", ((int)SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS).ToString(), Guardian.ToString(), "1", "1", "1",
			};
			string text = string.Join(Environment.NewLine, lines);
			StandIn.ResourceBuilders["StageData/Stage_0003"] = () => new TextAsset(text);
		}

		/// <summary>GameData/TutorialTextDataAsset: the lines of the battle tutorial's events (BattleTutorial.GetTextMax, numbered
		/// on through a battle's events) in the tutorial battles 2, 4, 6 and 10, one plain line each.</summary>
		private static void BattleTutorialTexts()
		{
			int[,] lines = { { 2, 19 }, { 4, 15 }, { 6, 25 }, { 10, 47 } };
			StandIn.ResourceBuilders[TutorialTextData.AssetPath] = () =>
			{
				TutorialTextData texts = ScriptableObject.CreateInstance<TutorialTextData>();
				texts.param = Enumerable.Range(0, lines.GetLength(0)).SelectMany(i => Enumerable.Range(1, lines[i, 1]).Select(no =>
					new TutorialTextData.TutorialTextParam { step = lines[i, 0], no = no, text = "Battle " + lines[i, 0] + ", line " + no })).ToArray();
				return texts;
			};
		}

		/// <summary>The boss's routine (BossData.GetRoutine of its RoutineID 0, which SwipeBossBase reads as it wakes): one
		/// step of five seconds with no action.</summary>
		private static BossData.RoutineList[] BossRoutines()
		{
			BossData.BossParam.BossRoutineStruct step = new BossData.BossParam.BossRoutineStruct
			{
				RoutineType = new BossData.BossParam.BossRoutineTypeParam[0], CycleTime = 5f,
				ActionList = new BossData.BossParam.BossActionStruct[0], JumpbackDamageList = new BossData.BossParam.BossJumpbackDamage[0]
			};
			return new[] { new BossData.RoutineList { RoutineID = 0, Routine = new[] { step } } };
		}

		/// <summary>The spots of exploration 1 (the server stand-in's World.ExploreSpots).</summary>
		public const int ExploreSpots = 3;
		public const int ExploreFriendPointRate = 20;

		/// <summary>GameData/ExploreDataAsset as the server stand-in explores: spots 1 to ExploreSpots, spot n of difficulty n
		/// (the list of the select screen's n-th category) taking n x 10 minutes (World.ExploreSeconds) with no requirement,
		/// one text while under way; its success rate raised by ExploreFriendPointRate percent for 10 friend points
		/// (World.ExploreRateUpFriendPt); a skip one jewel a minute left.</summary>
		private static void RegisterExplore()
		{
			StandIn.ResourceBuilders[ExploreData.AssetPath] = () =>
			{
				ExploreData explore = ScriptableObject.CreateInstance<ExploreData>();
				Boot.Wire(explore, null);
				explore.ExploreLists = Enumerable.Range(1, ExploreSpots).Select(spot =>
				{
					ExploreData.ExploreList list = new ExploreData.ExploreList { ExploreId = spot, Difficulty = spot };
					list.Places[0] = spot;
					return list;
				}).ToArray();
				explore.ExploreSpots = Enumerable.Range(1, ExploreSpots).Select(spot => new ExploreData.ExploreSpot
				{
					ExploreSpotId = spot, Type = EXPLORE_TYPE.NORMAL, Name = "Spot " + spot, Element = ELEMENT_TYPE.NONE, WindowId = 1, Minutes = 10 * spot,
				}).ToArray();
				explore.ExploreTexts = new[] { new ExploreData.ExploreText { No = 0, Message = "Exploring" } };
				explore.ExploreBaseParams = new[] { new ExploreData.ExploreBaseParam { Type = EXPLORE_TYPE.NORMAL, BaseType = ExploreData.EXPLORE_BASE.FRIEND_POINT, Base = ExploreFriendPointRate } };
				explore.ExploreRateParams = new ExploreData.ExploreRateParam[0];
				explore.ExploreRateUpParams = Enumerable.Range(1, ExploreSpots).Select(difficulty => new ExploreData.ExploreRateUpParam { Difficulty = difficulty, FriendPoint = 10 }).ToArray();
				explore.ExploreReduceTimes = new[] { new ExploreData.ExploreReduceTime { MinMinutes = 0, MaxMinutes = 24 * 60, ShortenMinutes = 1 } };
				return explore;
			};
		}

		/// <summary>Information/AvailableLetters: the letters a user name may hold (LetterCheck): Latin letters, digits,
		/// hiragana and katakana (the name a profile gets when its field is left empty is katakana).</summary>
		private static void Letters()
		{
			string kana = new string(Enumerable.Range('ぁ', 'ん' - 'ぁ' + 1).Concat(Enumerable.Range('ァ', 'ヶ' - 'ァ' + 1)).Select(c => (char)c).ToArray());
			string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789ー" + kana;
			StandIn.ResourceBuilders["Information/AvailableLetters"] = () => new TextAsset(letters);
		}

		private static GameData.SoldierParameter Soldier(UNIT_TYPE type, int player)
		{
			return new GameData.SoldierParameter
			{
				UnitType = type, PlayerNumber = player, ModelName = SoldierModel, MaxMoveSpeed = 5f, MoveVelocity = 5f, AttackDuration = 1f,
				AttackRadius = 2f, ActionCount = 1, DefenseMaxMoveSpeed = 5f, DefenseMoveVelocity = 5f,
			};
		}

		/// <summary>The troops' offense skill (one, with no effect), which the party screens show for each troop.</summary>
		private static void TroopSkills(GameData data)
		{
			data.OffenseSkillParameters = new[]
			{
				new GameData.OffenseSkillParameter { Info = new OffenseSkillParameterInfomation { SkillNo = 1, name = "Rally" }, EffectParameter = new GameData.OffenseSkillEffectParameter[0] }
			};
			foreach (GameData.GeneralParameter general in data.GeneralParameters.Where(g => g.GeneralNo >= FirstTroop && g.GeneralNo < FirstTroop + TroopKinds))
			{
				general.OffenseSkillNo = 1;
			}
		}

		/// <summary>A general whose gunners show an event jewel's effect in battle (SwipeBattle.EventData).</summary>
		private static GameData.GeneralParameter JewelEffectGeneral(int no)
		{
			return new GameData.GeneralParameter
			{
				GeneralNo = no, GeneralName = "Jewel effect", Rarity = RARITY.N, UnitType = UNIT_TYPE.GUNNER,
				LevelType = LEVEL_TYPE.N_KNIGHT,
			};
		}

		private static StoryTextData.TextSet Story(int no, string line)
		{
			return new StoryTextData.TextSet
			{
				TextNo = no,
				param = new[] { new StoryTextData.TextParam { CharecterNo = 1, CharecterName = "Guide", Text = line } },
			};
		}
	}
}
