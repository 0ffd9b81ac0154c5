using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Town
{
	// The town's alert window (GUI_TownB_AlertWindowEx) with its basic alert: every notice and server
	// error of the town screens is shown through it.
	public class AlertWindowTests
	{
		static void SetField(object target, string name, object value)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
				{
					field.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		static T Child<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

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
			var mask = Child<UISprite>(go, "Mask");
			var back = Child<UIButton>(go, "Back");
			var title = Child<UILabel>(go, "Title");
			SetField(window, "alertMask", mask);
			SetField(window, "btnBack", back);
			SetField(window, "bgSprite", Child<UISprite>(go, "Background"));
			SetField(window, "titleLabel", title);

			var basicGo = new GameObject("AlertBasic");
			basicGo.transform.parent = go.transform;
			var ok = Child<UISprite>(basicGo, "Ok").gameObject.AddComponent<UIButton>();
			var body = Child<UILabel>(basicGo, "Body");
			var basic = basicGo.AddComponent<GUI_TownB_AlertBasic>();
			SetField(basic, "_bt", ok);
			SetField(basic, "_body", body);
			basic.setup(window);
			var contents = new GUI_TownB_AlertWindowEx.Contents();
			SetField(contents, "alertBasic", basic);
			SetField(window, "contents", contents);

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
