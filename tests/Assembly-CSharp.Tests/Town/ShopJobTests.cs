using System;
using System.Reflection;
using Gui;
using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The shop's jobs by taps in the town: the home's bonus NPC, shown for a bonus the server holds for the player, is
	/// taken with its button; its gold reaches the server's player, the client's and the home's header.
	/// </summary>
	public sealed class ShopJobTests : TownTest
	{
		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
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
