using System;
using System.Linq;
using System.Reflection;
using Share;
using UnityEngine;
using Xunit;
using static Data.TroopsDataBaseTests;

namespace Core
{
	/// <summary>
	/// GameDataHolder's rules, on a holder of their own: the one other tests made is put aside and given back, and
	/// the share DBs these tests fill are dropped afterwards.
	/// </summary>
	public class GameDataHolderTests : FreshStartTest
	{
		internal static readonly FieldInfo HolderField = typeof(GameDataHolder).GetField("__GDH", BindingFlags.Static | BindingFlags.NonPublic);
		private readonly GameDataHolder m_Holder;

		public GameDataHolderTests()
		{
			m_Holder = NewHolder();
		}

		public override void Dispose()
		{
			ShareTroopsDB.RemoveInstance();
			SharePlayerDB.RemoveInstance();
			ShareFactoryDB.RemoveInstance();
			base.Dispose();
		}

		// A new holder takes the data prefabs it finds in the scene. The game data holds one troop kind: with none,
		// Init would fill the kinds from ShareDummyData, which calls Init again.
		internal static GameDataHolder NewHolder()
		{
			HolderField.SetValue(null, null);
			GameObject data = new GameObject("GameDataPrefabs");
			data.AddComponent<PlayerData>();
			data.AddComponent<GameData>().GeneralParameters = new[] { new GameData.GeneralParameter { GeneralNo = 2001 } };
			data.AddComponent<BossData>();
			return GameDataHolder.Instance;
		}

		// A party takes its troops in slot order while their costs stay within the barracks space: one that would go
		// over is left out (a cheaper one after it still goes in), a troop named twice takes one slot, an unknown uid
		// none, and an empty leader slot gets the first held troop within the limit.
		[Fact]
		public void PartyTakesTroopsInSlotOrderWithinTheBarracksCostAndAlwaysHasALeader()
		{
			ShareTroopsDB.Instance.TroopsDataSet = new[] { Troop(1, 101, RARITY.N, 6), Troop(2, 102, RARITY.N, 5), Troop(3, 103, RARITY.N, 3) };
			m_Holder.BarracksMaxSpace = 10;

			TroopsPartyInformation party = new TroopsPartyInformation(1);
			party.SetLeaderTroopsUid(1);
			party.SetSubTroopsUid(0, 2);
			party.SetSubTroopsUid(1, 3);
			party.SetSubTroopsUid(2, 1);
			party.SetSubTroopsUid(3, 99);
			m_Holder.ExchangeTroopsPartyInfo(party);
			Assert.Equal(new[] { 1, 0, 3, 0, 0 }, ShareTroopsDB.Instance.GetPartyByIndex(1).GetTroopsUids());

			TroopsPartyInformation leaderless = new TroopsPartyInformation(2);
			leaderless.SetSubTroopsUid(0, 3);
			m_Holder.ExchangeTroopsPartyInfo(leaderless);
			Assert.Equal(new[] { 1, 3, 0, 0, 0 }, ShareTroopsDB.Instance.GetPartyByIndex(2).GetTroopsUids());
		}

		// A troop kind's max level is the highest level of its level table; a UR kind keeps 20 of them back, opened
		// two a limit exceed (10 exceeds), so it reads 60 of an 80-level table.
		[Fact]
		public void TroopKindsTakeTheirMaxLevelFromTheLevelTableAndURKindsKeepTwentyForLimitExceeds()
		{
			m_Holder.GameData.GeneralLevelParameters = Enumerable.Range(1, 80)
				.Select(level => new GameData.GeneralLevelParameter { LevelType = LEVEL_TYPE.N_KNIGHT, Level = level }).ToArray();

			TroopsInformation[] infos = m_Holder.CreateTroopsInfos(new[] {
				new GameData.GeneralParameter { GeneralNo = 2001, Rarity = RARITY.N, LevelType = LEVEL_TYPE.N_KNIGHT },
				new GameData.GeneralParameter { GeneralNo = 2002, Rarity = RARITY.UR, LevelType = LEVEL_TYPE.N_KNIGHT },
			});

			Assert.Equal(80, infos[0].PLVMaster.MaxLevel);
			Assert.Equal(60, infos[1].PLVMaster.MaxLevel);
			TroopsData ur = new TroopsData(infos[1]);
			ur.LimitExceedCount = 10;
			Assert.Equal(80, ur.MaxLevel);
		}

		// The time to full VS medals (3) is what is left of the running recovery plus one interval for each
		// further medal; nothing when they are full.
		[Fact]
		public void MedalsAreFullAfterTheRunningRecoveryAndOneIntervalPerFurtherMedal()
		{
			SharePlayerDB.Instance.PlayerData = new SharePlayerData(1, 0, 0, 1, 10, 10, 3, 0, false, -1, -1, 0, 0);
			SharePlayerDB.Instance.GetPlayerData().LastVsMedalRecoverDate = ShareTime.Now.AddMinutes(10);

			TimeSpan left = m_Holder.GetMaxMedalNumRemainingTime();
			Assert.InRange(left.TotalMinutes, 39.9, 40.0);

			SharePlayerDB.Instance.PlayerData = new SharePlayerData(1, 0, 0, 3, 10, 10, 3, 0, false, -1, -1, 0, 0);
			Assert.Equal(TimeSpan.Zero, m_Holder.GetMaxMedalNumRemainingTime());
		}
	}
}
