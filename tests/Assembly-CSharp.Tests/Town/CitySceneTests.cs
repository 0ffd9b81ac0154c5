using System;
using System.Collections;
using Gui;
using SELDANOR;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The town as the program runs it (Player.Boot against the game-server stand-in): a player past the tutorial logs
	/// in at the title and the game changes scene to the town, whose home shows the server's player; the home's crystal
	/// plant buttons then start the plant's level-up on the server and collect a finished production from it.
	/// </summary>
	public sealed class CitySceneTests : BootTest
	{
		/// <summary>A player past the tutorial as the server holds him; his device keeps his UUID.</summary>
		private GameServer.PlayerData NewPlayer()
		{
			string uuid = Guid.NewGuid().ToString();
			m_Server.World.Uuids.Add(uuid);
			var me = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, Uuid = uuid, UserName = "Aldric", GachaTroopsNo = Player.MasterData.FirstTroop, IsMakeUserInit = 1, Gold = 4321, Rank = 2 };
			m_Server.World.PlayersByUuid[uuid] = me;
			m_Server.World.PlayersById[me.PublicUserId] = me;
			Save.setUUID(uuid);
			return me;
		}

		/// <summary>Boots to the title, logs in and changes scene to the town as the title does for a device that holds
		/// its account (GameTitle.UserLogin, ContinueGameStart); the town comes up with no error. Its home.</summary>
		private Home EnterTown()
		{
			m_Boot.Load();
			StepUntilAPersonIsAwaited();
			TelretiaStayProc stay = SingletonMonoBehaviour<TelretiaStayProc>.Instance;
			stay.SetOnlineMode();
			User.Login(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
			m_Boot.Step(Player.Boot.DefaultFrames, User.isDone);
			Assert.False(User.isError());
			stay.StartCoroutine(ContinueGameStart(stay));
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", Application.loadedLevelName);
			Assert.True(GameObject.Find("CityMain").GetComponent<CityMain>().isInitialized);
			return SingletonBase<Home>.Instance;
		}

		private static IEnumerator ContinueGameStart(TelretiaStayProc stay)
		{
			yield return stay.StartCoroutine(stay.LoadGameDataAsset());
			Root.Instance.destroyPrefab<Gui.Title>();
			stay.ChangeScene(TelretiaStayProc.SceneType.City);
		}

		/// <summary>A tap on the object, as NGUI's camera sends it.</summary>
		private static void Tap(Component button)
		{
			Assert.True(button.gameObject.activeInHierarchy);
			UIEventListener.Get(button.gameObject).onClick(button.gameObject);
		}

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
