using System.Reflection;
using Gui;
using Share;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The helper picked in the town goes with the sortie: the world map's quest and stage taps open the helper select,
	/// a row's select opens the sortie confirm, whose start (CityMain) hands the helper picked there to GameDataHolder,
	/// and the battle start sends that one to the server.
	/// </summary>
	public sealed class HelperSortieTests : Town.TownTest
	{
		[Fact]
		public void TheBattleStartSendsTheHelperPickedNotTheFirst()
		{
			GameServer.PlayerData me = NewPlayer();
			AddHelper(me, "Helper0");
			AddHelper(me, "Helper1");
			Home home = EnterTown();

			// the home's quest button, the first quest on the world map, its first stage: the helper select lists both
			TapToTheFirstStage(home);
			GUI_TownB_HelperInfo second = Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 1);
			GUI_TownB_HelperInfo first = Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 0);

			// The second row's select opens the sortie confirm; its start plays the stage's story, whose skip goes on to the battle.
			Tap((UISprite)typeof(GUI_TownB_HelperInfo).GetField("m_SelectButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(second));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_SortieConfirm>(c => true).buttonSortie);
			StepUntilAPersonIsAwaited();
			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Tap((UIButton)typeof(GUI_Novel_Properties).GetField("skipButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(novel));
			m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);

			Assert.NotNull(me.Battle);
			Assert.Equal(second.userData.HelperIndex, me.Battle.HelperPublicUserId);
			Assert.NotEqual(first.userData.HelperIndex, me.Battle.HelperPublicUserId);
		}

		[Fact]
		public void AHelpersSlotShowsTheHelpersLevel()
		{
			NewPlayer();
			EnterTown();
			var slot = new UnityEngine.GameObject("TroopsExpSlot").AddComponent<GUI_BattleB_TroopsExpSlot>();
			foreach (string name in new[] { "m_troopsIconSprite", "m_troopsStarSprite", "m_troopsAttackTypeSprite", "m_troopsElementTypeSprite" })
			{
				Wire.Field(slot, name, Wire.Child<UISprite>(slot.gameObject, name));
			}
			UILabel level = Wire.Child<UILabel>(slot.gameObject, "Level");
			Wire.Field(slot, "m_troopsLevelLabel", level);

			// a slot that was given no troop's result
			slot.m_helperTroops = new HelperTroopsData(0, 0, Player.MasterData.FirstTroop, 7, 1, 0, 0, true, "Helper0", 3, 0, System.DateTime.Now);
			Assert.Equal("レベル:7", level.text);
		}

		[Fact]
		public void AStageShortOfStaminaIsRefilledForTheServersPriceAndGoesOnToTheHelperSelect()
		{
			// No stamina: the stage's tap shows the refill window, whose yes pays jewels for a full gauge.
			GameServer.PlayerData me = NewPlayer(jewel: 100);
			me.Stamina = 0;
			AddHelper(me, "Helper0");
			TapToTheFirstStage(EnterTown());
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy, "YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(new[] { m_Server.World.StaminaMax, 100 - m_Server.World.StaminaProducts[0].Jewel }, new[] { me.Stamina, me.Jewel });
			Assert.Equal(new[] { me.Stamina, me.Jewel }, new[] { SharePlayerDB.Instance.GetPlayerData().Stamina, SharePlayerDB.Instance.GetPlayerData().Jewel });
			Assert.NotNull(Shown<GUI_TownB_HelperInfo>(h => true));
		}
	}
}
