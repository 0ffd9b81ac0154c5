using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>The option and profile screens' jobs by taps (the home's other menu) for a player in the town: what the
	/// options keep on the device and what the profile keeps on the server.</summary>
	public sealed class OptionJobTests : TownTest
	{
		private static UIButton OnOff(GUI_TownB_Option option, string field, bool on)
		{
			return Field<UIButton>(Field<object>(option, field), on ? "m_onButton" : "m_offButton");
		}

		private T Open<T>(Home home, HomeButtonType button) where T : GUI_TownB_Contents
		{
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.other]);
			StepUntilAPersonIsAwaited();
			Tap(home.homeOtherMenu.getButton(button));
			StepUntilAPersonIsAwaited();
			T screen = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<T>();
			Assert.True(screen.gameObject.activeInHierarchy, m_Out.ToString());
			return screen;
		}

		private void Back()
		{
			Tap(SingletonBase<GUI_TownB_MainContentController>.Instance.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			StepUntilAPersonIsAwaited();
		}

		/// <summary>The profile screen's name typed and the screen left, which saves it.</summary>
		private void SaveName(Home home, string name)
		{
			GUI_TownB_KingdomInfo profile = Open<GUI_TownB_KingdomInfo>(home, HomeButtonType.castleInfo);
			Field<UIInput>(profile, "input_playerName").value = name;
			Back();
		}

		[Fact]
		public void VolumesAndSwitchesAreKeptThroughARestartAndTheNameIsSavedOnTheServerKeepingTheLobiSwitch()
		{
			GameServer.PlayerData me = NewPlayer();
			Home home = EnterTown();
			GUI_TownB_Option option = Open<GUI_TownB_Option>(home, HomeButtonType.option);
			kgSlider bgm = Field<kgSlider>(option, "m_bgmVolSlider");
			kgSlider se = Field<kgSlider>(option, "m_seVolSlider");
			float bgmBefore = bgm.value, seBefore = se.value;
			Tap(Field<UIButton>(bgm, "decBtn"));
			Tap(Field<UIButton>(se, "decBtn"));
			Tap(Field<UIButton>(se, "decBtn"));
			Tap(OnOff(option, "m_battleStagingOnOffButton", false));
			Tap(OnOff(option, "m_pushNotificationOnOffButton", false));
			Tap(OnOff(option, "m_lobiNameDisclosureOnOffButton", false));
			StepUntilAPersonIsAwaited();
			Assert.Equal(1, me.IsNgRecUserName);
			float bgmSet = bgm.value, seSet = se.value;
			Assert.True(bgmSet < bgmBefore && seSet < seBefore);
			Back();

			// The name saved through the profile screen; the Lobi switch kept on the server and the device.
			SaveName(home, "Brand");
			Assert.Equal("Brand", me.UserName);
			Assert.Equal(1, me.IsNgRecUserName);
			Assert.False(OptionData.IsLobiPlayerNameShow());

			// An empty name: the profile screen puts its default name in its place.
			SaveName(home, "");
			Assert.Equal("ムゲンナイツ", me.UserName);

			// A restart on the same device: the option screen shows what was set.
			StandIn.Reset();
			TelretiaStayProc.needSceneInit = false;
			Player.Boot again = new Player.Boot(m_Out);
			again.Load();
			Gui.Title title = null;
			for (int i = 0; i < 4 && (title == null || !title.title.gameObject.activeInHierarchy); i++)
			{
				Assert.StartsWith("the game waits for a person", again.Step(Player.Boot.DefaultFrames));
				title = SingletonMonoBehaviour<Gui.Title>.instance;
			}
			Tap(title.title);
			Assert.StartsWith("the game waits for a person", again.Step(Player.Boot.DefaultFrames));
			Assert.True(again.FirstError == null, m_Out.ToString());
			home = SingletonBase<Home>.Instance;
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.other]);
			again.Step(Player.Boot.DefaultFrames);
			Tap(home.homeOtherMenu.getButton(HomeButtonType.option));
			again.Step(Player.Boot.DefaultFrames);
			Assert.True(again.FirstError == null, m_Out.ToString());
			option = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Option>();
			Assert.Equal(bgmSet, Field<kgSlider>(option, "m_bgmVolSlider").value);
			Assert.Equal(seSet, Field<kgSlider>(option, "m_seVolSlider").value);
			Assert.False(Field<GUI_TownB_Option.OnOffButton>(option, "m_battleStagingOnOffButton").state);
			Assert.False(Field<GUI_TownB_Option.OnOffButton>(option, "m_pushNotificationOnOffButton").state);
		}
	}
}
