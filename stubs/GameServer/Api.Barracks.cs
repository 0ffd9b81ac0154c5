// Stand-in for the game server: the barracks' troops and weapons calls (synthTroops, evoTroops, genWeapon, setWeapon,
// unsetWeapon) on the player's troops and items, as SELDANOR.SynthResult / EvoResult / GenWeaponResult /
// SetWeaponResult read them, refused with the client's SERVER_BARRACKS_CODE numbers (1304xx-1308xx); and the
// "weapon", "weaponMaterial" and "evolutionMaterial" sections of chkGeneric.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Adds cnt (a negative cnt takes) of item no; an item none is left of is gone.</summary>
		private static void AddItem(Dictionary<int, int> items, int no, int cnt)
		{
			int have;
			items.TryGetValue(no, out have);
			if (have + cnt > 0)
			{
				items[no] = have + cnt;
			}
			else
			{
				items.Remove(no);
			}
		}

		private static int Held(Dictionary<int, int> items, int no)
		{
			int have;
			return items.TryGetValue(no, out have) ? have : 0;
		}

		/// <summary>An item section of chkGeneric (SELDANOR.GenericWeapon and the like): number and count of each.</summary>
		private static Dictionary<string, object> ItemSection(Dictionary<int, int> items)
		{
			List<object> list = new List<object>();
			foreach (KeyValuePair<int, int> item in items)
			{
				list.Add(new Dictionary<string, object> { { "uIdx", item.Key }, { "no", item.Key }, { "grade", 0 }, { "cnt", item.Value } });
			}
			return new Dictionary<string, object> { { "listCnt", list.Count }, { "list", list } };
		}

		private static TroopsData Troop(PlayerData p, long idx)
		{
			return p.Troops.Find(t => t.UTroopsIdx == idx);
		}

		/// <summary>Whether the troop stands in one of the parties (leader and subs, or a wall's slots).</summary>
		private static bool InParty(IEnumerable<long[]> parties, long idx)
		{
			return parties.Any(party => party.Contains(idx));
		}

		private static IEnumerable<long[]> DefenseTroops(PlayerData p)
		{
			return p.DefenseWalls.Where(w => w.Type == 2).Select(w => w.Idx);
		}

		/// <summary>強化合成: the materials (useUTroopsIdx1-5, null for none; in the new-game tutorial -1 is one the client alone holds) are used up; the target gains SynthExp times
		/// the material's rarity plus one from each and pays SynthGoldPerLvl a material and a level of its own.</summary>
		[Api("synthTroops")]
		private Dictionary<string, object> SynthTroops(Call c)
		{
			PlayerData p = c.NeedPlayer();
			TroopsData target = Troop(p, c.Long("targetUTroopsIdx"));
			Refuse(target == null, 130402, "no such target");
			List<TroopsData> used = new List<TroopsData>();
			for (int i = 1; i <= 5; i++)
			{
				long idx = Idx(c.Data, "useUTroopsIdx" + i);
				if (idx == 0)
				{
					continue;
				}
				TroopsData m = Troop(p, idx);
				if (idx == -1 && p.IsMakeUserInit == 0)
				{
					// in the new-game tutorial, a troop the client alone holds (the tutorial quest's), sent as having no server index (-1)
					used.Add(new TroopsData());
					continue;
				}
				Refuse(m == null, 130402, "material not held");
				Refuse(m == target || used.Contains(m), 130403, "troops twice");
				Refuse(InParty(p.Parties.Values.Concat(DefenseTroops(p)).Concat(p.ExploreParties.Values), idx), 130405, "material in a party");
				Refuse(m.IsProtect != 0, 130407, "material protected");
				used.Add(m);
			}
			Refuse(used.Count == 0, 130404, "no material");
			Refuse(target.Lvl >= World.TroopsMaxLvl, 130406, "at the highest level");
			int gold = World.SynthGoldPerLvl * target.Lvl * used.Count;
			Refuse(p.Gold < gold, 130401, "gold short");
			int exp = used.Sum(m => World.SynthExp * (m.Rarity + 1));
			p.Gold -= gold;
			p.Troops.RemoveAll(used.Contains);
			int rose = World.GainExp(target, exp);
			return new Dictionary<string, object>
			{
				{ "level", target.Lvl }, { "rank", 0 }, { "exp", target.Exp }, { "addExp", exp }, { "levelUpCount", rose }, { "grade", 1 }, { "gold", p.Gold }
			};
		}

		/// <summary>進化: a troop at the highest level becomes its evolved kind at level 1, for the evolution's gold and
		/// materials (World.Evolutions).</summary>
		[Api("evoTroops")]
		private Dictionary<string, object> EvoTroops(Call c)
		{
			PlayerData p = c.NeedPlayer();
			TroopsData t = Troop(p, c.Long("targetUTroopsIdx"));
			Refuse(t == null, 130502, "no such troops");
			EvolutionMaster e = World.Evolutions.Find(x => x.TroopsNo == t.TroopsNo);
			Refuse(e == null, 130505, "no evolution");
			Refuse(t.Lvl < World.TroopsMaxLvl, 130503, "not at the highest level");
			Refuse(Held(p.EvolutionMaterials, e.MaterialNo) < e.MaterialCnt, 130504, "material short");
			Refuse(p.Gold < e.Gold, 130501, "gold short");
			p.Gold -= e.Gold;
			AddItem(p.EvolutionMaterials, e.MaterialNo, -e.MaterialCnt);
			t.TroopsNo = e.EvolvedNo;
			t.Lvl = 1;
			t.Exp = 0;
			return new Dictionary<string, object> { { "evoFlag", 1 }, { "gold", p.Gold } };
		}

		/// <summary>武具生産: the weapon weaponNo is made from its recipe's weapon materials and gold, once the barracks has
		/// the recipe's level and the item store has room.</summary>
		[Api("genWeapon")]
		private Dictionary<string, object> GenWeapon(Call c)
		{
			PlayerData p = c.NeedPlayer();
			RecipeMaster r = World.Recipes.Find(x => x.WeaponNo == c.Int("weaponNo"));
			Refuse(r == null, 130602, "no such recipe");
			Refuse(p.BarracksLvl < r.BarracksLvl, 130604, "recipe not held");
			Refuse(r.Materials.Any(m => Held(p.WeaponMaterials, m.Key) < m.Value), 130603, "material short");
			Refuse(p.Gold < r.Gold, 130601, "gold short");
			Refuse(p.Weapons.Values.Sum() >= p.ItemMax, 130605, "item store full");
			p.Gold -= r.Gold;
			foreach (KeyValuePair<int, int> m in r.Materials)
			{
				AddItem(p.WeaponMaterials, m.Key, -m.Value);
			}
			AddItem(p.Weapons, r.WeaponNo, 1);
			return new Dictionary<string, object> { { "weaponNo", r.WeaponNo }, { "successGrade", 0 }, { "gold", p.Gold } };
		}

		/// <summary>武具装備: a held weapon goes onto the troop; the one it carried goes back to the store
		/// (refundWeaponNo, -1 none).</summary>
		[Api("setWeapon")]
		private Dictionary<string, object> SetWeapon(Call c)
		{
			PlayerData p = c.NeedPlayer();
			TroopsData t = Troop(p, c.Long("uTroopsIdx"));
			int weaponNo = c.Int("weaponNo");
			Refuse(t == null, 130702, "no such troops");
			Refuse(!World.Recipes.Exists(r => r.WeaponNo == weaponNo), 130703, "no such weapon");
			Refuse(Held(p.Weapons, weaponNo) < 1, 130704, "weapon not held");
			int refund = t.WeaponNo > 0 ? t.WeaponNo : -1;
			if (refund > 0)
			{
				AddItem(p.Weapons, refund, 1);
			}
			AddItem(p.Weapons, weaponNo, -1);
			t.WeaponNo = weaponNo;
			return new Dictionary<string, object> { { "refundWeaponNo", refund } };
		}

		/// <summary>武具はずし: the troop's weapon goes back to the store, if the store has room.</summary>
		[Api("unsetWeapon")]
		private Dictionary<string, object> UnsetWeapon(Call c)
		{
			PlayerData p = c.NeedPlayer();
			TroopsData t = Troop(p, c.Long("uTroopsIdx"));
			Refuse(t == null, 130802, "no such troops");
			Refuse(t.WeaponNo == 0, 130803, "no weapon on");
			Refuse(p.Weapons.Values.Sum() >= p.ItemMax, 130804, "item store full");
			AddItem(p.Weapons, t.WeaponNo, 1);
			t.WeaponNo = 0;
			return new Dictionary<string, object>();
		}
	}
}
