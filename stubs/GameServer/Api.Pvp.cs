// Stand-in for the game server: PvP (getPvpPlayerList, matchPvpPlayer, startPvpBattle, endPvpBattle,
// cancelPvpBattle, getPvpHist) between the World's players, as SELDANOR.PvPPlayerList / StartPvpBattleResult /
// PvPBattleResult / PvPHistory read them, refused with the client's 1701xx-1703xx and 1711xx codes. The defender
// fights with its main offense party; a battle costs the attacker one VS medal; a win gives PvpWinGold gold and
// PvpWinPoint ranking points, a loss takes PvpLosePoint; both sides see the battle in their history.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private void RegisterPvp()
		{
			m_Api["getPvpPlayerList"] = PvpPlayerList;
			m_Api["matchPvpPlayer"] = PvpPlayerList;
			m_Api["startPvpBattle"] = StartPvpBattle;
			m_Api["endPvpBattle"] = EndPvpBattle;
			m_Api["cancelPvpBattle"] = CancelPvpBattle;
			m_Api["getPvpHist"] = GetPvpHist;
		}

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

		/// <summary>The three walls a defender holds: its main party, then its other parties, empty when it has no more.</summary>
		private static List<List<TroopsData>> DefenseWalls(PlayerData p)
		{
			List<List<TroopsData>> walls = new List<List<TroopsData>> { MainParty(p) };
			foreach (KeyValuePair<int, long[]> party in p.Parties)
			{
				if (walls.Count < 3 && party.Key != p.MainPartyNo)
				{
					walls.Add(p.Troops.FindAll(t => Array.IndexOf(party.Value, t.UTroopsIdx) >= 0));
				}
			}
			while (walls.Count < 3)
			{
				walls.Add(new List<TroopsData>());
			}
			return walls;
		}

		private static int Slot(List<TroopsData> party, int i, Func<TroopsData, int> value)
		{
			return i < party.Count ? value(party[i]) : 0;
		}

		/// <summary>The opponents a player may attack: every other player with a party.</summary>
		private Dictionary<string, object> PvpPlayerList(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object> list = new List<object>();
			foreach (PlayerData other in World.PlayersById.Values)
			{
				List<TroopsData> party = other == p ? null : MainParty(other);
				if (party == null || party.Count == 0)
				{
					continue;
				}
				list.Add(new Dictionary<string, object>
				{
					{ "userId", other.PublicUserId }, { "publicUserId", other.PublicUserId }, { "userName", other.UserName },
					{ "level", other.Rank }, { "rank", other.Rank }, { "nationRank", 0 }, { "rankingOrder", 0 },
					{ "expectRankingPt", World.PvpWinPoint }, { "leaderTroopsNo", party[0].TroopsNo }, { "cardBase", party[0].TroopsNo },
					{ "cardSP1", 0 }, { "cardSP2", 0 }, { "cpuUseFlag", 0 }, { "questClearFlag", 1 }, { "ngRecTroopsCnt", 0 }, { "isNgRecUserName", other.IsNgRecUserName }
				});
			}
			Dictionary<string, object> answer = new Dictionary<string, object>
			{
				{ "state", (int)1 }, { "wait_sec", 0 }, { "bonusTotalNum", 0 }, { "playerListNum", list.Count }, { "playerListCnt", list.Count },
				{ "playerList", list }, { "vsMedalTotalNum", p.VsMedal }, { "vsMedal", p.VsMedal }, { "pvpId", 0 }, { "execSts", 0 }, { "peg", 0 }, { "pvpCost", 1 }
			};
			if (list.Count == 0)
			{
				throw new ApiError(171101, "no opponent");
			}
			return answer;
		}

		/// <summary>Starts a battle on the player publicUserId; the answer holds its main party as the one wave.</summary>
		private Dictionary<string, object> StartPvpBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			PlayerData enemy;
			if (!World.PlayersById.TryGetValue(c.Int("publicUserId"), out enemy) || enemy == p || MainParty(enemy).Count == 0)
			{
				throw new ApiError(170101, "no such opponent");
			}
			if (p.Pvp != null)
			{
				throw new ApiError(170103, "a PvP battle is under way");
			}
			if (p.VsMedal < 1)
			{
				throw new ApiError(170102, "no VS medal");
			}
			p.VsMedal--;
			p.Pvp = new PvpBattle { PvpId = World.NextPvpId++, AttackerId = p.PublicUserId, DefenderId = enemy.PublicUserId, StartTime = Now() };
			List<TroopsData> party = MainParty(enemy);
			List<object> waves = new List<object>();
			foreach (List<TroopsData> wall in DefenseWalls(enemy))
			{
				// As TelretiaOnlineProc._StartPvpBattle hands a wave to PvpMatchingData.WallData: wallNo is the wall
				// type (2 troops, 1 guardian, 0 empty), spAttackLvl the booster used (-1 none), weaponNo its level,
				// guardianNo -1 none.
				Dictionary<string, object> wave = new Dictionary<string, object> { { "wallNo", wall.Count > 0 ? 2 : 0 }, { "guardianNo", -1 } };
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
			return new Dictionary<string, object>
			{
				{ "battleId", (int)p.Pvp.PvpId }, { "pvpId", p.Pvp.PvpId }, { "publicUserId", enemy.PublicUserId }, { "userName", enemy.UserName },
				{ "opponentName", enemy.UserName }, { "opponentLevel", enemy.Rank }, { "rank", enemy.Rank }, { "lastPlayDate", enemy.LastPlayDate / 1000 },
				{ "defenseLvl", enemy.DefenseLvl }, { "limitTime", World.PvpSeconds }, { "endTime", Now() + World.PvpSeconds },
				{ "rankPoint", p.PvpPoint }, { "winPoint", World.PvpWinPoint }, { "losePoint", World.PvpLosePoint },
				{ "winCoin", World.PvpWinGold }, { "loseCoin", 0 }, { "bonusRate", 1.0 },
				{ "waveCount", waves.Count }, { "waveListCnt", waves.Count }, { "waveList", waves },
				{ "guardianSkillCount", 0 }, { "guardianSkillListCnt", 0 }, { "guardianSkillList", new List<object>() },
				{ "planProductCount", 0 }, { "planProductListCnt", 0 }, { "planProductList", new List<object>() },
				{ "leaderTroopsNo", party[0].TroopsNo }, { "leaderLevel", party[0].Lvl }, { "leaderTroopsLvl", party[0].Lvl },
				{ "leaderPlus", 0 }, { "leaderSkillLevel", 1 }, { "leaderWeaponNo", party[0].WeaponNo }, { "vsMedal", p.VsMedal }
			};
		}

		/// <summary>Ends the battle under way: pvpResult 1 is a win (TelretiaOnlineProc._EndPvpBattle sends the battle's
		/// isWin there); the troops sent gain exp.</summary>
		private Dictionary<string, object> EndPvpBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			PvpBattle b = p.Pvp;
			if (b == null)
			{
				throw new ApiError(170302, "no PvP battle under way");
			}
			p.Pvp = null;
			bool won = c.Int("pvpResult") == 1;
			b.AttackResult = won ? 1 : 4;
			int gold = won ? World.PvpWinGold : 0;
			int point = won ? World.PvpWinPoint : -Math.Min(p.PvpPoint, World.PvpLosePoint);
			p.Gold += gold;
			p.PvpPoint += point;
			if (won)
			{
				p.PvpWin++;
			}
			else
			{
				p.PvpLose++;
			}
			World.PvpBattles.Add(b);
			List<object> troops = new List<object>();
			object value;
			List<object> sent = c.Data.TryGetValue("troopsList", out value) ? value as List<object> : null;
			foreach (object o in sent ?? new List<object>())
			{
				Dictionary<string, object> item = o as Dictionary<string, object>;
				object idx;
				TroopsData t = item != null && item.TryGetValue("uTroopsIdx", out idx) ? p.Troops.Find(x => x.UTroopsIdx == Convert.ToInt64(idx)) : null;
				if (t == null)
				{
					continue;
				}
				int lvl = t.Lvl;
				int exp = won ? World.WinTroopsExp : 0;
				t.Exp += exp;
				t.Lvl = 1 + t.Exp / World.TroopsExpPerLvl;
				troops.Add(new Dictionary<string, object>
				{
					{ "uIdx", t.UTroopsIdx }, { "uTroopsIdx", t.UTroopsIdx }, { "exp", exp }, { "expTotal", t.Exp }, { "lvl", t.Lvl },
					{ "level", t.Lvl }, { "isLevelUp", t.Lvl > lvl }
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

		/// <summary>Gives up the battle under way before it is fought (the VS medal stays spent).</summary>
		private Dictionary<string, object> CancelPvpBattle(Call c)
		{
			PlayerData p = c.NeedPlayer();
			if (p.Pvp == null)
			{
				throw new ApiError(170302, "no PvP battle under way");
			}
			p.Pvp = null;
			return new Dictionary<string, object> { { "vsMedal", p.VsMedal } };
		}

		/// <summary>The battles the player fought (offense) and was attacked in (defense), newest first, as
		/// TelretiaOnlineProc.GetPvpHistory reads PvPHistListItem (attackResult 1 solid victory .. 4 losing; the
		/// defender's defenseResult 1 impregnable when the attack failed, 6 when it fell).</summary>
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
				{ "oppName", opponent.UserName }, { "oppId", opponent.PublicUserId }, { "oppExp", opponent.Rank }, { "oppCmt", string.Empty },
				{ "oppLead", Slot(MainParty(opponent), 0, t => t.TroopsNo) }, { "yourGrn", won ? 1 : 0 }, { "myGrn", won ? 0 : 1 },
				{ "yrSab", string.Empty }, { "uPType", 0 }, { "prsId", 0 }, { "batHPper", 0 }, { "grdId", 0 }, { "batHp", 0 }, { "batMax", 0 }, { "batRatio", 0.0 },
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
	}
}
