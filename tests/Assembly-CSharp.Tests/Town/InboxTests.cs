using System;
using System.Collections.Generic;
using System.Linq;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>The inbox reached by taps (the town start's message popup, the home's inbox button) for a player in the town, its messages as the server
	/// holds them.</summary>
	public sealed class InboxTests : TownTest
	{
		private GameServer.PlayerData m_Me;

		private GameServer.MessageData Message(string title, int count, int type = GameServer.World.AppendGold)
		{
			var m = new GameServer.MessageData
			{
				MessageNo = m_Server.World.NextMessageNo++, Title = title, TextBody = title, ReceiveDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60,
				MessageType = count > 0 ? 1 : 0, AppendDataType = count > 0 ? type : 0, AppendDataCnt = count
			};
			m_Me.Messages.Add(m);
			return m;
		}

		/// <summary>The message titled so, as the inbox shows it.</summary>
		private static MessageData Shown(GUI_TownB_Inbox inbox, string title)
		{
			return Field<List<MessageData>>(inbox, "messageList").FirstOrDefault(m => m.Title == title);
		}

		/// <summary>The list's row showing the message titled so.</summary>
		private static UIWidget Row(GUI_TownB_Inbox inbox, string title)
		{
			return Field<kgRingScrollView>(inbox, "ringScroll").getWidgetByItemIndex(Field<List<MessageData>>(inbox, "messageList").FindIndex(m => m.Title == title));
		}

		[Fact]
		public void MessagesReadTakenAllTakenAndDeletedByTapsAsTheServerHoldsThem()
		{
			// five jewels short of the most a player may hold (ShareShop.MAX_JEWEL)
			m_Me = NewPlayer(jewel: ShareShop.MAX_JEWEL - 5);
			GameServer.MessageData one = Message("One", 100);
			GameServer.MessageData two = Message("Two", 300);
			GameServer.MessageData note = Message("Note", 0);
			GameServer.MessageData gem = Message("Gem", 10, GameServer.World.AppendJewel);
			// the program's first town start (the start's notices show once a run)
			TelretiaOnlineProc.forceShowMessageThisVersion = false;
			Home home = EnterTown();
			UIButton inboxButton = home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.inbox];
			GUI_TownB_AlertWindowEx.Contents alerts = GUI_TownB_AlertWindowEx.Instance.realContents;

			// After the town's notice, the town start tells of the four new messages the server holds; its tap opens the inbox.
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_FullHtmlWindow>.Instance, "m_closeButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal("4件のメッセージを受信しました。", Field<UILabel>(alerts.alertBasicC, "_body").text);
			Tap(alerts.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();
			GUI_TownB_Inbox inbox = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Inbox>();
			Assert.True(inbox.gameObject.activeInHierarchy, m_Out.ToString());
			GUI_TownB_MsgBody body = Field<GUI_TownB_MsgBody>(inbox, "messageBody");
			UIButton action = Field<UIButton>(body, "actionBtn");
			// With messages listed the empty list's picture stays hidden.
			Assert.False(Field<UISprite>(inbox, "noneSprite").gameObject.activeSelf);

			// The text-only message read: the server hears of it when the inbox closes.
			Tap(Row(inbox, "Note"));
			StepUntilAPersonIsAwaited();
			Assert.True(Shown(inbox, "Note").IsOpen);
			Tap(Field<UIButton>(body, "closeBtn"));
			StepUntilAPersonIsAwaited();
			Tap(SingletonBase<GUI_TownB_MainContentController>.Instance.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			StepUntilAPersonIsAwaited();
			Assert.Equal(1, note.IsRead);
			Tap(inboxButton);
			StepUntilAPersonIsAwaited();
			Assert.True(Shown(inbox, "Note").IsOpen);

			// One present taken: the client's gold follows the server's.
			Tap(Row(inbox, "One"));
			StepUntilAPersonIsAwaited();
			// The take button's caption keeps a readable size.
			Assert.NotEqual(0, action.GetComponentInChildren<UILabel>().fontSize);
			Tap(action);
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertGatItem.okBtn);
			StepUntilAPersonIsAwaited();
			Assert.True(one.Received);
			Assert.Equal(4321 + 100, m_Me.Gold);
			Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			Assert.Equal(MESSAGE_DATA_TYPE.GOT_ATTACHMENT, Shown(inbox, "One").Type);
			Tap(Field<UIButton>(body, "closeBtn"));
			StepUntilAPersonIsAwaited();

			// Take all: the gold left; the jewels would pass the most and stay.
			Tap(Field<UIButton>(inbox, "getAllItemBtn"));
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertGatItem.okBtn);
			StepUntilAPersonIsAwaited();
			Assert.Equal("最大所持数に達しているため\n受け取れないプレゼントがありました。", Field<UILabel>(alerts.alertBasicC, "_body").text);
			Tap(alerts.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();
			Assert.False(gem.Received);
			Assert.Equal(ShareShop.MAX_JEWEL - 5, m_Me.Jewel);
			Assert.True(two.Received);
			Assert.Equal(4321 + 400, m_Me.Gold);
			Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			Assert.Equal(MESSAGE_DATA_TYPE.GOT_ATTACHMENT, Shown(inbox, "Two").Type);

			// The taken one deleted from its body.
			Tap(Row(inbox, "Two"));
			StepUntilAPersonIsAwaited();
			Tap(action);
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			Assert.DoesNotContain(two, m_Me.Messages);
			Assert.Null(Shown(inbox, "Two"));

			// The read ones deleted together.
			Tap(Field<UIButton>(inbox, "deleteMessageBtn"));
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			Assert.Equal(new[] { gem }, m_Me.Messages);
			Assert.Equal(new[] { "Gem" }, Field<List<MessageData>>(inbox, "messageList").Select(m => m.Title));
			Assert.DoesNotContain(note, m_Me.Messages);
		}

		[Fact]
		public void ABackTappedWhileTheInboxFadesInClosesIt()
		{
			m_Me = NewPlayer();
			TelretiaOnlineProc.forceShowMessageThisVersion = false;
			Home home = EnterTown();
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_FullHtmlWindow>.Instance, "m_closeButton"));
			StepUntilAPersonIsAwaited();
			GUI_TownB_Inbox inbox = Contents.getContents<GUI_TownB_Inbox>();
			GUI_TownB_Fade fade = Contents.fade;

			// The inbox opened, and its back tapped once it shows through the fade clearing off it.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.inbox]);
			for (int i = 0; i < 120 && !(inbox.gameObject.activeInHierarchy && fade.gameObject.activeSelf && fade.panel.alpha < 1f); i++)
			{
				StandIn.Frame();
			}
			Assert.True(fade.busy && fade.panel.alpha < 1f);
			Tap(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			StepUntilAPersonIsAwaited();
			Assert.False(inbox.gameObject.activeInHierarchy);
			Assert.False(fade.gameObject.activeSelf);
		}

		[Fact]
		public void TheInboxOpensAfterAnOpenMadeWithoutPreload()
		{
			m_Me = NewPlayer();
			TelretiaOnlineProc.forceShowMessageThisVersion = false;
			Home home = EnterTown();
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_FullHtmlWindow>.Instance, "m_closeButton"));
			StepUntilAPersonIsAwaited();
			UIButton inboxButton = home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.inbox];

			Contents.preloadFlag = false;
			TapAndWait(inboxButton);
			Contents.preloadFlag = true;
			TapAndWait(inboxButton);
			Assert.True(Contents.getContents<GUI_TownB_Inbox>().gameObject.activeInHierarchy);
		}
	}
}
