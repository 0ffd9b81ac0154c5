using UnityEngine;
using Xunit;

namespace Town
{
	// The town's fade (GUI_TownB_Fade) that screens and the title fade through.
	public class FadeTests
	{
		[Fact]
		public void AFadeInOnAnInactiveFadeRunsItsCallback()
		{
			StandIn.Reset();
			var go = new GameObject("Fade");
			go.SetActive(false);
			go.AddComponent<UIPanel>();
			var fade = go.AddComponent<GUI_TownB_Fade>();
			bool done = false;
			fade.fadeIn(0.1f, () => done = true);
			for (int i = 0; i < 30; i++)
			{
				StandIn.Frame();
			}
			Assert.True(done);
		}
	}
}
