/*
 * A row of the received-items alert is built by hand: its private sprite and label fields are
 * wired by reflection to children of one object, then a gold item of 300 is set after a clear and
 * its count label must show again as "× 300".
 */
using System;
using System.Reflection;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	// A row of the received items' alert (GUI_TownB_AlertGetItemListItem): what it shows of an item and its count.
	public class GetItemListTests
	{
		[Fact]
		public void ARowClearedAndSetAgainShowsTheCount()
		{
			StandIn.Reset();
			var go = new GameObject("Item");
			var item = go.AddComponent<GUI_TownB_AlertGetItemListItem>();
			// Troops is a nonpublic nested type, so it is made by reflection and given its root
			// sprite before the row holds it.
			object troops = Activator.CreateInstance(typeof(GUI_TownB_AlertGetItemListItem).GetNestedType("Troops", BindingFlags.NonPublic));
			Wire.Field(troops, "root", Wire.Child<UISprite>(go, "Troops"));
			Wire.Field(item, "troops", troops);
			Wire.Field(item, "sprIcon", Wire.Child<UISprite>(go, "Icon"));
			Wire.Field(item, "lbLevel", Wire.Child<UILabel>(go, "Level"));
			Wire.Field(item, "iconRarity", Wire.Child<UISprite>(go, "Rarity"));
			Wire.Field(item, "lbItemName", Wire.Child<UILabel>(go, "Name"));
			UILabel num = Wire.Child<UILabel>(go, "Num");
			Wire.Field(item, "lbNum", num);

			item.setEmpty();
			item.setItemInfo(new ReceivedItemInformation(RECEIVED_ITEM_TYPE.GOLD, 0, 300, 300));
			Assert.True(num.gameObject.activeSelf);
			Assert.Equal("× 300", num.text);
		}
	}
}
