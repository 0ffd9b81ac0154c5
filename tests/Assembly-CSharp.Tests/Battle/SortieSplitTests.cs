using UnityEngine;
using Xunit;

namespace Battle
{
	// The divider marks on the sortie gauge (GUI_BattleB_SortieSplit): one mark per selected general's
	// sortie cost, as many as fit in the gauge's width.
	public class SortieSplitTests
	{
		[Fact]
		public void MarksArePlacedEveryCostStepAndThoseBeyondTheGaugeAreHidden()
		{
			StandIn.Reset();
			var go = new GameObject("SortieSplit");
			var split = go.AddComponent<GUI_BattleB_SortieSplit>();
			var side = go.AddComponent<UISprite>();
			side.width = 200;
			var transforms = new Transform[4];
			var objects = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				objects[i] = new GameObject("Split" + i);
				transforms[i] = objects[i].transform;
			}
			Wire.Field(split, "m_side", side);
			Wire.Field(split, "m_splitTransforms", transforms);
			Wire.Field(split, "m_splitObjects", objects);

			// A cost of 0.3 of a 200 wide gauge: marks at 60, 120 and 180; a fourth would pass the end.
			split.SetSplit(0.3f);
			Assert.Equal(new[] { true, true, true, false }, new[] { objects[0].activeSelf, objects[1].activeSelf, objects[2].activeSelf, objects[3].activeSelf });
			Assert.Equal(60f, transforms[0].localPosition.x, 3);
			Assert.Equal(180f, transforms[2].localPosition.x, 3);

			// No cost (or one larger than the gauge) draws no mark at all.
			split.SetSplit(0f);
			Assert.False(objects[0].activeSelf);
			split.SetSplit(1.5f);
			Assert.False(objects[0].activeSelf);
		}
	}
}
