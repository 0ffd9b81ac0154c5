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
/// The state rules TelretiaOnlineProc's calls rest on, over WebAPI to the game-server stand-in: one
/// request at a time through the shared isConnecting flag, and the inbox counter that the town reads
/// after a list or read call.
/// </summary>
public sealed class OnlineStateTests : IDisposable
{
	private readonly Server m_Server = Server.Start();
	private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "online-state-" + Guid.NewGuid().ToString("N"));
	private readonly string m_PrefsFolder = StandIn.PlayerPrefsFolder;
	private readonly string m_DataFolder = StandIn.DataFolder;
	private readonly TelretiaOnlineProc m_Online;

	public OnlineStateTests()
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
		TelretiaOnlineProc.isConnecting = false;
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
	public void ARequestWaitsWhileAnotherIsInFlightThenRunsAndFreesTheFlag()
	{
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		me.Messages.Add(new GameServer.MessageData { MessageNo = 9201, Title = "One", TextBody = "a", ReceiveDate = 1700000000 });

		// Another request holds the flag: the list call asks nothing and answers nothing meanwhile.
		TelretiaOnlineProc.isConnecting = true;
		Share.MessageData[] shown = null;
		m_Online.StartCoroutine(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		Assert.False(StandIn.RunUntil(() => shown != null, 30));
		Assert.True(TelretiaOnlineProc.isConnecting);

		// Once it is freed the waiting call runs, and frees the flag for the next one.
		TelretiaOnlineProc.isConnecting = false;
		Assert.True(StandIn.RunUntil(() => shown != null, 120));
		Assert.Equal("One", Assert.Single(shown).Title);
		Assert.False(TelretiaOnlineProc.isConnecting);
	}

	[Fact]
	public void InboxCounterCountsUntakenAttachmentsIsRebuiltOnEachLoadAndDropsOnReadButNotBelowZero()
	{
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		me.Messages.Add(new GameServer.MessageData { MessageNo = 9301, Title = "Gift", TextBody = "a", AppendDataType = 1, AppendDataCnt = 5, ReceiveDate = 1700000000 });
		me.Messages.Add(new GameServer.MessageData { MessageNo = 9302, Title = "Taken", TextBody = "b", AppendDataType = 1, AppendDataCnt = 5, Received = true, ReceiveDate = 1700000100 });
		me.Messages.Add(new GameServer.MessageData { MessageNo = 9303, Title = "Plain", TextBody = "c", ReceiveDate = 1700000200 });

		Share.MessageData[] shown = null;
		m_Online.StartCoroutine(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		Assert.True(StandIn.RunUntil(() => shown != null, 120));
		Assert.Equal(3, shown.Length);
		Assert.Equal(1, TelretiaOnlineProc.GetUnReadMessages());

		// A second load counts again from zero rather than adding to the last count.
		shown = null;
		m_Online.StartCoroutine(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		Assert.True(StandIn.RunUntil(() => shown != null, 120));
		Assert.Equal(1, TelretiaOnlineProc.GetUnReadMessages());

		// Reading lowers it by the number of messages read, and stops at zero.
		List<int> all = new List<int>(Array.ConvertAll(shown, m => m.Id));
		SERVER_CODE? read = null;
		m_Online.StartCoroutine(TelretiaOnlineProc.MessageRead(all, c => read = c));
		Assert.True(StandIn.RunUntil(() => read != null, 120));
		Assert.Equal(SERVER_CODE.OK, read);
		Assert.Equal(0, TelretiaOnlineProc.GetUnReadMessages());
		Assert.False(TelretiaOnlineProc.isConnecting);
		Assert.All(me.Messages, m => Assert.Equal(1, m.IsRead));
	}
}
