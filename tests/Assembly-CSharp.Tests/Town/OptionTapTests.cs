using System.Reflection;
using Gui;
using Xunit;

namespace Town
{
	/// <summary>The option screen reached by taps (the home's other menu, its option button) for a player in the town.</summary>
	public sealed class OptionTapTests : TownTest
	{
		private static UIButton OffButton(GUI_TownB_Option option, string field)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			object onOff = typeof(GUI_TownB_Option).GetField(field, flags).GetValue(option);
			return (UIButton)onOff.GetType().GetField("m_offButton", flags).GetValue(onOff);
		}

		[Fact]
		public void TheOptionButtonsSwitchesAreSavedAndTheLobiNameOneReachesTheServer()
		{
			GameServer.PlayerData me = NewPlayer();
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.other]);
			StepUntilAPersonIsAwaited();
			Tap(home.homeOtherMenu.getButton(HomeButtonType.option));
			StepUntilAPersonIsAwaited();
			GUI_TownB_Option option = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Option>();
			Assert.True(option.gameObject.activeInHierarchy, m_Out.ToString());

			Tap(OffButton(option, "m_battleStagingOnOffButton"));
			Assert.False(OptionData.GetBattleStaging(OptionData.STAGING_TYPE.START));

			Tap(OffButton(option, "m_lobiNameDisclosureOnOffButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(1, me.IsNgRecUserName);
			Assert.False(OptionData.IsLobiPlayerNameShow());
		}
	}
}
