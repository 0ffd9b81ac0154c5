// Stand-in for the game server: the raid boss (getBossInfo, startBossBattle, endBossBattle, getBossRewardList,
// getBossRanking) as SELDANOR.RaidInfo / RaidStartResult / RaidResult / RaidReward / RaidRankingResult read them,
// refused with the client's SERVER_RAID_CODE numbers (2401xx-2405xx). One boss of the World, shared by every
// player: each battle's damage takes its HP down, a boss at 0 HP is defeated and gives its fighters a reward.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Share.RAID_MODE.RAID: the World's boss, fought by every player until its HP is gone.</summary>
		private const int RaidModeBoss = 2;

		private RaidMaster NeedBoss(int errno)
		{
			RaidMaster boss = World.RaidBoss;
			Refuse(boss == null || Now() < boss.OpenDate || Now() >= boss.ExpiredDate, errno, "no raid boss");
			return boss;
		}

		/// <summary>The boss as Share.RaidInfoData takes it from SELDANOR.RaidInfo (TelretiaOnlineProc.Raid_GetInfo
		/// hands the keys on in this order: raidStatus status, raidMode mode, raidReset latest, bossInfoId level,
		/// bossId boss guardian, bossHp condition, raidOpenDate/raidCloseDate/raidExpiredDate the available, hold and
		/// operation times, raidClear icon, hpReachDate0/50/100 open, close and after-close, raidLocationId
		/// disappear fever, raidLocationName HP left, locationExpireDate attack, prizeDataId defence, prizeDataName
		/// magic, rankingStatus hit, rankingPeriod gauge, dailyResetStatus high rank, resetDate name, attackCount
		/// exp, retryCount special effect, resetAttackCount/resetRetryCount the tweets, isPendingBossAppeal
		/// conserve time); raidBossKillCount the VS medals he holds (a client whose count is 0 takes them); the player's own records: userTotalValue his damage total, userFirstValue his best battle's
		/// damage, clearValue the HP beaten once the boss is defeated, userRank his rank among the players who hit it
		/// (0 before he has), isGetRankRewards 1 when that rank is rewarded (every fighter's is).</summary>
		[Api("getBossInfo")]
		private Dictionary<string, object> GetBossInfo(Call c)
		{
			PlayerData p = c.NeedPlayer();
			RaidMaster b = NeedBoss(240101);
			RecoverVsMedal(p);
			long hp = Math.Max(0, b.MaxHp - World.RaidDamageTotal);
			return new Dictionary<string, object>
			{
				{ "raidStatus", hp > 0 ? 1 : 2 },
				{ "raidMode", RaidModeBoss },
				{ "raidReset", 1 },
				{ "bossInfoId", b.BossEventId },
				{ "bossId", b.UBossId },
				{ "bossHp", 0 },
				{ "raidOpenDate", b.OpenDate },
				{ "raidCloseDate", b.CloseDate },
				{ "raidExpiredDate", b.ExpiredDate },
				{ "raidClear", b.Icon },
				{ "hpReachDate0", b.OpenDate },
				{ "hpReachDate50", b.CloseDate },
				{ "hpReachDate100", b.ExpiredDate },
				{ "raidLocationId", 0 },
				{ "raidLocationName", hp },
				{ "locationExpireDate", b.Attack },
				{ "prizeDataId", b.Defence },
				{ "prizeDataName", 0 },
				{ "rankingStatus", 100 },
				{ "rankingPeriod", (int)(hp * 100 / b.MaxHp) },
				{ "dailyResetStatus", 0 },
				{ "resetDate", b.Name },
				{ "attackCount", p.RaidAttackCount.ToString() },
				{ "retryCount", string.Empty },
				{ "resetAttackCount", string.Empty },
				{ "resetRetryCount", string.Empty },
				{ "isPendingBossAppeal", 0 },
				{ "raidBossKillCount", p.VsMedal },
				{ "bossEventId", b.BossEventId },
				{ "uBossId", b.UBossId },
				{ "vsMedal", p.VsMedal },
				{ "startDate", b.OpenDate },
				{ "endDate", b.ExpiredDate },
				{ "battleCnt", p.RaidAttackCount },
				{ "isGetRankRewards", p.RaidDamage > 0 ? 1 : 0 },
				{ "clearValue", hp > 0 ? 0 : b.MaxHp },
				{ "totalValue", World.RaidDamageTotal },
				{ "userTotalValue", p.RaidDamage },
				{ "remainingValue", hp },
				{ "userFirstValue", p.RaidBestDamage },
				{ "userRank", p.RaidDamage > 0 ? RaidRank(p) : 0 }
			};
		}

		private int RaidRank(PlayerData p)
		{
			int rank = 1;
			foreach (PlayerData other in World.PlayersById.Values)
			{
				if (other.RaidDamage > p.RaidDamage)
				{
					rank++;
				}
			}
			return rank;
		}

		/// <summary>Starts a battle on the boss with a party (bossEventId and uBossId as getBossInfo gave them): one VS
		/// medal a battle. The boss's HP as Share.RaidBattleStartInfo takes it: bossHp its whole HP, ExpectedDamageCount
		/// the damage all players dealt it (SwipeBossBase starts it at the difference).</summary>
		[Api("startBossBattle")]
		private Dictionary<string, object> StartBossBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			RaidMaster b = NeedBoss(240201);
			Refuse(c.Int("bossEventId") != b.BossEventId || c.Long("uBossId") != b.UBossId, 240201, "no such boss");
			long hp = b.MaxHp - World.RaidDamageTotal;
			Refuse(hp <= 0, 240202, "boss defeated");
			if (p.Raid == null)
			{
				RecoverVsMedal(p);
				Refuse(p.VsMedal < 1, 240203, "no VS medal");
				Refuse(!p.Parties.ContainsKey(c.Int("partyNo")) && p.Parties.Count > 0, 240207, "no such party");
				p.VsMedal--;
				p.RaidAttackCount++;
				p.Raid = new RaidBattle { BossEventId = b.BossEventId, UBossId = b.UBossId, PartyNo = c.Int("partyNo") };
			}
			return new Dictionary<string, object>
			{
				{ "dropItemListCnt", 0 }, { "dropItemListLength", 0 }, { "dropItemList", new List<object>() },
				{ "bossHp", b.MaxHp }, { "ExpectedDamageCount", World.RaidDamageTotal }, { "IsEvent", 0 },
				{ "clearValue", 0 }, { "totalValue", World.RaidDamageTotal }, { "userFirstValue", p.RaidDamage }
			};
		}

		/// <summary>Ends the battle: the damage dealt is the value TelretiaOnlineProc.Raid_End puts in "clearTime"
		/// (EndRaidParam's 6th argument, the battle's MaxDamage); the troops of the party the battle started with (startBossBattle's
		/// partyNo; the end's troopsList, from the battle's MyMemberList, names none) gain exp.</summary>
		[Api("endBossBattle")]
		private Dictionary<string, object> EndBossBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			RaidBattle battle = p.Raid;
			Refuse(battle == null || c.Int("bossEventId") != battle.BossEventId || c.Long("uBossId") != battle.UBossId, 240302, "no raid battle under way");
			p.Raid = null;
			RaidMaster b = World.RaidBoss;
			long before = Math.Max(0, b.MaxHp - World.RaidDamageTotal);
			long damage = Math.Min(before, Math.Max(0, c.Long("clearTime")));
			World.RaidDamageTotal += damage;
			p.RaidDamage += damage;
			p.RaidBestDamage = Math.Max(p.RaidBestDamage, damage);
			bool defeated = before > 0 && before - damage <= 0;
			if (defeated)
			{
				foreach (PlayerData fighter in World.PlayersById.Values)
				{
					if (fighter.RaidDamage > 0)
					{
						fighter.RaidRewards.Add(b.RewardGold);
					}
				}
			}
			List<object> troops = new List<object>();
			long[] party;
			p.Parties.TryGetValue(battle.PartyNo, out party);
			foreach (TroopsData t in (party ?? new long[0]).Select(idx => Troop(p, idx)).Where(t => t != null))
			{
				int rose = World.GainExp(t, World.WinTroopsExp);
				troops.Add(new Dictionary<string, object>
				{
					{ "troopsId", t.UTroopsIdx }, { "troopsName", string.Empty }, { "troopsLv", t.Lvl }, { "playerLv", p.Rank },
					{ "isLevelup", rose > 0 }, { "uTroopsIdx", t.UTroopsIdx }, { "troopsNo", t.TroopsNo }, { "exp", World.WinTroopsExp },
					{ "expTotal", t.Exp }, { "lvl", t.Lvl }
				});
			}
			return new Dictionary<string, object>
			{
				{ "status", defeated ? 2 : 1 },
				{ "score", damage },
				{ "category", 0 },
				{ "bonusScore", 0 },
				{ "maxDamage", damage },
				{ "isFirstClear", defeated ? 1 : 0 },
				{ "troopsListNum", troops.Count },
				{ "troopsListCnt", troops.Count },
				{ "troopsList", troops },
				{ "gold", 0 },
				{ "goldTotal", p.Gold },
				{ "fameExp", 0 },
				{ "fameExpTotal", p.FameExp },
				{ "rank", p.Rank }
			};
		}

		/// <summary>Hands the rewards of the defeated boss over (each one RewardGold gold), as SELDANOR.RaidReward
		/// reads them: one user reward with its rewards (rewardType 4: Share.PVP_REWARD_TYPE.GOLD). The client only shows
		/// them: each gold goes to the inbox as a gift, added to the player's gold when taken there.</summary>
		[Api("getBossRewardList")]
		private Dictionary<string, object> GetBossRewardList(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(p.RaidRewards.Count == 0, 240401, "no reward");
			List<object> rewards = new List<object>();
			foreach (int gold in p.RaidRewards)
			{
				p.Messages.Add(new MessageData
				{
					MessageNo = World.NextMessageNo++, Title = "Raid reward", TextBody = World.RaidBoss.Name, ReceiveDate = Now(),
					MessageType = 1, AppendDataType = World.AppendGold, AppendDataCnt = gold
				});
				rewards.Add(new Dictionary<string, object> { { "rewardCount", gold }, { "rewardLv", 1 }, { "rewardType", 4 }, { "rewardId", 0 } });
			}
			p.RaidRewards.Clear();
			List<object> users = new List<object>
			{
				new Dictionary<string, object> { { "uid", p.PublicUserId }, { "rewardListNum", rewards.Count }, { "rewardList", rewards } }
			};
			return new Dictionary<string, object>
			{
				{ "userRewardListNum", users.Count }, { "userRewardList", users }, { "status", 2 }, { "raidMode", RaidModeBoss },
				{ "maxScore", p.RaidDamage }, { "createdUid", p.PublicUserId }, { "createdAt", World.RaidBoss != null ? World.RaidBoss.OpenDate : 0 },
				{ "expiredAt", World.RaidBoss != null ? World.RaidBoss.ExpiredDate : 0 }, { "bonusScore", 0 }, { "totalDamage", p.RaidDamage },
				{ "prizeList", 0 }, { "itemUid", "0" }, { "kirariItemPoint", "0" }
			};
		}

		/// <summary>The players who hit the boss, most damage first (SELDANOR.RaidRankingResult), as
		/// TelretiaOnlineProc.getRaidRanking hands the keys on: each row's nickname the level, mostDamageScore the name,
		/// bonusScore the damage, damageValue the leader troop, damageValueRate 1 the player's own; score the raid,
		/// maxScore the boss, bonusScore its level, totalDamage its name, isEnd the player's rank, myDamageScore his name,
		/// myRank how many are ranked, nextRankPage his damage; one filter, the top (rankType 2, RANKING_FETCH_TYPE.RANK_TOP),
		/// whose name is the ranking's (rankingTypeName) and whose list starts at rank 1 (startIdx).</summary>
		[Api("getBossRanking")]
		private Dictionary<string, object> GetBossRanking(Call c)
		{
			PlayerData p = c.NeedPlayer();
			RaidMaster b = World.RaidBoss;
			List<PlayerData> fighters = new List<PlayerData>();
			foreach (PlayerData other in World.PlayersById.Values)
			{
				if (other.RaidDamage > 0)
				{
					fighters.Add(other);
				}
			}
			fighters.Sort((x, y) => y.RaidDamage.CompareTo(x.RaidDamage));
			List<object> list = new List<object>();
			for (int i = 0; i < fighters.Count; i++)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "currentRank", i + 1 }, { "uid", fighters[i].PublicUserId }, { "nickname", fighters[i].Rank },
					{ "mostDamageScore", fighters[i].UserName }, { "bonusScore", fighters[i].RaidDamage },
					{ "damageValue", MainParty(fighters[i]).Select(t => t.TroopsNo).FirstOrDefault() }, { "damageValueRate", fighters[i] == p ? 1 : 0 }
				});
			}
			string top = "Top";
			List<object> filters = new List<object> { new Dictionary<string, object> { { "rankType", 2 }, { "rankFilterId", 1 }, { "rankFilterName", top } } };
			return new Dictionary<string, object>
			{
				{ "rankFilterListNum", filters.Count }, { "rankFilterList", filters }, { "rankingListNum", list.Count }, { "rankingList", list },
				{ "status", 1 }, { "raidMode", RaidModeBoss }, { "score", b.BossEventId }, { "maxScore", b.UBossId }, { "bonusScore", b.BossEventId },
				{ "createdAt", b.OpenDate }, { "expiredAt", b.ExpiredDate }, { "totalDamage", b.Name }, { "isEnd", p.RaidDamage > 0 ? RaidRank(p) : 0 },
				{ "myDamageScore", p.UserName }, { "myRank", fighters.Count }, { "nextRankPage", p.RaidDamage },
				{ "rankingTypeName", top }, { "startIdx", 1 }
			};
		}
	}
}
