// Stand-in for the game server: PvP (getPvpPlayerList, matchPvpPlayer(Next), startPvpBattle, endPvpBattle,
// cancelPvpBattle, getPvpHist, getPvpRanking, getPvpRankingDetail, setPvpStatus, ntcStrategy) between the World's
// players, as SELDANOR.PvPPlayerList / StartPvpBattleResult / PvPBattleResult / PvPHistory / PvPRanking /
// PvPRankingDetail read them, refused with the client's 1701xx-1703xx, 1708xx, 1711xx and 1713xx codes. The defender
// fights with the walls its setDefenseParty set (else its offense parties); a search costs the attacker one VS medal;
// a win gives PvpWinGold gold and PvpWinPoint ranking points, a loss takes PvpLosePoint; both sides see the battle in
// their history; the ranking holds the players who fought, most points first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>The troops of a player's main party (leader first), as held.</summary>
		private static List<TroopsData> MainParty(PlayerData p)
		{
			List<TroopsData> party = new List<TroopsData>();
			long[] slots;
			if (!p.Parties.TryGetValue(p.MainPartyNo, out slots))
			{
				foreach (long[] any in p.Parties.Values)
				{
					slots = any;
					break;
				}
			}
			foreach (long idx in slots ?? new long[0])
			{
				TroopsData t = p.Troops.Find(x => x.UTroopsIdx == idx);
				if (t != null)
				{
					party.Add(t);
				}
			}
			return party;
		}

		/// <summary>The three walls a defender holds: those setDefenseParty set, else its main party, then its other
		/// parties, the main party again when it has no more (the battle reads every wall as troops or a guardian).</summary>
		private static List<DefenseWall> DefenseWalls(PlayerData p)
		{
			if (p.DefenseWalls.Exists(w => w.Type != 0))
			{
				return p.DefenseWalls;
			}
			List<DefenseWall> walls = new List<DefenseWall> { new DefenseWall { Type = 2, Idx = MainParty(p).Select(t => t.UTroopsIdx).ToArray() } };
			foreach (KeyValuePair<int, long[]> party in p.Parties)
			{
				if (walls.Count < 3 && party.Key != p.MainPartyNo)
				{
					walls.Add(new DefenseWall { Type = 2, Idx = party.Value });
				}
			}
			while (walls.Count < 3)
			{
				walls.Add(new DefenseWall { Type = 2, Idx = walls[0].Idx });
			}
			return walls;
		}

		private static int Slot(List<TroopsData> party, int i, Func<TroopsData, int> value)
		{
			return i < party.Count ? value(party[i]) : 0;
		}

		/// <summary>The opponents a player may attack: every other player with a party. A search costs a VS medal (the
		/// PvP screen asks for one before it, the opponents' list warns that it stays spent) and opens the player's VS
		/// battle, with no opponent until startPvpBattle.</summary>
		[Api("getPvpPlayerList")]
		[Api("matchPvpPlayer")]
		[Api("matchPvpPlayerNext")]
		private Dictionary<string, object> PvpPlayerList(Call c)
		{
			PlayerData p = c.NeedPlayer();
			RecoverVsMedal(p);
			Refuse(p.VsMedal < 1, 170102, "no VS medal");
			List<object> list = new List<object>();
			foreach (PlayerData other in World.PlayersById.Values)
			{
				List<TroopsData> party = other == p ? null : MainParty(other);
				if (party == null || party.Count == 0)
				{
					continue;
				}
				// As TelretiaOnlineProc.GetPvpPlayerList hands an item to Share.PvpPlayer: rank the league ranking (0 not
				// ranked), cardBase the leader troop, cardSP1 the power (0 not shown), cardSP2 the clan (-1 none),
				// cpuUseFlag 1 an opponent the server fights, questClearFlag 1 one that may not be recorded.
				int ranking = PvpRanked().IndexOf(other) + 1;
				list.Add(new Dictionary<string, object>
				{
					{ "userId", other.PublicUserId }, { "publicUserId", other.PublicUserId }, { "userName", other.UserName },
					{ "level", other.Rank }, { "rank", ranking }, { "nationRank", 0 }, { "rankingOrder", ranking },
					{ "expectRankingPt", World.PvpWinPoint }, { "leaderTroopsNo", party[0].TroopsNo }, { "cardBase", party[0].TroopsNo },
					{ "cardSP1", 0 }, { "cardSP2", -1 }, { "cpuUseFlag", 0 }, { "questClearFlag", other.IsNgRecUserName }, { "ngRecTroopsCnt", 0 }, { "isNgRecUserName", other.IsNgRecUserName }
				});
			}
			Refuse(list.Count == 0, 171101, "no opponent");
			p.VsMedal--;
			p.Pvp = new PvpBattle { PvpId = World.NextPvpId++, AttackerId = p.PublicUserId };
			return new Dictionary<string, object>
			{
				{ "state", 1 }, { "wait_sec", 0 }, { "bonusTotalNum", 0 }, { "playerListNum", list.Count }, { "playerListCnt", list.Count },
				{ "playerList", list }, { "vsMedalTotalNum", p.VsMedal }, { "vsMedal", p.VsMedal }, { "pvpId", p.Pvp.PvpId }, { "execSts", 0 }, { "peg", 0 }, { "pvpCost", 1 }
			};
		}

		/// <summary>Starts the searched battle on the player publicUserId; the answer holds his defense walls as the waves.</summary>
		[Api("startPvpBattle")]
		private Dictionary<string, object> StartPvpBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			PlayerData enemy;
			Refuse(!World.PlayersById.TryGetValue(c.Int("publicUserId"), out enemy) || enemy == p || MainParty(enemy).Count == 0, 170101, "no such opponent");
			Refuse(p.Pvp == null, 170102, "no search");
			Refuse(p.Pvp.DefenderId != 0, 170103, "a PvP battle is under way");
			p.Pvp.DefenderId = enemy.PublicUserId;
			p.Pvp.StartTime = Now();
			p.Pvp.Party = MainParty(p);
			List<TroopsData> party = MainParty(enemy);
			List<object> waves = new List<object>();
			GuardianData wallGuardian = null;
			foreach (DefenseWall defense in DefenseWalls(enemy))
			{
				List<TroopsData> wall = defense.Type == 2 ? defense.Idx.Select(idx => Troop(enemy, idx)).Where(t => t != null).ToList() : new List<TroopsData>();
				GuardianData guardian = defense.Type == 1 ? enemy.Guardians.Find(g => g.UGuardianIdx == defense.Idx[0]) : null;
				wallGuardian = wallGuardian ?? guardian;
				// As TelretiaOnlineProc._StartPvpBattle hands a wave to PvpMatchingData.WallData: wallNo is the wall
				// type (1 guardian, else 2 troops: a wall with none holds empty slots, as the battle reads it), spAttackLvl the booster used (-1 none), weaponNo its level,
				// guardianNo the guardian's kind (-1 none).
				Dictionary<string, object> wave = new Dictionary<string, object> { { "wallNo", guardian != null ? 1 : 2 }, { "guardianNo", guardian != null ? guardian.No : -1 } };
				for (int i = 0; i < 5; i++)
				{
					wave["troopsNo" + (i + 1)] = Slot(wall, i, t => t.TroopsNo);
					wave["troopsLvl" + (i + 1)] = Slot(wall, i, t => t.Lvl);
					wave["spAttackLvl" + (i + 1)] = -1;
					wave["troopsLimitBreakCnt" + (i + 1)] = 0;
					wave["weaponNo" + (i + 1)] = Slot(wall, i, t => t.WeaponNo);
				}
				waves.Add(wave);
			}
			// The strategies (buyStrategy's productId 1..4), as PvpMatchingData.PlanProduct takes them: productNo the id,
			// level its status (1 bought, 0 not), count how many are held, time its price in jewels.
			List<object> plans = new List<object>();
			for (int no = 1; no <= 4; no++)
			{
				int held = p.Strategies.Contains(no) ? 1 : 0;
				plans.Add(new Dictionary<string, object> { { "productNo", no }, { "level", held }, { "count", held }, { "time", World.StrategyJewel } });
			}
			// The wall's guardian as TelretiaOnlineProc._StartPvpBattle hands these on to PvpMatchingData (read for a
			// guardian's wall only): losePoint its kind, winCoin its attack, loseCoin its HP, bonusRate its skill cool time.
			return new Dictionary<string, object>
			{
				{ "battleId", (int)p.Pvp.PvpId }, { "pvpId", p.Pvp.PvpId }, { "publicUserId", enemy.PublicUserId }, { "userName", enemy.UserName },
				{ "opponentName", enemy.UserName }, { "opponentLevel", enemy.Rank }, { "rank", enemy.Rank }, { "lastPlayDate", enemy.LastPlayDate / 1000 },
				{ "defenseLvl", enemy.DefenseLvl }, { "limitTime", World.PvpSeconds }, { "endTime", Now() + World.PvpSeconds },
				{ "rankPoint", p.PvpPoint }, { "winPoint", World.PvpWinPoint }, { "losePoint", wallGuardian != null ? wallGuardian.No : 0 },
				{ "winCoin", wallGuardian != null ? wallGuardian.Attack : 0 }, { "loseCoin", wallGuardian != null ? wallGuardian.Hp : 0 }, { "bonusRate", wallGuardian != null ? wallGuardian.Speed : 1.0 },
				{ "waveCount", waves.Count }, { "waveListCnt", waves.Count }, { "waveList", waves },
				{ "guardianSkillCount", 0 }, { "guardianSkillListCnt", 0 }, { "guardianSkillList", new List<object>() },
				{ "planProductCount", plans.Count }, { "planProductListCnt", plans.Count }, { "planProductList", plans },
				{ "leaderTroopsNo", party[0].TroopsNo }, { "leaderLevel", party[0].Lvl }, { "leaderTroopsLvl", party[0].Lvl },
				{ "leaderPlus", 0 }, { "leaderSkillLevel", 1 }, { "leaderWeaponNo", party[0].WeaponNo }, { "vsMedal", p.VsMedal }
			};
		}

		/// <summary>Ends the battle under way: pvpResult 1 is a win (TelretiaOnlineProc._EndPvpBattle sends the battle's
		/// isWin there); the troops sent gain exp. While the player's PvP tutorial is not done, the lesson's battle (which
		/// CityMain starts on the tutorial's own enemy and troops, with no startPvpBattle) ends as a battle on no player:
		/// its points and gold as any, none of his troops sent, no history; the lesson's search is closed.</summary>
		[Api("endPvpBattle")]
		private Dictionary<string, object> EndPvpBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			PvpBattle b = p.Pvp;
			bool lesson = b == null || b.DefenderId == 0;
			Refuse(lesson && p.PvpTutorialDone != 0, 170302, "no PvP battle under way");
			b = lesson ? new PvpBattle() : b;
			p.Pvp = null;
			bool won = c.Int("pvpResult") == 1;
			b.AttackResult = won ? 1 : 6;
			int gold = won ? World.PvpWinGold : 0;
			int point = won ? World.PvpWinPoint : -Math.Min(p.PvpPoint, World.PvpLosePoint);
			p.Gold += gold;
			p.PvpPoint += point;
			b.PointChange = point;
			if (won)
			{
				p.PvpWin++;
			}
			else
			{
				p.PvpLose++;
			}
			if (!lesson)
			{
				World.PvpBattles.Add(b);
			}
			List<object> troops = new List<object>();
			foreach (TroopsData t in b.Party)
			{
				int exp = won ? World.WinTroopsExp : 0;
				int rose = World.GainExp(t, exp);
				troops.Add(new Dictionary<string, object>
				{
					{ "uIdx", t.UTroopsIdx }, { "uTroopsIdx", t.UTroopsIdx }, { "exp", exp }, { "expTotal", t.Exp }, { "lvl", t.Lvl },
					{ "level", t.Lvl }, { "isLevelUp", rose > 0 }
				});
			}
			return new Dictionary<string, object>
			{
				{ "pvpResult", won ? 1 : 0 }, { "resultType", b.AttackResult }, { "rankPoint", p.PvpPoint }, { "addRankPoint", point },
				{ "rank", p.Rank }, { "coin", p.Gold }, { "addCoin", gold }, { "gold", gold }, { "goldTotal", p.Gold },
				{ "exp", p.FameExp }, { "addExp", 0 }, { "fameExp", 0 }, { "fameExpTotal", p.FameExp },
				{ "medal", p.VsMedal }, { "addMedal", 0 }, { "winCount", p.PvpWin }, { "loseCount", p.PvpLose },
				{ "rankingPt", point }, { "rankingPtTotal", p.PvpPoint }, { "rankingFlg", 0 }, { "rankingGid", 0 }, { "rankingDispPage", 0 }, { "selectDeckGid", 0 },
				{ "troopsCount", troops.Count }, { "troopsListCnt", troops.Count }, { "troopsList", troops }
			};
		}

		/// <summary>The player's PvP status (pvpType, as the PvP screen's appeal sets it).</summary>
		[Api("setPvpStatus")]
		private Dictionary<string, object> SetPvpStatus(Call c)
		{
			c.NeedPlayer().PvpStatus = c.Int("pvpType");
			return new Dictionary<string, object>();
		}

		/// <summary>A strategy (strategyType, one the player bought with buyStrategy) used in the battle under way on the
		/// player publicUserId (171301 not that battle, 171302 not that opponent); the answer holds the player's jewels.</summary>
		[Api("ntcStrategy")]
		private Dictionary<string, object> NtcStrategy(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(p.Pvp == null || p.Pvp.PvpId != c.Long("pvpId"), 171301, "not the battle under way");
			Refuse(p.Pvp.DefenderId != c.Int("publicUserId"), 171302, "not the opponent");
			Refuse(!p.Strategies.Remove(c.Int("strategyType")), 181303, "strategy not bought");
			return new Dictionary<string, object> { { "jewel", p.Jewel } };
		}

		/// <summary>Gives up the search or the battle under way before it is fought (the VS medal stays spent).</summary>
		[Api("cancelPvpBattle")]
		private Dictionary<string, object> CancelPvpBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(p.Pvp == null, 170302, "no PvP battle under way");
			p.Pvp = null;
			return new Dictionary<string, object> { { "vsMedal", p.VsMedal } };
		}

		/// <summary>The battles the player fought (offense) and was attacked in (defense), newest first, as
		/// TelretiaOnlineProc.GetPvpHistory reads PvPHistListItem (attackResult 1 solid victory, 6 drubbing; the
		/// defender's defenseResult 1 impregnable when the attack failed, 6 when it fell).</summary>
		[Api("getPvpHist")]
		private Dictionary<string, object> GetPvpHist(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object> offense = new List<object>();
			List<object> defense = new List<object>();
			for (int i = World.PvpBattles.Count - 1; i >= 0; i--)
			{
				PvpBattle b = World.PvpBattles[i];
				if (b.AttackerId == p.PublicUserId)
				{
					offense.Add(HistEntry(b, p, World.PlayersById[b.DefenderId]));
				}
				else if (b.DefenderId == p.PublicUserId)
				{
					defense.Add(HistEntry(b, p, World.PlayersById[b.AttackerId]));
				}
			}
			return new Dictionary<string, object>
			{
				{ "offenseHistListCnt", offense.Count }, { "offenseHistList", offense },
				{ "defenseHistListCnt", defense.Count }, { "defenseHistList", defense }
			};
		}

		/// <summary>An entry as TelretiaOnlineProc.GetPvpHistory hands it to Share.PvpHistoryData: uPType the player's
		/// ranking points the battle moved (the attacker's; a defender's stay), yrSab the opponent's name, oppName its id, oppLead its level, oppExp its power (0 not shown), oppCmt the defender's id, myGrn 1 a PvP entry (the history's view shows it white), oppId and
		/// prsId the opponent's and the defender's leader troops, batHPper 100 less the opponent's ranking (100 not
		/// ranked).</summary>
		private Dictionary<string, object> HistEntry(PvpBattle b, PlayerData me, PlayerData opponent)
		{
			PlayerData defender = World.PlayersById[b.DefenderId];
			List<TroopsData> party = MainParty(me);
			List<TroopsData> enemy = MainParty(defender);
			bool won = b.AttackResult <= 3;
			Dictionary<string, object> wave = new Dictionary<string, object> { { "enmGrn", won ? 1 : 0 }, { "guard", 0 }, { "unitAttackRatioListCnt", 0 }, { "unitAttackRatioList", new List<object>() } };
			for (int i = 0; i < 5; i++)
			{
				wave["enm" + (i + 1) + "Unit"] = Slot(enemy, i, t => t.TroopsNo);
				wave["enm" + (i + 1) + "Wn"] = Slot(enemy, i, t => t.WeaponNo);
			}
			Dictionary<string, object> entry = new Dictionary<string, object>
			{
				{ "pvpId", b.PvpId }, { "publicUserId", opponent.PublicUserId }, { "userName", opponent.UserName },
				{ "attackResult", b.AttackResult }, { "defenseResult", won ? 6 : 1 }, { "occTime", b.StartTime },
				{ "oppName", opponent.PublicUserId }, { "oppLead", opponent.Rank }, { "oppExp", 0 }, { "oppCmt", defender.PublicUserId },
				{ "oppId", Slot(MainParty(opponent), 0, t => t.TroopsNo) }, { "prsId", Slot(enemy, 0, t => t.TroopsNo) },
				{ "yourGrn", won ? 1 : 0 }, { "myGrn", 1 }, { "yrSab", opponent.UserName }, { "uPType", b.AttackerId == me.PublicUserId ? b.PointChange : 0 },
				{ "batHPper", 100 - (PvpRanked().IndexOf(opponent) + 1) }, { "grdId", 0 }, { "batHp", 0 }, { "batMax", 0 }, { "batRatio", 0.0 },
				{ "waveListCnt", 1 }, { "waveList", new List<object> { wave } }, { "usePlanListCnt", 0 }, { "usePlanList", new List<object>() },
				{ "guardianSkillListCnt", 0 }, { "guardianSkillList", new List<object>() }, { "isNew", 1 }, { "date", b.StartTime }
			};
			for (int i = 0; i < 5; i++)
			{
				entry["lv" + (i + 1) + "Ut"] = Slot(party, i, t => t.TroopsNo);
				entry["lv" + (i + 1) + "Wn"] = Slot(party, i, t => t.WeaponNo);
			}
			return entry;
		}

		/// <summary>The players ranked: those who fought a VS battle, most ranking points first.</summary>
		private List<PlayerData> PvpRanked()
		{
			return World.PlayersById.Values.Where(x => x.PvpWin + x.PvpLose > 0).OrderByDescending(x => x.PvpPoint).ThenBy(x => x.PublicUserId).ToList();
		}

		/// <summary>The ranking's overview, as TelretiaOnlineProc.Proc_GetPvpRankingInfo reads SELDANOR.PvPRanking: the
		/// season's ranking runs (result_ 1, PVP_EXEC_STATE.RANKING) until World.PvpEndDate, one ranking type (rankingGid_ 1, by
		/// ranking points) with one filter, the top (rankType_ 2, RANKING_FETCH_TYPE.RANK_TOP).</summary>
		[Api("getPvpRanking")]
		private Dictionary<string, object> GetPvpRanking(Call c)
		{
			c.NeedPlayer();
			List<object> filters = new List<object> { new Dictionary<string, object> { { "rankType_", 2 }, { "filterGid_", 1 }, { "filterDispName_", "Top" } } };
			List<object> types = new List<object>
			{
				new Dictionary<string, object>
				{
					{ "rankingGid_", 1 }, { "rankingName_", "Ranking points" }, { "iconImage_", 0 }, { "pointTypeDispName_", 0 }, { "defaultRankPageNo_", 1 },
					{ "rankFilterList_num", filters.Count }, { "rankFilterList", filters }, { "popFilterList_num", 0 }, { "skillFilterList_num", 0 }, { "levelFilterList_num_", 0 }
				}
			};
			return new Dictionary<string, object>
			{
				{ "result_", 1 }, { "pvpCtrlGid_", World.PvpRankingId }, { "selectRankGid_", 1 }, { "status_", 0 }, { "pvpEndDatetime_", World.PvpEndDate },
				{ "rankingCacheExpireDatetime_", Now() + 60 }, { "pointRewardEndDatetime_", World.PvpEndDate.ToString() }, { "entryItemGid_", 0 }, { "entryItemNum_", "0" },
				{ "pointRewardList_num", 0 }, { "pointRewardList", new List<object>() }, { "rankingTypeList_num", types.Count }, { "rankingTypeList", types }
			};
		}

		/// <summary>A page of the ranking (SELDANOR.PvPRankingDetail), as SELDANOR.Battle.getPvpRankingDetail sends it:
		/// rankingId the ranking, rankingType its type, rankFilterId the page (from 1), fetchType 0 the page that holds
		/// the player. A player not ranked yet is refused with 170806 (PVP_NOT_USER).</summary>
		[Api("getPvpRankingDetail")]
		private Dictionary<string, object> GetPvpRankingDetail(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(c.Int("rankingId") != World.PvpRankingId, 170801, "no such ranking");
			Refuse(c.Int("rankingType") != 1, 170802, "no such ranking type");
			List<PlayerData> ranked = PvpRanked();
			Refuse(!ranked.Contains(p), 170806, "not ranked");
			int page = c.Int("fetchType") == 0 ? ranked.IndexOf(p) / World.PvpRankingPage : System.Math.Max(1, c.Int("rankFilterId")) - 1;
			List<object> list = new List<object>();
			foreach (PlayerData x in ranked.Skip(page * World.PvpRankingPage).Take(World.PvpRankingPage))
			{
				list.Add(new Dictionary<string, object>
				{
					{ "deck_no_", Slot(MainParty(x), 0, t => t.TroopsNo) }, { "rank_", 1 + ranked.Count(y => y.PvpPoint > x.PvpPoint) }, { "score_", x.PvpPoint },
					{ "user_id_", x.PublicUserId }, { "user_name_", x.UserName }, { "level_", x.Rank }, { "my_flg_", x == p ? 1 : 0 }
				});
			}
			return new Dictionary<string, object> { { "rankingList_num", list.Count }, { "rankingList", list }, { "score_", p.PvpPoint } };
		}
	}
}
