/*
 * Tests the town's debug menu, built by hand under the home's header with one toggle row for each
 * command, checking that an action command locks the home buttons only until its call is done.
 */
using System;
using Gui;
using Gui.home;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>The town's debug menu (Gui.home.DebugMenu) under the home's header, as HomeSampleScript puts it there.</summary>
	public sealed class DebugMenuTests : TownTest
	{
		[Fact]
		public void AnActionCommandLocksTheHomeButtonsOnlyForItsMoment()
		{
			NewPlayer();
			Home home = EnterTown();
			GameObject go = Wire.Child(home.homeHeaderUI.gameObject, "DebugMenu");
			// Kept inactive while its fields are wired, so the menu's Awake and OnEnable only run
			// once it is activated below.
			go.SetActive(false);
			DebugMenu menu = go.AddComponent<DebugMenu>();
			Wire.Field(menu, "closeButton", Wire.Child<UISprite>(go, "Close"));
			Wire.Field(menu, "enterButton", Wire.Child<UIButton>(go, "Enter"));
			var commands = new System.Collections.Generic.List<DebugCommand>();
			foreach (DebugMenu.Command c in Enum.GetValues(typeof(DebugMenu.Command)))
			{
				GameObject row = Wire.Child(go, c.ToString());
				row.AddComponent<UIToggle>();
				DebugCommand command = row.AddComponent<DebugCommand>();
				Wire.Field(command, "mCommand", c);
				Wire.Field(command, "mType", DebugMenu.CommandAttribute.GetAttr(c).command);
				commands.Add(command);
			}
			Wire.Field(menu, "commands", commands.ToArray());
			go.SetActive(true);
			StepUntilAPersonIsAwaited();

			Tap(commands.Find(c => c.command == DebugMenu.Command.setVsMedalStoreOne));
			// The lock is already on right after the tap, before any frame has been stepped.
			Assert.True(Root.Instance.homeUI.isLockHomeButtons);
			StepUntilAPersonIsAwaited();
			Assert.False(Root.Instance.homeUI.isLockHomeButtons);
		}
	}
}
