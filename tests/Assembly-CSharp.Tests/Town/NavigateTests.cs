using UnityEngine;
using Xunit;

namespace Town
{
	// The title trail over every town content screen (GUI_TownB_Navigate with its GUI_TownB_NaviLabel items).
	public class NavigateTests
	{
		static float X(GUI_TownB_NaviLabel label)
		{
			return label.transform.localPosition.x;
		}

		[Fact]
		public void EachPushedTitleTurnsTheOlderOnesDownAndTheyCloseUpBeyondFiveTitles()
		{
			StandIn.Reset();
			var item = new GameObject("NaviLabel");
			item.SetActive(false);
			var back = Wire.Child<UISprite>(item, "Back");
			back.width = 200;
			var label = item.AddComponent<GUI_TownB_NaviLabel>();
			Wire.Field(label, "mBackSprite", back);
			Wire.Field(label, "mDownBackSprite", Wire.Child<UISprite>(item, "DownBack"));
			Wire.Field(label, "mLabel", Wire.Child<UILabel>(item, "Label"));
			item.SetActive(true);

			var go = new GameObject("Navigate");
			var navigate = go.AddComponent<GUI_TownB_Navigate>();
			Wire.Field(navigate, "mGridViewPanel", new GameObject("Grid"));
			Wire.Field(navigate, "mItemPrefab", item);
			StandIn.Frame();

			navigate.Push("兵士");
			navigate.Push("強化");
			navigate.Push("確認");
			var top = navigate.Peek();
			Assert.Equal(3, navigate.stackLength);
			Assert.Equal("確認", top.label);
			// The two older titles are turned down to 60%: each starts where the one before ends, less 2 px.
			Assert.Equal(236f, X(top), 3);
			Assert.Equal(1f, top.localScale.x);

			navigate.SetTitle("合成");
			Assert.Equal("合成", navigate.Pop().label);
			Assert.Equal("強化", navigate.Peek().label);
			Assert.Equal(1f, navigate.Peek().localScale.x);
			Assert.Equal(118f, X(navigate.Peek()), 3);

			// From the sixth title on, the trail closes up (by 18% of each offset with six) after a frame.
			for (int i = 0; i < 4; i++)
			{
				navigate.Push("画面" + i);
			}
			Assert.Equal(6, navigate.stackLength);
			StandIn.Frame();
			Assert.Equal(118f * 5 * 0.82f, X(navigate.Peek()), 3);

			navigate.Clear();
			Assert.Equal(0, navigate.stackLength);
		}
	}
}
