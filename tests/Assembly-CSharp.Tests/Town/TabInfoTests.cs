/*
 * Checks the side filter tabs: setTabText clones the source button once per name into the grid,
 * fills left labels with names and right labels from the counts, sizes the background to the grid
 * and marks the chosen tab. Marker reads a tab's mark, the first child of the cloned button. The
 * object is wired while inactive, and clicks are sent through NGUI's UIEventListener as a touch
 * would be.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Town
{
	// The filter tabs at the side of the town's lists (GUI_TownB_TabInfo).
	public class TabInfoTests
	{
		static GameObject Marker(Transform tab)
		{
			return tab.GetChild(0).gameObject;
		}

		[Fact]
		public void TabsAreBuiltFromTheNamesAndAClickMovesTheMarkAndReportsTheTab()
		{
			StandIn.Reset();
			var source = new GameObject("Tab");
			source.AddComponent<UISprite>();
			source.AddComponent<BoxCollider>();
			var button = source.AddComponent<UIButton>();
			Wire.Child(source, "Mark").AddComponent<UISprite>();
			Wire.Child(source, "LeftAlignLabel").AddComponent<UILabel>();
			Wire.Child(source, "RightAlignLabel").AddComponent<UILabel>();

			var go = new GameObject("TabInfo");
			go.SetActive(false);
			go.AddComponent<UISprite>();
			var grid = NGUITools.AddChild(go, new GameObject("Grid")).AddComponent<UIGrid>();
			grid.cellHeight = 60;
			var tabs = go.AddComponent<GUI_TownB_TabInfo>();
			Wire.Field(tabs, "tabButtonSource", button);
			Wire.Field(tabs, "tabLayoutGrid", grid);
			go.SetActive(true);
			var selected = new List<int>();
			tabs.onSelected += i => selected.Add(i);

			// Only the first tab gets a count; tabs past the end of the counts get an empty right
			// label, and tab 1 starts marked.
			tabs.setTabText(new[] { "全て", "攻撃", "防御" }, new[] { "12" }, 1);
			Assert.Equal(3, grid.transform.childCount);
			Transform second = grid.transform.GetChild(1);
			// Clones are named TabButton plus their zero-based index.
			Assert.Equal("TabButton1", second.name);
			Assert.Equal("攻撃", second.Find("LeftAlignLabel").GetComponent<UILabel>().text);
			Assert.Equal("12", grid.transform.GetChild(0).Find("RightAlignLabel").GetComponent<UILabel>().text);
			Assert.Equal("", second.Find("RightAlignLabel").GetComponent<UILabel>().text);
			// Three cells of 60 less a quarter cell.
			Assert.Equal(165, go.GetComponent<UISprite>().height);
			Assert.False(Marker(grid.transform.GetChild(0)).activeSelf);
			Assert.True(Marker(second).activeSelf);

			GameObject third = grid.transform.GetChild(2).gameObject;
			// The click reports index 2 through onSelected and moves the mark off tab 1.
			UIEventListener.Get(third).onClick(third);
			Assert.Equal(new[] { 2 }, selected);
			Assert.False(Marker(second).activeSelf);
			Assert.True(Marker(third.transform).activeSelf);

			// With a single tab there is nothing to switch to, so its button takes no touch.
			tabs.setTabText(new[] { "全て" });
			// The tab is taken from the last child, so the check holds whatever earlier tabs still
			// sit under the grid.
			Transform only = grid.transform.GetChild(grid.transform.childCount - 1);
			Assert.False(only.GetComponent<Collider>().enabled);
			Assert.True(Marker(only).activeSelf);
		}
	}
}
