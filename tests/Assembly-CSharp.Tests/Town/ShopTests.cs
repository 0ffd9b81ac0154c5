using System;
using System.Linq;
using Share;
using Xunit;

namespace Town
{
	// The home's bonus NPC as its button takes it (ShareHome over TelretiaOnlineProc), for a logged-in player against the
	// game-server stand-in.
	public sealed class ShopTests : LoggedInTest
	{
		[Fact]
		public void AGoldBonusNpcIsListedAndTakingItAddsItsGoldAndSpendsIt()
		{
			m_Me.BonusNpcs.Add(new GameServer.BonusNpc { BonusType = 0, Value = 300, EndTime = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() });
			Run(TelretiaOnlineProc.Bonus_UpdateBonusNPC(null));
			BonusNpcData bonus = Assert.Single(ShareHome.instance.GetBonusNpcInfos());
			Assert.Equal(BONUS_TYPE.GOLD, bonus.type);
			Assert.Equal(BONUS_STATUS.UNTAKEN, bonus.status);
			Assert.Equal(300, bonus.value);
			int gold = m_Me.Gold;
			int clientGold = SharePlayerDB.Instance.GetPlayerData().gold;

			// The one the home shows (not yet taken) is the one taken.
			Assert.Same(bonus, Answer<BonusNpcData>(done => ShareHome.instance.ExecBonusAsync(done)));
			Assert.Equal(gold + 300, m_Me.Gold);
			Assert.Equal(clientGold + 300, SharePlayerDB.Instance.GetPlayerData().gold);

			// Listed again, it is spent.
			Run(TelretiaOnlineProc.Bonus_UpdateBonusNPC(null));
			Assert.Equal(BONUS_STATUS.STOP, Assert.Single(ShareHome.instance.GetBonusNpcInfos()).status);
		}
	}
}
