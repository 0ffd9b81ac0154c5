// Stand-in for the game server: the plant's production from the crystals held (startProduct, skipProduct, getGuardianInfo,
// getWeaponMaterialInfo), timed by the World's clock and refused with the client's 1403xx-1406xx codes. A crystal is
// named by its number and level and needs the plant at its level; the production uses it up.
// productType 1 is a guardian, any other a weapon material (as SELDANOR.Plant reads it); a player's Products holds
// a guardian's under 2, a weapon material's under 1.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("getGuardianInfo")]
		private Dictionary<string, object> GetGuardianInfo(Call c) => TakeProduct(c, 2, 140500);

		[Api("getWeaponMaterialInfo")]
		private Dictionary<string, object> GetWeaponMaterialInfo(Call c) => TakeProduct(c, 1, 140600);

		private static int ProductType(Call c)
		{
			return c.Int("productType") == 1 ? 2 : 1;
		}

		[Api("startProduct")]
		private Dictionary<string, object> StartProduct(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int crystalNo = c.Int("crystalNo");
			int crystalLvl = c.Int("crystalLvl");
			int type = ProductType(c);
			ProductData started = p.Crystals.Find(x => x.CrystalNo == crystalNo && x.CrystalLvl == crystalLvl);
			// the new-game tutorial's lesson produces from the client's own crystal, which the server does not hold
			Refuse(crystalNo < 1 || crystalNo > World.CrystalCount || crystalLvl < 1 || started == null && p.IsMakeUserInit != 0, 140301, "no such crystal");
			Refuse(p.PlantLvl < crystalLvl, 140302, "plant level too low");
			ProductData running;
			if (p.Products.TryGetValue(type, out running))
			{
				throw new ApiError(Now() < running.CompTime ? 140305 : 140306, Now() < running.CompTime ? "producing" : "the last product is not taken");
			}
			p.Crystals.Remove(started);
			started = started ?? new ProductData { UCrystalIdx = World.NextUCrystalIdx++, CrystalNo = crystalNo, CrystalLvl = crystalLvl };
			started.CompTime = Now() + crystalLvl * World.ProductSeconds;
			p.Products[type] = started;
			return new Dictionary<string, object> { { "compTime", started.CompTime }, { "uCrystalIdx", started.UCrystalIdx } };
		}

		[Api("skipProduct")]
		private Dictionary<string, object> SkipProduct(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ProductData running;
			Refuse(!p.Products.TryGetValue(ProductType(c), out running) || Now() >= running.CompTime, 140401, "not producing");
			// in the new-game tutorial the skip is free, as the level-up's
			int jewel = p.IsMakeUserInit == 0 && p.TutorialStepNo > 0 ? 0 : (int)((running.CompTime - Now() + 59) / 60);
			Refuse(p.Jewel < jewel, 140402, "jewel short");
			p.Jewel -= jewel;
			running.CompTime = Now();
			return new Dictionary<string, object> { { "uCrystalIdx", running.UCrystalIdx }, { "jewel", p.Jewel } };
		}

		/// <summary>Hands a finished product over: SELDANOR.GuardianInfo or SELDANOR.WeaponMaterialInfo.</summary>
		private Dictionary<string, object> TakeProduct(Call c, int type, int code)
		{
			PlayerData p = c.NeedPlayer();
			ProductData product;
			Refuse(!p.Products.TryGetValue(type, out product) || product.UCrystalIdx != c.Long("uCrystalIdx"), code + 1, "not the crystal produced from");
			Refuse(Now() < product.CompTime, code + 2, "not finished");
			p.Products.Remove(type);
			if (type == 2)
			{
				GuardianData g = World.AddGuardian(p, product.CrystalNo, product.CrystalLvl);
				return new Dictionary<string, object>
				{
					{ "bossNo", g.No },
					{ "guardianNo", g.No },
					{ "level", product.CrystalLvl },
					{ "attack", g.Attack },
					{ "hp", g.Hp },
					{ "speed", g.Speed },
					{ "skillListCnt", 1 },
					{ "skillList", new List<object> { new Dictionary<string, object> { { "skillNo", g.SkillNo } } } }
				};
			}
			AddItem(p.WeaponMaterials, product.CrystalNo, product.CrystalLvl);
			return new Dictionary<string, object>
			{
				{ "listCnt", 1 },
				{ "list", new List<object> { new Dictionary<string, object> { { "weaponMaterialNo", product.CrystalNo }, { "cnt", product.CrystalLvl } } } }
			};
		}
	}
}
