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
/// inbox that ShareMessageBox loads and deletes from, and the title's checks (CheckGeneric), which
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

	[Fact]
	public void InboxShowsTheServersMessagesAndDeletingAReadOneRemovesItThere()
	{
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		me.Messages.Add(new GameServer.MessageData { MessageNo = 9101, Title = "Read", TextBody = "a", IsRead = 1, ReceiveDate = 1700000000 });
		me.Messages.Add(new GameServer.MessageData { MessageNo = 9102, Title = "New", TextBody = "b", IsRead = 0, ReceiveDate = 1700000100 });

		Share.MessageData[] shown = null;
		ShareMessageBox.Instance.GetMessageAsync((m, c) => shown = m);
		Assert.True(StandIn.RunUntil(() => shown != null, 120));
		Assert.Equal(2, shown.Length);
		Share.MessageData read = Array.Find(shown, m => m.Title == "Read");
		Assert.True(read.IsDeletable);
		Assert.False(Array.Find(shown, m => m.Title == "New").IsDeletable);

		// Only the read message may go; the server is asked to delete it under its own number.
		SERVER_CODE? deleted = null;
		ShareMessageBox.Instance.DeleteMessageAsync(new[] { read.Id, Array.Find(shown, m => m.Title == "New").Id }, c => deleted = c);
		Assert.True(StandIn.RunUntil(() => deleted != null, 120));
		Assert.Equal(SERVER_CODE.OK, deleted);
		Assert.Equal(9102, Assert.Single(me.Messages).MessageNo);
	}

	[Fact]
	public void TitleChecksRunVersionMasterAndTermsInOrderAndStopAtMaintenanceOrNoAnswer()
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

		// With no answer at all the version check reports that it cannot connect, and stops there too.
		StandIn.ServerUrl = "http://127.0.0.1:1";
		seen.Clear();
		done = false;
		m_Online.StartCoroutine(Run(TelretiaOnlineProc.CheckGeneric(Save.getUUID(), 0, (t, c) => seen.Add(new KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>(t, c))), () => done = true));
		Assert.True(StandIn.RunUntil(() => done, 600));
		Assert.Equal(SERVER_CODE.CANT_CONNECTION, Assert.Single(seen).Value);
	}

	private static System.Collections.IEnumerator Run(System.Collections.IEnumerator job, Action after)
	{
		yield return job;
		after();
	}
}
