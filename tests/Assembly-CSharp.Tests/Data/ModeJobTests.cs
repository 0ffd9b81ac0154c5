using System;
using System.IO;
using GameServer;
using SELDANOR;
using SELDANOR.SelvaTec;
using UnityEngine;
using Xunit;

namespace Data
{
	/// <summary>
	/// The data side of the gacha and explore jobs over HTTP to the game-server stand-in. Gacha
	/// (SELDANOR.Gacha.getGachaData / execGacha, which TelretiaOnlineProc's Gacha_GetGacaData and
	/// Gacha_ExecGacha read): the list becomes the game's GachaData, a paid draw becomes
	/// TurnGachaData and takes its price, and a draw the player cannot pay for is refused with the
	/// server's code and no troops. Explore (SELDANOR.Explore.getPartyList, which
	/// TelretiaOnlineProc's explore party fetch reads): the parties come from the server's offense
	/// party section.
	/// </summary>
	public sealed class ModeJobTests : IDisposable
	{
		private sealed class Host : MonoBehaviour
		{
		}

		private readonly Server m_Server = Server.Start();
		private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "mode-jobs-" + Guid.NewGuid().ToString("N"));
		private readonly string m_PrefsFolder = StandIn.PlayerPrefsFolder;
		private readonly string m_DataFolder = StandIn.DataFolder;
		private readonly MonoBehaviour m_Host;

		public ModeJobTests()
		{
			StandIn.Reset();
			StandIn.ServerUrl = m_Server.BaseUrl;
			StandIn.PlayerPrefsFolder = m_Folder;
			StandIn.DataFolder = m_Folder;
			PlayerPrefs.DeleteAll();
			WebAPI.Initialize();
			m_Host = new GameObject("Host").AddComponent<Host>();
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
		public void ListThenPaidDrawThenRefusedDraw()
		{
			User.Login(m_Host);
			Assert.True(StandIn.RunUntil(User.isDone, 120));
			Assert.False(User.isError());
			GameServer.PlayerData player = m_Server.World.PlayersByUuid[Save.getUUID()];

			Gacha.getGachaData(m_Host);
			Assert.True(StandIn.RunUntil(Gacha.isDone, 120));
			Assert.False(Gacha.isError());
			Assert.Equal(2, Gacha.data.gachaList.count);
			Share.GachaData rare = Gacha.data.gachaList.gachas[1];
			Assert.Equal(1003, rare.gachaImageId);
			Assert.Equal(Share.GACHA_TYPE.RARE, rare.gachaType);
			Assert.Equal(Share.GACHA_CONSUME_PT_TYPE.JEWEL, rare.consumePointType);
			Assert.Equal(50, rare.oneExecConsumeNum);
			Assert.Equal(500, rare.tenExecConsumeNum);

			player.Jewel = 60;
			Gacha.execGacha(m_Host, rare.gachaImageId, 1);
			Assert.True(StandIn.RunUntil(Gacha.isDone, 120));
			Assert.False(Gacha.isError());
			Share.TurnGachaData drawn = Assert.Single(Gacha.data.execResult.turnGachas);
			Assert.InRange(drawn.troopsNo, 11, 14);
			Assert.Equal(player.Troops.Find(t => t.TroopsNo == drawn.troopsNo).Rarity, (int)drawn.rarity);
			Assert.Equal(10, player.Jewel);

			// Eleven draws cost 500: refused, nothing drawn, the refusal's code kept.
			Gacha.execGacha(m_Host, rare.gachaImageId, 11);
			Assert.True(StandIn.RunUntil(Gacha.isDone, 120));
			Assert.True(Gacha.isError());
			Assert.Equal(121101, (int)Gacha.data.execResult.castle.code);
			Assert.Empty(Gacha.data.execResult.turnGachas);
			Assert.Equal(10, player.Jewel);
		}

		[Fact]
		public void ExplorePartyListIsTheServersOffensePartySection()
		{
			User.Login(m_Host);
			Assert.True(StandIn.RunUntil(User.isDone, 120));
			GameServer.PlayerData player = m_Server.World.PlayersByUuid[Save.getUUID()];
			player.Parties.Clear();
			player.Parties[1] = new long[] { 11, 12, 0, 0, 0 };
			player.Parties[2] = new long[] { 21, 0, 0, 0, 0 };
			player.MainPartyNo = 2;

			Explore.getPartyList(m_Host);
			Assert.True(StandIn.RunUntil(Explore.isDone, 120));
			Assert.False(Explore.isError());
			PartyList parties = Explore.getPartyListResult();
			Assert.Equal(2, parties.count);
			Assert.Equal(2, parties.mainPartyNo);
		}
	}
}
