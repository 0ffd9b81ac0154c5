/*
 * Builds a hidden object with a gesture component, two banner faces and a banner manager, wires
 * the faces into the manager, shows the object, then checks that updating the banners leaves at
 * least one face shown with an active info.
 */
using UnityEngine;
using Xunit;

namespace Town
{
	// The home's banners (Gui.home.BannerMgr) over ShareHome's list.
	public class HomeBannerTests
	{
		[Fact]
		public void BannersThatHaveStartedAreShown()
		{
			StandIn.Reset();
			ShareHome.RemoveInstance();
			var go = new GameObject("Banners");
			// Components added while the object is inactive wake only on SetActive(true), after
			// the banners field is wired.
			go.SetActive(false);
			go.AddComponent<kgGesture>();
			var banners = new Gui.home.Banner[2];
			for (int i = 0; i < banners.Length; i++)
			{
				GameObject face = Wire.Child(go, "Banner" + i);
				face.AddComponent<UIButton>();
				face.AddComponent<UISprite>();
				banners[i] = face.AddComponent<Gui.home.Banner>();
			}
			var mgr = go.AddComponent<Gui.home.BannerMgr>();
			Wire.Field(mgr, "banners", banners);
			go.SetActive(true);

			// Offline, ShareHome's banners start now and run for years.
			mgr.updateBannerInfos();
			Assert.True(go.activeSelf);
			Assert.Contains(banners, b => b.gameObject.activeSelf && b.Info != null && b.Info.isActive);
		}
	}
}
