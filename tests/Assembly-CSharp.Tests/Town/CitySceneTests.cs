using System;
using Gui;
using SELDANOR;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The town reached by the title's tap: its home shows the server's player; the home's crystal
	/// plant buttons then start the plant's level-up on the server and collect a finished production from it.
	/// </summary>
	public sealed class CitySceneTests : TownTest
	{
		[Fact]
		public void TheHomeShowsTheServersPlayerAndItsPlantButtonsStartThePlantsLevelUpOnTheServer()
		{
			GameServer.PlayerData me = NewPlayer();
			Home home = EnterTown();
			Assert.Equal("4,321", home.homeHeaderUI.mGold.text);

			// The crystal plant button shows its sub-menu; the plant's button there opens the level-up window, whose
			// button starts the level-up.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			Tap(home.homeSubMenu.getButtons(HomeButtonType.plantInfo)[0]);
			StepUntilAPersonIsAwaited();
			FactoryLvInfo info = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>();
			Assert.True(info.gameObject.activeInHierarchy);
			Tap(info.BtLvUp);
			StepUntilAPersonIsAwaited();
			Assert.True(me.LvlUpCompTime.ContainsKey("plant"));
			Assert.True(ShareFactoryDB.Instance.GetPlantData().IsLevelUp);
			Assert.False(info.gameObject.activeInHierarchy);
			Assert.Equal(me.Gold.ToString("#,###0"), home.homeHeaderUI.mGold.text);
		}

		[Fact]
		public void AGuardianFinishedOnTheServerIsCollectedWithTheHomesProductionButton()
		{
			GameServer.PlayerData me = NewPlayer();
			me.Products[2] = new GameServer.ProductData { UCrystalIdx = m_Server.World.NextUCrystalIdx++, CrystalNo = 1, CrystalLvl = 1, CompTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1 };
			Home home = EnterTown();

			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			// the sub-menu's buttons start on the frame after it first shows
			m_Boot.Step(1);
			HomeBtSubWithTimeProc guardian = (HomeBtSubWithTimeProc)home.homeSubMenu.getButtons(HomeButtonType.productGuardian)[0];
			Assert.Equal(HomeBtSubWithTimeProc.State.complete, guardian.state);
			Tap(guardian);
			StepUntilAPersonIsAwaited();
			Assert.Empty(me.Products);
			Assert.Single(me.Guardians);
			Assert.True(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertGatItem.gameObject.activeInHierarchy);
		}
	}
}
