using System;
using System.Collections.Generic;
using SELDANOR;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// TelretiaOnlineProc's calls as the game makes them, over WebAPI to the game-server stand-in: the
/// inbox that ShareMessageBox loads and deletes from, and the title's checks (CheckGeneric), which
/// stop at the first check the server refuses.
/// </summary>
public sealed class TelretiaOnlineProcCallsTests : LoggedInTest
{
	[Fact]
	public void InboxShowsTheServersMessagesAndDeletingAReadOneRemovesItThere()
	{
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9101, Title = "Read", TextBody = "a", IsRead = 1, ReceiveDate = 1700000000 });
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9102, Title = "New", TextBody = "b", IsRead = 0, ReceiveDate = 1700000100, MessageType = 1, AppendDataType = GameServer.World.AppendGold, AppendDataCnt = 5 });

		Share.MessageData[] shown = Answer<Share.MessageData[]>(done => ShareMessageBox.Instance.GetMessageAsync((m, c) => done(m)));
		Assert.Equal(2, shown.Length);
		Share.MessageData read = Array.Find(shown, m => m.Title == "Read");
		Assert.True(read.IsDeletable);
		Assert.False(Array.Find(shown, m => m.Title == "New").IsDeletable);

		// A message whose present waits may not go; the server is asked to delete the other under its own number.
		Assert.Equal(SERVER_CODE.OK, Answer<SERVER_CODE>(done => ShareMessageBox.Instance.DeleteMessageAsync(new[] { read.Id, Array.Find(shown, m => m.Title == "New").Id }, done)));
		Assert.Equal(9102, Assert.Single(m_Me.Messages).MessageNo);
	}

	[Fact]
	public void TitleChecksRunVersionMasterAndTermsInOrderAndStopAtMaintenanceOrNoAnswer()
	{
		List<KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>> seen = TitleChecks();
		Assert.Equal(new[] { SERVER_TITLE_CODE.VERSION, SERVER_TITLE_CODE.MASTER, SERVER_TITLE_CODE.RIYA }, seen.ConvertAll(s => s.Key).ToArray());
		Assert.All(seen, s => Assert.Equal(SERVER_CODE.OK, s.Value));

		// Under maintenance the version check reports it and the checks after it are not made.
		m_Server.World.Maintenance = "maintenance";
		KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE> only = Assert.Single(TitleChecks());
		Assert.Equal(SERVER_TITLE_CODE.VERSION, only.Key);
		Assert.Equal(SERVER_CODE.MAINTENANCE_ERROR, only.Value);

		// With no answer at all the version check reports that it cannot connect, and stops there too.
		StandIn.ServerUrl = "http://127.0.0.1:1";
		Assert.Equal(SERVER_CODE.CANT_CONNECTION, Assert.Single(TitleChecks()).Value);
	}

	// The title's checks as CheckGeneric reports them, in order.
	private List<KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>> TitleChecks()
	{
		List<KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>> seen = new List<KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>>();
		Run(TelretiaOnlineProc.CheckGeneric(Save.getUUID(), 0, (t, c) => seen.Add(new KeyValuePair<SERVER_TITLE_CODE, SERVER_CODE>(t, c))));
		return seen;
	}
}
