using Gui;
using SELDANOR;
using Xunit;

namespace Town
{
	/// <summary>The friend screen reached by taps (the home's other menu, its friend button) for a player in the town.</summary>
	public sealed class FriendTests : TownTest
	{
		[Fact]
		public void TheFriendButtonOpensTheRequestsWithEachOnesLeaderAsTheServerHoldsIt()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.PlayerData bea = NewPlayer();
			AddTroops(bea, Player.MasterData.FirstTroop, lvl: 3);
			GameServer.PlayerData cid = NewPlayer();
			AddTroops(cid, Player.MasterData.FirstTroop + 1, lvl: 2);
			cid.UserName = "Cid";
			me.Friends.Add(bea.PublicUserId);
			bea.Friends.Add(me.PublicUserId);
			me.Requests[cid.PublicUserId] = true;
			cid.Applying.Add(me.PublicUserId);
			Save.setUUID(me.Uuid);
			Home home = EnterTown();

			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.other]);
			StepUntilAPersonIsAwaited();
			Tap(home.homeOtherMenu.getButton(HomeButtonType.friend));
			StepUntilAPersonIsAwaited();
			GUI_TownB_Friend friend = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Friend>();
			Assert.True(friend.gameObject.activeInHierarchy, m_Out.ToString());
			GUI_TownB_FriendInfoView row = Assert.Single(friend.GetComponentsInChildren<GUI_TownB_FriendInfoView>(false));
			Assert.Equal("Cid", row.DataFriend.Name);
			Assert.Equal(2, row.DataFriend.FriendTroops.Level);
		}
	}
}
