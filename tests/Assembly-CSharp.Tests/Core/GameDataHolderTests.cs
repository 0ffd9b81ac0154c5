using System;
using Share;
using UnityEngine;
using Xunit;

namespace Core
{
	public class GameDataHolderTests
	{
		// GameDataHolder loads its data prefabs on first use; objects holding them in the scene are taken as they are.
		static GameDataHolder Holder()
		{
			if (!GameDataHolder.IsInstanced())
			{
				GameObject data = new GameObject("GameDataPrefabs");
				data.AddComponent<PlayerData>();
				data.AddComponent<GameData>();
				data.AddComponent<BossData>();
			}
			return GameDataHolder.Instance;
		}

		static TroopsData Troop(int uid, int troopsNo, int cost)
		{
			TroopsInformation info = new TroopsInformation();
			info.PLVMaster.TroopsID = troopsNo;
			info.PLVMaster.Cost = cost;
			TroopsData troop = new TroopsData(info);
			troop.qbs = uid;
			return troop;
		}

		// A party takes its troops in slot order while their costs stay within the barracks space: one that would go
		// over is left out (a cheaper one after it still goes in), a troop named twice takes one slot, an unknown uid
		// none, and an empty leader slot gets the first held troop within the limit.
		[Fact]
		public void PartyTakesTroopsInSlotOrderWithinTheBarracksCostAndAlwaysHasALeader()
		{
			GameDataHolder holder = Holder();
			ShareTroopsDB.Instance.ࠅ = new[] { Troop(1, 101, 6), Troop(2, 102, 5), Troop(3, 103, 3) };
			holder.BarracksMaxSpace = 10;

			TroopsPartyInformation party = new TroopsPartyInformation(1);
			party.SetLeaderTroopsUid(1);
			party.SetSubTroopsUid(0, 2);
			party.SetSubTroopsUid(1, 3);
			party.SetSubTroopsUid(2, 1);
			party.SetSubTroopsUid(3, 99);
			holder.ExchangeTroopsPartyInfo(party);
			Assert.Equal(new[] { 1, 0, 3, 0, 0 }, ShareTroopsDB.Instance.GetPartyByIndex(1).GetTroopsUids());

			TroopsPartyInformation leaderless = new TroopsPartyInformation(2);
			leaderless.SetSubTroopsUid(0, 3);
			holder.ExchangeTroopsPartyInfo(leaderless);
			Assert.Equal(new[] { 1, 3, 0, 0, 0 }, ShareTroopsDB.Instance.GetPartyByIndex(2).GetTroopsUids());
		}

		// The time to full VS medals (3) is what is left of the running recovery plus one interval for each
		// further medal; nothing when they are full.
		[Fact]
		public void MedalsAreFullAfterTheRunningRecoveryAndOneIntervalPerFurtherMedal()
		{
			GameDataHolder holder = Holder();
			SharePlayerDB.Instance.pvg = new SharePlayerData(1, 0, 0, 1, 10, 10, 3, 0, false, -1, -1, 0, 0);
			SharePlayerDB.Instance.GetPlayerData().LastVsMedalRecoverDate = ShareTime.Now.AddMinutes(10);

			TimeSpan left = holder.GetMaxMedalNumRemainingTime();
			Assert.InRange(left.TotalMinutes, 39.9, 40.0);

			SharePlayerDB.Instance.pvg = new SharePlayerData(1, 0, 0, 3, 10, 10, 3, 0, false, -1, -1, 0, 0);
			Assert.Equal(TimeSpan.Zero, holder.GetMaxMedalNumRemainingTime());
		}
	}
}
