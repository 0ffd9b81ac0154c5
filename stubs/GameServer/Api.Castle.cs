// Stand-in for the game server: the sale of troops, guardians and items (sell, as SELDANOR.Sell sends it: sellType
// 0 troops, 1 items, 2 guardians as Share.SELL_TYPE numbers them) for the World's prices, refused with the client's
// 1201xx codes, and the protection against sale (protect: protectType 0 troops, 1 guardians, toggled).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>Sells every entry of sellList (sellNo: the troops' or guardian's uIdx, or the item's number, sellCnt of
		/// it; a crystal's uCrystalIdx, crystalLvl its level): all or nothing. The answer holds the gold after the sale.</summary>
		[Api("sell")]
		private Dictionary<string, object> Sell(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int type = c.Int("sellType");
			List<Dictionary<string, object>> sold = List(c, "sellList").Select(o => o as Dictionary<string, object>).ToList();
			Refuse(sold.Contains(null) || (type != 0 && type != 1 && type != 2), 990102, "sellList");
			int gold = 0;
			Dictionary<int, int> counted = new Dictionary<int, int>();
			foreach (Dictionary<string, object> item in sold)
			{
				long no = Idx(item, "sellNo");
				if (type == 0)
				{
					TroopsData t = Troop(p, no);
					Refuse(t == null || sold.Count(x => Idx(x, "sellNo") == no) > 1, 120102, "troops not held");
					Refuse(t.IsProtect != 0, 120105, "troops protected");
					Refuse(InParty(p.Parties.Values, no), 120108, "troops in an offense party");
					Refuse(InParty(DefenseTroops(p), no), 120109, "troops in a defense wall");
					Refuse(InParty(p.ExploreParties.Values, no), 120110, "troops in an exploration party");
					gold += World.TroopsSellGold * (t.Rarity + 1);
				}
				else if (type == 2)
				{
					GuardianData g = p.Guardians.Find(x => x.UGuardianIdx == no);
					Refuse(g == null || sold.Count(x => Idx(x, "sellNo") == no) > 1, 120103, "guardian not held");
					Refuse(g.IsProtect != 0, 120107, "guardian protected");
					Refuse(p.DefenseWalls.Exists(w => w.Type == 1 && w.Idx[0] == no), 120109, "guardian in a defense wall");
					gold += World.GuardianSellGold;
				}
				else if (Idx(item, "crystalLvl") != 0)
				{
					Refuse(!p.Crystals.Exists(x => x.UCrystalIdx == no && x.CrystalLvl == Idx(item, "crystalLvl")) || sold.Count(x => Idx(x, "sellNo") == no) > 1, 120101, "crystal not held");
					gold += World.CrystalSellGold;
				}
				else
				{
					Dictionary<int, int> items = ItemsHolding(p, (int)no);
					int cnt = (int)Idx(item, "sellCnt");
					Refuse(items == null, 120101, "item not held");
					AddItem(counted, (int)no, cnt);
					Refuse(cnt < 1 || Held(items, (int)no) < Held(counted, (int)no), 120104, "more than held");
					gold += (items == p.Weapons ? World.WeaponSellGold : World.MaterialSellGold) * cnt;
				}
			}
			foreach (Dictionary<string, object> item in sold)
			{
				long no = Idx(item, "sellNo");
				if (type == 0)
				{
					p.Troops.RemoveAll(t => t.UTroopsIdx == no);
				}
				else if (type == 2)
				{
					p.Guardians.RemoveAll(g => g.UGuardianIdx == no);
				}
				else if (Idx(item, "crystalLvl") != 0)
				{
					p.Crystals.RemoveAll(x => x.UCrystalIdx == no);
				}
				else
				{
					AddItem(ItemsHolding(p, (int)no), (int)no, -(int)Idx(item, "sellCnt"));
				}
			}
			p.Gold += gold;
			return new Dictionary<string, object> { { "gold", p.Gold } };
		}

		/// <summary>The player's store that holds the item no: weapons, weapon or evolution materials (null: none).</summary>
		private static Dictionary<int, int> ItemsHolding(PlayerData p, int no)
		{
			return new[] { p.Weapons, p.WeaponMaterials, p.EvolutionMaterials }.FirstOrDefault(items => items.ContainsKey(no));
		}

		/// <summary>Turns the protection of the troops or guardian protectNo (its uIdx) on or off; the answer holds it.</summary>
		[Api("protect")]
		private Dictionary<string, object> Protect(Call c)
		{
			PlayerData p = c.NeedPlayer();
			long no = c.Long("protectNo");
			int isProtect;
			if (c.Int("protectType") == 1)
			{
				GuardianData g = p.Guardians.Find(x => x.UGuardianIdx == no);
				Refuse(g == null, 990102, "guardian not held");
				isProtect = g.IsProtect = 1 - g.IsProtect;
			}
			else
			{
				TroopsData t = Troop(p, no);
				Refuse(t == null, 990102, "troops not held");
				isProtect = t.IsProtect = 1 - t.IsProtect;
			}
			return new Dictionary<string, object> { { "isProtect", isProtect } };
		}
	}
}
