using UnityEngine;
using Xunit;

namespace Town
{
	// The town's alert window (GUI_TownB_AlertWindowEx) with its basic alert: every notice and server
	// error of the town screens is shown through it.
	public class AlertWindowTests
	{
		static void Click(Component target)
		{
			UIEventListener.Get(target.gameObject).onClick(target.gameObject);
		}

		[Fact]
		public void ModalAlertIgnoresMaskTapsBackRunsTheInterceptOnceThenClosesAndTheWindowIsReset()
		{
			StandIn.Reset();
			new GameObject("BackObserver").AddComponent<BackObserver>();

			var go = new GameObject("AlertWindowEx");
			go.SetActive(false);
			go.AddComponent<UIPanel>();
			go.AddComponent<GUI_TownB_ShowBounding>();
			var window = go.AddComponent<GUI_TownB_AlertWindowEx>();
			var mask = Wire.Child<UISprite>(go, "Mask");
			var back = Wire.Child<UIButton>(go, "Back");
			var title = Wire.Child<UILabel>(go, "Title");
			Wire.Field(window, "alertMask", mask);
			Wire.Field(window, "btnBack", back);
			Wire.Field(window, "bgSprite", Wire.Child<UISprite>(go, "Background"));
			Wire.Field(window, "titleLabel", title);

			var basicGo = new GameObject("AlertBasic");
			basicGo.transform.parent = go.transform;
			var ok = Wire.Child<UISprite>(basicGo, "Ok").gameObject.AddComponent<UIButton>();
			var body = Wire.Child<UILabel>(basicGo, "Body");
			var basic = basicGo.AddComponent<GUI_TownB_AlertBasic>();
			Wire.Field(basic, "_bt", ok);
			Wire.Field(basic, "_body", body);
			basic.setup(window);
			var contents = new GUI_TownB_AlertWindowEx.Contents();
			Wire.Field(contents, "alertBasic", basic);
			Wire.Field(window, "contents", contents);

			go.SetActive(true);
			window.init();
			window.hide();
			Assert.Same(basic, window.realContents.alertBasicC);

			int oks = 0;
			int intercepted = 0;
			basic.show("通信エラー", "再度お試し下さい。", () => oks++);
			Assert.True(go.activeSelf);
			Assert.Equal("通信エラー", title.text);
			Assert.Equal("再度お試し下さい。", body.text);

			// With input disabled a tap on the mask behind the alert does nothing.
			window.enableInput = false;
			Click(mask);
			Assert.True(go.activeSelf);

			// The first close attempt runs the intercept instead of closing; the second closes.
			window.willShowAlert = () => intercepted++;
			Click(back);
			Assert.True(go.activeSelf);
			Assert.Equal(1, intercepted);
			Assert.Equal(0, oks);

			Click(back);
			Assert.False(go.activeSelf);
			Assert.Equal(1, intercepted);
			Assert.Equal(1, oks);
			// Closing resets the window for the next alert: input and the back button come back.
			Assert.True(window.enableInput);
			Assert.True(window.isActiveBackButton);

			// The next alert closes with its own OK button and hands its callback on once.
			basic.show("お知らせ", "本文", () => oks += 10);
			StandIn.Frame();
			window.isActiveBackButton = false;
			Click(ok);
			Assert.False(go.activeSelf);
			Assert.Equal(11, oks);
			Assert.True(window.isActiveBackButton);
		}
	}
}
