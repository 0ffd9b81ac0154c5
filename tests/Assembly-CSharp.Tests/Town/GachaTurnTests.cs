using System.Linq;
using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// A gacha turn as the gacha screen makes it (GUI_TownB_Gacha: ShareGacha.ExecGachaAsync, TelretiaOnlineProc.Gacha_ExecGacha)
	/// for a player in the town: the points it costs and the troops it draws reach the client's player and troops as the
	/// server holds them, each of the rarity the client's master data gives its kind.
	/// </summary>
	public sealed class GachaTurnTests : MasterDataTest
	{
		public override void Dispose()
		{
			base.Dispose();
			ShareGacha.RemoveInstance();
		}

		[Fact]
		public void ATurnsSpentPointsAndDrawnTroopsReachTheClient()
		{
			m_Me.Jewel = 120;
			m_Me.FriendPt = 250;
			SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
			player.SetJewel(120);
			player.SetFriendPoint(250);
			GachaData[] gachas = Answer<GachaData[]>(done => ShareGacha.instance.GetGacaDataAsync((list, code) => done(list)));

			foreach (GachaData gacha in gachas)
			{
				int before = ShareTroopsDB.Instance.GetDataSet().Length;
				TurnGachaData[] drawn = Answer<TurnGachaData[]>(done => ShareGacha.instance.ExecGachaAsync(gacha, 1, (turns, items, castle, code) => done(turns)));
				TroopsData got = ShareTroopsDB.Instance.GetDataSet().Last();
				Assert.Equal(before + 1, ShareTroopsDB.Instance.GetDataSet().Length);
				Assert.Equal(Assert.Single(drawn).troopsNo, got.TroopsNo);
				Assert.Equal(got.PLVMaster.Rarity, drawn[0].rarity);
			}
			Assert.Equal(m_Me.Jewel, player.Jewel);
			Assert.Equal(70, player.Jewel);
			Assert.Equal(m_Me.FriendPt, player.FriendPoint);
			Assert.Equal(50, player.FriendPoint);
		}
	}
}
