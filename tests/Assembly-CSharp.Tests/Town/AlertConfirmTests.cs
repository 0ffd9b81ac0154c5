/*
 * Builds the town alert window and its yes/no confirm by hand and drives them with the back key.
 * PressBack presses Escape and runs one frame so the key is handled. The user-action switch, a
 * finished tutorial and a TelretiaStayProc object are put in place first, then the window is wired
 * while inactive, initialised and hidden before the first show.
 */
using UnityEngine;
using Xunit;

namespace Town
{
	// The town's yes/no confirm (GUI_TownB_AlertConfirmBasic) in the alert window, and the back key.
	public class AlertConfirmTests
	{
		static void PressBack()
		{
			StandIn.PressKey(KeyCode.Escape);
			StandIn.Frame();
		}

		[Fact]
		public void BackKeyDoesNothingOnAConfirmThatAsksSoAndIsANoOnTheNext()
		{
			StandIn.Reset();
			GUI_UserActionEventSetting.SetUseAction(true);
			ShareTutorial.RemoveInstance();
			ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = true;
			new GameObject("TelretiaStayProc").AddComponent<TelretiaStayProc>();

			var go = new GameObject("AlertWindowEx");
			go.SetActive(false);
			go.AddComponent<UIPanel>();
			go.AddComponent<GUI_TownB_ShowBounding>();
			var window = go.AddComponent<GUI_TownB_AlertWindowEx>();
			Wire.Field(window, "alertMask", Wire.Child<UISprite>(go, "Mask"));
			Wire.Field(window, "btnBack", Wire.Child<UIButton>(go, "Back"));
			Wire.Field(window, "bgSprite", Wire.Child<UISprite>(go, "Background"));
			Wire.Field(window, "titleLabel", Wire.Child<UILabel>(go, "Title"));

			var confirmGo = new GameObject("ConfirmBasic");
			confirmGo.transform.parent = go.transform;
			var confirm = confirmGo.AddComponent<GUI_TownB_AlertConfirmBasic>();
			Wire.Field(confirm, "btnLeft", Wire.Child<UIButton>(confirmGo, "Left"));
			Wire.Field(confirm, "btnRight", Wire.Child<UIButton>(confirmGo, "Right"));
			Wire.Field(confirm, "labelMessage", Wire.Child<UILabel>(confirmGo, "Message"));
			Wire.Field(confirm, "labelLeft", Wire.Child<UILabel>(confirmGo, "LeftLabel"));
			Wire.Field(confirm, "labelRight", Wire.Child<UILabel>(confirmGo, "RightLabel"));
			// The confirm is bound to the window; its show and answers open and close go, which
			// the asserts read through activeSelf.
			confirm.setup(window);

			go.SetActive(true);
			window.init();
			window.hide();

			int oks = 0;
			int ngs = 0;
			// The weapon screen's unequip confirm: the back key must not answer it.
			confirm.IsNoActionAtBack = true;
			confirm.show("装備解除の確認", "装備中の武具をはずしますか？", "はずす", "やめる", () => oks++, () => ngs++);
			PressBack();
			// With IsNoActionAtBack set, back leaves the window open and calls neither answer.
			Assert.True(go.activeSelf);
			Assert.Equal(0, ngs);

			// The no button still works, closing the window and calling the no action once.
			confirm.execNo();
			Assert.False(go.activeSelf);
			Assert.Equal(1, ngs);

			// The flag lasts one dialog: on the next the back key closes it as a "no".
			StandIn.Frames(40);
			confirm.show("削除の確認", "削除しますか？", "削除する", "やめる", () => oks++, () => ngs++);
			PressBack();
			// Back now closes the window and counts as a no; the yes action never ran in either
			// dialog.
			Assert.False(go.activeSelf);
			Assert.Equal(2, ngs);
			Assert.Equal(0, oks);
		}
	}
}
