// Stand-in for the game server: the castle's defense (setDefenseParty, as TelretiaOnlineProc's
// SetDefenseParty_GuardianMode fills SELDANOR.WaveList: status 0 empty, 1 guardian in slot0, 2 troops in slot0-4, -1
// an empty slot) and the PvP tutorial's end (setPvpTutorialDone), refused with the client's 1503xx codes; the first
// guardian (makeInitGuardian); the "guardian" and "defenseParty" sections of chkGeneric.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Stores the three walls: a guardian or troops the player holds, each in one wall only, none out exploring,
		/// the troops of all walls within the cost the castle's rank holds (as the client's DefenseInformation.GetCost).</summary>
		[Api("setDefenseParty")]
		private Dictionary<string, object> SetDefenseParty(Call c)
		{
			PlayerData p = c.NeedPlayer();
			StoreWalls(c, p, "status", "slot", 0, true);
			return new Dictionary<string, object> { { "lvl", p.DefenseLvl } };
		}

		/// <summary>The player's first guardian, as SELDANOR.makeInitGuardianResult reads it.</summary>
		[Api("makeInitGuardian")]
		private Dictionary<string, object> MakeInitGuardian(Call c)
		{
			return new Dictionary<string, object> { { "uGuardianIdx", World.InitGuardian(c.NeedPlayer()).UGuardianIdx } };
		}

		/// <summary>The end of the PvP tutorial: the walls it set (SELDANOR.PvPTutorialDoneWaveListParam: type, uIdx1-5;
		/// TelretiaOnlineProc.Proc_SetPvpTutorialResult names no guardian for a guardian's wall, which keeps the guardian
		/// that stands on the walls) are stored as setDefenseParty stores them, and the PvP tutorial is done (chkGeneric
		/// "pvp").</summary>
		[Api("setPvpTutorialDone")]
		private Dictionary<string, object> SetPvpTutorialDone(Call c)
		{
			PlayerData p = c.NeedPlayer();
			StoreWalls(c, p, "type", "uIdx", 1, false);
			p.PvpTutorialDone = 1;
			return new Dictionary<string, object>();
		}

		/// <summary>Stores the three walls of the waveList: each wall's type under typeKey, its slots under slotKey
		/// numbered from firstSlot; a guardian's wall names its guardian when guardianNamed (150305 otherwise), and keeps the
		/// guardian that stands on the walls when it names none and guardianNamed is not set.</summary>
		private void StoreWalls(Call c, PlayerData p, string typeKey, string slotKey, int firstSlot, bool guardianNamed)
		{
			List<object> waves = List(c, "waveList");
			Refuse(waves.Count != 3 || waves.Any(w => !(w is Dictionary<string, object>)), 150308, "waveList");
			List<DefenseWall> walls = new List<DefenseWall>();
			HashSet<long> troops = new HashSet<long>();
			HashSet<long> guardians = new HashSet<long>();
			int cost = 0;
			foreach (Dictionary<string, object> wave in waves)
			{
				DefenseWall wall = new DefenseWall { Type = (int)Idx(wave, typeKey) };
				for (int i = 0; i < 5; i++)
				{
					wall.Idx[i] = wall.Type == 0 || (wall.Type == 1 && i > 0) ? 0 : System.Math.Max(0, Idx(wave, slotKey + (firstSlot + i)));
				}
				if (wall.Type == 1 && !guardianNamed && wall.Idx[0] == 0)
				{
					wall.Idx[0] = p.DefenseWalls.Where(w => w.Type == 1).Select(w => w.Idx[0]).FirstOrDefault();
				}
				if (wall.Type == 1 && (guardianNamed || wall.Idx[0] != 0))
				{
					Refuse(wall.Idx[0] == 0, 150305, "no guardian set");
					Refuse(!p.Guardians.Exists(g => g.UGuardianIdx == wall.Idx[0]), 150302, "guardian not held");
					Refuse(!guardians.Add(wall.Idx[0]), 150304, "guardian on two walls");
				}
				else if (wall.Type == 2)
				{
					foreach (long idx in wall.Idx.Where(idx => idx != 0))
					{
						TroopsData t = Troop(p, idx);
						Refuse(t == null, 150303, "troops not held");
						Refuse(!troops.Add(idx), 150306, "troops twice");
						Refuse(InParty(p.ExploreParties.Values, idx), 150309, "troops in an exploration party");
						cost += World.TroopsCost(t.TroopsNo);
					}
				}
				walls.Add(wall);
			}
			Refuse(cost > World.DefenseCostBase + World.DefenseCostPerRank * p.Rank, 150301, "cost over");
			p.DefenseWalls.Clear();
			p.DefenseWalls.AddRange(walls);
		}

		/// <summary>As SELDANOR.GenericGuardian reads it.</summary>
		private static Dictionary<string, object> GuardianSection(PlayerData p)
		{
			List<object> list = new List<object>();
			foreach (GuardianData g in p.Guardians)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "uIdx", g.UGuardianIdx }, { "no", g.No }, { "attack", g.Attack }, { "hp", g.Hp }, { "speed", g.Speed },
					{ "skillListCnt", 1 }, { "skillList", new List<object> { new Dictionary<string, object> { { "skillNo", g.SkillNo } } } },
					{ "isProtect", g.IsProtect }, { "date", g.Date }, { "speedUpStatus", 0 }
				});
			}
			return new Dictionary<string, object> { { "listCnt", list.Count }, { "list", list } };
		}

		/// <summary>As SELDANOR.GenericDefenseParty reads it: type, uIdx1-5 of each wall.</summary>
		private static Dictionary<string, object> DefensePartySection(PlayerData p)
		{
			List<object> list = new List<object>();
			foreach (DefenseWall wall in p.DefenseWalls)
			{
				Dictionary<string, object> item = new Dictionary<string, object> { { "type", wall.Type }, { "leaderPos", 1 }, { "leaderGauge", 0 } };
				for (int i = 0; i < 5; i++)
				{
					item["uIdx" + (i + 1)] = wall.Idx[i];
				}
				list.Add(item);
			}
			return new Dictionary<string, object> { { "listCnt", list.Count }, { "list", list } };
		}
	}
}
