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
	public sealed class ModeJobTests : LoggedInTest
	{
		[Fact]
		public void ListThenPaidDrawThenRefusedDraw()
		{
			Gacha.getGachaData(m_Online);
			WaitFor(Gacha.isDone);
			Assert.False(Gacha.isError());
			Assert.Equal(2, Gacha.data.gachaList.count);
			Share.GachaData rare = Gacha.data.gachaList.gachas[1];
			Assert.Equal(1003, rare.gachaImageId);
			Assert.Equal(Share.GACHA_TYPE.RARE, rare.gachaType);
			Assert.Equal(Share.GACHA_CONSUME_PT_TYPE.JEWEL, rare.consumePointType);
			Assert.Equal(50, rare.oneExecConsumeNum);
			Assert.Equal(500, rare.tenExecConsumeNum);

			m_Me.Jewel = 60;
			Gacha.execGacha(m_Online, rare.gachaImageId, 1);
			WaitFor(Gacha.isDone);
			Assert.False(Gacha.isError());
			Share.TurnGachaData drawn = Assert.Single(Gacha.data.execResult.turnGachas);
			Assert.InRange(drawn.troopsNo, 2007, 2010);
			Assert.Equal(m_Me.Troops.Find(t => t.TroopsNo == drawn.troopsNo).Rarity, (int)drawn.rarity);
			Assert.Equal(10, m_Me.Jewel);

			// Eleven draws cost 500: refused, nothing drawn, the refusal's code kept.
			Gacha.execGacha(m_Online, rare.gachaImageId, 11);
			WaitFor(Gacha.isDone);
			Assert.True(Gacha.isError());
			Assert.Equal(121101, (int)Gacha.data.execResult.castle.code);
			Assert.Empty(Gacha.data.execResult.turnGachas);
			Assert.Equal(10, m_Me.Jewel);
		}

		[Fact]
		public void ExplorePartyListIsTheServersOffensePartySection()
		{
			m_Me.Parties.Clear();
			m_Me.Parties[1] = new long[] { 11, 12, 0, 0, 0 };
			m_Me.Parties[2] = new long[] { 21, 0, 0, 0, 0 };
			m_Me.MainPartyNo = 2;

			Explore.getPartyList(m_Online);
			WaitFor(Explore.isDone);
			Assert.False(Explore.isError());
			PartyList parties = Explore.getPartyListResult();
			Assert.Equal(2, parties.count);
			Assert.Equal(2, parties.mainPartyNo);
		}
	}
}
