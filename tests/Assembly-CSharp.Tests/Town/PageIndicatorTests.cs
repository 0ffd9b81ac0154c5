/*
 * Checks the page dots: setup makes one named dot per page and marks the current one, and setting
 * currentIndex clamps it to 1..length and raises updatePageEvt with the old and new values.
 * mIndicator is seeded by reflection with an empty array of its own element type, so setup starts
 * from no dots.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Town
{
	// The page dots under the town's lists (GUI_TownB_PageIndicator).
	public class PageIndicatorTests
	{
		[Fact]
		public void SetupBuildsOneDotPerPageAndThePageIsClampedIntoRange()
		{
			StandIn.Reset();
			var dot = new GameObject("Dot");
			dot.AddComponent<UIButton>();
			NGUITools.AddChild(dot, new GameObject("Mark")).AddComponent<UISprite>();

			var go = new GameObject("PageIndicator");
			go.AddComponent<UIGrid>();
			var indicator = go.AddComponent<GUI_TownB_PageIndicator>();
			Wire.Field(indicator, "dotPrefab", dot.GetComponent<UIButton>());
			var indicatorField = typeof(GUI_TownB_PageIndicator).GetField("mIndicator", BindingFlags.Instance | BindingFlags.NonPublic);
			indicatorField.SetValue(indicator, Array.CreateInstance(indicatorField.FieldType.GetElementType(), 0));
			var changes = new List<string>();
			indicator.updatePageEvt += (older, newer) => changes.Add(older + ">" + newer);

			indicator.setup(3, 2);
			Assert.Equal(3, indicator.length);
			Assert.Equal(2, indicator.currentIndex);
			Assert.Equal(new[] { "Page01", "Page02", "Page03" }, new[] { go.transform.GetChild(0).name, go.transform.GetChild(1).name, go.transform.GetChild(2).name });
			// Pages count from 1, so current page 2 is child 1.
			Assert.Equal("ToggleMark_02", go.transform.GetChild(1).GetComponentInChildren<UISprite>().spriteName);

			indicator.currentIndex = 5;
			indicator.currentIndex = 3;
			indicator.currentIndex = 0;
			// Setup raises 0>2; 5 clamps to 3; setting 3 again raises nothing; 0 clamps to 1.
			Assert.Equal(new[] { "0>2", "2>3", "3>1" }, changes);
			// The current page's mark is ToggleMark_02 and the others ToggleMark_01, so page 1,
			// child 0, is now the marked one.
			Assert.Equal("ToggleMark_01", go.transform.GetChild(2).GetComponentInChildren<UISprite>().spriteName);
			Assert.Equal("ToggleMark_02", go.transform.GetChild(0).GetComponentInChildren<UISprite>().spriteName);
		}
	}
}
