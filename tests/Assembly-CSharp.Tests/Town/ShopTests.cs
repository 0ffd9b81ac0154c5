using System;
using System.Linq;
using Share;
using Xunit;

namespace Town
{
	// The shop's calls as its screens make them (GUI_TownB_ShopList / ShopJewelList / ShopExpansionFrameStoreList over
	// ShareShop, the home's bonus NPC over TelretiaOnlineProc), for a logged-in player against the game-server stand-in,
	// with the store plug-in's stand-in: a jewel buy with real money is refused there (unpaid) and grants nothing.
	public sealed class ShopTests : LoggedInTest
	{
		public ShopTests()
		{
			ShareShop.RemoveInstance();
			// The store lists the server's jewel products at its own prices.
			foreach (GameServer.ShopProduct product in m_Server.World.JewelProducts)
			{
				GoogleIAB.StandInSkus.Add(new GoogleSkuInfo { productId = product.ProductId.ToString(), price = "￥" + (product.Value * 12).ToString("#,0") });
			}
		}

		public override void Dispose()
		{
			GoogleIAB.StandInSkus.Clear();
			ShareShop.RemoveInstance();
			base.Dispose();
		}

		[Fact]
		public void JewelPacksAreListedAtTheStoresPricesAndAnUnpaidBuyGrantsNothing()
		{
			m_Me.Jewel = 7;
			// A player with no birth date registered is asked for it first.
			Assert.Equal(SERVER_CHARGE_CODE.UNREGIST_BIRTH, Answer<SERVER_CHARGE_CODE>(done => ShareShop.Instance.GetJewelItemListAsync((list, charge, code) => done(charge))));
			var (items, listed) = Answer<(ShopItemData[], SERVER_CHARGE_CODE)>(done => ShareShop.Instance.RegistBirthAsync(1990, 4, (list, charge, code) => done((list, charge))));
			Assert.Equal(SERVER_CHARGE_CODE.OK, listed);
			Assert.True(SharePlayerDB.Instance.GetPlayerData().IsRegistedBirth);
			Assert.Equal(new[] { 120, 720 }, items.Select(i => i.buyValue).ToArray());

			int clientJewel = SharePlayerDB.Instance.GetPlayerData().Jewel;
			ReceivedItemInformation[] received = Answer<ReceivedItemInformation[]>(done => ShareShop.Instance.BuyJewelAsync(items[1], (got, charge, code) => done(got)));
			Assert.True(received == null || received.Length == 0);
			Assert.Equal((int)SELDANOR.Billing.ErrorState.PURCHASE_ERROR, SELDANOR.ManagerBase<SELDANOR.Billing>.getErrorCode());
			Assert.Equal(7, m_Me.Jewel);
			Assert.Equal(0, m_Me.PurchasedAmount);
			Assert.Equal(clientJewel, SharePlayerDB.Instance.GetPlayerData().Jewel);
		}

		[Fact]
		public void AGoldBonusNpcIsListedAndTakingItAddsItsGoldAndSpendsIt()
		{
			m_Me.BonusNpcs.Add(new GameServer.BonusNpc { BonusType = 0, Value = 300, EndTime = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() });
			Run(TelretiaOnlineProc.Bonus_UpdateBonusNPC(null));
			BonusNpcData bonus = Assert.Single(ShareHome.instance.GetBonusNpcInfos());
			Assert.Equal(BONUS_TYPE.GOLD, bonus.type);
			Assert.Equal(BONUS_STATUS.UNTAKEN, bonus.status);
			Assert.Equal(300, bonus.value);
			int gold = m_Me.Gold;
			int clientGold = SharePlayerDB.Instance.GetPlayerData().gold;

			// The one the home shows (not yet taken) is the one taken.
			Assert.Same(bonus, Answer<BonusNpcData>(done => ShareHome.instance.ExecBonusAsync(done)));
			Assert.Equal(gold + 300, m_Me.Gold);
			Assert.Equal(clientGold + 300, SharePlayerDB.Instance.GetPlayerData().gold);

			// Listed again, it is spent.
			Run(TelretiaOnlineProc.Bonus_UpdateBonusNPC(null));
			Assert.Equal(BONUS_STATUS.STOP, Assert.Single(ShareHome.instance.GetBonusNpcInfos()).status);
		}
	}
}
