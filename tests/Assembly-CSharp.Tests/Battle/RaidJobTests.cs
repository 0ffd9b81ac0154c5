using System.Linq;
using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The raid from the town by taps and swipes: the home's raid button shows the boss the server holds; the sortie and
	/// its confirm start a battle on it with the party of the confirm's page, where troops sent by a swipe beat the boss
	/// and the battle's end reports their damage; back in the town the raid screen's reward button takes the reward of
	/// the defeated boss and its ranking button lists the players who hit it.
	/// </summary>
	public sealed class RaidJobTests : Town.TownTest
	{
		// Taps the home's raid button: the raid screen comes up.
		private Raid ToTheRaid(Home home)
		{
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.raid]);
			StepUntilAPersonIsAwaited();
			Raid raid = SingletonBase<Raid>.Instance;
			Assert.True(raid.gameObject.activeInHierarchy);
			return raid;
		}

		[Fact]
		public void ARaidBattleStartedFromTheRaidScreenBeatsTheBossAndItsRewardAndRankingAreTapped()
		{
			// Bea has dealt the boss all but 100 of its HP; the player has two troops in his main party.
			GameServer.PlayerData me = NewPlayer(gold: 4321);
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			GameServer.RaidMaster boss = m_Server.World.RaidBoss;
			var bea = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Bea", Rank = 5, RaidDamage = boss.MaxHp - 100 };
			m_Server.World.PlayersById[bea.PublicUserId] = bea;
			m_Server.World.RaidDamageTotal = bea.RaidDamage;
			int medals = me.VsMedal = 1;
			Raid raid = ToTheRaid(EnterTown());
			Assert.Equal(Share.RAID_MODE.RAID, raid.raidInfoData.RaidMode);
			Assert.Equal(boss.Name, raid.raidInfoData.Name);

			// The sortie opens the confirm on the page of the main party; its sortie sends that party's number.
			Tap(Field<UIButton>(raid, "_sortieButton"));
			StepUntilAPersonIsAwaited();
			ConfirmSortieRaid confirm = Shown<ConfirmSortieRaid>(c => true);
			Assert.Equal(me.MainPartyNo - 1, confirm.partyIndex);
			Tap(Field<UIButton>(confirm, "btnSorite"));
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			Assert.Equal(me.MainPartyNo, me.Raid.PartyNo);
			Assert.Equal(medals - 1, me.VsMedal);

			// A finger held on the field, then a swipe up it: the troops sent march on the boss and beat it.
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			HoldAndSwipeUpTheField(15);
			Assert.True(StandIn.RunUntil(() => battle.GetGameStat() != SwipeBattle.GameStat.Battle, 12000), battle.GetGameStat().ToString());
			Assert.True(battle.GetBoss(1, true).IsDead());

			// The end reports the battle's damage: the boss's last 100 HP, so the server holds it defeated and the
			// reward waiting; the party's troops gain their exp. Taps on the field pass the win to the result screen (no gold: the raid's end gives none), whose
			// tap goes back to the town's raid.
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Raid);
			Assert.Equal(100, me.RaidDamage);
			Assert.Equal(boss.MaxHp, m_Server.World.RaidDamageTotal);
			Assert.All(me.Troops, t => Assert.Equal(m_Server.World.WinTroopsExp, t.Exp));
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			Assert.Equal(SwipeBattle.GameStat.QuestClear, battle.GetGameStat());
			Assert.Equal("0", Field<UILabel>(Field<ResultGold>(Gui.Result.instance, "_Gold"), "_There").text);
			Tap(System.Array.Find(Gui.Result.instance.GetComponentsInChildren<UIButton>(), x => x.name == "TapToNext"));
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", Application.loadedLevelName);
			raid = SingletonBase<Raid>.Instance;
			Assert.True(raid.gameObject.activeInHierarchy);
			// The town shows the VS medals the server holds (none came back).
			Assert.Equal(0, SharePlayerDB.Instance.GetPlayerData().VsMedal);
			// Its view shows the player's damage (in all, in his best battle) and rank behind Bea, in the rewarded ranks.
			string[] mine = { "m_userTotalValueLabel", "m_userInfo_RankValue", "m_userRankValue", "m_isRankInArea", "m_missionLabel" };
			Assert.Equal(new[] { "100", "100", "2", "圏内！", boss.MaxHp.ToString("#,###0") }, mine.Select(f => Field<UILabel>(raid.raidInfo, f).text));

			// The reward button takes the reward (its gold a gift in the inbox, the player's gold as it was on the server and
			// the client) and shows the player's damage.
			Tap(Field<UIButton>(raid, "_raidRewordButton"));
			StepUntilAPersonIsAwaited();
			Assert.Empty(me.RaidRewards);
			Assert.Contains(me.Messages, m => m.AppendDataType == GameServer.World.AppendGold && m.AppendDataCnt == boss.RewardGold);
			Assert.Equal(4321, me.Gold);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			UILabel[] reward = Shown<RaidReward>(r => true).GetComponentsInChildren<UILabel>();
			Assert.Contains(reward, l => l.name == "lbl_mydata" && l.text == "100");

			// The ranking button names the ranking and lists the players who hit the boss, most damage first: rank, name, level and damage.
			Tap(Field<UIButton>(raid, "_raidRankingButton"));
			StepUntilAPersonIsAwaited();
			RaidRanking ranking = Shown<RaidRanking>(r => true);
			Assert.Equal("Top", Field<UILabel>(Field<object>(ranking, "_side"), "_typeLabel").text);
			UILabel[] row = ranking.GetComponentsInChildren<UILabel>();
			string[] shown = { "rankingLabel", "nameLabel", "ratingLabel", "damageLabel" };
			Assert.Equal(new[] { "1位", "Bea", "Lv.5", "9,900", "2位", "Aldric", "Lv.2", "100" }, row.Where(l => shown.Contains(l.name)).Select(l => l.text));
		}

		[Fact]
		public void TroopsHittingTheRaidBossUnderItsDamageReductionLeaveItsHpAsItWas()
		{
			// The player's main party has a troop; the raid's sortie and its confirm start the battle on the boss.
			GameServer.PlayerData me = NewPlayer();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, 0, 0, 0, 0 };
			Raid raid = ToTheRaid(EnterTown());
			Tap(Field<UIButton>(raid, "_sortieButton"));
			StepUntilAPersonIsAwaited();
			Tap(Field<UIButton>(Shown<ConfirmSortieRaid>(c => true), "btnSorite"));
			StepUntilAPersonIsAwaited();
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			SwipeBossBase boss = (SwipeBossBase)battle.GetBoss(1, true);
			float hp = boss.GetVitality();

			// The boss's weak-point charge runs out unbroken with a damage reduction above any troop's hit as its power-up.
			BossData.BossParam param = Field<BossData.BossParam>(boss, "BossParam");
			param.PowerUpType = BossData.BossParam.BossPowerUpType.DAMAGE_REDUCTION;
			param.PowerUpValue1 = 1000000f;
			param.PowerUpValue2 = 1f;
			param.PowerUpTime = 600f;
			foreach (string effect in new[] { "E_Com_Reduction01", "E_Com_ChargeComp01" })
			{
				StandIn.ResourceBuilders["Effects/Guardian/" + effect] = () => new GameObject(effect);
			}
			BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
			FieldInfo step = typeof(SwipeBossBase).GetField("AttackStep", own);
			step.SetValue(boss, System.Enum.Parse(step.FieldType, "WaitIntroTime"));
			typeof(SwipeBossBase).GetField("AttackIntroTime", own).SetValue(boss, 0f);
			boss.bWeakCharging = true;
			typeof(SwipeBossBase).GetMethod("AttackCoreProc", own).Invoke(boss, null);
			Assert.Equal(1000000f, boss.WeaknessPowerDamageReduct);

			// A finger held on the field, then a swipe up it: the troops sent hit the boss, which loses no HP and gains none.
			HoldAndSwipeUpTheField(15);
			Assert.True(StandIn.RunUntil(() => battle.Combo > 0, 3000));
			Assert.Equal(hp, boss.GetVitality());
		}

		[Fact]
		public void TheRaidScreenOfADefeatedBossTakesNoSortie()
		{
			GameServer.PlayerData me = NewPlayer();
			m_Server.World.RaidDamageTotal = m_Server.World.RaidBoss.MaxHp;
			Raid raid = ToTheRaid(EnterTown());
			Assert.Equal(Share.RAID_STATUS.DEFEATED, raid.raidInfoData.Status);
			Assert.False(Field<UIButton>(raid, "_sortieButton").isEnabled);
			Assert.False(Field<UIButton>(raid, "_challengeButton").isEnabled);
		}
	}
}
