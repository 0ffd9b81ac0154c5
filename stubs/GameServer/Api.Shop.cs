// Stand-in for the game server: the shop (getProductList, getStaminaProductList, getVsMedalProductList,
// getBoxProductList, buyStamina, buyVsMedal, buyBox) and the bonus NPCs (checkBonusNpc, getBonusNpc), answered as
// SELDANOR.ProductList, SELDANOR.BuyResult and SELDANOR.BonusNpcList read them and refused with the client's
// SERVER_SHOP_CODE numbers (1815xx stamina, 1806xx VS medals, 1808xx store frames). Only jewels the player holds
// and tickets buy here: the jewel products (real money) are listed, a paid buy may begin (chargeBegin) but is never
// completed (chargeEnd refused, 2003xx) by this server; setChargeRatingInfo keeps the birth date; buyStrategy sells
// a PvP strategy for jewels (1813xx).
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("getProductList")]
		private Dictionary<string, object> GetProductList(Call c) => ProductListOf(c, World.JewelProducts);

		[Api("getStaminaProductList")]
		private Dictionary<string, object> GetStaminaProductList(Call c) => ProductListOf(c, World.StaminaProducts);

		[Api("getVsMedalProductList")]
		private Dictionary<string, object> GetVsMedalProductList(Call c) => ProductListOf(c, World.VsMedalProducts);

		[Api("getBoxProductList")]
		private Dictionary<string, object> GetBoxProductList(Call c) => ProductListOf(c, World.BoxProducts);

		private Dictionary<string, object> ProductListOf(Call c, List<ShopProduct> products)
		{
			PlayerData p = c.NeedPlayer();
			List<object> list = new List<object>();
			foreach (ShopProduct product in products)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "productId", product.ProductId.ToString() },
					{ "productName", product.Name },
					{ "productDetail", product.Name },
					{ "googlePlayProductId", "jewel" + product.ProductId },
					// where the list's readers take them (TelretiaOnlineProc.Shop_Update*Infos): the price in isNew, the
					// ticket that pays instead of jewels in dispOrder and how many in isCampaign (none here), the size in value
					{ "dispOrder", 0 },
					{ "isNew", product.Jewel },
					{ "isCampaign", 0 },
					{ "pieces", product.Value },
					{ "battlePoint", 0 },
					{ "vilLvup", 0 },
					{ "value", product.Value },
					{ "jewel", product.Jewel },
					{ "pfType", product.FrameType }
				});
			}
			return new Dictionary<string, object>
			{
				{ "productListCnt", list.Count },
				{ "productList", list },
				{ "purchasedAmount", p.PurchasedAmount },
				{ "expansionStoreFrame", p.TroopsMax },
				{ "ratingStamina", 0 },
				{ "ratingVsMedal", 0 },
				{ "cesaLimitListSize", 0 },
				{ "cesaLimitList", new List<object>() }
			};
		}

		/// <summary>The start of a paid jewel buy (SELDANOR.Shop.buyJewel): a transaction for a listed jewel product
		/// (200203 otherwise), which grants nothing.</summary>
		[Api("chargeBegin")]
		private Dictionary<string, object> ChargeBegin(Call c)
		{
			PlayerData p = c.NeedPlayer();
			long productId;
			Refuse(!long.TryParse(c.Str("productId"), out productId) || FindProduct(World.JewelProducts, productId) == null, 200203, "no such product");
			int tranId = World.NextTranId++;
			p.ChargeTrans.Add(tranId);
			return new Dictionary<string, object> { { "tranId", tranId } };
		}

		/// <summary>The end of a paid buy: no store purchase is verified here (the store stays unpaid), so it is refused
		/// (200302 for a transaction never begun, 200303 the store's refusal) and no jewels are added.</summary>
		[Api("chargeEnd")]
		private Dictionary<string, object> ChargeEnd(Call c)
		{
			PlayerData p = c.NeedPlayer();
			Refuse(!p.ChargeTrans.Remove(c.Int("tranId")), 200302, "no such transaction");
			throw new ApiError(200303, "purchase not verified");
		}

		[Api("getChargeRatingInfo")]
		private Dictionary<string, object> GetChargeRatingInfo(Call c) => new Dictionary<string, object> { { "birthYear", c.NeedPlayer().BirthYear }, { "birthMonth", c.NeedPlayer().BirthMonth } };

		[Api("getChargeInfo")]
		private Dictionary<string, object> GetChargeInfo(Call c) => new Dictionary<string, object> { { "purchasedAmount", c.NeedPlayer().PurchasedAmount } };

		/// <summary>A PvP strategy (productId, the strategyType ntcStrategy uses) for StrategyJewel jewels, one at a time
		/// (181305 while one is unused; 181301 jewels short).</summary>
		[Api("buyStrategy")]
		private Dictionary<string, object> BuyStrategy(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int strategy = c.Int("productId");
			Refuse(p.Strategies.Contains(strategy), 181305, "strategy bought already");
			Refuse(p.Jewel < World.StrategyJewel, 181301, "jewel short");
			p.Jewel -= World.StrategyJewel;
			p.Strategies.Add(strategy);
			return new Dictionary<string, object> { { "jewel", p.Jewel } };
		}

		/// <summary>The player's birth year and month (the age rating of paid buys).</summary>
		[Api("setChargeRatingInfo")]
		private Dictionary<string, object> SetChargeRatingInfo(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int month = c.Int("birthMonth");
			Refuse(month < 1 || month > 12, 990102, "birthMonth");
			p.BirthYear = c.Int("birthYear");
			p.BirthMonth = month;
			return new Dictionary<string, object>();
		}

		private static ShopProduct FindProduct(List<ShopProduct> products, long productId)
		{
			return products.Find(x => x.ProductId == productId);
		}

		/// <summary>Takes the price: productId's jewels (buyType 0) or one ticket (any other buyType).</summary>
		private static void Pay(PlayerData p, int buyType, int jewel, int lackJewel, int lackTicket)
		{
			if (buyType == 0)
			{
				Refuse(p.Jewel < jewel, lackJewel, "jewel short");
				p.Jewel -= jewel;
			}
			else
			{
				Refuse(p.Ticket < 1, lackTicket, "ticket short");
				p.Ticket--;
			}
		}

		/// <summary>Refills the stamina to its maximum: the product productId, or with isMax 1 (no product) the full refill
		/// at the price of the product of value 100; paid with jewels, or a ticket for buyType 1.</summary>
		[Api("buyStamina")]
		private Dictionary<string, object> BuyStamina(Call c)
		{
			PlayerData p = c.NeedPlayer();
			bool ticket = c.Int("buyType") != 0;
			int jewel = 0;
			if (!ticket)
			{
				ShopProduct product = c.Int("isMax") != 0 ? World.StaminaProducts.Find(x => x.Value == 100) : FindProduct(World.StaminaProducts, c.Long("productId"));
				Refuse(product == null, 990102, "no such product");
				jewel = product.Jewel;
			}
			Refuse(p.Stamina >= World.StaminaMax, 181501, "stamina full");
			Pay(p, ticket ? 1 : 0, jewel, 181502, 181506);
			p.Stamina = World.StaminaMax;
			return new Dictionary<string, object>
			{
				{ "jewel", p.Jewel }, { "newJewel", p.Jewel }, { "stamina", p.Stamina }, { "newStamina", p.Stamina },
				{ "ticketNo", ticket ? World.TicketNo : 0 }, { "ticketNum", ticket ? 1 : 0 }, { "storeUseNum", ticket ? 1 : 0 }
			};
		}

		[Api("buyVsMedal")]
		private Dictionary<string, object> BuyVsMedal(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int buyType = c.Int("buyType");
			ShopProduct product = FindProduct(World.VsMedalProducts, c.Long("productId"));
			Refuse(product == null, 990102, "no such product");
			Refuse(p.VsMedal + product.Value > World.VsMedalMax, 180601, "VS medals full");
			Pay(p, buyType, product.Jewel, 180602, 180606);
			p.VsMedal = System.Math.Min(World.VsMedalMax, p.VsMedal + product.Value);
			return new Dictionary<string, object>
			{
				{ "jewel", p.Jewel }, { "newJewel", p.Jewel }, { "vsMedal", p.VsMedal },
				{ "ticketNo", buyType != 0 ? World.TicketNo : 0 }, { "ticketNum", buyType != 0 ? 1 : 0 }
			};
		}

		/// <summary>Widens one store (pfType 1 troops, 2 guardians, 3 items) by the product's value.</summary>
		[Api("buyBox")]
		private Dictionary<string, object> BuyBox(Call c)
		{
			PlayerData p = c.NeedPlayer();
			ShopProduct product = FindProduct(World.BoxProducts, c.Long("productId"));
			Refuse(product == null, 990102, "no such product");
			int now = product.FrameType == 1 ? p.TroopsMax : product.FrameType == 2 ? p.GuardianMax : p.ItemMax;
			Refuse(now + product.Value > World.StoreFrameLimit, 180801, "store at its limit");
			Pay(p, 0, product.Jewel, 180802, 180802);
			now += product.Value;
			if (product.FrameType == 1)
			{
				p.TroopsMax = now;
			}
			else if (product.FrameType == 2)
			{
				p.GuardianMax = now;
			}
			else
			{
				p.ItemMax = now;
			}
			return new Dictionary<string, object> { { "jewel", p.Jewel }, { "newJewel", p.Jewel }, { "storeNum", now }, { "frameType", product.FrameType } };
		}

		/// <summary>The player's bonus NPCs as SELDANOR.BonusNpcList reads them (npcId carries the bonus value, level
		/// its upper rate, status 1 while it can be taken).</summary>
		[Api("checkBonusNpc")]
		private Dictionary<string, object> CheckBonusNpc(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object> list = new List<object>();
			foreach (BonusNpc b in p.BonusNpcs)
			{
				int status = !b.Taken && Now() < b.EndTime ? 1 : 0;
				list.Add(new Dictionary<string, object>
				{
					{ "bonusNpcType", b.BonusType }, { "bonusType", b.BonusType }, { "isBonusNpc", 1 }, { "bonusSts", status },
					{ "bonusIntValue", b.Value }, { "bonusCnt", b.Taken ? 0 : 1 }, { "bonusEndDate", b.EndTime },
					{ "endTime", b.EndTime }, { "npcId", b.Value }, { "level", b.Level }, { "status", status }
				});
			}
			return new Dictionary<string, object> { { "bonusNpcListCnt", list.Count }, { "bonusNpcListNum", list.Count }, { "bonusNpcList", list } };
		}

		/// <summary>Takes the first bonus of bonusNpcType that can be taken (type 0: its value in gold).</summary>
		[Api("getBonusNpc")]
		private Dictionary<string, object> GetBonusNpc(Call c)
		{
			PlayerData p = c.NeedPlayer();
			int type = c.Int("bonusNpcType");
			BonusNpc b = p.BonusNpcs.Find(x => x.BonusType == type && !x.Taken && Now() < x.EndTime);
			Refuse(b == null, 990102, "no bonus to take");
			b.Taken = true;
			if (type == 0)
			{
				p.Gold += b.Value;
			}
			return new Dictionary<string, object> { { "gold", p.Gold }, { "jewel", p.Jewel } };
		}
	}
}
