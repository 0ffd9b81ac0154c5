using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The terms and credits panel (GUI_TownB_AgreementCredit) in the town: no screen opens it, so the test puts it up
	/// itself, its web view over a widget; it shares the side's tabs with the town's lists.
	/// </summary>
	public sealed class AgreementCreditTests : TownTest
	{
		[Fact]
		public void TheClosedPanelOpensNoPageWhenTheSalesItemListsTabIsTapped()
		{
			NewPlayer();
			Gui.Home home = EnterTown();
			GameObject panel = new GameObject("AgreementCredit");
			panel.SetActive(false);
			UIWidget area = Wire.Child<UIWidget>(panel, "Area");
			area.width = Screen.height / 2;
			area.height = Screen.height / 2;
			kgHtmlView html = area.gameObject.AddComponent<kgHtmlView>();
			Wire.Field(html, "ࡀ", area);
			GUI_TownB_AgreementCredit credit = panel.AddComponent<GUI_TownB_AgreementCredit>();
			Wire.Field(credit, "htmlView", html);
			Wire.Field(credit, "agreement", "http://127.0.0.1/agreement.html");
			Wire.Field(credit, "credit", "http://127.0.0.1/credit.html");

			// Shown, it opens the terms' page; closed, the page closes.
			panel.SetActive(true);
			m_Boot.Step(1);
			Assert.Equal("http://127.0.0.1/agreement.html", html.HtmlView.url);
			panel.SetActive(false);
			Assert.False(html.HtmlView.isOpen);

			// The troops menu's sale: the item list's second tab switches the list and opens no page.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(HomeButtonType.sell)[0]);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_ItemCashOutButton"));
			TapAndWait(Field<UIGrid>(Contents.mainContentSide.tabInfo, "tabLayoutGrid").transform.GetChild(1));
			Assert.Equal(1, Field<int>(Contents.getContents<GUI_TownB_ItemList>(), "_selectedTabIndex"));
			Assert.False(html.HtmlView.isOpen);
		}
	}
}
