using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using SELDANOR;
using SELDANOR.SelvaTec;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// TelretiaOnlineProc's calls as the game makes them, over WebAPI to the game-server stand-in: the
/// friend list that the town asks ShareFriendDB for, and the title's checks (CheckGeneric), which
/// stop at the first check the server refuses.
/// </summary>
public sealed class TelretiaOnlineProcCallsTests : IDisposable
{
	private readonly Server m_Server = Server.Start();
	private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "online-proc-" + Guid.NewGuid().ToString("N"));
	private readonly string m_PrefsFolder = StandIn.PlayerPrefsFolder;
	private readonly string m_DataFolder = StandIn.DataFolder;
	private readonly TelretiaOnlineProc m_Online;

	public TelretiaOnlineProcCallsTests()
	{
		StandIn.Reset();
		StandIn.ServerUrl = m_Server.BaseUrl;
		StandIn.PlayerPrefsFolder = m_Folder;
		StandIn.DataFolder = m_Folder;
		PlayerPrefs.DeleteAll();
		m_Online = new GameObject("Online").AddComponent<TelretiaOnlineProc>();
		TelretiaOnlineProc.EnableOnlineProc();
		TelretiaOnlineProc.isConnecting = false;
		User.Login(m_Online);
		Assert.True(StandIn.RunUntil(User.isDone, 120));
		Assert.False(User.isError());
	}

	public void Dispose()
	{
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

	private GameServer.PlayerData AddPlayer(int publicUserId, string name, int rank)
	{
		GameServer.PlayerData p = new GameServer.PlayerData { PublicUserId = publicUserId, UserName = name, Rank = rank };
		m_Server.World.PlayersById[publicUserId] = p;
		return p;
	}

	[Fact]
	public void FriendListComesBackWithTheServersFriendsAndRequestsAndMarksWhoIsAFriend()
	{
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		GameServer.PlayerData friend = AddPlayer(880001, "Ally", 7);
		GameServer.PlayerData asking = AddPlayer(880002, "Stranger", 3);
		me.Friends.Add(friend.PublicUserId);
		me.Requests[asking.PublicUserId] = true;

		FriendData[] friends = null, requests = null;
		SERVER_CODE code = SERVER_CODE.PROC_ERROR;
		ShareFriendDB.Instance.GetFriendInfoAsync((f, r, c) => { friends = f; requests = r; code = c; });
		Assert.True(StandIn.RunUntil(() => friends != null, 120));

		Assert.Equal(SERVER_CODE.OK, code);
		Assert.Equal(friend.PublicUserId, Assert.Single(friends).userId);
		Assert.Equal("Ally", friends[0].Name);
		Assert.Equal(7, friends[0].Level);
		Assert.Equal(asking.PublicUserId, Assert.Single(requests).userId);
		Assert.True(requests[0].IsNew);
		Assert.True(ShareFriendDB.Instance.IsFriend(friend.PublicUserId));
		Assert.False(ShareFriendDB.Instance.IsFriend(asking.PublicUserId));
	}

	[Fact]
	public void TitleChecksRunVersionMasterAndTermsInOrderAndStopAtMaintenance()
	{
		List<KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>> seen = new List<KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>>();
		bool done = false;
		m_Online.StartCoroutine(Run(TelretiaOnlineProc.CheckGeneric(Save.getUUID(), 0, (t, c) => seen.Add(new KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>(t, c))), () => done = true));
		Assert.True(StandIn.RunUntil(() => done, 120));
		Assert.Equal(new[] { SERVER_TITLE_CODE.VERSION, SERVER_TITLE_CODE.MASTER, SERVER_TITLE_CODE.RIYA }, seen.ConvertAll(s => s.Key).ToArray());
		Assert.All(seen, s => Assert.Equal(SERVER_CODE.OK, s.Value));

		// Under maintenance the version check reports it and the checks after it are not made.
		m_Server.World.Maintenance = "maintenance";
		seen.Clear();
		done = false;
		m_Online.StartCoroutine(Run(TelretiaOnlineProc.CheckGeneric(Save.getUUID(), 0, (t, c) => seen.Add(new KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>(t, c))), () => done = true));
		Assert.True(StandIn.RunUntil(() => done, 120));
		KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE> only = Assert.Single(seen);
		Assert.Equal(SERVER_TITLE_CODE.VERSION, only.Key);
		Assert.Equal(SERVER_CODE.MAINTENANCE_ERROR, only.Value);
	}

	private static System.Collections.IEnumerator Run(System.Collections.IEnumerator job, Action after)
	{
		yield return job;
		after();
	}
}
