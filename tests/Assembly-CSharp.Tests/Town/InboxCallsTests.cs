using System;
using Share;
using Xunit;

namespace Town
{
	// The inbox's calls for a player in the town against the game-server stand-in, as GUI_TownB_Inbox makes them through
	// ShareMessageBox: the list as read and deletable, take all, and the gold a taken present brings.
	public sealed class InboxCallsTests : TownTest
	{
		private GameServer.PlayerData m_Me;

		private GameServer.MessageData Message(string title, int gold, bool received = false)
		{
			var m = new GameServer.MessageData
			{
				MessageNo = m_Server.World.NextMessageNo++, Title = title, TextBody = title, ReceiveDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60,
				MessageType = gold > 0 ? 1 : 0, AppendDataType = gold > 0 ? GameServer.World.AppendGold : 0, AppendDataCnt = gold, Received = received, IsRead = received ? 1 : 0
			};
			m_Me.Messages.Add(m);
			return m;
		}

		private MessageData[] List()
		{
			return Answer<MessageData[]>(done => ShareMessageBox.Instance.GetMessageAsync((m, c) => done(m)));
		}

		// A present taken alone and the rest taken all at once: the client's gold follows the server's each time, take
		// all asks only for the presents still waiting (one taken already would be refused), and what it shows is what
		// the server handed over. Then the text-only message and the taken ones can be deleted on the server.
		[Fact]
		public void PresentsTakenOneAndAllBringTheServersGoldAndTakenOnesAndTextOnlyOnesAreDeleted()
		{
			m_Me = NewPlayer();
			Message("One", 100);
			GameServer.MessageData gift = Message("Gift", 300);
			Message("Taken", 200, true);
			Message("Note", 0);
			EnterTown();

			MessageData[] shown = List();
			MessageData one = Array.Find(shown, m => m.Title == "One");
			Assert.Equal(MESSAGE_DATA_TYPE.ATTACHMENT, one.Type);
			Assert.Equal(RECEIVED_ITEM_TYPE.GOLD, one.ItemType);
			Assert.Equal(100, one.ItemNum);
			Assert.False(one.IsRead);
			Assert.False(one.IsDeletable);
			Assert.True(Array.Find(shown, m => m.Title == "Taken").IsRead);
			Assert.Equal(MESSAGE_DATA_TYPE.GOT_ATTACHMENT, Array.Find(shown, m => m.Title == "Taken").Type);
			Assert.True(Array.Find(shown, m => m.Title == "Note").IsDeletable);

			SERVER_CODE taken = Answer<SERVER_CODE>(done => ShareMessageBox.Instance.GetAppendDataAsync(one.Id, (id, castle, code) => done(code)));
			Assert.Equal(SERVER_CODE.OK, taken);
			Assert.Equal(4321 + 100, m_Me.Gold);
			Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);

			AllMessageAppendDataInformation info = null;
			MessageData[] after = null;
			ShareMessageBox.Instance.GetAllMessageAppendDataAsync(List(), (i, m, castle, code) => { info = i; after = m; });
			WaitFor(() => info != null);
			Assert.Equal(GET_ALL_MESSAGE_APPEND_DATA_STATUS.ALL, info.Status);
			ReceivedItemInformation item = Assert.Single(info.Items);
			Assert.Equal(RECEIVED_ITEM_TYPE.GOLD, item.Kind);
			Assert.Equal(300, item.ItemCnt);
			Assert.True(gift.Received);
			Assert.Equal(4321 + 400, m_Me.Gold);
			Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);

			// The list handed back is the server's: every present taken, read and deletable.
			Assert.All(after, m => Assert.True(m.IsDeletable));
			Assert.All(after, m => Assert.NotEqual(MESSAGE_DATA_TYPE.ATTACHMENT, m.Type));
			Assert.Equal(SERVER_CODE.OK, Answer<SERVER_CODE>(done => ShareMessageBox.Instance.DeleteMessageAsync(Array.ConvertAll(after, m => m.Id), done)));
			Assert.Empty(m_Me.Messages);
		}
	}
}
