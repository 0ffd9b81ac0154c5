using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Gui;
using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The facilities' level-up by taps: the home's crystal plant button, its sub-menu's plant button and the level-up
	/// window, which shows the rank, gold and time the next level needs; the button counts the level-up down and its
	/// speed-up ends it for jewels; too little gold is refused by the server, nothing spent. The troops menu's training
	/// button levels the barracks; a level-up the server ends is shown on the client. The PvP screen's grow button levels
	/// the defense. The plant's material button lists a crystal the server holds and makes it into weapon materials.
	/// </summary>
	public sealed class FacilityTests : TownTest
	{
		private static string TimeLeft(HomeBtSubWithTimeProc button)
		{
			return ((UILabel)typeof(HomeBtSubWithTimeProc).GetField("m_TimeLeftLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button)).text;
		}

		private static string Level(FactoryLvInfo info)
		{
			return ((UILabel)typeof(FactoryLvInfo).GetField("labelLevel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(info)).text;
		}

		/// <summary>Waits for a level-up's end (unix seconds), then runs the town until done holds, ten tries at most.</summary>
		private void StepPastTheEnd(long end, Func<bool> done)
		{
			Thread.Sleep((int)(end * 1000 - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()) + 500);
			for (int i = 0; i < 10 && !done(); i++)
			{
				StepUntilAPersonIsAwaited();
				Thread.Sleep(500);
			}
		}

		private FactoryLvInfo OpenPlantLvInfo(Home home, HomeBtSubWithTimeProc plant)
		{
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			Tap(plant);
			StepUntilAPersonIsAwaited();
			FactoryLvInfo info = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>();
			Assert.True(info.gameObject.activeInHierarchy);
			return info;
		}

		[Fact]
		public void ThePlantIsLevelledCountedDownAndEndedWithJewelsThenTooLittleGoldIsRefused()
		{
			GameServer.PlayerData me = NewPlayer(gold: 800, jewel: 50, rank: 3);
			Home home = EnterTown();
			HomeBtSubWithTimeProc plant = (HomeBtSubWithTimeProc)home.homeSubMenu.getButtons(HomeButtonType.plantInfo)[0];

			// Level 1 to 2 needs rank 1, 500 gold and a minute (the master data's first row).
			FactoryLvInfo info = OpenPlantLvInfo(home, plant);
			Assert.Contains("]1[-]", info.requiredAcademyLvSprite.text);
			Assert.Contains("]500[-]", info.requiredGoldLabel.text);
			Assert.Equal("0:00:01:00", info.requiredTimeLabel.text);
			Tap(info.BtLvUp);
			StepUntilAPersonIsAwaited();
			Assert.Equal(300, me.Gold);
			Assert.Equal("300", home.homeHeaderUI.mGold.text);
			Assert.Equal(HomeBtSubWithTimeProc.State.processing, plant.state);

			// The button counts the minute down.
			string before = TimeLeft(plant);
			Thread.Sleep(1100);
			StepUntilAPersonIsAwaited();
			Assert.NotEqual(before, TimeLeft(plant));

			// Its speed-up asks for the jewel the server takes (a started minute left) and ends the level-up on the server and
			// the client, whose jewels follow.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			Tap(plant.shopBtn);
			StepUntilAPersonIsAwaited();
			GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
			Assert.Equal("×1", Field<UILabel>(confirm, "BuyCountLabel").text);
			Tap((UIButton)typeof(GUI_TownB_AlertConfirmBuy).GetField("YesButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(confirm));
			StepUntilAPersonIsAwaited();
			Assert.Equal(2, me.PlantLvl);
			Assert.Equal(49, me.Jewel);
			Assert.Equal(49, SharePlayerDB.Instance.GetPlayerData().Jewel);
			Assert.False(me.LvlUpCompTime.ContainsKey("plant"));
			Assert.Equal(2, ShareFactoryDB.Instance.GetPlantData().level);
			Assert.Equal(HomeBtSubWithTimeProc.State.none, plant.state);

			// The window shows the new level. Level 2 to 3 needs 1,000 gold: shown in red; the window checks only the rank, so the level-up is sent and
			// the server refuses it (140102), which the window shows with its code, nothing spent.
			info = OpenPlantLvInfo(home, plant);
			Assert.Equal("レベル:2", Level(info));
			Assert.StartsWith("[ff0000]", info.requiredGoldLabel.text);
			Tap(info.BtLvUp);
			StepUntilAPersonIsAwaited();
			GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			Assert.True(alert.gameObject.activeInHierarchy);
			Assert.Contains("140102", ((UILabel)typeof(GUI_TownB_AlertBasic).GetField("_body", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(alert)).text);
			Assert.Equal(300, me.Gold);
			Assert.False(me.LvlUpCompTime.ContainsKey("plant"));
		}

		[Fact]
		public void ACrystalTheServerHoldsIsListedByThePlantAndMadeIntoWeaponMaterialsSkippedWithJewels()
		{
			// A player as the tutorials leave him (the plant at level 2), holding a crystal of the guardian at level 1.
			GameServer.PlayerData me = NewPlayer(jewel: 50);
			m_Server.World.InitGuardian(me);
			me.PlantLvl = 2;
			me.Crystals.Add(new GameServer.ProductData { UCrystalIdx = m_Server.World.NextUCrystalIdx++, CrystalNo = Player.MasterData.Guardian, CrystalLvl = 1 });
			Home home = EnterTown();

			// The plant's material button lists the crystal; its row and the product button start the product on the server.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			m_Boot.Step(1);
			HomeBtSubWithTimeProc material = (HomeBtSubWithTimeProc)home.homeSubMenu.getButtons(HomeButtonType.productWeaponMaterial)[0];
			TapAndWait(material);
			GUI_TownB_ItemSimpleView row = Shown<GUI_TownB_ItemSimpleView>(v => v.userdata is CrystalParameterInformation);
			Assert.Equal(Player.MasterData.Guardian, ((CrystalParameterInformation)row.userdata).DefenseGuardianNo);
			TapAndWait(row);
			GUI_TownB_ProductWeaponMaterial product = Contents.getContents<GUI_TownB_ProductWeaponMaterial>();
			Assert.Equal("2分 ~ 2分", product.mTimer.text);
			TapAndWait(product.productButton);
			Assert.Empty(me.Crystals);
			Assert.Empty(ShareItemDB.Instance.GetCrystalList());
			Assert.Equal(HomeBtSubWithTimeProc.State.processing, material.state);

			// Its speed-up ends it for the jewels of the started minutes left (a second on, so the client's clock, synced to the
			// server's whole seconds, sees under two minutes left as the server does); the finished product's button takes the materials.
			System.Threading.Thread.Sleep(1100);
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			TapAndWait(material.shopBtn);
			TapAndWait(Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy, "YesButton"));
			Assert.Equal(48, me.Jewel);
			Assert.Equal(48, SharePlayerDB.Instance.GetPlayerData().Jewel);
			TapAndWait(material);
			Assert.Empty(me.Products);
			Assert.Equal(1, me.WeaponMaterials[1]);
			Assert.Equal(1, ShareItemDB.Instance.GetWeaponMaterialStoreList().Single(m => m.ItemNo == 1).Amount);
		}

		// The plant's guardian button, a level-2 crystal's row: the product screen shows the time the server takes.
		[Fact]
		public void TheGuardianProductOfALevel2CrystalShowsTheFourMinutesTheServerTakes()
		{
			GameServer.PlayerData me = NewPlayer();
			me.PlantLvl = 2;
			me.Crystals.Add(new GameServer.ProductData { UCrystalIdx = m_Server.World.NextUCrystalIdx++, CrystalNo = Player.MasterData.Guardian, CrystalLvl = 2 });
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(HomeButtonType.productGuardian)[0]);
			TapAndWait(Shown<GUI_TownB_ItemSimpleView>(v => v.userdata is CrystalParameterInformation));
			GUI_TownB_ProductGuardian product = Contents.getContents<GUI_TownB_ProductGuardian>();
			Assert.Equal("4分 ~ 4分", product.mTimer.text);
			TapAndWait(product.productButton);
			Assert.InRange(me.Products[2].CompTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 4 * 60 - 1, 4 * 60);
		}

		// The troops menu's sale: the item list's crystals' tab, a crystal's row and the confirm's yes sell it for its price.
		[Fact]
		public void ACrystalTheServerHoldsIsSoldFromTheSalesItemListForItsPrice()
		{
			// a crystal whose server uIdx is not the client's local id for it
			GameServer.PlayerData me = NewPlayer(gold: 1000);
			me.Crystals.Add(new GameServer.ProductData { UCrystalIdx = 1001, CrystalNo = Player.MasterData.Guardian, CrystalLvl = 1 });
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(HomeButtonType.sell)[0]);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_ItemCashOutButton"));
			GUI_TownB_ItemList items = Contents.getContents<GUI_TownB_ItemList>();
			// the crystals' tab (the second), its crystal's row and the confirm's yes
			TapAndWait(Field<UIGrid>(Contents.mainContentSide.tabInfo, "tabLayoutGrid").transform.GetChild(1));
			TapAndWait(items.ringScrollView.getWigets().Select(w => w.GetComponent<GUI_TownB_ItemSimpleView>()).First(v => v != null && v.gameObject.activeInHierarchy && v.userdata is CrystalParameterInformation));
			Assert.StartsWith(Player.MasterData.CrystalSellGold + "ゴールドで", Field<UILabel>(Field<object>(items, "_confirmSell"), "_messageLabel").text);
			TapAndWait(Field<UIButton>(Field<object>(items, "_confirmSell"), "_yesButton"));
			Assert.Empty(me.Crystals);
			Assert.Equal(1000 + Player.MasterData.CrystalSellGold, me.Gold);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			Assert.Empty(ShareItemDB.Instance.GetCrystalList());
		}

		[Fact]
		public void TheBarracksLevelUpTheServerEndsIsShownAndTheTroopsMenuStartsTheNext()
		{
			// The player logs in with the barracks' level-up a few seconds from its end.
			GameServer.PlayerData me = NewPlayer(gold: 5000, rank: 3);
			long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 8;
			me.LvlUpCompTime["barracks"] = end;
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			HomeBtSubWithTimeProc training = (HomeBtSubWithTimeProc)home.homeSubMenu.getButtons(HomeButtonType.training)[0];
			Assert.Equal(HomeBtSubWithTimeProc.State.processing, training.state);

			// At its end the town asks the server, which answers the new level.
			StepPastTheEnd(end, () => training.state == HomeBtSubWithTimeProc.State.none);
			Assert.Equal(2, me.BarracksLvl);
			Assert.Equal(2, ShareFactoryDB.Instance.GetBarracksData().level);
			Assert.Equal(HomeBtSubWithTimeProc.State.none, training.state);

			// The training button's window shows it and starts the level-up to 3 (1,000 gold, two minutes).
			Tap(training);
			StepUntilAPersonIsAwaited();
			FactoryLvInfo info = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>();
			Assert.Equal("レベル:2", Level(info));
			Assert.Equal("0:00:02:00", info.requiredTimeLabel.text);
			Tap(info.BtLvUp);
			StepUntilAPersonIsAwaited();
			Assert.Equal(4000, me.Gold);
			Assert.True(me.LvlUpCompTime.ContainsKey("barracks"));
			Assert.Equal("4,000", home.homeHeaderUI.mGold.text);
			Assert.Equal(HomeBtSubWithTimeProc.State.processing, training.state);
		}

		[Fact]
		public void AMaintenanceMetAtALevelUpsEndSendsToTheTitleAndTheNextLevelUpsEndIsShownAfterIt()
		{
			// The player logs in with the barracks' level-up a few seconds from its end; the server goes into maintenance.
			GameServer.PlayerData me = NewPlayer(gold: 5000, rank: 3);
			long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 8;
			me.LvlUpCompTime["barracks"] = end;
			Home home = EnterTown();
			m_Server.World.Maintenance = "maintenance";

			// At its end the town asks the server, which answers the maintenance: the game goes back to the title.
			StepPastTheEnd(end, () => UnityEngine.Application.loadedLevelName == "Title");
			Assert.Equal("Title", UnityEngine.Application.loadedLevelName);

			// The maintenance over, with the plant's level-up a few seconds from its end, a tap on the title logs him in to
			// the town; at that end the town asks the server, which answers the new level.
			m_Server.World.Maintenance = null;
			end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 8;
			me.LvlUpCompTime["plant"] = end;
			Gui.Title title = UnityEngine.Object.FindObjectOfType<Gui.Title>();
			for (int i = 0; i < 3 && !title.title.gameObject.activeInHierarchy; i++)
			{
				StepUntilAPersonIsAwaited();
			}
			Tap(title.title);
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", UnityEngine.Application.loadedLevelName);
			home = SingletonBase<Home>.Instance;
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			m_Boot.Step(1);
			HomeBtSubWithTimeProc plant = (HomeBtSubWithTimeProc)home.homeSubMenu.getButtons(HomeButtonType.plantInfo)[0];
			Assert.Equal(HomeBtSubWithTimeProc.State.processing, plant.state);
			StepPastTheEnd(end, () => plant.state == HomeBtSubWithTimeProc.State.none);
			Assert.Equal(2, me.PlantLvl);
			Assert.Equal(2, ShareFactoryDB.Instance.GetPlantData().level);
			Assert.Equal(HomeBtSubWithTimeProc.State.none, plant.state);
		}

		[Fact]
		public void ThePvpScreensGrowButtonLevelsTheDefense()
		{
			GameServer.PlayerData me = NewPlayer(gold: 2000, rank: 3);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			HomeBtSubWithTimeProc grow = (HomeBtSubWithTimeProc)SingletonBase<PvP>.Instance.getButton(HomeButtonType.grow);
			Assert.True(grow.gameObject.activeInHierarchy);

			Tap(grow);
			StepUntilAPersonIsAwaited();
			FactoryLvInfo info = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>();
			Assert.True(info.gameObject.activeInHierarchy);
			Assert.Equal("レベル:1", Level(info));
			Assert.Contains("]500[-]", info.requiredGoldLabel.text);
			Tap(info.BtLvUp);
			StepUntilAPersonIsAwaited();
			Assert.Equal(1500, me.Gold);
			Assert.True(me.LvlUpCompTime.ContainsKey("defense"));
			Assert.Equal("1,500", home.homeHeaderUI.mGold.text);
			Assert.Equal(HomeBtSubWithTimeProc.State.processing, grow.state);
		}

		[Fact]
		public void TheDefenseLevelUpSkippedWithJewelsIsNoLongerPending()
		{
			NewPlayer(gold: 2000, jewel: 50, rank: 3);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			HomeBtSubWithTimeProc grow = (HomeBtSubWithTimeProc)SingletonBase<PvP>.Instance.getButton(HomeButtonType.grow);
			Tap(grow);
			StepUntilAPersonIsAwaited();
			Tap(SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>().BtLvUp);
			StepUntilAPersonIsAwaited();
			Assert.True(SELDANOR.Defense.isLevelUpWait());

			// The grow button's speed-up and the confirm's yes end the level-up on the server.
			Tap(grow.shopBtn);
			StepUntilAPersonIsAwaited();
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy, "YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(2, SELDANOR.Defense.getLevel());
			Assert.False(SELDANOR.Defense.isLevelUpWait());
		}
	}
}
