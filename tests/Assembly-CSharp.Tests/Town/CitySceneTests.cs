using System;
using Gui;
using SELDANOR;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The town reached by the title's tap: its home shows the server's player, and his stamina before and after a
	/// sortie; the home's crystal plant buttons then start the plant's level-up on the server and collect a finished
	/// production from it.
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
		public void TheHomeShowsTheServersStaminaBeforeAndAfterASortie()
		{
			GameServer.PlayerData me = NewPlayer();
			me.Stamina = 8;
			AddHelper(me, "Helper");
			Home home = EnterTown();
			Assert.Contains("]8[-]/", home.homeHeaderUI.labelCastleState.text);

			// The world map's stage row shows the stamina the sortie takes; the helper's select, the sortie and the story's
			// skip start the battle: the server takes that stamina, and the home shows what it holds.
			TapToTheFirstStage(home);
			GUI_TownB_StageButton stage = Array.Find(UnityEngine.Object.FindObjectsOfType<GUI_TownB_StageButton>(), b => b.stageIndex == 0);
			Assert.Equal("[3c2b07]" + m_Server.World.StageStamina + "[-]", Field<UILabel>(stage, "takePowerLabel").text);
			TapAndWait(Field<UISprite>(Shown<GUI_TownB_HelperInfo>(h => true), "m_SelectButton"));
			TapAndWait(Shown<GUI_TownB_SortieConfirm>(c => true).buttonSortie);
			Tap(Field<UIButton>(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "skipButton"));
			m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);
			Assert.Equal(8 - m_Server.World.StageStamina, me.Stamina);
			Assert.Contains("]" + me.Stamina + "[-]/", home.homeHeaderUI.labelCastleState.text);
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
