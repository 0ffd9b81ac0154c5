using System;
using System.Linq;
using System.Reflection;
using Gui;
using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The shop's jobs by taps in the town: the store boxes' list, opened from the home's shop button, sells the troops
	/// store's box for its jewels with a tap on its row and the buy confirm's yes, twice, the jewels and the store's size
	/// following on the server and the client; with too few jewels left the client tells so and sends nothing. The home's
	/// bonus NPC, shown for a bonus the server holds for the player, is taken with its button; its gold reaches the
	/// server's player, the client's and the home's header.
	/// </summary>
	public sealed class ShopJobTests : TownTest
	{
		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		[Fact]
		public void TwoBoxesAreBoughtWithJewelsByTapsAndAThirdWithTooFewIsStoppedByTheClient()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 25);
			int troopsMax = me.TroopsMax;
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.shop]);
			StepUntilAPersonIsAwaited();
			Tap(Field<ShopCategory>(UnityEngine.Object.FindObjectsOfType<GUI_TownB_Shop>().Single(), "_frame"));
			StepUntilAPersonIsAwaited();
			GUI_TownB_ShopList list = UnityEngine.Object.FindObjectsOfType<GUI_TownB_ShopList>().Single(l => l.gameObject.activeInHierarchy);
			// the troops store's box, the list's first row, where the list's cover is touched
			kgRingScrollView rows = Field<kgRingScrollView>(list, "_scrollView");
			GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
			UIButton yes = Field<UIButton>(confirm, "YesButton");

			for (int box = 1; box <= 2; box++)
			{
				Tap(rows.Camouflage);
				StepUntilAPersonIsAwaited();
				Tap(yes);
				StepUntilAPersonIsAwaited();
				Assert.Equal(25 - 10 * box, me.Jewel);
				Assert.Equal(me.Jewel, SharePlayerDB.Instance.GetPlayerData().Jewel);
				Assert.Equal(troopsMax + 10 * box, me.TroopsMax);
				Assert.Equal(me.TroopsMax, SharePlayerDB.Instance.GetPlayerData().MaxTroopsStoreNum);
			}

			// 5 jewels left: the client tells of too few and sends nothing.
			Tap(rows.Camouflage);
			StepUntilAPersonIsAwaited();
			Assert.True(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.gameObject.activeInHierarchy);
			Assert.Equal(5, me.Jewel);
			Assert.Equal(troopsMax + 20, me.TroopsMax);
		}

		[Fact]
		public void TheBonusNpcShownIsTakenWithItsButtonAndItsGoldFollowsTheServer()
		{
			GameServer.PlayerData me = NewPlayer(gold: 1000);
			me.BonusNpcs.Add(new GameServer.BonusNpc { BonusType = 0, Value = 300, EndTime = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() });
			Home home = EnterTown();
			// The town's notice is closed; then the home lists the bonus NPCs and shows the one not yet taken.
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_FullHtmlWindow>.Instance, "m_closeButton"));
			StepUntilAPersonIsAwaited();
			BonusNpcData shown = ShareHome.instance.GetBonusDataOfStatus(BONUS_STATUS.UNTAKEN);
			Assert.Equal(300, shown.value);

			Tap(Field<UIButton>(home.homeMainUI.baBonus, "bttn"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(BONUS_STATUS.DOING, shown.status);
			Assert.True(me.BonusNpcs[0].Taken);
			Assert.Equal(1300, me.Gold);
			Assert.Equal(1300, SharePlayerDB.Instance.GetPlayerData().gold);
			Assert.Equal("1,300", home.homeHeaderUI.mGold.text);
		}
	}
}
