using System;
using System.Collections.Generic;
using SELDANOR;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// The state rules TelretiaOnlineProc's calls rest on, over WebAPI to the game-server stand-in: one
/// request at a time through the shared isConnecting flag, a request with no answer shown as the
/// restart error and sent again, and the inbox counter that the town reads after a list or read call.
/// </summary>
public sealed class OnlineStateTests : LoggedInTest
{
	/// <summary>What the error dialog's path reads of the boot scene, made as the Player makes it (blank prefabs): the
	/// camera's Fade, TelretiaStayProc (the scene type, the title's SoundPlayer) and the GUI root with the dialog.
	/// The stay proc starts its own online host, offline and logged out: the title logs in again.</summary>
	private void TitleScene()
	{
		Player.Prefabs.Register(typeof(TelretiaOnlineProc).Assembly);
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Fade>();
		new GameObject("TelretiaStayProc").AddComponent<TelretiaStayProc>();
		GameObject root = new GameObject("Root");
		root.SetActive(false);
		Wire.GuiRoot(root.AddComponent<Gui.Root>());
		root.AddComponent<GUI_ErrorDialogT>();
		root.SetActive(true);
		StandIn.Frame();
		TelretiaOnlineProc.EnableOnlineProc();
		User.Login(m_Online);
		WaitFor(User.isDone);
	}

	[Fact]
	public void ARequestWithNoAnswerShowsTheRestartErrorAndIsSentAgainUntilTheServerAnswers()
	{
		TitleScene();
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9401, Title = "Back", TextBody = "a", ReceiveDate = 1700000000 });
		GUI_ErrorDialogT dialog = Gui.SingletonBase<GUI_ErrorDialogT>.Instance;

		// Nothing answers: the title's error dialog shows the restart code, and the call does not give up.
		StandIn.ServerUrl = "http://127.0.0.1:1";
		Share.MessageData[] shown = null;
		m_Online.StartCoroutine(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		WaitFor(() => dialog.errorCode != 0);
		Assert.Equal((int)SERVER_CASTLE_CODE.NEED_RESTART, dialog.errorCode);
		Assert.True(GUI_TownB_AlertWindowEx.Instance.gameObject.activeSelf);
		StandIn.Frames(10);
		Assert.Null(shown);

		// Once the server answers again the same call ends with its data and frees the flag.
		StandIn.ServerUrl = m_Server.BaseUrl;
		WaitFor(() => shown != null);
		Assert.Equal("Back", Assert.Single(shown).Title);
		Assert.False(TelretiaOnlineProc.isConnecting);
	}

	[Fact]
	public void ARequestWaitsWhileAnotherIsInFlightThenRunsAndFreesTheFlag()
	{
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9201, Title = "One", TextBody = "a", ReceiveDate = 1700000000 });

		// Another request holds the flag: the list call asks nothing and answers nothing meanwhile.
		TelretiaOnlineProc.isConnecting = true;
		Share.MessageData[] shown = null;
		m_Online.StartCoroutine(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		Assert.False(StandIn.RunUntil(() => shown != null, 30));
		Assert.True(TelretiaOnlineProc.isConnecting);

		// Once it is freed the waiting call runs, and frees the flag for the next one.
		TelretiaOnlineProc.isConnecting = false;
		WaitFor(() => shown != null);
		Assert.Equal("One", Assert.Single(shown).Title);
		Assert.False(TelretiaOnlineProc.isConnecting);
	}

	[Fact]
	public void InboxCounterCountsUntakenAttachmentsIsRebuiltOnEachLoadAndDropsOnReadButNotBelowZero()
	{
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9301, Title = "Gift", TextBody = "a", AppendDataType = 1, AppendDataCnt = 5, ReceiveDate = 1700000000 });
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9302, Title = "Taken", TextBody = "b", AppendDataType = 1, AppendDataCnt = 5, Received = true, ReceiveDate = 1700000100 });
		m_Me.Messages.Add(new GameServer.MessageData { MessageNo = 9303, Title = "Plain", TextBody = "c", ReceiveDate = 1700000200 });

		Share.MessageData[] shown = null;
		Run(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		Assert.Equal(3, shown.Length);
		Assert.Equal(1, TelretiaOnlineProc.GetUnReadMessages());

		// A second load counts again from zero rather than adding to the last count.
		shown = null;
		Run(TelretiaOnlineProc.MessageListGet((m, c) => shown = m));
		Assert.Equal(1, TelretiaOnlineProc.GetUnReadMessages());

		// Reading lowers it by the number of messages read, and stops at zero.
		List<int> all = new List<int>(Array.ConvertAll(shown, m => m.Id));
		SERVER_CODE? read = null;
		Run(TelretiaOnlineProc.MessageRead(all, c => read = c));
		Assert.Equal(SERVER_CODE.OK, read);
		Assert.Equal(0, TelretiaOnlineProc.GetUnReadMessages());
		Assert.False(TelretiaOnlineProc.isConnecting);
		Assert.All(m_Me.Messages, m => Assert.Equal(1, m.IsRead));
	}

	// The troops list fetched again (as the town does after a gacha or a battle) marks the troops that came since the
	// last fetch as new, and drops the mark of those that went: the count the town's troops badge shows.
	[Fact]
	public void ARefetchedTroopsListMarksTheTroopsThatCameAsNewAndUnmarksThoseThatWent()
	{
		// Master data: one troop kind with its first level.
		Core.GameDataHolderTests.NewHolder();
		UnityEngine.Object.FindObjectOfType<GameData>().GeneralLevelParameters = new[] { new GameData.GeneralLevelParameter { Level = 1 } };
		ShareTroopsDB.Instance.TroopsInfos = new TroopsInformation[] { Data.TroopsDataBaseTests.Troop(0, 2001, RARITY.N, 1) };
		m_Me.Troops.Clear();
		m_Me.Troops.Add(new GameServer.TroopsData { UTroopsIdx = 8001, TroopsNo = 2001 });
		Run(TelretiaOnlineProc.GetFromServerTroopsPlantDataList(null));
		int first = Assert.Single(ShareTroopsDB.Instance.GetDataSet()).UID;
		// (as a battle start does: the marks seen so far are dropped)
		ShareFlagDB.Instance.AllRemoveTroopsDataNewFlag();

		m_Me.Troops.Add(new GameServer.TroopsData { UTroopsIdx = 8002, TroopsNo = 2001 });
		Run(TelretiaOnlineProc.GetFromServerTroopsPlantDataList(null));
		int second = Array.Find(ShareTroopsDB.Instance.GetDataSet(), t => t.UID != first).UID;
		Assert.False(ShareFlagDB.Instance.IsNewTroopsData(first));
		Assert.True(ShareFlagDB.Instance.IsNewTroopsData(second));

		m_Me.Troops.RemoveAll(t => t.UTroopsIdx == 8002);
		Run(TelretiaOnlineProc.GetFromServerTroopsPlantDataList(null));
		Assert.Equal(0, ShareFlagDB.Instance.GetTroopsNewCount());
	}
}
