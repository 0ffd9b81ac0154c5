using System.Linq;
using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The raid from the town by taps: the home's raid button shows the boss the server holds, the sortie and its confirm
	/// start a battle on it with the party of the confirm's page; the raid screen's reward button takes the reward of the
	/// defeated boss and its ranking button lists the players who hit it.
	/// </summary>
	public sealed class RaidJobTests : Town.TownTest
	{
		private const string Blocked = "the raid screen's counter: its blank prefab holds no IRaidCounter (RaidInfo.cs:544), so the tap recurses without end";

		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		// A player with two troops in his main party, tapped from the town to the raid screen.
		private Raid ToTheRaid(GameServer.PlayerData me)
		{
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.raid]);
			StepUntilAPersonIsAwaited();
			Raid raid = SingletonBase<Raid>.Instance;
			Assert.True(raid.gameObject.activeInHierarchy);
			return raid;
		}

		[Fact(Skip = Blocked)]
		public void TheRaidScreenShowsTheServersBossAndItsSortieStartsABattleWithTheConfirmsParty()
		{
			GameServer.PlayerData me = NewPlayer();
			int medals = me.VsMedal;
			Raid raid = ToTheRaid(me);
			Assert.Equal(Share.RAID_MODE.RAID, raid.raidInfoData.RaidMode);
			Assert.Equal(m_Server.World.RaidBoss.Name, raid.raidInfoData.Name);

			// The sortie opens the confirm on the page of the main party; its sortie sends that party's number.
			Tap(Field<UIButton>(raid, "_sortieButton"));
			StepUntilAPersonIsAwaited();
			ConfirmSortieRaid confirm = Shown<ConfirmSortieRaid>(c => true);
			Assert.Equal(me.MainPartyNo - 1, confirm.partyIndex);
			Tap(Field<UIButton>(confirm, "btnSorite"));
			m_Boot.Step(Player.Boot.DefaultFrames, () => Application.loadedLevelName == "BattleBase");
			Assert.Equal(me.MainPartyNo, me.Raid.PartyNo);
			Assert.Equal(medals - 1, me.VsMedal);
		}

		[Fact(Skip = Blocked)]
		public void TheRaidScreenTakesTheRewardOfTheDefeatedBossAndListsItsRanking()
		{
			// The boss fell to the player's 600 damage; its reward of 1000 gold waits for him.
			GameServer.PlayerData me = NewPlayer(gold: 4321);
			me.RaidDamage = 600;
			m_Server.World.RaidDamageTotal = m_Server.World.RaidBoss.MaxHp;
			me.RaidRewards.Add(1000);
			Raid raid = ToTheRaid(me);

			Tap(Field<UIButton>(raid, "_raidRewordButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(5321, me.Gold);
			Assert.Empty(me.RaidRewards);
			UILabel[] reward = Shown<RaidReward>(r => true).GetComponentsInChildren<UILabel>();
			Assert.Contains(reward, l => l.name == "lbl_mydata" && l.text == "600");
			Assert.Contains(reward, l => l.name == "number" && l.text == "×1,000");

			Tap(Field<UIButton>(raid, "_raidRankingButton"));
			StepUntilAPersonIsAwaited();
			UILabel[] row = Shown<RaidRanking>(r => true).GetComponentsInChildren<UILabel>();
			Assert.Equal(new[] { "1位", "Aldric", "Lv.2", "600" }, row.Where(l => new[] { "rankingLabel", "nameLabel", "ratingLabel", "damageLabel" }.Contains(l.name)).Select(l => l.text));
		}
	}
}
