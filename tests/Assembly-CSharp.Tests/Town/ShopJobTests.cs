using System;
using System.Linq;
using Gui;
using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The shop's jobs by taps in the town: from the home's shop button, each tab's list (store boxes, VS medals, stamina)
	/// sells its first row for jewels with a tap on the row and the buy confirm's yes, the confirm naming the amount the row
	/// shows, the jewels and what was bought following on the server, the client and the header; with too few jewels left
	/// the client tells so and sends nothing. The jewel packs' list, its rows priced as the store lists the server's packs,
	/// asks a player with no birth date for it (the year and month pickers' rows tapped), then a pack's row begins the
	/// purchase on the server, and the store, never paid, ends it with its error: no jewels on either side. The home's
	/// bonus NPC, shown for a bonus the server holds for the player, is taken with its button; its gold reaches the
	/// server's player, the client's and the home's header.
	/// </summary>
	public sealed class ShopJobTests : TownTest
	{
		public override void Dispose()
		{
			// what the shop keeps of the player (his birth date, the lists), and the store's prices
			ShareShop.RemoveInstance();
			GoogleIAB.StandInSkus.Clear();
			base.Dispose();
		}

		[Fact]
		public void EachTabSellsItsFirstRowForJewelsByTapsAndABuyWithTooFewIsStoppedByTheClient()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 25);
			int troopsMax = me.TroopsMax;
			int medals = me.VsMedal;
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.shop]);
			StepUntilAPersonIsAwaited();
			UIButton yes = Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy, "YesButton");

			// The troops store's box: its row shows +10, the confirm widens the store by 10.
			Assert.Equal("＋10", TapFirstRow("_frame"));
			Assert.Contains("武将の所持枠を", ConfirmMessage());
			Assert.Contains("]10[-]個拡張", ConfirmMessage());
			TapAndWait(yes);
			Assert.Equal(troopsMax + 10, me.TroopsMax);
			Assert.Equal(me.TroopsMax, SharePlayerDB.Instance.GetPlayerData().MaxTroopsStoreNum);
			Assert.Equal(15, me.Jewel);
			Assert.Equal("15", ShownJewels());

			// 5 VS medals, the header's count following the server's.
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			Assert.Equal("×5", TapFirstRow("_vs"));
			Assert.Contains("]5[-]枚購入", ConfirmMessage());
			TapAndWait(yes);
			Assert.Equal(medals + 5, me.VsMedal);
			Assert.Equal(me.VsMedal.ToString(), home.homeHeaderUI.labelMedalState.text);
			Assert.Equal(10, me.Jewel);
			Assert.Equal("10", ShownJewels());

			// A refill of 100% of the castle's stamina: the confirm names that stamina, the header the server's.
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			Assert.Equal("100%", TapFirstRow("_stamina"));
			int castleStamina = ShareFactoryDB.Instance.GetCastleData().MaxStamina;
			Assert.Contains("]" + castleStamina + "[-]購入", ConfirmMessage());
			TapAndWait(yes);
			Assert.Equal(castleStamina, me.Stamina);
			Assert.Contains("]" + me.Stamina + "[-]/", home.homeHeaderUI.labelCastleState.text);
			Assert.Equal(5, me.Jewel);
			Assert.Equal("5", ShownJewels());

			// 5 jewels left: another box is stopped by the client, which tells of too few and sends nothing.
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			TapFirstRow("_frame");
			Assert.True(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.gameObject.activeInHierarchy);
			Assert.Equal(5, me.Jewel);
			Assert.Equal(troopsMax + 10, me.TroopsMax);
		}

		[Fact]
		public void TheLackOfJewelsAlertsAcceptOpensTheJewelShop()
		{
			NewPlayer(jewel: 0);
			EnterTown();
			GUI_TownB_AlertLackJewel lack = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertShortage;
			int responses = 0, cancels = 0;
			lack.show(() => responses++, () => cancels++);
			StepUntilAPersonIsAwaited();
			TapAndWait(Field<UIButton>(lack, "btnAccept"));
			Assert.Equal(1, responses);
			Assert.Equal(0, cancels);
			Assert.True(Contents.getContents<GUI_TownB_ShopList>().gameObject.activeInHierarchy);
			Assert.False(lack.gameObject.activeInHierarchy);
		}

		/// <summary>Opens the shop's tab (its category on the shop screen) and taps its list's first row, where the list's
		/// cover is touched; what that row shows as its amount.</summary>
		private string TapFirstRow(string tab)
		{
			TapAndWait(Field<ShopCategory>(UnityEngine.Object.FindObjectsOfType<GUI_TownB_Shop>().Single(), tab));
			GUI_TownB_ShopList list = Shown<GUI_TownB_ShopList>(l => true);
			kgRingScrollView rows = Field<kgRingScrollView>(list, "_scrollView");
			TapAndWait(rows.Camouflage);
			return Field<UILabel>(rows.getWidgetOnLastHit().GetComponent<GUI_TownB_ShopItemData>(), "mLabelUpperLeft1").text;
		}

		private static string ConfirmMessage()
		{
			return Field<UILabel>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy, "MessageLabel").text;
		}

		/// <summary>The jewels the shop's side shows.</summary>
		private static string ShownJewels()
		{
			return Field<UILabel>(Field<object>(Contents.mainContentSide.playerDataInfo, "m_val"), "_jewelLabel").text;
		}

		/// <summary>The town of a player whom the server gives a bonus NPC of the type; the town's notice is closed, then the
		/// home lists the bonus NPCs and shows the one not yet taken.</summary>
		private Home TownWithABonusNpc(GameServer.PlayerData me, int bonusType, int value)
		{
			me.BonusNpcs.Add(new GameServer.BonusNpc { BonusType = bonusType, Value = value, EndTime = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() });
			Home home = EnterTown();
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_FullHtmlWindow>.Instance, "m_closeButton"));
			StepUntilAPersonIsAwaited();
			return home;
		}

		[Fact]
		public void TheBonusNpcShownIsTakenWithItsButtonAndItsGoldFollowsTheServer()
		{
			GameServer.PlayerData me = NewPlayer(gold: 1000);
			Home home = TownWithABonusNpc(me, 0, 300);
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
		public void ABonusNpcThatCutsThePlantTimeIsTakenWithItsButtonOnTheServer()
		{
			// The server's bonus of type 2 (the plant time cut), the one the home shows.
			GameServer.PlayerData me = NewPlayer(gold: 1000);
			Home home = TownWithABonusNpc(me, 2, 30);
			BonusNpcData shown = ShareHome.instance.GetBonusDataOfStatus(BONUS_STATUS.UNTAKEN);
			Assert.Equal(BONUS_TYPE.CUT_PLANT_TIME, shown.type);

			Tap(Field<UIButton>(home.homeMainUI.baBonus, "bttn"));
			StepUntilAPersonIsAwaited();
			Assert.True(me.BonusNpcs[0].Taken);
			Assert.Equal(BONUS_STATUS.DOING, shown.status);
			Assert.Equal(1000, SharePlayerDB.Instance.GetPlayerData().gold);
		}

		[Fact]
		public void AJewelPackTappedAfterTheBirthDateIsBegunAndTheStoreAnswersUnpaidSoNothingIsGranted()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 25);
			Player.Program.ListJewelPacks(m_Server.World);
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

			// The first pack, where the list's cover is touched, shown at its price: the purchase begun on the server, the
			// store answers unpaid.
			GUI_TownB_ShopList list = UnityEngine.Object.FindObjectsOfType<GUI_TownB_ShopList>().Single(l => l.gameObject.activeInHierarchy);
			kgRingScrollView rows = Field<kgRingScrollView>(list, "_scrollView");
			Tap(rows.Camouflage);
			StepUntilAPersonIsAwaited();
			Assert.Equal("￥120", Field<UILabel>(rows.getWidgetOnLastHit().GetComponent<GUI_TownB_ShopItemData>(), "mLabelLowerRight").text);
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
