// Stand-in for the master-data assets of the Unity player's Resources folder (the game's tables are not here): the
// plainest tables with which a new game runs, a few rows each. GameData/GameDataPrefab holds ten troop kinds
// (2001-2010) and their level table (an empty kind table would make GameDataHolder.Init fill it from
// ShareDummyData, which calls Init again); TownParameterData the first levels of the castle rank (with the party
// cost it allows), barracks, plant and defense; CommonData's first user a party of three of those troops;
// GameData/TutorialData the tutorial's party, reward troops and guardian.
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
		public const int TownLevels = 3;

		public static void Register(Assembly game)
		{
			StandIn.ResourceBuilders["GameData/GameDataPrefab"] = () =>
			{
				GameObject prefab = new GameObject("GameDataPrefab");
				GameData data = prefab.AddComponent<GameData>();
				Boot.Wire(data, prefab.transform);
				data.GeneralParameters = Enumerable.Range(FirstTroop, TroopKinds).Select(no => new GameData.GeneralParameter
				{
					GeneralNo = no, GeneralName = "General " + no, Rarity = RARITY.N, Cost = 3 + no % 4, BasePopulation = 100,
					MaxVitality = 100, Attack = 10, LevelType = LEVEL_TYPE.N_KNIGHT,
				}).ToArray();
				data.GeneralLevelParameters = Enumerable.Range(1, Levels).Select(level => new GameData.GeneralLevelParameter
				{
					LevelType = LEVEL_TYPE.N_KNIGHT, Level = level, Exp = 100 * (level - 1), SoldierCount = 10,
				}).ToArray();
				return prefab;
			};
			StandIn.ResourceBuilders[TownParameterData.RESOURCE_PATH] = () =>
			{
				TownParameterData town = ScriptableObject.CreateInstance<TownParameterData>();
				town.castleRankInfos = Enumerable.Range(1, TownLevels).Select(rank => new CastleRankInformation(rank, rank, 100, 10, 100 * rank, 1, 1 + rank, 1, rank)
				{
					costUnitHold = 20 + 5 * rank, costUnitHoldDef = 20 + 5 * rank, friendMax = 10 + 5 * rank, castlePeopleMax = 1000 * rank, staminaRecover = 1,
				}).ToArray();
				town.barracksLevelInfos = Enumerable.Range(1, TownLevels).Select(level => new BarracksLevelInformation(level, 100 * level, level + 1, TimeSpan.FromMinutes(level), level)).ToArray();
				town.plantLevelInfos = Enumerable.Range(1, TownLevels).Select(level => new PlantLevelInformation(level, 100 * level, level + 1, TimeSpan.FromMinutes(level), level, 1 + level)).ToArray();
				town.defenseLevelInfos = Enumerable.Range(1, TownLevels).Select(level => new DefenseLevelInformation(level, 100 * level, level + 1, TimeSpan.FromMinutes(level), level, 100 * level)).ToArray();
				return town;
			};
			StandIn.ResourceBuilders["GameData/CommonDataAsset"] = () =>
			{
				CommonData common = ScriptableObject.CreateInstance<CommonData>();
				Boot.Wire(common, null);
				common.FIRST_USER_DATA.TroopsParty.TroopsNos = new[] { FirstTroop, FirstTroop + 1, FirstTroop + 2 };
				return common;
			};
			StandIn.ResourceBuilders["GameData/TutorialData"] = () =>
			{
				TutorialData tutorial = ScriptableObject.CreateInstance<TutorialData>();
				Boot.Wire(tutorial, null);
				tutorial.ࢫ.TroopsNos = new[] { FirstTroop + 3, FirstTroop + 4, FirstTroop + 5 };
				tutorial.gxp = new[] { FirstTroop + 6, FirstTroop + 7 };
				tutorial.gxq = 1;
				return tutorial;
			};
		}
	}
}
