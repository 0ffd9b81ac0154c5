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
		public override void Dispose()
		{
			TownParameterData.Current = null;
			base.Dispose();
		}

		private GameServer.PlayerData OtherPlayer(string name)
		{
			var other = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = name };
			m_Server.World.PlayersById[other.PublicUserId] = other;
			return other;
		}

		private void List(out FriendData[] friends, out FriendData[] requests)
		{
			FriendData[] f = null, r = null;
			ShareFriendDB.Instance.GetFriendInfoAsync((a, b, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				f = a;
				r = b;
			});
			WaitFor(() => f != null);
			friends = f;
			requests = r;
		}

		[Fact]
		public void ARequestIsListedAcceptedAndTheSenderBecomesAFriend()
		{
			GameServer.PlayerData squire = OtherPlayer("Squire");
			m_Me.Requests[squire.PublicUserId] = true;

			FriendData[] friends, requests;
			List(out friends, out requests);
			Assert.Empty(friends);
			Assert.Single(requests);
			Assert.Equal(squire.PublicUserId, requests[0].userId);
			Assert.False(ShareFriendDB.Instance.IsFriend(squire.PublicUserId));

			SERVER_FRIEND_CODE? friendCode = null;
			ShareFriendDB.Instance.AcceptFriendAsync(requests[0], (fc, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				friendCode = fc;
			});
			WaitFor(() => friendCode != null);
			Assert.Equal(SERVER_FRIEND_CODE.OK, friendCode);
			Assert.Contains(m_Me.PublicUserId, squire.Friends);

			List(out friends, out requests);
			Assert.Empty(requests);
			Assert.Single(friends);
			Assert.True(ShareFriendDB.Instance.IsFriend(squire.PublicUserId));
		}

		[Fact]
		public void ApplyingToOneselfOrToAnUnknownIdIsRefusedWithTheServersFriendCode()
		{
			foreach (var target in new[] { m_Me.PublicUserId, 999999 })
			{
				SERVER_FRIEND_CODE friendCode = SERVER_FRIEND_CODE.OK;
				SERVER_CODE? serverCode = null;
				ShareFriendDB.Instance.ApplyFriendAsync(target, (fc, code) =>
				{
					friendCode = fc;
					serverCode = code;
				});
				WaitFor(() => serverCode != null);
				Assert.Equal(SERVER_CODE.PROC_ERROR, serverCode);
				Assert.Equal(target == m_Me.PublicUserId ? SERVER_FRIEND_CODE.APPLY_SELF : SERVER_FRIEND_CODE.APPLY_NOT_EXIST_ID, friendCode);
			}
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
			int started = 0;
			factory.StartLevelUpBarracksEvt += () => started++;

			SERVER_BARRACKS_CODE? barracksCode = null;
			factory.StartLevelUpBarracksAsync((bc, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				barracksCode = bc;
			});
			WaitFor(() => barracksCode != null);
			Assert.Equal(SERVER_BARRACKS_CODE.OK, barracksCode);
			Assert.Equal(1, started);
			Assert.Equal(500, m_Me.Gold);
			Assert.True(m_Me.LvlUpCompTime.ContainsKey("barracks"));
			Assert.True(factory.GetBarracksData().IsLevelUp);

			barracksCode = null;
			factory.LevelUpBaracksUsingJewelAsync((bc, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				barracksCode = bc;
			});
			WaitFor(() => barracksCode != null);
			Assert.Equal(SERVER_BARRACKS_CODE.OK, barracksCode);
			Assert.Equal(2, m_Me.BarracksLvl);
			Assert.Equal(9, m_Me.Jewel);
			Assert.Equal(2, factory.GetBarracksData().CurrentLevel);
			Assert.False(factory.GetBarracksData().IsLevelUp);
		}
	}
}
