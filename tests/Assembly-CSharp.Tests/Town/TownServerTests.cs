/*
 * Runs the town's friend and barracks calls against an in-process game server, with m_Me as the
 * logged-in player and m_Server holding the world. OtherPlayer registers another player under the
 * next public id so ids stay unique. Lists and Taken wrap the callback calls with Answer, assert
 * the server code is OK and hand back the answer, so each test reads like plain returns. The
 * server's player records are changed directly to set up a case and read directly to confirm what
 * the server did.
 */
using System;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	// The town's calls to the game-server stand-in for a player who has logged in: the friend screens' calls
	// (ShareFriendDB over TelretiaOnlineProc's friend calls) and the facility level-up (ShareFactoryDB).
	public sealed class TownServerTests : LoggedInTest
	{
		private GameServer.PlayerData OtherPlayer(string name)
		{
			var other = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = name };
			m_Server.World.PlayersById[other.PublicUserId] = other;
			return other;
		}

		private static (FriendData[] friends, FriendData[] requests) Lists()
		{
			// Friends and pending requests come back from one call; a code other than OK fails the
			// test inside the callback.
			return Answer<(FriendData[], FriendData[])>(done => ShareFriendDB.Instance.GetFriendInfoAsync((f, r, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				done((f, r));
			}));
		}

		/// <summary>A call the server takes (OK), and the code of its own that it answers.</summary>
		private static T Taken<T>(Action<Action<T, SERVER_CODE>> call)
		{
			return Answer<T>(done => call((answer, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				done(answer);
			}));
		}

		[Fact]
		public void ARequestIsListedAcceptedAndTheSenderBecomesAFriend()
		{
			GameServer.PlayerData squire = OtherPlayer("Squire");
			// Rank on the server shows up as Level in the client's request entry.
			squire.Rank = 12;
			// Putting squire's id in m_Me.Requests makes the server see a pending request from
			// squire.
			m_Me.Requests[squire.PublicUserId] = true;

			var (friends, requests) = Lists();
			Assert.Empty(friends);
			Assert.Single(requests);
			Assert.Equal(squire.PublicUserId, requests[0].userId);
			Assert.Equal(12, requests[0].Level);
			// A pending request does not make the sender a friend.
			Assert.False(ShareFriendDB.Instance.IsFriend(squire.PublicUserId));

			Assert.Equal(SERVER_FRIEND_CODE.OK, Taken<SERVER_FRIEND_CODE>(done => ShareFriendDB.Instance.AcceptFriendAsync(requests[0], done)));
			// Accepting changes the sender's record too, adding m_Me to squire's friends.
			Assert.Contains(m_Me.PublicUserId, squire.Friends);

			(friends, requests) = Lists();
			// After a fresh fetch the request is gone and the friend is listed.
			Assert.Empty(requests);
			Assert.Single(friends);
			Assert.True(ShareFriendDB.Instance.IsFriend(squire.PublicUserId));
		}

		[Fact]
		public void ApplyingToOneselfOrToAnUnknownIdIsRefusedWithTheServersFriendCode()
		{
			foreach (var target in new[] { m_Me.PublicUserId, 999999 })
			{
				(SERVER_FRIEND_CODE friendCode, SERVER_CODE serverCode) = Answer<(SERVER_FRIEND_CODE, SERVER_CODE)>(done => ShareFriendDB.Instance.ApplyFriendAsync(target, (fc, code) => done((fc, code))));
				// Both refusals come back as PROC_ERROR, with the reason only in the friend code.
				Assert.Equal(SERVER_CODE.PROC_ERROR, serverCode);
				Assert.Equal(target == m_Me.PublicUserId ? SERVER_FRIEND_CODE.APPLY_SELF : SERVER_FRIEND_CODE.APPLY_NOT_EXIST_ID, friendCode);
			}
			// A refused apply leaves no outgoing request on record.
			Assert.Empty(m_Me.Applying);
		}
	
		[Fact]
		public void BarracksLevelUpStartsOnTheServerAndAJewelSkipFinishesItAtTheNextLevel()
		{
			// Master data: three barracks levels a minute apart, one jewel a started minute to skip.
			var town = ScriptableObject.CreateInstance<TownParameterData>();
			town.barracksLevelInfos = new[]
			{
				new BarracksLevelInformation(1, 0, 1, TimeSpan.FromMinutes(1), 1),
				new BarracksLevelInformation(2, 0, 1, TimeSpan.FromMinutes(1), 1),
				new BarracksLevelInformation(3, 0, 1, TimeSpan.FromMinutes(1), 1)
			};
			town.factoryLevelUpRequireJewelInfos = new[] { new TimeToRequireJewelInformation(0, 9999, 1) };
			TownParameterData.Current = town;
			m_Me.Jewel = 10;
			ShareFactoryDB factory = ShareFactoryDB.Instance;
			// started counts StartLevelUpBarracksEvt raises, and the test expects exactly one.
			int started = 0;
			factory.StartLevelUpBarracksEvt += () => started++;

			// The start is recorded on the server as a barracks completion time, and the client's
			// barracks data reports a level-up in progress.
			Assert.Equal(SERVER_BARRACKS_CODE.OK, Taken<SERVER_BARRACKS_CODE>(factory.StartLevelUpBarracksAsync));
			Assert.Equal(1, started);
			Assert.Equal(500, m_Me.Gold);
			Assert.True(m_Me.LvlUpCompTime.ContainsKey("barracks"));
			Assert.True(factory.GetBarracksData().IsLevelUp);

			// Paying the jewel finishes at once: level 2, 10 - 1 = 9 jewels left, and no level-up
			// still running.
			Assert.Equal(SERVER_BARRACKS_CODE.OK, Taken<SERVER_BARRACKS_CODE>(factory.LevelUpBaracksUsingJewelAsync));
			Assert.Equal(2, m_Me.BarracksLvl);
			Assert.Equal(9, m_Me.Jewel);
			Assert.Equal(2, factory.GetBarracksData().CurrentLevel);
			Assert.False(factory.GetBarracksData().IsLevelUp);
		}
	}
}
