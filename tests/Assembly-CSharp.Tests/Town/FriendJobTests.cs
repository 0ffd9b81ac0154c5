using System;
using System.Linq;
using System.Reflection;
using Gui;
using SELDANOR;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>The friend screen's jobs by taps (the home's other menu, its friend button) for a player in the town with
	/// other players in the server's world.</summary>
	public sealed class FriendJobTests : TownTest
	{
		private GameServer.PlayerData Other(string name, int troopsNo)
		{
			GameServer.PlayerData p = NewPlayer();
			p.UserName = name;
			AddTroops(p, troopsNo);
			return p;
		}

		/// <summary>The player's friend screen, opened by taps from the town: the home's other menu and its friend button.</summary>
		private GUI_TownB_Friend OpenFriend(GameServer.PlayerData me)
		{
			Save.setUUID(me.Uuid);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.other]);
			StepUntilAPersonIsAwaited();
			Tap(home.homeOtherMenu.getButton(HomeButtonType.friend));
			StepUntilAPersonIsAwaited();
			return SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Friend>();
		}

		/// <summary>The names of the rows the list shows.</summary>
		private static string[] Rows(GUI_TownB_Friend friend)
		{
			return friend.GetComponentsInChildren<GUI_TownB_FriendInfoView>(false).Select(v => v.DataFriend.Name).OrderBy(n => n).ToArray();
		}

		private static GUI_TownB_FriendInfoView Row(GUI_TownB_Friend friend, string name)
		{
			return friend.GetComponentsInChildren<GUI_TownB_FriendInfoView>(false).First(v => v.DataFriend.Name == name);
		}

		/// <summary>The friend alert's accept button, tapped, and the frames run.</summary>
		private void Accept()
		{
			Tap(Field<Component>(GUI_TownB_AlertWindowEx.Instance.realContents.alertFriendEdit, "m_acceptButton"));
			StepUntilAPersonIsAwaited();
		}

		/// <summary>The basic alert's text, closed by its button.</summary>
		private string AlertText()
		{
			GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
			string text = Field<UILabel>(alert, "_body").text;
			Tap(alert.OkButton);
			StepUntilAPersonIsAwaited();
			return text;
		}

		[Fact]
		public void RequestsAcceptedAndRejectedAFriendDeletedAndAnIdSearchedAndAppliedTo()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.PlayerData bea = Other("Bea", Player.MasterData.FirstTroop);
			GameServer.PlayerData cid = Other("Cid", Player.MasterData.FirstTroop + 1);
			GameServer.PlayerData dan = Other("Dan", Player.MasterData.FirstTroop + 2);
			GameServer.PlayerData eve = Other("Eve", Player.MasterData.FirstTroop + 3);
			GameServer.PlayerData gus = Other("Gus", Player.MasterData.FirstTroop);
			// as many friends as Gus's rank holds (the client's master data: 10 and 5 a rank)
			gus.Friends.UnionWith(Enumerable.Range(1, 10 + 5 * gus.Rank));
			me.Friends.Add(bea.PublicUserId);
			bea.Friends.Add(me.PublicUserId);
			foreach (GameServer.PlayerData p in new[] { cid, dan, gus })
			{
				me.Requests[p.PublicUserId] = true;
				p.Applying.Add(me.PublicUserId);
			}
			GUI_TownB_Friend friend = OpenFriend(me);
			Assert.Equal(new[] { "Cid", "Dan", "Gus" }, Rows(friend));

			// Gus's request stays: his friends are full.
			Tap(Field<UIButton>(Row(friend, "Gus"), "btApprovalCommand"));
			StepUntilAPersonIsAwaited();
			Accept();
			Assert.Equal("相手のフレンド人数が上限に達しているため\nフレンド登録できませんでした。", AlertText());
			Assert.DoesNotContain(gus.PublicUserId, me.Friends);

			// Cid's request accepted, Dan's rejected.
			Tap(Field<UIButton>(Row(friend, "Cid"), "btApprovalCommand"));
			StepUntilAPersonIsAwaited();
			Accept();
			Assert.Contains(cid.PublicUserId, me.Friends);
			Assert.Contains(me.PublicUserId, cid.Friends);
			Assert.Equal(new[] { "Dan", "Gus" }, Rows(friend));
			Tap(Field<UIButton>(Row(friend, "Dan"), "btRejectCommand"));
			StepUntilAPersonIsAwaited();
			Accept();
			Assert.False(me.Requests.ContainsKey(dan.PublicUserId));
			Assert.DoesNotContain(me.PublicUserId, dan.Friends);
			Assert.Equal(new[] { "Gus" }, Rows(friend));

			// The friend list: the player's status set on the server; Bea deleted.
			object tabs = Field<object>(friend, "_leftMenuButtons");
			Tap(Field<object>(tabs, "_view").GetType().GetProperty("button").GetValue(Field<object>(tabs, "_view")) as Component);
			StepUntilAPersonIsAwaited();
			Assert.Equal(1, me.FriendStatus);
			Assert.Equal(new[] { "Bea", "Cid" }, Rows(friend));
			Tap(Field<UIButton>(Row(friend, "Bea"), "btRejectCommand"));
			StepUntilAPersonIsAwaited();
			Accept();
			Assert.DoesNotContain(bea.PublicUserId, me.Friends);
			Assert.DoesNotContain(me.PublicUserId, bea.Friends);
			Assert.Equal(new[] { "Cid" }, Rows(friend));

			// The search: an empty field, an unknown id, then Eve's id applied to.
			Tap(Field<object>(tabs, "_search").GetType().GetProperty("button").GetValue(Field<object>(tabs, "_search")) as Component);
			StepUntilAPersonIsAwaited();
			Component search = friend.transform.Find("SearchButton");
			UIInput id = Field<UIInput>(friend, "_searchFriendIDBox");
			Tap(search);
			StepUntilAPersonIsAwaited();
			Assert.Equal("ユーザーIDが入力されていません。\nユーザーIDを入力してください。", AlertText());
			id.value = "999,999,999";
			Tap(search);
			StepUntilAPersonIsAwaited();
			Assert.Equal("有効なユーザーIDではありません。\n再度確認して入力してください。", AlertText());
			id.value = eve.PublicUserId.ToString();
			Tap(search);
			StepUntilAPersonIsAwaited();
			Accept();
			Assert.True(eve.Requests.ContainsKey(me.PublicUserId));
			Assert.Contains(eve.PublicUserId, me.Applying);
			Assert.Equal("フレンド申請が完了しました。", AlertText());

			// The friend list sorted by a tap on its sort panel's second entry; the back key then leaves the friend screen.
			Tap(Field<object>(tabs, "_view").GetType().GetProperty("button").GetValue(Field<object>(tabs, "_view")) as Component);
			StepUntilAPersonIsAwaited();
			GUI_TownB_SortInfo sort = Contents.mainContentSide.sortInfo;
			Tap(sort.sortButton);
			StepUntilAPersonIsAwaited();
			Tap(Field<UIGrid>(sort, "_sortLabelGrid").transform.GetChild(1));
			StepUntilAPersonIsAwaited();
			Assert.False(sort.panel.gameObject.activeSelf);
			StandIn.PressKey(KeyCode.Escape);
			StepUntilAPersonIsAwaited();
			Assert.False(friend.gameObject.activeInHierarchy);
		}

		[Fact]
		public void ARequestIsAcceptedWhileTheRankHasNoRankingInfo()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.PlayerData cid = Other("Cid", Player.MasterData.FirstTroop);
			me.Requests[cid.PublicUserId] = true;
			cid.Applying.Add(me.PublicUserId);
			GUI_TownB_Friend friend = OpenFriend(me);

			// No rank row in the master data: the friend limit taken is 100, so the approval's dialog opens.
			ShareFactoryDB.Instance.castleRankInformations = new Share.CastleRankInformation[0];
			Tap(Field<UIButton>(Row(friend, "Cid"), "btApprovalCommand"));
			StepUntilAPersonIsAwaited();
			Accept();
			Assert.Contains(cid.PublicUserId, me.Friends);
		}
	}
}
