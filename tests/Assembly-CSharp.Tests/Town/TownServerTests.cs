using System;
using System.IO;
using System.Reflection;
using SELDANOR;
using SELDANOR.SelvaTec;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	// The town's calls to the game-server stand-in for a player who has logged in: the friend screens' calls
	// (ShareFriendDB over TelretiaOnlineProc's friend calls) and the facility level-up (ShareFactoryDB).
	public sealed class TownServerTests : IDisposable
	{
		private sealed class Host : MonoBehaviour
		{
		}

		private readonly GameServer.Server m_Server = GameServer.Server.Start();
		private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "town-server-" + Guid.NewGuid().ToString("N"));
		private readonly string m_PrefsFolder = StandIn.PlayerPrefsFolder;
		private readonly string m_DataFolder = StandIn.DataFolder;

		public TownServerTests()
		{
			StandIn.Reset();
			StandIn.ServerUrl = m_Server.BaseUrl;
			StandIn.PlayerPrefsFolder = m_Folder;
			StandIn.DataFolder = m_Folder;
			PlayerPrefs.DeleteAll();
			ShareFriendDB.RemoveInstance();
			ShareFactoryDB.RemoveInstance();
			SharePlayerDB.RemoveInstance();
			new GameObject("TelretiaOnlineProc").AddComponent<TelretiaOnlineProc>();
			TelretiaOnlineProc.EnableOnlineProc();
			TelretiaOnlineProc.isConnecting = false;
		}

		public void Dispose()
		{
			TownParameterData.Current = null;
			typeof(TelretiaOnlineProc).GetField("m_isOnline", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			ShareFriendDB.RemoveInstance();
			ShareFactoryDB.RemoveInstance();
			SharePlayerDB.RemoveInstance();
			StandIn.Reset();
			StandIn.ServerUrl = null;
			StandIn.PlayerPrefsFolder = m_PrefsFolder;
			StandIn.DataFolder = m_DataFolder;
			m_Server.Dispose();
			if (Directory.Exists(m_Folder))
			{
				Directory.Delete(m_Folder, true);
			}
		}

		private GameServer.PlayerData LogIn()
		{
			User.Login(new GameObject("Host").AddComponent<Host>());
			Assert.True(StandIn.RunUntil(User.isDone, 120));
			Assert.False(User.isError());
			return m_Server.World.PlayersByUuid[Save.getUUID()];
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
			bool done = false;
			ShareFriendDB.Instance.GetFriendInfoAsync((a, b, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				f = a;
				r = b;
				done = true;
			});
			Assert.True(StandIn.RunUntil(() => done, 120));
			friends = f;
			requests = r;
		}

		[Fact]
		public void ARequestIsListedAcceptedAndTheSenderBecomesAFriend()
		{
			GameServer.PlayerData me = LogIn();
			GameServer.PlayerData squire = OtherPlayer("Squire");
			me.Requests[squire.PublicUserId] = true;

			FriendData[] friends, requests;
			List(out friends, out requests);
			Assert.Empty(friends);
			Assert.Single(requests);
			Assert.Equal(squire.PublicUserId, requests[0].userId);
			Assert.False(ShareFriendDB.Instance.IsFriend(squire.PublicUserId));

			bool done = false;
			SERVER_FRIEND_CODE friendCode = SERVER_FRIEND_CODE.APPLY_ALREADY;
			ShareFriendDB.Instance.AcceptFriendAsync(requests[0], (fc, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				friendCode = fc;
				done = true;
			});
			Assert.True(StandIn.RunUntil(() => done, 120));
			Assert.Equal(SERVER_FRIEND_CODE.OK, friendCode);
			Assert.Contains(me.PublicUserId, squire.Friends);

			List(out friends, out requests);
			Assert.Empty(requests);
			Assert.Single(friends);
			Assert.True(ShareFriendDB.Instance.IsFriend(squire.PublicUserId));
		}

		[Fact]
		public void ApplyingToOneselfOrToAnUnknownIdIsRefusedWithTheServersFriendCode()
		{
			GameServer.PlayerData me = LogIn();

			foreach (var target in new[] { me.PublicUserId, 999999 })
			{
				bool done = false;
				SERVER_FRIEND_CODE friendCode = SERVER_FRIEND_CODE.OK;
				SERVER_CODE serverCode = SERVER_CODE.OK;
				ShareFriendDB.Instance.ApplyFriendAsync(target, (fc, code) =>
				{
					friendCode = fc;
					serverCode = code;
					done = true;
				});
				Assert.True(StandIn.RunUntil(() => done, 120));
				Assert.Equal(SERVER_CODE.PROC_ERROR, serverCode);
				Assert.Equal(target == me.PublicUserId ? SERVER_FRIEND_CODE.APPLY_SELF : SERVER_FRIEND_CODE.APPLY_NOT_EXIST_ID, friendCode);
			}
			Assert.Empty(me.Applying);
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
			GameServer.PlayerData me = LogIn();
			me.Jewel = 10;
			ShareFactoryDB factory = ShareFactoryDB.Instance;
			int started = 0;
			factory.StartLevelUpBarracksEvt += () => started++;

			bool done = false;
			SERVER_BARRACKS_CODE barracksCode = SERVER_BARRACKS_CODE.UNKNOWN;
			factory.StartLevelUpBarracksAsync((bc, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				barracksCode = bc;
				done = true;
			});
			Assert.True(StandIn.RunUntil(() => done, 120));
			Assert.Equal(SERVER_BARRACKS_CODE.OK, barracksCode);
			Assert.Equal(1, started);
			Assert.Equal(500, me.Gold);
			Assert.True(me.LvlUpCompTime.ContainsKey("barracks"));
			Assert.True(factory.GetBarracksData().IsLevelUp);

			done = false;
			barracksCode = SERVER_BARRACKS_CODE.UNKNOWN;
			factory.LevelUpBaracksUsingJewelAsync((bc, code) =>
			{
				Assert.Equal(SERVER_CODE.OK, code);
				barracksCode = bc;
				done = true;
			});
			Assert.True(StandIn.RunUntil(() => done, 120));
			Assert.Equal(SERVER_BARRACKS_CODE.OK, barracksCode);
			Assert.Equal(2, me.BarracksLvl);
			Assert.Equal(9, me.Jewel);
			Assert.Equal(2, factory.GetBarracksData().CurrentLevel);
			Assert.False(factory.GetBarracksData().IsLevelUp);
		}
	}
}
