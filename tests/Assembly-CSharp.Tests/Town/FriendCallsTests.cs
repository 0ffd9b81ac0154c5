using System;
using SELDANOR;
using Share;
using Xunit;

namespace Town
{
	// The friend screen's calls for a player in the town against the game-server stand-in, as GUI_TownB_Friend makes them
	// through ShareFriendDB.
	public sealed class FriendCallsTests : TownTest
	{
		// Each friend and each request comes with the leader of his main party as the server holds it (the friend list
		// sorts and shows it), not the first troop he holds.
		[Fact]
		public void FriendsAndRequestsComeWithTheLeaderOfTheirMainParty()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.PlayerData bea = NewPlayer();
			AddTroops(bea, Player.MasterData.FirstTroop);
			GameServer.TroopsData leader = AddTroops(bea, Player.MasterData.FirstTroop + 2, lvl: 3);
			bea.Parties[bea.MainPartyNo] = new long[] { leader.UTroopsIdx, 0, 0, 0, 0 };
			GameServer.PlayerData cid = NewPlayer();
			AddTroops(cid, Player.MasterData.FirstTroop + 1, lvl: 2);
			me.Friends.Add(bea.PublicUserId);
			bea.Friends.Add(me.PublicUserId);
			me.Requests[cid.PublicUserId] = true;
			cid.Applying.Add(me.PublicUserId);
			Save.setUUID(me.Uuid);
			EnterTown();

			FriendData[] friends = null, requests = null;
			ShareFriendDB.Instance.GetFriendInfoAsync((f, r, code) => { friends = f; requests = r; });
			WaitFor(() => friends != null);
			TroopsData beaLeader = Assert.Single(friends).FriendTroops;
			Assert.Equal(Player.MasterData.FirstTroop + 2, beaLeader.TroopsNo);
			Assert.Equal(3, beaLeader.Level);
			TroopsData cidLeader = Assert.Single(requests).FriendTroops;
			Assert.Equal(Player.MasterData.FirstTroop + 1, cidLeader.TroopsNo);
			Assert.Equal(2, cidLeader.Level);
		}
	}
}
