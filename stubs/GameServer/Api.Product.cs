// Stand-in for the game server: the plant's production from crystals (startProduct, skipProduct, getGuardianInfo,
// getWeaponMaterialInfo), timed by the World's clock and refused with the client's 1403xx-1406xx codes.
// productType 1 is a weapon material, any other a guardian (as SELDANOR.Plant reads it).
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private void RegisterProduct()
		{
			m_Api["startProduct"] = StartProduct;
			m_Api["skipProduct"] = SkipProduct;
			m_Api["getGuardianInfo"] = c => TakeProduct(c, 2, 140500);
			m_Api["getWeaponMaterialInfo"] = c => TakeProduct(c, 1, 140600);
		}

		private static int ProductType(Call c)
		{
			return c.Int("productType") == 1 ? 1 : 2;
		}

		private Dictionary<string, object> StartProduct(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int crystalNo = c.Int("crystalNo");
			int crystalLvl = c.Int("crystalLvl");
			int type = ProductType(c);
			if (crystalNo < 1 || crystalNo > World.CrystalCount || crystalLvl < 1)
			{
				throw new ApiError(140301, "no such crystal");
			}
			if (p.PlantLvl < crystalNo)
			{
				throw new ApiError(140302, "plant level too low");
			}
			ProductData running;
			if (p.Products.TryGetValue(type, out running))
			{
				throw new ApiError(Now() < running.CompTime ? 140305 : 140306, Now() < running.CompTime ? "producing" : "the last product is not taken");
			}
			ProductData started = new ProductData { UCrystalIdx = World.NextUCrystalIdx++, CrystalNo = crystalNo, CrystalLvl = crystalLvl, CompTime = Now() + crystalLvl * World.ProductSeconds };
			p.Products[type] = started;
			return new Dictionary<string, object> { { "compTime", started.CompTime }, { "uCrystalIdx", started.UCrystalIdx } };
		}

		private Dictionary<string, object> SkipProduct(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ProductData running;
			if (!p.Products.TryGetValue(ProductType(c), out running) || Now() >= running.CompTime)
			{
				throw new ApiError(140401, "not producing");
			}
			int jewel = (int)((running.CompTime - Now() + 59) / 60);
			if (p.Jewel < jewel)
			{
				throw new ApiError(140402, "jewel short");
			}
			p.Jewel -= jewel;
			running.CompTime = Now();
			return new Dictionary<string, object> { { "uCrystalIdx", running.UCrystalIdx }, { "jewel", p.Jewel } };
		}

		/// <summary>Hands a finished product over: SELDANOR.GuardianInfo or SELDANOR.WeaponMaterialInfo.</summary>
		private Dictionary<string, object> TakeProduct(Call c, int type, int code)
		{
			PlayerData p = c.NeedPlayer();
			ProductData product;
			if (!p.Products.TryGetValue(type, out product) || product.UCrystalIdx != c.Long("uCrystalIdx"))
			{
				throw new ApiError(code + 1, "not the crystal produced from");
			}
			if (Now() < product.CompTime)
			{
				throw new ApiError(code + 2, "not finished");
			}
			p.Products.Remove(type);
			if (type == 2)
			{
				int bossNo = product.CrystalNo * 10 + product.CrystalLvl;
				p.Guardians.Add(bossNo);
				return new Dictionary<string, object>
				{
					{ "bossNo", bossNo },
					{ "attack", 100 * product.CrystalLvl },
					{ "hp", 1000 * product.CrystalLvl },
					{ "speed", 1.0 },
					{ "skillListCnt", 1 },
					{ "skillList", new List<object> { new Dictionary<string, object> { { "skillNo", product.CrystalNo } } } }
				};
			}
			int have;
			p.WeaponMaterials.TryGetValue(product.CrystalNo, out have);
			p.WeaponMaterials[product.CrystalNo] = have + product.CrystalLvl;
			return new Dictionary<string, object>
			{
				{ "listCnt", 1 },
				{ "list", new List<object> { new Dictionary<string, object> { { "weaponMaterialNo", product.CrystalNo }, { "cnt", product.CrystalLvl } } } }
			};
		}
	}
}
