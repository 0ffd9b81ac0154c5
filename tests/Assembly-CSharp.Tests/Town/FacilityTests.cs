using System;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	public sealed class FacilityTests : TownTest
	{
		[Fact]
		public void Explore()
		{
			GameServer.PlayerData me = NewPlayer(gold: 2000, jewel: 50, rank: 3);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.crystalPlant]);
			Tap(home.homeSubMenu.getButtons(HomeButtonType.plantInfo)[0]);
			StepUntilAPersonIsAwaited();
			FactoryLvInfo info = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<FactoryLvInfo>();
			Console.WriteLine("rank " + info.requiredAcademyLvSprite.text + " gold " + info.requiredGoldLabel.text + " time " + info.requiredTimeLabel.text);
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			foreach (HomeButtonType t in Enum.GetValues(typeof(HomeButtonType)))
			{
				if (home.homeSubMenu.getButtons(t).Length > 0) Console.WriteLine("sub " + t);
			}
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			Console.WriteLine(m_Out.ToString());
		}
	}
}
