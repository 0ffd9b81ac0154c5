/*
 * Checks that the preview pause window's two text setters each write their own label: two child
 * labels are wired into the window's fields by name, then both setters run and both labels are
 * read back.
 */
using UnityEngine;
using Xunit;

namespace Battle
{
	// The pause window of the PvP preview (GUI_BattleB_PreviewPauseWindow): its SP charge and power-up texts.
	public class PvpPreviewPauseWindowTests
	{
		[Fact]
		public void EachTextShowsOnItsOwnLabel()
		{
			StandIn.Reset();
			var window = new GameObject("PreviewPauseWindow").AddComponent<GUI_BattleB_PreviewPauseWindow>();
			UILabel spCharge = Wire.Child<UILabel>(window.gameObject, "SPChargeLabel");
			UILabel powerUp = Wire.Child<UILabel>(window.gameObject, "PowerUpLabel");
			Wire.Field(window, "SPChargeLabel", spCharge);
			Wire.Field(window, "powerUpLabel", powerUp);

			window.setSPChargeLabel = "SP +10";
			window.setPowerUpLabel = "ATK +5";
			// Checking both labels together catches a setter that writes the other label or writes
			// neither.
			Assert.Equal(new[] { "SP +10", "ATK +5" }, new[] { spCharge.text, powerUp.text });
		}
	}
}
