using System;
using System.Linq;
using Gui;
using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The shop's jobs by taps in the town: the store boxes' list, opened from the home's shop button, sells the troops
	/// store's box for its jewels with a tap on its row and the buy confirm's yes, twice, the jewels and the store's size
	/// following on the server and the client; with too few jewels left the client tells so and sends nothing. The jewel
	/// packs' list asks a player with no birth date for it (the year and month pickers' rows tapped), then a pack's row begins
	/// the purchase on the server, and the store, never paid, ends it with its error: no jewels on either side. The home's
	/// bonus NPC, shown for a bonus the server holds for the player, is taken with its button; its gold reaches the
	/// server's player, the client's and the home's header.
	/// </summary>
	public sealed class ShopJobTests : TownTest
	{
		public override void Dispose()
		{
			// what the shop keeps of the player (his birth date, the lists)
			ShareShop.RemoveInstance();
			base.Dispose();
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

		[Fact]
		public void AJewelPackTappedAfterTheBirthDateIsBegunAndTheStoreAnswersUnpaidSoNothingIsGranted()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 25);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.shop]);
			StepUntilAPersonIsAwaited();
			Tap(Field<ShopCategory>(UnityEngine.Object.FindObjectsOfType<GUI_TownB_Shop>().Single(), "_jewel"));
			StepUntilAPersonIsAwaited();
			// With no birth date held the jewel list asks for it first: its notice, the year and month pickers, the confirm.
			GUI_TownB_RegistBirthday birthday = UnityEngine.Object.FindObjectOfType<GUI_TownB_RegistBirthday>();
			Tap(Field<UIButton>(birthday, "firstAlertOkButton"));
			StepUntilAPersonIsAwaited();
			int year = DateTime.Now.Year - 21;
			PickDate(birthday._selectBirthday, "yearInput", year);
			PickDate(birthday._selectBirthday, "monthInput", 4);
			Tap(Field<UIButton>(birthday._selectBirthday, "registButton"));
			StepUntilAPersonIsAwaited();
			Tap(birthday._birthdayConfirm._btRegist);
			StepUntilAPersonIsAwaited();
			Assert.Equal(year, me.BirthYear);
			Assert.Equal(4, me.BirthMonth);

			// The first pack, where the list's cover is touched: the purchase begun on the server, the store answers unpaid.
			GUI_TownB_ShopList list = UnityEngine.Object.FindObjectsOfType<GUI_TownB_ShopList>().Single(l => l.gameObject.activeInHierarchy);
			Tap(Field<kgRingScrollView>(list, "_scrollView").Camouflage);
			StepUntilAPersonIsAwaited();
			Assert.Single(me.ChargeTrans);
			Assert.Equal((int)SERVER_CHARGE_CODE.PURCHASE_ERROR, SingletonBase<GUI_ErrorDialogT>.Instance.errorCode);
			Tap(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();
			Assert.Equal(25, me.Jewel);
			Assert.Equal(25, SharePlayerDB.Instance.GetPlayerData().Jewel);
		}

		/// <summary>Opens the picker of the birthday window's input and taps its row of the value.</summary>
		private void PickDate(GUI_TownB_SelectBirthday select, string input, int value)
		{
			object picker = Field<object>(select, input);
			Tap((UIButton)picker.GetType().GetField("_btInput").GetValue(picker));
			StepUntilAPersonIsAwaited();
			GUI_TownB_SelectDate dates = (GUI_TownB_SelectDate)picker.GetType().GetField("_dateSelection").GetValue(picker);
			Tap(Field<kgRingScrollView>(dates, "scrollView").GetComponentsInChildren<UILabel>().Single(l => l.gameObject.activeInHierarchy && l.text == value.ToString()));
			StepUntilAPersonIsAwaited();
			Assert.Equal(value, dates.selectedValue);
		}
	}
}
